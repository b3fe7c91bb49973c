/*
 * Wraps a BaseRequest-derived payload under the serialized name "request"; the non-generic base
 * lets callers hold any carrier.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class BaseRequestCarrier
    {
    }

    [DataContract]
    public class BaseRequestCarrier<TRequest>
        : BaseRequestCarrier where TRequest : BaseRequest
    {
        [DataMember(Name = "request")]
        public TRequest Request { get; set; }
    }
}
