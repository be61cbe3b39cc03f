// Stand-in for the DocBridge converter: the calls that 026 makes to merge files (or documents
// loaded from files) into one output file. The licence file is checked when a converter is
// created, and the stand-in accepts no licence (see DocBridgeLicence): Create ends with the
// licence error, so no converter or document is ever made and the members that 026 calls on
// them are declared only.
using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Convert.DocBridge
{
	/// <summary>
	/// A file loaded for a later AddDocument.
	/// </summary>
	public abstract class DocBridgeDocument : IOdinStreamDocument
	{
		private DocBridgeDocument()
		{
		}

		public abstract string FileName { get; }
	}

	public abstract class DocBridgeFileConverter : IDisposable
	{
		private DocBridgeFileConverter()
		{
		}

		public abstract string OutputFileName { get; }

		public static DocBridgeFileConverter Create(string outputFileName, string licenceFile, string profilePath, string traceFileName, bool singlePage, string options, OdinTraceLevel traceLevel)
		{
			throw DocBridgeLicence.Refuse(licenceFile);
		}

		public abstract void WriteTrace(string text);

		public abstract void AddFile(string fileName);

		public abstract DocBridgeDocument CreateDocument(string fileName);

		public abstract void AddDocument(DocBridgeDocument document);

		public abstract void Close();

		public abstract void Dispose();
	}
}
