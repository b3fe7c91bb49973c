/*
 * Data contract of two strings, bound to the serialized member names "result" and "mac".
 */
using System.Runtime.Serialization;

namespace FenlaRo.SDK
{
    [DataContract]
    public class WrfResponseCarrier
    {
        [DataMember(Name = "result")]
        public string Result { get; set; }

        [DataMember(Name = "mac")]
        public string Mac { get; set; }
    }
}
