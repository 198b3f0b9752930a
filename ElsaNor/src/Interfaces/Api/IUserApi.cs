/*
 * Declares the Refit contract for the account, profile, preference, family, favorite, stay and
 * order endpoints of the backend. Refit generates the implementation, so each method's attributes
 * alone decide the verb, route, headers and body shape. Every method returns the raw
 * HttpResponseMessage, so callers must check the status code and deserialize the content
 * themselves. Most calls send the culture in the Accept-Language header, but several take a plain
 * locale string instead, which Refit sends as a query-string value.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Models;
using Refit;
using ElsaNor.Models.Account;

namespace ElsaNor.Interfaces.Api;

public interface IUserApi
{

    [Post("/api/user/password-forgotten")]
    Task<HttpResponseMessage> ForgottenPassword([Header("Accept-Language")] string culture, [Body]ForgotPasswordRequest body);
        
    [Post("/api/user/reset-password")]
    Task<HttpResponseMessage> ChangePassword([Header("Accept-Language")] string culture, [Body]ResetPasswordRequest body);
        
    [Post("/api/user/login")]
    Task<HttpResponseMessage> SignIn([Header("Accept-Language")] string culture, [Body]SignInRequest body);
        
    [Post("/api/user/register")]
    Task<HttpResponseMessage> CreateAccount([Header("Accept-Language")] string culture, [Body]CreateAccountRequest body);
        
    /// <summary>
    /// The user id fills the route segment. Locale binds to no route token or header, so it goes
    /// into the query string, as in "/api/user/42?locale=fr".
    /// </summary>
    [Get("/api/user/{user}")]
    Task<HttpResponseMessage> GetUser(string locale, int user);
        
    [Put("/api/user")]
    Task<HttpResponseMessage> UpdateUser([Header("Accept-Language")] string culture, [Body]UpdateProfileRequest body);
        
    [Post("/api/user/address")]
    Task<HttpResponseMessage> UpdateAddress([Header("Accept-Language")] string culture, [Body]UpdateProfileAddressRequest body);
        
    /// <summary>
    /// Takes no user id, so which account is returned depends on the request itself. Locale is sent
    /// as a query parameter.
    /// </summary>
    [Get("/api/user/me")]
    Task<HttpResponseMessage> Me(string locale);
        
    /// <summary>
    /// The role string is sent form-encoded rather than as JSON. It is buffered, so the body is
    /// fully serialized before sending.
    /// </summary>
    [Post("/api/user/upgrade")]
    Task<HttpResponseMessage> Upgrade([Header("Accept-Language")] string culture, [Body(BodySerializationMethod.UrlEncoded, buffered:true)]string role);
        
    /// <summary>
    /// Multipart request: the image stream is sent as a file part rather than as a JSON body.
    /// </summary>
    [Multipart, Post("/api/user/photo")]
    Task<HttpResponseMessage> UpdatePhoto(string locale, StreamPart image);
        
    [Get("/api/room-stay-preference")]
    Task<HttpResponseMessage> GetStayPreference(string locale);
        
    [Post("/api/room-stay-preference")]
    Task<HttpResponseMessage> UpdateRoomStayPreference([Header("Accept-Language")] string culture, [Body]RoomStayPreferenceRequest body);

    [Post("/api/food-stay-preference")]
    Task<HttpResponseMessage> UpdateFoodStayPreference([Header("Accept-Language")] string culture, [Body]FoodStayPreferenceRequest body);
        
    [Get("/api/desires")]
    Task<HttpResponseMessage> GetDesires(string locale);

    [Post("/api/desires")]
    Task<HttpResponseMessage> UpdateDesires([Header("Accept-Language")] string culture, [Body]UserDesires body);
        
    [Get("/api/subscriptions")]
    Task<HttpResponseMessage> GetSubscriptions(string locale);

    [Post("/api/subscriptions")]
    Task<HttpResponseMessage> UpdateSubscriptions([Header("Accept-Language")] string culture, [Body]UpdateSubscriptionRequest body);
        
    [Get("/api/family")]
    Task<HttpResponseMessage> GetMyFamily(string locale);

    [Post("/api/family")]
    Task<HttpResponseMessage> CreatePartner([Header("Accept-Language")] string culture, [Body]FamilyMembers body);

    /// <summary>
    /// This one route serves both creating and updating a child. ChildId is not in the route
    /// template, so Refit sends it as a query parameter.
    /// </summary>
    [Post("/api/family/child")]
    Task<HttpResponseMessage> UpsertChild([Header("Accept-Language")] string culture, [Body]Children body, int? childId);

    /// <summary>
    /// Here the child id is a route segment, unlike UpsertChild, where it travels in the query.
    /// </summary>
    [Delete("/api/family/child/{childId}")]
    Task<HttpResponseMessage> DeleteChild([Header("Accept-Language")] string culture, int childId);
        
    [Get("/api/favorite")]
    Task<HttpResponseMessage> GetFavoriteIds([Header("Accept-Language")] string culture);

    [Get("/api/favorite/{type}")]
    Task<HttpResponseMessage> GetFavorites([Header("Accept-Language")] string culture, string type);
        
    /// <summary>
    /// The same type string chooses the route for listing, adding and removing favorites, so all
    /// three calls must use matching values.
    /// </summary>
    [Post("/api/favorite/{type}")]
    Task<HttpResponseMessage> FavoriteAdd([Header("Accept-Language")] string culture, string type, [Body]FavoriteItem body);

    [Delete("/api/favorite/{type}/{id}")]
    Task<HttpResponseMessage> FavoriteRemove([Header("Accept-Language")] string culture, string type, long id);
        
    [Get("/api/stay/past")]
    Task<HttpResponseMessage> GetPastStays([Header("Accept-Language")] string culture);
        
    [Get("/api/stay/upcoming")]
    Task<HttpResponseMessage> GetUpcomingStays([Header("Accept-Language")] string culture);
        
    [Get("/api/stay/{id}")]
    Task<HttpResponseMessage> GetStay([Header("Accept-Language")] string culture, long id);
        
    [Get("/api/order")]
    Task<HttpResponseMessage> GetOrders([Header("Accept-Language")] string culture);
        
    [Get("/api/order/{id}")]
    Task<HttpResponseMessage> GetOrder([Header("Accept-Language")] string culture, long id);
        
    [Get("/api/order/{giftNumber}/exists")]
    Task<HttpResponseMessage> CheckGiftNumber([Header("Accept-Language")] string culture, long giftNumber);
}
