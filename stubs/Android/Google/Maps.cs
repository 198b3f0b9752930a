// Stands in for Google Play services Maps and Base (Android.Gms.Maps, .Maps.Model, .Common): a map that
// keeps its markers, camera (Web Mercator projection on the phone's screen), listeners and the info
// window last shown. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    /// <summary>This phone has Google Play services, up to date and enabled.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }

        public bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
                || errorCode == ConnectionResult.ServiceDisabled;
        }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : ViewGroup
    {
        private GoogleMap _map;

        public MapView(Context context) : base(context)
        {
        }

        /// <summary>The map is ready at once here.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            var metrics = Context.Resources.DisplayMetrics;
            // The map takes the pixel size of the whole display rather than the view's laid-out
            // size, and later calls hand back the same map, while the library sizes the map to the
            // view.
            callback.OnMapReady(_map ??= new GoogleMap(metrics.WidthPixels, metrics.HeightPixels));
        }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLng target, float? zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        internal LatLng Target { get; }

        internal float? Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng)
        {
            return new CameraUpdate(latLng, null);
        }

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate(latLng, zoom);
        }
    }

    /// <summary>Screen pixels of the map (origin top left) to and from coordinates, at the current camera.</summary>
    public sealed class Projection : Java.Lang.Object
    {
        private readonly CameraPosition _camera;
        private readonly int _width;
        private readonly int _height;

        internal Projection(CameraPosition camera, int width, int height)
        {
            _camera = camera;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Only target and zoom are used, with no bearing or tilt, so north is always up on this
        /// screen, unlike a real camera that can rotate and tilt.
        /// </summary>
        public Point ToScreenLocation(LatLng location)
        {
            var (x, y) = GoogleMap.WorldPoint(location, _camera.Zoom);
            var (cx, cy) = GoogleMap.WorldPoint(_camera.Target, _camera.Zoom);
            return new Point((int)Math.Round(x - cx + _width / 2.0), (int)Math.Round(y - cy + _height / 2.0));
        }

        public LatLng FromScreenLocation(Point point)
        {
            var (cx, cy) = GoogleMap.WorldPoint(_camera.Target, _camera.Zoom);
            double world = 256 * Math.Pow(2, _camera.Zoom);
            double x = cx + point.X - _width / 2.0;
            double y = cy + point.Y - _height / 2.0;
            // Longitude is not wrapped, so a point left or right of the world gives a value
            // outside -180 to 180, and the LatLng made here keeps it as it is.
            double longitude = x / world * 360 - 180;
            double latitude = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / world))) * 180 / Math.PI;
            return new LatLng(latitude, longitude);
        }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        private readonly List<Marker> _markers = new List<Marker>();
        private int _nextMarker;

        internal GoogleMap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);

        public Projection Projection => new Projection(CameraPosition, Width, Height);

        public IReadOnlyList<Marker> Markers => _markers;

        public IInfoWindowAdapter InfoWindowAdapter { get; private set; }

        public IOnInfoWindowClickListener InfoWindowClickListener { get; private set; }

        public IOnMarkerClickListener MarkerClickListener { get; private set; }

        public IOnCameraIdleListener CameraIdleListener { get; private set; }

        public IOnCameraMoveListener CameraMoveListener { get; private set; }

        /// <summary>The marker whose info window is shown, and the window's view from the adapter.</summary>
        public Marker InfoWindowMarker { get; private set; }

        public View InfoWindow { get; private set; }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter)
        {
            InfoWindowAdapter = adapter;
        }

        public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener)
        {
            InfoWindowClickListener = listener;
        }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener)
        {
            MarkerClickListener = listener;
        }

        public void SetOnCameraIdleListener(IOnCameraIdleListener listener)
        {
            CameraIdleListener = listener;
        }

        public void SetOnCameraMoveListener(IOnCameraMoveListener listener)
        {
            CameraMoveListener = listener;
        }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, "m" + _nextMarker++, options);
            _markers.Add(marker);
            return marker;
        }

        internal void Remove(Marker marker)
        {
            _markers.Remove(marker);
            if (InfoWindowMarker == marker)
            {
                InfoWindowMarker = null;
                InfoWindow = null;
            }
        }

        /// <summary>The camera moves at once; the move and idle listeners are told, as when a move ends.</summary>
        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = new CameraPosition(update.Target ?? CameraPosition.Target, update.Zoom ?? CameraPosition.Zoom);
            CameraMoveListener?.OnCameraMove();
            CameraIdleListener?.OnCameraIdle();
        }

        /// <summary>
        /// The duration is ignored, and OnFinish runs at once on the calling thread after the
        /// listeners, unlike the library, which calls it only when the animation ends.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback = null)
        {
            MoveCamera(update);
            callback?.OnFinish();
        }

        internal void ShowInfoWindow(Marker marker)
        {
            InfoWindowMarker = marker;
            // Without an adapter, or when both calls return null, InfoWindow stays null here,
            // whereas the map would show its default window with the marker's title and snippet.
            InfoWindow = InfoWindowAdapter?.GetInfoWindow(marker) ?? InfoWindowAdapter?.GetInfoContents(marker);
        }

        /// <summary>Web Mercator pixel of a coordinate in a world 256 * 2^zoom pixels wide.</summary>
        internal static (double X, double Y) WorldPoint(LatLng location, float zoom)
        {
            double world = 256 * Math.Pow(2, zoom);
            double sin = Math.Sin(Math.Clamp(location.Latitude, -85.0511, 85.0511) * Math.PI / 180);
            return ((location.Longitude + 180) / 360 * world, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * world);
        }

        public interface IInfoWindowAdapter
        {
            View GetInfoContents(Marker marker);

            View GetInfoWindow(Marker marker);
        }

        public interface IOnInfoWindowClickListener
        {
            void OnInfoWindowClick(Marker marker);
        }

        public interface IOnMarkerClickListener
        {
            bool OnMarkerClick(Marker marker);
        }

        public interface IOnCameraIdleListener
        {
            void OnCameraIdle();
        }

        public interface IOnCameraMoveListener
        {
            void OnCameraMove();
        }

        public interface ICancelableCallback
        {
            void OnCancel();

            void OnFinish();
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public readonly double Latitude;
        public readonly double Longitude;

        /// <summary>
        /// Both values are kept as given, unlike the library's LatLng, which clamps latitude to -90
        /// to 90 and wraps longitude into -180 to 180.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public override string ToString()
        {
            return $"lat/lng: ({Latitude},{Longitude})";
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; }

        public float Zoom { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId, Bitmap bitmap)
        {
            ResourceId = resourceId;
            Bitmap = bitmap;
        }

        public int ResourceId { get; }

        public Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId)
        {
            return new BitmapDescriptor(resourceId, null);
        }

        public static BitmapDescriptor FromBitmap(Bitmap image)
        {
            return new BitmapDescriptor(0, image ?? throw new ArgumentNullException(nameof(image)));
        }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public string Snippet { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public bool IsVisible { get; private set; } = true;

        public float AnchorU { get; private set; } = 0.5f;

        public float AnchorV { get; private set; } = 1f;

        public MarkerOptions SetPosition(LatLng latLng)
        {
            Position = latLng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }

        public MarkerOptions Visible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public MarkerOptions Anchor(float u, float v)
        {
            AnchorU = u;
            AnchorV = v;
            return this;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        private readonly Android.Gms.Maps.GoogleMap _map;

        internal Marker(Android.Gms.Maps.GoogleMap map, string id, MarkerOptions options)
        {
            _map = map;
            Id = id;
            // The anchor from the options is not kept on the marker here.
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
            Visible = options.IsVisible;
        }

        public string Id { get; }

        public LatLng Position { get; set; }

        public string Title { get; set; }

        public string Snippet { get; set; }

        public bool Visible { get; set; }

        public BitmapDescriptor Icon { get; private set; }

        public bool IsInfoWindowShown => _map.InfoWindowMarker == this;

        public void SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
        }

        /// <summary>Asks the map's info window adapter for the window's view, as the map does.</summary>
        public void ShowInfoWindow()
        {
            _map.ShowInfoWindow(this);
        }

        public void Remove()
        {
            _map.Remove(this);
        }
    }
}
