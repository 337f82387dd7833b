// Stand-in for the CIMAccessorServiceRS service: hosts it on localhost until the process is ended.
using System;
using System.ServiceModel;
using System.Threading;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: CIMAccessorServiceRS.exe <station data folder>");
                return 2;
            }
            ServiceHost host = CIMAccessorServiceRS.Open(args[0]);
            Console.WriteLine("Serving {0}", host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
