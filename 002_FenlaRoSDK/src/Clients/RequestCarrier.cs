/*
 * Works like BaseRequestCarrier, but requires a Request payload, which it serializes under the
 * name "request".
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class RequestCarrier
    {
    }

    [DataContract]
    public class RequestCarrier<TRequest>
        : RequestCarrier where TRequest : Request
    {
        [DataMember(Name = "request")]
        public TRequest Request { get; set; }
    }
}
