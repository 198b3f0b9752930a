/*
 * Requests a password reset for an email address and turns the service reply into a message and a
 * color for the page. The email can be prefilled through the constructor and edited through the
 * bound Email property.
 */
using Newtonsoft.Json;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Base;
using ElsaNor.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class ForgotPasswordViewModel : PageViewModel
    {
        public ForgotPasswordViewModel(string email, INavigationService navigationService, IConfigurationService configurationService, IUserService userService)
            : base(navigationService, configurationService, userService)
        {
            Email = email;
            // The command sends whatever Email holds when it is executed.
            SendForgottenPassword = CommandFactory(async () => await SendForgottenPaswordAction());
        }

        /// <summary>
        /// These setters raise change notifications on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        string _message;
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        Color messageColor;
        public Color MessageColor
        {
            get
            {
                return messageColor;
            }
            set
            {
                messageColor = value;
                OnPropertyChanged(nameof(MessageColor));
            }
        }

        public System.Windows.Input.ICommand SendForgottenPassword { get; private set; }

        public string ForgotPasswordTitle => ElsaNor.Resources.AppResources.ForgotPasswordTitle;

        public string ForgotPasswordLabel => ElsaNor.Resources.AppResources.ForgotPasswordLabel;

        public string ForgotPasswordButton => ElsaNor.Resources.AppResources.ForgotPasswordButton;

        /// <summary>
        /// IsBusy is cleared as soon as the reply arrives. A null reply, or Success false without
        /// messages, shows the generic error in red. Error messages are joined one per line in red,
        /// and only a reply without errors that does not report failure shows the service message
        /// in green.
        /// </summary>
        public async Task SendForgottenPaswordAction()
        {
            IsBusy = true;

            var result = await _userService.ForgottenPassword(_configurationService.CurrentLanguageDefinition.ToApiValue, Email);

            IsBusy = false;

            if (result == null)
            {
                Message = AppResources.ForgotPasswordUnknownError;
                MessageColor = Color.Red;
            }
            else
            {
                // Error messages are checked before Success, so a reply carrying errors is
                // reported as a failure whatever its success flag says.
                var messages = result.GetErrorMessages();

                if (messages != null && messages.Length != 0)
                {
                    Message = String.Join(System.Environment.NewLine, messages);
                    MessageColor = Color.Red;
                }
                else if(result.Success == false)
                {
                    Message = AppResources.ForgotPasswordUnknownError;
                    MessageColor = Color.Red;
                }
                else
                {
                    Message = result.Message;
                    MessageColor = Color.Green;
                }
            }
        }
    }
}
