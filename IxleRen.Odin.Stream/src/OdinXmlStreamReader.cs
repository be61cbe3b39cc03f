/*
 * Writes and reads the side files of an Odin print stream. OdinXmlStreamDescription writes a .dsc
 * file with an "odindescription" root, in which "stack" and "envelope" elements stay open between
 * their Start and End calls so that later elements nest inside them, and each job is written as
 * one complete element; every element carries its data as "field" elements. OdinXmlStreamReader
 * opens the stream read-only and loads the .dsc beside it into a lookup keyed by kind and id. Its
 * enumerator then walks the stream's documents in order. Before each document it raises StackStart
 * and EnvelopeStart when the enclosing element changes, and JobStart always, then builds an
 * OdinXmlStreamDocument. Initialize must come before DocumentEnumerator, because the enumerator
 * reads Stream.Document.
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
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// The description of a stream (a .dsc file beside the .str file): the data of its stack, of
	/// each envelope and of each job, as "field" elements.
	/// </summary>
	public class OdinXmlStreamDescription : IDisposable
	{
		/// <summary>
		/// Created by Open, which must come before any write; Close sets it back to null, so a
		/// second Close or a Dispose after Close does nothing.
		/// </summary>
		private XmlWriter fWriter;

		public void Open(string fileName, OdinStreamMode mode)
		{
			// Only Create is accepted; the description is read back in
			// OdinXmlStreamReader.Initialize.
			if (mode != OdinStreamMode.Create)
			{
				throw new NotSupportedException("A description is read by OdinXmlStreamReader.");
			}
			fWriter = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true });
			fWriter.WriteStartElement("odindescription");
		}

		/// <summary>
		/// Writes one "field" element for each name the row enumerates; a null value is written as
		/// an empty string, so the value attribute is always present.
		/// </summary>
		private void WriteFields(IOdinReadOnlyDataRow row)
		{
			IEnumerator names = row.GetFieldNameEnumerator();
			while (names.MoveNext())
			{
				string name = Convert.ToString(names.Current, CultureInfo.InvariantCulture);
				fWriter.WriteStartElement("field");
				fWriter.WriteAttributeString("name", name);
				fWriter.WriteAttributeString("value", row.GetValue(name) ?? string.Empty);
				fWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// The stack element is left open, so that envelope and job elements written before
		/// WriteStackDataEnd nest inside it; envelopes work the same way.
		/// </summary>
		public void WriteStackDataStart(OdinStack stack)
		{
			fWriter.WriteStartElement("stack");
			WriteFields(stack.StackDataRow);
		}

		public void WriteStackDataEnd()
		{
			fWriter.WriteEndElement();
		}

		public void WriteEnvelopeDataStart(EnvelopeDataRow envelope)
		{
			fWriter.WriteStartElement("envelope");
			WriteFields(envelope);
		}

		public void WriteEnvelopeDataEnd()
		{
			fWriter.WriteEndElement();
		}

		public void WriteJobData(JobDataRow job)
		{
			fWriter.WriteStartElement("job");
			WriteFields(job);
			fWriter.WriteEndElement();
		}

		public void Close()
		{
			if (fWriter != null)
			{
				// WriteEndDocument also closes any stack or envelope element whose End call was
				// never made.
				fWriter.WriteEndDocument();
				fWriter.Close();
				fWriter = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}

	public enum OdinStreamInfoType
	{
		StartStack,
		StartEnvelope,
		StartJob
	}

	public partial class OdinStreamReadDataEventArgs : EventArgs
	{
		public OdinStreamReadDataEventArgs(OdinStreamInfoType infoType, IOdinDataRow data)
		{
			InfoType = infoType;
			Data = data;
		}

		public OdinStreamInfoType InfoType { get; private set; }

		public IOdinDataRow Data { get; private set; }
	}

	public delegate void OdinStreamReadDataEventHandler(object sender, OdinStreamReadDataEventArgs e);

	/// <summary>
	/// Reads a stream back document by document. Before a document it tells of the stack and
	/// envelope it starts (StackStart, EnvelopeStart) and of its job (JobStart), with their data
	/// from the description when there is one, else with their ids alone.
	/// </summary>
	public class OdinXmlStreamReader : IDisposable
	{
		/// <summary>
		/// Fields of each description element, keyed by element name, a colon and its id, such as
		/// "job:42".
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> fDescription;

		public event OdinStreamReadDataEventHandler StackStart;

		public event OdinStreamReadDataEventHandler EnvelopeStart;

		public event OdinStreamReadDataEventHandler JobStart;

		public OdinXmlStream Stream { get; private set; }

		public void Initialize(string streamFileName, bool readDescription)
		{
			Stream = new OdinXmlStream();
			Stream.Open(streamFileName, OdinStreamMode.ReadOnly);
			// Created even when no description is read, so CreateData can always look up a key.
			fDescription = new Dictionary<string, Dictionary<string, string>>();
			// The description has the stream's name with a .dsc extension, for example
			// "out/run.str" gives "out/run.dsc".
			string descriptionFile = Path.ChangeExtension(streamFileName, ".dsc");
			if (readDescription && File.Exists(descriptionFile))
			{
				// Takes every element except "field" elements and the root, which is the only
				// element with no parent; in practice these are the stack, envelope and job
				// elements.
				foreach (XElement element in XDocument.Load(descriptionFile).Descendants().Where(e => e.Name != "field" && e.Parent != null))
				{
					// ToDictionary throws on a field name repeated within one element, while a
					// second element with the same kind and id replaces the first through the
					// indexer.
					Dictionary<string, string> fields = element.Elements("field").ToDictionary(f => (string)f.Attribute("name"), f => (string)f.Attribute("value"));
					string key = element.Name.LocalName + ":" + GetId(element.Name.LocalName, fields);
					fDescription[key] = fields;
				}
			}
		}

		/// <summary>
		/// Any kind other than stack or envelope uses the job id column; when that field is absent
		/// the id is empty and the key becomes, for example, "job:".
		/// </summary>
		private static string GetId(string kind, Dictionary<string, string> fields)
		{
			string column = kind == "stack" ? "ODS_ID" : kind == "envelope" ? "ODE_ID" : "ODJ_ID";
			string id;
			return fields.TryGetValue(column, out id) ? id : string.Empty;
		}

		/// <summary>
		/// Copies all description fields when "kind:id" is found; otherwise the row holds only the
		/// id column, so handlers get at least the id.
		/// </summary>
		internal IOdinDataRow CreateData(OdinDataRowType type, string kind, string id)
		{
			OdinTextDataRow row = new OdinTextDataRow(type);
			Dictionary<string, string> fields;
			if (fDescription.TryGetValue(kind + ":" + id, out fields))
			{
				foreach (KeyValuePair<string, string> field in fields)
				{
					row.AddData(field.Key, field.Value);
				}
			}
			else
			{
				row.AddData(kind == "stack" ? "ODS_ID" : kind == "envelope" ? "ODE_ID" : "ODJ_ID", id);
			}
			return row;
		}

		internal void Raise(OdinStreamReadDataEventHandler handler, OdinStreamInfoType type, IOdinDataRow data)
		{
			if (handler != null)
			{
				handler(this, new OdinStreamReadDataEventArgs(type, data));
			}
		}

		/// <summary>
		/// Each read builds a new enumerator that starts before the first document, so two reads
		/// give two independent passes.
		/// </summary>
		public OdinStreamDocumentEnumerator DocumentEnumerator
		{
			get { return new OdinStreamDocumentEnumerator(this); }
		}

		internal void OnStackStart(IOdinDataRow data)
		{
			Raise(StackStart, OdinStreamInfoType.StartStack, data);
		}

		internal void OnEnvelopeStart(IOdinDataRow data)
		{
			Raise(EnvelopeStart, OdinStreamInfoType.StartEnvelope, data);
		}

		internal void OnJobStart(IOdinDataRow data)
		{
			Raise(JobStart, OdinStreamInfoType.StartJob, data);
		}

		public void Close()
		{
			if (Stream != null)
			{
				Stream.Close();
				Stream = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// The documents of a stream in their order; Current is the IOdinDocument. A failure while
	/// reading goes to the Error event, when it has a handler, else it is thrown.
	/// </summary>
	public class OdinStreamDocumentEnumerator : IEnumerator, IOdinExceptionErrorEvent
	{
		private readonly OdinXmlStreamReader fReader;
		private readonly List<XElement> fDocuments;
		/// <summary>
		/// -1 means before the first document; MoveNext increments before checking.
		/// </summary>
		private int fIndex = -1;
		/// <summary>
		/// The last stack and envelope reported, compared by reference, so a start event is raised
		/// only when a document lies under a different element.
		/// </summary>
		private XElement fStack;
		private XElement fEnvelope;

		public event OdinExceptionErrorEventHandler Error;

		internal OdinStreamDocumentEnumerator(OdinXmlStreamReader reader)
		{
			fReader = reader;
			// Document elements under streaminfo are skipped, which is the same rule
			// OdinStreamIndex uses, so the two agree on document positions.
			fDocuments = reader.Stream.Document.Root.Descendants("document").Where(d => d.Parent.Name != "streaminfo").ToList();
		}

		public IOdinDocument Current { get; private set; }

		object IEnumerator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// For two documents in one envelope, the first call raises StackStart, EnvelopeStart and
		/// JobStart, while the second raises only JobStart; all events fire before Current is
		/// replaced.
		/// </summary>
		public bool MoveNext()
		{
			try
			{
				// Past the end, fIndex keeps growing on each call, and every call returns false
				// with Current null.
				if (++fIndex >= fDocuments.Count)
				{
					Current = null;
					return false;
				}
				XElement element = fDocuments[fIndex];
				XElement stack = element.Ancestors("stack").FirstOrDefault();
				XElement envelope = element.Ancestors("envelope").FirstOrDefault();
				if (stack != null && stack != fStack)
				{
					fStack = stack;
					fReader.OnStackStart(fReader.CreateData(OdinDataRowType.Stack, "stack", (string)stack.Attribute("id")));
				}
				if (envelope != null && envelope != fEnvelope)
				{
					fEnvelope = envelope;
					fReader.OnEnvelopeStart(fReader.CreateData(OdinDataRowType.Envelope, "envelope", (string)envelope.Attribute("id")));
				}
				fReader.OnJobStart(fReader.CreateData(OdinDataRowType.Job, "job", (string)element.Attribute("id")));
				Current = ReadDocument(element);
				return true;
			}
			catch (Exception e)
			{
				// With an Error handler the failure is reported and false ends a foreach loop;
				// fIndex has already advanced, so a further MoveNext goes on with the next
				// document.
				if (Error == null)
				{
					throw;
				}
				Error(this, new OdinExceptionErrorEventArgs(e));
				return false;
			}
		}

		/// <summary>
		/// The int, uint and double casts throw when an attribute is absent or malformed, and so
		/// does Enum.Parse on a null or unknown duplex value; MoveNext's catch handles these.
		/// </summary>
		private static OdinXmlStreamDocument ReadDocument(XElement element)
		{
			OdinXmlStreamDocument document = new OdinXmlStreamDocument();
			document.Initialize((string)element.Attribute("id"),
				(OdinDuplexSetting)Enum.Parse(typeof(OdinDuplexSetting), (string)element.Attribute("duplex")),
				(string)element.Attribute("firstbin"), (string)element.Attribute("nextbin"), (int)element.Attribute("copies"));
			document.FileName = (string)element.Attribute("file");
			document.DocumentFileName = (string)element.Attribute("docfile");
			document.OverlayFileName = (string)element.Attribute("overlay");
			document.DocumentCounter = (int)element.Attribute("counter");
			foreach (XElement page in element.Elements("page"))
			{
				document.AppendEmptyPage((double)page.Attribute("width"), (double)page.Attribute("height"));
				// The page just appended is the last one, at PageCount - 1.
				OdinXmlStreamPage last = document.Pages[document.PageCount - 1];
				last.PageCounter = (int)page.Attribute("counter");
				last.OmrValue = (uint)page.Attribute("omr");
				// Value joins all text inside the page element.
				last.ExtendedText = page.Value;
			}
			return document;
		}

		/// <summary>
		/// Clearing fStack and fEnvelope makes the next pass raise StackStart and EnvelopeStart
		/// again for the first document.
		/// </summary>
		public void Reset()
		{
			fIndex = -1;
			fStack = null;
			fEnvelope = null;
			Current = null;
		}
	}
}
