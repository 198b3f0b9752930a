/*
 * Loads the reviews page layout from XAML, then sets item templates for the reviews list and the
 * subrates layout in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class ReviewsPage : BaseContentPage
    {
        public ReviewsPage()
        {
            // Must run first, because it creates the named XAML elements that the next two lines
            // assign templates to.
            InitializeComponent();
            reviewsList.ItemTemplate = new DataTemplate(() => CreateReviewItemCell());
            BindableLayout.SetItemTemplate(qualitelisSubrates, new DataTemplate(LoadSubrateTemplate));
        }
    }
}
