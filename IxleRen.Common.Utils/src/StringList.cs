using System;
using System.Collections.Generic;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// A list of strings that can be read and written as one text, a line each.
    /// </summary>
    public class StringList
    {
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
        /// The lines separated by commas; setting it splits the text at commas outside double
        /// quotes and drops the quotes, so "a=1,b=\"x,y\"" gives a=1 and b=x,y.
        /// </summary>
        public string CommaText
        {
            get { return string.Join(",", fItems); }
            set
            {
                fItems.Clear();
                if (string.IsNullOrEmpty(value))
                    return;
                System.Text.StringBuilder item = new System.Text.StringBuilder();
                bool quoted = false;
                foreach (char c in value)
                {
                    if (c == '"')
                        quoted = !quoted;
                    else if (c == ',' && !quoted)
                    {
                        fItems.Add(item.ToString().Trim());
                        item.Clear();
                    }
                    else
                        item.Append(c);
                }
                fItems.Add(item.ToString().Trim());
            }
        }

        /// <summary>
        /// The name of a "name=value" line; the whole line when it has no '='.
        /// </summary>
        public string Names(int index)
        {
            string line = fItems[index];
            int separator = line.IndexOf('=');
            return separator < 0 ? line : line.Substring(0, separator);
        }

        /// <summary>
        /// The value of the first "name=value" line of that name (ignoring case); empty when there is
        /// none.
        /// </summary>
        public string Values(string name)
        {
            for (int i = 0; i < fItems.Count; i++)
            {
                if (string.Equals(Names(i), name, StringComparison.OrdinalIgnoreCase) && fItems[i].IndexOf('=') >= 0)
                    return fItems[i].Substring(fItems[i].IndexOf('=') + 1);
            }
            return string.Empty;
        }

        public void Add(string value)
        {
            fItems.Add(value);
        }

        public void Insert(int index, string value)
        {
            fItems.Insert(index, value);
        }

        public void Delete(int index)
        {
            fItems.RemoveAt(index);
        }
    }
}
