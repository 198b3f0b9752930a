using System;
using System.Collections.Generic;

namespace ElsaNor.Comparer
{
    /// <summary>
    /// Orders magazine categories as the given list does, ignoring case. Categories missing from
    /// the list come after the listed ones, in alphabetical order.
    /// </summary>
    public class MagazineCategorieComparer : IComparer<string>
    {
        private readonly Dictionary<string, int> _ranks = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public MagazineCategorieComparer(string[] order)
        {
            for (int i = 0; i < (order?.Length ?? 0); i++)
            {
                // A repeated name keeps its first place.
                if (order[i] != null && !_ranks.ContainsKey(order[i]))
                {
                    _ranks.Add(order[i], i);
                }
            }
        }

        public int Compare(string x, string y)
        {
            int rankX = Rank(x);
            int rankY = Rank(y);
            if (rankX != rankY)
            {
                return rankX.CompareTo(rankY);
            }

            return StringComparer.CurrentCultureIgnoreCase.Compare(x, y);
        }

        private int Rank(string category)
        {
            return category != null && _ranks.TryGetValue(category, out int rank) ? rank : int.MaxValue;
        }
    }
}
