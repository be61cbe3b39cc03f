// Stand-in for the PDFlib .NET binding: finds font files for PDFsharp, by the names given with the
// FontOutline option or, for family names, through fontconfig (or the Windows font folder).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PdfSharp.Fonts;

namespace PDFlib_dotnet
{
    internal sealed class FontFiles : IFontResolver
    {
        private static readonly Dictionary<string, string> outlines = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, FontResolverInfo> faces = new Dictionary<string, FontResolverInfo>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string name, string path)
        {
            lock (faces) outlines[name] = path;
        }

        /// <summary>The key under which PDFsharp finds the face, or null when no TrueType file is found.</summary>
        public static string Resolve(string name, string style)
        {
            bool bold = style.Contains("bold"), italic = style.Contains("italic");
            string key = name + "#" + style;
            lock (faces)
            {
                if (faces.ContainsKey(key))
                {
                    return key;
                }

                string path;
                FontResolverInfo info = null;
                if (outlines.TryGetValue(name, out path))
                {
                    // A font file named by FontOutline is one face: other styles are simulated.
                    if (File.Exists(path))
                    {
                        info = new FontResolverInfo(path, bold, italic);
                    }
                }
                else
                {
                    path = Match(name, bold, italic);
                    if (path != null)
                    {
                        info = new FontResolverInfo(path);
                    }
                }

                if (info == null)
                {
                    return null;
                }

                faces[key] = info;
                return key;
            }
        }

        private static string Match(string family, bool bold, bool italic)
        {
            if (Path.DirectorySeparatorChar == '\\')
            {
                // On Windows only a file named after the family, with its spaces dropped and .ttf
                // added, is tried, and bold and italic play no part. PDFlib finds host fonts by
                // their face names.
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), family.Replace(" ", string.Empty) + ".ttf");
                return File.Exists(file) ? file : null;
            }

            try
            {
                var start = new ProcessStartInfo("fc-match", string.Format("-s -f \"%{{file}}\\n\" \"{0}:weight={1}:slant={2}\"", family.Replace("\"", string.Empty), bold ? 200 : 80, italic ? 100 : 0))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                using (var process = Process.Start(start))
                {
                    string line;
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        // Only .ttf files are accepted, so a family that fontconfig matches to an
                        // OpenType or Type 1 file gets no font here, although PDFlib can load
                        // those.
                        if (line.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) && File.Exists(line))
                        {
                            process.StandardOutput.ReadToEnd();
                            return line;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No fontconfig: no font.
            }

            return null;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            FontResolverInfo info;
            lock (faces)
            {
                if (faces.TryGetValue(familyName, out info))
                {
                    return info;
                }
            }

            string key = Resolve(familyName, (isBold ? "bold" : string.Empty) + (isItalic ? "italic" : string.Empty) + "normal");
            return key == null ? null : faces[key];
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }
    }
}
