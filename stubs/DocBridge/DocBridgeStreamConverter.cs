// Stand-in for the DocBridge converter: the calls that 026 and 019 make to convert the documents
// of an Odin print stream into one output file. The licence file is checked when the conversion
// starts, and the stand-in accepts no licence (see DocBridgeLicence): StartConvert, and every
// later step, ends with the licence error, so the events are never raised and nothing is written.
using System;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Odin.Stream;

namespace IxleRen.Odin.Convert.DocBridge
{
	public class DocBridgeStreamConverter : IDisposable
	{
		// Never raised: no conversion starts.
#pragma warning disable 0067
		public event EventHandler<OdinConvertEventArgs> ConvertStart;
		public event OdinStreamReadDataEventHandler StackStart;
		public event OdinStreamReadEventHandler StackEnd;
		public event OdinStreamReadDataEventHandler EnvelopeStart;
		public event OdinStreamReadEventHandler EnvelopeEnd;
		public event OdinStreamReadDataEventHandler JobStart;
		public event EventHandler<OdinConvertDocumentEventArgs> DocumentConvert;
#pragma warning restore 0067

		public string OutputFileName { get; set; }
		public string LicenceFile { get; set; }
		public string ProfilePath { get; set; }
		public string TraceFileName { get; set; }
		public string Options { get; set; }
		public OdinTraceLevel TraceLevel { get; set; }
		public string MasterPath { get; set; }
		public string ImagePath { get; set; }

		/// <summary>
		/// Whether the profile's post-processing runs on the output at Close.
		/// </summary>
		public bool PostProcessFile { get; set; }

		public void Initialize(string outputFileName, string licenceFile, string profilePath, string traceFileName, string options, OdinTraceLevel traceLevel)
		{
			OutputFileName = outputFileName;
			LicenceFile = licenceFile;
			ProfilePath = profilePath;
			TraceFileName = traceFileName;
			Options = options;
			TraceLevel = traceLevel;
			PostProcessFile = true;
		}

		public void WriteTrace(string text)
		{
			if (TraceLevel == OdinTraceLevel.Off || string.IsNullOrEmpty(TraceFileName))
			{
				return;
			}
			string folder = Path.GetDirectoryName(TraceFileName);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.AppendAllText(TraceFileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
		}

		public void StartConvert(string streamFileName)
		{
			throw DocBridgeLicence.Refuse(LicenceFile);
		}

		public OdinStreamDocumentEnumerator DocumentEnumerator
		{
			get { throw DocBridgeLicence.Refuse(LicenceFile); }
		}

		public bool ConvertDocument(OdinXmlStreamDocument document)
		{
			throw DocBridgeLicence.Refuse(LicenceFile);
		}

		public void EndConvert()
		{
			throw DocBridgeLicence.Refuse(LicenceFile);
		}

		/// <summary>
		/// No conversion was started, so there is nothing to close.
		/// </summary>
		public void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}
	}
}
