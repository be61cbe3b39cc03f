using System;
using System.IO;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.Rendition
{
	/// <summary>
	/// An XPS document is its own rendition: it is copied to the rendition's name, or used as it
	/// is when the two names are the same file.
	/// </summary>
	public class XpsRenditionProducer : AbstractRenditionProducer
	{
		public XpsRenditionProducer(IRepositoryService repositoryService)
			: base(repositoryService)
		{
		}

		public override void CreateRendition(string sourceFileName, string renditionFileName)
		{
			if (!File.Exists(sourceFileName))
			{
				throw new FileNotFoundException("The document does not exist.", sourceFileName);
			}
			if (!string.Equals(Path.GetFullPath(sourceFileName), Path.GetFullPath(renditionFileName), StringComparison.OrdinalIgnoreCase))
			{
				File.Copy(sourceFileName, renditionFileName, true);
			}
		}
	}
}
