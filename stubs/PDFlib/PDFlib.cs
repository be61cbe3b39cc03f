// Stand-in for the PDFlib .NET binding (PDFlib_dotnet.PDFlib): the calls that 008 makes, carried out
// with PDFsharp. Coordinates are PDF points with the origin at the bottom left, as in PDFlib. The
// drawing calls of a page are recorded and played onto the page at end_page_ext, when its size is
// final. No licence key is accepted, and every page gets a demo stamp. PDF/A, tagging, soft masks,
// ICC output intents and text shaping are taken and left out of the output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace PDFlib_dotnet
{
    public sealed partial class PDFlib : IDisposable
    {
        private const string DemoStamp = "PDFlib demo stamp: no licence key";

        private readonly List<object> handles = new List<object>();
        private bool returnOnError;
        private string lastMessage = string.Empty;
        private PdfDocument document;
        private string documentPath;
        private PdfPage page;
        private List<Action<Canvas>> ops;
        private readonly Stack<List<Action<Canvas>>> templateStack = new Stack<List<Action<Canvas>>>();

        static PDFlib()
        {
            if (PdfSharp.Fonts.GlobalFontSettings.FontResolver == null)
            {
                PdfSharp.Fonts.GlobalFontSettings.FontResolver = new FontFiles();
            }
        }

        public string errmsg
        {
            get { return lastMessage; }
        }

        /// <summary>Global options: license, errorpolicy, FontOutline, avoiddemostamp.</summary>
        public string option
        {
            set
            {
                var options = OptionList.Parse(value);
                string v;
                if (options.ContainsKey("license"))
                {
                    throw new PDFlibException(1014, "set_option", "Invalid license key '" + options["license"] + "'");
                }

                if (options.TryGetValue("errorpolicy", out v))
                {
                    returnOnError = v == "return";
                }

                if (options.TryGetValue("FontOutline", out v))
                {
                    int eq = v.IndexOf('=');
                    FontFiles.Register(v.Substring(0, eq).Trim(), v.Substring(eq + 1).Trim());
                }
            }
        }

        public void Dispose()
        {
            foreach (var form in handles.OfType<ImportedDocument>())
            {
                form.Dispose();
            }
        }

        private int Fail(string api, string message, string options = null)
        {
            lastMessage = message;
            string policy;
            bool ret = returnOnError;
            if (options != null && OptionList.Parse(options).TryGetValue("errorpolicy", out policy))
            {
                ret = policy == "return";
            }

            if (!ret)
            {
                throw new PDFlibException(2100, api, message);
            }

            return -1;
        }

        private int Add(object item)
        {
            handles.Add(item);
            return handles.Count;
        }

        private T Get<T>(int handle, string api) where T : class
        {
            T item = handle >= 1 && handle <= handles.Count ? handles[handle - 1] as T : null;
            if (item == null)
            {
                throw new PDFlibException(2008, api, "Invalid handle " + handle);
            }

            return item;
        }

        private void Op(Action<Canvas> op)
        {
            if (ops == null)
            {
                throw new PDFlibException(2002, "draw", "Function must not be called outside of a page");
            }

            ops.Add(op);
        }

        #region Document

        public int begin_document(string filename, string optlist)
        {
            var options = OptionList.Parse(optlist);
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!Directory.Exists(dir))
            {
                return Fail("begin_document", string.Format("Couldn't open PDF file '{0}' for writing (no such directory)", filename));
            }

            document = new PdfDocument();
            documentPath = filename;
            string master, user, permissions;
            options.TryGetValue("masterpassword", out master);
            options.TryGetValue("userpassword", out user);
            options.TryGetValue("permissions", out permissions);
            if (!string.IsNullOrEmpty(permissions) && string.IsNullOrEmpty(master))
            {
                return Fail("begin_document", "Option 'permissions' requires option 'masterpassword'");
            }

            if (!string.IsNullOrEmpty(master) || !string.IsNullOrEmpty(user))
            {
                var security = document.SecuritySettings;
                security.OwnerPassword = string.IsNullOrEmpty(master) ? user : master;
                security.UserPassword = user ?? string.Empty;
                var denied = OptionList.Items(permissions);
                security.PermitPrint = !denied.Contains("noprint");
                security.PermitFullQualityPrint = !denied.Contains("noprint");
                security.PermitExtractContent = !denied.Contains("nocopy");
                security.PermitModifyDocument = !denied.Contains("nomodify");
                security.PermitAnnotations = !denied.Contains("noannots");
                security.PermitFormsFill = !denied.Contains("noforms");
            }

            return 1;
        }

        public void end_document(string optlist)
        {
            string attachments;
            if (OptionList.Parse(optlist).TryGetValue("attachments", out attachments))
            {
                foreach (var item in OptionList.Items(attachments))
                {
                    var asset = Get<Asset>(int.Parse(item, CultureInfo.InvariantCulture), "end_document");
                    document.AddEmbeddedFile(asset.Name, asset.Path);
                }
            }

            document.Save(documentPath);
            document = null;
        }

        public void set_info(string key, string value)
        {
            switch (key)
            {
                case "Creator": document.Info.Creator = value; break;
                case "Title": document.Info.Title = value; break;
                case "Author": document.Info.Author = value; break;
                case "Subject": document.Info.Subject = value; break;
                default: document.Info.Elements.SetString("/" + key, value); break;
            }
        }

        /// <summary>Only the built-in sRGB profile is known; it is accepted and no output intent is written.</summary>
        public int load_iccprofile(string profilename, string optlist)
        {
            if (profilename != "sRGB")
            {
                return Fail("load_iccprofile", "ICC profile '" + profilename + "' not found");
            }

            return Add(profilename);
        }

        /// <summary>An attachment to be embedded at end_document.</summary>
        public int load_asset(string type, string filename, string optlist)
        {
            if (!File.Exists(filename))
            {
                return Fail("load_asset", string.Format("Couldn't open file '{0}' (file not found)", filename));
            }

            string name;
            if (!OptionList.Parse(optlist).TryGetValue("name", out name))
            {
                name = Path.GetFileName(filename);
            }

            return Add(new Asset { Name = name, Path = Path.GetFullPath(filename) });
        }

        #endregion

        #region Pages

        /// <summary>
        /// The option list is ignored in this stub, whereas PDFlib reads page options from it.
        /// </summary>
        public void begin_page_ext(double width, double height, string optlist)
        {
            page = document.AddPage();
            page.Width = XUnit.FromPoint(width);
            page.Height = XUnit.FromPoint(height);
            ops = new List<Action<Canvas>>();
        }

        public void end_page_ext(string optlist)
        {
            using (var gfx = XGraphics.FromPdfPage(page))
            {
                var canvas = new Canvas(gfx, page);
                foreach (var op in ops)
                {
                    op(canvas);
                }

                canvas.Stamp(DemoStamp);
            }

            ops = null;
            page = null;
        }

        /// <summary>
        /// The option list is ignored in this stub, whereas PDFlib reads document options from it.
        /// </summary>
        public int open_pdi_document(string filename, string optlist)
        {
            if (!File.Exists(filename))
            {
                return Fail("open_pdi_document", string.Format("Couldn't open PDF file '{0}' for reading (file not found)", filename));
            }

            try
            {
                return Add(new ImportedDocument(filename));
            }
            catch (Exception e)
            {
                return Fail("open_pdi_document", string.Format("Couldn't open PDF file '{0}': {1}", filename, e.Message));
            }
        }

        /// <summary>The imported pages stay readable until Dispose, as the written pages refer to them until end_document.</summary>
        public void close_pdi_document(int doc)
        {
            // Only the handle is checked, so it stays valid for later calls; in PDFlib, a document
            // handle cannot be used after close_pdi_document.
            Get<ImportedDocument>(doc, "close_pdi_document");
        }

        public int open_pdi_page(int doc, int pagenumber, string optlist)
        {
            var source = Get<ImportedDocument>(doc, "open_pdi_page");
            if (pagenumber < 1 || pagenumber > source.Document.PageCount)
            {
                return Fail("open_pdi_page", string.Format("Page {0} does not exist in '{1}'", pagenumber, source.FileName));
            }

            return Add(new ImportedPage { Source = source, Number = pagenumber });
        }

        /// <summary>
        /// The empty body leaves the page handle valid, unlike PDFlib, where close_pdi_page
        /// releases the page and its handle.
        /// </summary>
        public void close_pdi_page(int page)
        {
        }

        /// <summary>Places an imported page with its lower left corner at x, y; "adjustpage" sizes the output page to it.</summary>
        public void fit_pdi_page(int page, double x, double y, string optlist)
        {
            var imported = Get<ImportedPage>(page, "fit_pdi_page");
            var sourcePage = imported.Source.Document.Pages[imported.Number - 1];
            double width = sourcePage.Width.Point, height = sourcePage.Height.Point;
            // adjustpage is the only option read. PDFlib's other fitting options, such as scale,
            // rotate or fitmethod, are ignored here, and the imported page is passed on at its own
            // width and height.
            if (OptionList.Flag(OptionList.Parse(optlist), "adjustpage"))
            {
                this.page.Width = XUnit.FromPoint(x + width);
                this.page.Height = XUnit.FromPoint(y + height);
            }

            Op(c =>
            {
                imported.Source.Form.PageNumber = imported.Number;
                c.DrawUpright(imported.Source.Form, x, y, width, height);
            });
        }

        #endregion

        #region pCOS

        public double pcos_get_number(int doc, string path)
        {
            return PCos.Number(Get<ImportedDocument>(doc, "pcos_get_number"), path);
        }

        public string pcos_get_string(int doc, string path)
        {
            return PCos.String(Get<ImportedDocument>(doc, "pcos_get_string"), path);
        }

        #endregion

        private sealed class Asset
        {
            public string Name;
            public string Path;
        }

        private sealed class ImportedPage
        {
            public ImportedDocument Source;
            public int Number;
        }

        internal sealed class ImportedDocument : IDisposable
        {
            private XPdfForm form;

            public ImportedDocument(string fileName)
            {
                FileName = fileName;
                Document = PdfReader.Open(fileName, PdfDocumentOpenMode.Import);
            }

            public string FileName { get; private set; }

            public PdfDocument Document { get; private set; }

            public XPdfForm Form
            {
                get { return form ?? (form = XPdfForm.FromFile(FileName)); }
            }

            public void Dispose()
            {
                if (form != null)
                {
                    form.Dispose();
                }
            }
        }
    }

    public class PDFlibException : Exception
    {
        public PDFlibException(int errnum, string apiname, string errmsg) : base(errmsg)
        {
            this.errnum = errnum;
            this.apiname = apiname;
            this.errmsg = errmsg;
        }

        public int errnum { get; private set; }

        public string apiname { get; private set; }

        public string errmsg { get; private set; }
    }
}
