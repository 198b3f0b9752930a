using System.Collections.Generic;

namespace ElsaNor.Models.Configuration
{
    /// <summary>
    /// The embedded JSON configuration, bound by key name. The Hide* and SynxisOrderProcessMode
    /// lists hold the culture names the flag applies to.
    /// </summary>
    public class GlobalConfiguration
    {
        public string BaseUrl { get; set; }

        public Dictionary<string, string> UrlCultureExceptions { get; set; } = new Dictionary<string, string>();

        public List<LanguageDefinition> LanguageDefinitions { get; set; } = new List<LanguageDefinition>();

        public List<string> HideGiftAndInspiration { get; set; } = new List<string>();

        public List<string> HideProfile { get; set; } = new List<string>();

        public List<string> HideFavorites { get; set; } = new List<string>();

        public List<string> HideOffers { get; set; } = new List<string>();

        public List<string> HideVillas { get; set; } = new List<string>();

        public List<string> SynxisOrderProcessMode { get; set; } = new List<string>();
    }
}
