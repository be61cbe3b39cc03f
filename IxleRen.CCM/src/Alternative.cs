/*
 * Describes one rendition of a document listed in a manifest element, and can derive an HTML
 * rendition from an XML source by running an XSLT stylesheet over it. Create builds an instance
 * through Initialize, which resolves the file path against the manifest folder and reads the
 * optional attributes. CreateHtmlAlternative chains LoadXslt, ApplyXslt, optional ApplyStyling,
 * SetTitle and SaveHtmlToFile. It writes the HTML next to the source file and returns a new
 * instance that points at it.
 */
using IxleRen.Common.Utils;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace IxleRen.CCM
{
    public class Alternative : ICoreDocumentFormat
    {
        public string File { get; private set; }
        public string RawFormat { get; private set; }
        public string MimeType { get; private set; }
        public DocumentFormat Format { get; private set; }
        public bool Secure { get; private set; }
        public bool Verbatim { get; private set; }

        protected Alternative() { }

        protected void Initialize(XElement element, string manifestFolder)
        {
            // Path.Combine returns the element text unchanged when that text is already a rooted
            // path, so the manifest folder only applies to relative entries.
            File = Path.Combine(manifestFolder, element.Value);
            RawFormat = element.OptionalAttributeValue("format");
            MimeType = element.OptionalAttributeValue("mimetype");
            // Both flags accept XML boolean text such as true, false, 1 or 0, and they default to
            // false when the attribute is absent.
            Secure = element.OptionalAttributeValue("secure", XmlConvert.ToBoolean, false);
            Verbatim = element.OptionalAttributeValue("verbatim", XmlConvert.ToBoolean, false);
            // This runs last because the instance itself is passed in, so File, RawFormat and
            // MimeType are already set when the format is derived.
            Format = DocumentFormatUtil.DeriveDocumentFormat(this);
        }

        /// <summary>
        /// Construction goes through this delegate so that Create can hand it to
        /// XmlUtils.WrapCreation together with the element and the folder.
        /// </summary>
        private static readonly Func<XElement, string, Alternative> Creator =
            (element, manifestFolder) =>
            {
                var alternative = new Alternative();
                alternative.Initialize(element, manifestFolder);
                return alternative;
            };

        public static Alternative Create(XElement element, string manifestFolder)
        {
            return XmlUtils.WrapCreation(Creator, element, manifestFolder);
        }

        /// <summary>
        /// The output path appends .html to the full source name, so letter.xml becomes
        /// letter.xml.html in the same folder, and XmlWriter replaces any existing file there. The
        /// returned instance is built directly rather than from a manifest element, so its Format
        /// is set explicitly instead of being derived.
        /// </summary>
        public Alternative CreateHtmlAlternative(string title, string xsltFile, string cssFile)
        {
            string htmlFile = File + ".html";
            XslCompiledTransform xslt = LoadXslt(xsltFile);
            XDocument html = ApplyXslt(File, xslt);
            if (!String.IsNullOrEmpty(cssFile))
            {
                // When a stylesheet is given, a missing head element makes the whole conversion
                // fail, whereas SetTitle below just skips it.
                ApplyStyling(html.Root, cssFile);
            }
            SetTitle(html.Root, title);
            SaveHtmlToFile(html, htmlFile);
            return new Alternative
            {
                File = htmlFile,
                RawFormat = "html",
                MimeType = "text/html",
                Format = DocumentFormat.Html,
                Secure = false,
                Verbatim = false,
            };
        }

        private static XslCompiledTransform LoadXslt(string xsltFile)
        {
            try
            {
                // The false argument turns off XSLT debug information.
                var xslt = new XslCompiledTransform(false);
                xslt.Load(xsltFile);
                return xslt;
            }
            catch (Exception e)
            {
                throw new CcmException(e, "Error loading '{0}'.", xsltFile);
            }
        }

        private static XDocument ApplyXslt(string srcFile, XslCompiledTransform xslt)
        {
            try
            {
                // This declaration is not written to disk, because SaveHtmlToFile omits the XML
                // declaration.
                var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                using (XmlWriter writer = doc.CreateWriter())
                {
                    xslt.Transform(srcFile, writer);
                    writer.Close();
                    writer.Flush();
                }
                return doc;
            }
            catch (Exception e)
            {
                  throw new CcmException(e, "Error applying channel xslt to '{0}'.", srcFile);
            }
        }

        private static void ApplyStyling(XElement html, string cssFile)
        {
            // Only a direct child of the root named head with no namespace is found.
            XElement head = html.Element("head");
            if (head == null)
            {
                throw new CcmException("Error applying styling to result of xslt transformation: no <head> element found in html.");
            }
            if (head.Element("style") != null)
            {
                throw new CcmException("Error applying styling to result of xslt transformation: <head> element of html already contains <style> subelement.");
            }
            // Errors reading the CSS file are not wrapped in CcmException. The added newlines put
            // the CSS on its own lines inside the style element.
            string css = System.IO.File.ReadAllText(cssFile);
            var style = new XElement("style", "\n" + css + "\n");
            head.Add(style);
        }

        private static void SetTitle(XElement html, string title)
        {
            XElement head = html.Element("head");
            // A title already produced by the stylesheet is kept, and no title is added when there
            // is no head.
            if (head != null && head.Element("title") == null)
            {
                head.Add(new XElement("title", title));
            }
        }

        private static void SaveHtmlToFile(XDocument html, string htmlFile)
        {
            try
            {
                // The output is UTF-8 without an XML declaration, so the file starts directly with
                // the root element.
                var writerSettings = new XmlWriterSettings();
                writerSettings.Encoding = Encoding.UTF8;
                writerSettings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(htmlFile, writerSettings))
                {
                    html.Save(writer);
                }
            }
            catch (Exception e)
            {
                throw new CcmException(e, "Error writing html output (xslt applied to _xml) to '{0}'.", htmlFile);
            }
        }

        /// <summary>
        /// Only Format is set, and File, the MIME type and both flags keep their defaults.
        /// </summary>
        public static Alternative CreateTestAlternative()
        {
            return new Alternative { Format = DocumentFormat.Docx };
        }
    }
}
