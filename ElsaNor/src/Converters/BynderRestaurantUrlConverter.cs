using System;

namespace ElsaNor.Converters
{
    /// <summary>
    /// Restaurant pictures: the parameter is the height in pixels the card shows; with none, the
    /// host's card crop of 440 by 275 is asked for.
    /// </summary>
    public class BynderRestaurantUrlConverter : BynderUrlConverter
    {
        protected override string SizeQuery(double size)
        {
            return size > 0 ? FormattableString.Invariant($"h={(int)Math.Round(size)}") : "w=440&h=275";
        }
    }
}
