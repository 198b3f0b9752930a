/*
 * Turns hotel, restaurant and establishment models into one flat search item shape. The two
 * object-taking entry points check the runtime type and send the value to the matching typed
 * mapper. The establishment mapper hands off to the hotel mapper or the restaurant mapper when it
 * can. Before the hand-off it points the child's establishment back at the parent, so the child
 * mapper can read the shared location, rating and image data from it. The class holds no state, so
 * the methods can be called in any order.
 */
using System;
using System.Linq;
using ElsaNor.Models.Establishment;
using ElsaNor.Models.Search;

namespace ElsaNor.Mapper
{
    public static class EtablissementSearchItemMapper
    {
        public static EtablissementSearchItem MapFromHotelModel(HotelModel hotelModel)
        {
            // Only the hotel's own fields are set here. A null availability counts as available,
            // and a missing currency leaves the code null.
            var etablissementSearchItem = new EtablissementSearchItem
            {
                Id = hotelModel.Id,
                PriceFrom = hotelModel.MinPriceBeforeTaxe,
                sinxisCurrencyCode = hotelModel.Currency?.Code,
                Title = hotelModel.Name,
                Type = "Hotel",
                Available = hotelModel.Available ?? true
            };
            // With no establishment attached, the item keeps only the fields above, and location,
            // images, filters and the rest stay at their defaults.
            if (hotelModel.Etablissement != null)
            {
                // The assignments run in order, so if one throws, the fields set before it are
                // kept and the ones after it keep their defaults.
                try
                {
                    etablissementSearchItem.City = hotelModel.Etablissement.City?.Label;
                    etablissementSearchItem.Country = hotelModel.Etablissement?.Country?.Label;
                    etablissementSearchItem.Filters = hotelModel.Etablissement.Filters?.Select(f => f.Id.ToString())?.ToArray();
                    // At most the first five images are kept; for example, eight images give an
                    // array of five.
                    etablissementSearchItem.Images = hotelModel.Etablissement.Images?.Take(5).ToArray();
                    etablissementSearchItem.Location = new Location { Latitude = hotelModel.Etablissement.Latitude, Longitude = hotelModel.Etablissement.Longitude };
                    // A missing rating becomes 0 instead of null, so the score is always a number.
                    etablissementSearchItem.RateOn100 = hotelModel.Etablissement.Qualitelis?.SatisfactionAverage ?? 0;
                    etablissementSearchItem.SubTitle = hotelModel.Etablissement.Subtitle;
                    etablissementSearchItem.State = hotelModel.Etablissement.State?.Label;
                    etablissementSearchItem.EtablissementId = hotelModel.Etablissement.Id;
                    etablissementSearchItem.EtablissementExperiences = hotelModel.Etablissement.EtablissementExperiences;
                }
                catch (Exception e)
                {
                }
            }
            return etablissementSearchItem;
        }

