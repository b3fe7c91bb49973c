/*
 * Request carrier with a timestamp; its Time property has no DataMember attribute.
 */
using System;
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class DevicePropertyData : BaseRequestCarrier
    {
        public DateTime Time { get; set; }
    }
}
