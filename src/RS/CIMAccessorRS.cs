/*
 * Builds a station-information request for the RS accessor service and turns the reply into an XML
 * string plus a dictionary of attachments. CIMAccessorFactoryRS lazily creates and caches one
 * CIMAccessorRS for an AD server address and project. CIMAccessorRS.GetSCSInfo checks its
 * arguments and writes the request XML from the domain, station, module addresses and acquisition
 * mode. It wraps that XML with the server, project and proxy address in GetSCSInfoArgs and sends
 * it through a service accessor taken from its factory. Failures inside the service call are
 * logged and replaced by error XML, so callers receive a string rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.DataModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility.XML;
using Welbetor.IA.iPCS.ChronusENG.Log;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS
{
    /// <summary>
    /// Revision is stamped into the root element of each request built by CreateArgumentXml.
    /// </summary>
    public class AccessorRevisionRS
    {
        public const string ProductName = "CIM_Accessor_RS";
        public const string Revision = "R1.03.00";
    }

    /// <summary>
    /// Factory for CIMAccessorRS
    /// </summary>
    public class CIMAccessorFactoryRS : IAccessorFactory<ICIMAccessorRS>
    {
        /// <summary>
        /// Created on the first GetAccessor call and then shared with every later caller of this
        /// factory.
        /// </summary>
        ICIMAccessorRS accessor = null;
        string adServerIPAddress;
        ProjectId projectId;

        private object syncObject = new object();

        public CIMAccessorFactoryRS(
            string adServerIPAddress,
            ProjectId projectId)
        {
            if (adServerIPAddress == null)
            {
                throw new ArgumentNullException("adServerIPAddress");
            }
            if (projectId == null)
            {
                throw new ArgumentNullException("projectId");
            }

            this.adServerIPAddress = adServerIPAddress;
            this.projectId = projectId;
        }

        public ICIMAccessorRS GetAccessor()
        {
            // Double-checked locking: the outer test avoids the lock once the accessor exists, and
            // the inner test stops two threads that both saw null from building two instances.
            if (accessor == null)
            {
                lock (this.syncObject)
                {
                    if (accessor == null)
                    {
                        accessor = new CIMAccessorRS(
                           this.adServerIPAddress,
                           this.projectId);
                    }
                }
            }
            return accessor;
        }
    }

    /// <summary>
    /// CI Message Service for RS class
    /// </summary>
    public class CIMAccessorRS : ICIMAccessorRS
    {
        #region Member Variables
        /// <summary>
        /// Asked for a service accessor on each GetSCSInfo call. With the default
        /// CIMAccessorServiceAccessorFactoryRS, each call gets a newly constructed accessor with
        /// its own proxy.
        /// </summary>
        IAccessorFactory<ICIMAccessorServiceAccessorRS> factory;
        string adServerIPAddress;
        ProjectId projectId;
        ILogger logger;

        /// <summary>
        /// Written as the Train attribute of FIO, NIO and NIU elements respectively.
        /// </summary>
        private const int RsTrainFIO = 0;
        private const int RsTrainNIO = 1;
        private const int RsTrainNIU = 1;
        #endregion Member Variables

        #region Private Method
        /// <summary>
        /// エラーXMLの作成処理
        /// </summary>
        private string CreateErrorXml(string name, AgentResult result)
        {
            // Supplies the reply text used when the service call yields no XML.
            return
                (new ErrorXml(name, result))
                    .GetXml("");
        }

        /// <summary>
        /// 情報取得Args XMLの作成処理
        /// </summary>
        private XmlFormattedVariables CreateArgumentXml(
            int domainNumber,
            int stationNumber,
            RSModuleAddress rsModules,
            AcquisitionMode mode)
        {
            // The root RevInfArguments carries the revision, host name and a local timestamp. It
            // is followed by Domain, Station and AcquisitionMode, then a Modules element with one
            // child per FIO, NIO and NIU address.
            using (IXmlWriterWithEncoding xml = new XmlWriterWithEncoding())
            {
                xml.WriteStartElement("RevInfArguments");
                xml.WriteAttributeString("Revision", AccessorRevisionRS.Revision);
                xml.WriteAttributeString("ComputerName", Dns.GetHostName());
                // The timestamp is the sortable "s" form (yyyy-MM-ddTHH:mm:ss) followed by the
                // local UTC offset. The lone K specifier needs the % prefix to be read as a custom
                // format rather than a standard one.
                xml.WriteAttributeString("DateTime", string.Format("{0}{1}",
                    DateTime.Now.ToString("s"),
                    DateTime.Now.ToString("%K")));

                xml.WriteElementString("Domain", domainNumber.ToString());
                xml.WriteElementString("Station", stationNumber.ToString());
                xml.WriteElementString("AcquisitionMode", mode.ToString());
                xml.WriteStartElement("Modules");
                // With null modules the Modules element is still written, only empty.
                if (rsModules != null)
                {
                    CIMAccessorRS.WriteFIOList(domainNumber, stationNumber, rsModules.FIOList, mode, xml);
                    CIMAccessorRS.WriteNIOList(domainNumber, stationNumber, rsModules.NIOList, mode, xml);
                    // The NIU train is passed in as a parameter, while the FIO and NIO writers
                    // read their constants directly.
                    CIMAccessorRS.WriteNIUList(domainNumber, stationNumber, rsModules.NIUList, mode, xml, CIMAccessorRS.RsTrainNIU);
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.Close();

                return new XmlFormattedVariables(xml.ToString());
            }
        }

        private static void WriteFIOList(int domainNumber, int stationNumber, List<FIOAddress> addresses, AcquisitionMode mode, IXmlWriterWithEncoding writer)
        {
            // Each list must be non-null, since foreach over null throws; an empty list writes no
            // elements.
            foreach (var address in addresses)
            {
                // ステーション情報の場合同一IOModuleのVI電流は取れても1つなので、FIO, NIO, NIUに添え字は不要(ステーション情報はFLSの情報を付加する流れになる)
                writer.WriteStartElement("FIO");
                // The name joins node, slot and module type with no dash between slot and type:
                // node 1, slot 2 and type ABC give FIO-1-2ABC-RevInf.
                writer.WriteAttributeString("Name", string.Format("FIO-{0}-{1}{2}-RevInf", address.NodeNumber, address.SlotNumber, address.ModuleType));
                writer.WriteAttributeString("DomainNumber", domainNumber.ToString());
                writer.WriteAttributeString("StationNumber", stationNumber.ToString());
                writer.WriteAttributeString("ModuleType", address.ModuleType);
                writer.WriteAttributeString("NodeNumber", address.NodeNumber.ToString());
                writer.WriteAttributeString("SlotNumber", address.SlotNumber.ToString());
                writer.WriteAttributeString("Train", CIMAccessorRS.RsTrainFIO.ToString());
                writer.WriteAttributeString("AcquisitionMode", mode.ToString());
                writer.WriteEndElement();
            }
        }

        private static void WriteNIOList(int domainNumber, int stationNumber, List<NIOAddress> addresses, AcquisitionMode mode, IXmlWriterWithEncoding writer)
        {
            foreach (var address in addresses)
            {
                // ステーション情報の場合同一IOModuleのVI電流は取れても1つなので、FIO, NIO, NIUに添え字は不要(ステーション情報はFLSの情報を付加する流れになる)
                writer.WriteStartElement("NIO");
                // The NIO name adds the unit number: node 1, unit 3, slot 5 and type ABC give
                // NIO-1-3-5ABC-RevInf.
                writer.WriteAttributeString("Name", string.Format("NIO-{0}-{1}-{2}{3}-RevInf", address.NodeNumber, address.UnitNumber, address.SlotNumber, address.ModuleType));
                writer.WriteAttributeString("DomainNumber", domainNumber.ToString());
                writer.WriteAttributeString("StationNumber", stationNumber.ToString());
                writer.WriteAttributeString("ModuleType", address.ModuleType);
                writer.WriteAttributeString("NodeNumber", address.NodeNumber.ToString());
                writer.WriteAttributeString("UnitNumber", address.UnitNumber.ToString());
                writer.WriteAttributeString("SlotNumber", address.SlotNumber.ToString());
                writer.WriteAttributeString("Train", CIMAccessorRS.RsTrainNIO.ToString());
                writer.WriteAttributeString("AcquisitionMode", mode.ToString());
                writer.WriteEndElement();
            }
        }

        private static void WriteNIUList(int domainNumber, int stationNumber, List<NIUAddressRS> addresses, AcquisitionMode mode, IXmlWriterWithEncoding writer, int train)
        {
            foreach (var address in addresses)
            {
                // ステーション情報の場合同一IOModuleのVI電流は取れても1つなので、FIO, NIO, NIUに添え字は不要(ステーション情報はFLSの情報を付加する流れになる)
                writer.WriteStartElement("NIU");
                // The NIU name uses node and position only: node 1 and position P give
                // NIU-1-P-RevInf.
                writer.WriteAttributeString("Name", string.Format("NIU-{0}-{1}-RevInf", address.NodeNumber, address.Position));
                writer.WriteAttributeString("DomainNumber", domainNumber.ToString());
                writer.WriteAttributeString("StationNumber", stationNumber.ToString());
                writer.WriteAttributeString("ModuleType", address.ModuleType);
                writer.WriteAttributeString("NodeNumber", address.NodeNumber.ToString());
                // The unit number is fixed at 0 for NIU entries.
                writer.WriteAttributeString("UnitNumber", 0.ToString());
                writer.WriteAttributeString("Position", address.Position);
                writer.WriteAttributeString("Train", train.ToString());
                writer.WriteAttributeString("AcquisitionMode", mode.ToString());
                writer.WriteEndElement();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// CIMAccessorRSコンストラクタ
        /// </summary>
        /// <param name="factory">CIMAccessorServiceAccessor Factory</param>
        public CIMAccessorRS(
            string adServerIPAddress,
            ProjectId projectId,
            IAccessorFactory<ICIMAccessorServiceAccessorRS> factory = null)
        {
            if (adServerIPAddress == null)
            {
                throw new ArgumentNullException("adServerIPAddress");
            }
            if (projectId == null)
            {
                throw new ArgumentNullException("projectId");
            }

            this.adServerIPAddress = adServerIPAddress;
            this.projectId = projectId;

            // Without an injected factory, service accessors come from
            // CIMAccessorServiceAccessorFactoryRS.
            if (factory == null)
            {
                factory = new CIMAccessorServiceAccessorFactoryRS();
            }
            this.factory = factory;

            this.logger = LoggerManager.Instance.GetLoggerByObject(this);
        }
        #endregion

        #region ICIMAccessorRS メンバ
        /// <summary>
        /// ステーション情報取得を行います
        /// </summary>
        /// <param name="domainNumber">ドメイン番号</param>
        /// <param name="stationNumber">ステーション番号</param>
        /// <param name="modules">リビジョン情報取得対象のモジュール群</param>
        /// <param name="proxyIpAddress">プロキシIPアドレス</param>
        /// <param name="attachments">添付情報</param>
        /// <param name="mode">データ取得モード</param>
        /// <returns>ステーション情報(Xml形式)</returns>
        public string GetSCSInfo(
            int domainNumber,
            int stationNumber,
            RSModuleAddress modules,
            string proxyIpAddress,
            out IDictionary<string, string> attachments,
            AcquisitionMode mode = AcquisitionMode.Normal)
        {
            // The argument checks run inside the method logger, so a null argument escapes as
            // ArgumentNullException instead of being turned into error XML.
            using (MethodLogger logMethodAccess =
                   new MethodLogger(logger, proxyIpAddress, MethodBase.GetCurrentMethod().Name))
            {
                if (modules == null)
                {
                    throw new ArgumentNullException("modules");
                }
                if (proxyIpAddress == null)
                {
                    throw new ArgumentNullException("proxyIpAddress");
                }

                string ret = string.Empty;
                // Preset to an empty dictionary, so callers get a non-null value when the call
                // fails or no accessor is available.
                attachments = new Dictionary<string, string>();
                ICIMAccessorServiceAccessorRS accessor = this.factory.GetAccessor();
                // A null accessor skips the call and falls through to the error XML.
                if (accessor != null)
                {
                    try
                    {
                        // The request XML is built inside the try, so an exception while writing
                        // it is also logged and turned into error XML.
                        var retVal =
                            accessor.GetSCSInfo(
                                new Accessor.RS.Args.GetSCSInfoArgs(
                                    this.adServerIPAddress,
                                    this.projectId,
                                    this.CreateArgumentXml(
                                        domainNumber,
                                        stationNumber,
                                        modules,
                                        mode),
                                    proxyIpAddress));

                        ret = retVal.XML;
                        // The reply's attachments replace the empty dictionary only when the call
                        // succeeds.
                        attachments = retVal.Attachments;
                    }
                    catch (CIMException ex)
                    {
                        // The CIMException already carries the error code from
                        // CallAccessorMethodCore. Here only its message is recorded, and execution
                        // continues to the error XML.
                        logMethodAccess.Result = ex.Message;
                        logger.Error("GetScsInfo is failed.", ex);
                    }
                    catch (Exception ex)
                    {
                        logMethodAccess.Result = ex.Message;
                        logger.Error("GetScsInfo is failed with unexpexted Exception.", ex);
                    }
                }

                // A failed call and a reply with null or empty XML both produce StationInfo error
                // XML with Abnormal. In the second case, attachments still hold the reply's
                // dictionary.
                if (string.IsNullOrEmpty(ret))
                {
                    ret = this.CreateErrorXml("StationInfo", AgentResult.Abnormal);
                }

                return ret;
            }
        }
        #endregion
    }
}
