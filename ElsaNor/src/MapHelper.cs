using System;
using System.Linq;
using Xamarin.Forms.Maps;

namespace ElsaNor
{
    public static class MapHelper
    {
        #region Conversion constants

        public const double EarthRadiusInMiles = 3956;
        public const double EarthRadiusInKilometers = 6367;

        #endregion

        /// <summary>
        /// Converts degrees to radians, so 180 gives π.
        /// </summary>
        public static double ToRadian(double val)
        {
            return val * (Math.PI / 180);
        }
        // Derived from http://en.wikipedia.org/wiki/Haversine_formula

        /// <summary>
        /// Calculate the difference between two angles in radians
        /// </summary>
        public static double DiffRadian(double val1, double val2)
        {
            return ToRadian(val2) - ToRadian(val1);
        }
        /// <summary>
        /// Calculate distance between two places
        /// </summary>
        /// <returns>The distance.</returns>
        /// <param name="lat1">Lat1.</param>
        /// <param name="lng1">Lng1.</param>
        /// <param name="lat2">Lat2.</param>
        /// <param name="lng2">Lng2.</param>
        public static double CalcDistance(double lat1,
            double lng1, double lat2, double lng2)
        {
            // This overload defaults to miles, not kilometres.
            return CalcDistance(lat1, lng1, lat2, lng2, MapHelperUnit.Miles);
        }
        /// <summary>
        /// Calculate the specified lat1, lng1, lat2, lng2 and MapHelperUnit.
        /// </summary>
        /// <param name="lat1">Lat1.</param>
        /// <param name="lng1">Lng1.</param>
        /// <param name="lat2">Lat2.</param>
        /// <param name="lng2">Lng2.</param>
        /// <param name="m">M.</param>
        public static double CalcDistance(double lat1, double lng1,
            double lat2, double lng2, MapHelperUnit m)
        {
            double radius = MapHelper.EarthRadiusInMiles;

            if (m == MapHelperUnit.Kilometers)
            {
                radius = MapHelper.EarthRadiusInKilometers;
            }
            // Haversine formula. Min(1, ...) stops rounding error from pushing the Asin argument
            // above 1, which would give NaN. Example: two equator points one degree of longitude
            // apart give 6367 × 0.017453 ≈ 111.1 km, or 3956 × 0.017453 ≈ 69.0 miles.
            return radius * 2 * Math.Asin(Math.Min(1, Math.Sqrt((Math.Pow(Math.Sin((DiffRadian(lat1, lat2)) / 2.0), 2.0) +
                Math.Cos(ToRadian(lat1)) * Math.Cos(ToRadian(lat2)) * Math.Pow(Math.Sin((DiffRadian(lng1, lng2)) / 2.0),
                                                                          2.0)))));
        }

        /// <summary>
        /// Positions are in degrees. The default unit is miles, as in CalcDistance.
        /// </summary>
        public static double Distance(this Position pos1, Position pos2, MapHelperUnit m = MapHelperUnit.Miles)
            => CalcDistance(pos1.Latitude, pos1.Longitude, pos2.Latitude, pos2.Longitude, m);
    }
}
