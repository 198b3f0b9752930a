/*
 * Reads a magazine article and derives three values from its nested sub-rubric and rubric: a
 * category title, a numeric category id and a one-line base line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ElsaNor.Models.Magazine
{
    public class MagazineArticleItem
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subTitle")]
        public string SubTitle { get; set; }

        [JsonProperty("createdDate")]
        public DateTime? Created { get; set; }

        [JsonProperty("slugUrl")]
        public string slug { get; set; }

        [JsonProperty("subRubric")]
        public SubRubric SubRubric { get; set; }

        [JsonProperty("Image")]
        public string Image { get; set; }

        [JsonProperty("Cover", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImage { get; set; }

        [JsonProperty("contributors")]
        public List<MagazineContributor> Contributors { get; set; }

        /// <summary>
        /// Category is null when either SubRubric or its Rubric is missing.
        /// </summary>
        public string Category => SubRubric?.Rubric?.Title;
        public int? CategoryId
        {
            get
            {
                // CategoryId parses the text after the last slash of the rubric's @id as an int;
                // for "/rubrics/12" it returns 12.
                var uri = SubRubric?.Rubric?.Id;
                var index = uri?.LastIndexOf('/') ?? -1;
                // It returns null when the id is missing, when its only slash is at position 0 (as
                // in "/12"), or when the tail is not numeric.
                if (index > 0)
                {
                    index++;
                    if (int.TryParse(uri.Substring(index, uri.Length - index), out int value))
                    {
                        return value;
                    }
                }
                return null;
            }
        }

        public string GetBaseLine()
        {
            // Active means the sub-rubric's active string equals "true" in any letter case; a
            // missing SubRubric counts as inactive.
            var isActive = SubRubric?.active?.ToLower() == "true";
            var hasContributors = Contributors != null && Contributors.Any();

            // Active with contributors gives "sub-rubric title - first contributor name"; inactive
            // gives the first contributor's name or an empty string; active with no contributors
            // gives the sub-rubric title or an empty string.
            if (isActive && hasContributors)
                return $"{SubRubric.Title} - {Contributors.First().Name}";
            if (!isActive)
                return hasContributors ? Contributors.First().Name ?? "" : string.Empty;
            return SubRubric?.Title ?? "";
        }
    }
}
