/*
 * Request carrier that sends an untyped value under the serialized name "data".
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class DeviceUpdateDataValueCarrier : BaseRequestCarrier
    {
        [DataMember(Name = "data")]
        public object Data { get; set; }
    }
}
