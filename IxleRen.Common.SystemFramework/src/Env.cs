/*
 * Turns an exception and its chain of inner exceptions into indented XML text.
 * ConvertExceptionToXml sets up the writer over a string buffer, and WriteException writes one
 * element per exception, recursing for the inner one.
 */
using System;
using System.IO;
using System.Xml;

namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// Helpers around the process environment.
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// Writes an exception, with its inner exceptions, as an XML fragment for the trace files.
        /// </summary>
        public static string ConvertExceptionToXml(Exception exception)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                writer.Formatting = Formatting.Indented;
                WriteException(writer, exception);
            }
            // The text is read only after the using block, so the writer has been flushed into the
            // buffer by then.
            return text.ToString();
        }

        private static void WriteException(XmlWriter writer, Exception exception)
        {
            // A null exception still yields an empty Exception element.
            writer.WriteStartElement("Exception");
            if (exception != null)
            {
                writer.WriteAttributeString("type", exception.GetType().FullName);
                writer.WriteElementString("Message", exception.Message);
                writer.WriteElementString("Source", exception.Source ?? string.Empty);
                // A missing Source or StackTrace is written as an empty element rather than left
                // out.
                writer.WriteElementString("StackTrace", exception.StackTrace ?? string.Empty);
                if (exception.InnerException != null)
                {
                    writer.WriteStartElement("InnerException");
                    // Each inner exception nests as Exception, InnerException, Exception, one
                    // level deeper per link in the chain.
                    WriteException(writer, exception.InnerException);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
}
