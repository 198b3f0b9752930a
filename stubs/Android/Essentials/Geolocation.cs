// Stands in for Xamarin.Essentials.Geolocation, Location, Geocoding and Placemark (Xamarin.Essentials
// 1.8.1): the position fix is the one set in ELSANOR_LOCATION="lat,lon"; without it there is no fix.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync()
        {
            var setting = Environment.GetEnvironmentVariable("ELSANOR_LOCATION");
            var parts = setting?.Split(',');
            if (parts?.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
            {
                return Task.FromResult(new Location(latitude, longitude));
            }
            return Task.FromResult<Location>(null);
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>
        /// No geocoder service is reachable here, so no place is known for any position.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            return Task.FromResult(Enumerable.Empty<Placemark>());
        }
    }

    public class Placemark
    {
        public string CountryCode { get; set; }
    }
}
