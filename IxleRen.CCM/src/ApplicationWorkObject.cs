using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents an application backbone - a queued item of type CCMApplicationPack
    /// </summary>
    public class ApplicationWorkObject
    {
        /// <summary>
        /// The Xml of the CCMApplicationPack element
        /// </summary>
        public XElement Xml { get; set; }

        /// <summary>
        /// Create an empty ApplicationWorkObject
        /// </summary>
        public ApplicationWorkObject()
        {
            // Xml has to be set before any trace method is called; TraceStandardNameParts reads
            // its Reference attribute.
            Xml = null;
        }

        /// <summary>
        /// Once a trace write has failed, tracing for this work object stays off, so the warning is
        /// logged at most once per object.
        /// </summary>
        private bool TraceErrorOccurred { get; set; }

        /// <summary>
        /// Created lazily on the first write and then reused, so the folder passed with the first
        /// call is the one used from then on.
        /// </summary>
        private TraceXmlWriter TraceXmlWriter { get; set; }

        /// <summary>
        /// Each file name starts with the written element's local name and the Reference of this
        /// work object, even when a different element is written; for example a pack written as
        /// Initial gives the parts pack name, Reference, Initial.
        /// </summary>
        private IEnumerable<string> TraceStandardNameParts(XElement xml)
        {
            return new[] { xml.Name.LocalName, Xml.RequiredAttribute("Reference").Value };
        }

        /// <summary>
        /// Writes the root element of this ApplicationWorkObject to a file within the specified trace directory
        /// </summary>
        /// <param name="folder">The directory to write the file within</param>
        /// <param name="traceSource">The trace source to emit warnings on</param>
        /// <param name="nameParts">Extra parts to put at the end of the file name, or null if no extra parts are required</param>
        public void WriteTraceXml(string folder, ITraceSource traceSource, params string[] nameParts)
        {
            WriteTraceXml(Xml, folder, traceSource, nameParts);
        }

        /// <summary>
        /// Writes the specified element to a file within the specified trace directory, using this Work Object 
        /// to create part of the name
        /// </summary>
        /// <param name="xml">The object to write</param>
        /// <param name="folder">The directory to write the file within</param>
        /// <param name="traceSource">The trace source to emit warnings on</param>
        /// <param name="nameParts">Extra parts to put at the end of the file name, or null if no extra parts are required</param>
        public void WriteTraceXml(XElement xml, string folder, ITraceSource traceSource, params string[] nameParts)
        {
            if (!TraceErrorOccurred)
            {
                try
                {
                    if (TraceXmlWriter == null)
                    {
                        TraceXmlWriter = new TraceXmlWriter(folder);
                    }

                    // If nameParts is null, Concat throws; the catch below then treats that as a
                    // trace failure.
                    TraceXmlWriter.WriteTraceXml(xml, TraceStandardNameParts(xml).Concat(nameParts));
                }
                catch (Exception e)
                {
                    TraceErrorOccurred = true;
                    traceSource.TraceEvent(TraceEventType.Warning, 0, "An error occurred whilst writing a trace XML file: {0}", ExceptionUtils.CreateErrorMessage(e));
                }
            }
        }
    }
}
