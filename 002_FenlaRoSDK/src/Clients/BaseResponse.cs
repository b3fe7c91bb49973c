/*
 * Base response contract whose serialized "result" member holds a ResponseResult.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class BaseResponse
    {
        [DataMember(Name = "result")]
        public ResponseResult Result { get; set; }
    }
}
