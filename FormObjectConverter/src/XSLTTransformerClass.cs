/*
 * Turns an XML form document into HTML in two XSLT passes: the first stylesheet maps the XML to
 * XForms, and the second maps that XForms to HTML. The constructor compiles both stylesheets once
 * and fills one argument list for each pass, and every later call to TransformXML2HTML reuses
 * them. The first stylesheet always comes from embedded resources. The second is taken from
 * xslt/interact.xsl under the resources folder when it can be loaded, and from an embedded copy
 * otherwise. Any exception in the constructor is swallowed, so fields may stay null; a later
 * transform then throws inside its own try and returns false.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using FormObjectConverter.Properties;
using System.Threading;

namespace FormObjectConverter
{
    public class XSLTTransformerClass
    {
        /// <summary>
        /// Four-digit year, two-digit month and day; the time format uses a 24-hour clock with
        /// minutes.
        /// </summary>
        private const String C_DATE_FORMAT = "yyyy-MM-dd";
        private const String C_TIME_FORMAT = "HH:mm";

        /// <summary>
        /// Compiled stylesheet for the first pass (XML to XForms), always loaded from embedded
        /// resources.
        /// </summary>
        private XslCompiledTransform myTransformer_xml2xforms;
        /// <summary>
        /// Compiled stylesheet for the second pass (XForms to HTML), loaded from the resources
        /// folder or from the embedded fallback.
        /// </summary>
        private XslCompiledTransform myTransformer_xformsS2html;

        private XsltArgumentList myArgs_xformsS2html;
        private XsltArgumentList myArgs_xml2xforms;

        public XSLTTransformerClass(String pResourcesFolder, XmlDocument pMetaInfoXml)
        {
            try
            {
                // Load the first sheet
                MemoryStream streamXml2Xforms = new MemoryStream(Resources.XSLT_XML2XFORMS);
                // Rewinds the stream before an XmlReader reads it.
                streamXml2Xforms.Position = 0;
                XmlReader xmlReaderXml2Xforms = XmlReader.Create(streamXml2Xforms);

                myTransformer_xml2xforms = new XslCompiledTransform();
                myTransformer_xml2xforms.Load(xmlReaderXml2Xforms);

                streamXml2Xforms.Close();

                bool isURL = false;
                string pathSeparator = @"\";

                if (pResourcesFolder.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    pathSeparator = "/";
                    isURL = true;
                }
                else
                {
                    pathSeparator = @"\";
                    isURL = false;
                }

                // Avoids a doubled separator: "C:\res" and "C:\res\" both give
                // "C:\res\xslt\interact.xsl", and a URL folder gets "/xslt/interact.xsl" the same
                // way.
                String filepathInteractXSL = pResourcesFolder + (pResourcesFolder.EndsWith(pathSeparator) ? "xslt" + pathSeparator : pathSeparator + "xslt" + pathSeparator) + "interact.xsl";

                try
                {
                    // A URL cannot be checked with File.Exists, so loading is attempted directly,
                    // and a failed load lands in the catch below with the field null.
                    if (isURL || System.IO.File.Exists(filepathInteractXSL))
                    {
                        myTransformer_xformsS2html = new XslCompiledTransform();
                        // XmlUrlResolver lets the stylesheet resolve its imports and includes
                        // relative to its own location; null settings means default XsltSettings.
                        myTransformer_xformsS2html.Load(filepathInteractXSL, null, new XmlUrlResolver());
                    }
                    else
                    {
                        myTransformer_xformsS2html = null;
                    }
                }
                catch (Exception e)
                {
                    myTransformer_xformsS2html = null;
                }

                // Reached when the file is absent or failed to load.
                if (myTransformer_xformsS2html == null)
                {
                    // Load the second sheet
                    MemoryStream streamXForms2S2Html = new MemoryStream(Resources.XSLT_XFORMS2HTML);
                    streamXForms2S2Html.Position = 0;
                    XmlReader xmlReaderXformsS2html = XmlReader.Create(streamXForms2S2Html);

                    myTransformer_xformsS2html = new XslCompiledTransform();
                    myTransformer_xformsS2html.Load(xmlReaderXformsS2html);

                    streamXForms2S2Html.Close();
                }
                

                // Preload 'first sheet' arguments
                myArgs_xml2xforms = new XsltArgumentList();
                // Captured once here, so every later transform sees the date and time of
                // construction, not of the call.
                myArgs_xml2xforms.AddParam("today", "", DateTime.Today.ToString(C_DATE_FORMAT));
                myArgs_xml2xforms.AddParam("now", "", DateTime.Now.ToString(C_TIME_FORMAT));
                // Left out entirely when no meta document is given.
                if (pMetaInfoXml != null) myArgs_xml2xforms.AddParam("metaxml", "", pMetaInfoXml);
                myArgs_xml2xforms.AddParam("answersfromfield", "", Resources.MSG_PREVIEW_ANSWERS_FROM_FIELD);

                // Preload 'second sheet' arguments
                myArgs_xformsS2html = new XsltArgumentList();
                myArgs_xformsS2html.AddParam("mode", "", "questions");
                // Backslashes become forward slashes so a local folder also works as an HTML base;
                // "C:\res" and "C:\res\" both give "C:/res/css/questions.css".
                myArgs_xformsS2html.AddParam("stylesheet", "", pResourcesFolder.Replace("\\", "/").TrimEnd('/') + "/css/questions.css");
                myArgs_xformsS2html.AddParam("commonscript", "", "support/javascript/common.js");
                // Only a culture named exactly "nl" gets nl.js; a specific culture such as "nl-NL"
                // falls to en.js.
                if (Thread.CurrentThread.CurrentUICulture.Name.Equals("nl", StringComparison.OrdinalIgnoreCase))
                    myArgs_xformsS2html.AddParam("contextscript", "", "resources/nl.js");
                else
                    myArgs_xformsS2html.AddParam("contextscript", "", "resources/en.js");
                // Unlike the stylesheet path, a trailing slash is kept as given.
                myArgs_xformsS2html.AddParam("base", "", pResourcesFolder.Replace("\\", "/"));

                myArgs_xformsS2html.AddParam("SelectedParagraphs", "", Resources.HTML_SELECTEDPARAGRAPHS);
                myArgs_xformsS2html.AddParam("AvailableParagraphs", "", Resources.HTML_AVAILABLEPARAGRAPHS);
                myArgs_xformsS2html.AddParam("LeftRightArrowHelp", "", Resources.HTML_LEFTRIGHTARROWHELP);
                myArgs_xformsS2html.AddParam("UpDownArrowHelp", "", Resources.HTML_UPDOWNARROWHELP);
                myArgs_xformsS2html.AddParam("PreviewButton", "", Resources.HTML_PREVIEWBUTTON_NAME);
                myArgs_xformsS2html.AddParam("ClearSelection", "", Resources.HTML_CLEARSELECTION_NAME);
            }
            catch (Exception e) { }
        }



        /// <summary>
        /// Same transform with debug dumps turned off.
        /// </summary>
        public bool TransformXML2HTML(Stream pInput, Stream pOutput)
        {
            return TransformXML2HTML(pInput, pOutput, false);
        }

        /// <summary>
        /// Returns true when both passes complete, false on any exception; pOutput is neither
        /// rewound nor closed, so the caller owns it.
        /// </summary>
        public bool TransformXML2HTML(Stream pInput, Stream pOutput, Boolean debug)
        {
            MemoryStream tempOutput = null;
            try
            {
                if (debug)
                {
                    // The cast requires a MemoryStream input in debug mode; any other stream
                    // throws and the method returns false.
                    File.WriteAllBytes(@"c:\input_xml.xml", ((MemoryStream)pInput).ToArray());
                }

                tempOutput = new MemoryStream();
                // Rewinds the input, since callers may hand over a stream they have just written.
                pInput.Position = 0;
                XmlReader xmlReaderInput = XmlReader.Create(pInput);
                // The XForms result is buffered in memory because the second pass needs a
                // complete, rewindable document.
                myTransformer_xml2xforms.Transform(xmlReaderInput, myArgs_xml2xforms, tempOutput);

                if (debug)
                {
                    File.WriteAllBytes(@"c:\result_xforms.xml", tempOutput.ToArray());
                }

                // assign contents of tempOutput to pOutput and close tempOutput
                tempOutput.Position = 0;
                XmlReader xmlReaderTempOutput = XmlReader.Create(tempOutput);
                // Writes the HTML straight into the caller's stream.
                myTransformer_xformsS2html.Transform(xmlReaderTempOutput, myArgs_xformsS2html, pOutput);
                tempOutput.Close();

                if (debug)
                {
                    // This cast also requires pOutput to be a MemoryStream.
                    File.WriteAllBytes(@"c:\result_html.html", ((MemoryStream)pOutput).ToArray());
                }

                return true;
            }
            catch (Exception e)
            {
                // Either pass can fail; the caller only sees false and cannot tell which pass
                // failed.
                if (tempOutput != null) tempOutput.Close();
                return false;
            }
        }
    }
}
