// Stand-in for the app's backend (not in the repository): starts BackendServer from the command line.
// Usage: dotnet run --project stubs/Server -- <port> [dataFile] [host]   (host defaults to 127.0.0.1)
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string dataFile = args.Length > 1 && args[1] != "" ? args[1] : null;
            string host = args.Length > 2 ? args[2] : null;
            using var server = BackendServer.Start(port, dataFile, host);
            Console.WriteLine($"Server in ascolto su {server.BaseUrl}/api.php (dati del {server.Data.Today:yyyy-MM-dd})");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
