using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.RuntimeObjects;
using Newtonsoft.Json;
using CcmDbAccess = IxleRen.Common.Types.CcmDbAccess;

namespace IxleRen.CCM
{
    /// <summary>
    /// An ordered collection of comminications that should be wrapped into a bundle.
    /// This class contains all information needed to compose the bundle composition (import to odin right) and create a bundle database record.
    /// </summary>
    public class Bundle
    {
        /// <summary>
        /// The communication channel that is supposed to deliver the communications.
        /// </summary>
        public Channel Channel { get; private set; }

        /// <summary>
        /// The metadata of the printer to which the bundle shall be printed.
        /// </summary>
        public PrinterManager PrinterManager { get; private set; }

        /// <summary>
        /// The cover letter that was optionally added to the bundle.
        /// This property is null if no cover letter was inserted.
        /// </summary>
        public BundleCoverLetter CoverLetter { get; private set; }

        /// <summary>
        /// The communications that are wrapped into the bundle.
        /// The communications are ordered according to the sorting criteria.
        /// </summary>
        public IReadOnlyList<BundleCommunication> Communications { get; private set; }

        /// <summary>
        /// The number of bundled documents (including the cover letter).
        /// </summary>
        public int DocumentCount { get; private set; }

        /// <summary>
        /// The weight-related characteristics of the bundle (computed on document level).
        /// This property is only available if <see cref="SetPortoClass"/> has been called.
        /// </summary>
        public EnvelopeDescription PortoClass { get; private set; }

        /// <summary>
        /// The print shop runtime metrics of the bundle (computed on document level).
        /// </summary>
        public PrintMetrics PrintMetrics { get; private set; }

        /// <summary>
        /// The willGetCoverLetter flag must match whether ComposeNewCoverLetter is called later,
        /// because it decides whether each communication's own disposable cover letter is left out
        /// of the metrics and document count.
        /// </summary>
        public Bundle(Channel channel, PrinterManager printerManager, bool willGetCoverLetter, IReadOnlyList<BundleCommunication> communications)
        {
            Channel = channel;
            PrinterManager = printerManager;
            Communications = communications;
            // DocumentCount excludes the composed cover letter here; ComposeNewCoverLetter adds
            // it.
            DocumentCount = 0;
            PrintMetrics = PrintMetrics.Zero();
            foreach (BundleCommunication comm in Communications)
            {
                // PrintMetrics.Add accumulates into this bundle's own PrintMetrics instance, which
                // later steps keep adding to.
                PrintMetrics.Add(comm.GetPrintMetrics(willGetCoverLetter));
                DocumentCount += comm.GetDocumentCount(willGetCoverLetter);
            }
        }

        /// <summary>
        /// Sorts the communications according to the sorting criteria.
        /// </summary>
        /// <param name="sortingCriteria">The sorting criteria.</param>
        /// <remarks>There is no cache for <see cref="Communications"/>. The performance penalty of repeated XPath evaluations is considered acceptable. 
        /// Should that ever show up as a bottleneck then the bundle should internally create a DataSet. This would also allow to replace XPath with SQL WHERE clauses.</remarks>
        public void Sort(IList<SortingCriterion> sortingCriteria)
        {
            // Sorting values are computed on every call with the given criteria, so a second Sort
            // with other criteria replaces the earlier values.
            foreach (BundleCommunication comm in Communications)
            {
                comm.ComputeSortingValues(sortingCriteria);
            }
            // OrderBy is a stable sort, so communications with equal sorting values keep their
            // previous relative order.
            Communications = Communications.OrderBy(comm => comm.SortingValues, new CompareSortingValues(sortingCriteria)).ToList();
        }

        /// <summary>
        /// Creates document pack consisting of the cover letter template slot.
        /// This object is null in the case that the bundle is not supposed to have a cover letter.
        /// </summary>
        /// <param name="context">Current context, containing configuration and caches.</param>
        /// <remarks>According to the design, the composition of the bundle and the creation of print jobs is a transaction. Therefore, the cover letter template must be based on trigger data.</remarks>
        public void ComposeNewCoverLetter(CcmContext context)
        {
            // Composition reads Communications and Channel, so the bundle must already be sorted;
            // the cover letter lists communications in the current order.
            CoverLetter = new BundleCoverLetter(this, context);
            // The cover letter's metrics are added after construction, so SetPortoClass must run
            // after this call to include its weight.
            PrintMetrics.Add(CoverLetter.PrintMetrics);
            ++DocumentCount;
        }

