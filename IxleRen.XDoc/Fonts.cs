// Stand-in for the XDoc layout engine: the font faces of the runs, found through fontconfig (or
// the Windows font folder), and their character widths.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;

namespace IxleRen.XDoc.Print
{
    /// <summary>
    /// Keeps one GlyphTypeface for each family, bold and italic combination. It maps characters to
    /// glyph indexes and em-fraction advances for Layout.
    /// </summary>
    internal static class Fonts
    {
        private static readonly Dictionary<string, GlyphTypeface> fFaces = new Dictionary<string, GlyphTypeface>();

        public static GlyphTypeface Get(RunFormat format)
        {
            // Size is not part of the key, because one face serves every size. Bold Calibri, for
            // example, gives "Calibri|True|False".
            string key = format.Font + "|" + format.Bold + "|" + format.Italic;
            // The lock guards the shared static cache, including the file lookup that fills it.
            lock (fFaces)
            {
                GlyphTypeface face;
                if (!fFaces.TryGetValue(key, out face))
                {
                    string file = Find(format.Font, format.Bold, format.Italic);
                    face = new GlyphTypeface(new Uri(file));
                    // A family without the bold or italic face gets it simulated.
                    var simulations = StyleSimulations.None;
                    // When the file found is not itself bold or italic, the face is reopened with
                    // WPF's simulation for the missing style.
                    if (format.Bold && face.Weight.ToString() != "Bold") simulations |= StyleSimulations.BoldSimulation;
                    if (format.Italic && face.Style.ToString() != "Italic") simulations |= StyleSimulations.ItalicSimulation;
                    if (simulations != StyleSimulations.None)
                    {
                        face = new GlyphTypeface(new Uri(file), simulations);
                    }

                    fFaces[key] = face;
                }

                return face;
            }
        }

        /// <summary>Advance of a character, as a fraction of the em.</summary>
        public static float Advance(GlyphTypeface face, char c)
        {
            ushort glyph;
            double width;
            if (face.CharacterToGlyphMap.TryGetValue(c, out glyph) && face.AdvanceWidths.TryGetValue(glyph, out width))
            {
                return (float)width;
            }

            // A character the face does not map counts as half an em.
            return 0.5f;
        }

        public static ushort Glyph(GlyphTypeface face, char c)
        {
            ushort glyph;
            return face.CharacterToGlyphMap.TryGetValue(c, out glyph) ? glyph : (ushort)0;
        }

        private static string Find(string family, bool bold, bool italic)
        {
            // A backslash separator is taken to mean Windows. There the family name without spaces
            // plus ".ttf" is looked for in the fonts folder, with arial.ttf as the fallback.
            if (Path.DirectorySeparatorChar == '\\')
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                string file = Path.Combine(folder, family.Replace(" ", string.Empty) + ".ttf");
                return File.Exists(file) ? file : Path.Combine(folder, "arial.ttf");
            }

            // Elsewhere fc-match prints matching font files one per line. A heavier weight or a
            // slant is requested when bold or italic is set. Double quotes are removed so the
            // family stays inside the quoted pattern.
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
                    // Only existing TrueType files are accepted, because GlyphTypeface is opened
                    // from the file path.
                    if (line.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) && File.Exists(line))
                    {
                        // Reads the remaining output before the process is disposed.
                        process.StandardOutput.ReadToEnd();
                        return line;
                    }
                }
            }

            // Reached when no line of output named an existing TrueType file.
            throw new FileNotFoundException("No TrueType font found for " + family);
        }
    }
}
