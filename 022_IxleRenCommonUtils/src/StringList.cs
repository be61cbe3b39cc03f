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
