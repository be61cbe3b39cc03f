// Stand-in for WPF's GlyphTypeface: reads the names, metrics and character widths of a TrueType file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace System.Windows.Media
{
    public class GlyphTypeface
    {
        private readonly byte[] data;
        private readonly Dictionary<string, int> tables = new Dictionary<string, int>();

        public GlyphTypeface(Uri typefaceSource) : this(typefaceSource, StyleSimulations.None)
        {
        }

        public GlyphTypeface(Uri typefaceSource, StyleSimulations styleSimulations)
        {
            FontUri = typefaceSource;
            StyleSimulations = styleSimulations;
            data = File.ReadAllBytes(typefaceSource.LocalPath);
            int count = U16(4);
            for (int i = 0; i < count; i++)
            {
                int record = 12 + 16 * i;
                tables[Encoding.ASCII.GetString(data, record, 4)] = (int)U32(record + 8);
            }

            double em = U16(tables["head"] + 18);
            int hhea = tables["hhea"];
            Baseline = S16(hhea + 4) / em;
            Height = (S16(hhea + 4) - S16(hhea + 6) + S16(hhea + 8)) / em;
            int post;
            if (tables.TryGetValue("post", out post))
            {
                UnderlinePosition = S16(post + 8) / em;
                UnderlineThickness = S16(post + 10) / em;
            }

            int os2;
            bool bold = false, italic = false;
            if (tables.TryGetValue("OS/2", out os2))
            {
                StrikethroughThickness = S16(os2 + 26) / em;
                StrikethroughPosition = S16(os2 + 28) / em;
                bold = U16(os2 + 4) >= 600;
                italic = (U16(os2 + 62) & 1) != 0;
            }

            // A usWeightClass of 600 or more gives Bold and anything else gives Normal, and the
            // style is only Italic or Normal. WPF reports the font's exact weight, such as Light
            // or SemiBold, and can also report Oblique.
            Weight = bold ? FontWeights.Bold : FontWeights.Normal;
            Style = italic ? FontStyles.Italic : FontStyles.Normal;
            // Only one family name is kept, under the invariant culture, while WPF gives the name
            // in each language listed in the font's name table.
            FamilyNames = ReadFamilyNames();
            CharacterToGlyphMap = ReadCharacterMap();
            // Widths are filled only for glyphs that some character maps to, while WPF's
            // AdvanceWidths covers every glyph index in the font.
            AdvanceWidths = new Dictionary<ushort, double>();
            int metrics = U16(hhea + 34), hmtx = tables["hmtx"];
            foreach (ushort glyph in CharacterToGlyphMap.Values)
            {
                int index = Math.Min(glyph, metrics - 1);
                AdvanceWidths[glyph] = U16(hmtx + 4 * index) / em;
            }
        }

        public Uri FontUri { get; private set; }

        public StyleSimulations StyleSimulations { get; private set; }

        public IDictionary<CultureInfo, string> FamilyNames { get; private set; }

        public bool Symbol { get; private set; }

        public FontStyle Style { get; private set; }

        public FontWeight Weight { get; private set; }

        /// <summary>The ascent, as a fraction of the em.</summary>
        public double Baseline { get; private set; }

        /// <summary>Ascent, descent and line gap, as a fraction of the em.</summary>
        public double Height { get; private set; }

        public double UnderlinePosition { get; private set; }

        public double UnderlineThickness { get; private set; }

        public double StrikethroughPosition { get; private set; }

        public double StrikethroughThickness { get; private set; }

        public IDictionary<int, ushort> CharacterToGlyphMap { get; private set; }

        public IDictionary<ushort, double> AdvanceWidths { get; private set; }

        private int U16(int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        private short S16(int offset)
        {
            return (short)U16(offset);
        }

        private uint U32(int offset)
        {
            return ((uint)U16(offset) << 16) | (uint)U16(offset + 2);
        }

        private IDictionary<CultureInfo, string> ReadFamilyNames()
        {
            var names = new Dictionary<CultureInfo, string>();
            int table = tables["name"], count = U16(table + 2), strings = table + U16(table + 4);
            for (int i = 0; i < count; i++)
            {
                int record = table + 6 + 12 * i;
                int platform = U16(record), nameId = U16(record + 6), length = U16(record + 8), offset = strings + U16(record + 10);
                if (nameId == 1 && (platform == 3 || platform == 0))
                {
                    names[CultureInfo.InvariantCulture] = Encoding.BigEndianUnicode.GetString(data, offset, length);
                    break;
                }

                if (nameId == 1 && platform == 1)
                {
                    names[CultureInfo.InvariantCulture] = Encoding.ASCII.GetString(data, offset, length);
                }
            }

            return names;
        }

        /// <summary>The Unicode (or symbol) subtable of format 4.</summary>
        private IDictionary<int, ushort> ReadCharacterMap()
        {
            var map = new Dictionary<int, ushort>();
            int cmap = tables["cmap"], count = U16(cmap + 2), sub = -1;
            for (int i = 0; i < count; i++)
            {
                int record = cmap + 4 + 8 * i, platform = U16(record), encoding = U16(record + 2);
                int offset = cmap + (int)U32(record + 4);
                if (U16(offset) == 4 && ((platform == 3 && encoding <= 1) || platform == 0))
                {
                    sub = offset;
                    Symbol = platform == 3 && encoding == 0;
                }
            }

            if (sub < 0)
            {
                return map;
            }

            int segments = U16(sub + 6) / 2;
            int ends = sub + 14, starts = ends + 2 * segments + 2, deltas = starts + 2 * segments, ranges = deltas + 2 * segments;
            for (int s = 0; s < segments; s++)
            {
                int end = U16(ends + 2 * s), start = U16(starts + 2 * s), delta = S16(deltas + 2 * s), range = U16(ranges + 2 * s);
                for (int c = start; c <= end && c != 0xFFFF; c++)
                {
                    int glyph;
                    if (range == 0)
                    {
                        glyph = (c + delta) & 0xFFFF;
                    }
                    else
                    {
                        int at = ranges + 2 * s + range + 2 * (c - start);
                        glyph = U16(at);
                        if (glyph != 0) glyph = (glyph + delta) & 0xFFFF;
                    }

                    if (glyph != 0)
                    {
                        map[c] = (ushort)glyph;
                    }
                }
            }

            return map;
        }
    }
}
