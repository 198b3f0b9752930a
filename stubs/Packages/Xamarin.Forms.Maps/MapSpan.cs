// Stands in for Xamarin.Forms.Maps: MapSpan, a region given by its center and its height and width in
// degrees. Converting degrees to lengths takes the Earth as a sphere of radius 6371 km: a degree of
// latitude is 111.19 km everywhere, a degree of longitude that times the cosine of the latitude.
using System;

namespace Xamarin.Forms.Maps
{
    public class MapSpan
    {
        private const double EarthRadiusKm = 6371.0;
        private static readonly double KmPerDegree = 2 * Math.PI * EarthRadiusKm / 360;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 180);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 360);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// Half the shorter side of the region.
        /// </summary>
        public Distance Radius
        {
            get
            {
                double heightKm = LatitudeDegrees * KmPerDegree;
                double widthKm = LongitudeDegrees * KmPerDegree * Math.Cos(Center.Latitude * Math.PI / 180);
                return Distance.FromKilometers(Math.Min(heightKm, widthKm) / 2);
            }
        }

        /// <summary>
        /// The region whose shorter half-side is the radius around the center.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Kilometers / KmPerDegree;
            double cosine = Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 1e-9);
            return new MapSpan(center, latitudeDegrees, latitudeDegrees / cosine);
        }
    }
}
