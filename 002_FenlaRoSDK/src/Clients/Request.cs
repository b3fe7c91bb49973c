/*
 * Empty data-contract base type that RequestCarrier requires its payload type to derive from.
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK.Clients
{
    [DataContract]
    public class Request
    {

    }
}
