// Stand-in for the CIMAccessorServiceRS service. The real service collects revision data from
// stations on other machines; this one answers from one XML file a station in a data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.RS.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.Result;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Stubs
{
    /// <summary>
    /// Answers GetSCSInfo from the files SCSddss.xml (revision data) and SCSddss.autocfg.ini of
    /// domain dd, station ss.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class CIMAccessorServiceRS : ICIMAccessorServiceRS
    {
        private string dataFolder;

        public CIMAccessorServiceRS(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        /// <summary>
        /// Hosts the service at the address and with the binding that the client configuration
        /// gives.
        /// </summary>
        public static ServiceHost Open(string dataFolder)
        {
            int port;
            NetTcpBinding binding;
            new CIMAgentConfiguration4Client().GetCIMAccessorBinding(out port, out binding);

            ServiceHost host = new ServiceHost(new CIMAccessorServiceRS(dataFolder));
            // Mono listens on every interface for "localhost", so the listen address names the
            // loopback one.
            host.AddServiceEndpoint(
                typeof(ICIMAccessorServiceRS),
                binding,
                string.Format("net.tcp://localhost:{0}/Welbetor/CIMAccessorServiceRS", port),
                new Uri(string.Format("net.tcp://127.0.0.1:{0}/Welbetor/CIMAccessorServiceRS", port)));
            host.Open();
            return host;
        }

        public GetSCSInfoRetVal GetSCSInfo(GetSCSInfoArgs args)
        {
            XmlDocument request = new XmlDocument();
            request.LoadXml(args.GetAddressXmlString());
            string station = string.Format(
                "SCS{0:00}{1:00}",
                int.Parse(request.SelectSingleNode("/RevInfArguments/Domain").InnerText),
                int.Parse(request.SelectSingleNode("/RevInfArguments/Station").InnerText));
            string ipAddress = args.ProxyAddress.Address;
            Dictionary<string, string> data = new Dictionary<string, string>();
            AttachmentsDictionary attachments = new AttachmentsDictionary();

            string dataFile = Path.Combine(this.dataFolder, station + ".xml");
            if (!File.Exists(dataFile))
            {
                return new GetSCSInfoRetVal(new ScsInfoXml(data, ipAddress, AgentResult.Abnormal).GetXml(station), attachments);
            }

            XmlDocument revisions = new XmlDocument();
            revisions.Load(dataFile);
            foreach (XmlElement entry in revisions.SelectNodes("//IORevInf").Cast<XmlElement>().ToList())
            {
                string path = CIMAccessorServiceRS.RequestPath(entry);
                if (path == null || request.SelectSingleNode(path) == null)
                {
                    entry.ParentNode.RemoveChild(entry);
                }
            }
            data[station] = revisions.OuterXml;

            string autocfg = Path.Combine(this.dataFolder, station + ".autocfg.ini");
            if (File.Exists(autocfg))
            {
                attachments["autocfg.ini"] = File.ReadAllText(autocfg);
            }
            return new GetSCSInfoRetVal(new ScsInfoXml(data, ipAddress, AgentResult.OK).GetXml(station), attachments);
        }

        /// <summary>
        /// The request's module entry for this revision entry: FIO by node and slot, NIO by node,
        /// unit and slot, NIU by node and position (the first letter of its slot).
        /// </summary>
        private static string RequestPath(XmlElement entry)
        {
            string node = entry.SelectSingleNode("NodeNumber").InnerText;
            string slot = entry.SelectSingleNode("SlotNumber").InnerText;
            switch (entry.GetAttribute("Type"))
            {
                case "FIO":
                    return string.Format("//Modules/FIO[@NodeNumber='{0}' and @SlotNumber='{1}']", node, slot);
                case "NIO":
                    return string.Format(
                        "//Modules/NIO[@NodeNumber='{0}' and @UnitNumber='{1}' and @SlotNumber='{2}']",
                        node, entry.SelectSingleNode("UnitNumber").InnerText, slot);
                case "NIU":
                    return string.Format("//Modules/NIU[@NodeNumber='{0}' and @Position='{1}']", node, slot.Substring(0, 1));
                default:
                    return null;
            }
        }
    }
}
