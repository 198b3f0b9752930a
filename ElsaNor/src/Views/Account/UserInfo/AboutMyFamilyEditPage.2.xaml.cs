using ElsaNor.Models;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMyFamilyEditPage : BaseContentPage
    {
    }
}
