using System;
using System.Collections.Generic;
using ElsaNor.Models.Configuration;

namespace ElsaNor.Comparer
{
    /// <summary>
    /// Orders currencies by label as the user reads it (current culture, ignoring case), then by
    /// code. Nulls come first.
    /// </summary>
    public class CurrencyComparer : IComparer<CurrencyModel>
    {
        public int Compare(CurrencyModel x, CurrencyModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int result = StringComparer.CurrentCultureIgnoreCase.Compare(x.Label, y.Label);
            return result != 0 ? result : string.CompareOrdinal(x.Code, y.Code);
        }
    }
}
