// Stand-in for the document services of the CCM Core server (not the real server) that 019's
// CoreComposer calls. The templates folder holds one file per document pack template,
// <project>/<template>.xml:
//   <template>
//     <slot name="Letter" coverLetter="true" format="xps">Dear {Recipient/Name},
//   ...</slot>
//   </template>
// where {a/b} is the text of the data backbone's element a/b (matched by local name) and format
// is xps, html or docx. The HTML conversion resources are <project>/<channel>.xslt and
// <project>/<brand>.css. Delivered electronic communications are written to the delivery folder.
//   BOMComposeDocumentPackTemplate: data backbone -> documentpack.zip (version, manifest.xml, files)
//   BOMRetrieveHTMLConversionResources: -> XSLT, CSS
//   BOMConvertDocToXPS: DOCX or text -> XPS, one line of text per line, 40 lines a page
//   BOMElectronicDelivery: metadata, document pack and cover letter -> <delivery folder>/<job>/
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CcmCoreServer
{
    public static class CcmServices
    {
        private static readonly XNamespace Manifest = "http://www.galtarix.com/ccm/documentPack/1.0";
        private static readonly XNamespace Xps = "http://schemas.microsoft.com/xps/2005/06";
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private const int LinesPerPage = 40;

        public static string TemplatesFolder { get; set; }

        public static string DeliveryFolder { get; set; }

        public static bool Handles(string service)
        {
            return service == "BOMComposeDocumentPackTemplate" || service == "BOMRetrieveHTMLConversionResources"
                || service == "BOMConvertDocToXPS" || service == "BOMElectronicDelivery";
        }

        public static void Run(string job, string service, List<string> arguments, BinaryReader reader, BinaryWriter writer)
        {
            try
            {
                switch (service)
                {
                    case "BOMComposeDocumentPackTemplate":
                        // repository host, port, project, template, object status, import flag
                        Compose(job, Argument(arguments, 2), Argument(arguments, 3), Argument(arguments, 5) == "True", reader, writer);
                        break;
                    case "BOMRetrieveHTMLConversionResources":
                        // repository host, port, object status, project, channel, brand
                        Download(writer, "XSLT", File.ReadAllBytes(TemplateFile(Argument(arguments, 3), Argument(arguments, 4) + ".xslt")));
                        if (Argument(arguments, 5) != null)
                        {
                            Download(writer, "CSS", File.ReadAllBytes(TemplateFile(Argument(arguments, 3), Argument(arguments, 5) + ".css")));
                        }
                        break;
                    case "BOMConvertDocToXPS":
                        byte[] document = Upload(reader, writer, "binarydocument");
                        if (document == null)
                        {
                            throw new InvalidDataException("No document was sent.");
                        }
                        Download(writer, "xpsdocument", WriteXps(ReadLines(document)));
                        break;
                    case "BOMElectronicDelivery":
                        // slots, channel, cover letter slot
                        Deliver(job, arguments, reader, writer);
                        break;
                }
                writer.Write("Done");
                writer.Write(job);
            }
            catch (Exception e) when (!(e is IOException) || e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                Console.WriteLine("Job {0}: {1} failed: {2}", job, service, e.Message);
                writer.Write("Error");
                writer.Write(e.Message);
            }
        }

        private static string Argument(List<string> arguments, int index)
        {
            return index < arguments.Count ? arguments[index] : null;
        }

        private static string TemplateFile(string project, string name)
        {
            string file = Path.Combine(TemplatesFolder, project ?? string.Empty, name ?? string.Empty);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format("Project '{0}' has no '{1}'.", project, name));
            }
            return file;
        }

        /// <summary>
        /// Asks the client for a part; null when it has none.
        /// </summary>
        private static byte[] Upload(BinaryReader reader, BinaryWriter writer, string key)
        {
            writer.Write("Upload");
            writer.Write(key);
            writer.Flush();
            long length = reader.ReadInt64();
            return length < 0 ? null : reader.ReadBytes((int)length);
        }

        private static void Download(BinaryWriter writer, string key, byte[] data)
        {
            writer.Write("Download");
            writer.Write(key);
            writer.Write((long)data.Length);
            writer.Write(data);
        }

        private static void Progress(BinaryWriter writer, string text)
        {
            writer.Write("Progress");
            writer.Write(text);
        }

        private static void Compose(string job, string project, string template, bool importDocuments, BinaryReader reader, BinaryWriter writer)
        {
            XElement definition = XDocument.Load(TemplateFile(project, template + ".xml")).Root;
            byte[] databackbone = Upload(reader, writer, "databackbonexml");
            if (databackbone == null)
            {
                throw new InvalidDataException("No data backbone was sent.");
            }
            XElement data;
            using (var stream = new MemoryStream(databackbone))
            {
                data = XDocument.Load(stream).Root;
            }
            if (importDocuments && Upload(reader, writer, "importdocuments") == null)
            {
                throw new InvalidDataException("The import documents were announced but not sent.");
            }
            Progress(writer, string.Format("Composing {0}/{1}", project, template));

            var manifest = new XElement(Manifest + "manifest");
            using (var pack = new MemoryStream())
            {
                using (var zip = new ZipArchive(pack, ZipArchiveMode.Create, true))
                {
                    AddEntry(zip, "version", Encoding.ASCII.GetBytes("1\r\n"));
                    foreach (XElement slot in definition.Elements("slot"))
                    {
                        string name = (string)slot.Attribute("name");
                        string format = ((string)slot.Attribute("format") ?? "xps").ToLowerInvariant();
                        string[] lines = Fill(slot.Value, data).Replace("\r\n", "\n").Split('\n');
                        string file = name + "." + format;
                        byte[] content = format == "html" ? WriteHtml(lines) : format == "docx" ? WriteDocx(lines) : WriteXps(lines);
                        AddEntry(zip, file, content);
                        var item = new XElement(Manifest + "item", new XAttribute("name", name));
                        if ((bool?)slot.Attribute("coverLetter") == true)
                        {
                            item.Add(new XAttribute("coverLetter", "true"));
                        }
                        item.Add(new XElement(Manifest + "documentTemplate", new XAttribute("name", template)),
                            new XElement(Manifest + "result",
                                new XElement(Manifest + "document", new XAttribute("format", format), file)));
                        manifest.Add(item);
                    }
                    AddEntry(zip, "manifest.xml", Encoding.UTF8.GetBytes(manifest.ToString()));
                }
                Download(writer, "documentpack.zip", pack.ToArray());
            }
        }

        /// <summary>
        /// {a/b} takes the text of the first element a (at any depth below the data backbone's
        /// root) with a child b, matched by local name; a path that matches nothing gives "".
        /// </summary>
        private static string Fill(string text, XElement data)
        {
            return Regex.Replace(text, @"\{([^{}]+)\}", m =>
            {
                string[] steps = m.Groups[1].Value.Trim().Split('/');
                IEnumerable<XElement> current = data.DescendantsAndSelf().Where(e => e.Name.LocalName == steps[0]);
                foreach (string step in steps.Skip(1))
                {
                    current = current.SelectMany(e => e.Elements().Where(c => c.Name.LocalName == step));
                }
                XElement found = current.FirstOrDefault();
                return found == null ? string.Empty : found.Value;
            });
        }

        private static void Deliver(string job, List<string> arguments, BinaryReader reader, BinaryWriter writer)
        {
            string folder = Path.Combine(DeliveryFolder, job);
            Directory.CreateDirectory(folder);
            byte[] pack = Upload(reader, writer, "documentpack");
            if (pack == null)
            {
                throw new InvalidDataException("No document pack was sent.");
            }
            File.WriteAllBytes(Path.Combine(folder, "documentpack.zip"), pack);
            byte[] metadata = Upload(reader, writer, "metadata");
            if (metadata != null)
            {
                File.WriteAllBytes(Path.Combine(folder, "metadata.xml"), metadata);
            }
            byte[] coverLetter = Upload(reader, writer, "coverletter");
            if (coverLetter != null)
            {
                File.WriteAllBytes(Path.Combine(folder, "coverletter.zip"), coverLetter);
            }
            File.WriteAllLines(Path.Combine(folder, "delivery.txt"), new[]
            {
                "slots=" + Argument(arguments, 0),
                "channel=" + Argument(arguments, 1),
                "coverletterslot=" + Argument(arguments, 2)
            });
            Progress(writer, string.Format("Delivered {0} on channel {1}", job, Argument(arguments, 1)));
        }

        private static void AddEntry(ZipArchive zip, string name, byte[] content)
        {
            using (Stream stream = zip.CreateEntry(name).Open())
            {
                stream.Write(content, 0, content.Length);
            }
        }

        /// <summary>
        /// The paragraphs of a DOCX, or the lines of any other file read as text.
        /// </summary>
        private static string[] ReadLines(byte[] document)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(document), ZipArchiveMode.Read))
                {
                    ZipArchiveEntry body = zip.GetEntry("word/document.xml");
                    if (body != null)
                    {
                        XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                        using (Stream stream = body.Open())
                        {
                            return XDocument.Load(stream).Descendants(w + "p")
                                .Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value))).ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
            }
            return Encoding.UTF8.GetString(document).Replace("\r\n", "\n").Split('\n');
        }

        /// <summary>
        /// A Word document with one paragraph per line.
        /// </summary>
        private static byte[] WriteDocx(string[] lines)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            using (var package = new MemoryStream())
            {
                using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
                {
                    AddEntry(zip, "[Content_Types].xml", Encoding.UTF8.GetBytes(
                        "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                        + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                        + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                        + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>"));
                    AddEntry(zip, "_rels/.rels", Encoding.UTF8.GetBytes(
                        "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                        + "<Relationship Id=\"R0\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>"));
                    AddEntry(zip, "word/document.xml", Encoding.UTF8.GetBytes(new XElement(w + "document", new XAttribute(XNamespace.Xmlns + "w", w),
                        new XElement(w + "body", lines.Select(l => new XElement(w + "p", new XElement(w + "r", new XElement(w + "t", l)))))).ToString()));
                }
                return package.ToArray();
            }
        }

        private static byte[] WriteHtml(string[] lines)
        {
            var html = new XElement("html", new XElement("body", lines.Select(l => new XElement("p", l))));
            return Encoding.UTF8.GetBytes(html.ToString());
        }

        /// <summary>
        /// An XPS package (A4 pages, DejaVu Sans 12pt) with one Glyphs run per line.
        /// </summary>
        private static byte[] WriteXps(string[] lines)
        {
            using (var package = new MemoryStream())
            {
                using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
                {
                    AddEntry(zip, "[Content_Types].xml", Encoding.UTF8.GetBytes(
                        "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                        + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                        + "<Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/>"
                        + "<Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/>"
                        + "<Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/>"
                        + "<Default Extension=\"ttf\" ContentType=\"application/vnd.ms-opentype\"/></Types>"));
                    AddEntry(zip, "_rels/.rels", Encoding.UTF8.GetBytes(
                        "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                        + "<Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\"/></Relationships>"));
                    AddEntry(zip, "FixedDocumentSequence.fdseq", Encoding.UTF8.GetBytes(
                        new XElement(Xps + "FixedDocumentSequence", new XElement(Xps + "DocumentReference", new XAttribute("Source", "/Documents/1/FixedDocument.fdoc"))).ToString()));
                    AddEntry(zip, "Resources/DejaVuSans.ttf", File.ReadAllBytes(FontFile));
                    var document = new XElement(Xps + "FixedDocument");
                    int pages = Math.Max(1, (lines.Length + LinesPerPage - 1) / LinesPerPage);
                    for (int page = 1; page <= pages; page++)
                    {
                        var fixedPage = new XElement(Xps + "FixedPage", new XAttribute("Width", "793.76"), new XAttribute("Height", "1122.56"),
                            new XAttribute(XNamespace.Xml + "lang", "en-US"));
                        int line = 0;
                        foreach (string text in lines.Skip((page - 1) * LinesPerPage).Take(LinesPerPage))
                        {
                            line++;
                            if (text.Trim().Length > 0)
                            {
                                fixedPage.Add(new XElement(Xps + "Glyphs", new XAttribute("Fill", "#FF000000"), new XAttribute("FontUri", "/Resources/DejaVuSans.ttf"),
                                    new XAttribute("FontRenderingEmSize", "16"), new XAttribute("OriginX", "96"), new XAttribute("OriginY", (96 + 24 * line).ToString()),
                                    new XAttribute("UnicodeString", text)));
                            }
                        }
                        AddEntry(zip, "Documents/1/Pages/" + page + ".fpage", Encoding.UTF8.GetBytes(fixedPage.ToString()));
                        AddEntry(zip, "Documents/1/Pages/_rels/" + page + ".fpage.rels", Encoding.UTF8.GetBytes(
                            "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                            + "<Relationship Id=\"F0\" Type=\"http://schemas.microsoft.com/xps/2005/06/required-resource\" Target=\"/Resources/DejaVuSans.ttf\"/></Relationships>"));
                        document.Add(new XElement(Xps + "PageContent", new XAttribute("Source", "Pages/" + page + ".fpage")));
                    }
                    AddEntry(zip, "Documents/1/FixedDocument.fdoc", Encoding.UTF8.GetBytes(document.ToString()));
                }
                return package.ToArray();
            }
        }
    }
}
