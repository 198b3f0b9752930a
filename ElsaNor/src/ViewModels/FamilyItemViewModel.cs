/*
 * Holds the id, index, display name, item type and icon visibility of one family entry.
 */
namespace ElsaNor.ViewModels
{
    /// <summary>
    /// Family item view model.
    /// </summary>
    public class FamilyItemViewModel
    {
        public int Id { get; set; }

        public string Index { get; set; }

        public string Fullname { get; set; }

        public Enum.FamilyItemType Type { get; set; }

        public bool IconVisible { get; set; } = true;
    }
}
