/*
 * Checks that ScsInfoXml turns raw SCSInfo XML, looked up by station name, into StationInfo XML.
 * The fixed input has three database timestamps but no integration one. It also has two CPUs with
 * two MAC entries each, and one IORevInf entry each of type FIO, NIO and NIU. The test asserts how
 * each part maps to output elements, and that the overall status is NG.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.Result;
using Xunit;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Tests
{
    public class ScsInfoXmlTests
    {
        /// <summary>
        /// The input has POUDB, VariableDB and SystemDB but no integration timestamp element, which
        /// the NG assertions below depend on.
        /// </summary>
        private const string Data =
            "<SCSInfo Revision=\"R2.10\">" +
            "<POUDB>2026-01-01T00:00:00</POUDB><VariableDB>2026-01-02T00:00:00</VariableDB>" +
            "<SystemDB>2026-01-03T00:00:00</SystemDB>" +
            "<CPU Status=\"OK\"><Type>CPU-T1</Type><Position>L</Position>" +
            "<MACAddress1>00-00-5E-00-53-01</MACAddress1><MACAddress2>00-00-5E-00-53-02</MACAddress2></CPU>" +
            "<CPU Status=\"OK\"><Type>CPU-T1</Type><Position>R</Position>" +
            "<MACAddress1>00-00-5E-00-53-03</MACAddress1><MACAddress2>00-00-5E-00-53-04</MACAddress2></CPU>" +
            "<IORevInf Type=\"FIO\" Status=\"OK\"><NodeNumber>1</NodeNumber><SlotNumber>2</SlotNumber><ModuleType>AX1</ModuleType></IORevInf>" +
            "<IORevInf Type=\"NIO\" Status=\"OK\"><NodeNumber>2</NodeNumber><UnitNumber>3</UnitNumber><SlotNumber>4</SlotNumber><ModuleType>BX2</ModuleType></IORevInf>" +
            "<IORevInf Type=\"NIU\" Status=\"OK\"><NodeNumber>2</NodeNumber><SlotNumber>R1</SlotNumber><ModuleType>NU3</ModuleType></IORevInf>" +
            "</SCSInfo>";

        [Fact]
        public void GetXmlWritesStationInfoAndMarksMissingTimestampNG()
        {
            // The dictionary key is the station name that is later passed to GetXml.
            var data = new Dictionary<string, string> { { "SCS0101", Data } };

            XElement root = XElement.Parse(new ScsInfoXml(data, "127.0.0.1", AgentResult.OK).GetXml("SCS0101"));

            // NG is expected even though AgentResult.OK is passed, matching the Integration
            // timestamp marked NG below.
            Assert.Equal("NG", (string)root.Attribute("Status"));
            Assert.Equal("R2.10", (string)root.Attribute("Revision"));
            Assert.Equal(
                new[] { "POU:OK", "Variable:OK", "System:OK", "Integration:NG" },
                root.Elements("GenerationTimestamp").Select(e => e.Attribute("Type").Value + ":" + e.Attribute("Status").Value));
            // Networks are numbered 0 to 3 across both CPUs, two per CPU in input order, so the
            // last one holds the second MAC of the R-position CPU.
            Assert.Equal(new[] { "0", "1", "2", "3" }, root.Elements("Network").Select(e => e.Attribute("id").Value));
            Assert.Equal("00-00-5E-00-53-04", root.Elements("Network").Last().Element("MACAddress").Value);

            XElement components = root.Element("Children").Element("StationComponents");
            Assert.Equal(2, components.Elements("ProcessorModule").Count());
            // The NIU's SlotNumber R1 is expected as Position R, and its ModuleType becomes
            // ProductName.
            XElement niu = components.Elements("NIU").Single();
            Assert.Equal("R", niu.Element("Position").Value);
            Assert.Equal("NU3", niu.Element("ProductName").Value);
            // FIO and NIO entries both become IOModule elements in input order, with ModuleType as
            // ProductName.
            Assert.Equal(new[] { "AX1", "BX2" }, components.Elements("IOModule").Select(e => e.Element("ProductName").Value));
        }
    }
}
