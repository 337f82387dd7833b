/*
 * Data contract types that carry the project, addresses and XML variables of a request to an
 * agent. Each wraps one or two values that are set once in its constructor and have private
 * setters. AgentAccessArgs combines a GlobalADProjectID, itself an AD server address plus a
 * ProjectId, with the proxy NetworkAddress.
 */
using System.Runtime.Serialization;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args
{
    /// <summary>
    /// プロジェクトID
    /// </summary>
    [DataContract]
    public class ProjectId
    {
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// The id is stored as given, with no check for null or empty text.
        /// </summary>
        public ProjectId(string id)
        {
            this.Id = id;
        }
    }

    /// <summary>
    /// ADサーバーとプロジェクトIDの組
    /// </summary>
    [DataContract]
    public class GlobalADProjectID
    {
        [DataMember]
        public string AdServerAddress { get; private set; }

        [DataMember]
        public ProjectId ProjectId { get; private set; }

        public GlobalADProjectID(string adServerAddress, ProjectId projectId)
        {
            this.AdServerAddress = adServerAddress;
            this.ProjectId = projectId;
        }
    }

    /// <summary>
    /// ネットワークアドレス
    /// </summary>
    [DataContract]
    public class NetworkAddress
    {
        [DataMember]
        public string Address { get; private set; }

        public NetworkAddress(string address)
        {
            this.Address = address;
        }
    }

    /// <summary>
    /// XML形式の変数
    /// </summary>
    [DataContract]
    public class XmlFormattedVariables
    {
        [DataMember]
        public string XML { get; private set; }

        public XmlFormattedVariables(string xml)
        {
            this.XML = xml;
        }
    }

    /// <summary>
    /// Base of the arguments sent to an agent: the project and the address to reach.
    /// </summary>
    [DataContract]
    public class AgentAccessArgs
    {
        [DataMember]
        public GlobalADProjectID GlobalADProjectID { get; private set; }

        [DataMember]
        public NetworkAddress ProxyAddress { get; private set; }

        /// <summary>
        /// Both parts are stored as given, without null checks.
        /// </summary>
        public AgentAccessArgs(GlobalADProjectID globalAdProjectId, NetworkAddress proxyAddress)
        {
            this.GlobalADProjectID = globalAdProjectId;
            this.ProxyAddress = proxyAddress;
        }
    }
}
