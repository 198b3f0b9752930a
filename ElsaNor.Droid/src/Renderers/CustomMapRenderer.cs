/*
 * Android map renderer for CustomMap that draws pins with type-specific icons, can group them
 * through a marker cluster manager, and shows a custom info window for CustomPin markers. When the
 * native map is ready, it creates the cluster manager if the element asks for clustering. It then
 * registers itself as the info-window adapter and click listener and centres the map on the pins.
 * Pin-list changes rebuild the cluster and re-centre. SelectedPin changes and marker taps go
 * through UpdateSelectedMarker, which tracks _currentMarker and swaps the price icon between
 * normal and selected colours. Dispose detaches the pin event and the map callbacks.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Linq;
using ElsaNor.Controls;
using ElsaNor.Enum;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Google.Maps.Android.Clustering;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Point = Android.Graphics.Point;
using GoogleMap = Android.Gms.Maps.GoogleMap;
using View = Android.Views.View;
using Int32 = System.Int32;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.CustomMap), typeof(ElsaNor.Droid.Renderers.CustomMapRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class CustomMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter, GoogleMap.IOnInfoWindowClickListener, GoogleMap.IOnMarkerClickListener, GoogleMap.IOnCameraIdleListener
    {
        Context _context;
        /// <summary>
        /// The marker last shown as selected. UpdateSelectedMarker restores its normal icon before
        /// highlighting another one.
        /// </summary>
        Marker _currentMarker = null;
        /// <summary>
        /// Created in OnMapReady only when Clustering is on, otherwise null; UpdateCluster and
        /// CreateMarker check for null before using it.
        /// </summary>
        ClusterManager m_ClusterManager = null;

        LayoutInflater _inflater = null;
        protected LayoutInflater Inflater
        {
            // Resolved lazily from the application context on first use. GeneratePricePin returns
            // null if no inflater is obtained.
            get => _inflater ?? (_inflater = global::Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater);
        }

        public CustomMapRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Element is CustomMap element)
                {
                    // Unsubscribes so that a disposed renderer no longer reacts to pin changes.
                    element.OnPinsChanged -= CustomMap_OnPinsChanged;
                }

                if (NativeMap != null)
                {
                    // Clears the callbacks set in OnMapReady, which all point at this renderer.
                    NativeMap.SetInfoWindowAdapter(null);
                    NativeMap.SetOnInfoWindowClickListener(null);
                    NativeMap.SetOnMarkerClickListener(null);
                    NativeMap.SetOnCameraIdleListener(null);
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);

            if (Element is CustomMap element && element.Clustering)
            {
                m_ClusterManager = new ClusterManager(Context, this.NativeMap);
                m_ClusterManager.Renderer = new ClusterRenderer(Context.GetActivity(), map, m_ClusterManager, Element as CustomMap);
                // The cluster manager takes the camera-idle events so it can re-cluster after the
                // camera moves.
                this.NativeMap.SetOnCameraIdleListener(m_ClusterManager);
            }

            NativeMap.SetInfoWindowAdapter(this);
            NativeMap.SetOnInfoWindowClickListener(this);
            NativeMap.SetOnMarkerClickListener(this);

            // CenterMap returns early when there are no pins or when CenterOnChange is off.
            CenterMap();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement is CustomMap oldMap)
            {
                // The old element is unsubscribed first, so only the current map's pin changes
                // reach UpdateCluster.
                oldMap.OnPinsChanged -= CustomMap_OnPinsChanged;
            }

            if (e.NewElement is CustomMap newMap)
            {
                newMap.OnPinsChanged += CustomMap_OnPinsChanged;
                // Applies a SelectedPin that was already set on the element before it was
                // attached.
                UpdateSelectedPin();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CustomMap.SelectedPinProperty.PropertyName)
            {
                this.UpdateSelectedPin();
            }
        }

        void CustomMap_OnPinsChanged(object sender, EventArgs e)
        {
            this.UpdateCluster();
        }

        private void UpdateCluster()
        {
            var nativeMap = this.Element as CustomMap;
            if (m_ClusterManager != null)
            {
                // The cluster is rebuilt from scratch each time: it is cleared, one ClusterItem is
                // re-added per CustomPin, and then Cluster() redraws. Pins that are not CustomPin
                // are skipped.
                m_ClusterManager.ClearItems();
                if (nativeMap.Pins != null)
                {
                    foreach (var customPin in nativeMap.Pins.OfType<CustomPin>())
                    {
                        m_ClusterManager.AddItem(new ClusterItem(customPin));
                    }
                }
                m_ClusterManager.Cluster();
            }

            // Nothing to center on an empty pin list; this also keeps CenterMap from
            // averaging over zero pins.
            if (nativeMap.Pins == null || nativeMap.Pins.Count == 0)
            {
                return;
            }

            this.CenterMap();
        }

        private void UpdateSelectedPin()
        {
            if (Element is CustomMap nativeMap && nativeMap.SelectedPin != null)
            {
                // The marker passed on may be null, which UpdateSelectedMarker ignores.
                UpdateSelectedMarker(this.GetMarkerForPin(nativeMap.SelectedPin));

                if (nativeMap.IsResultMap)
                {
                    // Result maps zoom to a 50 km radius around the selected pin.
                    nativeMap.MoveToRegion(MapSpan.FromCenterAndRadius(nativeMap.SelectedPin.Position, Distance.FromKilometers(50)));
                }
            }
        }

        protected override MarkerOptions CreateMarker(Pin pin)
        {
            var marker = new MarkerOptions();
            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));

            if (pin is CustomPin customPin)
            {

                // With clustering on, the plain marker is hidden and the cluster manager draws the
                // pin instead, so no icon is set here.
                if (Element is CustomMap nativeMap && nativeMap.Clustering && m_ClusterManager != null)
                {
                    marker.Visible(false);
                    var newItem = new ClusterItem(customPin);
                    m_ClusterManager.AddItem(newItem);
                }
                else if (customPin.PinType == CustomPinType.ClusterPin)
                {
                    // Cluster pin types get a title and a fixed drawable, while Origin and
                    // Destination get only a drawable and show no title.
                    marker.SetTitle(customPin.Label);
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_chateau));
                }
                else if (customPin.PinType == CustomPinType.ClusterPin5Star)
                {
                    marker.SetTitle(customPin.Label);
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_cathedral));
                }
                else if (customPin.PinType == CustomPinType.ClusterPinGourmet)
                {
                    marker.SetTitle(customPin.Label);
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_gourmet));
                }
                else if (customPin.PinType == CustomPinType.Origin)
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_home_blue));
                }
                else if (customPin.PinType == CustomPinType.Destination)
                {
                    marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.pin_home_yellow));
                }
                else if (customPin.PinType == CustomPinType.Standard)
                {
                    // Standard pins show their price as a generated bitmap. The anchor (0.5, 1)
                    // places the bottom centre of that bitmap on the position.
                    marker.SetIcon(this.GeneratePricePin(customPin));
                    marker.Anchor(0.5f, 1f);
                }
            }

            // Pins that are not CustomPin, and types not listed above, return a default marker
            // with only a position.
            return marker;
        }

        /// <summary>
        /// The map calls this for the body of the info window; returning null falls back to the
        /// default contents. Each text view or image is hidden when its value is empty.
        /// </summary>
        public View GetInfoContents(Marker marker)
        {
            if (GetPinForMarker(marker) is CustomPin customPin)
            {
                var view = Inflater.Inflate(Resource.Layout.MapWindow, null);

                using (var t = view.FindViewById<TextView>(Resource.Id.title))
                {
                    if (string.IsNullOrEmpty(customPin.Label))
                        t.Visibility = ViewStates.Gone;
                    else
                        t.Text = customPin.Label;
                }

                using (var st = view.FindViewById<TextView>(Resource.Id.subtitle))
                {
                    if (string.IsNullOrEmpty(customPin.SubTitle))
                        st.Visibility = ViewStates.Gone;
                    else
                        st.Text = customPin.SubTitle;
                }

                using (var b = view.FindViewById<Android.Widget.Button>(Resource.Id.price))
                {
                    if (string.IsNullOrEmpty(customPin.DisplayPrice))
                        b.Visibility = ViewStates.Gone;
                    else
                        b.Text = customPin.DisplayPrice;
                }

                using (var iv = view.FindViewById<ImageView>(Resource.Id.imageview))
                {
                    if (string.IsNullOrEmpty(customPin.DetailImg))
                    {
                        iv.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // URLs containing that fragment get a fixed query string appended; all
                        // others are used as they are.
                        string imageUrl = customPin.DetailImg.Contains("cloudfront")
                            ? customPin.DetailImg + "?w=440&h=275"
                            : customPin.DetailImg;
                        // The image is downloaded synchronously before the view is returned; a
                        // failed download yields a null bitmap.
                        iv.SetImageBitmap(GetBitmapFromUrl(imageUrl));
                    }
                }

                // Centres the camera 350 px above the marker's screen point, so the marker sits
                // below the middle and leaves room for the window. The move animates over 250 ms.
                Point point = NativeMap.Projection.ToScreenLocation(marker.Position);
                point.Offset(0, -350);
                LatLng position = NativeMap.Projection.FromScreenLocation(point);
                NativeMap.AnimateCamera(CameraUpdateFactory.NewLatLng(position), 250, null);

                return view;
            }

            return null;
        }

        public View GetInfoWindow(Marker marker)
        {
            // Returning null keeps the default window frame and uses GetInfoContents for its body.
            return null;
        }

        public void OnInfoWindowClick(Marker marker)
        {
            if (GetPinForMarker(marker) is CustomPin customPin)
            {
                customPin.Click();
            }
        }

        public bool OnMarkerClick(Marker marker)
        {
            // The marker is highlighted before SelectedPin is set. When that property change
            // reaches UpdateSelectedPin, a marker with the same id is skipped.
            this.UpdateSelectedMarker(marker);

            if (marker != null)
            {
                if (GetPinForMarker(marker) is CustomPin pin)
                {
                    if (Element is CustomMap element)
                    {
                        element.SelectedPin = pin;

                        if (pin.ShowCallOut)
                        {
                            marker.ShowInfoWindow();
                        }
                    }
                }
            }

            // Returning true consumes the tap, so the map skips its own default marker handling;
            // the info window opens here only for ShowCallOut pins.
            return true;
        }

        private void CenterMap()
        {
            var map = Element as CustomMap;
            if (map.Pins == null || map.Pins.Count == 0 || !map.CenterOnChange)
            {
                return;
            }

            // Cluster pin types are left out of centring; any pin that is not a CustomPin is kept.
            var pins = map.Pins.Where(i =>
                !(i is CustomPin cp) ||
                !(cp.PinType == CustomPinType.ClusterPin) &&
                !(cp.PinType == CustomPinType.ClusterPin5Star) &&
                !(cp.PinType == CustomPinType.ClusterPinGourmet));
            if (pins.Any())
            {
                // The centre is the plain average of the kept coordinates. Example: pins at (10,
                // 20) and (12, 24) give a centre of (11, 22).
                var centerPosition = new Position(pins.Average(x => x.Position.Latitude),
                    pins.Average(x => x.Position.Longitude));

                var westLongitude = pins.Min(x => x.Position.Longitude);
                var northLatitude = pins.Min(x => x.Position.Latitude);

                var eastLongitude = pins.Max(x => x.Position.Longitude);
                var southLatitude = pins.Max(x => x.Position.Latitude);

                // The radius is half the distance between the corner with the smallest latitude
                // and longitude and the corner with the largest.
                var distance = MapHelper.CalcDistance(northLatitude, westLongitude,
                    southLatitude, eastLongitude, MapHelperUnit.Kilometers) / 2;

                // A MinZoomRadius of -1 or below sets no floor. Otherwise the radius is raised to
                // at least that value; for example, 3 with a floor of 5 becomes 5.
                if (map.MinZoomRadius > -1)
                {
                    distance = Math.Max(distance, map.MinZoomRadius);
                }

                map.MoveToRegion(MapSpan.FromCenterAndRadius(centerPosition, Distance.FromMiles(distance)));
            }
        }

        void UpdateSelectedMarker(Marker marker)
        {
            // Null markers and the marker that is already current are ignored, so repeated
            // selection does not regenerate icons.
            if (marker == null || marker.Id == _currentMarker?.Id)
            {
                return;
            }

            if (_currentMarker != null)
            {
                // Only Standard pins have a price icon to swap back; other types keep their icon.
                if (GetPinForMarker(_currentMarker) is CustomPin oldPin && oldPin.PinType == CustomPinType.Standard)
                {
                    _currentMarker.SetIcon(this.GeneratePricePin(oldPin));
                }
            }

            var pin = GetPinForMarker(marker) as CustomPin;
            if (pin != null && pin.PinType == CustomPinType.Standard)
            {
                marker.SetIcon(this.GeneratePricePin(pin, true));
            }

            _currentMarker = marker;
            if (pin == null || !pin.ShowCallOut)
            {
                // Without a callout, the camera jumps to the marker here. With one,
                // GetInfoContents pans the camera when the window opens.
                NativeMap.MoveCamera(CameraUpdateFactory.NewLatLng(marker.Position));
            }
        }

        Bitmap GetBitmapFromUrl(string url)
        {
            Bitmap bitmap = null;

            try
            {
                using (var response = WebRequest.Create(url).GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    bitmap = BitmapFactory.DecodeStream(stream);
                }
            }
            catch
            {
            }

            return bitmap;
        }

        Bitmap GetBitmapFromView(View view)
        {
            // Measuring with Unspecified lets the view take its natural size, and that size then
            // sets the bitmap's dimensions.
            view.Measure(View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
                View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            view.Layout(0, 0, view.MeasuredWidth, view.MeasuredHeight);

            var bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);

            var canvas = new Canvas(bitmap);

            var background = view.Background;
            if (background != null)
            {
                background.Draw(canvas);
            }

            view.Draw(canvas);

            return bitmap;
        }

        /// <summary>
        /// Inflates the marker layout and writes the price into it. It then recolours the layers
        /// with ids front, odd and even in the selected or normal colour and renders the view to a
        /// bitmap.
        /// </summary>
        BitmapDescriptor GeneratePricePin(CustomPin pin, bool? selected = false)
        {
            if (Inflater == null || !(Element is CustomMap map))
            {
                return null;
            }

            var view = Inflater.Inflate(Resource.Layout.MapMarker, null);
            using (var tv = view.FindViewById<TextView>(Resource.Id.price))
            {
                tv.Text = pin.DisplayPrice;
                if (selected == true)
                {
                    // Only the selected state sets a text colour; otherwise the layout's own
                    // colour stays.
                    tv.SetTextColor(map.SelectedPinTextColor.ToAndroid());
                }
            }

            if (view.Background is LayerDrawable background)
            {
                Color color = selected == true
                    ? map.SelectedPinBackgroundColor.ToAndroid()
                    : map.PinBackgroundColor.ToAndroid();

                using (var front = (GradientDrawable) background.FindDrawableByLayerId(Resource.Id.front))
                {
                    front.SetColor(color.ToArgb());
                }

                using (var odd = (RotateDrawable) background.FindDrawableByLayerId(Resource.Id.odd))
                {
                    ((GradientDrawable) odd.Drawable).SetColor(color.ToArgb());
                }

                using (var even = (RotateDrawable) background.FindDrawableByLayerId(Resource.Id.even))
                {
                    ((GradientDrawable) even.Drawable).SetColor(color.ToArgb());
                }
            }

            return BitmapDescriptorFactory.FromBitmap(GetBitmapFromView(view));
        }

        public void OnCameraIdle()
        {
            m_ClusterManager.OnCameraIdle();
        }
    }
}
