/*
 * Page code-behind whose constructor only loads the XAML-compiled layout, with no logic of its
 * own.
 */
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentContactInfoView : BaseContentPage
    {
        public EstablishmentContactInfoView()
        {
            // Builds the XAML-declared elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