        public static EtablissementSearchItem MapFromRestaurantModel(RestaurantModel restaurantModel)
        {
            // A missing menu price becomes 0, and null availability and null main-restaurant flags
            // both count as true.
            var etablissementSearchItem = new EtablissementSearchItem
            {
                PriceFrom = restaurantModel.MenuMinPrice ?? 0,
                Id = restaurantModel.Id,
                Title = restaurantModel.RestaurantName,
                Type = "Restaurant",
                Available = restaurantModel.Available ?? true,
                IsMainRestaurant = restaurantModel.IsMainRestaurant ?? true
            };
            
            if (restaurantModel.Etablissement != null)
            {
                try
                {
                    // The ISO currency code is used first, and the other code is used only when
                    // the ISO code is null.
                    etablissementSearchItem.sinxisCurrencyCode = restaurantModel.Etablissement.CurrencyCodeIso ?? restaurantModel.Etablissement.SynxisCurrencyCode;
                    etablissementSearchItem.City = restaurantModel.Etablissement.City?.Label;
                    etablissementSearchItem.Country = restaurantModel.Etablissement?.Country?.Label;
                    etablissementSearchItem.Filters = restaurantModel.Etablissement.Filters?.Select(f => f.Id.ToString()).ToArray();
                    // The big images are used when they contain at least one element. If they are
                    // null, the lifted comparison null > 0 is false. So a null or empty big-image
                    // list both fall back to the normal images, and either way at most five are
                    // kept.
                    etablissementSearchItem.Images = (restaurantModel.Etablissement.ImagesBig?.Count() > 0 ? restaurantModel.Etablissement.ImagesBig : restaurantModel.Etablissement.Images)?.Take(5).ToArray();
                    etablissementSearchItem.Location = new Location { Latitude = restaurantModel.Etablissement.Latitude, Longitude = restaurantModel.Etablissement.Longitude };
                    etablissementSearchItem.RateOn100 = restaurantModel.Etablissement.Qualitelis?.SatisfactionAverage ?? 0;
                    etablissementSearchItem.SubTitle = restaurantModel.Etablissement.Subtitle;
                    etablissementSearchItem.State = restaurantModel.Etablissement.State?.Label;
                    etablissementSearchItem.CarouselInformations = restaurantModel.CarouselInformations?.Take(5).ToArray();
                    etablissementSearchItem.Pictures = restaurantModel.Pictures?.Take(5).ToArray();
                    etablissementSearchItem.EtablissementId = restaurantModel.Etablissement.Id;
                    // The item is marked as a hotel restaurant whenever its establishment has a
                    // hotel attached.
                    etablissementSearchItem.IsHotelRestaurant = restaurantModel.Etablissement.Hotel != null;
                    etablissementSearchItem.EtablissementExperiences = restaurantModel.Etablissement.EtablissementExperiences;
                }
                catch (Exception e)
                {
                }
            }
            return etablissementSearchItem;

        }

        public static EtablissementSearchItem MapFromEtablissementModel(EtablissementModel etablissementModel)
        {
            // A hotel takes precedence over restaurants, so an establishment with both is mapped
            // as a hotel.
            if (etablissementModel.Hotel != null)
            {
                // This writes the back-reference onto the caller's hotel object, which
                // MapFromHotelModel then reads.
                etablissementModel.Hotel.Etablissement = etablissementModel;
                return MapFromHotelModel(etablissementModel.Hotel);
            }

            // Only the first restaurant is mapped, and only when the sequence is non-null and has
            // at least one element.
            if ((etablissementModel.Restaurants?.ToArray())?.Count() > 0)
            {
                etablissementModel.Restaurants.ToArray()[0].Etablissement = etablissementModel;
                return MapFromRestaurantModel(etablissementModel.Restaurants.ToArray()[0]);
            }

            // With neither a hotel nor a restaurant, the basic item gets no price, type, currency,
            // availability or filters.
            var etablissementSearchItem = new EtablissementSearchItem
            {
                Id = etablissementModel.Id,
                Title = etablissementModel.Name,
                SubTitle = etablissementModel.Subtitle
            };

            etablissementSearchItem.Location = new Location { Latitude = etablissementModel.Latitude, Longitude = etablissementModel.Longitude};
            etablissementSearchItem.Images = etablissementModel.Images?.Take(5).ToArray();
            etablissementSearchItem.State = etablissementModel.State?.Label;
            etablissementSearchItem.City = etablissementModel.City?.Label;
            etablissementSearchItem.Country = etablissementModel?.Country?.Label;
            etablissementSearchItem.RateOn100 = etablissementModel.Qualitelis?.SatisfactionAverage ?? 0;

            return etablissementSearchItem;
        }

        public static EtablissementSearchItem MapFromModel(object o)
        {
            // The checks run restaurant, hotel, then establishment. Any other value is cast
            // directly, so null returns null and an unrelated type throws InvalidCastException.
            if (o is RestaurantModel)
                return MapFromRestaurantModel((RestaurantModel)o);
            if (o is HotelModel)
                return MapFromHotelModel((HotelModel)o);
            if (o is EtablissementModel)
                return MapFromEtablissementModel((EtablissementModel)o);
            return (EtablissementSearchItem)o;
        }

        /// <summary>
        /// This has the same dispatch and fallback cast as MapFromModel.
        /// </summary>
        public static EtablissementSearchItem MapFromEtablishmentModel(object o)
        {
            if (o is RestaurantModel)
                return MapFromRestaurantModel((RestaurantModel)o);
            if (o is HotelModel)
                return MapFromHotelModel((HotelModel)o);
            if (o is EtablissementModel)
                return MapFromEtablissementModel((EtablissementModel)o);
            return (EtablissementSearchItem)o;
        }
    }
}