        /// <summary>
        /// Creates an XML document that can be used as input for Odin Express to compose a bundle.
        /// </summary>
        /// <returns>The databackbone as XML document.</returns>
        /// <remarks>The boundary format of the "Sent" property is not defined. Currently, the default format is if_nill_or_not_valid="empty" which throws an exception if the value is not valid.</remarks>
        public System.Xml.Linq.XElement CreateCoverLetterDatabackbone()
        {
            // The channel name is written once per bundle, since all communications share the
            // bundle's channel.
            System.Xml.Linq.XElement xml = new System.Xml.Linq.XElement(CcmNamespaces.Dbb + "CoverLetterBackbone",
                new System.Xml.Linq.XElement(CcmNamespaces.Dbb + "DistributionInfo",
                    new System.Xml.Linq.XElement(CcmNamespaces.Dbb + "Channel", Channel.DefaultName)));
            xml.Add(
                from comm in Communications select comm.CreateCoverLetterBackboneElement());
            return xml;
        }

        /// <summary>
        /// Chooses a suitable postage definition for the bundle and computes the total weight of the bundle (including the envelope).
        /// </summary>
        /// <param name="postageDefinitionManager">The metadata of the installed Odin Express deployment.</param>
        public void SetPortoClass(PostageDefinitionManager postageDefinitionManager) 
        {
            // The envelope is chosen on the content weight alone; the envelope and annex weights
            // added below are not part of this lookup.
            EnvelopeDescription envelope = postageDefinitionManager.GetEnvelopeList().FindSuitableEnvelope(PrintMetrics.Weight); 
            if (envelope == null)
            {
                // No suitable envelope is treated as fatal; PortoClass stays null and
                // StoreInDatabase cannot run.
                throw new CcmException("No suitable postage definition found that can contain a bundled envelope with weight '{0}'.", PrintMetrics.Weight);
            }
            PortoClass = envelope;

            // Rationale: weight of envelope weighs on communications
            PrintMetrics.AddWeight(PortoClass.Weight);

            // A nonzero FixedAnnexMask means the fixed annex is always added, even if the total
            // then exceeds MaxWeight.
            if (PortoClass.FixedAnnexMask > 0)
            {
                PrintMetrics.AddWeight(PortoClass.FixedAnnexWeight);
            }
            // The neutral annex is added only when it still fits under MaxWeight. Example: weight
            // 95, annex 10, max 100 gives no annex; annex 5 gives 100.
            if (PortoClass.NeutralAnnexMask > 0 && (PrintMetrics.Weight + PortoClass.NeutralAnnexWeight) <= PortoClass.MaxWeight)
            {
                PrintMetrics.AddWeight(PortoClass.NeutralAnnexWeight);
            }
        }

