/*
 * Backs a two-tab page that shows the signed-in user's own details and their family, with commands
 * that open edit pages or delete a family member. Display properties are computed on each read
 * from the base class's User and Family. Civility ids and country codes are turned into labels
 * through two lookup lists. InitializeAsync fills any missing lookup list from its async service
 * call, then awaits the user and family service calls, then has ApplyUser resolve the labels and
 * raise change notifications for every user-based property. OnAppearing repeats the notifications
 * whenever the page shows again.
 */
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Interfaces.ViewModels;
using ElsaNor.Models;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElsaNor.ViewModels
{
  public class AboutMeAndMyFamilyViewModel : PageViewModel
  {
    int _seletectedTab;
    List<TileViewModel> _tabItems;
    /// <summary>
    /// Lookup lists that map the partner's and user's civility id, and the user's country code, to
    /// labels; either may be null until InitializeAsync loads it.
    /// </summary>
    List<Civility> _civilities;
    List<Country> _countries;
    /// <summary>
    /// Labels resolved by ApplyUser and passed to the User formatting extensions; they stay null
    /// until a matching entry is found.
    /// </summary>
    string civility;
    readonly ICountryService _countryService;
    readonly ICivilityService _civilityService;
    string countryLabel;

    public int SeletectedTab
    {
      get
      {
        return _seletectedTab;
      }
      set
      {
        _seletectedTab = value;
        OnPropertyChanged();
      }
    }

    public List<TileViewModel> TabItems
    {
      get
      {
        return _tabItems;
      }
      set
      {
        _tabItems = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Rebuilt on every read, so the view only sees changes when "FamilyItems" is raised. The
    /// partner comes first, then the children in list order, numbered on from 1: a partner and two
    /// children give "1", "2", "3", followed by the "+" add tile.
    /// </summary>
    public List<FamilyItemViewModel> FamilyItems
    {
      get
      {
        List<FamilyItemViewModel> familyItems = new List<FamilyItemViewModel>();
        if (Family != null)
        {
          int index = 0;
          if (Family.HasPartner())
          {
            // If the lookup list is null or has no match, title is null and string concatenation
            // treats it as empty, leaving the full name with a leading space.
            string title = _civilities?.Find((civility) => civility.Id == Family.PartnerTitle)?.Label;
            familyItems.Add(new FamilyItemViewModel
            {
              Index = (++index).ToString(),
              Fullname = title + " " + Family.PartnerFirstName + " " + Family.PartnerLastName,
              Type = FamilyItemType.Partner
            });
          }
          if (Family.Childs != null)
          {
            for (int i = 0; i < Family.Childs.Count; i++)
            {
              var child = Family.Childs[i];

              familyItems.Add(new FamilyItemViewModel
              {
                Id = child.Id.GetValueOrDefault(),
                Index = (++index).ToString(),
                Fullname = child.FirstName,
                Type = FamilyItemType.Child
              });
            }
          }
        }
        // The add tile is offered while there are fewer than 7 children, including when Family or
        // its child list is null; with 7 or more it is left out.
        if (Family?.Childs == null || Family.Childs.Count < 7)
          familyItems.Add(new FamilyItemViewModel
          {
            Index = "+",
            Type = FamilyItemType.New,
            IconVisible = false
          });
        return familyItems;
      }
    }

    public string Email
    {
      get
      {
        return User?.Email;
      }
    }

    public string Fullname
    {
      get
      {
        return User?.GetNormalizedFullname(civility);
      }
    }

    public string AddressType
    {
      get
      {
        return User?.AddressType?.ToUpper();
      }
    }

    public string Address
    {
      get
      {
        return User?.Address1;
      }
    }

    public string Address2
    {
      get
      {
        return User?.Address2;
      }
    }

    public string City
    {
      get
      {
        return User?.GetNormalizedCity();
      }
    }

    public string Country
    {
      get
      {
        return User?.GetNormalizedCountry(countryLabel);
      }
    }

    public string BirthDate
    {
      get
      {
        // When User is null, BirthDateMissing is false and the null-conditional chain returns null
        // rather than the missing-date text. The date is formatted with the current culture's
        // short date pattern.
        return !BirthDateMissing ? User?.Birthdate.Value.ToShortDateString() : AppResources.AboutMePageMyFamilyBirthDateMissing;
      }
    }

    public string Phone
    {
      get
      {
        // As with BirthDate, a null User gives null here, not the missing-phone text.
        return !PhoneMissing ? User?.Phone : AppResources.AboutMePageMyFamilyPhoneMissing;
      }
    }

    public string ClientNumber
    {
      get
      {
        // For AmiId "123" this gives the member-number or client-number label, picked by
        // IsUserAmis, followed by " : 123". A blank or missing AmiId gives an empty string.
        return !string.IsNullOrWhiteSpace(User?.AmiId) ? $"{(User.IsUserAmis() ? AppResources.AboutMePageFriendsMemberNumber : AppResources.AboutMePageClientNumber)} : {User.AmiId}" : string.Empty;
      }
    }

    public bool BirthDateMissing
    {
      get
      {
        return User != null ? !User.Birthdate.HasValue : false;
      }
    }

    public bool PhoneMissing
    {
      get
      {
        return User != null && string.IsNullOrEmpty(User.Phone);
      }
    }

    public bool AddressFilled
    {
      get
      {
        // Every one of AddressType, Address1, City, ZipCode and Country must be non-blank, and
        // Address1 and City must also differ from the literal "NA"; one failing check makes the
        // address count as not filled.
        return User != null && !string.IsNullOrWhiteSpace(User.AddressType) && !string.IsNullOrWhiteSpace(User.Address1) && User.Address1 != "NA" && !string.IsNullOrWhiteSpace(User.City) && User.City != "NA" && !string.IsNullOrWhiteSpace(User.ZipCode) && !string.IsNullOrWhiteSpace(User.Country);
      }
    }

    public ICommand EditMyDetailsCommand { get; private set; }

    public ICommand EditAddressCommand { get; private set; }

    public ICommand EditMemberCommand { get; private set; }

    public ICommand DeleteMemberCommand { get; private set; }

    /// <summary>
    /// The null-argument checks come after the tabs and commands are built, so a null service
    /// throws only once that work is done.
    /// </summary>
    public AboutMeAndMyFamilyViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ICountryService countryService, ICivilityService civilityService)
        : base(navigationService, configurationService, userService)
    {
      PageTitle = AppResources.InformationsPagePersonalDetailsOptionTitle;
      List<TileViewModel> tabItems = new List<TileViewModel>();
      // Two tiles with upper-cased labels, first the "me" tab and then the family tab.
      tabItems.Add(new TileViewModel(string.Empty, AppResources.AboutMeEditPageMeTab.ToUpper(), "", null));
      tabItems.Add(new TileViewModel(string.Empty, AppResources.AboutMeEditPageMyFamilyTab.ToUpper(), "", null));
      TabItems = tabItems;
      EditMyDetailsCommand = CommandFactory(async () =>
      {
        await PushTo<AboutMeEditViewModel>();
      });
      EditAddressCommand = CommandFactory(async () =>
      {
        await PushTo<AddressEditViewModel>();
      });
      EditMemberCommand = CommandFactory<FamilyItemViewModel>(async (FamilyItemViewModel familyItem) =>
      {
        await EditMemberAction(familyItem);
      });
      DeleteMemberCommand = CommandFactory<FamilyItemViewModel>(async (FamilyItemViewModel familyItem) =>
      {
        await DeleteMemberAction(familyItem);
      });
      // Registers property names in the base class's collections, so the base can raise them for
      // this page when the family or user changes.
      FamilyUpdatedPropertyChanged.Add("FamilyItems");
      PropertyNameChangeCollectionOnUserChange.Add("Email");
      PropertyNameChangeCollectionOnUserChange.Add("AddressType");
      PropertyNameChangeCollectionOnUserChange.Add("Address");
      PropertyNameChangeCollectionOnUserChange.Add("City");
      PropertyNameChangeCollectionOnUserChange.Add("Country");
      PropertyNameChangeCollectionOnUserChange.Add("Phone");
      PropertyNameChangeCollectionOnUserChange.Add("PhoneMissing");
      PropertyNameChangeCollectionOnUserChange.Add("BirthDate");
      PropertyNameChangeCollectionOnUserChange.Add("BirthDateMissing");
      PropertyNameChangeCollectionOnUserChange.Add("AddressFilled");
      PropertyNameChangeCollectionOnUserChange.Add("ClientNumber");
      _countryService = countryService ?? throw new ArgumentNullException(nameof(countryService));
      _civilityService = civilityService ?? throw new ArgumentNullException(nameof(civilityService));
      // Synchronous lookups; InitializeAsync calls the async versions only for a list that is
      // still null.
      _civilities = _civilityService.GetCivilities();
      _countries = _countryService.GetCountries();
    }

    /// <summary>
    /// Raises the family properties and reapplies the user, so edits made on the pages pushed from
    /// here show up on return.
    /// </summary>
    public override void OnAppearing()
    {
      OnPropertyChanged("FamilyItems");
      OnPropertyChanged("Family");
      ApplyUser();
    }

    /// <summary>
    /// A null item yields a null ChildId and the Partner type; the partner and add tiles carry no
    /// Id, so ChildId is 0 for them.
    /// </summary>
    private async Task EditMemberAction(FamilyItemViewModel familyItem)
    {
      AboutMyFamilyEditPageParams param = new AboutMyFamilyEditPageParams
      {
        ChildId = familyItem?.Id,
        ItemType = familyItem?.Type ?? FamilyItemType.Partner
      };

      await PushTo<AboutMyFamilyEditViewModel>(param);
    }

    private async Task DeleteMemberAction(FamilyItemViewModel familyItem)
    {
      // A child is deleted only when it has a positive Id. A "+" tile, or a child with no Id, does
      // nothing.
      if (familyItem.Type == FamilyItemType.Child && familyItem.Id > 0)
      {
        IsBusy = true;
        await _userService.DeleteChild(_configurationService.CurrentLanguageDefinition.ToApiValue, familyItem.Id);
        OnPropertyChanged("Family");
        OnPropertyChanged("FamilyItems");
        IsBusy = false;
      }
      else if (familyItem.Type == FamilyItemType.Partner)
      {
        IsBusy = true;
        // For a partner the service's upsert is called with a null title, empty names and a null
        // last argument; no separate delete call is made.
        await _userService.UpsertPartner(_configurationService.CurrentLanguageDefinition.ToApiValue, null, string.Empty, string.Empty, null);
        OnPropertyChanged("Family");
        OnPropertyChanged("FamilyItems");
        IsBusy = false;
      }
    }

    /// <summary>
    /// The lookup lists are loaded first, so the labels that ApplyUser resolves at the end can find
    /// their entries.
    /// </summary>
    public override async Task InitializeAsync(object navigationData = null)
    {
      if (_civilities == null)
      {
        var civilitiesFromApi = await _civilityService.GetCivilitiesAsync();
        if (civilitiesFromApi != null)
          _civilities = civilitiesFromApi;
      }

      if (_countries == null)
      {
        var countrieFromApi = await _countryService.GetCountriesAsync();
        if (countrieFromApi != null)
          _countries = countrieFromApi;
      }

      // Raised early so a partner's title is looked up again now that the civility list may have
      // been loaded.
      if (Family?.HasPartner() == true)
        OnPropertyChanged(nameof(FamilyItems));

      // Both calls are awaited before ApplyUser, so its notifications are raised only after they
      // complete.
      await _userService.Me(_configurationService.CurrentLanguageDefinition.ToApiValue);
      await _userService.GetFamily(_configurationService.CurrentLanguageDefinition.ToApiValue);

      ApplyUser();
      await base.InitializeAsync(navigationData);
    }

    void ApplyUser()
    {
      // The civility label is recomputed only when the user has a civility; otherwise the field
      // keeps whatever label it held before.
      if (User?.Civility.HasValue == true)
      {
        civility = _civilities?.Find(civ => civ.Id == User.Civility.Value)?.Label;
        OnPropertyChanged("Fullname");
      }

      if (User != null)
      {
        OnPropertyChanged("Email");
        OnPropertyChanged("AddressType");
        OnPropertyChanged("Address");
        OnPropertyChanged("City");
        OnPropertyChanged("Country");
        OnPropertyChanged("Phone");
        OnPropertyChanged("PhoneMissing");
        OnPropertyChanged("BirthDate");
        OnPropertyChanged("BirthDateMissing");
        OnPropertyChanged("AddressFilled");
        OnPropertyChanged("ClientNumber");
      }

      // The country label is resolved only when both the code and the country list exist. Country
      // is raised again afterwards so its label replaces the earlier, unlabelled value.
      if (!string.IsNullOrEmpty(User?.Country) && _countries != null)
      {
        countryLabel = _countries.Find(country => country.Code == User.Country)?.Label;
        OnPropertyChanged("Country");
      }
    }
  }
}
