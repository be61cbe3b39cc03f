using System;
using System.Collections.Generic;

namespace TextManifest
{
    /// <summary>
    /// The plain-text manifest of a document pack: one item (slot) per "item=" line, followed by
    /// its own lines. Blank lines and lines starting with "#" are skipped.
    /// <code>
    /// item=&lt;document template name&gt;
    /// channel=&lt;channel name&gt;          (optional: the item is a channel variant)
    /// document=&lt;file path&gt;            (relative to the pack data folder; the extension is the format)
    /// </code>
    /// </summary>
    public class ManifestStructure
    {
        private readonly List<ItemStructure> items = new List<ItemStructure>();

        public ManifestStructure(string[] lines)
        {
            ItemStructure item = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                int separator = line.IndexOf('=');
                string key = separator < 0 ? line : line.Substring(0, separator).Trim().ToLowerInvariant();
                string value = separator < 0 ? string.Empty : line.Substring(separator + 1).Trim();
                if (key == "item")
                {
                    item = new ItemStructure(value);
                    items.Add(item);
                }
                else if (item == null || value.Length == 0 || (key != "channel" && key != "document"))
                {
                    throw new FormatException(string.Format("Invalid manifest line {0}: {1}", i + 1, lines[i]));
                }
                else if (key == "channel")
                {
                    item.Channel = value;
                }
                else
                {
                    item.Documents.Add(new DocumentLineStructure(value));
                }
            }
        }

        /// <summary>
        /// The items in manifest order.
        /// </summary>
        public List<ItemStructure> GetItems()
        {
            return items;
        }
    }
}
