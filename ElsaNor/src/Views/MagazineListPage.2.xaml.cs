namespace ElsaNor.Views
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using ElsaNor.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Views/MagazineListPage.xaml")]
    public partial class MagazineListPage : BaseContentPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ListView list;

        [DebuggerNonUserCode]
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(MagazineListPage));
            list = NameScopeExtensions.FindByName<ListView>(this, "list");
        }
    }
}
