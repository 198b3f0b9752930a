/*
 * Turns a booked stay into the card view model for its display, taking any service the caller
 * leaves null from the app's Unity container.
 */
using System;
using System.Linq;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Establishment;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Account;
using Unity;

namespace ElsaNor.Extensions
{
    public static class StayModelExtensions
    {
        /// <summary>
        /// Builds the card of a stay. Services not given come from the app container; the table
        /// booking link is the given restaurant's, else the establishment's main restaurant's.
        /// </summary>
        public static StayItemViewModel Map(this StayModel stay, StayType stayType, INavigationService navigationService,
            IUserService userService = null, IConfigurationService configurationService = null,
            RestaurantModel restaurant = null, bool connectedState = true)
        {
            // The establishment may be null; the null-conditional reads below then yield null
            // name, images and main restaurant. The city text comes from GetCityFirstLocalisation,
            // which still receives it.
            var etablissement = stay.Etablissement;
            restaurant = restaurant ?? etablissement?.MainRestaurant;

            // Image entries that are null or empty are dropped and the rest go through ToHttpsUrl;
            // a null Images gives a null array. Any casing of "Cancelled" in Status marks the card
            // cancelled, and a null Status reads as not cancelled. The website authentication
            // service always comes from the container.
            return new StayItemViewModel(stay.Id,
                stay.CrmId,
                stayType,
                etablissement?.Name,
                etablissement.GetCityFirstLocalisation(),
                etablissement?.Images?.Where(i => !string.IsNullOrEmpty(i)).Select(i => i.ToHttpsUrl()).ToArray(),
                stay.StartDate,
                stay.EndDate,
                stay.NbNights,
                stay.NbRooms,
                stay.BookingNumber,
                stay.TravelBookUrl,
                stay.DigitalPassportUrl,
                restaurant?.ReservationUrl,
                "Cancelled".Equals(stay.Status, StringComparison.InvariantCultureIgnoreCase),
                stay.IsRetire,
                connectedState,
                stay.TitlePush,
                navigationService,
                userService ?? App.DependencyContainer.Resolve<IUserService>(),
                configurationService ?? App.DependencyContainer.Resolve<IConfigurationService>(),
                App.DependencyContainer.Resolve<IWebsiteAuthentificationService>());
        }
    }
}
