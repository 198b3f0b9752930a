/*
 * Refit client for account operations: sign-in and password flows, profile, address and avatar
 * updates, stay preferences, desires, subscriptions, family members, favorites, bookings, orders
 * and gift checks. Every method returns the raw HttpResponseMessage, so status handling and JSON
 * parsing happen in the caller. The locale is passed on each call as the _locale query value, and
 * request bodies are serialized by Refit from the model types.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IUserApi
    {
        /// <summary>
        /// The forgotten-password request and the password change below both post a model body.
        /// </summary>
        [Post("/forgotten-password")]
        Task<HttpResponseMessage> ForgottenPassword([AliasAs("_locale")] string culture, [Body] ForgotPasswordRequest body);

        [Post("/account/change-password")]
        Task<HttpResponseMessage> ChangePassword([AliasAs("_locale")] string culture, [Body] ResetPasswordRequest body);

        [Post("/login")]
        Task<HttpResponseMessage> SignIn([AliasAs("_locale")] string culture, [Body] SignInRequest body);

        [Post("/users")]
        Task<HttpResponseMessage> CreateAccount([AliasAs("_locale")] string culture, [Body] CreateAccountRequest body);

        /// <summary>
        /// The user id is sent as the id query value on the /users collection rather than as a path
        /// segment.
        /// </summary>
        [Get("/users")]
        Task<HttpResponseMessage> GetUser([AliasAs("_locale")] string locale, [AliasAs("id")] int user);

        [Post("/account/update-profile")]
        Task<HttpResponseMessage> UpdateUser([AliasAs("_locale")] string culture, [Body]UpdateProfileRequest body);

        [Post("/account/update-profile-address")]
        Task<HttpResponseMessage> UpdateAddress([AliasAs("_locale")] string culture, [Body]UpdateProfileAddressRequest body);

        [Get("/account/me")]
        Task<HttpResponseMessage> Me([AliasAs("_locale")]string locale);

        /// <summary>
        /// The role string is inserted into the path, not sent in a body.
        /// </summary>
        [Post("/account/upgrade/{role}")]
        Task<HttpResponseMessage> Upgrade([AliasAs("_locale")] string culture, string role);

        /// <summary>
        /// Multipart upload; the image stream goes out as the part named file.
        /// </summary>
        [Multipart]
        [Post("/account/avatar")]
        Task<HttpResponseMessage> UpdatePhoto([AliasAs("_locale")]string locale, [AliasAs("file")] StreamPart image);

        [Get("/account/stay-preference")]
        Task<HttpResponseMessage> GetStayPreference([AliasAs("_locale")] string locale);

        [Post("/account/stay-preference/room")]
        Task<HttpResponseMessage> UpdateRoomStayPreference([AliasAs("_locale")] string culture, [Body]RoomStayPreferenceRequest body);

        [Post("/account/stay-preference/food")]
        Task<HttpResponseMessage> UpdateFoodStayPreference([AliasAs("_locale")] string culture, [Body]FoodStayPreferenceRequest body);

        [Get("/account/desires")]
        Task<HttpResponseMessage> GetDesires([AliasAs("_locale")] string locale);

        [Put("/account/desires")]
        Task<HttpResponseMessage> UpdateDesires([AliasAs("_locale")] string culture, [Body]UserDesires body);

        [Get("/account/subscriptions")]
        Task<HttpResponseMessage> GetSubscriptions([AliasAs("_locale")] string locale);

        [Post("/account/subscriptions")]
        Task<HttpResponseMessage> UpdateSubscriptions([AliasAs("_locale")] string culture, [Body]UpdateSubscriptionRequest body);

        [Get("/account/about-my-family")]
        Task<HttpResponseMessage> GetMyFamily([AliasAs("_locale")] string locale);

        [Post("/account/about-my-family/partner")]
        Task<HttpResponseMessage> CreatePartner([AliasAs("_locale")] string culture, [Body]FamilyMembers body);

        /// <summary>
        /// childId fills the last path segment and is optional, with the child data in the body.
        /// </summary>
        [Post("/account/about-my-family/children/{childId}")]
        Task<HttpResponseMessage> UpsertChild([AliasAs("_locale")] string culture, [Body] Children body, int? childId=null);

        [Delete("/account/about-my-family/children/{childId}")]
        Task<HttpResponseMessage> DeleteChild([AliasAs("_locale")] string culture, int childId);

        [Get("/account/favorite-ids")]
        Task<HttpResponseMessage> GetFavoriteIds([AliasAs("_locale")] string culture);

        /// <summary>
        /// type is pasted into the path with an s appended, e.g. type villa reads
        /// /account/favorite-villas.
        /// </summary>
        [Get("/account/favorite-{type}s")]
        Task<HttpResponseMessage> GetFavorites([AliasAs("_locale")] string culture, string type);

        /// <summary>
        /// Unlike GetFavorites, no s is appended here: type villa posts to
        /// /account/create-favorite-villa.
        /// </summary>
        [Post("/account/create-favorite-{type}")]
        Task<HttpResponseMessage> FavoriteAdd([AliasAs("_locale")] string culture, string type, [Body] FavoriteItem body);

        /// <summary>
        /// Both the type and the item id go in the path.
        /// </summary>
        [Delete("/account/delete-favorite-{type}/{id}")]
        Task<HttpResponseMessage> FavoriteRemove([AliasAs("_locale")] string culture, string type, long id);

        /// <summary>
        /// Past and upcoming bookings come from separate routes; GetStay reads one booking by id.
        /// </summary>
        [Get("/account/bookings/past")]
        Task<HttpResponseMessage> GetPastStays([AliasAs("_locale")] string culture);

        [Get("/account/bookings/future")]
        Task<HttpResponseMessage> GetUpcomingStays([AliasAs("_locale")] string culture);

        [Get("/account/bookings/{id}")]
        Task<HttpResponseMessage> GetStay([AliasAs("_locale")] string culture, long id);

        /// <summary>
        /// The orders list and the single order by id mirror the bookings pair.
        /// </summary>
        [Get("/account/orders")]
        Task<HttpResponseMessage> GetOrders([AliasAs("_locale")] string culture);

        [Get("/account/orders/{id}")]
        Task<HttpResponseMessage> GetOrder([AliasAs("_locale")] string culture, long id);

        /// <summary>
        /// The gift number is a long placed in the path, so any leading zeros of a printed number
        /// are not kept.
        /// </summary>
        [Get("/gifts/check/{giftNumber}")]
        Task<HttpResponseMessage> CheckGiftNumber([AliasAs("_locale")] string culture, long giftNumber);
    }
}
