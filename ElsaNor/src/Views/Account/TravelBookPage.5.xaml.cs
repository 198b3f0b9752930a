/*
 * Builds the travel book page, whose layout is compiled from XAML at build time rather than parsed
 * at runtime.
 */
using ElsaNor.Controls;
using ElsaNor.Models.Webservices.WebservicesOutput;
using ElsaNor.ViewModels;
using System.Reactive.Subjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelBookPage : BaseContentPage
    {
        public TravelBookPage()
        {
            // Creates the XAML-declared elements; code touching named elements must run after this
            // call.
            InitializeComponent();
        }
    }
}
