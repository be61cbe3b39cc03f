using System.Xml.Serialization;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// JobAttributes contains those job attributes committed by the entitlement check
    /// </summary>
    public class JobAttributes
    {
        /// <summary>
        /// default constructor required for XML serialization
        /// </summary>
        public JobAttributes()
        { }

        /// <summary>
        /// constructor to initialize all members
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="docname"></param>
        /// <param name="formName"></param>
        /// <param name="formOId"></param>
        /// <param name="printerName"></param>
        /// <param name="printerOId"></param>
        /// <param name="printerType"></param>
        /// <param name="directPrint"></param>
        public JobAttributes(long jobId, string docname, string formName, string formOId, string printerName, string printerOId, OdinPrinterType printerType, bool directPrint)
        {
            // Fields are assigned directly; only PrinterType goes through its auto property.
            this.fJobId = jobId;
            this.fDocName = docname;
            this.fFormName = formName;
            this.fFormOId = formOId;
            this.fPrinterName = printerName;
            this.fPrinterOId = printerOId;
            // Auto property, so it has no f-prefixed backing field like the other members.
            this.PrinterType = printerType;
            this.fDirectPrint = directPrint;
        }

        /// <summary>
        /// constructor to initialize all members except fDirectPrint
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="docname"></param>
        /// <param name="formName"></param>
        /// <param name="formOId"></param>
        /// <param name="printerName"></param>
        /// <param name="printerOId"></param>
        /// <param name="printerType"></param>
        public JobAttributes(long jobId, string docname, string formName, string formOId, string printerName, string printerOId, OdinPrinterType printerType)
        {
            // DirectPrint is not set here and keeps the bool default false.
            this.fJobId = jobId;
            this.fDocName = docname;
            this.fFormName = formName;
            this.fFormOId = formOId;
            this.fPrinterName = printerName;
            this.fPrinterOId = printerOId;
            this.PrinterType = printerType;
        }

        /// <summary>
        /// holds the value for the JobId property
        /// </summary>
        private long fJobId;

        /// <summary>
        /// retrieves/sets the job ID
        /// </summary>
        [XmlAttribute("id")]
        public long JobId
        {
            // Serialized as the "id" attribute; the attribute names form the XML contract with
            // readers of this data.
            get { return fJobId; }
            set { fJobId = value; }
        }

        /// <summary>
        /// Holds value of the property FormName
        /// </summary>
        private string fFormName;

        /// <summary>
        /// retieves/sets the name of the Form 
        /// </summary>
        [XmlAttribute("formname")]
        public string FormName
        {
            get { return fFormName; }
            set { fFormName = value; }
        }

        /// <summary>
        /// Holds value of the property FormOId
        /// </summary>
        private string fFormOId;

        /// <summary>
        /// retrieves/sets the OId of the Form
        /// </summary>
        [XmlAttribute("formoid")]
        public string FormOId
        {
            get { return fFormOId; }
            set { fFormOId = value; }
        }

        /// <summary>
        /// Holds value of the property fDocName (non-om)
        /// </summary>
        private string fDocName;

        /// <summary>
        /// sets/sets the name of the Document
        /// </summary>
        [XmlAttribute("docname")]
        public string DocName
        {
            get { return fDocName; }
            set { fDocName = value; }
        }

        /// <summary>
        /// Holds value of the property PrinterName
        /// </summary>
        private string fPrinterName;

        /// <summary>
        /// retrieves/sets the display name of the Printer
        /// </summary>
        [XmlAttribute("printername")]
        public string PrinterName
        {
            get { return fPrinterName; }
            set { fPrinterName = value; }
        }

        /// <summary>
        /// Holds value of the property PrinterOId
        /// </summary>
        private string fPrinterOId;

        /// <summary>
        /// retrieves/sets the OId of the Printer
        /// </summary>
        [XmlAttribute("printeroid")]
        public string PrinterOId
        {
            get { return fPrinterOId; }
            set { fPrinterOId = value; }
        }

        /// <summary>
        /// retrieves/sets the OdinPrinterType type of the Printer
        /// </summary>
        [XmlAttribute("printertype")]
        public OdinPrinterType PrinterType { get; set; }

        /// <summary>
        /// Holds value of the property fDirectPrint
        /// </summary>
        private bool fDirectPrint;

        /// <summary>
        /// retrieves/sets a flag to determine whether document should
        /// only be printed by printer component and not be processed
        /// by the conversion component
        /// </summary>
        [XmlAttribute("directprint")]
        public bool DirectPrint
        {
            // False by default when constructed without the flag or deserialized without the
            // attribute.
            get { return fDirectPrint; }
            set { fDirectPrint = value; }
        }
    }
}
