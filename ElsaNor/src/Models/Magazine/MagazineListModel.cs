/*
 * Wraps the Articles array of a magazine listing into a list of article items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models.Magazine
{
    public class MagazineListModel
    {
        [JsonProperty("Articles")]
        public List<MagazineArticleItem> Articles { get; set; }
    }
}
