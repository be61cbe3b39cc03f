using System.IO;
using System.Linq;

namespace TextManifest
{
    /// <summary>
    /// One "document=" line: a file of the pack, named by its path relative to the pack data folder.
    /// </summary>
    public class DocumentLineStructure
    {
        private static readonly string[] signingFormats = { "docx", "doc", "pdf" };

        private readonly string name;

        public DocumentLineStructure(string name)
        {
            this.name = name;
        }

        internal string Format
        {
            get { return Path.GetExtension(name).TrimStart('.').ToLowerInvariant(); }
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// The format under which the document can be signed, or "?" when it cannot be signed.
        /// </summary>
        public string GetSigningFormat()
        {
            return signingFormats.Contains(Format) ? Format : "?";
        }

        public byte[] GetContent(string documentPackageDataLocation)
        {
            return File.ReadAllBytes(Path.Combine(documentPackageDataLocation, name));
        }
    }
}
