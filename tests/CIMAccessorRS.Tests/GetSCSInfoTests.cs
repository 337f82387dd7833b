/*
 * Tests GetSCSInfo end to end through an accessor that the factory builds for project P1 on
 * localhost. Each call sends a module address list and gets back an XML string, plus an
 * attachments dictionary through the out parameter. The success test opens the service host only
 * around the call and checks the XML afterwards. The error test opens no host here and checks
 * argument rejection and the empty-request result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Stubs;
using Xunit;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Tests
{
    /// <summary>
    /// The library against the stand-in service on the configured port; the tests of one class
    /// do not run in parallel.
    /// </summary>
    public class GetSCSInfoTests
    {
        /// <summary>
        /// Builds a new factory on each call, with host "localhost" and project P1.
        /// </summary>
        private static ICIMAccessorRS Accessor()
        {
            return new CIMAccessorFactoryRS("localhost", new ProjectId("P1")).GetAccessor();
        }

        [Fact]
        public void GetSCSInfoReturnsRequestedModulesAndAttachments()
        {
            // Four modules are requested, but only two IOModule elements are expected back, so the
            // FIO at slot 9 is expected to produce no entry.
            RSModuleAddress modules = new RSModuleAddress();
            modules.FIOList.Add(new FIOAddress("AIN16", 1, 2));
            modules.FIOList.Add(new FIOAddress("AIN16", 1, 9));
            modules.NIOList.Add(new NIOAddress("DIN16", 2, 3, 4));
            modules.NIUList.Add(new NIUAddressRS("NBU-8", 2, "R"));
            IDictionary<string, string> attachments;
            string xml;

            // The using block disposes the host right after the call, so the XML and attachments
            // are kept in locals and checked once the host is closed.
            using (ServiceHost host = CIMAccessorServiceRS.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
            {
                xml = GetSCSInfoTests.Accessor().GetSCSInfo(1, 1, modules, "127.0.0.1", out attachments);
            }

            // Element returns null for a missing level, so a wrong shape fails with a
            // NullReferenceException rather than an assertion message.
            XElement components = XElement.Parse(xml).Element("Children").Element("StationComponents");
            // Each IOModule is flattened to "product version serial", so order and content are
            // compared at once; for example, the first entry must read "AIN16 M2.01 F0102".
            Assert.Equal(
                new[] { "AIN16 M2.01 F0102", "DIN16 M3.00 N0234" },
                components.Elements("IOModule").Select(e => string.Join(" ", e.Element("ProductName").Value, e.Element("Version").Value, e.Element("SerialNumber").Value)));
            Assert.Equal("U0202", components.Elements("NIU").Single().Element("SerialNumber").Value);
            Assert.Contains("Name=SCS0101", attachments["autocfg.ini"]);
        }

        [Fact]
        public void GetSCSInfoErrors()
        {
            IDictionary<string, string> attachments;

            // A null module address is rejected with ArgumentNullException instead of being
            // returned as an error status.
            Assert.Throws<ArgumentNullException>(() => GetSCSInfoTests.Accessor().GetSCSInfo(1, 1, null, "127.0.0.1", out attachments));

            // An empty module list does not throw: the result is a bare StationInfo root with
            // Status Abnormal and no children, and the attachments are empty.
            XElement root = XElement.Parse(GetSCSInfoTests.Accessor().GetSCSInfo(1, 1, new RSModuleAddress(), "127.0.0.1", out attachments));
            Assert.Equal("StationInfo", root.Name.LocalName);
            Assert.Equal("Abnormal", (string)root.Attribute("Status"));
            Assert.False(root.HasElements);
            Assert.Empty(attachments);
        }
    }
}
