/*
 * Holds one page of a Hydra JSON collection: its members, the total count over all pages, and the
 * paging links.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElsaNor.Models
{
    public class ApiListItems<T>
    {
        [JsonProperty("hydra:member")]
        public List<T> Items { get; set; } = new List<T>();
        [JsonProperty("hydra:totalItems")]
        public int TotalItems { get; set; }
        [JsonProperty("hydra:view")]
        public ApiPager Pager { get; set; }
    }
}
