// Stand-in for the DocBridge converter: the pages it has been given, written as one output file
// (or one file a page) of the asked format: "pdf" (the text of each page at its place, in a
// standard font) or "txt" (the text of each page). Input files are XPS documents, whose glyph
// runs give the text; a PDF is refused; any other file is read as lines of text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace IxleRen.Odin.Convert.DocBridge
{
	internal class ConvertPage
	{
		public double Width;
		public double Height;
		public readonly List<Tuple<double, double, double, string>> Texts = new List<Tuple<double, double, double, string>>();
	}

	internal class ConvertOutput
	{
		private readonly List<ConvertPage> fPages = new List<ConvertPage>();

		public int PageCount
		{
			get { return fPages.Count; }
		}

		/// <summary>Adds the pages of a file; sizes are in 1/96 inch.</summary>
		public void AddFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException("The input file does not exist.", fileName);
			}
			string head = Head(fileName);
			if (head.StartsWith("PK"))
			{
				AddXps(fileName);
			}
			else if (head.StartsWith("%PDF"))
			{
				throw new NotSupportedException("The DocBridge stand-in reads XPS and text files, not PDF: " + fileName);
			}
			else
			{
				string[] lines = File.ReadAllLines(fileName);
				for (int first = 0; first == 0 || first < lines.Length; first += 60)
				{
					ConvertPage page = new ConvertPage { Width = 793.7, Height = 1122.5 };
					for (int i = first; i < Math.Min(lines.Length, first + 60); i++)
					{
						page.Texts.Add(Tuple.Create(96.0, 96.0 + (i - first) * 16, 12.0, lines[i]));
					}
					fPages.Add(page);
				}
			}
		}

		private static string Head(string fileName)
		{
			byte[] bytes = new byte[4];
			using (FileStream stream = File.OpenRead(fileName))
			{
				return Encoding.ASCII.GetString(bytes, 0, stream.Read(bytes, 0, bytes.Length));
			}
		}

		private void AddXps(string fileName)
		{
			using (ZipArchive package = ZipFile.OpenRead(fileName))
			{
				foreach (ZipArchiveEntry document in package.Entries.Where(e => e.FullName.EndsWith(".fdoc", StringComparison.OrdinalIgnoreCase)).OrderBy(e => e.FullName))
				{
					string folder = document.FullName.Contains("/") ? document.FullName.Substring(0, document.FullName.LastIndexOf('/') + 1) : string.Empty;
					foreach (XElement content in Load(document).Root.Elements().Where(e => e.Name.LocalName == "PageContent"))
					{
						string source = (string)content.Attribute("Source");
						ZipArchiveEntry entry = package.GetEntry(source.StartsWith("/") ? source.Substring(1) : folder + source);
						if (entry == null)
						{
							throw new InvalidDataException(string.Format("The XPS document {0} has no page {1}.", fileName, source));
						}
						XElement fixedPage = Load(entry).Root;
						ConvertPage page = new ConvertPage { Width = Number(fixedPage, "Width"), Height = Number(fixedPage, "Height") };
						foreach (XElement glyphs in fixedPage.Descendants().Where(e => e.Name.LocalName == "Glyphs"))
						{
							page.Texts.Add(Tuple.Create(Number(glyphs, "OriginX"), Number(glyphs, "OriginY"), Number(glyphs, "FontRenderingEmSize"), (string)glyphs.Attribute("UnicodeString") ?? string.Empty));
						}
						fPages.Add(page);
					}
				}
			}
		}

		private static double Number(XElement element, string name)
		{
			string value = (string)element.Attribute(name);
			return string.IsNullOrEmpty(value) ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
		}

		private static XDocument Load(ZipArchiveEntry entry)
		{
			using (System.IO.Stream stream = entry.Open())
			{
				return XDocument.Load(stream);
			}
		}

		/// <summary>
		/// Writes the output; with singlePage each page goes to its own file, name_1.ext, name_2.ext ...
		/// Returns the files written.
		/// </summary>
		public List<string> Write(string outputFileName, bool singlePage)
		{
			string format = Path.GetExtension(outputFileName).TrimStart('.').ToLowerInvariant();
			if (format != "pdf" && format != "txt")
			{
				throw new NotSupportedException(string.Format("The DocBridge stand-in writes pdf and txt, not '{0}'.", format));
			}
			List<string> files = new List<string>();
			List<List<ConvertPage>> parts = singlePage ? fPages.Select(p => new List<ConvertPage> { p }).ToList() : new List<List<ConvertPage>> { fPages };
			for (int i = 0; i < parts.Count; i++)
			{
				string fileName = singlePage
					? Path.Combine(Path.GetDirectoryName(outputFileName), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(outputFileName), i + 1, Path.GetExtension(outputFileName)))
					: outputFileName;
				if (format == "pdf")
				{
					WritePdf(fileName, parts[i]);
				}
				else
				{
					File.WriteAllLines(fileName, parts[i].SelectMany(p => p.Texts.OrderBy(t => t.Item2).ThenBy(t => t.Item1).Select(t => t.Item4).Concat(new[] { "\f" })));
				}
				files.Add(fileName);
			}
			return files;
		}

		private static void WritePdf(string fileName, List<ConvertPage> pages)
		{
			// Objects: 1 catalog, 2 pages, 3 font, then a page and its content per page.
			List<string> objects = new List<string>();
			objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
			objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>");
			objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
			for (int i = 0; i < pages.Count; i++)
			{
				ConvertPage page = pages[i];
				double height = page.Height * 0.75;
				StringBuilder content = new StringBuilder();
				foreach (var text in page.Texts)
				{
					content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0:0.##} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n",
						text.Item3 * 0.75, text.Item1 * 0.75, height - text.Item2 * 0.75, Escape(text.Item4));
				}
				objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
					page.Width * 0.75, height, 5 + 2 * i));
				objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "endstream");
			}
			using (FileStream stream = File.Create(fileName))
			{
				List<long> offsets = new List<long>();
				Write(stream, "%PDF-1.4\n");
				for (int i = 0; i < objects.Count; i++)
				{
					offsets.Add(stream.Position);
					Write(stream, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
				}
				long xref = stream.Position;
				StringBuilder trailer = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
				foreach (long offset in offsets)
				{
					trailer.Append(offset.ToString("D10") + " 00000 n \n");
				}
				trailer.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
				Write(stream, trailer.ToString());
			}
		}

		private static readonly Encoding Latin1 = Encoding.GetEncoding(1252);

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
		}

		private static void Write(System.IO.Stream stream, string text)
		{
			byte[] bytes = Latin1.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
