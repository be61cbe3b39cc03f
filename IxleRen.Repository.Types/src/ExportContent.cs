namespace IxleRen.Repository.Types
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The content file (content.xml) of an export folder: one &lt;item oid="..." name="..."/&gt; per
    /// exported object under the &lt;content&gt; root. At the top of an export the items are the
    /// systems; in a system's folder they are that system's objects, each with its data file
    /// &lt;oid&gt;.xml beside the content file.
    /// </summary>
    public sealed class ExportContent : IEnumerable<ExportContentItem>, IDisposable
    {
        private List<ExportContentItem> fItems;

        public ExportContent(string contentXml)
        {
            fItems = XDocument.Parse(contentXml).Root.Elements("item")
                .Select(e => new ExportContentItem((string)e.Attribute("oid"), (string)e.Attribute("name")))
                .ToList();
        }

        public IEnumerator<ExportContentItem> GetEnumerator()
        {
            if (fItems == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            return fItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            fItems = null;
        }
    }

    /// <summary>
    /// One entry of a content file.
    /// </summary>
    public sealed class ExportContentItem
    {
        public ExportContentItem(string oid, string name)
        {
            OId = oid;
            Name = name;
        }

        public string OId { get; private set; }

        public string Name { get; private set; }
    }
}
