// Stand-in for the CCM Core server (not the real server), on 127.0.0.1 only. It serves the
// instances of a definitions file, one line each, "<port> <validation id> <interfaces>", where
// <interfaces> lists the instance's scripts as "script:param:param,script,...". A job for the
// service QueryInstanceInterfaces (as /RegisterInstance of ManageCM submits it) gets the list
// through the "Interfaces" data exchange and then the instance's validation id; any other service
// is answered with an error, unless it is one of the document services of CcmServices.cs (given a
// templates folder). The wire format is the one Dorvivio.ALMELIX.Server.Job speaks.
//   mono CcmCoreServer.exe <definitions file> [<templates folder> [<delivery folder>]]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CcmCoreServer
{
    public static class CcmCoreServer
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 3)
            {
                Console.Error.WriteLine("Usage: CcmCoreServer <definitions file> [<templates folder> [<delivery folder>]]");
                return 2;
            }
            if (args.Length > 1)
            {
                CcmServices.TemplatesFolder = Path.GetFullPath(args[1]);
                CcmServices.DeliveryFolder = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(args[1], "delivered"));
            }
            var threads = new List<Thread>();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] fields = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0 || fields[0].StartsWith("#"))
                    continue;
                var listener = new TcpListener(IPAddress.Loopback, int.Parse(fields[0]));
                listener.Start();
                string validationId = fields[1], interfaces = fields.Length > 2 ? fields[2] : "";
                var thread = new Thread(() => Serve(listener, validationId, interfaces)) { IsBackground = true };
                thread.Start();
                threads.Add(thread);
                Console.WriteLine("CCM Core instance on 127.0.0.1:{0}, validation id {1}", fields[0], validationId);
            }
            Console.WriteLine("Ready");
            foreach (var thread in threads)
                thread.Join();
            return 0;
        }

        private static void Serve(TcpListener listener, string validationId, string interfaces)
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                using (var reader = new BinaryReader(stream, Encoding.UTF8))
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    try
                    {
                        string job = reader.ReadString();
                        string service = reader.ReadString();
                        var arguments = new List<string>();
                        for (int n = reader.ReadInt32(); n > 0; n--)
                        {
                            bool present = reader.ReadBoolean();
                            string argument = reader.ReadString();
                            arguments.Add(present ? argument : null);
                        }
                        for (int n = reader.ReadInt32(); n > 0; n--)
                        {
                            Console.WriteLine("Job {0}: {1}={2}", job, reader.ReadString(), reader.ReadString());
                        }
                        Console.WriteLine("Job {0}: service {1} on port {2}", job, service, ((IPEndPoint)listener.LocalEndpoint).Port);
                        if (service == "QueryInstanceInterfaces")
                        {
                            writer.Write("Exchange");
                            writer.Write("Interfaces");
                            writer.Write(interfaces);
                            writer.Flush();
                            reader.ReadString();
                            writer.Write("Done");
                            writer.Write(validationId);
                        }
                        else if (CcmServices.TemplatesFolder != null && CcmServices.Handles(service))
                        {
                            CcmServices.Run(job, service, arguments, reader, writer);
                        }
                        else
                        {
                            writer.Write("Error");
                            writer.Write(string.Format("Service '{0}' is not available on this CCM Core.", service));
                        }
                        writer.Flush();
                    }
                    catch (IOException e)
                    {
                        Console.Error.WriteLine("Connection failed: {0}", e.Message);
                    }
                }
            }
        }
    }
}
