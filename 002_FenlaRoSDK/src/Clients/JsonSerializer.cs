using Newtonsoft.Json;

namespace FenlaRo.SDK.Clients
{
    /// <summary>
    /// JSON text of the service's carriers, through Json.NET, which reads the DataMember names.
    /// </summary>
    public static class JsonSerializer
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
