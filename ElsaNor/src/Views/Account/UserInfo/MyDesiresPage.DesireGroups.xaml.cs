/*
 * Builds preference controls in code, each bound by a property path to the binding context the
 * page's controls inherit. Option check boxes write their ticked state back through two-way
 * bindings. A shared header helper adds an indicator, a read-only "all" check box and a tappable
 * row that runs a bound command. The cooking and other-activities builders put that header above
 * their option boxes, while the sports builder returns bare option boxes without one.
 */
using ElsaNor.Resources;
using ElsaNor.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class MyDesiresPage : BaseContentPage
    {
        public MyDesiresPage()
        {
            // Loads the XAML-declared part of this partial page.
            InitializeComponent();
        }

        /// <summary>
        /// The path is resolved against the check box's binding context, so
        /// "UserDesires.Cooking.CulinaryPreferencesOptionsWinery" reads UserDesires, then Cooking,
        /// then that property.
        /// </summary>
        private static CheckBox CreateOptionCheckBox(string path)
        {
            var checkBox = new CheckBox();
            // TwoWay makes a tick or untick set the bound property, not just display it.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, path, BindingMode.TwoWay);
            return checkBox;
        }

        private static View CreateAllOptionHeader(string oneCheckedPath, string commandPath, string allCheckedPath)
        {
            var oneCheckedIndicator = new BoxView();
            // The indicator shows only while the bound value is true; being one-way, it never
            // writes back.
            oneCheckedIndicator.SetBinding(VisualElement.IsVisibleProperty, oneCheckedPath, BindingMode.OneWay);

            // Input-transparent so taps reach the row's gesture instead of toggling the box; its
            // state only mirrors the bound value, so a change must come through the command.
            var allCheckBox = new CheckBox { InputTransparent = true };
            allCheckBox.SetBinding(CheckBox.IsCheckedProperty, allCheckedPath, BindingMode.OneWay);

            var allLabel = new Label();
            // Every header binds the same label text property, whichever group it belongs to.
            allLabel.SetBinding(Label.TextProperty, nameof(MyDesiresViewModel.AllOptionText));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);

            var allRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { allCheckBox, allLabel }
            };
            // The gesture sits on the whole row, so tapping either the box or the label runs the
            // command.
            allRow.GestureRecognizers.Add(tapGesture);

            // The vertical stack places the indicator above the "all" row.
            return new StackLayout
            {
                Children = { oneCheckedIndicator, allRow }
            };
        }

        private static IEnumerable<View> CreateSportsOptions()
        {
            // The trailing dot lets each suffix be appended directly to form a dotted path.
            const string basePath = "UserDesires.FavouriteBeautyAndFitness.";
            // Returned as a plain list with no "all" header, unlike the two section builders.
            return new List<View>
            {
                CreateOptionCheckBox(basePath + "SportsHealthbeautyOptionsRacketSports"),
                CreateOptionCheckBox(basePath + "SportsHealthbeautyOptionsMotorSports"),
                CreateOptionCheckBox(basePath + "SportsHealthbeautyOptionsWaterSports"),
                CreateOptionCheckBox(basePath + "SportsHealthbeautyOptionsThrills"),
                CreateOptionCheckBox(basePath + "SportsHealthbeautyOptionsWinterSports")
            };
        }

        private static StackLayout CreateCookingSection()
        {
            const string basePath = "UserDesires.Cooking.";
            // The header comes first, then one bound box per cooking option.
            return new StackLayout
            {
                Children =
                {
                    CreateAllOptionHeader(
                        nameof(MyDesiresViewModel.CookingOneChecked),
                        nameof(MyDesiresViewModel.CookingCommand),
                        nameof(MyDesiresViewModel.CookingAllChecked)),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsCookingClasses"),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsExceptionalCellar"),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsWinery"),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsFoodWine"),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsRenownedTables"),
                    CreateOptionCheckBox(basePath + "CulinaryPreferencesOptionsMarketLocalProducers")
                }
            };
        }

        private static StackLayout CreateOtherActivitiesSection()
        {
            const string basePath = "UserDesires.OtherActivities.";
            // Same layout as the cooking section, with this group's header paths and three
            // options.
            return new StackLayout
            {
                Children =
                {
                    CreateAllOptionHeader(
                        nameof(MyDesiresViewModel.OtherActivitiesOneChecked),
                        nameof(MyDesiresViewModel.OtherActivitiesCommand),
                        nameof(MyDesiresViewModel.OtherActivitiesAllChecked)),
                    CreateOptionCheckBox(basePath + "SpecialRequestActivityOptionsShopping"),
                    CreateOptionCheckBox(basePath + "SpecialRequestActivityOptionsNatureWildlife"),
                    CreateOptionCheckBox(basePath + "SpecialRequestActivityOptionsIdleness")
                }
            };
        }
    }
}
