using System;
using System.Globalization;
using Newtonsoft.Json;

namespace ElsaNor.Utils.JsonConverters
{
    /// <summary>
    /// Reads a profile text field tidily: surrounding blanks are trimmed and blank text becomes
    /// null, so an empty field reads as "not set". A number is kept as its text (a zip code sent
    /// as 75001); any other token (true, [], {}) reads as null. Writing is unchanged.
    /// </summary>
    public class StringCleanerJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.String:
                    string text = ((string)reader.Value).Trim();
                    return text.Length == 0 ? null : text;
                case JsonToken.Integer:
                case JsonToken.Float:
                    return Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
                default:
                    // Null, booleans, arrays and objects: Skip moves past the whole token.
                    reader.Skip();
                    return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((string)value);
        }
    }
}
