using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Dorvivio.ALMELIX.Server
{
    /// <summary>
    /// Answers a data request of the server; the returned string is sent back as the reply.
    /// </summary>
    public delegate string ExchangeDataHandler(string key, string value);

    /// <summary>
    /// One job for a CCM Core server: it names the job and the service to run, carries the
    /// Contract Manager parameters, and is run by Submit. While the job runs, the server's data
    /// requests are handed to ExchangeData.
    /// </summary>
    /// <remarks>
    /// Wire format (TCP): every value is a length-prefixed UTF-8 string (BinaryWriter), counts are
    /// Int32. The client sends job id, service and the CM parameters (key, value). The server then
    /// sends tagged messages until "Done" (with the validation id) or "Error" (with the message):
    /// "Exchange" key value, answered with a string.
    /// </remarks>
    public class Job
    {
        private readonly string myHost;
        private readonly int myPort;
        private readonly string myJobId;
        private readonly string myService;
        private readonly List<KeyValuePair<string, string>> myCMParameters = new List<KeyValuePair<string, string>>();

        public event ExchangeDataHandler ExchangeData;

        public Job(string host, string port, string jobId, string service)
        {
            myHost = host;
            myPort = Int32.Parse(port);
            myJobId = jobId;
            myService = service;
        }

        /// <summary>
        /// Validation ID that the server reported for the job; null until Submit succeeds.
        /// </summary>
        public string ValidationId { get; private set; }

        public void AddCMParameter(string key, string value)
        {
            myCMParameters.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// Runs the job and returns when the server reports it done. Connection errors and errors
        /// reported by the server throw.
        /// </summary>
        public void Submit()
        {
            using (var client = new TcpClient(myHost, myPort))
            using (var stream = client.GetStream())
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(myJobId);
                writer.Write(myService);
                writer.Write(myCMParameters.Count);
                foreach (var parameter in myCMParameters)
                {
                    writer.Write(parameter.Key);
                    writer.Write(parameter.Value ?? String.Empty);
                }
                writer.Flush();

                while (true)
                {
                    string tag = reader.ReadString();
                    switch (tag)
                    {
                        case "Exchange":
                            {
                                string key = reader.ReadString();
                                string value = reader.ReadString();
                                writer.Write((ExchangeData == null ? null : ExchangeData(key, value)) ?? String.Empty);
                                writer.Flush();
                                break;
                            }
                        case "Done":
                            ValidationId = reader.ReadString();
                            return;
                        case "Error":
                            throw new InvalidOperationException(String.Format("CCM Core job '{0}' ({1}) on {2}:{3} failed: {4}", myJobId, myService, myHost, myPort, reader.ReadString()));
                        default:
                            throw new InvalidDataException(String.Format("Unexpected message '{0}' from CCM Core on {1}:{2}.", tag, myHost, myPort));
                    }
                }
            }
        }
    }
}
