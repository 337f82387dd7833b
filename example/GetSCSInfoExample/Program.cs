/*
 * Parses the command line into a domain, a station, a proxy address and optional module addresses,
 * sends them through an accessor made by a factory for localhost, and prints the returned XML
 * followed by the name and length of each attachment. Module arguments are parsed into an
 * RSModuleAddress first, then the argument count is checked, then the request is made. Any
 * FormatException, whether from a malformed module, too few arguments or a non-numeric number,
 * prints its message and the usage and returns 2; success returns 0.
 */
using System;
using System.Collections.Generic;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.RS.DataModel;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Example
{
    /// <summary>
    /// Asks the local CIMAccessorServiceRS for a station's information and prints the answer.
    /// </summary>
    public static class Program
    {
        private const string Usage =
            "usage: GetSCSInfoExample <domain> <station> <proxyIp> [module ...]\n" +
            "  module: FIO:<type>:<node>:<slot> | NIO:<type>:<node>:<unit>:<slot> | NIU:<type>:<node>:<L|R>";

        public static int Main(string[] args)
        {
            RSModuleAddress modules = new RSModuleAddress();
            try
            {
                // Arguments from the fourth on are modules; for example "NIO:X:1:2:3" splits into
                // five parts and becomes an NIOAddress of type X with node 1, unit 2 and slot 3.
                for (int i = 3; i < args.Length; i++)
                {
                    string[] parts = args[i].Split(':');
                    if (parts[0] == "FIO" && parts.Length == 4)
                    {
                        modules.FIOList.Add(new FIOAddress(parts[1], int.Parse(parts[2]), int.Parse(parts[3])));
                    }
                    else if (parts[0] == "NIO" && parts.Length == 5)
                    {
                        modules.NIOList.Add(new NIOAddress(parts[1], int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4])));
                    }
                    else if (parts[0] == "NIU" && parts.Length == 4)
                    {
                        modules.NIUList.Add(new NIUAddressRS(parts[1], int.Parse(parts[2]), parts[3]));
                    }
                    else
                    {
                        // A wrong prefix or a wrong part count ends here, for example "FIO:X:1"
                        // with only three parts.
                        throw new FormatException(args[i]);
                    }
                }
                // With fewer than three arguments the loop above does not run, so this check still
                // catches the short command line.
                if (args.Length < 3)
                {
                    throw new FormatException("too few arguments");
                }

                IDictionary<string, string> attachments;
                // Arguments go in the usage order: domain and station as numbers, then the parsed
                // modules, then the proxy address as text.
                string xml = new CIMAccessorFactoryRS("localhost", new ProjectId("GetSCSInfoExample"))
                    .GetAccessor()
                    .GetSCSInfo(int.Parse(args[0]), int.Parse(args[1]), modules, args[2], out attachments);

                Console.WriteLine(xml);
                foreach (KeyValuePair<string, string> attachment in attachments)
                {
                    // Only the length of each attachment's text is shown, not its content.
                    Console.WriteLine("attachment {0}: {1} characters", attachment.Key, attachment.Value.Length);
                }
                return 0;
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Program.Usage);
                return 2;
            }
        }
    }
}
