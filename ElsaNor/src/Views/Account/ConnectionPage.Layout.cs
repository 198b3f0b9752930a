/*
 * Builds the connection page in code: a tab row, a login form and a create-account form. Every
 * control binds by property name to ConnectionViewModel through the page's binding context. Data
 * triggers on ConnectionTab show only one form at a time.
 */
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// The page's content (ConnectionViewModel): login and create-account tabs; the tiles and the
    /// account form are the pieces' own builders.
    /// </summary>
    public partial class ConnectionPage
    {
        /// <summary>
        /// Set in InitializeComponent, so it stays null until that runs.
        /// </summary>
        private GridList GridView;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainTemplate"];

            var tabs = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Spacing = 30 };
            tabs.Children.Add(CreateLink(nameof(ConnectionViewModel.LoginTab), nameof(ConnectionViewModel.ChangeTabCommand), nameof(ConnectionTab.Login)));
            tabs.Children.Add(CreateLink(nameof(ConnectionViewModel.CreateTab), nameof(ConnectionViewModel.ChangeTabCommand), nameof(ConnectionTab.Create)));

            var login = new StackLayout { Padding = new Thickness(30, 0) };
            login.Children.Add(CreateEntry(nameof(ConnectionViewModel.Email), nameof(ConnectionViewModel.EmailLabel), false));
            login.Children.Add(CreateEntry(nameof(ConnectionViewModel.Password), nameof(ConnectionViewModel.PasswordLabel), true));
            // No resource text names "remember me"; the box writes MustRememberMe itself.
            var rememberMe = new CheckBox();
            rememberMe.SetBinding(CheckBox.IsCheckedProperty, nameof(ConnectionViewModel.MustRememberMe), BindingMode.TwoWay);
            login.Children.Add(rememberMe);
            login.Children.Add(CreateLink(nameof(ConnectionViewModel.PasswordForgottenLabel), nameof(ConnectionViewModel.PasswordForgottenCommand), null));
            var message = new Label { TextColor = (Color)Application.Current.Resources["ColorError"] };
            message.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.Message));
            login.Children.Add(message);
            var signIn = new Button();
            signIn.SetBinding(Button.TextProperty, nameof(ConnectionViewModel.SignInLabel));
            signIn.SetBinding(Button.CommandProperty, nameof(ConnectionViewModel.SignInCommand));
            login.Children.Add(signIn);
            login.Children.Add(CreateLink(nameof(ConnectionViewModel.LearnMoreLabel), nameof(ConnectionViewModel.ShowMoreLinkCommand), null));

            var create = new StackLayout { Padding = new Thickness(30, 0), IsVisible = false };
            var createTitle = new Label { FontSize = (double)Application.Current.Resources["FontSizeH3"] };
            createTitle.SetBinding(Label.TextProperty, nameof(ConnectionViewModel.CreateAccountTitle));
            create.Children.Add(createTitle);
            GridView = new GridList { RowSpacing = 20 };
            GridView.SetBinding(GridList.ItemsSourceProperty, nameof(ConnectionViewModel.Tiles));
            create.Children.Add(GridView);
            create.Children.Add(CreateEntry(nameof(ConnectionViewModel.Firstname), nameof(ConnectionViewModel.FirstnameLabel), false));
            create.Children.Add(CreateEntry(nameof(ConnectionViewModel.Lastname), nameof(ConnectionViewModel.LastnameLabel), false));
            create.Children.Add(CreateEntry(nameof(ConnectionViewModel.Email), nameof(ConnectionViewModel.EmailLabel), false));
            create.Children.Add(CreateEntry(nameof(ConnectionViewModel.Password), nameof(ConnectionViewModel.PasswordLabel), true));
            create.Children.Add(CreateAccountSection());

            // The create tab replaces the login tab while ConnectionTab is Create.
            var isCreate = new DataTrigger(typeof(StackLayout)) { Binding = new Binding(nameof(ConnectionViewModel.ConnectionTab)), Value = ConnectionTab.Create };
            isCreate.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            login.Triggers.Add(isCreate);
            var isCreateToo = new DataTrigger(typeof(StackLayout)) { Binding = new Binding(nameof(ConnectionViewModel.ConnectionTab)), Value = ConnectionTab.Create };
            isCreateToo.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            create.Triggers.Add(isCreateToo);

            Content = new ScrollView { Content = new StackLayout { Spacing = 20, Children = { tabs, login, create } } };
        }

        /// <summary>
        /// The binding is two-way, so typing writes back. Both forms bind the same Email and
        /// Password, so switching tabs keeps what was typed.
        /// </summary>
        private static Entry CreateEntry(string textPath, string placeholderPath, bool isPassword)
        {
            var entry = new Entry { IsPassword = isPassword };
            entry.SetBinding(Entry.TextProperty, textPath, BindingMode.TwoWay);
            entry.SetBinding(Entry.PlaceholderProperty, placeholderPath);
            return entry;
        }

        /// <summary>
        /// The parameter is fixed when built. Both tabs share ChangeTabCommand and are told apart
        /// by the tab name they pass, "Login" or "Create".
        /// </summary>
        private static Label CreateLink(string textPath, string commandPath, object commandParameter)
        {
            var label = new Label { TextDecorations = TextDecorations.Underline };
            label.SetBinding(Label.TextProperty, textPath);
            var tap = new TapGestureRecognizer { CommandParameter = commandParameter };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
