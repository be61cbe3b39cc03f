/*
 * Parses a legacy CCM request XML, checking its root and reading its version, reference and
 * correspondence pack. It then distributes a document pack by writing an Odin process with one
 * document entry per slot for each output target. Source files of the chosen alternatives are
 * copied, renamed on name collisions, into a folder named after the process id under the Odin
 * folder. The process itself is serialized as XML beside that folder. Distribute relies on the
 * CorrespondencePack and Reference set by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using IxleRen.Common.Types;


namespace IxleRen.CCM.Legacy
{
	internal class LegacyRequest
	{
		public CorrespondencePack CorrespondencePack { get; private set; }

		public string Reference { get; private set; }

		public int Version { get; private set; }


		public LegacyRequest(string requestXml)
		{
			var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
			XDocument requestDocument;
			using (var reader = XmlReader.Create(new StringReader(requestXml), readerSettings))
				requestDocument = XDocument.Load(reader);
			// The root must be Request in the CCM namespace. Version and Reference are required,
			// with Version parsed by int.Parse, and exactly one CorrespondencePack child must
			// exist because optional is false.
			var rootXml = XmlUtil.GetRoot(requestDocument, CcmNamespaces.Ccm, "Request");
			Version = XmlUtil.GetAttribute(rootXml, "Version", int.Parse);
			Reference = XmlUtil.GetAttribute(rootXml, "Reference");
			var correspondencePackXml = XmlUtil.GetSubElement(rootXml, CcmNamespaces.Ccm, "CorrespondencePack", false);
			CorrespondencePack = new CorrespondencePack(correspondencePackXml);
		}


		public void Distribute(DocumentPack pack, string jobId, string odinFolder)
		{
			var process = CorrespondencePack.CreateOdinProcess(Reference, jobId);
			var alternativeFiles = new Dictionary<string, string>();

			// The array holds slots times targets entries; for example, 3 slots and 2 targets give
			// 6. It is filled target by target, with index continuing across targets while the
			// sequence number restarts at 1 for each target.
			process.Documents = new LegacyOdinProcessDocumentInfo[pack.Slots.Count * CorrespondencePack.OutputTargets.Count];
			process.BundleDocCount = process.Documents.Length;
			int index = 0;
			var usedFileNames = new HashSet<string>();
			foreach (var outputTarget in CorrespondencePack.OutputTargets)
			{
				int sequenceNumber = 1;
				// Custom attributes are built once per target channel, and that one array is
				// shared by every document of the target.
				var customs = CorrespondencePack.CreateOdinCustoms(outputTarget.Channel).ToArray();
				foreach (var slot in pack.Slots)
				{
					process.Documents[index] = CreateOdinDocument(slot, outputTarget, CorrespondencePack.DocumentPack, sequenceNumber, customs, alternativeFiles, usedFileNames);
					++index;
					++sequenceNumber;
				}
			}

			var docFolder = Path.Combine(odinFolder, process.Id);
			// The folder must exist before copying. The two-argument File.Copy does not overwrite,
			// so an existing file with the same name throws.
			Directory.CreateDirectory(docFolder);

			foreach (var kvp in alternativeFiles)
				File.Copy(kvp.Key, Path.Combine(docFolder, kvp.Value));

			var ser = new XmlSerializer(typeof(LegacyOdinProcessInfo));
			using (var writer = XmlWriter.Create(Path.Combine(odinFolder, process.Id + ".xml")))
			{
				ser.Serialize(writer, process);
				writer.Close();
			}
		}


		private static LegacyOdinProcessDocumentInfo CreateOdinDocument(Slot slot, OutputTarget target, string packName,
		                                                                int sequenceNumber,
		                                                                LegacyOdinProcessDocumentCustomInfo[] customs,
		                                                                IDictionary<string, string> alternativeFiles, ISet<string> usedFileNames)
		{
			var alternative = GetAlternativeForChannel(slot, target.Channel);

			var doc = new LegacyOdinProcessDocumentInfo();

			doc.DocumentType = (int)ConvertToDocumentType(alternative.Format);
			doc.FileName = GetOrRegisterUniqueFileName(alternative.File, alternativeFiles, usedFileNames);
			doc.DirectPrint = target.Instant ? "1" : "0";
			string device = target.Device ?? string.Empty;
			doc.PrinterName = device;
			doc.PrinterType = (int)target.OdinPrinterType;
			doc.ToArchive = target.Archive ? "1" : "0";
			doc.BundleSequence = sequenceNumber;
			doc.DocumentName = slot.DefaultDocument.TemplateName;
			doc.DocumentTitle = slot.DefaultDocument.TemplateName;
			// The form name joins the pack name, template name and device with tabs; a null device
			// has already been replaced by an empty string.
			doc.FormName = packName + "\t" + slot.DefaultDocument.TemplateName + "\t" + device;
			doc.DocumentCustomAttributes = customs;

			return doc;
		}

		/// <summary>
		/// The Email channel is matched ignoring case. For email, a cover-letter slot needs an HTML
		/// alternative and any other slot takes its first alternative. Every other channel takes
		/// the first Docx or Pdf alternative in list order, and a missing match throws
		/// CcmException.
		/// </summary>
		private static Alternative GetAlternativeForChannel(Slot slot, string channel)
		{
			if (channel.Equals("Email", StringComparison.OrdinalIgnoreCase))
			{
				if (slot.CoverLetter)
				{
					foreach (var alternative in slot.DefaultDocument.Alternatives)
						if (alternative.Format == DocumentFormat.Html)
							return alternative;
					throw new CcmException("Cannot email document pack, because cover letter '{0}' has no HTML version.", slot.Name);
				}

				return slot.DefaultDocument.Alternatives[0];
			}

			foreach (var alternative in slot.DefaultDocument.Alternatives)
				if (alternative.Format == DocumentFormat.Docx || alternative.Format == DocumentFormat.Pdf)
					return alternative;
			throw new CcmException("Cannot print document pack, because document '{0}' has no docx or pdf version.", slot.Name);
		}

		/// <summary>
		/// Maps each source path to one file name in the process folder: a repeated source reuses
		/// its earlier name, and a new source whose name is taken gets a numeric suffix. For
		/// example, if a.pdf is used, the next distinct a.pdf source becomes a1.pdf, then a2.pdf.
		/// The set created in Distribute compares names case-sensitively.
		/// </summary>
		private static string GetOrRegisterUniqueFileName(string alternativeSourceFile, IDictionary<string, string> registered, ISet<string> used)
		{
			string alternativeFileName;
			if (!registered.TryGetValue(alternativeSourceFile, out alternativeFileName))
			{
				alternativeFileName = Path.GetFileName(alternativeSourceFile);
				if (used.Contains(alternativeFileName))
				{
					string name = Path.GetFileNameWithoutExtension(alternativeSourceFile);
					string extension = Path.GetExtension(alternativeSourceFile);
					int i = 1;
					do
						alternativeFileName = name + i++.ToString(CultureInfo.InvariantCulture) + extension;
					while (used.Contains(alternativeFileName));
				}
				if (alternativeFileName == null)
					throw new InvalidOperationException("Alternative Source File was invalid");
				used.Add(alternativeFileName);
				registered.Add(alternativeSourceFile, alternativeFileName);
			}

			return alternativeFileName;
		}

		/// <summary>
		/// Only Docx, Pdf and Html map directly; every other format, including Unknown, falls back
		/// to Doc.
		/// </summary>
		private static DocumentType ConvertToDocumentType(DocumentFormat format)
		{
			switch (format)
			{
				case DocumentFormat.Docx:
					return DocumentType.Docx;
				case DocumentFormat.Pdf:
					return DocumentType.Pdf;
				case DocumentFormat.Html:
					return DocumentType.Html;
				default:
					return DocumentType.Doc;
			}
		}
	}
}
