// Runs one call of the DocxToPDF library (008) from the command line; a failure prints
// GetLastError and exits 1.
using System;
using System.Linq;
using ZENVAFEN.Conversion.PDF;

namespace DocxToPdf
{
    internal static class Program
    {
        /// <summary>
        /// Printed to standard error with exit code 2 when the call has too few positional
        /// arguments, when secure lacks /permpassword, or when the call is not one of the six
        /// listed.
        /// </summary>
        private const string Usage =
            "usage: DocxToPdf.exe <call> <arguments> [/license=<key>]\n" +
            "  convert <docx> <pdf> [/outline=0|1|2] [/dpi=<n>] [/strict] [/pdfa]\n" +
            "  concat <pdf1> <pdf2 | ,a.pdf,b.pdf> <dst> [/addbookmarks] [/copybookmarks] [/pdfa]\n" +
            "  merge <src> <dst> <watermark> [/repeat] [/overlay] [/pdfa]\n" +
            "  secure <pdf> /permpassword=<pw> [/openpassword=<pw>] [/noprint] [/nocopy] [/nochange] [/nofieldedit]\n" +
            "  copy <src> <dst> <pages, e.g. 1-3,!2> [/pdfa]\n" +
            "  attach <src> <dst> <[name] path,...>";

        private static int Main(string[] args)
        {
            // "/name" and "/name=value" are options when the name is one of these; the rest, paths
            // included, are positional.
            var names = new[] { "license", "outline", "dpi", "strict", "pdfa", "addbookmarks", "copybookmarks", "repeat", "overlay", "permpassword", "openpassword", "noprint", "nocopy", "nochange", "nofieldedit" };
            // An argument is an option only when it starts with "/" and its text up to the first
            // "=" is a listed name, compared in lowercase; "/tmp/a.pdf" stays positional because
            // "tmp/a.pdf" is not listed.
            Func<string, bool> isOption = a => a.StartsWith("/") && names.Contains(a.Substring(1).Split('=')[0].ToLowerInvariant());
            var positional = args.Where(a => !isOption(a)).ToArray();
            Func<string, string> option = name =>
            {
                // The first matching option wins, with its name matched ignoring case: "/dpi=150"
                // yields "150", a bare "/strict" yields an empty string, and an absent option
                // yields null.
                var arg = args.Where(isOption).FirstOrDefault(a => a.StartsWith("/" + name + "=", StringComparison.OrdinalIgnoreCase) || a.Equals("/" + name, StringComparison.OrdinalIgnoreCase));
                return arg == null ? null : arg.Contains("=") ? arg.Substring(arg.IndexOf('=') + 1) : string.Empty;
            };
            // True whenever the option appears at all, with or without a value.
            Func<string, bool> flag = name => option(name) != null;
            // Each call's positional arguments, the call included; secure needs /permpassword.
            var call = positional.FirstOrDefault();
            // The minimum counts include the call itself: secure needs 2, convert 3 and the rest 4
            // (concat a.pdf b.pdf out.pdf). With no arguments, call is null and 0 < 4 sends the
            // usage text, so positional[0] below always exists.
            if (positional.Length < (call == "secure" ? 2 : call == "convert" ? 3 : 4) || call == "secure" && option("permpassword") == null)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            // The license value is null when /license is absent; Init runs before any call, and
            // its failure exits with code 1.
            if (!DocxToPDF.Init(option("license")))
            {
                Console.Error.WriteLine(DocxToPDF.GetLastError());
                return 1;
            }

            // Returns null instead of throwing for an index past the end.
            Func<int, string> arg = i => positional.Length > i ? positional[i] : null;
            bool ok;
            switch (positional[0])
            {
                case "convert":
                    // Without /outline and /dpi the values fall back to 0 and 300; the DPI is
                    // parsed with the invariant culture so "/dpi=150.5" reads the same on every
                    // locale, and a non-numeric value throws from Parse, which is not caught here.
                    var options = new DocxToPdfOptions
                    {
                        Strict = flag("strict"),
                        PDFA = flag("pdfa"),
                        Outline = int.Parse(option("outline") ?? "0"),
                        DPI = double.Parse(option("dpi") ?? "300", System.Globalization.CultureInfo.InvariantCulture)
                    };
                    ok = DocxToPDF.Convert(arg(1), arg(2), options);
                    break;
                case "concat":
                    ok = DocxToPDF.Concat(arg(1), arg(2), arg(3), flag("pdfa"), flag("addbookmarks"), flag("copybookmarks"));
                    break;
                case "merge":
                    ok = DocxToPDF.Merge(arg(1), arg(2), arg(3), flag("repeat"), flag("overlay"), flag("pdfa"));
                    break;
                case "secure":
                    // Each /noX flag clears one right, so without flags all four stay granted; the
                    // check above guarantees PermPassword is not null.
                    ok = DocxToPDF.Secure(arg(1), new SecureOptions
                    {
                        PermPassword = option("permpassword"),
                        OpenPassword = option("openpassword"),
                        Print = !flag("noprint"),
                        Copy = !flag("nocopy"),
                        Change = !flag("nochange"),
                        FieldEdit = !flag("nofieldedit")
                    });
                    break;
                case "copy":
                    ok = DocxToPDF.Copy(arg(1), arg(2), arg(3), flag("pdfa"));
                    break;
                case "attach":
                    ok = DocxToPDF.Attach(arg(1), arg(2), arg(3));
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }

            // Exit codes: 0 on success with "ok: " and the call printed, 1 when the library
            // reports failure through GetLastError, 2 for usage errors.
            if (!ok)
            {
                Console.Error.WriteLine(DocxToPDF.GetLastError());
                return 1;
            }

            Console.WriteLine("ok: " + positional[0]);
            return 0;
        }
    }
}
