/*
 * Code-behind for a modal page whose constructor only loads its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalWebView : BaseContentPage
    {
        public ModalWebView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
