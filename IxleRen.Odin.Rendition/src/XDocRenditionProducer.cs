using System;
using System.IO;
using IxleRen.Runtime.Types;
using IxleRen.XDoc.Print;

namespace IxleRen.Odin.Rendition
{
	/// <summary>
	/// Renders a DOCX through the XDoc layout engine: the document is loaded and laid out on
	/// pages, and each page is then drawn onto a fixed page of the XPS package. That drawing is
	/// done by WPF (an XPS document writer over a drawing context), which is not available here:
	/// loading and layout run, the drawing step reports that it needs WPF.
	/// </summary>
	public class XDocRenditionProducer : AbstractRenditionProducer
	{
		public XDocRenditionProducer(IRepositoryService repositoryService)
			: base(repositoryService)
		{
		}

		public override void CreateRendition(string sourceFileName, string renditionFileName)
		{
			if (!File.Exists(sourceFileName))
			{
				throw new FileNotFoundException("The document does not exist.", sourceFileName);
			}
			using (Document document = new IxleRen.XDoc.Word12Loader.Word12Loader().LoadFromFile(sourceFileName))
			{
				document.Calculate();
				throw new PlatformNotSupportedException(string.Format(
					"The XPS rendition of {0} ({1} page/s) is drawn by WPF, which this platform does not have.",
					sourceFileName, document.Pages.Count));
			}
		}
	}
}
