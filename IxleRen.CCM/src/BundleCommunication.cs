using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.RuntimeObjects;
using Newtonsoft.Json;
using CcmDbAccess = IxleRen.Common.Types.CcmDbAccess;

namespace IxleRen.CCM
{
    /// <summary>
    /// Corresponds to a communication that should be part of a bundle (the document pack my consist of one to many single documents).
    /// This is basically a snapshot of the PrintCommunications table and <see cref="DatabackboneWrapper"/> that is suitable for bundling.
    /// </summary>
    public class BundleCommunication
    {
        /// <summary>
        /// Document order comes from the database query; index 0 is the only place a disposable
        /// cover letter is recognised.
        /// </summary>
        private readonly List<BundleDocument> _documents = new List<BundleDocument>();
        /// <summary>
        /// Both totals are kept so bundles with and without a composed cover letter can read
        /// metrics without recounting.
        /// </summary>
        private readonly PrintMetrics _metricsIncludingDisposableCoverLetter = PrintMetrics.Zero();
        private readonly PrintMetrics _metricsExcludingDisposableCoverLetter = PrintMetrics.Zero();
        /// <summary>
        /// Built lazily by Xml; never reset, so later changes to the communication are not
        /// reflected.
        /// </summary>
        private XPathNavigator _xml;

        public long Id { get; private set; }

        /// <summary>
        /// The processing id written into the db.
        /// </summary>
        public string ProcessId { get; private set; }

        /// <summary>
        /// The id of the bundle that contains this communication.
        /// </summary>
        public long? EnvelopeId { get; set; }

        /// <summary>
        /// The label (<see cref="DatabackboneWrapper.CommunicationLabel"/>).
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// The recipient type (<see cref="DatabackboneWrapper.RecipientType"/>).
        /// </summary>
        public string RecipientType { get; private set; }

        /// <summary>
        /// The communication channel that is supposed to deliver the communications.
        /// </summary>
        public Channel Channel { get; private set; }

        /// <summary>
        /// The communication sender (<see cref="DatabackboneWrapper.Sender"/>).
        /// </summary>
        public Contact Sender { get; private set; }

        /// <summary>
        /// The communication recipient (<see cref="DatabackboneWrapper.Sender"/>).
        /// </summary>
        public Contact Recipient { get; private set; }

        /// <summary>
        /// The communication organisational metadata (<see cref="DatabackboneWrapper.OrgMetadata"/>).
        /// </summary>
        public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }

        /// <summary>
        /// The grouping values (one for each dimension)
        /// </summary>
        public IReadOnlyList<string> GroupingValues { get; private set; }

        /// <summary>
        /// The sorting values (one for each dimension)
        /// </summary>
        public IReadOnlyList<string> SortingValues { get; private set; }

        /// <summary>
        /// The slot of the first document if it is a disposable cover letter; otherwise null.
        /// </summary>
        public BundleDocument DisposableCoverLetter
        {
            get 
            {
                // A communication with no documents reports no disposable cover letter.
                if (_documents == null || _documents.Count <= 0 || !_documents[0].IsDisposableCoverLetter)
                {
                    return null;
                }
                return _documents[0];
            }
        }

        /// <summary>
        /// Creates an XML document that can be used as input for IxleRen Core Backend (specifically: Xml.Select()).
        /// </summary>
        /// <returns>The databackbone as XML document.</returns>
        private XElement ToXml()
        {
            XElement comm = new XElement(CcmNamespaces.Ccm + "PrintCommunication");
            comm.Add(new XAttribute("Label", Label));
            comm.Add(new XAttribute("RecipientType", RecipientType));
            comm.Add(new XAttribute("Channel", Channel.DefaultName));
            if (Sender != null)
            {
                comm.Add(new XElement(CcmNamespaces.Ccm + "Sender", Sender.ToXml()));
            }
            comm.Add(new XElement(CcmNamespaces.Ccm + "Recipient", Recipient.ToXml()));
            XElement orgMetdataXml = new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata");
            foreach (KeyValuePair<string, string> entry in OrganisationalMetadata)
            {
                orgMetdataXml.Add(new XElement(CcmNamespaces.Data + entry.Key, entry.Value));
            }
            comm.Add(orgMetdataXml);
            return comm;
        }

