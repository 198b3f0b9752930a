namespace ElsaNor.Models.Configuration
{
    /// <summary>
    /// One language of the configuration's LanguageDefinitions list: value is the culture name
    /// ("en-US"), api_value the locale the API takes ("en_US"), label the name shown.
    /// </summary>
    public class LanguageDefinition
    {
        public string value { get; set; }

        public string api_value { get; set; }

        public string label { get; set; }

        public string ToApiValue => api_value;
    }
}
