using System.Configuration;
using System.ServiceModel;

namespace Welbetor.IA.iPCS.ChronusENG
{
    /// <summary>
    /// Client side settings of the CIM Accessor service; the service host reads the same ones.
    /// </summary>
    public class CIMAgentConfiguration4Client
    {
        #region Constants
        /// <summary>
        /// appSettings key of the service port in the running program's configuration file.
        /// </summary>
        public const string CIMAccessorPortKey = "CIMAccessorServiceRSPort";

        /// <summary>
        /// Port used when the configuration file does not set one.
        /// </summary>
        public const int DefaultCIMAccessorPort = 50321;
        #endregion

        #region Public Method
        /// <summary>
        /// CIM Accessorサービスのポートとバインディングを取得します
        /// </summary>
        public void GetCIMAccessorBinding(out int port, out NetTcpBinding binding)
        {
            string value = ConfigurationManager.AppSettings[CIMAgentConfiguration4Client.CIMAccessorPortKey];
            port = (value == null) ? CIMAgentConfiguration4Client.DefaultCIMAccessorPort : int.Parse(value);
            binding = new NetTcpBinding(SecurityMode.None);
        }
        #endregion
    }
}
