/*
 * Request arguments for the RS station-information call: the AD project and proxy address held by
 * AgentAccessArgs plus the request XML, serialized together as a WCF data contract.
 */
using System.Runtime.Serialization;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args
{
    [DataContract]
    public class GetSCSInfoArgs :
        AgentAccessArgs
    {
        /// <summary>
        /// Set only by the constructors; serialized alongside the base members.
        /// </summary>
        [DataMember]
        public XmlFormattedVariables AddressXml { get; private set; }

        public GetSCSInfoArgs(
            GlobalADProjectID globalAdProjectId,
            XmlFormattedVariables addressXml,
            NetworkAddress proxyAddress)
            : base(globalAdProjectId, proxyAddress)
        {
            AddressXml = addressXml;
        }

        /// <summary>
        /// Convenience form that builds the GlobalADProjectID and NetworkAddress from plain values;
        /// CIMAccessorRS uses this one.
        /// </summary>
        public GetSCSInfoArgs(
            string adServerAddress,
            ProjectId projectId,
            XmlFormattedVariables addressXml,
            string proxyIpAddress)
            : this(
                new GlobalADProjectID(adServerAddress, projectId),
                addressXml,
                new NetworkAddress(proxyIpAddress))
        {
        }

        /// <summary>
        /// GetAddressXmlString
        /// </summary>
        public string GetAddressXmlString()
        {
            // A null AddressXml yields null instead of throwing.
            if (this.AddressXml == null)
            {
                return null;
            }
            else
            {
                return this.AddressXml.XML;
            }
        }
    }
}
