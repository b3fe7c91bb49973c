/*
 * Wraps a BaseResponse-derived payload under the serialized name "Response", which is capitalised,
 * unlike the request carrier's lowercase "request".
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class BaseResponseCarrier
    {
    }

    [DataContract]
    public class BaseResponseCarrier<TResponse> 
        : BaseResponseCarrier where TResponse : BaseResponse
    {
        [DataMember(Name = "Response")]
        public TResponse Response { get; set; }
    }
}
