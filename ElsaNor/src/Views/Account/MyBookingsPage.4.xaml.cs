/*
 * Defines the page's constructor, which only builds the layout from its compiled XAML markup.
 */
using ElsaNor.Constants;
using ElsaNor.Models.Data.OData;
using ElsaNor.Services;
using ElsaNor.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBookingsPage : BaseContentPage
    {
        public MyBookingsPage()
        {
            // Must run first, because the named XAML elements stay null until it does.
            InitializeComponent();
        }
    }
}
