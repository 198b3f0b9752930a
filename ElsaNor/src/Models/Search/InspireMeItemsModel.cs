/*
 * Groups thematic experiences and inspirations into two lists; neither property has a JSON mapping
 * attribute.
 */
using System.Collections.Generic;

namespace ElsaNor.Models.Search
{
    public class InspireMeItemsModel
    {
        public List<ThematicItemModel> Experiences { get; set; }

        public List<InspirationItemModel> Inspirations { get; set; }
    }
}
