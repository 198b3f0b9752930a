/*
 * Parameter objects handed to view models when navigating, each carrying the data a target page
 * needs. Most are set once through constructor-only properties. WebViewPageParams,
 * ExperiencePageParams and a few others expose setters instead. The search variants derive from
 * SearchPageParams, which holds the search mode and tab. EstablishmentPageParams overrides
 * equality and hashing so that instances with the same Id and Type compare equal.
 */
using System;
using System.Collections.Generic;
using ElsaNor.Enum;
using ElsaNor.Models.Establishment;
using ElsaNor.ViewModels;
using Xamarin.Essentials;

// ReSharper disable CheckNamespace
namespace ElsaNor.ViewParameters
{
    /// <summary>
    /// Calls the two-argument base constructor, so FocusTextSearch stays false. DestinationId is an
    /// array and can carry several destination ids.
    /// </summary>
    public class DestinationsSearchParams : SearchPageParams, IPageParams
    {
        public string DestinationName { get; }
        public long[] DestinationId { get; }

        public DestinationsSearchParams(SearchType type, SearchTab tab, string destinationName, long[] destinationId) : base(type, tab)
        {
            DestinationId = destinationId;
            DestinationName = destinationName;
        }
    }

    public class AroundMeSearchParams : SearchPageParams
    {
        /// <summary>
        /// A Xamarin.Essentials Location, stored as passed.
        /// </summary>
        public Location Position { get; }

        public AroundMeSearchParams(SearchType type, SearchTab tab, Location position) : base(type, tab)
        {
            Position = position;
        }
    }

    /// <summary>
    /// It adds no data to the base class.
    /// </summary>
    public class WorldMapSearchParams : SearchPageParams
    {
        public WorldMapSearchParams(SearchType type, SearchTab tab) : base(type, tab)
        {
        }
    }

    public class TextSearchParams : SearchPageParams
    {
        public string SearchedText { get; }

        public TextSearchParams(SearchType type, SearchTab tab, string text) : base(type, tab)
        {
            SearchedText = text;
        }
    }

    public class InspireMeSearchParams : SearchPageParams, IPageParams
    {
        public List<long> ThematicsIds { get; }
        public List<long> InspirationsIds { get; }
        /// <summary>
        /// Holds the same tab value as the inherited SearchType property, because both are set from
        /// the same constructor argument.
        /// </summary>
        public SearchTab SearchTab { get; }

        public InspireMeSearchParams(SearchType type, SearchTab tab, List<long> thematicsIds, List<long> inspirationsIds)
            : base(type, tab)
        {
            ThematicsIds = thematicsIds;
            InspirationsIds = inspirationsIds;
            SearchTab = tab;
        }
    }

    public class SearchPageParams
    {
        /// <summary>
        /// SearchMode holds a SearchType enum value, while the property named SearchType holds a
        /// SearchTab value.
        /// </summary>
        public SearchType SearchMode { get; }
        public SearchTab SearchType { get; }

        public bool FocusTextSearch { get; }

        /// <summary>
        /// FocusTextSearch is optional and defaults to false. Every derived constructor shown
        /// passes only type and tab, so only a SearchPageParams created directly can set it to
        /// true.
        /// </summary>
        public SearchPageParams(SearchType type, SearchTab tab, bool FocusTextSearch = false)
        {
            this.SearchMode = type;
            this.SearchType = tab;
            this.FocusTextSearch = FocusTextSearch;
        }
    }

    /// <summary>
    /// Filled through an object initializer, as BeSpokeViewModel does. Properties that are not set
    /// keep their defaults: null strings, false flags and a null UserAgent.
    /// </summary>
    public class WebViewPageParams : IPageParams
    {
        public string PageTitle { get; set; }
        public string Url { get; set; }
        public TabbedBarItems SelectedTabbedBar { get; set; }
        public Dictionary<string, string> CustomHeaders { get; set; }
        public WebViewUserAgent UserAgent { get; set; }
        public bool AllowTargetBlank { get; set; }
        public bool OpenTargetBlankInNavigator { get; set; }
        public bool ReloadUserAfter { get; set; }

        public bool DisplayCheckGiftAction { get; set; }

        public Dictionary<string, string> Cookies { get; set; }

        public WebViewPageParams()
        {
            // Both dictionaries start empty rather than null, so callers can add headers or
            // cookies straight away.
            CustomHeaders = new Dictionary<string, string>();
            Cookies = new Dictionary<string, string>();
        }
    }
    public class ConnectionParams : IPageParams
    {
        /// <summary>
        /// A System.Type, so callers pass a type such as typeof(SomeViewModel) rather than an
        /// instance.
        /// </summary>
        public System.Type OriginViewModel { get; private set; }
        public ConnectionTab ConnectionTab { get; private set; }

        public bool FromFavoriteAction { get; private set; }

        public ConnectionParams(ConnectionTab ConnectionTab, System.Type OriginViewModel, bool FromFavoriteAction = false)
        {
            this.ConnectionTab = ConnectionTab;
            this.OriginViewModel = OriginViewModel;
            this.FromFavoriteAction = FromFavoriteAction;
        }
    }
    public class RoomsPageParams
    {
        /// <summary>
        /// Both properties keep the references passed to the constructor; the collection is not
        /// copied.
        /// </summary>
        public ICollection<RoomViewModel> RoomsList { get; private set; }
        public HotelModel Hotel { get; private set; }

