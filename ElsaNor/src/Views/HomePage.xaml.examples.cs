using Xamarin.Forms;

using ElsaNor.Controls;

namespace ElsaNor.Views
{
    public partial class HomePage : BaseContentPage
    {
    }
}
