using System.Xml.Serialization;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// This class is used to parse the parmeters node in each process.
    /// </summary>
    [XmlRoot("parameters")]
    public class Parameters
    {
        /// <summary>
        /// Process parameters
        /// </summary>
        [XmlArray("process")]
        [XmlArrayItem("parameter")]
        public DBParameter[] ProcessParameters;


        /// <summary>
        /// Stack parameters
        /// </summary>
        [XmlArray("stack")]
        [XmlArrayItem("parameter")]
        public DBParameter[] StackParameters;


        /// <summary>
        /// Job parameters
        /// </summary>
        [XmlArray("job")]
        [XmlArrayItem("parameter")]
        public DBParameter[] JobParameters;
    }
}
