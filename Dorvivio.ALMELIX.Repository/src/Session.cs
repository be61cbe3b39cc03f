/*
 * Data contract holding a session's text Id, numeric Code and an Info Message; all three members
 * are always serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Dorvivio.ALMELIX.Repository
{
    [DataContractAttribute(Namespace = "http://www.dorvivio-itp.com/repository")]
    public class Session
    {
        [DataMemberAttribute]
        public String Id { get; set; }

        [DataMemberAttribute]
        public Int32 Code { get; set; }

        [DataMemberAttribute]
        public Message Info { get; set; }
    }
}
