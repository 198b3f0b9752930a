// Stands in for Google Maps Android utils clustering (Com.Google.Maps.Android.Clustering): the manager
// keeps its items and groups them on a grid of 100 screen pixels at the camera's zoom; the renderer puts
// one marker per item, or one per group of at least MinClusterSize items, on the map.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Com.Google.Maps.Android.Clustering.View;

namespace Com.Google.Maps.Android.Clustering
{
    public interface IClusterItem : IJavaObject
    {
        LatLng Position { get; }

        string Title { get; }

        string Snippet { get; }
    }

    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnCameraIdleListener
    {
        private const double CellPixels = 100;

        private readonly GoogleMap _map;
        private readonly List<IClusterItem> _items = new List<IClusterItem>();
        private float? _clusteredZoom;

        public ClusterManager(Context context, GoogleMap map)
        {
            _map = map;
            Renderer = new DefaultClusterRenderer(context, map, this);
        }

        public DefaultClusterRenderer Renderer { get; set; }

        public IReadOnlyList<IClusterItem> Items => _items;

        public void AddItem(IClusterItem item)
        {
            _items.Add(item);
        }

        public void ClearItems()
        {
            _items.Clear();
        }

        /// <summary>Groups the items again and has the renderer redraw them.</summary>
        public void Cluster()
        {
            float zoom = _map.CameraPosition.Zoom;
            // Groups and renders at once on the calling thread, whereas the library clusters on a
            // background task and renders afterwards.
            _clusteredZoom = zoom;
            var groups = _items
                .GroupBy(item =>
                {
                    var (x, y) = GoogleMap.WorldPoint(item.Position, zoom);
                    return (Math.Floor(x / CellPixels), Math.Floor(y / CellPixels));
                })
                .Select(g => g.ToList())
                .ToList();
            Renderer.Render(groups);
        }

        /// <summary>Regroups when the zoom changed since the last grouping, as the library does.</summary>
        public void OnCameraIdle()
        {
            if (_clusteredZoom != _map.CameraPosition.Zoom)
            {
                Cluster();
            }
        }
    }
}

namespace Com.Google.Maps.Android.Clustering.View
{
    public class DefaultClusterRenderer : Java.Lang.Object
    {
        private readonly GoogleMap _map;
        private readonly List<Marker> _markers = new List<Marker>();

        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager)
        {
            // The context and clusterManager arguments are ignored here, whereas the library's
            // renderer uses them.
            _map = map;
        }

        public int MinClusterSize { get; set; } = 4;

        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions)
        {
            if (item is IClusterItem clusterItem)
            {
                markerOptions.SetTitle(clusterItem.Title).SetSnippet(clusterItem.Snippet);
            }
        }

        protected virtual void OnClusterItemRendered(Java.Lang.Object clusterItem, Marker marker)
        {
        }

        internal void Render(List<List<IClusterItem>> groups)
        {
            // Every marker is removed and added again on each render, unlike the library, which
            // reuses markers and animates the change.
            foreach (var marker in _markers)
            {
                marker.Remove();
            }
            _markers.Clear();
            foreach (var group in groups)
            {
                if (group.Count < MinClusterSize)
                {
                    foreach (var item in group)
                    {
                        var options = new MarkerOptions().SetPosition(item.Position);
                        OnBeforeClusterItemRendered(item as Java.Lang.Object, options);
                        var marker = _map.AddMarker(options);
                        _markers.Add(marker);
                        OnClusterItemRendered(item as Java.Lang.Object, marker);
                    }
                }
                else
                {
                    var centre = new LatLng(group.Average(i => i.Position.Latitude), group.Average(i => i.Position.Longitude));
                    _markers.Add(_map.AddMarker(new MarkerOptions().SetPosition(centre).SetTitle(group.Count.ToString())));
                }
            }
        }
    }
}
