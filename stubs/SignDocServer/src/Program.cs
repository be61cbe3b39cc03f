// Starts the SignDoc stand-in: mono SignDocServer.exe <port> <apiKey>; it serves until killed.
using System;
using System.Threading;

namespace SignDocServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: SignDocServer <port> <apiKey>");
                return 2;
            }
            var server = new SignDocServer(int.Parse(args[0]), args[1]);
            server.Log = Console.Out;
            server.Start();
            Console.WriteLine("SignDocServer listening on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
