/*
 * Client for the account part of a web API that also holds the signed-in user's session state.
 * Each public method builds a request body, wraps a Refit call through _userApi in an ApiTask with
 * a response converter, and runs it through the inherited apiManager; stay and user reads use a
 * cache fallback keyed by the static cache-info helpers at the end. The API token is read from
 * secure storage at construction and placed on the shared HttpClient as the X-ApiToken header, and
 * SignIn replaces it. Several reads return null or false without a request when Token is empty.
 * In-memory copies of the user, family and favorite ids are filled lazily by Me, GetFamily and
 * GetFavoriteIds and refreshed after successful writes, and LogOut clears them together with the
 * cached entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Models.Base;
using ElsaNor.Utils;
using SkiaSharp;

namespace ElsaNor.Services.Account
{
    public class UserService : BaseApiService, IUserService
    {
        #region Private fields

        /// <summary>
        /// Persists the token, saved credentials, the user and the stay lists between runs;
        /// ClearCache removes these entries again.
        /// </summary>
        private readonly ICacheService _cacheService;
        private readonly IUserApi _userApi;
        /// <summary>
        /// The same HttpClient backs _userApi, so header changes made in ChangeHttpClientToken
        /// apply to every later Refit call.
        /// </summary>
        private readonly HttpClient _apiClient;
        /// <summary>
        /// Converters turn a raw response into a model; they are passed to each ApiTask so the
        /// apiManager can build the result.
        /// </summary>
        private readonly Converter<HttpResponseMessage, User> _apiUserConverter;
        private readonly Converter<HttpResponseMessage, ApiItem> _apiItemConverter;
        private readonly Converter<HttpResponseMessage, StayPreference> _apiStayPreferenceConverter;
        private readonly Converter<HttpResponseMessage, UserDesires> _apiUserDesiresConverter;
        private readonly Converter<HttpResponseMessage, Subscription> _apiSubscriptionConverter;
        private readonly Converter<HttpResponseMessage, FamilyMembers> _apiFamilyMembersConverter;
        /// <summary>
        /// These converters use ConvertSuccessStatus, while the ones above use Convert, so list,
        /// stay, order and gift responses go through a different conversion path.
        /// </summary>
        private readonly Converter<HttpResponseMessage, ApiListItems<FavoriteItem>> _apiFavoriteIdConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<FavoriteListItem>> _apiFavoriteListConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<StayModel>> _apiStayListConverter;
        private readonly Converter<HttpResponseMessage, StayModel> _apiStayConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<Order>> _apiOrderListConverter;
        private readonly Converter<HttpResponseMessage, Order> _apiOrderConverter;
        private readonly Converter<HttpResponseMessage, GiftCheck> _apiGiftCheckConverter;
        /// <summary>
        /// Used only by SignIn and ChangePassword to decide which outcomes the apiManager treats as
        /// handled failures.
        /// </summary>
        private readonly PolicyBuilder<HttpResponseMessage> _signInPolicy;

        #endregion
        #region Public properties
        /// <summary>
        /// Set only by ChangeHttpClientToken; an empty value makes RefreshMe, GetStayPreference,
        /// GetSubscriptions and GetDesires skip the network entirely.
        /// </summary>
        public string Token { get; private set; }
        /// <summary>
        /// True when the last RefreshMe result came from the cache fallback rather than from the
        /// server.
        /// </summary>
        public bool ConnectedUserWithCache { get; private set; }
        /// <summary>
        /// Filled by RefreshMe and cleared by LogOut; the favorite methods use it as their
        /// signed-in check.
        /// </summary>
        public User ConnectedUser { get; private set; }
        public FamilyMembers Family { get; private set; }

        /// <summary>
        /// Maps each favorite type to the ids of its favorites; it starts empty and becomes null
        /// when GetFavoriteIds runs with no user or a refresh gets no list.
        /// </summary>
        public IDictionary<FavoriteType, ICollection<long>> FavoriteIdDictionary { get; private set; } = new Dictionary<FavoriteType, ICollection<long>>();

        #endregion
        #region Constructors

        public UserService(IApiManager apiManager, HttpClient apiClient, ICacheService cacheService, IConfigurationService configurationService) : base(apiManager, configurationService)
        {
            // Only the cache service is checked for null here, because the constructor itself
            // reads from it at its end.
            _cacheService = cacheService ?? throw new ArgumentNullException(nameof(cacheService));
            _apiClient = apiClient;
            // Refit generates the IUserApi implementation over the supplied client, serializing
            // bodies with Newtonsoft.Json.
            _userApi = Refit.RestService.For<IUserApi>(apiClient, new Refit.RefitSettings(new Refit.NewtonsoftJsonContentSerializer()));

            _apiUserConverter = HttpResponseConverter.Convert<User>;
            _apiItemConverter = HttpResponseConverter.Convert<ApiItem>;
            _apiStayPreferenceConverter = HttpResponseConverter.Convert<StayPreference>;
            _apiUserDesiresConverter = HttpResponseConverter.Convert<UserDesires>;
            _apiSubscriptionConverter = HttpResponseConverter.Convert<Subscription>;
            _apiFamilyMembersConverter = HttpResponseConverter.Convert<FamilyMembers>;
            _apiFavoriteIdConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<FavoriteItem>>;
            _apiFavoriteListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<FavoriteListItem>>;
            _apiStayListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<StayModel>>;
            _apiStayConverter = HttpResponseConverter.ConvertSuccessStatus<StayModel>;
            _apiOrderListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<Order>>;
            _apiOrderConverter = HttpResponseConverter.ConvertSuccessStatus<Order>;
            _apiGiftCheckConverter = HttpResponseConverter.ConvertSuccessStatus<GiftCheck>;

            // Transport exceptions and non-success responses other than 400 and 401 count as
            // handled outcomes; for example a 503 is handled, while a 401 from bad credentials
            // comes back as an ordinary response.
            _signInPolicy = Policy
                .Handle<HttpRequestException>()
                .OrResult<HttpResponseMessage>(r => !r.IsSuccessStatusCode && (int)r.StatusCode != 400 && (int)r.StatusCode != 401);

            // Restores the token stored by an earlier session so requests carry the header from
            // the start.
            ChangeHttpClientToken(_cacheService.GetObjectFromCache<string>(StorageType.Secure, "X-ApiToken"));
        }

        #endregion

        public async Task<ApiItem> ForgottenPassword(string locale, string email)
        {
            ForgotPasswordRequest request = new ForgotPasswordRequest() { Email = email };
            ApiTask<ApiItem> apiTask = new ApiTask<ApiItem>(() => _userApi.ForgottenPassword(locale, request), _apiItemConverter);

            return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs with the sign-in policy, so 400 and 401 responses come back directly while other
        /// failures are handled.
        /// </summary>
        public async Task<ApiItem> ChangePassword(string locale, string email, string oldPassword, string newPassword)
        {
            ResetPasswordRequest request = new ResetPasswordRequest() { Email = email, OldPassword = oldPassword, NewPassword = newPassword };
            ApiTask<ApiItem> apiTask = new ApiTask<ApiItem>(() => _userApi.ChangePassword(locale, request), _apiItemConverter);

            return await apiManager.RunRemoteTask(apiTask, policy: _signInPolicy).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the email and password pair that SignIn saved after a successful sign-in.
        /// </summary>
        public (string Username, string Password) GetStoredCredientials()
            => _cacheService.GetObjectFromCache<(string, string)>(StorageType.Secure, "Credentials");

        /// <summary>
        /// On success the token is stored, the credentials are saved and the next upcoming stay is
        /// fetched; the returned user may still carry error messages.
        /// </summary>
        public async Task<User> SignIn(string locale, string email, string password)
        {
            SignInRequest request = new SignInRequest() { Email = email, Password = password };
            ApiTask<User> apiTask = new ApiTask<User>(() => _userApi.SignIn(locale, request), _apiUserConverter);
            // A null user yields a null token below, which removes the header and saves null under
            // X-ApiToken.
            User user = await apiManager.RunRemoteTask(apiTask, policy: _signInPolicy).ConfigureAwait(false);

            // Set whatever header ...
            await ChangeToken(user?.ApiToken).ConfigureAwait(false);

            // Credentials are saved only when the response has no error messages, so a rejected
            // sign-in never overwrites earlier stored credentials.
            if (user != null && user.GetErrorMessages() is null)
            {
                await _cacheService.Save(StorageType.Secure, "Credentials", (email, password)).ConfigureAwait(false);

                var stays = await GetUpcomingStays(configurationService.CurrentLanguageDefinition.ToApiValue).ConfigureAwait(false);

                if (stays != null && stays.Any())
                {
                    // Picks the first upcoming stay that is neither cancelled (case-insensitive
                    // match) nor retired.
                    var stayWithLink = stays.FirstOrDefault(s => !s.Status.Equals("Cancelled", StringComparison.InvariantCultureIgnoreCase) && !s.IsRetire);

                    if (stayWithLink != null)
                    {
                        // The returned stay is not used here; the call is made only for what
                        // GetStay does with it.
                        await GetStay(configurationService.CurrentLanguageDefinition.ToApiValue, stayWithLink.Id).ConfigureAwait(false);
                    }
                }
            }

            return user;
        }

        /// <summary>
        /// Returns the user from the sign-in that follows a successful creation; if creation fails,
        /// the converted creation response is returned.
        /// </summary>
        public async Task<User> CreateAccount(string locale, string firstname, string lastname, string email, string password, string country, bool newsletter)
        {
            CreateAccountRequest request = new CreateAccountRequest()
            {
                Firstname = firstname, Lastname = lastname, Email = email, Password = password, Country = country, Newsletter = newsletter
            };
            ApiTask<User> apiTask = new ApiTask<User>(() => _userApi.CreateAccount(locale, request), _apiUserConverter);
            User user = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            // Once created Sign in
            if (apiTask.IsSuccessStatusCode)
            {
                // Signs in with the same credentials, which also stores the new token and saves
                // the credentials.
                user = await SignIn(locale, email, password).ConfigureAwait(false);
            }

            return user;
        }

        public async Task<ApiItem> UpdateAccount(string locale, int? civility, string firstName, string lastName, DateTime? birthDate,
            string email, string phone, string firm)
        {
            UpdateProfileRequest request = new UpdateProfileRequest()
            {
                Civility = civility, FirstName = firstName, LastName = lastName, BirthDate = birthDate.HasValue ? birthDate.Value.ToString("s") + "Z" : null,
                Email = email, Phone = phone, RaisonSocial = firm
            };
            var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateUser(locale, request), _apiUserConverter);
            ApiItem result = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            // result.Success is read only after a success status; a success also reloads
            // ConnectedUser so it reflects the edit.
            if (apiTask.IsSuccessStatusCode && result.Success)
            {
                await RefreshMe(locale).ConfigureAwait(false);
            }

            return result;
        }

        public async Task<ApiItem> UpdateAddress(string locale, string type, string address1, string address2, string zipCode,
            string city, string country, string state)
        {
            UpdateProfileAddressRequest request = new UpdateProfileAddressRequest()
            {
                AddressType = type, Address1 = address1, Address2 = address2, ZipCode = zipCode, City = city, Country = country, State = state
            };
            var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateAddress(locale, request), _apiUserConverter);
            ApiItem result = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            // Same rule as UpdateAccount: ConnectedUser is reloaded only when both the status and
            // the Success flag agree.
            if (apiTask.IsSuccessStatusCode && result.Success)
            {
                await RefreshMe(locale).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Lazy accessor: fetches only when no user is held, and returns null if there is still no
        /// token.
        /// </summary>
        public async ValueTask<User> Me(string locale)
        {
            if (ConnectedUser is null)
            {
                await RefreshMe(locale).ConfigureAwait(false);
            }
            return ConnectedUser;
        }

        /// <summary>
        /// Without a token nothing is requested and the current ConnectedUser, possibly null, is
        /// returned.
        /// </summary>
        public async Task<User> RefreshMe(string locale)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                ApiTask<User> apiTask = new ApiTask<User>(() => _userApi.Me(locale), _apiUserConverter, UserInfoFallback);
                // Reset before the call so the flag is true only if the fallback callback runs for
                // this request.
                ConnectedUserWithCache = false;
                // If the server cannot be reached, the user stored under the UserMe key in secure
                // storage is used instead.
                User user = await apiManager.RunRemoteTaskWithCacheFallback(apiTask, GetUserCacheInfo, () => ConnectedUserWithCache = true).ConfigureAwait(false);
                ConnectedUser = user;
            }

            return ConnectedUser;

            // Runs on a failed call; a 401 means the stored token is no longer accepted, so it is
            // cleared and the session is logged out.
            async void UserInfoFallback(HttpResponseMessage response, Exception exception)
            {
                if (response?.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    await ChangeToken(null).ConfigureAwait(false);
                    await LogOut().ConfigureAwait(false);
                }
            }
        }

        public async Task<bool> UpgradeToPR(string locale)
        {
            var apiTask = new ApiTask<ApiItem>(() => _userApi.Upgrade(locale, "pr"), _apiItemConverter);
            ApiItem result = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            // A null result, for example from a failed conversion, counts as not upgraded.
            bool userUpgraded = result?.Success ?? false;

            if (userUpgraded)
            {
                await RefreshMe(locale).ConfigureAwait(false);
            }

            return userUpgraded;
        }

        public async Task UpdateAvatar(string locale, Stream imageStream, string filename)
        {
            // The image is resized to 220 by 220 pixels with high-quality filtering before upload.
            byte[] resizedStreamBytes = SkiaSharpImageManipulation.Resize(imageStream, 220, 220, SKFilterQuality.High);
            // The request reads from this stream, so it has to stay open until RunRemoteTask
            // completes. Disposing it earlier would cut off the upload. Each send, a retry
            // included, reads it from the start.
            using (var resizedStream = new MemoryStream(resizedStreamBytes))
            {
                var apiTask = new ApiTask<ApiItem>(() =>
                {
                    resizedStream.Position = 0;
                    return _userApi.UpdatePhoto(locale, new Refit.StreamPart(resizedStream, filename));
                }, _apiItemConverter);
                await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                // ConnectedUser is reloaded after a successful upload, and nothing is returned to
                // the caller either way.
                if (apiTask.IsSuccessStatusCode)
                {
                    await RefreshMe(locale).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// FavoriteIdDictionary is not reset here; GetFavoriteIds sets it to null once
        /// ConnectedUser is null.
        /// </summary>
        public Task LogOut()
        {
            ConnectedUserWithCache = false;
            ConnectedUser = null;
            Family = null;
            // Removes the user, desires, stay lists and token from the cache.
            return ClearCache();
        }

        public async Task<StayPreference> GetStayPreference(string locale)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                ApiTask<StayPreference> apiTask = new ApiTask<StayPreference>(() => _userApi.GetStayPreference(locale), _apiStayPreferenceConverter);
                return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a token exists and the server answers with a success status; room
        /// fields are copied one by one into the request.
        /// </summary>
        public async Task<bool> UpdateRoomStayPreference(string locale, Room roomPreference)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                RoomStayPreferenceRequest request = new RoomStayPreferenceRequest()
                {
                    EasiwareId = roomPreference.EasiwareId, BathroomHabit = roomPreference.BathroomHabit, SleepingHabit = roomPreference.SleepingHabit,
                    SpecialRequests = roomPreference.SpecialRequests, SpecificServices = roomPreference.SpecificServices
                };
                var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateRoomStayPreference(locale, request), _apiItemConverter);
                await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                if (apiTask.IsSuccessStatusCode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same contract as UpdateRoomStayPreference: false without a token or on a non-success
        /// status.
        /// </summary>
        public async Task<bool> UpdateFoodStayPreference(string locale, Food foodPrerence)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                FoodStayPreferenceRequest request = new FoodStayPreferenceRequest()
                {
                    EasiwareId = foodPrerence.EasiwareId, Breakfast = foodPrerence.Breakfast, Champagne = foodPrerence.Champagne,
                    ChampagneOther = foodPrerence.ChampagneOther, Cocktail = foodPrerence.Cocktail, CulinaryPreference = foodPrerence.CulinaryPreference,
                    FavoriteMoment = foodPrerence.FavoriteMoment, FoodConstraints = foodPrerence.FoodConstraints,
                    GastronomicExperience = foodPrerence.GastronomicExperience, SpecialRequestsMeals = foodPrerence.SpecialRequestsMeals,
                    Wine = foodPrerence.Wine
                };
                var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateFoodStayPreference(locale, request), _apiItemConverter);
                await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                if (apiTask.IsSuccessStatusCode)
                {
                    return true;
                }
            }

            return false;
        }

        public async Task<Subscription> GetSubscriptions(string locale)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                ApiTask<Subscription> apiTask = new ApiTask<Subscription>(() => _userApi.GetSubscriptions(locale), _apiSubscriptionConverter);
                return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Guarded on a non-null request rather than on Token; after a success ConnectedUser is
        /// reloaded before true is returned.
        /// </summary>
        public async Task<bool> UpdateSubscriptions(string locale, UpdateSubscriptionRequest updateSubscription)
        {
            if (updateSubscription != null)
            {
                var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateSubscriptions(locale, updateSubscription), _apiItemConverter);
                await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                if (apiTask.IsSuccessStatusCode)
                {
                    await RefreshMe(locale).ConfigureAwait(false);
                    return true;
                }
            }

            return false;
        }

        public async Task<UserDesires> GetDesires(string locale)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                ApiTask<UserDesires> apiTask = new ApiTask<UserDesires>(() => _userApi.GetDesires(locale), _apiUserDesiresConverter);
                return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// The success check is null-conditional, so a missing HttpResult reads as false.
        /// </summary>
        public async Task<bool> UpdateUserDesires(string locale, UserDesires userDesires)
        {
            if (!string.IsNullOrEmpty(Token))
            {
                var apiTask = new ApiTask<ApiItem>(() => _userApi.UpdateDesires(locale, userDesires), _apiItemConverter);
                await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
                if (apiTask?.HttpResult?.IsSuccessStatusCode == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the held family if present; when a refresh yields null, Family stays null and
        /// the next call fetches again.
        /// </summary>
        public async ValueTask<FamilyMembers> GetFamily(string locale)
        {
            if (Family != null)
            {
                return Family;
            }
            return await RefreshFamily(locale).ConfigureAwait(false);
        }

        public async Task<FamilyMembers> RefreshFamily(string locale)
        {
            ApiTask<FamilyMembers> apiTask = new ApiTask<FamilyMembers>(() => _userApi.GetMyFamily(locale), _apiFamilyMembersConverter);
            FamilyMembers family = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            // Overwrites Family even with null, so a failed fetch drops the previously held
            // family.
            Family = family;
            return family;
        }

        public async Task<bool> UpsertPartner(string locale, int? partnerTitle, string partnerLastName, string partnerFirstName, DateTime? dateAnniversary)
        {
            // Sends a FamilyMembers body holding only the partner fields.
            FamilyMembers familyMember = new FamilyMembers(null) { PartnerLastName = partnerLastName, PartnerFirstName = partnerFirstName, PartnerTitle = partnerTitle, DateAnniversary = dateAnniversary };

            var apiTask = new ApiTask<ApiItem>(() => _userApi.CreatePartner(locale, familyMember), _apiItemConverter);
            await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            // A success reloads Family, so GetFamily then returns the updated members.
            if (apiTask.IsSuccessStatusCode)
            {
                await RefreshFamily(locale).ConfigureAwait(false);
            }

            return apiTask.IsSuccessStatusCode;
        }

        public async Task<bool> UpsertChild(string locale, int? id, string firsName, string numRow, DateTime? birthDay)
        {
            Children child = new Children() { BirthDay = birthDay, NumRow = numRow, FirstName = firsName };

            // The id is passed to the API alongside the child body; Family is reloaded after a
            // success.
            var apiTask = new ApiTask<ApiItem>(() => _userApi.UpsertChild(locale, child, id), _apiItemConverter);
            await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            if (apiTask.IsSuccessStatusCode)
            {
                await RefreshFamily(locale).ConfigureAwait(false);
            }

            return apiTask.IsSuccessStatusCode;
        }
        /// <summary>
        /// Family is reloaded only after a successful delete; the success flag is returned either
        /// way.
        /// </summary>
        public async Task<bool> DeleteChild(string locale, int childId)
        {
            var apiTask = new ApiTask<ApiItem>(() => _userApi.DeleteChild(locale, childId), _apiItemConverter);
            await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            if (apiTask.IsSuccessStatusCode)
            {
                await RefreshFamily(locale).ConfigureAwait(false);
            }

            return apiTask.IsSuccessStatusCode;
        }

        /// <summary>
        /// Replaces FavoriteIdDictionary with the freshly fetched ids; a failed fetch sets it to
        /// null.
        /// </summary>
        public async Task<IDictionary<FavoriteType, ICollection<long>>> RefreshGetFavoriteIds(string locale)
        {
            ApiTask<ApiListItems<FavoriteItem>> apiTask = new ApiTask<ApiListItems<FavoriteItem>>(() => _userApi.GetFavoriteIds(locale), _apiFavoriteIdConverter);
            ApiListItems<FavoriteItem> favorites = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);

            return FavoriteIdDictionary = Map(favorites?.Items);
        }

        /// <summary>
        /// The type name is parsed case-sensitively here, unlike AddFavorite and RemoveFavorite,
        /// and any name that does not parse falls back to Etablissement.
        /// </summary>
        public async Task<IEnumerable<FavoriteListItem>> GetFavorites(string locale, string itemType)
        {
            var type = System.Enum.TryParse(itemType, out FavoriteType t) ? t : FavoriteType.Etablissement;

            ApiTask<ApiListItems<FavoriteListItem>> apiTask =
                new ApiTask<ApiListItems<FavoriteListItem>>(() => _userApi.GetFavorites(locale, type.ToString().ToLowerInvariant()), _apiFavoriteListConverter);
            IEnumerable<FavoriteListItem> result = (await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false))?.Items;
            // An empty sequence is returned instead of null when the call or its conversion fails.
            return result ?? Enumerable.Empty<FavoriteListItem>();
        }

        /// <summary>
        /// With no user, the dictionary is set to null and returned; an empty dictionary triggers a
        /// fetch, so a user with no favorites causes a request on every call.
        /// </summary>
        public async ValueTask<IDictionary<FavoriteType, ICollection<long>>> GetFavoriteIds(string locale)
        {
            if (ConnectedUser is null)
            {
                FavoriteIdDictionary = null;
            }
            else if (FavoriteIdDictionary is null || FavoriteIdDictionary.Count == 0)
            {
                return await RefreshGetFavoriteIds(locale).ConfigureAwait(false);
            }

            return FavoriteIdDictionary;

        }

        /// <summary>
        /// Returns false without a request when no user is held; an unknown type name falls back to
        /// Etablissement and its lowercase name goes into the request.
        /// </summary>
        public async Task<bool> AddFavorite(string locale, string itemType, long itemId)
        {
            if (ConnectedUser is null) return false;
            var item = new FavoriteItem() { Id = itemId };
            var type = System.Enum.TryParse(itemType, true, out FavoriteType t) ? t : FavoriteType.Etablissement;
            var apiTask = new ApiTask<ApiItem>(() => _userApi.FavoriteAdd(locale, type.ToString().ToLowerInvariant(), item), _apiItemConverter);
            await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            if (apiTask.IsSuccessStatusCode)
            {
                // The whole id dictionary is refetched rather than patched, so it matches the
                // server after the add.
                await RefreshGetFavoriteIds(locale).ConfigureAwait(false);
            }

            return apiTask.IsSuccessStatusCode;
        }

        /// <summary>
        /// Same guards and fallback as AddFavorite; the id is sent directly rather than in a body.
        /// </summary>
        public async Task<bool> RemoveFavorite(string locale, string itemType, long itemId)
        {
            if (ConnectedUser is null) return false;
            var type = System.Enum.TryParse(itemType, true, out FavoriteType t) ? t : FavoriteType.Etablissement;
            var apiTask = new ApiTask<ApiItem>(() => _userApi.FavoriteRemove(locale, type.ToString().ToLowerInvariant(), itemId), _apiItemConverter);
            await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            if (apiTask.IsSuccessStatusCode)
            {
                await RefreshGetFavoriteIds(locale).ConfigureAwait(false);
            }

            return apiTask.IsSuccessStatusCode;
        }

        public async Task<List<StayModel>> GetPastStays(string locale)
        {
            ApiTask<ApiListItems<StayModel>> apiTask = new ApiTask<ApiListItems<StayModel>>(() => _userApi.GetPastStays(locale), _apiStayListConverter);

            // Falls back to the UserPastStays entry, stored without an expiry, when the server
            // cannot be reached.
            var retval = await apiManager.RunRemoteTaskWithCacheFallback(apiTask, GetPastStaysCacheInfo).ConfigureAwait(false);
            return retval?.Items;
        }

        /// <summary>
        /// The optional callback is handed to the apiManager for the case where there is no network
        /// access.
        /// </summary>
        public async Task<List<StayModel>> GetUpcomingStays(string locale, Action onNoNetworkAccess = null)
        {
            ApiTask<ApiListItems<StayModel>> apiTask = new ApiTask<ApiListItems<StayModel>>(() => _userApi.GetUpcomingStays(locale), _apiStayListConverter);

            var retval = await apiManager.RunRemoteTaskWithCacheFallback(apiTask, GetUpcomingStaysCacheInfo, onNoNetworkAccess: onNoNetworkAccess).ConfigureAwait(false);
            return retval?.Items;
        }

        public async Task<StayModel> GetStay(string locale, long id, Action onNoNetworkAccess = null)
        {
            ApiTask<StayModel> apiTask = new ApiTask<StayModel>(() => _userApi.GetStay(locale, id), _apiStayConverter);

            // Each stay has its own cache entry keyed by its id, for example "UserStay-42", with
            // no expiry.
            return await apiManager.RunRemoteTaskWithCacheFallback(apiTask, () => (StorageType.LocalMachine, $"UserStay-{id}", default(DateTimeOffset?)), onNoNetworkAccess: onNoNetworkAccess).ConfigureAwait(false);
        }

        /// <summary>
        /// Orders and the single order below are fetched without any cache fallback.
        /// </summary>
        public async Task<List<Order>> GetOrders(string locale)
        {
            ApiTask<ApiListItems<Order>> apiTask = new ApiTask<ApiListItems<Order>>(() => _userApi.GetOrders(locale), _apiOrderListConverter);

            var retval = await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
            return retval?.Items;
        }

        public async Task<Order> GetOrder(string locale, long id)
        {
            ApiTask<Order> apiTask = new ApiTask<Order>(() => _userApi.GetOrder(locale, id), _apiOrderConverter);

            return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks a gift number against the server without caching; the result is null when
        /// conversion fails.
        /// </summary>
        public async Task<GiftCheck> CheckGiftNumber(string locale, long giftNumber)
        {
            ApiTask<GiftCheck> apiTask = new ApiTask<GiftCheck>(() => _userApi.CheckGiftNumber(locale, giftNumber), _apiGiftCheckConverter);

            return await apiManager.RunRemoteTask(apiTask).ConfigureAwait(false);
        }

        #region Helper

        /// <summary>
        /// Groups items by their type string and parses each key as a FavoriteType, ignoring case;
        /// repeated ids collapse in the HashSet, so (etablissement,5), (etablissement,7),
        /// (etablissement,5) become Etablissement: {5,7}.
        /// </summary>
        private IDictionary<FavoriteType, ICollection<long>> Map(List<FavoriteItem> items)
        {
            // Null input gives a null dictionary, while an empty list gives an empty one.
            if (items is null) return null;
            return items.GroupBy(favoriteItem => favoriteItem.Type)
                .ToDictionary(groupFavorite => (FavoriteType)System.Enum.Parse(typeof(FavoriteType), groupFavorite.Key, true),
                    groupFavorite => (ICollection<long>)new HashSet<long>(groupFavorite.Select(favoriteItem => favoriteItem.Id)));
        }

        /// <summary>
        /// Keeps Token and the client header in step; a null or empty token leaves the client with
        /// no X-ApiToken header.
        /// </summary>
        private void ChangeHttpClientToken(string token)
        {
            Token = token;
            // The old value is removed first because HttpHeaders.Add appends a value instead of
            // replacing it.
            if (_apiClient.DefaultRequestHeaders.Contains("X-ApiToken"))
            {
                _apiClient.DefaultRequestHeaders.Remove("X-ApiToken");
            }
            if (!string.IsNullOrEmpty(token))
            {
                _apiClient.DefaultRequestHeaders.Add("X-ApiToken", token);
            }
        }

        /// <summary>
        /// Applies the token to the client, then persists it so the constructor can restore it next
        /// time; a null token is saved as well.
        /// </summary>
        private Task ChangeToken(string token, bool saveAfter = true)
        {
            ChangeHttpClientToken(token);
            return _cacheService.Save(StorageType.Secure, "X-ApiToken", token);
        }

        /// <summary>
        /// The order of the removals has no effect on the result; each key is cleared with its own
        /// storage type from the helpers below.
        /// </summary>
        private async Task ClearCache()
        {
            // User
            var (storageType, cacheKey, _) = GetUserCacheInfo();
            await _cacheService.Clear(storageType, cacheKey).ConfigureAwait(false);
            // Desires
            var (desiresStorageType, desiresKey, _) = GetDesiresCacheInfo();
            await _cacheService.Clear(desiresStorageType, desiresKey).ConfigureAwait(false);

            // past stays
            (storageType, cacheKey, _) = GetPastStaysCacheInfo();
            await _cacheService.Clear(storageType, cacheKey).ConfigureAwait(false);

            // Upcoming stays
            (storageType, cacheKey, _) = GetUpcomingStaysCacheInfo();
            await _cacheService.Clear(storageType, cacheKey).ConfigureAwait(false);

            // Api token
            await _cacheService.Clear(StorageType.Secure, "X-ApiToken").ConfigureAwait(false);

        }

        /// <summary>
        /// Each helper returns storage type, key and expiry; the user entry lives in secure storage
        /// and never expires.
        /// </summary>
        private static (StorageType, string, DateTimeOffset?) GetUserCacheInfo()
            => (StorageType.Secure, "UserMe", default(DateTimeOffset?));

        /// <summary>
        /// The expiry is computed at call time as the current UTC time plus
        /// Constants.ApiDefaultCacheHoursDuration hours.
        /// </summary>
        private static (StorageType, string, DateTimeOffset) GetDesiresCacheInfo()
            => (StorageType.LocalMachine, "UserDesires", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));

        /// <summary>
        /// The stay lists are kept in local machine storage without an expiry.
        /// </summary>
        private static (StorageType, string, DateTimeOffset?) GetPastStaysCacheInfo()
            => (StorageType.LocalMachine, "UserPastStays", default(DateTimeOffset?));

        private static (StorageType, string, DateTimeOffset?) GetUpcomingStaysCacheInfo()
            => (StorageType.LocalMachine, "UserUpcomingStays", default(DateTimeOffset?));

        #endregion
    }
}
