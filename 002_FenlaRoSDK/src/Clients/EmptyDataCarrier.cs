/*
 * Response carrier with no members, used where the reply body is discarded.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class EmptyDataCarrier : BaseResponseCarrier
    {
    }
}
