using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
    /// <summary>
    /// The page's content (MyDesiresViewModel): the pieces' desire groups in MainStackLayout, the
    /// unforgettable-moment text, the consent box and the save button.
    /// </summary>
    public partial class MyDesiresPage
    {
        private StackLayout MainStackLayout;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainTemplate"];

            MainStackLayout = new StackLayout { Padding = new Thickness(30, 20), Spacing = 15 };
            AddCulturalAndBeautyDesires();
            foreach (var option in CreateSportsOptions())
                MainStackLayout.Children.Add(option);
            MainStackLayout.Children.Add(CreateCookingSection());
            MainStackLayout.Children.Add(CreateOtherActivitiesSection());

            var unforgettable = new Editor { HeightRequest = 100 };
            unforgettable.SetBinding(Editor.TextProperty, "UserDesires.Unforgettable", BindingMode.TwoWay);
            MainStackLayout.Children.Add(unforgettable);

            var gdpr = new CheckBox { InputTransparent = true };
            gdpr.SetBinding(CheckBox.IsCheckedProperty, nameof(MyDesiresViewModel.IsGDPRChecked), BindingMode.OneWay);
            var gdprText = new Label();
            gdprText.SetBinding(Label.TextProperty, nameof(MyDesiresViewModel.GDPRMessage));
            var gdprRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { gdpr, gdprText } };
            var gdprTap = new TapGestureRecognizer();
            gdprTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MyDesiresViewModel.CheckGDPR));
            gdprRow.GestureRecognizers.Add(gdprTap);
            MainStackLayout.Children.Add(gdprRow);

            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GDPRErrorMessage), nameof(MyDesiresViewModel.DisplayGDPRErrorMessage), "ColorError"));
            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GenericErrorText), nameof(MyDesiresViewModel.DisplayErrorMessage), "ColorError"));
            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GenericSuccessText), nameof(MyDesiresViewModel.DisplaySuccessMessage), "ColorPrimary"));

            var save = new Button { Text = ElsaNor.Resources.AppResources.SaveButton };
            save.SetBinding(Button.CommandProperty, nameof(MyDesiresViewModel.SaveCommand));
            MainStackLayout.Children.Add(save);

            Content = new ScrollView { Content = MainStackLayout };
        }

        private static Label CreateMessage(string textPath, string visiblePath, string colorKey)
        {
            var label = new Label { TextColor = (Color)Application.Current.Resources[colorKey] };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(IsVisibleProperty, visiblePath);
            return label;
        }
    }
}
