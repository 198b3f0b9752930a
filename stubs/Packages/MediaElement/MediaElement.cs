// Stands in for Xamarin.Forms 4.x MediaElement, MediaSource and MediaElementState (gone from Xamarin.Forms
// 5). No media is decoded here: the element keeps its source and its play state, and its position is
// the time spent playing. Its duration is unknown (null).
using System;
using System.Diagnostics;
using Xamarin.Forms;

// Lets XAML find these types under the Xamarin.Forms schema, as it found them in Xamarin.Forms 4.
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    public enum MediaElementState
    {
        Closed,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public class MediaSource
    {
        public MediaSource(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        public static MediaSource FromUri(Uri uri)
        {
            return new MediaSource(uri);
        }

        public override string ToString()
        {
            return Uri?.ToString();
        }
    }

    public class MediaElement : View
    {
        private readonly Stopwatch _clock = new Stopwatch();
        private MediaSource _source;
        private MediaElementState _currentState = MediaElementState.Closed;
        private double _volume = 1;

        public bool AutoPlay { get; set; } = true;

        /// <summary>
        /// Between 0 (muted) and 1.
        /// </summary>
        public double Volume
        {
            get => _volume;
            set
            {
                _volume = Math.Min(Math.Max(value, 0), 1);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A new source starts stopped at its beginning, or playing when AutoPlay is on.
        /// </summary>
        public MediaSource Source
        {
            get => _source;
            set
            {
                _source = value;
                _clock.Reset();
                OnPropertyChanged();
                CurrentState = value == null ? MediaElementState.Closed : MediaElementState.Stopped;
                if (AutoPlay)
                {
                    Play();
                }
            }
        }

        public MediaElementState CurrentState
        {
            get => _currentState;
            private set
            {
                if (_currentState != value)
                {
                    _currentState = value;
                    OnPropertyChanged();
                }
            }
        }

        public TimeSpan Position => _clock.Elapsed;

        public TimeSpan? Duration => null;

        public void Play()
        {
            if (Source != null)
            {
                _clock.Start();
                CurrentState = MediaElementState.Playing;
            }
        }

        public void Pause()
        {
            if (CurrentState == MediaElementState.Playing)
            {
                _clock.Stop();
                CurrentState = MediaElementState.Paused;
            }
        }

        public void Stop()
        {
            if (Source != null)
            {
                _clock.Reset();
                CurrentState = MediaElementState.Stopped;
            }
        }
    }
}