        /// <summary>
        /// A cached navigator for accessing the communication. 
        /// </summary>
        /// <remarks>This cache assumes that the communication does not change once this method is called for the first time. If the communication is modified (e.g. add slot) then the cache must be filled before.</remarks>
        public XPathNavigator Xml
        {
            get
            {
                if (_xml == null)
                {
                    // The navigator uses the shared name table so that compiled XPath expressions
                    // resolve the namespaces.
                    _xml = ToXml().CreateNavigator(CcmNamespaces.XPathResolver.NameTable);
                }
                return _xml;
            }
        }

        /// <summary>
        /// Gets the documents that shall be bundled.
        /// </summary>
        /// <param name="removeDisposableCoverLetter">If true, the metrics are returned without the disposable cover letter.</param>
        public IEnumerable<BundleDocument> GetDocuments(bool removeDisposableCoverLetter)
        {
            // A communication with no documents yields no documents.
            if (removeDisposableCoverLetter && _documents.Count > 0 && _documents[0].IsDisposableCoverLetter)
            {
                return _documents.Skip(1);
            }
            return _documents;
        }
        
        /// <summary>
        /// Gets the number of documents that shall be bundled.
        /// </summary>
        /// <param name="removeDisposableCoverLetter">If true, the metrics are returned without the disposable cover letter.</param>
        public int GetDocumentCount(bool removeDisposableCoverLetter)
        {
            // Same first-document rule as GetDocuments, so count and enumerated documents always
            // agree.
            return removeDisposableCoverLetter && _documents.Count > 0 && _documents[0].IsDisposableCoverLetter ? _documents.Count - 1 : _documents.Count;
        }

        /// <summary>
        /// Gets the print measures for the associated print slots.
        /// </summary>
        /// <param name="removeDisposableCoverLetter">If true, the metrics are returned without the disposable cover letter.</param>
        public PrintMetrics GetPrintMetrics(bool removeDisposableCoverLetter)
        {
            // Returns the cached instance itself, so callers that add to it change this
            // communication's totals.
            return removeDisposableCoverLetter && _documents.Count > 0 && _documents[0].IsDisposableCoverLetter ? _metricsExcludingDisposableCoverLetter : _metricsIncludingDisposableCoverLetter;

        }

        /// <summary>
        /// Constructs a bundle communication from a single data record and some related lookup information.
        /// </summary>
        /// <param name="reader">The data record.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        /// <remarks>Does not read the slot information, because this must happen before sorting occcurs.</remarks>
        public BundleCommunication(IDataRecord reader, CcmContext context)
        {
            // Mandatory columns throw when absent; sender, recipient and metadata are read as
            // optional.
            Id = CcmDbAccess.DbBom.GetMandatoryValueFromReader(reader, "PC_ID", reader.GetInt64); 
            ProcessId = CcmDbAccess.DbBom.GetMandatoryValueFromReader(reader, "ODP_ID", reader.GetString);
            Label = CcmDbAccess.DbBom.GetMandatoryValueFromReader(reader, "PC_LABEL", reader.GetString); 
            Channel = context.Config.Cache.Channel.MustGetById(CcmDbAccess.DbBom.GetMandatoryValueFromReader(reader, "PC_CHANNEL_OID", reader.GetString)); 
            RecipientType = CcmDbAccess.DbBom.GetMandatoryValueFromReader(reader, "PC_RECIPIENT_TYPE", reader.GetString); 
            string senderJson = CcmDbAccess.DbBom.GetOptionalClassValueFromReader(reader, "PC_SENDER", reader.GetString);
            // A null sender is kept as null; ToXml and CreateCoverLetterBackboneElement leave the
            // element out for it.
            Sender = (senderJson == null) ? null : JsonConvert.DeserializeObject<Contact>(senderJson, CcmDbAccess.DbBom.JsonSerializerSettings);
            string recipientJson = CcmDbAccess.DbBom.GetOptionalClassValueFromReader(reader, "PC_RECIPIENT", reader.GetString);
            Recipient = JsonConvert.DeserializeObject<Contact>(recipientJson, CcmDbAccess.DbBom.JsonSerializerSettings);
            string orgMetadataJson = CcmDbAccess.DbBom.GetOptionalClassValueFromReader(reader, "PC_ORGANISATIONAL_METADATA", reader.GetString);
            OrganisationalMetadata = (orgMetadataJson == null) ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(orgMetadataJson, CcmDbAccess.DbBom.JsonSerializerSettings);
            EnvelopeId = null;
        }

