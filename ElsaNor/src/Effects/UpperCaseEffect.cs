using Xamarin.Forms;

namespace ElsaNor.Effects
{
    /// <summary>
    /// Shows the text of the view it is added to in capitals, through the platform effect
    /// registered as "ElsaNor.UpperCaseEffect".
    /// </summary>
    public class UpperCaseEffect : RoutingEffect
    {
        public UpperCaseEffect() : base("ElsaNor.UpperCaseEffect")
        {
        }
    }
}
