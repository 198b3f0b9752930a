namespace ElsaNor.Views.Account
{
    using Newtonsoft.Json;
    using ElsaNor.ViewModels.Account;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Page shows order details
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailsPage : BaseContentPage

    {

    }
}
