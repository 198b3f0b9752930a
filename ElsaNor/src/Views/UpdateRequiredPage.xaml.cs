/*
 * Page whose constructor builds its layout from the paired XAML markup.
 */
namespace ElsaNor.Views
{
    public partial class UpdateRequiredPage : BaseContentPage
    {
        public UpdateRequiredPage()
        {
            InitializeComponent();
        }
    }
}
