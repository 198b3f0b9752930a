/*
 * Lets a signed-in user change their password. Both fields must be non-empty before any call is
 * made. SendResetPaswordAction first checks the two fields, then looks up the current user with Me
 * to get the email, and calls ChangePassword with the email and both passwords. The reply is
 * turned into one Message and a MessageColor, red for failure and green for success.
 * CheckPasswordCommand runs the same field check alone, so the error flags can be updated without
 * sending anything.
 */
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Models.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using ElsaNor.Resources;
using ElsaNor.Enum;
using ElsaNor.ViewParameters;

namespace ElsaNor.ViewModels
{
    public class PasswordViewModel : PageViewModel
    {
        private string _oldPassword;
        private string _newPassword;
        private string _message;
        private Color _messageColor;
        private bool _isUpdatePasswordError;
        private bool _isNewPasswordError;

        public ICommand SendResetPassword { get; }
        public ICommand CheckPasswordCommand { get; }

        public string PasswordPageParagraphTitle1 => AppResources.PasswordPageParagraphTitle1;
        /// <summary>
        /// Unlike the other labels, this one is upper-cased when read.
        /// </summary>
        public string PasswordPageParagraphTitle2 => AppResources.PasswordPageParagraphTitle2.ToUpper();
        public string PasswordPageActual => AppResources.PasswordPageActual;
        public string PasswordPageNew => AppResources.PasswordPageNew;
        public string PasswordPageTip => AppResources.PasswordPageTip;
        public string SaveButton => AppResources.SaveButton;

        public string OldPassword
        {
            get => _oldPassword;
            set => SetProperty(ref _oldPassword, value);
        }
        public string NewPassword
        {
            get => _newPassword;
            set => SetProperty(ref _newPassword, value);
        }
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        public Color MessageColor
        {
            get => _messageColor;
            set => SetProperty(ref _messageColor, value);
        }
        public bool IsUpdatePasswordError
        {
            get => _isUpdatePasswordError;
            set => SetProperty(ref _isUpdatePasswordError, value);
        }
        public bool IsNewPasswordError
        {
            get => _isNewPasswordError;
            set => SetProperty(ref _isNewPasswordError, value);
        }

        public PasswordViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            PageTitle = AppResources.InformationsPagePasswordOptionTitle;
            _configurationService = configurationService;
            // Both commands come from the base CommandFactory; the reset command awaits the async
            // action.
            SendResetPassword = CommandFactory(async () => await SendResetPaswordAction());
            CheckPasswordCommand = CommandFactory(CheckPasswordAction);
        }

        /// <summary>
        /// Stops early when either field is empty. Only an empty new password also sets a red
        /// message; an empty old password only sets IsUpdatePasswordError. IsBusy is set only after
        /// these checks pass, so an early return never leaves the page busy.
        /// </summary>
        public async Task SendResetPaswordAction()
        {
            CheckPasswordAction();
            if (IsNewPasswordError)
            {
                Message = AppResources.CreateAccountPasswordNotAccepted;
                MessageColor = Color.Red;
            }
            if (IsUpdatePasswordError || IsNewPasswordError)
            {
                return;
            }
            IsBusy = true;

            // When Me returns null, no change is attempted and no message is set; only IsBusy is
            // cleared.
            User me = await _userService.Me(_configurationService.CurrentLanguageDefinition.ToApiValue);
            if (me != null)
            {
                ApiItem response = await _userService.ChangePassword(
                    _configurationService.CurrentLanguageDefinition.ToApiValue,
                    me.Email,
                    OldPassword,
                    NewPassword);

                if (response != null)
                {
                    // Error messages from the reply come first, joined one per line. For example,
                    // two errors give a two-line red message, whatever the Success flag says.
                    string[] errorMessages = response.GetErrorMessages();
                    if (errorMessages != null && errorMessages.Length != 0)
                    {
                        Message = string.Join(Environment.NewLine, errorMessages);
                        MessageColor = Color.Red;
                    }
                    else if (!response.Success)
                    {
                        Message = AppResources.ResetPasswordUnknownError;
                        MessageColor = Color.Red;
                    }
                    else
                    {
                        // On success, the server's own message is shown in green, not a local
                        // resource string.
                        Message = response.Message;
                        MessageColor = Color.Green;
                    }
                }
                else
                {
                    // A null reply is treated like a failed one.
                    Message = AppResources.ResetPasswordUnknownError;
                    MessageColor = Color.Red;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Only checks for empty or null. Whitespace passes, and there are no rules on length or
        /// content here.
        /// </summary>
        private void CheckPasswordAction()
        {
            IsUpdatePasswordError = string.IsNullOrEmpty(OldPassword);
            IsNewPasswordError = string.IsNullOrEmpty(NewPassword);
        }
    }
}
