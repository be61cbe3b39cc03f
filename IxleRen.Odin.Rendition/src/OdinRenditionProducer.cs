using System;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.Rendition
{
	/// <summary>
	/// Makes the XPS rendition of a document file.
	/// </summary>
	public abstract class OdinRenditionProducer : IDisposable
	{
		/// <summary>
		/// Writes the rendition of sourceFileName to renditionFileName.
		/// </summary>
		public abstract void CreateRendition(string sourceFileName, string renditionFileName);

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// A producer for the jobs of a process: the rendition of a job's document is written into
	/// outputPath, named after the document with the extension .xps.
	/// </summary>
	public abstract class AbstractRenditionProducer : OdinRenditionProducer
	{
		protected AbstractRenditionProducer(IRepositoryService repositoryService)
		{
			RepositoryService = repositoryService;
		}

		protected IRepositoryService RepositoryService { get; private set; }

		/// <summary>
		/// Returns the file name of the rendition.
		/// </summary>
		public virtual string CreateRendition(string sourceFileName, string outputPath, IOdinDataRow job)
		{
			string renditionFileName = Path.Combine(outputPath, Path.GetFileNameWithoutExtension(sourceFileName) + ".xps");
			CreateRendition(sourceFileName, renditionFileName);
			return renditionFileName;
		}
	}
}
