using System;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Describes a single process and its configuration.
    /// </summary>
    [XmlRoot("process")]
    [Serializable()]
    public class ProcessAttributes
    {
        private string fProcessId;
        /// <summary>
        /// Stays 0 when the "holdtime" attribute is absent. No unit is set here.
        /// </summary>
        private int fHoldTime;
        private List<JobAttributes>  fJobList;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessAttributes()
        {
            // Starts empty so a process without a jobs element still exposes an empty list.
            fJobList = new List<JobAttributes>();
        }

        /// <summary>
        /// Process ID
        /// </summary>
        [XmlAttribute("id")]
        public string ProcessId
        {
            get { return fProcessId; }
            set { fProcessId = value; }
        }


        /// <summary>
        /// Amount of time to wait before a process ends.
        /// </summary>
        [XmlAttribute("holdtime")]
        public int HoldTime
        {
            get { return fHoldTime; }
            set { fHoldTime = value; }
        }


        /// <summary>
        /// Contains XML Node with job atttributes
        /// </summary>
        [XmlArray("jobs", IsNullable = false)]
        [XmlArrayItem("job")]
        public List<JobAttributes> Jobs
        {
            get { return fJobList; }
            set { fJobList = value; }
        }
    }

}
