/*
 * Shows the check result for a gift number and lets the user scan another one. The number comes
 * either from the navigation parameters, which InitializeAsync checks once, or from a barcode scan
 * started by ScanGiftNumberCommand. Both paths end in CheckGiftNumber, which asks the user service
 * about the number in the current language and copies the answer into the bound properties.
 * IsScanning is true until a check finishes and is then set to false.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.ViewParameters;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace ElsaNor.ViewModels.Account
{
    public class GiftCheckResultViewModel : PageViewModel
    {
        private GiftCheckResultPageParams _navigationData;

        private bool _isScanning;
        public bool IsScanning
        {
            get { return _isScanning; }
            set
            {
                SetProperty(ref _isScanning, value);
            }
        }

        private string _giftNumber;
        public string GiftNumber
        {
            get { return _giftNumber; }
            set { SetProperty(ref _giftNumber, value); }
        }

        private int _code;
        public int Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        private string _productName;
        public string ProductName
        {
            get { return _productName; }
            set { SetProperty(ref _productName, value); }
        }

        private string _date;
        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }

        public ICommand ScanGiftNumberCommand { get; private set; }

        public GiftCheckResultViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService)
                : base(navigationService, configurationService, userService)
        {
            PageTitle = Resources.AppResources.BaseTabGiftsText;
            SelectedTabbedBarItem = TabbedBarItems.Gifts;

            // Starts true so IsScanning reads true until the first CheckGiftNumber call clears it.
            IsScanning = true;

            ScanGiftNumberCommand = new Command(async() =>
            {
                await ScanGiftNumber();
            });
        }

        public override async Task InitializeAsync(object navigationData = null)
        {
            if (navigationData != null)
            {
                // Parameters of any other type are ignored, and all result properties stay unset.
                if (navigationData is GiftCheckResultPageParams pageparams)
                {
                    _navigationData = pageparams;

                    await CheckGiftNumber(pageparams.GiftNumber);
                }
            }
        }

        private async Task ScanGiftNumber()
        {
            // Marks a new check as in progress; CheckGiftNumber clears the flag once the answer is
            // in.
            IsScanning = true;
            
            ZXingScannerPage scanPage = new ZXingScannerPage
            {
                Title = Resources.AppResources.GiftCheckScanPageTitle,
                BackgroundColor = Color.FromHex("#FFFFFF")
            };

            // Each call pushes a fresh scanner page, and the result handler is attached only after
            // the push completes.
            await Application.Current.MainPage.Navigation.PushAsync(scanPage);

            scanPage.OnScanResult += (result) =>
            {
                // Stops further scanning on the first result, before the work moves to the UI
                // thread.
                scanPage.IsScanning = false;

                // switch to UI thread
                Device.BeginInvokeOnMainThread(async() =>
                {
                    if (!string.IsNullOrEmpty(result?.Text))
                    {
                        // Only text that parses as a long closes the scanner and runs the check.
                        // For example "00123" checks 123, while "AB12" does nothing and the
                        // scanner page stays open.
                        if (long.TryParse(result?.Text, out long giftNumber))
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();

                            await CheckGiftNumber(giftNumber);
                        }
                    }
                });
            };
        }

        private async Task CheckGiftNumber(long giftNumber)
        {
            GiftNumber = giftNumber.ToString();

            var checkModel = await _userService.CheckGiftNumber(_configurationService.CurrentLanguageDefinition.ToApiValue, giftNumber);
            // A null answer leaves Code at 0 and the text properties null.
            Code = checkModel?.Code ?? 0;
            Status = checkModel?.Status;
            ProductName = checkModel?.ProductName;
            Date = checkModel?.Date;

            IsScanning = false;
        }
    }
}
