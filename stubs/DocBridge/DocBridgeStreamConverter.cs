// Stand-in for the DocBridge converter: converts the documents of an Odin print stream into one
// output file of the format that the output file's extension names (see ConvertOutput), reading
// the stream with IxleRen.Odin.Stream. Licence file, profile path and options are kept and
// traced; it has no licence of its own to check and no profiles to apply.
using System;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Odin.Stream;

namespace IxleRen.Odin.Convert.DocBridge
{
	public class DocBridgeStreamConverter : IDisposable
	{
		private OdinXmlStreamReader fReader;
		private ConvertOutput fOutput;
		private string fStackId;
		private string fEnvelopeId;
		private StreamWriter fTrace;

		public event EventHandler<OdinConvertEventArgs> ConvertStart;
		public event OdinStreamReadDataEventHandler StackStart;
		public event OdinStreamReadEventHandler StackEnd;
		public event OdinStreamReadDataEventHandler EnvelopeStart;
		public event OdinStreamReadEventHandler EnvelopeEnd;
		public event OdinStreamReadDataEventHandler JobStart;
		public event EventHandler<OdinConvertDocumentEventArgs> DocumentConvert;

		public string OutputFileName { get; set; }
		public string LicenceFile { get; set; }
		public string ProfilePath { get; set; }
		public string TraceFileName { get; set; }
		public string Options { get; set; }
		public OdinTraceLevel TraceLevel { get; set; }
		public string MasterPath { get; set; }
		public string ImagePath { get; set; }

		/// <summary>
		/// Whether the profile's post-processing runs on the output at Close; the stand-in has no
		/// profiles, so it only traces it.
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
			if (fTrace == null)
			{
				string folder = Path.GetDirectoryName(TraceFileName);
				if (!string.IsNullOrEmpty(folder))
				{
					Directory.CreateDirectory(folder);
				}
				fTrace = new StreamWriter(TraceFileName, true);
			}
			fTrace.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, text);
		}

		public void StartConvert(string streamFileName)
		{
			WriteTrace(string.Format("StartConvert {0} -> {1} (licence {2}, profile {3}, options '{4}')", streamFileName, OutputFileName, LicenceFile, ProfilePath, Options));
			fOutput = new ConvertOutput();
			fReader = new OdinXmlStreamReader();
			fReader.Initialize(streamFileName, true);
			fReader.StackStart += (sender, e) =>
			{
				EndEnvelope();
				EndStack();
				fStackId = e.Id;
				Raise(StackStart, e);
			};
			fReader.EnvelopeStart += (sender, e) =>
			{
				EndEnvelope();
				fEnvelopeId = e.Id;
				Raise(EnvelopeStart, e);
			};
			fReader.JobStart += (sender, e) => Raise(JobStart, e);
			if (ConvertStart != null)
			{
				ConvertStart(this, new OdinConvertEventArgs());
			}
		}

		private void Raise(OdinStreamReadDataEventHandler handler, OdinStreamReadDataEventArgs e)
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void EndStack()
		{
			if (fStackId != null && StackEnd != null)
			{
				StackEnd(this, new OdinStreamReadEventArgs(fStackId));
			}
			fStackId = null;
		}

		private void EndEnvelope()
		{
			if (fEnvelopeId != null && EnvelopeEnd != null)
			{
				EnvelopeEnd(this, new OdinStreamReadEventArgs(fEnvelopeId));
			}
			fEnvelopeId = null;
		}

		private void IsStarted()
		{
			if (fReader == null)
			{
				throw new InvalidOperationException("The conversion has not been started.");
			}
		}

		public OdinStreamDocumentEnumerator DocumentEnumerator
		{
			get
			{
				IsStarted();
				return fReader.DocumentEnumerator;
			}
		}

		/// <summary>
		/// Adds the pages of the document's file to the output, unless a DocumentConvert handler
		/// leaves it out; returns whether it was converted.
		/// </summary>
		public bool ConvertDocument(OdinXmlStreamDocument document)
		{
			IsStarted();
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			OdinConvertDocumentEventArgs e = new OdinConvertDocumentEventArgs(document);
			if (DocumentConvert != null)
			{
				DocumentConvert(this, e);
			}
			if (!e.ConvertDocument)
			{
				return false;
			}
			fOutput.AddFile(document.FileName);
			return true;
		}

		public void EndConvert()
		{
			IsStarted();
			EndEnvelope();
			EndStack();
			string folder = Path.GetDirectoryName(Path.GetFullPath(OutputFileName));
			Directory.CreateDirectory(folder);
			fOutput.Write(OutputFileName, false);
			WriteTrace(string.Format("EndConvert: {0} page/s written to {1}", fOutput.PageCount, OutputFileName));
		}

		public void Close()
		{
			if (fReader != null)
			{
				WriteTrace(string.Format("Close: post-process {0}: {1}", OutputFileName, PostProcessFile));
				fReader.Close();
				fReader = null;
			}
			if (fTrace != null)
			{
				fTrace.Close();
				fTrace = null;
			}
		}

		public void Dispose()
		{
			Close();
		}
	}
}
