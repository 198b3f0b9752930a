/*
 * Builds two groups of checkboxes for the user's cultural and beauty-and-fitness desires and
 * appends them to the page's main stack layout. Each group is described only by binding paths into
 * MyDesiresViewModel, so every control reads its state from the binding context it inherits from
 * the page. A group has a header checkbox tied to a command, an "all" row, and one two-way
 * checkbox per option name.
 */
using ElsaNor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElsaNor.Views.Account.UserInfo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyDesiresPage : BaseContentPage
    {
        /// <summary>
        /// Each entry becomes the last segment of a binding path under
        /// UserDesires.FavouriteCultural, and array order sets the order of the checkboxes.
        /// </summary>
        private static readonly string[] FavouriteCulturalOptions =
        {
            "FavouriteCulturalOptionsArchitectureDesign",
            "FavouriteCulturalOptionsMusic",
            "FavouriteCulturalOptionsPaintingSculpture",
            "FavouriteCulturalOptionsPerformingArts",
            "FavouriteCulturalOptionsCraftmanshipTraditions",
            "FavouriteCulturalOptionsHistoricalArcheological",
            "FavouriteCulturalOptionsGardenScenery"
        };

        private static readonly string[] FavouriteBeautyAndFitnessOptions =
        {
            "SportsHealthbeautyOptionsRunning",
            "FavouriteSportsOptionsYoga",
            "SportsHealthbeautyOptionsThalassotherapy",
            "FavouriteSportsOptionsGolf",
            "SportsHealthbeautyOptionsCycling",
            "FavouriteSportsOptionsHorseRiding"
        };

        /// <summary>
        /// The cultural group is added before the beauty-and-fitness group, and both go after any
        /// children MainStackLayout already holds.
        /// </summary>
        private void AddCulturalAndBeautyDesires()
        {
            MainStackLayout.Children.Add(CreateDesireGroup(
                nameof(MyDesiresViewModel.FavouriteCulturalOneChecked),
                nameof(MyDesiresViewModel.FavouriteCulturalCommand),
                nameof(MyDesiresViewModel.FavouriteCulturalAllChecked),
                "UserDesires.FavouriteCultural",
                FavouriteCulturalOptions));

            MainStackLayout.Children.Add(CreateDesireGroup(
                nameof(MyDesiresViewModel.FavouriteBeautyAndFitnessOneChecked),
                nameof(MyDesiresViewModel.FavouriteBeautyAndFitnessCommand),
                nameof(MyDesiresViewModel.FavouriteBeautyAndFitnessAllChecked),
                "UserDesires.FavouriteBeautyAndFitness",
                FavouriteBeautyAndFitnessOptions));
        }

        /// <summary>
        /// Builds the group top-down: header checkbox, then the "all" row, then option checkboxes
        /// in the order of optionNames; an empty array yields only the first two rows.
        /// </summary>
        private static View CreateDesireGroup(string oneCheckedPath, string commandPath, string allCheckedPath, string optionsPath, string[] optionNames)
        {
            var group = new StackLayout();

            var headerCheckBox = new CheckBox();
            // One-way, so ticking the box writes nothing back; the tap command bound next is the
            // header's only path to the view model.
            headerCheckBox.SetBinding(CheckBox.IsCheckedProperty, oneCheckedPath, BindingMode.OneWay);
            var headerTap = new TapGestureRecognizer();
            headerTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            headerCheckBox.GestureRecognizers.Add(headerTap);
            group.Children.Add(headerCheckBox);

            var allCheckBox = new CheckBox();
            // Also one-way, and this box has no command, so its state only mirrors allCheckedPath.
            allCheckBox.SetBinding(CheckBox.IsCheckedProperty, allCheckedPath, BindingMode.OneWay);
            var allLabel = new Label();
            // All groups bind the same AllOptionText property, so every "all" row shows identical
            // text.
            allLabel.SetBinding(Label.TextProperty, nameof(MyDesiresViewModel.AllOptionText));
            group.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { allCheckBox, allLabel }
            });

            foreach (var optionName in optionNames)
            {
                var optionCheckBox = new CheckBox();
                // For example, "UserDesires.FavouriteBeautyAndFitness" plus
                // "FavouriteSportsOptionsGolf" gives the path
                // "UserDesires.FavouriteBeautyAndFitness.FavouriteSportsOptionsGolf", read and
                // written in both directions.
                optionCheckBox.SetBinding(CheckBox.IsCheckedProperty, optionsPath + "." + optionName, BindingMode.TwoWay);
                group.Children.Add(optionCheckBox);
            }

            return group;
        }
    }
}
