/*
 * Creates a WCF client for the RS accessor service on the local machine. The port and
 * NetTcpBinding come from CIMAgentConfiguration4Client. The binding's buffer size and timeouts are
 * logged at info level, and the proxy is returned with Windows impersonation allowed.
 */
using System.Security.Principal;
using System.ServiceModel;
using Welbetor.IA.iPCS.ChronusENG.Log;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS
{
    /// <summary>
    /// ClientProxy Factory for CI Message Service RS
    /// </summary>
    public class CIMAccessorServiceProxyFactoryRS :
        IServiceProxyFactory<ICIMAccessorServiceRS>
    {
        #region Public Method
        /// <summary>
        /// サービスのプロキシを生成
        /// </summary>
        /// <returns>ICIMAccessorServiceRSChannel</returns>
        public ICIMAccessorServiceRS Create()
        {
            // The service is always reached on this machine; only the port comes from
            // configuration.
            string host = "localhost";
            int port;
            NetTcpBinding binding;
            new CIMAgentConfiguration4Client().GetCIMAccessorBinding(out port, out binding);

            var logger = LoggerManager.Instance.GetLoggerByObject(this);
            logger.Info(
                string.Format(
                    "NetTcpBinding.MaxBufferSize:{0}", binding.MaxBufferSize));
            logger.Info(
                string.Format(
                    "NetTcpBinding.OpenTimeout:{0}", binding.OpenTimeout));
            logger.Info(
                string.Format(
                    "NetTcpBinding.CloseTimeout:{0}", binding.CloseTimeout));
            logger.Info(
                string.Format(
                    "NetTcpBinding.SendTimeout:{0}", binding.SendTimeout));

            // The endpoint uses net.tcp on the configured port with a fixed service path.
            EndpointAddress address =
                    new EndpointAddress(string.Format("net.tcp://{0}:{1}/Welbetor/CIMAccessorServiceRS", host, port));
            var proxy =
                new CIMAccessorServiceProxyRS(binding, address);
            // Lets the service impersonate the caller's Windows identity while it handles
            // requests.
            proxy.ClientCredentials.Windows.AllowedImpersonationLevel =
                TokenImpersonationLevel.Impersonation;

            return proxy;
        }
        #endregion
    }
}
