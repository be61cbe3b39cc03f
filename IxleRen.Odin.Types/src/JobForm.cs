using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Holds information about the form and document name the job.
    /// </summary>
    public class JobForm
    {
        /// <summary>
        /// constructor to initialize the JobForm object.
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="form"></param>
        /// <param name="docname"></param>
        public JobForm(long jobId, string form, string docname)
        {
            this.fJobId = jobId;
            this.fForm = form;
            this.fDocName = docname;
        }

        /// <summary>
        /// Holds the job ID
        /// </summary>
        private long fJobId;

        /// <summary>
        /// the job ID
        /// </summary>
        public long JobId
        {
            get { return fJobId; }
            set { fJobId = value; }
        }

        /// <summary>
        /// Holds the form name.
        /// </summary>
        private string fForm;

        /// <summary>
        /// the name of the form.
        /// </summary>
        public string Form
        {
            get { return fForm; }
            set { fForm = value; }
        }

        /// <summary>
        /// Holds the document name (non-om).
        /// </summary>
        private string fDocName;

        /// <summary>
        /// the document name.
        /// </summary>
        public string DocName
        {
            get { return fDocName; }
            set { fDocName = value; }
        }
    }
}
