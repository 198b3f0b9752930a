/*
 * An immutable rate line made of a label, the numeric rate and a separate preformatted base-10
 * string, all stored as passed and not derived from each other.
 */
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class SubrateItemViewModel
    {
        public string Label { get; }

        public double Rate { get; }

        public string RateBase10 { get; }

        public SubrateItemViewModel(string label, double rate, string rateBase10)
        {
            Label = label;
            Rate = rate;
            RateBase10 = rateBase10;
        }
    }
}
