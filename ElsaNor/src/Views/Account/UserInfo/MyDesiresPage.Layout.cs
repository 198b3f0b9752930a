/*
 * Builds the desires page in code as one scrolling column: the desire sections, then the text,
 * consent, messages and save button, all bound to the view model.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using static ElsaNor.Views.LayoutParts;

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

            MainStackLayout.Children.Add(CreateConsentRow(nameof(MyDesiresViewModel.IsGDPRChecked), nameof(MyDesiresViewModel.GDPRMessage), nameof(MyDesiresViewModel.CheckGDPR)));

            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GDPRErrorMessage), nameof(MyDesiresViewModel.DisplayGDPRErrorMessage), "ColorError"));
            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GenericErrorText), nameof(MyDesiresViewModel.DisplayErrorMessage), "ColorError"));
            MainStackLayout.Children.Add(CreateMessage(nameof(MyDesiresViewModel.GenericSuccessText), nameof(MyDesiresViewModel.DisplaySuccessMessage), "ColorPrimary"));

            var save = new Button { Text = ElsaNor.Resources.AppResources.SaveButton };
            save.SetBinding(Button.CommandProperty, nameof(MyDesiresViewModel.SaveCommand));
            MainStackLayout.Children.Add(save);

            Content = new ScrollView { Content = MainStackLayout };
        }
    }
}