        /// <summary>
        /// Reads the documents associated to the current communication from the database.
        /// <para>This method must be called whenever an XML projection of the communication is required that represents the the real documents (e.g. for sorting).</para>
        /// </summary>
        /// <param name="printerManager">Metadata of the printer to which the bundle shall be printed.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        public void ReadDocumentsFromDatabase(PrinterManager printerManager, CcmContext context)
        {
            var odinJobs = context.Database.SelectOdinJobsForMeasuring(ProcessId);
            foreach (CcmDbAccess.DbOdinJobForBundling odinJob in odinJobs)
            {
                // Duplex depends on the target printer's setting for the job's form, so the same
                // job may measure differently on another printer.
                BundleDocument document = new BundleDocument(odinJob, printerManager.GetDuplexSettingFromFormOId(odinJob.FormOId), context);
                _documents.Add(document);
                _metricsIncludingDisposableCoverLetter.Add(document.PrintMetrics);
                // A disposable cover letter counts only toward the including total.
                if (!document.IsDisposableCoverLetter)
                {
                    _metricsExcludingDisposableCoverLetter.Add(document.PrintMetrics);
                }
            }
        }

        /// <summary>
        /// Creates the XML that can be used as input for Odin Express.
        /// </summary>
        public XElement CreateCoverLetterBackboneElement()
        {
            XElement comm = new XElement(CcmNamespaces.Dbb + "Communication");
            comm.Add(new XElement(CcmNamespaces.Dbb + "Info",
                new XElement(CcmNamespaces.Dbb + "Label", Label),
                new XElement(CcmNamespaces.Dbb + "RecipientType", RecipientType))); // Sent missing
            if (Sender != null)
            {
                comm.Add(new XElement(CcmNamespaces.Dbb + "Sender",
                    from kvp in Sender.Fields select new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value)));
            }
            comm.Add(new XElement(CcmNamespaces.Dbb + "Recipient",
                from kvp in Recipient.Fields select new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value)));
            comm.Add(new XElement(CcmNamespaces.Dbb + "OrganisationalMetadata",
                 from kvp in OrganisationalMetadata select new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value)));
            // Disposable cover letters are always left out here, because this element feeds the
            // composed cover letter that replaces them.
            comm.Add(
                from bundleDoc in GetDocuments(true) select new XElement(CcmNamespaces.Dbb + "Slot",
                    new XElement(CcmNamespaces.Dbb + "Name", bundleDoc.Name)));
            return comm;
        }

        /// <summary>
        /// Computes the grouping values for organising communications into bundles.
        /// </summary>
        /// <param name="groupingProperties">An array of XPath expesssions, that are used for grouping.</param>
        public void ComputeGroupingValues(IEnumerable<XPathExpression> groupingProperties)
        {
            // Evaluated against the cached Xml, so values reflect the communication as it was when
            // Xml was first read.
            GroupingValues = (from xpath in groupingProperties select xpath.EvaluateToString(Xml)).ToList();
        }

        /// <summary>
        /// Computes the sorting values for organising communications into bundles.
        /// </summary>
        /// <param name="sortingCriteria">The sorting criteria.</param>
        public void ComputeSortingValues(IEnumerable<SortingCriterion> sortingCriteria)
        {
            // One string per criterion, in criterion order, which CompareSortingValues compares
            // position by position.
            SortingValues = (from criterion in sortingCriteria select criterion.XPath.EvaluateToString(Xml)).ToList();
        }
    }
}
