/*
 * Holds values shared across the app: the HTTP client and API base addresses, JSON and form keys
 * for user, address, family, favorite and digital passport payloads, icon names, establishment
 * types and route segments, order item codes, page size and embedded image paths. Only the two
 * properties can be reassigned: one from inside the assembly, the other from this class alone.
 * Everything else is a constant or a readonly array. Several keys share the same string, such as
 * "code", "label" and "id", so callers must pick the constant meant for the payload they handle.
 */
using ElsaNor.Enum;
using ElsaNor.Services.Zaldetra;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ElsaNor
{
    public static partial class Constants
    {
        /// <summary>
        /// Only this assembly can set it, and it stays null until then, so it must be assigned
        /// before any request uses it.
        /// </summary>
        public static HttpClient ApiPlatformHttpClient { get; internal set; }

        /// <summary>
        /// Only this class can replace the list, but readers get the list object itself and can
        /// change its items.
        /// </summary>
        public static List<Uri> ApiPlatformUrls { get; private set; }

        public const string ErrorTrackingIOsId = "YOUR_ERROR_TRACKING_IOS_ID";
        public const string AppCenterIosSecret = "YOUR_APPCENTER_IOS_SECRET";
        /// <summary>
        /// Built once during static initialization from AppVersionWithBuildNumber and Platform, so
        /// it keeps the values they had at that moment.
        /// </summary>
        public static readonly string WebviewUserAgent = $"ELSANOR GUIDE {AppVersionWithBuildNumber} MOBILE APP {Platform}";

        #region Geo

        public const long IdAreaFrance = 78;

        #endregion

        #region Registration

        public const string EmptyAddressField = "NA";

        #endregion

        #region GFX sizes

        public const double VideoRatio = 0.5270833333333333;
        public const int MaxUserChildren = 7;

        #endregion

        #region API Fetch Policy

        /// <summary>
        /// Default cache lifetime in hours. It is a double, so fractional hours are possible.
        /// </summary>
        public const double ApiDefaultCacheHoursDuration = 24;

        #endregion

        #region URL Endpoints

        // URL Sort

        public const string OrderByHotelName = "name";
        public const string OrderByRestaurantName = "restaurantName";
        /// <summary>
        /// Hotel and restaurant price sorting use the same field name, unlike name sorting.
        /// </summary>
        public const string OrderByHotelPrice = "minPriceEur";
        public const string OrderByRestaurantPrice = "minPriceEur";
        public const string DefaultVisualPlaceholder = "resource://ElsaNor.Resources.placeholders.img_gen_mag.jpg";
        public const string InterstitialHost = "https://api.hotelguide.example";
        public const string AppStoreHost = "https://itunes.apple.com";
        /// <summary>
        /// User agent for API calls, separate from WebviewUserAgent, which is built per version and
        /// platform.
        /// </summary>
        public const string ApiUserAgent = "ElsaNorApp";

        #endregion

        #region Culture management

        /// <summary>
        /// The FR and EN names select the magazine logo image for the current culture.
        /// </summary>
        public const string MagazineLogoPictureFR = "logo-magazine";
        public const string MagazineLogoPictureEN = "logo-magazine-en";

        // Establishment type
        public const string TypeRestaurant = "Restaurant";
        public const string TypeHotel = "Hotel";
        /// <summary>
        /// Each segment has a leading and a trailing slash, so a host and an id can be joined
        /// around it directly.
        /// </summary>
        public const string EstablishmentUri = "/etablissements/";
        public const string HotelUri = "/hotels/";
        public const string RestaurantUri = "/restaurants/";

        // Indication pour les calculs d'arrondi des notes établissements
        public const int EstablishmentRateRatio = 20;
        public const string ShareUrlRestaurantText = "restaurant";
        #endregion

        #region Api general

        public const string CredentialsCacheName = "Credentials";
        /// <summary>
        /// Name of the HTTP header that carries the API token.
        /// </summary>
        public const string TokenHeaderName = "X-ApiToken";
        public const string UserRolePR = "pr";
        public const string WebsiteSessionCookie = "PHPSESSID";
        //User Form Keys
        public const string EmailProperty = "email";
        /// <summary>
        /// The old and new password keys differ from PasswordProperty, which has its own key.
        /// </summary>
        public const string OldPassword = "oldPassword";
        public const string NewPassword = "newPassword";
        public const string PasswordProperty = "password";
        public const string FirstnameProperty = "firstName";
        public const string LastnameProperty = "lastName";
        public const string NewsLetterProperty = "newsletter";
        public const string IdProperty = "id";
        public const string RoleProperty = "roles";
        public const string ApiTokenProperty = "apiToken";
        public const string PhotoUrlProperty = "photoURL";
        public const string ViolationsProperty = "violations";
        /// <summary>
        /// Key as written in Hydra JSON error bodies, colon included, so it must be matched
        /// verbatim.
        /// </summary>
        public const string HydraDescriptionProperty = "hydra:description";
        public const string SuccessProperty = "success";
        public const string MessageProperty = "message";
        public const string CivilityProperty = "civility";
        /// <summary>
        /// The IconName constants below are image names, not payload keys.
        /// </summary>
        public const string ProfileIconName = "profile";
        public const string BookingOrdersIconName = "bookingorders";
        public const string TravelbookIconName = "travelbook";
        public const string DigitalPassportIconName = "digitalpassport";
        public const string OffersIconName = "offers";
        public const string EventIconName = "events";
        public const string ReviewsIconName = "reviews";
        public const string FavoriteIconName = "heart_line";
        public const string SettingsIconName = "settings";

        #endregion

        #region User settings registration

        /// <summary>
        /// The birth date key is birthdate here and birthday in BirthDateUpdateProperty.
        /// </summary>
        public const string BirthDateProperty = "birthdate";
        public const string BirthDateUpdateProperty = "birthday";
        public const string Phone = "mobile";
        public const string MemberStatus = "memberStatus";
        public const string AddressTypeProperty = "addressType";
        public const string Address1Property = "address1";
        public const string Address2Property = "address2";
        public const string ZipCodeProperty = "zipCode";
        public const string CityProperty = "city";
        public const string CountryProperty = "country";
        public const string StateProperty = "state";
        public const string RaisonSocialProperty = "raisonSocial";
        public const string EnterpriseFunctionProperty = "enterpriseFunction";
        public const string FirmProperty = "firm";
        public const string AmiIdProperty = "amiID";
        /// <summary>
        /// Country, state and civility entries all use the same code and label keys, each under its
        /// own constant.
        /// </summary>
        public const string CountryCodeProperty = "code";
        public const string CountrylabelProperty = "label";
        public const string States = "states";
        public const string StateCodeProperty = "code";
        public const string StateLabelProperty = "label";
        public const string StateCountryCodeProperty = "countryCode";
        public const string CivilityCodeProperty = "code";
        public const string CivilitylabelProperty = "label";
        public const string FamilyMemberEasiwareIdProperty = "easiwareId";
        public const string FamilyMemberPartnerTitleProperty = "partnerTitle";
        public const string FamilyMemberPartnerFirstNameProperty = "partnerFirstName";
        public const string FamilyMemberPartnerLastNameProperty = "partnerLastName";
        public const string FamilyMemberDateAnniversaryProperty = "dateAnniversary";
        public const string FamilyMemberChildsProperty = "childs";
        /// <summary>
        /// ChildrenIdProperty and ChildrenFirstNameProperty hold the same strings as IdProperty and
        /// FirstnameProperty.
        /// </summary>
        public const string ChildrenIdProperty = "id";
        public const string ChildrenBirthDayProperty = "birthDay";
        public const string ChildrenChildrenGenderProperty = "childrenGender";
        public const string ChildrenNumRowProperty = "numRow";
        public const string ChildrenFirstNameProperty = "firstName";

        #endregion

        #region Favoris

        public const string FavoriteType = "type";
        public const string FavoriteId = "id";
        public const string FavoriteCategory = "category";
        #endregion

        #region Mon compte

        public const string CancelStayUrl =
            "https://be.synxis.com/signin?&chain=8565&configcode=shared&level=chain&themecode=shared";
        /// <summary>
        /// Status value for a cancelled stay, spelled with a double l, unlike the constant's name.
        /// </summary>
        public const string CanceledStayStatus = "Cancelled";

        #endregion

        #region Order

        public const string OrderMainImageLabel = "img_p1";

        public const string OrderItemTypeCheque = "Cheque";
        public const string OrderItemTypeProlongation = "Prolongation";
        public const string OrderItemTypeCoffret = "Coffret";

        /// <summary>
        /// Readonly fixes only the array reference, so any caller can still overwrite its two
        /// elements.
        /// </summary>
        public static readonly string[] OrderItemGalittCodeCoffretCheque = { "GIFT", "CHQ" };

        #endregion

        #region DigitalPassport

        /// <summary>
        /// Digital passport keys. The personal notes are sent under comment.
        /// </summary>
        public const string DigitalPassportEstablishmentUri = "etablissement";
        public const string DigitalPassportExperienceStartDate = "startDate";
        public const string DigitalPassportExperienceEndDate = "endDate";
        public const string DigitalPassportEstablishmentPersonalNotes = "comment";

        #endregion

        #region PassKit

        public const int PageSize = 10;
        public const string IOSTeamId = "YOUR_IOS_TEAM_ID";
        public const string IOSPassTypeId = "YOUR_IOS_PASS_TYPE_ID";
        #endregion

        /// <summary>
        /// The phone and tablet offline home screens point to the same embedded background image.
        /// </summary>
        public const string OfflinePhoneHomeScreen =
            "resource://ElsaNor.Resources.assets.background.png";

        public const string OfflineTabletHomeScreen =
            "resource://ElsaNor.Resources.assets.background.png";



    }
}
