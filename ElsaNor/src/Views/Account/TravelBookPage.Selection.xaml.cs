/*
 * Keeps the view model's record of the selected item in step with four lists on the travel book
 * page. Each list gets a SelectionChangedCommand that reads the list's SelectedItem and writes to
 * the TravelBookViewModel found in BindingContext. For three lists it stores a position; for
 * addresses it stores the item and runs the tap command.
 */
using System;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TravelBookPage : BaseContentPage
    {
		/// <summary>
		/// Each command casts BindingContext on every selection change, so the context must already
		/// be a TravelBookViewModel when a selection happens.
		/// </summary>
		private void InitializeSelectionCommands()
		{
            BePrepared.SelectionChangedCommand = new Command(() =>
            {
                // A cleared selection stores -1. Otherwise IndexOf gives the item's position in
                // SelectedGetReadyItems, for example 2 for the third entry, or -1 if the item is
                // not in that list.
                if (BePrepared.SelectedItem is null)
                    ((TravelBookViewModel)BindingContext).BePreparedIndex = -1;
                else
                    ((TravelBookViewModel)BindingContext).BePreparedIndex = ((TravelBookViewModel)BindingContext).SelectedGetReadyItems.IndexOf((TravelBookDetailsViewModel)BePrepared.SelectedItem);
            });
            experiences.SelectionChangedCommand = new Command(() =>
            {
                if (experiences.SelectedItem is null)
                    ((TravelBookViewModel)BindingContext).ExperiencesIndex = -1;
                else
                    ((TravelBookViewModel)BindingContext).ExperiencesIndex = ((TravelBookViewModel)BindingContext).SelectedExperiences.IndexOf((TravelBookDetailsViewModel)experiences.SelectedItem);
            });
            Activities.SelectionChangedCommand = new Command(() =>
            {
                if (Activities.SelectedItem is null)
                    ((TravelBookViewModel)BindingContext).ActivitiesIndex = -1;
                else
                    ((TravelBookViewModel)BindingContext).ActivitiesIndex = ((TravelBookViewModel)BindingContext).SelectedActivities.IndexOf((TravelBookDetailsViewModel)Activities.SelectedItem);
            });
            // Picking an address stores the item itself and opens it; the selection is then
            // cleared, so the same address can be tapped again. Only clearing sets AddressesIndex.
            Addresses.SelectionChangedCommand = new Command(() =>
            {
                if (Addresses.SelectedItem is null)
                    ((TravelBookViewModel)BindingContext).AddressesIndex = -1;
                else
                {
                    ((TravelBookViewModel)BindingContext).SelectedAddress = (TravelBookAddressViewModel)Addresses.SelectedItem;
                    ((TravelBookViewModel)BindingContext).TravelBookAddressTappedCommand.Execute(null);
                    // Setting SelectedItem to null fires this command again, and that pass takes
                    // the null branch.
                    Addresses.SelectedItem = null;
                }
            });
        }
    }
}
