/*
 * A FlexLayout whose content is defined in compiled XAML; it measures exactly as the base
 * FlexLayout does.
 */
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedBar : Xamarin.Forms.FlexLayout
    {
        public TabbedBar()
        {
            // Loads the children and properties declared in the paired XAML file.
            InitializeComponent();
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Passes both constraints through unchanged, so the size request equals the base
            // layout's.
            return base.OnMeasure(widthConstraint, heightConstraint);
        }
    }
}
