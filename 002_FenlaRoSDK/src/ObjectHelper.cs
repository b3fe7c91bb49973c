using Newtonsoft.Json;

namespace FenlaRo.SDK
{
    public static class ObjectHelper
    {
        /// <summary>
        /// Deep copy through a JSON round trip of the public properties.
        /// </summary>
        public static T CopyObject<T>(T source)
        {
            if (source == null)
                return default(T);

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
