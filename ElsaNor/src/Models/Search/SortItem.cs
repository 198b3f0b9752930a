/*
 * Holds one sort choice: a SortType value paired with its display label.
 */
using ElsaNor.Enum;

namespace ElsaNor.Models.Search
{
    public class SortItem
    {
        public SortType SortType { get; set; }
        public string Label { get; set; }
    }
}
