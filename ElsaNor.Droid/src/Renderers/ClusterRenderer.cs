/*
 * Decides how each clustered pin is drawn by the clustering library's default renderer. Before a
 * marker is created, the pin's type picks a drawable icon. For waypoints, a price bubble is built
 * instead: a layout is inflated, its text and colors are filled from the pin and the map element,
 * and the result is turned into a bitmap. After the marker exists, its id is copied back onto the
 * pin so pins can be matched to markers. The layout inflater is fetched from the application
 * context on first use and cached.
 */
using Android.App;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using Com.Google.Maps.Android.Clustering.View;

using ElsaNor.Controls;
using ElsaNor.Droid.Renderers;
using ElsaNor.Enum;

using System;

using Xamarin.Forms.Platform.Android;

using Context = Android.Content.Context;

namespace ElsaNor.Droid.Renderers
{
    public class ClusterRenderer : DefaultClusterRenderer
    {
        public ClusterRenderer(Activity context, Android.Gms.Maps.GoogleMap map, Com.Google.Maps.Android.Clustering.ClusterManager clusterManager, CustomMap mapsElement) : base(context, map, clusterManager)
        {
            this.mapElement = mapsElement;
        }

        public CustomMap mapElement { get; set; }

        /// <summary>
        /// Objects that are not ClusterItem, and pin types with no case, leave the marker options
        /// as given. Only Poi, PinCha and PinRca markers get a title.
        /// </summary>
        protected override void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions marker)
        {
            if (p0 is ClusterItem clusterItem)
            {
                switch (clusterItem.Pin.PinType)
                {
                    case CustomPinType.Poi:
                        marker.SetTitle(clusterItem.Title);
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_Poi));
                        break;
                    case CustomPinType.PinCha:
                        marker.SetTitle(clusterItem.Title);
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_PinCha));
                        break;
                    case CustomPinType.PinRca:
                        marker.SetTitle(clusterItem.Title);
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_PinRca));
                        break;
                    case CustomPinType.User:
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_GPS));
                        break;
                    case CustomPinType.CurrentDestination:
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_PinCurrentDestination));
                        break;
                    case CustomPinType.Waypoint:
                        marker.SetIcon(GeneratePricePin(clusterItem.Pin));
                        // Anchors the bitmap at its horizontal middle and bottom edge, so the
                        // bubble's lower edge sits on the pin's coordinate.
                        marker.Anchor(0.5f, 1f);
                        break;
                }
            }
        }

        protected override void OnClusterItemRendered(Java.Lang.Object p0, Marker p1)
        {
            if (p0 is ClusterItem clusterItem)
            {
                // A marker id exists only once the map has created the marker, so this is the
                // first point where the pin can store it. The base call follows so the default
                // renderer's own handling still runs.
                clusterItem.Pin.MarkerId = p1.Id;
            }
            base.OnClusterItemRendered(p0, p1);
        }

        /// <summary>
        /// Only selected == true counts as selected, so null and the default false both give the
        /// normal text color and the normal background color.
        /// </summary>
        private BitmapDescriptor GeneratePricePin(Controls.CustomPin pin, bool? selected = false)
        {
            View view = Inflater.Inflate(Resource.Layout.map_pin_poi, null);

            // The using block releases only the managed wrapper. The TextView itself stays in the
            // inflated view that is rendered below.
            using (var priceTextView = view.FindViewById<TextView>(Resource.Id.priceTextView))
            {
                priceTextView.Text = pin.DisplayPrice;
                if(selected == true)
                {
                    priceTextView.SetTextColor(mapElement.SelectedPinTextColor.ToAndroid());
                }
            }

            // The three layer ids are expected to exist with the cast types. The arrow layers are
            // rotate wrappers, and the shape inside each one is what gets colored.
            if (view.Background is LayerDrawable layerDrawable)
            {
                // The color is chosen and converted once, then applied as the same ARGB value to
                // the bubble and both arrows so they match.
                var background = selected == true ? mapElement.SelectedPinBackgroundColor.ToAndroid() : mapElement.PinBackgroundColor.ToAndroid();
                
                using (var shape = (GradientDrawable)layerDrawable.FindDrawableByLayerId(Resource.Id.price_background))
                {
                    shape.SetColor(background.ToArgb());
                }

                using (var arrowLeft = (RotateDrawable)layerDrawable.FindDrawableByLayerId(Resource.Id.left_arrow))
                {
                    ((GradientDrawable)arrowLeft.Drawable).SetColor(background.ToArgb());
                }

                using (var arrowRight = (RotateDrawable)layerDrawable.FindDrawableByLayerId(Resource.Id.right_arrow))
                {
                    ((GradientDrawable)arrowRight.Drawable).SetColor(background.ToArgb());
                }
            }

            return BitmapDescriptorFactory.FromBitmap(GetBitmapFromView(view));
        }

        private Bitmap GetBitmapFromView(View view)
        {
            // The view is never attached to a window, so it must be measured and laid out here.
            // UNSPECIFIED on both axes lets it take its natural size, so a longer price gives a
            // wider bitmap. Without this step the size would stay zero, and CreateBitmap rejects a
            // zero size.
            view.Measure(View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            view.Layout(0, 0, view.MeasuredWidth, view.MeasuredHeight);

            Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            // The background is painted onto the canvas first, then the view draws itself and its
            // children on top.
            var drawable = view.Background;
            if (drawable != null)
            {
                drawable.Draw(canvas);
            }
            view.Draw(canvas);

            return bitmap;
        }

        private LayoutInflater _inflater;

        /// <summary>
        /// The inflater is looked up on first access and stored in _inflater. A null result from
        /// the as cast is not stored, so the lookup repeats on the next access.
        /// </summary>
        protected LayoutInflater Inflater => _inflater ?? (_inflater = Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater);
    }
}
