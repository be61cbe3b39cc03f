// Stand-in for the DocBridge converter: merges files (or documents loaded from files) into one
// output file, written when the converter is closed (see ConvertOutput).
using System;
using System.IO;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Convert.DocBridge
{
	/// <summary>
	/// A file loaded for a later AddDocument.
	/// </summary>
	public class DocBridgeDocument : IOdinStreamDocument
	{
		internal DocBridgeDocument(string fileName)
		{
			FileName = fileName;
		}

		public string FileName { get; private set; }
	}

	public class DocBridgeFileConverter : IDisposable
	{
		private readonly ConvertOutput fOutput = new ConvertOutput();
		private bool fSinglePage;
		private StreamWriter fTrace;
		private OdinTraceLevel fTraceLevel;
		private string fTraceFileName;

		private DocBridgeFileConverter()
		{
		}

		public string OutputFileName { get; private set; }

		public static DocBridgeFileConverter Create(string outputFileName, string licenceFile, string profilePath, string traceFileName, bool singlePage, string options, OdinTraceLevel traceLevel)
		{
			DocBridgeFileConverter converter = new DocBridgeFileConverter();
			converter.OutputFileName = outputFileName;
			converter.fSinglePage = singlePage;
			converter.fTraceFileName = traceFileName;
			converter.fTraceLevel = traceLevel;
			converter.WriteTrace(string.Format("Create {0} (licence {1}, profile {2}, options '{3}')", outputFileName, licenceFile, profilePath, options));
			return converter;
		}

		public void WriteTrace(string text)
		{
			if (fTraceLevel == OdinTraceLevel.Off || string.IsNullOrEmpty(fTraceFileName))
			{
				return;
			}
			if (fTrace == null)
			{
				string folder = Path.GetDirectoryName(fTraceFileName);
				if (!string.IsNullOrEmpty(folder))
				{
					Directory.CreateDirectory(folder);
				}
				fTrace = new StreamWriter(fTraceFileName, true);
			}
			fTrace.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, text);
		}

		public void AddFile(string fileName)
		{
			fOutput.AddFile(fileName);
		}

		public DocBridgeDocument CreateDocument(string fileName)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException("The input file does not exist.", fileName);
			}
			return new DocBridgeDocument(fileName);
		}

		public void AddDocument(DocBridgeDocument document)
		{
			fOutput.AddFile(document.FileName);
		}

		/// <summary>
		/// Writes the output file(s); closing twice writes once.
		/// </summary>
		public void Close()
		{
			if (OutputFileName != null)
			{
				fOutput.Write(OutputFileName, fSinglePage);
				WriteTrace(string.Format("Close: {0} page/s written to {1}", fOutput.PageCount, OutputFileName));
				OutputFileName = null;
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
