/*
 * Code-behind for a page whose layout comes from its XAML markup.
 */
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class BeSpokePage : BaseContentPage
    {

        public BeSpokePage()
            : base()
        {
            // Loads the XAML-declared controls, so they exist once construction finishes.
            InitializeComponent();
        }
    }

}
