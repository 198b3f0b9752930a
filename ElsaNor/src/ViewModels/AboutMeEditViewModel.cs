/*
 * Edit form for the user's own account details. ApplyUser copies the current User into editable
 * properties and selects the civility whose Id matches the user's. UpdateUser sends these values
 * to the user service, then either sets per-field error flags and a message from the response or
 * navigates back on success. The civility list comes from the synchronous lookup in the
 * constructor and is fetched asynchronously in InitializeAsync only if that returned null, with
 * ApplyUser run again so the civility can be selected.
 */
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Interfaces.ViewModels;
using ElsaNor.Models;
using ElsaNor.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElsaNor.ViewModels
{
  public class AboutMeEditViewModel : PageViewModel
  {
    private string _firstName;
    private string _lastName;
    private DateTime? _birthDate;
    private string _email;
    private string _phone;
    private string _firm;
    private string _message;
    /// <summary>
    /// Options for the civility picker. It is null when neither the synchronous nor the async
    /// lookup returned a list, and then no civility is preselected.
    /// </summary>
    private List<Civility> _civilities;
    private Civility selectedCivility;
    private bool _isFirstNameOnError;
    private bool _isLastNameOnError;
    private bool _isEmailOnError;
    private bool _isPhoneOnError;
    private bool _isFirmOnError;
    private bool _isCivilityOnError;
    private bool _isDateOnError;
    private readonly ICivilityService _civilityService;

    public string FirstName
    {
      get
      {
        return _firstName;
      }
      set
      {
        _firstName = value;
        OnPropertyChanged();
      }
    }

    public string LastName
    {
      get
      {
        return _lastName;
      }
      set
      {
        _lastName = value;
        OnPropertyChanged();
      }
    }

    public DateTime? BirthDate
    {
      get
      {
        return _birthDate;
      }
      // Picking a date clears the date error flag. Because ApplyUser sets BirthDate, reloading the
      // user clears the flag as well.
      set
      {
        _birthDate = value;
        IsDateOnError = false;
        OnPropertyChanged();
      }
    }

    public string Email
    {
      get
      {
        return _email;
      }
      set
      {
        _email = value;
        OnPropertyChanged();
      }
    }

    public string Phone
    {
      get
      {
        return _phone;
      }
      set
      {
        _phone = value;
        OnPropertyChanged();
      }
    }

    public string Firm
    {
      get
      {
        return _firm;
      }
      set
      {
        _firm = value;
        OnPropertyChanged();
      }
    }

    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        _message = value;
        OnPropertyChanged();
      }
    }

    public List<Civility> Civilities
    {
      get
      {
        return _civilities;
      }
      set
      {
        _civilities = value;
        OnPropertyChanged();
      }
    }

    public Civility SelectedCivility
    {
      get => selectedCivility;
      // Choosing a civility clears its error flag and also raises IsCivilitySelected, which
      // depends on this value.
      set
      {
        selectedCivility = value;
        IsCivilityOnError = false;
        OnPropertyChanged();
        OnPropertyChanged(nameof(IsCivilitySelected));
      }
    }
    public bool IsCivilitySelected => SelectedCivility != null;
    /// <summary>
    /// A new command object is created on each read of this property.
    /// </summary>
    public ICommand UpdateAccountCommand
    {
      get
      {
        return CommandFactory(async () =>
        {
          await UpdateUser();
        });
      }
    }

    public bool IsFirstNameOnError
    {
      get => _isFirstNameOnError;
      set
      {
        _isFirstNameOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsLastNameOnError
    {
      get => _isLastNameOnError;
      set
      {
        _isLastNameOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsEmailOnError
    {
      get => _isEmailOnError;
      set
      {
        _isEmailOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsPhoneOnError
    {
      get => _isPhoneOnError;
      set
      {
        _isPhoneOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsFirmOnError
    {
      get => _isFirmOnError;
      set
      {
        _isFirmOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsCivilityOnError
    {
      get => _isCivilityOnError;
      set
      {
        _isCivilityOnError = value;
        OnPropertyChanged();
      }
    }

    public bool IsDateOnError
    {
      get => _isDateOnError;
      set
      {
        _isDateOnError = value;
        OnPropertyChanged();
      }
    }

    public AboutMeEditViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ICivilityService civilityService) : base(navigationService, configurationService, userService)
    {
      PageTitle = AppResources.AboutMeEditPageTitle;
      _configurationService = configurationService;
      _civilityService = civilityService;
      _civilities = _civilityService.GetCivilities();
      // Civilities may still be null here, so the civility stays unselected until InitializeAsync
      // loads the list and calls ApplyUser again.
      ApplyUser();
    }

    public override async Task InitializeAsync(object navigationData = null)
    {
      if (Civilities == null)
      {
        var civilitiesFromApi = await _civilityService.GetCivilitiesAsync();
        if (civilitiesFromApi != null)
          Civilities = civilitiesFromApi;
      }

      ApplyUser();
      await base.InitializeAsync(navigationData);
    }

    void ApplyUser()
    {
      if (User == null)
        return;

      FirstName = User.Firstname;
      LastName = User.Lastname;
      BirthDate = User.Birthdate;
      Email = User.Email;
      Phone = User.Phone;
      Firm = User.Firm;
      if (Civilities != null)
      {
        // A user without a civility, or one whose Id has no match in the list, leaves
        // SelectedCivility unchanged or null.
        if (User.Civility.HasValue)
          SelectedCivility = Civilities.FirstOrDefault(civility => civility.Id == User.Civility.Value);
      }
    }

    async Task UpdateUser()
    {
      if (User == null)
        return;

      IsBusy = true;
      // For standard users Phone and Firm are sent as null, so only other user types submit those
      // two fields.
      var result = await _userService.UpdateAccount(_configurationService.CurrentLanguageDefinition.ToApiValue, SelectedCivility?.Id, FirstName, LastName, BirthDate, Email, User.IsUserStandard() ? null : Phone, User.IsUserStandard() ? null : Firm);

      // A null result or a failure with no error messages shows the generic unknown-error text.
      // When there are error messages, the field flags are set and the messages are shown one per
      // line. Only a successful result with no messages navigates back.
      if (result != null)
      {
        var errorMessages = result.GetErrorMessages();
        if (errorMessages?.Length > 0)
        {
          ManageViolations(result);
          Message = string.Join(Environment.NewLine, errorMessages);
        }
        else if (!result.Success)
          Message = AppResources.ResetPasswordUnknownError;
        else
          await NavigationService.NavigateBackAsync();
      }
      else
        Message = AppResources.ResetPasswordUnknownError;
      // Reached on every path, including after navigating back.
      IsBusy = false;
    }

    /// <summary>
    /// Maps API property names onto the form's flags, for example a "mobile" violation sets
    /// IsPhoneOnError and a "birthday" violation sets IsDateOnError. Each flag is overwritten, so a
    /// field with no violation has its earlier error cleared.
    /// </summary>
    private void ManageViolations(Models.Base.ApiItem apiItem)
    {
      IsFirstNameOnError = apiItem.HasPropertyInViolations("firstName");
      IsLastNameOnError = apiItem.HasPropertyInViolations("lastName");
      IsEmailOnError = apiItem.HasPropertyInViolations("email");
      IsPhoneOnError = apiItem.HasPropertyInViolations("mobile");
      IsFirmOnError = apiItem.HasPropertyInViolations("firm");
      IsCivilityOnError = apiItem.HasPropertyInViolations("civility");
      IsDateOnError = apiItem.HasPropertyInViolations("birthday");
    }
  }
}
