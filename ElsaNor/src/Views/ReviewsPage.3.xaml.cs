/*
 * Builds this partial ReviewsPage from its XAML markup at run time.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class ReviewsPage : BaseContentPage
    {
        private void __InitComponentRuntime()
        {
            // Applies the XAML tied to the ReviewsPage type to this instance.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ElsaNor.Views.ReviewsPage));
        }
    }
}