        public RoomsPageParams(ICollection<RoomViewModel> RoomsList, HotelModel Hotel)
        {
            this.RoomsList = RoomsList;
            this.Hotel = Hotel;
        }
    }
    public class EstablishmentReviewsParam
    {
        public ReviewType Type { get;  }
        public long Id { get; }
        public string Name { get; }
        public decimal Rating { get; }
        public string Subratings { get; }

        /// <summary>
        /// subratings defaults to an empty string, not null.
        /// </summary>
        public EstablishmentReviewsParam(ReviewType type, long id, string name, decimal rating, string subratings = "")
        {
            Type = type;
            Id = id;
            Name = name;
            Rating = rating;
            Subratings = subratings;
        }
    }
    public class StayDetailsPageParams
    {
        public long Id { get; }

        public StayDetailsPageParams(long id)
        {
            Id = id;
        }
    }

    public class EstablishmentPageParams
    {
        public string Type { get; }
        public string Title { get; }
        public string SubTitle { get; }
        public long Id { get; }
        public long? OriginId { get; }
        /// <summary>
        /// This is the only property here with a setter, so it can change after construction.
        /// </summary>
        public bool ScrollToExperiences { get; set; }
        public object ApiModel { get; }

        public EstablishmentPageParams(string type, string title, string subTitle, long id, long ? originId=null, bool scrollToExperiences = false,
            object apiModel = null)
        {
            Type = type;
            Title = title;
            SubTitle = subTitle;
            Id = id;
            OriginId = originId;
            ScrollToExperiences = scrollToExperiences;
            ApiModel= apiModel;
        }

        /// <summary>
        /// For example, Id 42, Type "hotel" and Title "Sea" give "42 : hotel/Sea".
        /// </summary>
        public override string ToString() => Id + @" : " + Type + @"/" + Title;

        /// <summary>
        /// Instances of any other type, and null, are not equal. Matching instances go to the typed
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is EstablishmentPageParams establishmentPageParams)
            {
                return Equals(establishmentPageParams);
            }
            return false;
        }

        /// <summary>
        /// The hash uses only Id, cast to int without an overflow check, so its upper 32 bits are
        /// dropped. For example, Id 4294967297 hashes to 1. Instances that are equal share an Id,
        /// so they also share a hash.
        /// </summary>
        public override int GetHashCode() => unchecked((int)this.Id);

        public bool Equals(EstablishmentPageParams other)
        {
            if (other != null)
            {
                // Equal when the Ids match and the Type strings match ordinally. A null Type on
                // this instance is read as the empty string, but other.Type is used as it is.
                return (Id.Equals(other.Id) && (Type ?? string.Empty).Equals(other.Type));
            }
            return false;
        }
    }

    public class DigitalPassportAddEstablishmentPageParams
    {
        public long Id { get; }
        public string Type { get; }
        public bool IsDigitalPassportEmpty { get; }
        public Type OriginViewModel { get; }

        public DigitalPassportAddEstablishmentPageParams(long id, string type, bool isDigitalPassportEmpty, Type originViewModel)
        {
            Id = id;
            Type = type;
            IsDigitalPassportEmpty = isDigitalPassportEmpty;
            OriginViewModel = originViewModel;
        }
    }

    public class DigitalPassportSearchEstablishmentPageParams
    {
        public bool IsDigitalPassportEmpty { get; }
        public Type OriginViewModel { get; }

        public DigitalPassportSearchEstablishmentPageParams(bool isDigitalPassportEmpty, Type originViewModel)
        {
            IsDigitalPassportEmpty = isDigitalPassportEmpty;
            OriginViewModel = originViewModel;
        }
    }

    public class ExperiencePageParams
    {
        /// <summary>
        /// All three properties have public setters, so the target page can change them after
        /// construction.
        /// </summary>
        public long InspirationId { get; set; }
        public long EstablishmentId { get; set; }
        public string Type { get; set; }

        public ExperiencePageParams(long inspirationId, long establishmentId, string type)
        {
            InspirationId = inspirationId;
            EstablishmentId = establishmentId;
            Type = type;
        }
    }

    public class DigitalPassportPersonalNotesPageParams
    {
        public long EstablishmentId { get; }
        public string Notes { get; }

        public DigitalPassportPersonalNotesPageParams(long establishmentId, string notes)
        {
            EstablishmentId = establishmentId;
            Notes = notes;
        }
    }

    public class AboutMyFamilyEditPageParams
    {
        /// <summary>
        /// There is no constructor, so callers set both properties in an initializer. ChildId stays
        /// null when it is not given.
        /// </summary>
        public FamilyItemType ItemType { get; set; }
        public int? ChildId { get; set; }
    }

    /// <summary>
    /// Paramètre de navigation vers la page travel book
    /// </summary>
    public class TravelBookPageParams
    {
        public long StayId { get;  }

        public TravelBookPageParams(long stayId)
        {
            StayId = stayId;
        }
    }

    public class OrderDetailsPageParams
    {
        public long Id { get; }

        public OrderDetailsPageParams(long id)
        {
            Id = id;
        }
    }
    public class GiftCheckResultPageParams
    {
        /// <summary>
        /// Stays 0 unless it is set in an initializer.
        /// </summary>
        public long GiftNumber { get; set; }
    }
}
