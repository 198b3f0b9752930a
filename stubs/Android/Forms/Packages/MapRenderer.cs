// Stands in for Xamarin.Forms.Maps.Android (Xamarin.Forms.Maps 5, Android library): FormsMaps.Init and
// MapRenderer, which shows a Map on a Google map: one marker per pin (kept in step with Pins, the marker's
// id written to Pin.MarkerId), the camera moved to the map's region, and the region following the camera.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using AActivity = Android.App.Activity;
using AContext = Android.Content.Context;
using APoint = Android.Graphics.Point;

[assembly: ExportRenderer(typeof(Map), typeof(MapRenderer))]

namespace Xamarin
{
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }

        public static AContext Context { get; private set; }

        /// <summary>
        /// This only records the activity; the library's Init also sets up the Google Maps services
        /// with it.
        /// </summary>
        public static void Init(AActivity activity, Bundle bundle)
        {
            Context = activity;
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback, GoogleMap.IOnCameraMoveListener
    {
        private readonly List<Marker> _markers = new List<Marker>();
        private bool _fromCamera;

        /// <summary>The native map each shown Map is drawn on, for the text screen to show its markers.</summary>
        internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Map, GoogleMap> NativeMaps = new System.Runtime.CompilerServices.ConditionalWeakTable<Map, GoogleMap>();

        public MapRenderer(AContext context) : base(context)
        {
        }

        protected GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement?.Pins is INotifyCollectionChanged oldPins)
            {
                oldPins.CollectionChanged -= OnPinsChanged;
            }
            if (e.NewElement == null)
            {
                return;
            }
            if (e.NewElement.Pins is INotifyCollectionChanged pins)
            {
                pins.CollectionChanged += OnPinsChanged;
            }
            if (Control == null)
            {
                SetNativeControl(new MapView(Context));
                // As on a phone, the map is ready later on the main thread.
                Device.BeginInvokeOnMainThread(() => Control?.GetMapAsync(this));
            }
            else
            {
                ResetMarkers();
            }
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map)
        {
            NativeMap = map;
            NativeMaps.AddOrUpdate(Element, map);
            map.SetOnCameraMoveListener(this);
            OnMapReady(map);
            ResetMarkers();
            MoveCamera();
        }

        protected virtual void OnMapReady(GoogleMap map)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == nameof(Map.VisibleRegion) && !_fromCamera)
            {
                MoveCamera();
            }
        }

        protected virtual MarkerOptions CreateMarker(Pin pin)
        {
            return new MarkerOptions()
                .SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude))
                .SetTitle(pin.Label)
                .SetSnippet(pin.Address);
        }

        protected Marker GetMarkerForPin(Pin pin)
        {
            return pin?.MarkerId == null ? null : NativeMap?.Markers.FirstOrDefault(m => Equals(m.Id, pin.MarkerId));
        }

        protected Pin GetPinForMarker(Marker marker)
        {
            return marker == null ? null : Element?.Pins.FirstOrDefault(p => Equals(p.MarkerId, marker.Id));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element?.Pins is INotifyCollectionChanged pins)
            {
                pins.CollectionChanged -= OnPinsChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>The region shown becomes the map's VisibleRegion, as the camera moves.</summary>
        void GoogleMap.IOnCameraMoveListener.OnCameraMove()
        {
            var projection = NativeMap.Projection;
            var topLeft = projection.FromScreenLocation(new APoint(0, 0));
            var bottomRight = projection.FromScreenLocation(new APoint(NativeMap.Width, NativeMap.Height));
            var target = NativeMap.CameraPosition.Target;
            // The library sets the visible region straight from the camera, whereas here
            // MoveToRegion is called. This flag keeps OnElementPropertyChanged from moving the
            // camera back onto the region it just reported.
            _fromCamera = true;
            try
            {
                Element?.MoveToRegion(new MapSpan(new Position(target.Latitude, target.Longitude),
                    Math.Abs(topLeft.Latitude - bottomRight.Latitude), Math.Abs(bottomRight.Longitude - topLeft.Longitude)));
            }
            finally
            {
                _fromCamera = false;
            }
        }

        private void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (NativeMap == null)
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ResetMarkers();
                return;
            }
            foreach (Pin pin in e.OldItems ?? Array.Empty<Pin>())
            {
                var marker = GetMarkerForPin(pin);
                if (marker != null)
                {
                    marker.Remove();
                    _markers.Remove(marker);
                }
                pin.MarkerId = null;
            }
            foreach (Pin pin in e.NewItems ?? Array.Empty<Pin>())
            {
                AddMarker(pin);
            }
        }

        private void ResetMarkers()
        {
            if (NativeMap == null)
            {
                return;
            }
            foreach (var marker in _markers)
            {
                marker.Remove();
            }
            _markers.Clear();
            foreach (var pin in Element.Pins.ToList())
            {
                AddMarker(pin);
            }
        }

        private void AddMarker(Pin pin)
        {
            var marker = NativeMap.AddMarker(CreateMarker(pin));
            _markers.Add(marker);
            pin.MarkerId = marker.Id;
        }

        /// <summary>Centres the camera on the region at the largest zoom that shows all of it.</summary>
        private void MoveCamera()
        {
            var region = Element?.VisibleRegion;
            if (NativeMap == null || region == null)
            {
                return;
            }
            // Here the zoom comes from 256-pixel tiles that span 360 degrees; the library fits the
            // region's bounds instead. For example, a 1080-pixel-wide map showing 0.1 degrees of
            // longitude gives log2(360 * 1080 / 25.6), about 13.9. The smaller of the two axes
            // wins, clamped to 2 to 21.
            double zoomX = Math.Log2(360.0 * NativeMap.Width / (256 * Math.Max(region.LongitudeDegrees, 1e-6)));
            double zoomY = Math.Log2(360.0 * NativeMap.Height / (256 * Math.Max(region.LatitudeDegrees, 1e-6)));
            float zoom = (float)Math.Clamp(Math.Min(zoomX, zoomY), 2, 21);
            NativeMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(region.Center.Latitude, region.Center.Longitude), zoom));
        }
    }
}
