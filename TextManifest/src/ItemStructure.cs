using System;
using System.Collections.Generic;
using System.Linq;

namespace TextManifest
{
    /// <summary>
    /// One item (slot) of the manifest with its document lines.
    /// </summary>
    public class ItemStructure
    {
        private readonly string documentTemplateName;

        public ItemStructure(string documentTemplateName)
        {
            this.documentTemplateName = documentTemplateName;
            Documents = new List<DocumentLineStructure>();
        }

        internal string Channel { get; set; }

        internal List<DocumentLineStructure> Documents { get; private set; }

        public bool IsChannel()
        {
            return Channel != null;
        }

        /// <summary>
        /// The documents whose format (file extension) is the given one, ignoring case.
        /// </summary>
        public List<DocumentLineStructure> GetDocumentsWithFormat(string format)
        {
            return Documents.Where(d => d.Format.Equals(format, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public string GetDocumentTemplateName()
        {
            return documentTemplateName;
        }
    }
}