        /// <summary>
        /// Stores the envelope into the database and advances all processes to the next state.
        /// </summary>
        /// <param name="user">Used to fill AUDIT_BY column.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        /// <returns>Id of the database record representing the envelope.</returns>
        public long StoreInDatabase(string user, CcmContext context)
        {
            // Main
            long odinEnvelopeId = context.Database.GenerateOdinEnvelopeId();
            // Communications.Count is passed with the metadata; the shown code gives no more about
            // the intersection rule.
            IReadOnlyDictionary<string, string> orgMetadata = OrganisationalMetadataUtil.Intersect(Communications.Select(comm => comm.OrganisationalMetadata), Communications.Count);
            // ODE_WEIGHT takes the weight after SetPortoClass, which includes envelope and
            // annexes, so SetPortoClass must be called first or PortoClass is null.
            List<DbColumnInfo> colInfosEnvelope = new List<DbColumnInfo>
            {
                new DbColumnInfo("ODE_ID", odinEnvelopeId),
                new DbColumnInfo("ODE_STATUS", (int)OdinEnvelopeState.Printed),
                new DbColumnInfo("ODE_CREATE_AT", DateTime.UtcNow),
                new DbColumnInfo("ODE_CREATE_BY", user),
                new DbColumnInfo("ODE_STATE", (int)OdinEnvelopeType.Automatic),
                new DbColumnInfo("ODE_POSTAGE", PortoClass.Postage),
                new DbColumnInfo("ODE_WEIGHT", PrintMetrics.Weight),
                new DbColumnInfo("ODE_NAME", PortoClass.Name),
                new DbColumnInfo("ODE_OMR_ANNEX", (int)OmrAnnex.NoOmrAnnex),
                new DbColumnInfo("ODE_PAPER_COUNT", PrintMetrics.PaperCount),
                new DbColumnInfo("ODE_PAGE_COUNT", PrintMetrics.PageCount),
                new DbColumnInfo("ODE_JOB_COUNT", DocumentCount),
                new DbColumnInfo("ODE_ORGANISATIONAL_METADATA", JsonConvert.SerializeObject(orgMetadata, CcmDbAccess.DbBom.JsonSerializerSettings)),

                // virtual columns
                new DbColumnInfo("ODE_CHANNEL_OID", Channel.ObjectId),
                new DbColumnInfo("ODE_CHANNEL_NAME", Channel.DefaultName)
            };
            // The envelope row is created before any job or process row refers to its id.
            context.Database.CreateOdinEnvelope(colInfosEnvelope);

            // Cover Letter
            if (CoverLetter != null)
            {
                // The list is reused for the cover letter job row once the envelope row has been
                // written.
                colInfosEnvelope.Clear();
                // The composed cover letter always takes sequence 1, so the communication jobs
                // start at 2.
                long odinJobId = context.Database.GenerateOdinJobId();
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_ID", odinJobId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_ENV_ID", odinEnvelopeId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_SEQUENCE", 1));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_CREATE_AT", DateTime.UtcNow));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_STATE", OdinJobState.OK));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_DOCNAME", CoverLetter.Name));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_FILENAME", CoverLetter.SourceFile));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_RENDITION", CoverLetter.XpsFile));
                // Zero copies is written here as stored; the meaning of the value is left to the
                // consumer.
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_NUMBER_OF_COPIES", 0));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_DUPLEX", (int)CoverLetter.Duplex));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_DOCTITLE", CoverLetter.Name));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_PAPER_COUNT", CoverLetter.PrintMetrics.PaperCount));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_PAGE_COUNT", CoverLetter.PrintMetrics.PageCount));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_PRINTER_OID", PrinterManager.RuntimePrinter.ObjectId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_PRINTER_NAME", PrinterManager.RuntimePrinter.ObjectName));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_PRINTER_TYPE", (int)PrinterManager.RuntimePrinter.PrinterType));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_FORM_OID", CoverLetter.Form.ObjectId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_FORM_NAME", CoverLetter.Form.ObjectName));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_TO_ARCHIVE", (int)ToArchive.No));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_DOCTYPE", (int)CoverLetter.SourceOdinFormat));

                // virtual columns
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_CHANNEL_OID", Channel.ObjectId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_CHANNEL_NAME", Channel.DefaultName));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_SLOT_TYPE_OID", CoverLetter.SlotType.ObjectId));
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_SLOT_TYPE_NAME", CoverLetter.SlotType.DefaultName));
                // Marks the job as the bundle's composed cover letter, as opposed to the
                // communication jobs.
                colInfosEnvelope.Add(new DbColumnInfo("ODJ_COVER_LETTER_FLAG", 1)); // true

                context.Database.CreateOdinJob(colInfosEnvelope);
            }

            // Communications
            DbColumnInfo colInfoOdjEnvId = new DbColumnInfo("ODJ_ENV_ID", odinEnvelopeId);
            // These column objects are shared across iterations; only their values are changed
            // before each update, so the list order and references must stay intact.
            DbColumnInfo colInfoOdjCommSeqInEnv = new DbColumnInfo("ODJ_COMM_SEQ_IN_ENV", 0); // 1-based
            DbColumnInfo colInfoOdjSequence = new DbColumnInfo("ODJ_SEQUENCE", 0); // 1-based
            DbColumnInfo colInfoOdjPaperCount = new DbColumnInfo("ODJ_PAPER_COUNT", 0);
            DbColumnInfo colInfoOdjPrinterOid = new DbColumnInfo("ODJ_PRINTER_OID", PrinterManager.RuntimePrinter.ObjectId);
            DbColumnInfo colInfoOdjPrinterName = new DbColumnInfo("ODJ_PRINTER_NAME", PrinterManager.RuntimePrinter.ObjectName);
            DbColumnInfo colInfoOdjPrinterType = new DbColumnInfo("ODJ_PRINTER_TYPE", (int)PrinterManager.RuntimePrinter.PrinterType);
            DbColumnInfo colInfoOdjDuplex = new DbColumnInfo("ODJ_DUPLEX", (int)OdinDuplexSetting.NoDuplex);
            List<DbColumnInfo> colInfosOdjUpdate = new List<DbColumnInfo>
            {
                colInfoOdjEnvId,
                colInfoOdjCommSeqInEnv,
                colInfoOdjSequence,
                colInfoOdjPaperCount,
                colInfoOdjPrinterOid,
                colInfoOdjPrinterName,
                colInfoOdjPrinterType, 
                colInfoOdjDuplex
            };

            // Each process row is moved to Archived and given its 1-based position among the
            // communications in the envelope.
            DbColumnInfo colInfoOdpEnvId = new DbColumnInfo("ODP_ENV_ID", odinEnvelopeId);
            DbColumnInfo colInfoOdpSeqInEnv = new DbColumnInfo("ODP_SEQ_IN_ENV", 0);
            DbColumnInfo colInfoOdpStatus = new DbColumnInfo("ODP_STATUS", (int)OdinProcessState.Archived);
            List<DbColumnInfo> colInfosOdpUpdate = new List<DbColumnInfo> 
            {
                colInfoOdpEnvId,
                colInfoOdpSeqInEnv,
                colInfoOdpStatus
            };

            // Envelope-wide job sequence. With a cover letter and two communications of 2 and 3
            // documents, the jobs get 2,3 and 4,5,6.
            int seqInEnv = (CoverLetter == null) ? 1 : 2;
            int commSeqInEnv = 1;
            foreach (BundleCommunication comm in Communications)
            {
                DbColumnInfoAndOperator condOdp = new DbColumnInfoAndOperator("ODP_ID", comm.ProcessId, DbColumnInfoAndOperator.EqOp.Eq);
                List<DbColumnInfoAndOperator> conditionsOdp = new List<DbColumnInfoAndOperator> { condOdp };
                // The value is set on the shared column object that colInfosOdpUpdate already
                // holds.
                colInfoOdpSeqInEnv.ColumnValue = commSeqInEnv;
                context.Database.UpdateOdinProcess(colInfosOdpUpdate, conditionsOdp);
                int seqInCommunication = 1;
                // When the bundle has its own cover letter, each communication's disposable cover
                // letter is skipped here and gets no sequence.
                foreach (BundleDocument bundleDoc in comm.GetDocuments(CoverLetter != null))
                {
                    // Per-communication counter restarts at 1 for each communication.
                    colInfoOdjCommSeqInEnv.ColumnValue = seqInCommunication;
                    colInfoOdjSequence.ColumnValue = seqInEnv;
                    colInfoOdjPaperCount.ColumnValue = bundleDoc.PrintMetrics.PaperCount;
                    colInfoOdjDuplex.ColumnValue = (int)bundleDoc.Duplex;
                    // Each document's job row is updated in place by JobId; no job rows are
                    // created for communications.
                    context.Database.UpdateOdinJob(bundleDoc.JobId, colInfosOdjUpdate);
                    ++seqInEnv;
                    ++seqInCommunication;
                }
                ++commSeqInEnv;
            }

            // Jobs having disposable cover letter
            DbColumnInfo colInfosOdjStatus = new DbColumnInfo("ODJ_STATE", (int)OdinJobState.StopAtTransmission);
            List<DbColumnInfo> colInfosJob = new List<DbColumnInfo>();
            colInfosJob.Add(colInfosOdjStatus);

            // Only when the composed cover letter replaces them are the skipped disposable cover
            // letters stopped, matching the documents left out above.
            if (CoverLetter != null)
            {
                foreach (BundleCommunication comm in Communications) 
                {
                    BundleDocument bundleDoc = comm.DisposableCoverLetter;
                    if (bundleDoc != null)
                    {
                        // Only ODJ_STATE is changed, so these jobs stay out of the envelope's
                        // sequence.
                        context.Database.UpdateOdinJob(bundleDoc.JobId, colInfosJob);
                    }
                }
            }

            return odinEnvelopeId;
        }
    }
}
