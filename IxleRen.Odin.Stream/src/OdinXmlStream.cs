/*
 * Writes or reads one stream file, depending on the mode given to Open. In Create mode an
 * XmlWriter starts the root "odinstream" element; callers write stacks and envelopes through
 * Writer, add documents with AddDocumentToStream and finish with WriteStreamInfos. In ReadOnly
 * mode the whole file is loaded into an XDocument that GetStreamInfos and VirtualBinList read.
 * Close ends the document and drops both, and Open calls it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Odin.Omr;
using IxleRen.Odin.RuntimeObjects;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// The XML print stream of a stack (a .str file): "stack" and "envelope" elements that the
	/// stream writer opens and closes, the "document" elements with their pages inside them, and
	/// at the end the "streaminfo" element with what the stream uses. Written in Create mode, read
	/// back in ReadOnly mode.
	/// </summary>
	public class OdinXmlStream : IDisposable
	{
		private XmlWriter fWriter;
		private XDocument fDocument;

		public string FileName { get; private set; }

		public void Open(string fileName, OdinStreamMode mode)
		{
			// A writer left open from an earlier Open is finished and closed here, before the new
			// file is opened.
			Close();
			FileName = fileName;
			if (mode == OdinStreamMode.Create)
			{
				fWriter = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true });
				fWriter.WriteStartElement("odinstream");
			}
			else
			{
				// The whole file is loaded into memory. The writer stays null, so Writer throws in
				// this mode.
				fDocument = XDocument.Load(fileName);
			}
		}

		/// <summary>The writer of a stream opened in Create mode.</summary>
		public XmlWriter Writer
		{
			get
			{
				if (fWriter == null)
				{
					throw new InvalidOperationException("The stream is not open for writing.");
				}
				return fWriter;
			}
		}

		internal XDocument Document
		{
			get
			{
				if (fDocument == null)
				{
					throw new InvalidOperationException("The stream is not open for reading.");
				}
				return fDocument;
			}
		}

		public OdinXmlStreamDocument CreateDocument()
		{
			return new OdinXmlStreamDocument();
		}

		public void AddDocumentToStream(OdinXmlStreamDocument document)
		{
			XmlWriter w = Writer;
			w.WriteStartElement("document");
			// Missing strings are written as empty attributes rather than left out, so every
			// document element carries the same attributes.
			w.WriteAttributeString("id", document.Id ?? string.Empty);
			w.WriteAttributeString("counter", XmlConvert.ToString(document.DocumentCounter));
			w.WriteAttributeString("file", document.FileName ?? string.Empty);
			w.WriteAttributeString("docfile", document.DocumentFileName ?? string.Empty);
			// Overlay and overlay mode are written only together, and only when an overlay file is
			// set.
			if (!string.IsNullOrEmpty(document.OverlayFileName))
			{
				w.WriteAttributeString("overlay", document.OverlayFileName);
				w.WriteAttributeString("overlaymode", document.OverlayMode.ToString());
			}
			w.WriteAttributeString("duplex", document.Duplex.ToString());
			w.WriteAttributeString("firstbin", document.FirstInputBin ?? string.Empty);
			w.WriteAttributeString("nextbin", document.NextInputBin ?? string.Empty);
			w.WriteAttributeString("copies", XmlConvert.ToString(document.Copies));
			int number = 0;
			foreach (OdinXmlStreamPage page in document.Pages)
			{
				w.WriteStartElement("page");
				// Page numbers in the file start at 1, while marks are kept by page index from 0,
				// hence number - 1 below.
				w.WriteAttributeString("nr", XmlConvert.ToString(++number));
				w.WriteAttributeString("counter", XmlConvert.ToString(page.PageCounter));
				w.WriteAttributeString("width", XmlConvert.ToString(page.Width));
				w.WriteAttributeString("height", XmlConvert.ToString(page.Height));
				w.WriteAttributeString("omr", XmlConvert.ToString(page.OmrValue));
				if (!string.IsNullOrEmpty(page.ExtendedText))
				{
					// The extended text becomes the page element's text, ahead of its mark
					// elements.
					w.WriteString(page.ExtendedText);
				}
				foreach (System.Xml.Linq.XElement mark in document.GetPageMarks(number - 1))
				{
					mark.WriteTo(w);
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes what the stream uses, after its stacks.
		/// </summary>
		public void WriteStreamInfos(OdinStreamInfo info, OdinOmrSettings omrSettings)
		{
			XmlWriter w = Writer;
			w.WriteStartElement("streaminfo");
			// These are the stream-wide counters, not those of a single stack.
			w.WriteAttributeString("pages", XmlConvert.ToString(info.TotalStreamPages));
			w.WriteAttributeString("sheets", XmlConvert.ToString(info.TotalSheets));
			foreach (KeyValuePair<string, object> property in info.Properties)
			{
				w.WriteStartElement("property");
				w.WriteAttributeString("name", property.Key);
				// Values are written in the invariant culture. Reading them back gives strings, so
				// OMRCode 5u comes back as "5".
				w.WriteAttributeString("value", Convert.ToString(property.Value, CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			Write(w, "printer", info.Printers);
			Write(w, "form", info.Forms);
			Write(w, "tray", info.Trays);
			Write(w, "document", info.AdditionalDocuments);
			Write(w, "image", info.Images);
			foreach (OdinVirtualBinList bins in info.VirtualBinLists)
			{
				w.WriteStartElement("bins");
				w.WriteAttributeString("printer", bins.PrinterName);
				foreach (OdinInputBin bin in bins)
				{
					w.WriteStartElement("bin");
					w.WriteAttributeString("name", bin.ObjectName);
					w.WriteAttributeString("next", bin.NextInputBin ?? string.Empty);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			if (omrSettings != null)
			{
				w.WriteStartElement("omr");
				w.WriteAttributeString("name", omrSettings.Name ?? string.Empty);
				// Each OMR value becomes an attribute named by its key, next to "name".
				foreach (KeyValuePair<string, int> value in omrSettings.Values)
				{
					w.WriteAttributeString(value.Key, XmlConvert.ToString(value.Value));
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private static void Write(XmlWriter w, string element, IEnumerable<string> names)
		{
			foreach (string name in names)
			{
				w.WriteStartElement(element);
				w.WriteAttributeString("name", name);
				w.WriteEndElement();
			}
		}

		private XElement StreamInfoElement
		{
			// A stream without a streaminfo element reads as an empty one, so the readers return
			// empty results instead of failing.
			get { return Document.Root.Element("streaminfo") ?? new XElement("streaminfo"); }
		}

		/// <summary>
		/// What a stream opened for reading uses: its properties, printers, forms, trays,
		/// additional documents and images.
		/// </summary>
		public OdinStreamInfo GetStreamInfos()
		{
			XElement element = StreamInfoElement;
			OdinStreamInfo info = new OdinStreamInfo { StreamFileName = FileName };
			foreach (XElement property in element.Elements("property"))
			{
				// The pages and sheets attributes and the bins are not read here; VirtualBinList
				// reads the bins.
				info.SetProperty((string)property.Attribute("name"), (string)property.Attribute("value"));
			}
			foreach (XElement e in element.Elements("printer")) info.AddPrinter((string)e.Attribute("name"));
			foreach (XElement e in element.Elements("form")) info.AddForm((string)e.Attribute("name"));
			foreach (XElement e in element.Elements("tray")) info.AddTray((string)e.Attribute("name"));
			foreach (XElement e in element.Elements("document")) info.AddDocument((string)e.Attribute("name"), 0);
			foreach (XElement e in element.Elements("image")) info.AddImage((string)e.Attribute("name"));
			return info;
		}

		/// <summary>
		/// The input bins of the printer the stream was made for; null when it records none.
		/// </summary>
		public OdinVirtualBinList VirtualBinList
		{
			get
			{
				// Only the first bins element is read, even when one was written per printer.
				XElement bins = StreamInfoElement.Element("bins");
				if (bins == null)
				{
					return null;
				}
				OdinVirtualBinList list = new OdinVirtualBinList { PrinterName = (string)bins.Attribute("printer") };
				list.AddRange(bins.Elements("bin").Select(b => new OdinInputBin { ObjectName = (string)b.Attribute("name"), NextInputBin = (string)b.Attribute("next") }));
				return list;
			}
		}

		public void Close()
		{
			if (fWriter != null)
			{
				// WriteEndDocument closes every element still open, including the root, before the
				// file is closed.
				fWriter.WriteEndDocument();
				fWriter.Close();
				fWriter = null;
			}
			fDocument = null;
		}

		public void Dispose()
		{
			Close();
		}
	}
}
