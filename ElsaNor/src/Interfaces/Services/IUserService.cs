using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElsaNor.Enum;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Base;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of User service
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Read-only from callers; the token is set only through the sign-in and account calls.
        /// </summary>
        string Token { get; }

        bool ConnectedUserWithCache { get; }
        User ConnectedUser { get; }
        FamilyMembers Family { get; }
        /// <summary>
        /// Keyed by FavoriteType, while AddFavorite, RemoveFavorite and GetFavorites take the item
        /// type as a plain string.
        /// </summary>
        IDictionary<FavoriteType, ICollection<long>> FavoriteIdDictionary { get; }

        Task<ApiItem> ForgottenPassword(string locale, string email);

        Task<ApiItem> ChangePassword(string locale, string email, string oldPassword, string newPassword);

        Task<User> SignIn(string locale, string email, string password);

        Task<User> CreateAccount(string locale, string firstname, string lastname, string email, string password, string country, bool newsletter);

        Task<ApiItem> UpdateAccount(string locale, int? civility, string firstName, string lastName, DateTime? birthDate, string email, string phone, string firm);
        Task<ApiItem> UpdateAddress(string locale, string type, string address1, string address2, string zipCode, string city, string country, string state);

        /// <summary>
        /// Returns a ValueTask, so it can complete synchronously; await the result only once, and
        /// call RefreshMe when a fresh server read is wanted.
        /// </summary>
        ValueTask<User> Me(string locale);
        Task<User> RefreshMe(string locale);

        Task<bool> UpgradeToPR(string locale);
        Task LogOut();

        Task UpdateAvatar(string locale, Stream imageStream, string filename);
        
        Task<StayPreference> GetStayPreference(string locale);
        Task<bool> UpdateRoomStayPreference(string locale, Room roomPreference);
        Task<bool> UpdateFoodStayPreference(string locale, Food foodPrerence);

        Task<Subscription> GetSubscriptions(string locale);
        Task<bool> UpdateSubscriptions(string locale, UpdateSubscriptionRequest updateSubscription);

        Task<UserDesires> GetDesires(string locale);
        Task<bool> UpdateUserDesires(string locale, UserDesires userDesires);

        /// <summary>
        /// Same ValueTask rule as Me: await once, and use RefreshFamily to force a new read.
        /// </summary>
        ValueTask<FamilyMembers> GetFamily(string locale);
        Task<FamilyMembers> RefreshFamily(string locale);
        
        /// <summary>
        /// Editing the married status of the connected user
        /// </summary>
        /// <param name="locale"></param>
        /// <param name="partnerTitle">Spouse's title</param>
        /// <param name="partnerLastName">Spouse's Last name</param>
        /// <param name="partnerFirstName">Spouse's First name</param>
        /// <param name="dateAnniversary">Married birthdate</param>
        /// <returns>Returns true if the resource has been modified otherwise false</returns>
        Task<bool> UpsertPartner(string locale, int? partnerTitle, string partnerLastName, string partnerFirstName, DateTime? dateAnniversary);

        /// <summary>
        /// Adding or editing a child of the connected user
        /// </summary>
        /// <param name="locale">Culture Info</param>
        /// <param name="id">Child's id</param>
        /// <param name="firsName">Child's first name</param>
        /// <param name="numRow">[Unknown]</param>
        /// <param name="birthDay">Child's birthdate</param>
        /// <returns>Returns true if the resource has been modified otherwise false</returns>
        Task<bool> UpsertChild(string locale, int? id, string firsName, string numRow, DateTime? birthDay);

        /// <summary>
        /// Delete the child
        /// </summary>
        /// <param name="locale">Culture Info</param>
        /// <param name="id">Child's id</param>
        /// <returns>Returns true if the resource has been modified otherwise false</returns>
        Task<bool> DeleteChild(string locale, int id);

      

        Task<IDictionary<FavoriteType, ICollection<long>>> RefreshGetFavoriteIds(string locale);
        /// <summary>
        /// Same ValueTask rule as Me: await once, and use RefreshGetFavoriteIds to force a new
        /// read.
        /// </summary>
        ValueTask<IDictionary<FavoriteType, ICollection<long>>> GetFavoriteIds(string locale);

        Task<IEnumerable<FavoriteListItem>> GetFavorites(string locale, string itemType);
        Task<bool> AddFavorite(string locale, string itemType, long itemId);
        Task<bool> RemoveFavorite(string locale, string itemType, long itemId);

        Task<List<StayModel>> GetPastStays(string locale);
        /// <summary>
        /// onNoNetworkAccess is optional and defaults to null. It has the same shape as the
        /// callback taken by RunRemoteTaskWithCacheFallback.
        /// </summary>
        Task<List<StayModel>> GetUpcomingStays(string locale, Action onNoNetworkAccess = null);
        Task<StayModel> GetStay(string locale, long id, Action onNoNetworkAccess = null);

        (string Username, string Password) GetStoredCredientials();

        Task<List<Order>> GetOrders(string locale);
        Task<Order> GetOrder(string locale, long id);

       /// <summary>
       /// The gift number is a long, so any leading zeros in the entered number are lost.
       /// </summary>
       Task<GiftCheck> CheckGiftNumber(string locale, long giftNumber);



    }
}
