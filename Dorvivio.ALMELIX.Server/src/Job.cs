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
    /// Returns the path of the file to upload for the part key, or null or "" for none.
    /// </summary>
    public delegate string FileUploadHandler(string key);

    /// <summary>
    /// Returns the path to which the downloaded part key is written, or null to drop it.
    /// </summary>
    public delegate string FileDownloadHandler(string key);

    public delegate void ProgressMessageHandler(string text);

    /// <summary>
    /// One job for a CCM Core server: it names the job and the service to run, carries the
    /// service's positional arguments and the Contract Manager parameters, and is run by Submit.
    /// While the job runs, the server's requests are handed to the events.
    /// </summary>
    /// <remarks>
    /// Wire format (TCP): every value is a length-prefixed UTF-8 string (BinaryWriter), counts are
    /// Int32 and file lengths Int64. The client sends job id, service, the arguments (each as a
    /// null flag and a string) and the CM parameters (key, value). The server then sends tagged
    /// messages until "Done" (with the validation id) or "Error" (with the message):
    /// "Exchange" key value (answered with a string), "Progress" text, "Upload" key (answered with
    /// a length, -1 for no file, and the bytes) and "Download" key length bytes.
    /// </remarks>
    public class Job
    {
        private readonly string myHost;
        private readonly int myPort;
        private readonly string myJobId;
        private readonly string myService;
        private readonly string[] myArguments;
        private readonly List<KeyValuePair<string, string>> myCMParameters = new List<KeyValuePair<string, string>>();

        public event ExchangeDataHandler ExchangeData;
        public event FileUploadHandler FileUpload;
        public event FileDownloadHandler FileDownload;
        public event ProgressMessageHandler ProgressMessage;

        public Job(string host, string port, string jobId, string service, params string[] arguments)
        {
            myHost = host;
            myPort = Int32.Parse(port);
            myJobId = jobId;
            myService = service;
            myArguments = arguments ?? new string[0];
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
                writer.Write(myArguments.Length);
                foreach (string argument in myArguments)
                {
                    writer.Write(argument != null);
                    writer.Write(argument ?? String.Empty);
                }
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
                        case "Progress":
                            {
                                string text = reader.ReadString();
                                if (ProgressMessage != null) ProgressMessage(text);
                                break;
                            }
                        case "Upload":
                            {
                                string key = reader.ReadString();
                                string file = FileUpload == null ? null : FileUpload(key);
                                if (String.IsNullOrEmpty(file))
                                {
                                    writer.Write(-1L);
                                }
                                else
                                {
                                    byte[] data = File.ReadAllBytes(file);
                                    writer.Write((long)data.Length);
                                    writer.Write(data);
                                }
                                writer.Flush();
                                break;
                            }
                        case "Download":
                            {
                                string key = reader.ReadString();
                                byte[] data = reader.ReadBytes((int)reader.ReadInt64());
                                string file = FileDownload == null ? null : FileDownload(key);
                                if (file != null) File.WriteAllBytes(file, data);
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
