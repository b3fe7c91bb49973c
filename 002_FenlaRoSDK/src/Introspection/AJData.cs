/*
 * Maps a device's interface, property and method data to and from JSON with Json.NET. The string
 * constructor fills a fresh object in place and AsJson writes it back, both with settings that
 * skip null values. Property values are normalized to text by a nested converter. Method arguments
 * stay a raw JSON array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenlaRo.Introspection
{
    /// <summary>
    /// A device's data as the service carries it:
    /// {"interfaces":[{"name":..,"properties":[{"name":..,"value":".."}],"methods":[{"name":..,"args":[..]}]}]}.
    /// </summary>
    public class AJData
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        public AJData()
        {
        }

        public AJData(string json)
        {
            // PopulateObject writes into this instance, and absent keys keep their defaults.
            // Interfaces therefore stays null when the JSON has no interfaces key.
            JsonConvert.PopulateObject(json, this, Settings);
        }

        [JsonProperty("interfaces")]
        public IList<AJInterfaceData> Interfaces { get; set; }

        public string AsJson()
        {
            return JsonConvert.SerializeObject(this, Settings);
        }
    }

    public class AJInterfaceData
    {
        [JsonProperty("name")]
        public string InterfaceName { get; set; }

        /// <summary>
        /// Starts empty, so an interface without properties still yields a usable list, and so does
        /// one with "properties": null, which the settings skip. Methods has no default and stays
        /// null.
        /// </summary>
        [JsonProperty("properties")]
        public IList<AJPropertyData> Properties { get; set; } = new List<AJPropertyData>();

        [JsonProperty("methods")]
        public IList<AJMethodData> Methods { get; set; }
    }

    public class AJPropertyData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Always text; a number or other JSON value in the data is read as its JSON text.
        /// </summary>
        [JsonProperty("value")]
        [JsonConverter(typeof(ValueAsTextConverter))]
        public string Value { get; set; }

        private class ValueAsTextConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType) => objectType == typeof(string);

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Null)
                    return null;
                // The string "21.5" stays 21.5, the number 21.5 becomes "21.5", true becomes
                // "true", and an object becomes its compact JSON text.
                return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Always writes a JSON string, so a value read from a number is written back
                // quoted.
                writer.WriteValue((string)value);
            }
        }
    }

    public class AJMethodData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("args")]
        public JArray Arguments { get; set; }
    }
}
