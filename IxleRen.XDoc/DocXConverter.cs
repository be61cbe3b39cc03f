// XDoc's DOCX converter: the text and the HTML of a DOCX file, read with DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace IxleRen.XDoc.DocXConverter
{
    /// <summary>
    /// What ends a paragraph and what a line break within a paragraph becomes in the text.
    /// </summary>
    public class DocXToTextOptions
    {
        public DocXToTextOptions(string paragraphSeparator, string lineBreak)
        {
            ParagraphSeparator = paragraphSeparator;
            LineBreak = lineBreak;
        }

        public string ParagraphSeparator { get; set; }

        public string LineBreak { get; set; }
    }

    public static class DocXConverter
    {
        /// <summary>
        /// The text of the body: paragraphs in order (those of table cells too), tabs as tabs.
        /// </summary>
        public static string ConvertToText(string docXFileName, DocXToTextOptions options)
        {
            // The file is opened read-only, and the package is disposed once the whole text is
            // built.
            using (WordprocessingDocument package = WordprocessingDocument.Open(docXFileName, false))
            {
                StringBuilder text = new StringBuilder();
                foreach (Paragraph paragraph in package.MainDocumentPart.Document.Body.Descendants<Paragraph>())
                {
                    // Every element under the paragraph is visited, so text inside hyperlinks and
                    // other nested elements is included. Other element kinds add nothing.
                    foreach (OpenXmlElement element in paragraph.Descendants())
                    {
                        if (element is Text)
                        {
                            text.Append(((Text)element).Text);
                        }
                        else if (element is TabChar)
                        {
                            text.Append('\t');
                        }
                        else if (element is Break || element is CarriageReturn)
                        {
                            text.Append(options.LineBreak);
                        }
                    }
                    // The separator follows every paragraph, the last one too: with "\r\n",
                    // paragraphs "A" and "B" give "A\r\nB\r\n".
                    text.Append(options.ParagraphSeparator);
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Writes the text to a file in the encoding of that name (UTF-8 when empty).
        /// </summary>
        public static void ConvertToText(string docXFileName, string textFileName, string encoding, string newLine)
        {
            // The same newLine ends paragraphs and stands for line breaks inside them.
            string text = ConvertToText(docXFileName, new DocXToTextOptions(newLine, newLine));
            // Encoding.GetEncoding takes a name such as "utf-16" and throws ArgumentException for
            // an unknown one. Encoding.UTF8 writes a byte order mark.
            File.WriteAllText(textFileName, text, string.IsNullOrEmpty(encoding) ? Encoding.UTF8 : Encoding.GetEncoding(encoding));
        }

        /// <summary>
        /// Writes the HTML of the document; with saveImages its pictures go to the folder
        /// "name_files" beside the HTML file and are shown from there, else they are left out.
        /// </summary>
        public static void ConvertToHtmlAndSaveToFile(string docXFileName, string htmlFileName, bool saveImages)
        {
            // For "c:\out\report.html" the folder is "report_files", and a picture "image1.png" is
            // shown from "report_files/image1.png". WriteHtml places that folder beside the HTML
            // file.
            string folder = Path.GetFileNameWithoutExtension(htmlFileName) + "_files";
            // A null image source makes WriteRun skip drawings, so without saveImages no picture
            // files are written.
            WriteHtml(docXFileName, htmlFileName, saveImages ? (Func<string, string>)(name => folder + "/" + name) : null, folder);
        }

        /// <summary>
        /// Writes the HTML for the body of an e-mail: its pictures are saved beside the HTML file
        /// and shown as "cid:" + their file name, the id under which they go along with the mail.
        /// </summary>
        public static void ConvertToHtmlMail(string docXFileName, string htmlFileName)
        {
            // A null folder makes the pictures go straight into the HTML file's folder.
            WriteHtml(docXFileName, htmlFileName, name => "cid:" + name, null);
        }

        private static void WriteHtml(string docXFileName, string htmlFileName, Func<string, string> imageSource, string imageFolder)
        {
            // GetFullPath makes a bare file name relative to the current directory, so it still
            // gets a folder.
            string htmlFolder = Path.GetDirectoryName(Path.GetFullPath(htmlFileName));
            string imagePath = imageFolder == null ? htmlFolder : Path.Combine(htmlFolder, imageFolder);
            using (WordprocessingDocument package = WordprocessingDocument.Open(docXFileName, false))
            {
                MainDocumentPart main = package.MainDocumentPart;
                StringBuilder html = new StringBuilder("<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\" /></head>\n<body>\n");
                // Only top-level paragraphs and tables are written; other body children, such as
                // section properties, are skipped.
                foreach (OpenXmlElement block in main.Document.Body.Elements())
                {
                    if (block is Paragraph)
                    {
                        WriteParagraph(html, (Paragraph)block, main, imageSource, imagePath);
                    }
                    else if (block is Table)
                    {
                        html.Append("<table border=\"1\">\n");
                        foreach (TableRow row in block.Elements<TableRow>())
                        {
                            html.Append("<tr>");
                            foreach (TableCell cell in row.Elements<TableCell>())
                            {
                                html.Append("<td>");
                                // Only a cell's direct paragraphs are written, so a table nested
                                // inside a cell is not.
                                foreach (Paragraph paragraph in cell.Elements<Paragraph>())
                                {
                                    WriteParagraph(html, paragraph, main, imageSource, imagePath);
                                }
                                html.Append("</td>");
                            }
                            html.Append("</tr>\n");
                        }
                        html.Append("</table>\n");
                    }
                }
                html.Append("</body>\n</html>\n");
                // UTF8Encoding(false) writes no byte order mark; the head declares the charset
                // instead.
                File.WriteAllText(htmlFileName, html.ToString(), new UTF8Encoding(false));
            }
        }

        private static void WriteParagraph(StringBuilder html, Paragraph paragraph, MainDocumentPart main, Func<string, string> imageSource, string imagePath)
        {
            // The style id stored in the paragraph properties, or empty when there is none.
            string style = paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.ParagraphStyleId != null
                ? paragraph.ParagraphProperties.ParagraphStyleId.Val.Value : string.Empty;
            // Only "Heading" followed by a single digit from 1 to 6 becomes a heading. "Heading2"
            // gives h2, and "heading3" gives h3 because the prefix test ignores case. "Heading10"
            // or "Title" give p.
            string tag = style.StartsWith("Heading", StringComparison.OrdinalIgnoreCase) && style.Length == 8 && char.IsDigit(style[7]) && style[7] >= '1' && style[7] <= '6'
                ? "h" + style[7] : "p";
            html.Append("<" + tag + ">");
            // Only direct runs and hyperlinks are written; other paragraph children add nothing.
            foreach (OpenXmlElement element in paragraph.Elements())
            {
                if (element is Run)
                {
                    WriteRun(html, (Run)element, main, imageSource, imagePath);
                }
                else if (element is Hyperlink)
                {
                    Hyperlink link = (Hyperlink)element;
                    // An external link resolves its relationship id to the target URI. Without an
                    // id or a matching relationship, the link points at its anchor inside the
                    // document, e.g. "#_Toc1", or at just "#" when there is no anchor.
                    HyperlinkRelationship target = link.Id == null ? null : main.HyperlinkRelationships.FirstOrDefault(r => r.Id == link.Id.Value);
                    html.Append("<a href=\"" + WebUtility.HtmlEncode(target != null ? target.Uri.ToString() : "#" + link.Anchor) + "\">");
                    foreach (Run run in link.Elements<Run>())
                    {
                        WriteRun(html, run, main, imageSource, imagePath);
                    }
                    html.Append("</a>");
                }
            }
            html.Append("</" + tag + ">\n");
        }

        private static void WriteRun(StringBuilder html, Run run, MainDocumentPart main, Func<string, string> imageSource, string imagePath)
        {
            RunProperties properties = run.RunProperties;
            List<string> tags = new List<string>();
            // A Bold element with no value means on, as does an explicit true; an explicit false
            // adds no tag.
            if (properties != null && properties.Bold != null && (properties.Bold.Val == null || properties.Bold.Val.Value))
            {
                tags.Add("b");
            }
            if (properties != null && properties.Italic != null && (properties.Italic.Val == null || properties.Italic.Val.Value))
            {
                tags.Add("i");
            }
            // Underline counts only when it has a value other than None.
            if (properties != null && properties.Underline != null && properties.Underline.Val != null && properties.Underline.Val.Value != UnderlineValues.None)
            {
                tags.Add("u");
            }
            // Tags open in b, i, u order and close in reverse at the end, so they nest properly.
            foreach (string tag in tags)
            {
                html.Append("<" + tag + ">");
            }
            foreach (OpenXmlElement element in run.Elements())
            {
                if (element is Text)
                {
                    html.Append(WebUtility.HtmlEncode(((Text)element).Text));
                }
                else if (element is TabChar)
                {
                    html.Append("&#9;");
                }
                else if (element is Break || element is CarriageReturn)
                {
                    html.Append("<br />");
                }
                else if (element is Drawing && imageSource != null)
                {
                    // Each picture that the drawing references by relationship id is copied out of
                    // the package.
                    foreach (DocumentFormat.OpenXml.Drawing.Blip blip in element.Descendants<DocumentFormat.OpenXml.Drawing.Blip>())
                    {
                        ImagePart image = blip.Embed == null ? null : main.GetPartById(blip.Embed.Value) as ImagePart;
                        if (image != null)
                        {
                            // The file takes the part's own name, e.g. "image1.png" for part
                            // "/word/media/image1.png". A picture that appears twice is written
                            // twice to the same file.
                            string name = Path.GetFileName(image.Uri.OriginalString);
                            // The folder is created only once a picture is found, so a document
                            // without pictures leaves no folder; creating a folder that exists
                            // does nothing.
                            Directory.CreateDirectory(imagePath);
                            using (Stream source = image.GetStream())
                            using (FileStream target = File.Create(Path.Combine(imagePath, name)))
                            {
                                source.CopyTo(target);
                            }
                            html.Append("<img src=\"" + WebUtility.HtmlEncode(imageSource(name)) + "\" alt=\"" + WebUtility.HtmlEncode(name) + "\" />");
                        }
                    }
                }
            }
            for (int i = tags.Count - 1; i >= 0; i--)
            {
                html.Append("</" + tags[i] + ">");
            }
        }
    }
}
