// Stand-in for the PDFlib .NET binding: reads PDFlib option lists ("key=value key={a b} key[3]={a}b}").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PDFlib_dotnet
{
    internal static class OptionList
    {
        /// <summary>Splits an option list into its keys (lower case) and values, with one level of braces taken off.</summary>
        public static Dictionary<string, string> Parse(string options)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string s = options ?? string.Empty;
            int i = 0;
            while (i < s.Length)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) break;
                int start = i;
                while (i < s.Length && s[i] != '=' && s[i] != '[' && !char.IsWhiteSpace(s[i])) i++;
                string key = s.Substring(start, i - start);
                int length = -1;
                if (i < s.Length && s[i] == '[')
                {
                    int close = s.IndexOf(']', i);
                    length = int.Parse(s.Substring(i + 1, close - i - 1), CultureInfo.InvariantCulture);
                    i = close + 1;
                }
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                // PDFlib also accepts a space in place of the = between key and value. Here such a
                // key is set to true and its value becomes a key of its own, which is why
                // Destination in PDFlib.Drawing reads the words again in pairs.
                if (i >= s.Length || s[i] != '=')
                {
                    // A key alone ("adjustpage", "clockwise") stands for key=true.
                    result[key] = "true";
                    continue;
                }
                i++;
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                string value;
                if (i < s.Length && s[i] == '{' && length >= 0)
                {
                    value = s.Substring(i + 1, length);
                    i += length + 2;
                }
                else if (i < s.Length && s[i] == '{')
                {
                    int depth = 0, open = i;
                    for (; i < s.Length; i++)
                    {
                        if (s[i] == '{') depth++;
                        else if (s[i] == '}' && --depth == 0) break;
                    }
                    value = s.Substring(open + 1, Math.Min(i, s.Length) - open - 1);
                    i++;
                }
                else
                {
                    start = i;
                    while (i < s.Length && !char.IsWhiteSpace(s[i])) i++;
                    value = s.Substring(start, i - start);
                }
                result[key] = value;
            }
            return result;
        }

        /// <summary>The items of a list value such as "4 3 1 3" or "type fixed page 0".</summary>
        public static string[] Items(string value)
        {
            return (value ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static double Number(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static bool Flag(Dictionary<string, string> options, string key)
        {
            string value;
            return options.TryGetValue(key, out value) && string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
