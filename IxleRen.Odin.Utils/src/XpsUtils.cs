using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace IxleRen.Odin.Utils
{
	/// <summary>
	/// The size of one page of an XPS document, in 1/96 inch.
	/// </summary>
	public class OdinPageInfo
	{
		public OdinPageInfo(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; private set; }

		public double Height { get; private set; }
	}

	/// <summary>
	/// Reads XPS documents (a zip package of fixed pages).
	/// </summary>
	public class XpsUtils
	{
		/// <summary>
		/// The failure of the last read done on its own thread; null when it succeeded.
		/// </summary>
		public Exception ThreadException { get; private set; }

		/// <summary>
		/// The pages of all fixed documents, in order. With ownThread the package is read on a
		/// thread of its own and a failure is left in ThreadException instead of being thrown.
		/// </summary>
		public OdinPageInfo[] ReadPageInfos(string fileName, bool ownThread)
		{
			ThreadException = null;
			if (!ownThread)
			{
				return Read(fileName);
			}
			OdinPageInfo[] result = new OdinPageInfo[0];
			Thread thread = new Thread(() =>
			{
				try
				{
					result = Read(fileName);
				}
				catch (Exception e)
				{
					ThreadException = e;
				}
			});
			thread.Start();
			thread.Join();
			return result;
		}

		private static OdinPageInfo[] Read(string fileName)
		{
			using (ZipArchive package = ZipFile.OpenRead(fileName))
			{
				List<OdinPageInfo> pages = new List<OdinPageInfo>();
				foreach (ZipArchiveEntry document in package.Entries.Where(e => e.FullName.EndsWith(".fdoc", StringComparison.OrdinalIgnoreCase)).OrderBy(e => e.FullName))
				{
					string folder = document.FullName.Contains("/") ? document.FullName.Substring(0, document.FullName.LastIndexOf('/') + 1) : string.Empty;
					foreach (XElement content in Load(document).Root.Elements().Where(e => e.Name.LocalName == "PageContent"))
					{
						string source = (string)content.Attribute("Source");
						string path = source.StartsWith("/") ? source.Substring(1) : folder + source;
						ZipArchiveEntry page = package.GetEntry(path);
						if (page == null)
						{
							throw new InvalidDataException(string.Format("The XPS document {0} has no page {1}.", fileName, source));
						}
						XElement fixedPage = Load(page).Root;
						pages.Add(new OdinPageInfo(
							double.Parse((string)fixedPage.Attribute("Width"), CultureInfo.InvariantCulture),
							double.Parse((string)fixedPage.Attribute("Height"), CultureInfo.InvariantCulture)));
					}
				}
				return pages.ToArray();
			}
		}

		private static XDocument Load(ZipArchiveEntry entry)
		{
			using (Stream stream = entry.Open())
			{
				return XDocument.Load(stream);
			}
		}
	}
}
