/*
 * Builds a StationInfo XML document from agent-collected SCS data, reading source nodes by XPath
 * through the base class's SelectNodes and writing elements through its writer helpers. GetXml
 * opens the writer, writes the root attributes, four generation timestamps and one Network element
 * per CPU MAC address, then a Children element holding StationComponents and license information.
 * The three private writers fill StationComponents in a fixed order: processor modules, NIU bus
 * modules, then other IO modules. They are only called between CreateXmlWriter and CloseXmlWriter
 * inside GetXml, so they always write into the open document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Common;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAgent.Utility;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.Result
{
    /// <summary>
    /// SCS情報からStationInfo XMLを作成する。
    /// </summary>
    public class ScsInfoXml : ResultXml
    {
        /// <summary>
        /// Element names for the generated XML; other element and attribute names below are passed
        /// as string literals.
        /// </summary>
        public const string Element_IOModule = "IOModule";
        public const string Element_NIU = "NIU";
        public const string Element_NodeNumber = "NodeNumber";
        public const string Element_ProcessorModule = "ProcessorModule";
        public const string Element_SlotNumber = "SlotNumber";
        public const string Element_StationComponents = "StationComponents";
        public const string Element_StationInfo = "StationInfo";
        public const string Element_Style = "Style";
        public const string Element_Train = "Train";
        public const string Element_UnitNumber = "UnitNumber";

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="data">CIM情報を格納しているデータ構造。</param>
        /// <param name="ipAddress">IPアドレス。</param>
        /// <param name="status">AGENTの情報取得結果。</param>
        public ScsInfoXml(IDictionary<string, string> data, string ipAddress, AgentResult status) : base(data, ipAddress, status)
        {
        }

        /// <summary>
        /// データ構造より、StationInfoライブラリを作成します。
        /// </summary>
        /// <param name="key">取得対象を示すキー。</param>
        /// <returns>エンコーディングがUTF-16またはUTF-8のStationInfoライブラリ。</returns>
        public override string GetXml(string key)
        {
            // Any exception while building, including one from the base helpers, is logged and
            // becomes an empty string instead of reaching the caller.
            try
            {
                // If the writer cannot be created, nothing is written and execution falls through
                // to return an empty string.
                if (CreateXmlWriter())
                {
                    string result;

                    // Everything written until this using block ends is nested inside the
                    // StationInfo root element.
                    using (WriteStartElement(Element_StationInfo))
                    {
                        // write root element attributtes.
                        WriteRootAttribute(key);
                        WriteAttributeRevision(key);

                        // write Time Stamp.
                        WriteElementStringWithStatus("GenerationTimestamp", key, "//POUDB/text()", "Type", "POU");
                        WriteElementStringWithStatus("GenerationTimestamp", key, "//VariableDB/text()", "Type", "Variable");
                        WriteElementStringWithStatus("GenerationTimestamp", key, "//SystemDB/text()", "Type", "System");
                        WriteElementStringWithStatus("GenerationTimestamp", key, "//IntegrationDB/text()", "Type", "Integration");

                        // write Network section.
                        var cpu = SelectNodes(key, "//CPU");
                        // A null node list skips the whole Network section without error.
                        if (cpu != null)
                        {
                            // index is shared across all CPUs and rises only when a MAC address is
                            // written, so Network ids have no gaps: two CPUs, the first with both
                            // ports and the second with only MACAddress2, give ids 0, 1 and 2.
                            int index = 0;
                            foreach (XmlNode node in cpu)
                            {
                                // Each port gets its own Network element only when the CPU node
                                // has text for that MAC address.
                                if (node.SelectSingleNode("MACAddress1/text()") != null)
                                {
                                    using (WriteStartElement("Network"))
                                    {
                                        WriteAttributeString("id", (index++).ToString());
                                        WriteAttributeString("Type", "ControlBus");
                                        using (WriteStartElement("MACAddress"))
                                        {
                                            // Position is copied from the CPU node, and Port is
                                            // fixed at 1 here and at 2 for MACAddress2.
                                            WriteAttributeString("Position", node, "Position/text()");
                                            WriteAttributeString("Port", "1");
                                            WriteString(node, "MACAddress1/text()");
                                        }
                                    }
                                }
                                if (node.SelectSingleNode("MACAddress2/text()") != null)
                                {
                                    using (WriteStartElement("Network"))
                                    {
                                        WriteAttributeString("id", (index++).ToString());
                                        WriteAttributeString("Type", "ControlBus");
                                        using (WriteStartElement("MACAddress"))
                                        {
                                            WriteAttributeString("Position", node, "Position/text()");
                                            WriteAttributeString("Port", "2");
                                            WriteString(node, "MACAddress2/text()");
                                        }
                                    }
                                }
                            }
                        }
                        // License information sits inside Children beside StationComponents, not
                        // inside StationComponents.
                        using (WriteStartElement("Children"))
                        {
                            // Each of the three writers numbers its own ids from 0.
                            using (WriteStartElement(Element_StationComponents))
                            {
                                // CPUs
                                WriteCPUInformation(key);
                                // bus modules
                                WriteBusModuleInformation(key);
                                // IO modules
                                WriteIOModuleInformation(key);
                            }

                            // License information
                            WriteLicenseInformation();
                        }
                    }

                    // UpdateRootStatus receives the completed text by ref and may replace it
                    // before it is returned.
                    result = CloseXmlWriter();
                    UpdateRootStatus(ref result);
                    return result;
                }
            }
            catch (Exception e)
            {
                logger.Error("StationInfoXML cannot be created.", e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes one IOModule element per IORevInf node whose Type is not NIU. In XPath 1.0, !=
        /// against a missing attribute is false, so an IORevInf without Type appears in neither
        /// this list nor the NIU list.
        /// </summary>
        private void WriteIOModuleInformation(string key)
        {
            var nodes = SelectNodes(key, "//IORevInf[@Type!='NIU']");
            if (nodes != null)
            {
                int index = 0;
                foreach (XmlNode node in nodes)
                {
                    using (WriteStartElement(Element_IOModule))
                    {
                        // These ids restart at 0, independent of the NIU and processor numbering.
                        WriteAttributeString("id", (index++).ToString());
                        WriteAttributeString("Status", node, "@Status");
                        WriteElementString(Element_Train, node, "Train/text()");
                        WriteElementString(Element_NodeNumber, node, "NodeNumber/text()");
                        WriteElementString(Element_UnitNumber, node, "UnitNumber/text()");
                        WriteElementString(Element_SlotNumber, node, "SlotNumber/text()");
                        // Source and output names differ: ModuleType becomes ProductName,
                        // ModuleAndFirmRevision becomes Version and FPGARevision becomes
                        // FirmwareVersion.
                        WriteElementString("ProductName", node, "ModuleType/text()");
                        WriteElementString("Version", node, "ModuleAndFirmRevision/text()");
                        WriteElementString("SerialNumber", node, "SerialNumber/text()");
                        WriteElementString("FirmwareVersion", node, "FPGARevision/text()");
                    }
                }
            }
        }

        /// <summary>
        /// Writes one NIU element per IORevInf whose Type attribute equals NIU, in document order,
        /// with ids counted from 0.
        /// </summary>
        private void WriteBusModuleInformation(string key)
        {
            var nodes = SelectNodes(key, "//IORevInf[@Type='NIU']");
            if (nodes != null)
            {
                int index = 0;
                foreach (XmlNode node in nodes)
                {
                    using (WriteStartElement(Element_NIU))
                    {
                        WriteAttributeString("id", (index++).ToString());
                        WriteAttributeString("Status", node, "@Status");
                        WriteElementString(Element_Train, node, "Train/text()");
                        WriteElementString(Element_NodeNumber, node, "NodeNumber/text()");
                        // NIU output has no UnitNumber or SlotNumber element; the slot text
                        // becomes Position, keeping only its first character, so a value such as
                        // "L3" becomes "L". Position is omitted when the node has no SlotNumber
                        // text.
                        var slotNumber = node.SelectSingleNode("SlotNumber/text()");
                        if (slotNumber != null)
                        {
                            // "L" or "R"
                            WriteElementString("Position", slotNumber.Value.Substring(0, 1));
                        }
                        WriteElementString("ProductName", node, "ModuleType/text()");
                        WriteElementString("Version", node, "ModuleAndFirmRevision/text()");
                        WriteElementString("SerialNumber", node, "SerialNumber/text()");
                        WriteElementString("FirmwareVersion", node, "FPGARevision/text()");
                    }
                }
            }

        }

        /// <summary>
        /// Writes one ProcessorModule per CPU node, the same node set GetXml used for the Network
        /// section. Processor ids and Network ids count separately: a CPU with two ports gets
        /// processor id 0 and Network ids 0 and 1.
        /// </summary>
        private void WriteCPUInformation(string key)
        {
            var nodes = SelectNodes(key, "//CPU");
            if (nodes != null)
            {
                int index = 0;
                foreach (XmlNode node in nodes)
                {
                    using (WriteStartElement(Element_ProcessorModule))
                    {
                        WriteAttributeString("id", (index++).ToString());
                        WriteAttributeString("Status", node, "@Status");
                        // ProductName comes from the CPU's Type, Version from HardwareRevision and
                        // FirmwareVersion from OtherRevision.
                        WriteElementString("ProductName", node, "Type/text()");
                        WriteElementString(Element_Style, node, "Style/text()");
                        WriteElementString("Version", node, "HardwareRevision/text()");
                        WriteElementString("Position", node, "Position/text()");
                        WriteElementString("SerialNumber", node, "SerialNumber/text()");
                        WriteElementString("FirmwareVersion", node, "OtherRevision/text()");
                    }
                }
            }
        }
    }
}
