/*
 * Empty data contract, serialized as a response's "result" member.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class ResponseResult
    {
    }
}
