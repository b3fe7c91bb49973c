/*
 * Data contract adding a serialized "Name" string to the members of BaseRequestCarrier.
 */
using System.Runtime.Serialization;
using FenlaRo.SDK.Clients;

namespace FenlaRo.SDK
{
    [DataContract]
    public class DeviceUpdateNameCarrier : BaseRequestCarrier
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }
    }
}
