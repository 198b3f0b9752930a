/*
 * Builds the drink-preference section of a stay-preferences page and keeps the favorite wine and
 * champagne summary text in step with it. Every control is bound by path to the page's view model.
 * Brand check boxes are bound two-way, so ticking one writes straight into StayPreference.Food.
 * The "one" and "all" check boxes are bound one-way, and their CheckedChanged handlers clear those
 * view-model flags; the "one" handlers also rebuild the summary through ChoiceText or
 * ChoiceTextChampagne. The validate handler closes the page only after the view model reports it
 * is validated.
 */
using ElsaNor.Helpers.Extensions;
using ElsaNor.XF.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.ViewModels;
using Microsoft.AppCenter.Crashes;
using ElsaNor.Models.Account;

namespace ElsaNor.Views.Account
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class StayPreferencesPage : BaseContentPage
    {
        //VALIDATION PREFERENCE
        void ValiderClickedAsync(object sender, System.EventArgs e)
        {
            // Only an IsValidated value of exactly true dismisses the page; false leaves it open
            // and does nothing else.
            if (DataContext.IsValidated == true)
            {
                Dismiss();
            }
        }

        //---------------------------------------------DRINKS LAYOUT------------------------------

        View CreateDrinkPreferencesLayout()
        {
            var cocktailEntry = new Entry();
            // Paths resolve against the page's binding context, so this entry reads and writes
            // StayPreference.Food.Cocktail directly.
            cocktailEntry.SetBinding(Entry.TextProperty, "StayPreference.Food.Cocktail");

            var favoriteChampagneLabel = new Label();
            favoriteChampagneLabel.SetBinding(Label.TextProperty, "FavoriteChampagneText");

            var favoriteChampagneOneCheckBox = new CheckBox();
            // One-way, so the box mirrors FavoriteChampagneOneChecked, but a user toggle never
            // writes back to the view model; FavoriteChampagneChecked depends on that difference.
            favoriteChampagneOneCheckBox.SetBinding(CheckBox.IsCheckedProperty, "FavoriteChampagneOneChecked", BindingMode.OneWay);
            favoriteChampagneOneCheckBox.CheckedChanged += FavoriteChampagneChecked;

            var favoriteChampagneTap = new TapGestureRecognizer();
            // Tapping the label, not the box, runs FavoriteChampagneCommand on the view model.
            favoriteChampagneTap.SetBinding(TapGestureRecognizer.CommandProperty, "FavoriteChampagneCommand");
            favoriteChampagneLabel.GestureRecognizers.Add(favoriteChampagneTap);

            var favoriteChampagneAllCheckBox = new CheckBox();
            favoriteChampagneAllCheckBox.SetBinding(CheckBox.IsCheckedProperty, "FavoriteChampagneAllChecked", BindingMode.OneWay);
            favoriteChampagneAllCheckBox.CheckedChanged += FavoriteChampagneAllChecked;

            var champagneAllLabel = new Label();
            champagneAllLabel.SetBinding(Label.TextProperty, "AllOptionText");

            // Each brand box is two-way, so ticking it sets the matching boolean under
            // StayPreference.Food.Champagne, which ChoiceTextChampagne later reads.
            var moetChandonCheckBox = CreateBoundCheckBox("StayPreference.Food.Champagne.ChampagneMoetChandon");
            var duvalLeroyCheckBox = CreateBoundCheckBox("StayPreference.Food.Champagne.ChampagneDuvalLeroy");
            var taittingerCheckBox = CreateBoundCheckBox("StayPreference.Food.Champagne.ChampagneTaittinger");
            var pommeryCheckBox = CreateBoundCheckBox("StayPreference.Food.Champagne.ChampagnePommery");
            var domPerignonCheckBox = CreateBoundCheckBox("StayPreference.Food.Champagne.ChampagneDomPerignon");

            var champagneOtherLabel = new Label();
            champagneOtherLabel.SetBinding(Label.TextProperty, "OtherText");

            var champagneOtherSeparator = new BoxView { HeightRequest = 1 };
            // The separator and the "other" entry appear only while IsFavoriteChampagneFill is
            // true.
            champagneOtherSeparator.SetBinding(VisualElement.IsVisibleProperty, "IsFavoriteChampagneFill");

            var champagneOtherEntry = new Entry();
            champagneOtherEntry.SetBinding(VisualElement.IsVisibleProperty, "IsFavoriteChampagneFill");
            champagneOtherEntry.SetBinding(Entry.TextProperty, "StayPreference.Food.ChampagneOther");
            // Each keystroke in the free-text champagne field rebuilds FavoriteChampagneText.
            champagneOtherEntry.TextChanged += FavoriteChampagneOtherChanged;

            var preferedWineLabel = new Label();
            preferedWineLabel.SetBinding(Label.TextProperty, "PreferedWineText");

            var favoriteWineOneCheckBox = new CheckBox();
            favoriteWineOneCheckBox.SetBinding(CheckBox.IsCheckedProperty, "FavoriteWineOneChecked", BindingMode.OneWay);
            favoriteWineOneCheckBox.CheckedChanged += FavoriteWineChecked;

            var favoriteWineTap = new TapGestureRecognizer();
            favoriteWineTap.SetBinding(TapGestureRecognizer.CommandProperty, "FavoriteWineCommand");
            preferedWineLabel.GestureRecognizers.Add(favoriteWineTap);

            var favoriteWineAllCheckBox = new CheckBox();
            favoriteWineAllCheckBox.SetBinding(CheckBox.IsCheckedProperty, "FavoriteWineAllChecked", BindingMode.OneWay);
            favoriteWineAllCheckBox.CheckedChanged += FavoriteWineAllChecked;

            var wineAllLabel = new Label();
            wineAllLabel.SetBinding(Label.TextProperty, "AllOptionText");

            // The layout lists Trebbiano before Tempranillo, while ChoiceText lists Tempranillo
            // first.
            var cabernetSauvignonNoirCheckBox = CreateBoundCheckBox("StayPreference.Food.Wine.WineCabernetSauvignonNoir");
            var merlotNoirCheckBox = CreateBoundCheckBox("StayPreference.Food.Wine.WineMerlotNoir");
            var trebbianoToscanoBlancCheckBox = CreateBoundCheckBox("StayPreference.Food.Wine.WineTrebbianoToscanoBlanc");
            var tempranilloNoirCheckBox = CreateBoundCheckBox("StayPreference.Food.Wine.WineTempranilloNoir");

            // The order of the children is the top-to-bottom order on screen. Each one/all row
            // pairs a check box with its label side by side.
            return new StackLayout
            {
                Children =
                {
                    cocktailEntry,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { favoriteChampagneOneCheckBox, favoriteChampagneLabel } },
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { favoriteChampagneAllCheckBox, champagneAllLabel } },
                    moetChandonCheckBox,
                    duvalLeroyCheckBox,
                    taittingerCheckBox,
                    pommeryCheckBox,
                    domPerignonCheckBox,
                    champagneOtherLabel,
                    champagneOtherSeparator,
                    champagneOtherEntry,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { favoriteWineOneCheckBox, preferedWineLabel } },
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { favoriteWineAllCheckBox, wineAllLabel } },
                    cabernetSauvignonNoirCheckBox,
                    merlotNoirCheckBox,
                    trebbianoToscanoBlancCheckBox,
                    tempranilloNoirCheckBox
                }
            };
        }

        CheckBox CreateBoundCheckBox(string path)
        {
            var checkBox = new CheckBox();
            // TwoWay is set explicitly so that ticking a box writes into the model path as well as
            // reading it.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, path, BindingMode.TwoWay);
            return checkBox;
        }

        //---------------------------------------------FAVORIS VIN------------------------------

        void FavoriteWineChecked(object sender, CheckedChangedEventArgs e)
        {
            // The handler runs only when the box's new value equals the view-model flag. That
            // happens when a view-model change was pushed through the one-way binding. For
            // example, if the flag becomes true, the box follows with e.Value true, and the flags
            // are cleared and the text rebuilt. A direct user toggle leaves the flag unchanged, so
            // it does not match and is ignored.
            if (DataContext.FavoriteWineOneChecked == e.Value)
            {
                FavoriteWineChecker();
                DataContext.FavoriteWineText = ChoiceText(DataContext);
            }
        }

        void FavoriteWineAllChecked(object sender, CheckedChangedEventArgs e)
        {
            // The same guard applies here, but this path only clears the flags and leaves
            // FavoriteWineText as it is.
            if (DataContext.FavoriteWineAllChecked == e.Value)
            {
                FavoriteWineChecker();
            }
        }

        void FavoriteWineChecker()
        {
            // Both wine flags are reset together. Either handler's match therefore returns both
            // one-way boxes to unchecked.
            DataContext.FavoriteWineOneChecked = false;
            DataContext.FavoriteWineAllChecked = false;
        }

        /// <summary>
        /// Rebuilds the wine summary on every text change, the same way
        /// FavoriteChampagneOtherChanged does for champagne.
        /// </summary>
        void FavoriteWineOtherChanged(object sender, TextChangedEventArgs e)
        {
            DataContext.FavoriteWineText = ChoiceText(DataContext);
        }

        /// <summary>
        /// The null check is on the argument, but every value is read from DataContext; callers
        /// pass DataContext itself. The method returns the wine heading followed by a
        /// checkbox-style list of the chosen wines and any free-text wine.
        /// </summary>
        string ChoiceText(StayPreferencesViewModel viewModel)
        {
            if(viewModel != null)
            {
                // The summary starts with a ticked box when any of the four wines is selected,
                // otherwise with an empty box.
                string s = DataContext.StayPreference?.Food?.Wine?.WineCabernetSauvignonNoir == true
                    || DataContext.StayPreference?.Food?.Wine?.WineMerlotNoir == true
                    || DataContext.StayPreference?.Food?.Wine?.WineTempranilloNoir == true
                    || DataContext.StayPreference?.Food?.Wine?.WineTrebbianoToscanoBlanc == true  ? "\u2611 " : "\u2610 ";
                string s2 = string.IsNullOrEmpty(DataContext.StayPreference?.Food?.Wine?.WineOther) ? "" : DataContext.StayPreference?.Food?.Wine?.WineOther;
                // s3 is "" only when no wine is ticked and other text exists. Whenever a wine line
                // is appended, a wine is ticked, so every wine line ends with five spaces and a
                // newline.
                string s3 = s.Trim() == "☐" && (s2.Trim() != "") ? "" : "\n";

                // Wines are listed in a fixed order: Cabernet, Merlot, Tempranillo, then
                // Trebbiano.
                if(DataContext.StayPreference?.Food?.Wine?.WineCabernetSauvignonNoir == true)
                    s += string.Format("{0}     {1}",
                        DataContext.CabernetSauvignonNoirText, s3);

                if(DataContext.StayPreference?.Food?.Wine?.WineMerlotNoir == true)
                    s += string.Format("{0}     {1}",
                        DataContext.MerlotNoirText, s3);

                if(DataContext.StayPreference?.Food?.Wine?.WineTempranilloNoir == true)
                    s += string.Format("{0}     {1}",
                        DataContext.TempranilloNoirText, s3);

                if(DataContext.StayPreference?.Food?.Wine?.WineTrebbianoToscanoBlanc == true)
                    s += string.Format("{0}     {1}",
                        DataContext.TrebbianoToscanoBlancText, s3);

                // Free text follows the list. With no wine ticked it joins the leading empty box,
                // giving "☐ Rioja". Otherwise it gets its own tick, so Merlot plus "Rioja" gives
                // "☑ M     \n☑ Rioja", where M is MerlotNoirText.
                if(s2.Trim() != "")
                    s += s.Trim() == "☐" ? string.Format("{0}", s2) :
                        string.Format("\u2611 {0}", s2);

                if (s.Trim().IsNullOrWhiteSpace())
                    s = "";

                // The result is always the heading, a space and the list; with nothing chosen that
                // is the heading followed by "☐ ".
                return string.Format("{0} {1}", DataContext.PreferedWineText, s);
            }
             return "";
        }

        //FAVORIS CHAMPAGNE
        void FavoriteChampagneChecked(object sender, CheckedChangedEventArgs e)
        {
            // This uses the same value-match guard as FavoriteWineChecked, applied to the
            // champagne flags and summary.
            if (DataContext.FavoriteChampagneOneChecked == e.Value)
            {
                FavoriteChampagneChecker();
                DataContext.FavoriteChampagneText = ChoiceTextChampagne(DataContext);
            }
        }

        void FavoriteChampagneAllChecked(object sender, CheckedChangedEventArgs e)
        {
            // This only clears the champagne flags; the summary text is not rebuilt here.
            if (DataContext.FavoriteChampagneAllChecked == e.Value)
            {
                FavoriteChampagneChecker();
            }
        }

        void FavoriteChampagneChecker()
        {
            // Both champagne flags are reset together, so both one-way boxes return to unchecked.
            DataContext.FavoriteChampagneOneChecked = false;
            DataContext.FavoriteChampagneAllChecked = false;
        }

        void FavoriteChampagneOtherChanged(object sender, TextChangedEventArgs e)
        {
            DataContext.FavoriteChampagneText = ChoiceTextChampagne(DataContext);
        }

        /// <summary>
        /// This mirrors ChoiceText for five champagne brands. The free text comes from
        /// Food.ChampagneOther rather than from under Champagne, and the heading comes from
        /// AppResources.
        /// </summary>
        string ChoiceTextChampagne(StayPreferencesViewModel viewModel)
        {
            if (viewModel != null)
            {
                // The summary starts with a ticked box if any of the five brands is selected,
                // otherwise with an empty box.
                string s = DataContext.StayPreference?.Food?.Champagne?.ChampagneMoetChandon == true
                    || DataContext.StayPreference?.Food?.Champagne?.ChampagneDuvalLeroy == true
                    || DataContext.StayPreference?.Food?.Champagne?.ChampagneTaittinger == true
                    || DataContext.StayPreference?.Food?.Champagne?.ChampagnePommery == true
                    || DataContext.StayPreference?.Food?.Champagne?.ChampagneDomPerignon == true ? "\u2611 " : "\u2610 ";
                // A null or empty ChampagneOther becomes "", so the Trim calls below never see
                // null.
                string s2 = string.IsNullOrEmpty(DataContext.StayPreference?.Food?.ChampagneOther) ? "" : DataContext.StayPreference?.Food?.ChampagneOther;
                string s3 = s.Trim() == "☐" && (s2.Trim() != "") ? "" : "\n";

                // Brands are appended in layout order, each followed by five spaces and a newline.
                if (DataContext.StayPreference?.Food?.Champagne?.ChampagneMoetChandon == true)
                    s += string.Format("{0}     {1}",
                        DataContext.MoetEtChandonText, s3);

                if (DataContext.StayPreference?.Food?.Champagne?.ChampagneDuvalLeroy == true)
                    s += string.Format("{0}     {1}",
                        DataContext.DuvalLeroyText, s3);

                if (DataContext.StayPreference?.Food?.Champagne?.ChampagneTaittinger == true)
                    s += string.Format("{0}     {1}",
                        DataContext.TaittingerText, s3);

                if (DataContext.StayPreference?.Food?.Champagne?.ChampagnePommery == true)
                    s += string.Format("{0}     {1}",
                        DataContext.PommeryText, s3);

                if (DataContext.StayPreference?.Food?.Champagne?.ChampagneDomPerignon == true)
                    s += string.Format("{0}     {1}",
                        DataContext.DomPerignonText, s3);

                // As in the wine summary, free text joins the empty box when no brand is ticked,
                // and otherwise gets its own ticked box.
                if (s2.Trim() != "")
                    s += s.Trim() == "☐" ? string.Format("{0}", s2) :
                        string.Format("\u2611 {0}", s2);

                if (s.Trim().IsNullOrWhiteSpace())
                    s = "";

                // The champagne heading comes first, as the wine heading does in ChoiceText.
                return string.Format("{0} {1}", ElsaNor.Resources.AppResources.StayPreferencedFavoriteChampagne, s);
            }
            // An empty string is returned when no view model is supplied.
            return "";
        }
    }
}
