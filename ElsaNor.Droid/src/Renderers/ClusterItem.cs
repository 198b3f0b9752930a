/*
 * Wraps a custom map pin so the Google Maps clustering library can place it. The position is
 * rebuilt from the pin's coordinates on every read, and the title reads and writes the pin's label
 * directly.
 */
using Android.Gms.Maps.Model;
using Android.Runtime;

using Com.Google.Maps.Android.Clustering;

using System;

namespace ElsaNor.Droid.Renderers
{
    public class ClusterItem : Java.Lang.Object, IClusterItem
    {
        public LatLng Position => new LatLng(Pin.Position.Latitude, Pin.Position.Longitude);

        public string Snippet { get; set; }

        public string Title { get => Pin.Label; set => Pin.Label = value; }

        /// <summary>
        /// Constructor the Xamarin.Android runtime uses when it wraps an existing Java instance
        /// from a JNI handle.
        /// </summary>
        public ClusterItem(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ClusterItem(Controls.CustomPin pin)
        {
            Pin = pin;
        }

        public Controls.CustomPin Pin { get; set; }
    }
}
