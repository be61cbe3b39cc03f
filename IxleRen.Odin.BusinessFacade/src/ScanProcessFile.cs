/*
 * Finds the printcommunicationid attribute of the first "<process" tag in a file.
 * ExtractPrintCommunicationId reads the file line by line and passes each line, with one shared
 * ScanProcessFileState, to Process. Process cuts each line down to the part inside the tag and
 * matches it. Reading stops once an id is set or the file ends. Read failures are only traced, and
 * the method then returns null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    // Reads the process file line by line to find the printcommunicationid.
    // Each line is handed to Process as it is read.
    // Stop at the first printcommunicationid in the process section.
    public static class ScanProcessFile
    {
        /// <summary>
        /// This state is carried from line to line, so a tag that spans several lines still works;
        /// its flags only ever change from false to true.
        /// </summary>
        private class ScanProcessFileState
        {
            public bool SeenOpenProcessTag { get; set; }
            public bool SeenCloseProcessTag { get; set; }
            public long? PrintCommunicationId { get; set; }

            public ScanProcessFileState()
            {
                SeenCloseProcessTag = false;
                SeenOpenProcessTag = false;
                PrintCommunicationId = null;
            }
        }

        private const string OpenProcessTag = "<process";
        private static readonly char[] CloseProcessTag = {'>'};
        /// <summary>
        /// Only digits in double quotes directly after "=" match, so single quotes or spaces around
        /// "=" are missed.
        /// </summary>
        private static readonly Regex PrintCommunicationIdRegex = new Regex("printcommunicationid=\"(\\d+)\"");

        public static long? ExtractPrintCommunicationId(string processFile, ITraceSource logger)
        {
            var state = new ScanProcessFileState();
            try
            {
                using (var reader = new StreamReader(processFile))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null && !state.PrintCommunicationId.HasValue)
                        Process(line, state);
                }
            }
            catch (Exception ex)
            {
                // A missing file, a read error or an overflow in Convert.ToInt64 on a very long
                // digit run is only traced here; any id already set is kept.
                logger.TraceEvent(TraceEventType.Verbose, 0, ex.ToString());
            }

            if (state.PrintCommunicationId.HasValue)
                logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Extracted printcommunicationid {0} from process file '{1}'.",
                    state.PrintCommunicationId.Value, processFile);
            else
                logger.TraceEvent(TraceEventType.Verbose, 0,
                    "No printcommunicationid found in process file '{0}'.",
                    processFile);
            return state.PrintCommunicationId;
        }

        private static void Process(string line, ScanProcessFileState state)
        {
            if (!state.SeenOpenProcessTag && !state.SeenCloseProcessTag)
            {
                // Example: for `<process id="7" printcommunicationid="42">` the line becomes `
                // id="7" printcommunicationid="42">`, and 42 is matched below.
                var start = line.IndexOf(OpenProcessTag, StringComparison.Ordinal);
                if (start >= 0)
                {
                    state.SeenOpenProcessTag = true;
                    line = line.Substring(start + OpenProcessTag.Length);
                }
            }
            if (state.SeenOpenProcessTag && !state.SeenCloseProcessTag)
            {
                // With a limit of 2, the split happens only at the first '>'. Text after the tag
                // is dropped, and setting the close flag stops matching on later lines.
                var end = line.Split(CloseProcessTag, 2, StringSplitOptions.None);
                if (end.Length > 1)
                {
                    state.SeenCloseProcessTag = true;
                    line = end[0];
                }
                if (!state.PrintCommunicationId.HasValue)
                {
                    var match = PrintCommunicationIdRegex.Match(line);
                    if (match.Success)
                        state.PrintCommunicationId = Convert.ToInt64(match.Groups[1].Value,
                            CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
