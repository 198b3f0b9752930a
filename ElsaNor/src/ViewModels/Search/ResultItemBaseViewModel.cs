/*
 * A base search result that carries only a title, which ToString returns so controls that render
 * items by ToString display it.
 */
namespace ElsaNor.ViewModels.Search
{
    public class ResultItemBaseViewModel
    {
        public string Title { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
