/*
 * Saves numbered XML snapshots into one folder. Each file is named by a four-digit running counter
 * and the sanitized name parts joined by dashes, for example 0000-Correspondence-After-R1.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class TraceXmlWriter
    {
        private int _traceFileCount;
        private readonly string _traceOutputFolder;

        public TraceXmlWriter(string traceOutputFolder)
        {
            _traceOutputFolder = traceOutputFolder;
            _traceFileCount = 0;
        }

        public void WriteTraceXml(XElement xml, IEnumerable<string> nameParts)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }
            if (nameParts == null) { throw new ArgumentNullException("nameParts"); }

            // The folder is checked and created only before the first file, so a null folder fails
            // at the first write, not at construction.
            if (_traceFileCount == 0)
            {
                if (_traceOutputFolder == null) { throw new InvalidOperationException("No trace output folder set on TraceXmlWriter."); }
                Directory.CreateDirectory(_traceOutputFolder);
            }

            var sanitized = nameParts.Select(Sanitize);
            var fileName = string.Format("{0:D4}-{1}.xml", _traceFileCount, string.Join("-", sanitized));
            xml.Save(Path.Combine(_traceOutputFolder, fileName));
            // Counts only saved files, since a failing Save throws before the increment.
            _traceFileCount += 1;
        }

        /// <summary>
        /// Characters that are invalid in file names are replaced with an empty string.
        /// Blanks are replaced with dashes ('-').
        /// The result is restricted to a length of 20.
        /// </summary>
        private static string Sanitize(string part)
        {
            // Example: 'Send / Print' splits at the invalid '/' and rejoins to 'Send  Print', then
            // its blanks become dashes, giving 'Send--Print'; longer results keep their first 20
            // characters.
            var sanitized = string.Join("", part.Split(Path.GetInvalidFileNameChars())).Replace(' ', '-');
            return sanitized.Substring(0, Math.Min(sanitized.Length, 20));
        }
    }
}
