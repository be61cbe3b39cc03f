using System;
using System.Collections.Generic;
using System.Text;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// A list of strings that can be read and written as one text, a line each, or as a comma
    /// separated text of "name=value" entries.
    /// </summary>
    public class StringList
    {
        private const char NameValueSeparator = '=';
        private const char Delimiter = ',';
        private const char QuoteChar = '"';

        private readonly List<string> fItems = new List<string>();

        public int Count
        {
            get { return fItems.Count; }
        }

        public string this[int index]
        {
            get { return fItems[index]; }
            set { fItems[index] = value; }
        }

        /// <summary>
        /// The lines joined by line breaks; setting it splits the text at CR, LF or CR LF.
        /// </summary>
        public string Text
        {
            get { return string.Join(Environment.NewLine, fItems); }
            set
            {
                fItems.Clear();
                if (string.IsNullOrEmpty(value))
                    return;
                string[] lines = value.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                int count = lines[lines.Length - 1].Length == 0 ? lines.Length - 1 : lines.Length;
                for (int i = 0; i < count; i++)
                    fItems.Add(lines[i]);
            }
        }

        /// <summary>
        /// Replaces the entries by those of a comma separated text; an entry may be quoted with '"'
        /// (a doubled quote stands for one), blanks around an unquoted entry are dropped.
        /// </summary>
        public string CommaText
        {
            set
            {
                fItems.Clear();
                if (string.IsNullOrEmpty(value))
                    return;
                StringBuilder item = new StringBuilder();
                bool inQuotes = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (inQuotes)
                    {
                        if (c == QuoteChar && i + 1 < value.Length && value[i + 1] == QuoteChar)
                        {
                            item.Append(c);
                            i++;
                        }
                        else if (c == QuoteChar)
                            inQuotes = false;
                        else
                            item.Append(c);
                    }
                    else if (c == QuoteChar)
                        inQuotes = true;
                    else if (c == Delimiter)
                    {
                        fItems.Add(item.ToString().Trim());
                        item.Length = 0;
                    }
                    else
                        item.Append(c);
                }
                fItems.Add(item.ToString().Trim());
            }
        }

        public int Add(string value)
        {
            fItems.Add(value);
            return fItems.Count - 1;
        }

        public void Insert(int index, string value)
        {
            fItems.Insert(index, value);
        }

        public void Delete(int index)
        {
            fItems.RemoveAt(index);
        }

        /// <summary>
        /// The name part of the entry "name=value" at the index; empty when it holds no '='.
        /// </summary>
        public string Names(int index)
        {
            int separator = fItems[index].IndexOf(NameValueSeparator);
            return separator < 0 ? string.Empty : fItems[index].Substring(0, separator);
        }

        /// <summary>
        /// The value of the first entry "name=value" with that name (case-insensitive); empty when
        /// there is none.
        /// </summary>
        public string Values(string name)
        {
            for (int i = 0; i < fItems.Count; i++)
            {
                if (string.Equals(Names(i), name, StringComparison.OrdinalIgnoreCase))
                    return fItems[i].Substring(fItems[i].IndexOf(NameValueSeparator) + 1);
            }
            return string.Empty;
        }
    }
}
