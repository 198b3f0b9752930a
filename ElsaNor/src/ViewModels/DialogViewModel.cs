/*
 * Bindable state for a dialog with a title, a message and two call-to-action buttons, each with
 * its own command, text, image and style, plus container, color and font settings. Every setter
 * except CanCloseDialog raises PropertyChanged even when the value is unchanged. CanCloseDialog
 * goes through SetProperty, which skips equal values and so stays silent on a repeat set.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class DialogViewModel : BaseNotifyPropertyChanged
    {
        #region - properties -

        /// <summary>
        /// The first button's command, text and image each notify under their own property name, so
        /// a view can rebind one of them without touching the others.
        /// </summary>
        private ICommand _ctaOneCommand;

        public ICommand CtaOneCommand
        {
            get => _ctaOneCommand;
            set
            {
                _ctaOneCommand = value;
                OnPropertyChanged(nameof(CtaOneCommand));
            }
        }

        private string _ctaOneText;

        public string CtaOneText
        {
            get => _ctaOneText;
            set
            {
                _ctaOneText = value;
                OnPropertyChanged(nameof(CtaOneText));
            }
        }

        private string _ctaOneImage;

        public string CtaOneImage
        {
            get => _ctaOneImage;
            set
            {
                _ctaOneImage = value;
                OnPropertyChanged(nameof(CtaOneImage));
            }
        }

        /// <summary>
        /// The second button mirrors the first with its own three fields and notifications.
        /// </summary>
        private ICommand _ctaTwoCommand;

        public ICommand CtaTwoCommand
        {
            get => _ctaTwoCommand;
            set
            {
                _ctaTwoCommand = value;
                OnPropertyChanged(nameof(CtaTwoCommand));
            }
        }

        private string _ctaTwoText;

        public string CtaTwoText
        {
            get => _ctaTwoText;
            set
            {
                _ctaTwoText = value;
                OnPropertyChanged(nameof(CtaTwoText));
            }
        }

        private string _ctaTwoImage;

        public string CtaTwoImage
        {
            get => _ctaTwoImage;
            set
            {
                _ctaTwoImage = value;
                OnPropertyChanged(nameof(CtaTwoImage));
            }
        }

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _message;

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// No default style is assigned, so ContainerStyle starts as null until a caller sets it.
        /// </summary>
        private Style _containerStyle;

        public Style ContainerStyle
        {
            get => _containerStyle;
            set
            {
                _containerStyle = value;
                OnPropertyChanged(nameof(ContainerStyle));
            }
        }

        /// <summary>
        /// Color.Default leaves the title color to the control's default instead of a fixed color,
        /// and MessageColor starts the same way.
        /// </summary>
        private Color _titleColor = Color.Default;

        public Color TitleColor
        {
            get => _titleColor;
            set
            {
                _titleColor = value;
                OnPropertyChanged(nameof(TitleColor));
            }
        }

        /// <summary>
        /// Title and message font sizes share the same Font.Default starting value, so both render
        /// alike until one is set.
        /// </summary>
        private double _titleFontSize = Font.Default.FontSize;

        public double TitleFontSize
        {
            get => _titleFontSize;
            set
            {
                _titleFontSize = value;
                OnPropertyChanged(nameof(TitleFontSize));
            }
        }

        private Color _messageColor = Color.Default;

        public Color MessageColor
        {
            get => _messageColor;
            set
            {
                _messageColor = value;
                OnPropertyChanged(nameof(MessageColor));
            }
        }

        private double _messageFontSize = Font.Default.FontSize;

        public double MessageFontSize
        {
            get => _messageFontSize;
            set
            {
                _messageFontSize = value;
                OnPropertyChanged(nameof(MessageFontSize));
            }
        }

        /// <summary>
        /// Both button styles start as null, like ContainerStyle.
        /// </summary>
        private Style _ctaOneStyle;

        public Style CtaOneStyle
        {
            get => _ctaOneStyle;
            set
            {
                _ctaOneStyle = value;
                OnPropertyChanged(nameof(CtaOneStyle));
            }
        }

        private Style _ctaTwoStyle;

        public Style CtaTwoStyle
        {
            get => _ctaTwoStyle;
            set
            {
                _ctaTwoStyle = value;
                OnPropertyChanged(nameof(CtaTwoStyle));
            }
        }

        /// <summary>
        /// Defaults to true. This is the only property here where setting the current value again
        /// raises no notification.
        /// </summary>
        private bool _canCloseDialog = true;

        public bool CanCloseDialog
        {
            get => _canCloseDialog;
            set => SetProperty(ref _canCloseDialog, value);
        }
        #endregion
    }
}
