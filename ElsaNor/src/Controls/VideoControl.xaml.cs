/*
 * Wraps a video player and its overlay buttons in a reusable view whose playback, volume,
 * fullscreen and debug behaviour is set up only when running on Android. The constructor builds
 * the play, pause, mute, sound and restart commands over the inner videoPlayer. The Source change
 * handler attaches those commands to the overlay buttons as tap handlers. The fullscreen command
 * properties add the caller's commands alongside them, and a size handler keeps the view's height
 * proportional to its width.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoControl : ContentView
    {
        /// <summary>
        /// Bindable media source; setting it on Android loads the player and attaches tap handlers
        /// to the overlay buttons, each call adding another set of recognizers.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            propertyName: "Source",
            returnType: typeof(MediaSource),
            declaringType: typeof(VideoControl),
            defaultValue: default(MediaSource),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => {
                // Returns early on a null source, so clearing Source leaves the current player
                // source and the attached handlers in place.
                if (n == null) return;
                if (b is VideoControl control) {
                    if (n is MediaSource) {
                        if (Device.RuntimePlatform == Device.Android) {
                            control.videoPlayer.Source = (MediaSource)n;
                            // Any non-zero volume is raised to full. For example 0.4 becomes 1,
                            // and the speaker button is shown while the mute button is hidden, so
                            // the visible button reflects the current sound state.
                            if (control.videoPlayer.Volume > 0)
                            {
                                control.videoPlayer.Volume = 1;

                                control.SoundButton.IsVisible = true;
                                control.MuteButton.IsVisible = false;
                            }
                            else
                            {
                                control.SoundButton.IsVisible = false;
                                control.MuteButton.IsVisible = true;
                            }

                            // These tap handlers read the commands created in the constructor,
                            // which has already run by the time a binding or setter can change
                            // Source.
                            control.PlayButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.PlayCommand
                            });

                            control.PauseButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.PauseCommand
                            });

                            control.MuteButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.SoundCommand
                            });

                            // Buttons are crossed over on purpose: the button shown while sound is
                            // on runs MuteCommand, and the one shown while muted runs
                            // SoundCommand, so each tap toggles to the other state.
                            control.SoundButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.MuteCommand
                            });

                            control.BeginButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.BeginCommand
                            });
                            // Both fullscreen buttons also pause playback; any fullscreen commands
                            // assigned through the properties below run as separate recognizers on
                            // the same buttons.
                            control.fullscreenButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.PauseCommand
                            });

                            control.leaveFullscreenButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = control.PauseCommand
                            });
                            // Raises a change notification under the name "SourceProperty" after
                            // the player and handlers are set up.
                            control.OnPropertyChanged("SourceProperty");
                        }
                    }
                }


            },
        validateValue: null
        );
        /// <summary>
        /// Forwards the auto-play flag to the player and starts the activity indicator on Android.
        /// Because Xamarin only calls the handler on an actual change, leaving the default false
        /// never reaches this code.
        /// </summary>
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(
            propertyName: "AutoPlay",
            returnType: typeof(bool),
            declaringType: typeof(VideoControl),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => {
                if (n == null) return;
                if (b is VideoControl control) {
                    if (n is bool) {
                        var autoPlay = (bool)n;
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            control.videoPlayer.AutoPlay = autoPlay;
                            // The indicator is started whether the new value is true or false.
                            control.activityIndicator.IsRunning = true;
                            control.activityIndicator.IsEnabled = true;
                        }
                    }
                }
            });

       
        /// <summary>
        /// Accepts any ICommand, but the handler only wires values that are Command instances;
        /// other ICommand implementations are stored without being attached to a button.
        /// </summary>
        public static readonly BindableProperty FullscreenCommandProperty = BindableProperty.Create(
            propertyName: "FullscreenCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(VideoControl),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => {
                if (n == null) return;
                if (b is VideoControl control)
                {
                    if (n is Command)
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            control.fullscreenButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = (ICommand)n
                            });

                            // Assigning a fullscreen command is what makes the enter-fullscreen
                            // button visible and hides the leave button.
                            control.fullscreenButton.IsVisible = true;
                            control.leaveFullscreenButton.IsVisible = false;
                        }
                    }
                }
            },
        validateValue: null
        );
        /// <summary>
        /// Attaches the exit command to the leave-fullscreen button. This handler does not change
        /// either button's visibility.
        /// </summary>
        public static readonly BindableProperty ExitFullscreenCommandProperty = BindableProperty.Create(
            propertyName: "ExitFullscreenCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(VideoControl),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => {
                if (n == null) return;
                if (b is VideoControl control)
                {
                    if (n is Command)
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            control.leaveFullscreenButton.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = (ICommand)n
                            });
                        }
                    }
                }
            },
        validateValue: null
        );
        /// <summary>
        /// Only a true value acts, by showing the debug panel; setting it back to false leaves the
        /// panel as it is.
        /// </summary>
        public static readonly BindableProperty DebugProperty = BindableProperty.Create(
            propertyName: "Debug",
            returnType: typeof(bool),
            declaringType: typeof(VideoControl),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => {
                if (n == null) return;
                if (b is VideoControl control)
                {
                    if (n is bool)
                    {
                        var debug = (bool)n;
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            if (debug)
                            {
                                control.debugPanel.IsVisible = true;
                            }
                        }
                    }
                }
            });

        /// <summary>
        /// A plain field rather than a bindable property. The setter raises a change notification
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        bool _isMuted = false;
        public bool IsMuted
        {
            get
            {
                return _isMuted;
            }

            set
            {
                _isMuted = value;
                OnPropertyChanged(nameof(IsMuted));
            }
        }
        public MediaSource Source
        {
            get { return (MediaSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public ICommand FullscreenCommand
        {
            get { return (ICommand)GetValue(FullscreenCommandProperty); }
            set { SetValue(FullscreenCommandProperty, value); }
        }
        public ICommand ExitFullscreenCommand
        {
            get { return (ICommand)GetValue(ExitFullscreenCommandProperty); }
            set { SetValue(ExitFullscreenCommandProperty, value); }
        }
        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }
        public bool Debug
        {
            get { return (bool)GetValue(DebugProperty); }
            set { SetValue(DebugProperty, value); }
        }

        /// <summary>
        /// The five playback commands have private setters and are assigned only in the constructor
        /// on Android, so they stay null on other platforms.
        /// </summary>
        public ICommand PlayCommand
        {
            get;
            private set;
        }
        public ICommand PauseCommand
        {
            get;
            private set;
        }
        public ICommand MuteCommand
        {
            get;
            private set;
        }
        public ICommand SoundCommand
        {
            get;
            private set;
        }
        public ICommand BeginCommand
        {
            get;
            private set;
        }
        

        /// <summary>
        /// Components must be initialized first because the commands capture and later use the
        /// named child elements created by the XAML.
        /// </summary>
        public VideoControl()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android)
            {


                this.PlayCommand = new Command(() =>
                {
                    // Play is only requested when the player is not already playing, so a repeated
                    // tap does not restart or re-issue playback.
                    if (this.videoPlayer.CurrentState != MediaElementState.Playing) {
                        this.videoPlayer.Play();
                    }
                        
                });

                this.PauseCommand = new Command(() =>
                {
                    // Pause is ignored unless the player is currently playing, which also makes
                    // the fullscreen buttons harmless when the video is stopped or paused.
                    if (this.videoPlayer.CurrentState == MediaElementState.Playing)
                    {
                        this.videoPlayer.Pause();
                    }
                });

                // Mutes by setting the volume to zero and swaps the buttons so that the muted icon
                // is showing; IsMuted is not changed here.
                this.MuteCommand = new Command(() =>
                {
                    this.videoPlayer.Volume = 0;
                    this.SoundButton.IsVisible = false;
                    this.MuteButton.IsVisible = true;
                });

                this.SoundCommand = new Command(() =>
                {
                    this.videoPlayer.Volume = 1;
                    this.SoundButton.IsVisible = true;
                    this.MuteButton.IsVisible = false;
                });

                // Restarts from the beginning by stopping and then playing again. This happens
                // only once playback has moved past zero and a duration is known, so a tap before
                // the video starts does nothing.
                this.BeginCommand = new Command(() =>
                {
                    if (this.videoPlayer.Position > TimeSpan.Zero && this.videoPlayer.Duration != null)
                    {
                        this.videoPlayer.Stop();
                        this.videoPlayer.Play();
                    }
                });
              }
        }
        /// <summary>
        /// Keeps the view's height tied to its current width on Android. For example, if the width
        /// were 400 and VideoRatio were 0.5, the height request would become 200.
        /// </summary>
        private void VideoControl_SizeChanged(object sender, EventArgs e)
        {
            var grid = sender as VisualElement;
            // A sender that is not a VisualElement is ignored, leaving its height unchanged.
            if (grid != null)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    grid.HeightRequest = grid.Width * Constants.VideoRatio;
                }
            }
        }
    }
}
