/*
 * Builds the stay preferences page in code: a tab bar above a scrolling column with a room
 * section, a food section of four titled pickers plus the food constraints, the consent row, three
 * bound messages and the save button. The food section starts hidden, and both sections get a
 * CreateTabTrigger on tab index 1 with opposite flags. The pickers are kept in fields, and their
 * title rows send taps to the page's HandleTap handlers.
 */
using System;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using static ElsaNor.Views.LayoutParts;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// The page's content (StayPreferencesViewModel): a room tab and a food tab built from the
    /// pieces' sections, the four choice pickers, the consent box and the save button.
    /// </summary>
    public partial class StayPreferencesPage
    {
        private Picker FavoriteMomentPicker;
        private Picker BreakfastPreferencePicker;
        private Picker CuisinePreferencePicker;
        private Picker CulinaryPreferencePicker;

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainTemplate"];

            var tabs = new TabControl { ItemTemplate = TabTitleTemplate, BorderColor = (Color)Application.Current.Resources["ColorLightGrey"] };
            tabs.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(50));
            tabs.SetBinding(TabControl.ItemsSourceProperty, nameof(StayPreferencesViewModel.TabItems));
            tabs.SetBinding(TabControl.SelectedIndexProperty, nameof(StayPreferencesViewModel.SeletectedTab), BindingMode.TwoWay);

            var room = new StackLayout { Children = { CreateSpecialRequestsView(), CreateRoomPreferencesView() } };
            room.Triggers.Add(CreateTabTrigger(1, false));

            FavoriteMomentPicker = CreatePicker(nameof(StayPreferencesViewModel.FavoriteMoments), nameof(StayPreferencesViewModel.SelectedFavoriteMoment), vm => vm.ChangeFavoriteMomentCommand);
            BreakfastPreferencePicker = CreatePicker(nameof(StayPreferencesViewModel.BreakfastPrefrence), nameof(StayPreferencesViewModel.SelectedBreakfastPrefrence), vm => vm.ChangeBreakfastPreferenceCommand);
            CuisinePreferencePicker = CreatePicker(nameof(StayPreferencesViewModel.CuisinePreference), nameof(StayPreferencesViewModel.SelectedCuisinePreference), vm => vm.ChangeCuisinePreferenceCommand);
            CulinaryPreferencePicker = CreatePicker(nameof(StayPreferencesViewModel.CulinaryPreference), nameof(StayPreferencesViewModel.SelectedCulinaryPreference), vm => vm.ChangeCulinaryPreferenceCommand);

            var food = new StackLayout { IsVisible = false };
            food.Children.Add(CreatePickerRow(nameof(StayPreferencesViewModel.FavoriteMomentText), FavoriteMomentPicker, HandleTapFavoriteMoment));
            food.Children.Add(CreatePickerRow(nameof(StayPreferencesViewModel.BreakfastPreferenceText), BreakfastPreferencePicker, HandleTapBreakfastPreference));
            food.Children.Add(CreatePickerRow(nameof(StayPreferencesViewModel.CuisinePreferenceText), CuisinePreferencePicker, HandleTapCuisinePreference));
            food.Children.Add(CreatePickerRow(nameof(StayPreferencesViewModel.DietaryRequirementText), CulinaryPreferencePicker, HandleTapCulinaryPreference));
            food.Children.Add(BuildFoodConstraintsSection());
            food.Triggers.Add(CreateTabTrigger(1, true));

            var gdprRow = CreateConsentRow(nameof(StayPreferencesViewModel.IsGDPRChecked), nameof(StayPreferencesViewModel.GDPRMessage), nameof(StayPreferencesViewModel.CheckGDPR));

            var save = new Button();
            save.SetBinding(Button.TextProperty, nameof(StayPreferencesViewModel.SaveDetailsText));
            save.SetBinding(Button.CommandProperty, nameof(StayPreferencesViewModel.SaveCommand));

            var page = new StackLayout { Padding = new Thickness(20), Spacing = 15, Children = { room, food, gdprRow } };
            page.Children.Add(CreateMessage(nameof(StayPreferencesViewModel.GDPRErrorMessage), nameof(StayPreferencesViewModel.DisplayGDPRErrorMessage), "ColorError"));
            page.Children.Add(CreateMessage(nameof(StayPreferencesViewModel.GenericErrorText), nameof(StayPreferencesViewModel.DisplayErrorMessage), "ColorError"));
            page.Children.Add(CreateMessage(nameof(StayPreferencesViewModel.GenericSuccessText), nameof(StayPreferencesViewModel.DisplaySuccessMessage), "ColorPrimary"));
            page.Children.Add(save);

            Content = new StackLayout { Children = { tabs, new ScrollView { Content = page } } };
        }

        /// <summary>
        /// A choice list; each pick is written to the preferences by the view model's command.
        /// </summary>
        private Picker CreatePicker(string itemsPath, string selectedPath, Func<StayPreferencesViewModel, System.Windows.Input.ICommand> command)
        {
            var picker = new Picker { ItemDisplayBinding = new Binding("Key") };
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath, BindingMode.TwoWay);
            // SelectedIndexChanged also fires when the two-way binding changes the selection from
            // the view model side, so the command runs then too; without a
            // StayPreferencesViewModel as BindingContext nothing runs.
            picker.SelectedIndexChanged += (sender, e) =>
            {
                if (base.BindingContext is StayPreferencesViewModel viewModel)
                    command(viewModel).Execute(null);
            };
            return picker;
        }

        private static View CreatePickerRow(string titlePath, Picker picker, EventHandler tapped)
        {
            var title = new Label { FontAttributes = FontAttributes.Bold };
            title.SetBinding(Label.TextProperty, titlePath);
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            title.GestureRecognizers.Add(tap);
            return new StackLayout { Children = { title, picker } };
        }
    }
}
