// Starts the workflow application server's stand-in: address (host:port), service name, providers.
using System;
using System.Linq;
using System.Threading;

namespace WorkflowServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (WorkflowService.Open(args[0], args[1], args.Skip(2).ToArray()))
            {
                Console.WriteLine("Serving net.tcp://{0}/{1}; press Enter to stop", args[0], args[1]);
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
