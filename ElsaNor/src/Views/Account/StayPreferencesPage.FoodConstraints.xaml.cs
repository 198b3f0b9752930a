/*
 * Builds, in code rather than XAML, the food-constraints part of the stay-preferences page as a
 * vertical stack of horizontal rows. BuildFoodConstraintsSection adds nine allergy rows through
 * AddAllergyRow, then a row for other constraints, a special-requests editor and a
 * favourite-cocktail row, and returns the stack. Nothing here sets a BindingContext, so every path
 * resolves against the context the section inherits, which must expose both the view model's text
 * and flag properties and the nested StayPreference.Food object.
 */
using ElsaNor.Helpers;
using ElsaNor.Models.Account;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using ElsaNor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class StayPreferencesPage : BaseContentPage
    {
        /// <summary>
        /// The trailing dot lets a bare member name be appended directly: this plus
        /// "ConstraintAllergiesOptionsMilk" gives
        /// "StayPreference.Food.FoodConstraints.ConstraintAllergiesOptionsMilk".
        /// </summary>
        private const string FoodConstraintsPath = "StayPreference.Food.FoodConstraints.";

        private View BuildFoodConstraintsSection()
        {
            var section = new StackLayout();

            // Rows appear in the order of these calls, and nameof keeps each path in step if a
            // member is renamed.
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsMilk), nameof(StayPreferencesViewModel.ExcludedMilkText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsEggs), nameof(StayPreferencesViewModel.ExcludedEggsText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsPeanuts), nameof(StayPreferencesViewModel.ExcludedPeanutsText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsSoya), nameof(StayPreferencesViewModel.ExcludedSoyaText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsNuts), nameof(StayPreferencesViewModel.ExcludedNutsText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsFish), nameof(StayPreferencesViewModel.ExcludedFishText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsSesame), nameof(StayPreferencesViewModel.ExcludedSesameText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsShellfish), nameof(StayPreferencesViewModel.ExcludedShellfishText));
            AddAllergyRow(section, nameof(FoodConstraints.ConstraintAllergiesOptionsMolluscs), nameof(StayPreferencesViewModel.ExcludedMolluscsText));

            var otherLabel = new Label();
            otherLabel.SetBinding(Label.TextProperty, nameof(StayPreferencesViewModel.OtherText));
            var otherCheck = new Image();
            // Both visibility bindings use the same flag, so the image and the label beside it
            // show or hide together.
            otherCheck.SetBinding(IsVisibleProperty, nameof(StayPreferencesViewModel.IsOtherFoodConstraintsFill));
            var otherIndicator = new Label();
            otherIndicator.SetBinding(IsVisibleProperty, nameof(StayPreferencesViewModel.IsOtherFoodConstraintsFill));
            section.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { otherLabel, otherCheck, otherIndicator }
            });

            var specialRequestsEditor = new Editor();
            // TwoWay sends the text the user types back to the food preferences instead of only
            // displaying it.
            specialRequestsEditor.SetBinding(Editor.TextProperty, new Binding("StayPreference.Food.SpecialRequestsMeals", BindingMode.TwoWay));
            section.Children.Add(specialRequestsEditor);

            var cocktailLabel = new Label();
            cocktailLabel.SetBinding(Label.TextProperty, nameof(StayPreferencesViewModel.FavoriteCocktailText));
            var cocktailCheck = new Image();
            // Mirrors the "other" row: both elements follow the one cocktail flag.
            cocktailCheck.SetBinding(IsVisibleProperty, nameof(StayPreferencesViewModel.IsFavoriteCocktailFill));
            var cocktailIndicator = new Label();
            cocktailIndicator.SetBinding(IsVisibleProperty, nameof(StayPreferencesViewModel.IsFavoriteCocktailFill));
            section.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { cocktailLabel, cocktailCheck, cocktailIndicator }
            });

            return section;
        }

        /// <summary>
        /// Static because it touches only the passed section; each row places the label to the left
        /// of its switch.
        /// </summary>
        private static void AddAllergyRow(StackLayout section, string optionName, string textPath)
        {
            var toggle = new Switch();
            // TwoWay makes flipping the switch write the new value to the named constraint.
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(FoodConstraintsPath + optionName, BindingMode.TwoWay));

            var label = new Label();
            label.SetBinding(Label.TextProperty, textPath);

            section.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { label, toggle }
            });
        }
    }
}
