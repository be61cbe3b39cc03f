/*
 * Loads a stored stack row together with its envelopes and their communications from the database.
 * It then serves three later steps: finding the stack's single print file on disk, rendering the
 * whole tree as CCM XML, and writing per-request distribution and page counts back to the
 * database. Create is the only way to get an instance; it fills Id and metadata from the stack
 * row, then the envelopes, and takes Printer and Channel from the first communication.
 * FindPrintFile must run before PrintFile or Format are read, and UpdateRequestCounts must run
 * before FinishedRequests is read.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using Newtonsoft.Json;

namespace IxleRen.CCM
{
    public class AccountedStack
    {
        public long Id { get; private set; }
        public string ChannelName { get; private set; }
        public string PrinterName { get; private set; }
        public System.Collections.Generic.IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }
        public System.Collections.Generic.IReadOnlyList<AccountedEnvelope> Envelopes { get; private set; }
        public System.Collections.Generic.IReadOnlyList<DbRequest> FinishedRequests { get; private set; }
        public string PrintFile { get; private set; }
        public string Format { get; private set; }

        /// <summary>
        /// Protected so that instances come from Create, which fills in envelopes, printer and
        /// channel.
        /// </summary>
        protected AccountedStack() { }


        /// <summary>
        /// Row mapper handed to SelectStackForInformation. It sets only Id and the metadata
        /// dictionary deserialized from the JSON column; the envelope-derived properties are left
        /// to ReadEnvelopesAndCommunications.
        /// </summary>
        private static AccountedStack InternalCreate(IDataRecord stackRecord)
        {
            var result = new AccountedStack
            {
                Id = DbBom.GetMandatoryValueFromReader(stackRecord, "ODS_ID", stackRecord.GetInt64),
            };

            {
                var organisationalMetadata = DbBom.GetMandatoryValueFromReader(stackRecord, "ODS_ORGANISATIONAL_METADATA", stackRecord.GetString);
                result.OrganisationalMetadata = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(organisationalMetadata, DbBom.JsonSerializerSettings);
            }

            return result;
        }

        /// <summary>
        /// Create a fully populated nested structure of accounted stack, accounted enevelopes and accounted communication
        /// objects by reading it from the database given the stack ID.
        /// </summary>
        public static AccountedStack Create(long stackId, DBAccess database, Func<string, string> resolveChannel)
        {
            var result = database.SelectStackForInformation<AccountedStack>(stackId, InternalCreate);
            result.ReadEnvelopesAndCommunications(database, resolveChannel);
            return result;
        }

        private void ReadEnvelopesAndCommunications(DBAccess database, Func<string, string> resolveChannel)
        {
            // One timestamp is captured and passed to the creation of every envelope of this
            // stack, so they all share the same execution time.
            var executionTime = DateTime.UtcNow;
            Envelopes = AccountedEnvelope.CreateForStack(Id, database, resolveChannel, executionTime);
            // Printer and channel for the whole stack come from the first communication of the
            // first envelope. If that envelope has no communications, the stack is rejected even
            // when later envelopes do have some.
            var firstCommunication = FirstCommunication();
            if (firstCommunication == null)
            {
                throw new CcmException("Accounted stack {0} does not contain any communications.", Id);
            }

            PrinterName = firstCommunication.Printer;
            ChannelName = firstCommunication.Channel;
        }

        /// <summary>
        /// Returns null both for an empty envelope list and for an empty first envelope, so the
        /// caller raises one error for either case.
        /// </summary>
        private AccountedCommunication FirstCommunication()
        {
            if (Envelopes.Count == 0)
            {
                return null;
            }
            if (Envelopes[0].Communications.Count == 0)
            {
                return null;
            }
            
            return Envelopes[0].Communications[0];
        }

        public void FindPrintFile(string storageFolder)
        {
            // The storage path for this stack is built with "*" in place of the extension. It is
            // then split so that the directory is listed with only the file-name part used as a
            // wildcard pattern.
            var printFilePattern = Path.Combine(storageFolder, StorageLocation.PrintFile(Id, "*"));
            var directoryPath = Path.GetDirectoryName(printFilePattern);
            var fileNamePattern = Path.GetFileName(printFilePattern);

            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new CcmException("Error finding internal storage folder in which the stack files for stack with ID {0} are stored.", Id);
            }

            foreach (var filePath in Directory.GetFiles(directoryPath, fileNamePattern))
            {
                var ext = System.IO.Path.GetExtension(filePath);
                // XML files next to the print file are ignored. Exactly one file with any other
                // extension must remain: a second match throws inside the loop, and no match
                // throws after it.
                if (!".xml".Equals(ext, StringComparison.OrdinalIgnoreCase))
                {
                    if (PrintFile != null)
                    {
                        throw new CcmException("Multiple print files found in '{0}' for stack with ID {1}.", directoryPath, Id);
                    }
                    PrintFile = filePath;
                }
            }

            if (PrintFile == null)
            {
                throw new CcmException("No print file found in '{0}' for stack with ID {1}.", directoryPath, Id);
            }

            var fileExtension = Path.GetExtension(PrintFile);
            if (string.IsNullOrEmpty(fileExtension))
            {
                throw new CcmException("Unable to extract extension from file '{0}'.", PrintFile);
            }
            // Format is the extension without its leading dot; for example, "stack.pdf" gives
            // "pdf".
            Format = fileExtension.Substring(1);
        }

        public XElement ToXml()
        {
            // Needs ChannelName and PrinterName, which Create sets, because XAttribute rejects a
            // null value. Each metadata key becomes an element name in the data namespace, so keys
            // must be valid XML local names.
            var stackElement = new XElement(CcmNamespaces.Ccm + "Stack");
            stackElement.Add(new XAttribute("Channel", ChannelName));
            stackElement.Add(new XAttribute("Printer", PrinterName));
            stackElement.SetAttributeValue(XNamespace.Xmlns + "ccm", CcmNamespaces.Ccm);
            stackElement.SetAttributeValue(XNamespace.Xmlns + "ct", CcmNamespaces.Contact);
            stackElement.SetAttributeValue(XNamespace.Xmlns + "data", CcmNamespaces.Data);
            stackElement.Add(new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata",
                OrganisationalMetadata.Select(kvp => new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value))));
            stackElement.Add(Envelopes.Select(comm => comm.ToXml()));
            return stackElement;
        }

        /// <summary>
        /// Of all the previously referenced requests, certain may have finished. This method
        /// updates the counts of distributed communications, as well as the count for printed pages
        /// in the database and loads all requests that are now finished into memory.
        /// </summary>
        public void UpdateRequestCounts(DBAccess database)
        {
            // Works in two passes. First, every communication of every envelope is tallied per
            // request id into a communication count and a summed printed-page count; then each
            // request is updated once. Example: two communications of request 7 with 2 and 3 pages
            // and one of request 9 with 4 pages give request 7 a count of 2 and 5 pages, and
            // request 9 a count of 1 and 4 pages.
            var perRequestCommunicationCounts = new System.Collections.Generic.Dictionary<long, int>();
            var perRequestPrintedPages = new System.Collections.Generic.Dictionary<long, int>();
            foreach (var envelope in Envelopes)
            {
                foreach (var communication in envelope.Communications)
                {
                    int count;
                    perRequestCommunicationCounts[communication.RequestId] = perRequestCommunicationCounts.TryGetValue(communication.RequestId, out count) ? count + 1 : 1;

                    int printedPages;
                    perRequestPrintedPages[communication.RequestId] = perRequestPrintedPages.TryGetValue(communication.RequestId, out printedPages) ?
                                                    printedPages + communication.PrintedPageCount : communication.PrintedPageCount;
                }
            }

            var finishedRequests = new System.Collections.Generic.List<DbRequest>();
            foreach (var kvp in perRequestCommunicationCounts)
            {
                var requestId = kvp.Key;
                var communicationCount = kvp.Value;
                var printedPages = perRequestPrintedPages[requestId];

                bool finished;
                // When this call returns true, the request record is reloaded and kept.
                // FinishedRequests is replaced on each call, not appended to.
                if (database.UpdateRequestCounts(requestId, out finished,
                    "REQ_DISTRIBUTED_COMMS", communicationCount,
                    "REQ_PRINTED_PAGE_COUNT", printedPages))
                {
                    finishedRequests.Add(database.BomGetRecord<DbRequest>(requestId));
                }
            }

            FinishedRequests = finishedRequests;
        }
    }
}
