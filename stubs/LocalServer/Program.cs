// Stand-in for LocalServer.exe, the DVD and offline editions' local correction service, a separate program the
// add-in starts from its folder: it serves QuadalorServer on the address it is given (whose activation, a
// licence check, always refuses) until the process whose id it is given ends.
using System.Diagnostics;
using System.Threading;
using Stubs.Server;

namespace LocalServer
{
    public static class Program
    {
        /// <summary>args: the address to serve, e.g. http://localhost:7000/api/, and the id of the starting process.</summary>
        public static int Main(string[] args)
        {
            using (var server = new QuadalorServer(args[0]))
            {
                server.Start();
                // Mono's WaitForExit returns at once for a process it did not start, so poll.
                var parent = Process.GetProcessById(int.Parse(args[1]));
                while (!parent.HasExited)
                {
                    Thread.Sleep(1000);
                }
            }
            return 0;
        }
    }
}
