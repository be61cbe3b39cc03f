using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.RuntimeObjects;

namespace IxleRen.CCM
{
    /// <summary>
    /// Data class gives access to all jobs document meta data. Including individual applied duplexing
    /// setting, to allow for a print job that contains differently duplexed documents..
    /// </summary>
    public class BundleDocument
    {
        /// <summary>
        /// Database identifier of the job record this document was built from.
        /// </summary>
        public long JobId { get; private set; }
        public string Name { get; private set; }
        public bool IsDisposableCoverLetter { get; private set; }
        public OdinDuplexSetting Duplex { get; private set; }
        public PrintMetrics PrintMetrics { get; private set; }

        public BundleDocument(DbOdinJobForBundling jobRecord, OdinDuplexSetting duplex, CcmContext context)
        {
            JobId = jobRecord.Id;
            Name = jobRecord.DocumentName;
            // Only the discardable cover letter type counts as disposable; any other cover letter
            // type leaves this false.
            IsDisposableCoverLetter = jobRecord.CoverLetterType == OdinCoverLetterType.discardable;
            // The duplex setting is passed in rather than read from the job record, so documents
            // in one print job can each carry their own setting.
            Duplex = duplex;

            // The form is loaded by its object id to get the per-sheet paper weight, so sheet
            // count and weight follow the duplex setting given here.
            PrintMetrics = new PrintMetrics(jobRecord.PageCount,
                                            OdinForm.LoadByOId(context.ProcessManager, jobRecord.FormOId).Weight,
                                            duplex);
        }
    }
}
