// Stands in for Xamarin.Forms.Maps: Position, a point in degrees. Latitude is clamped to [-90, 90] and
// longitude brought into [-180, 180].
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90), 90);
            longitude %= 360;
            Longitude = longitude > 180 ? longitude - 360 : longitude < -180 ? longitude + 360 : longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Latitude}, {Longitude}");
        }
    }
}
