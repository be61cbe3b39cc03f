using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// A document represents the name, location, languages and template of a single document that
    /// should appear within a document pack
    /// </summary>
    public class Document
    {
        private static readonly Func<XElement, string, Document> Creator =
            (element, manifestFolder) =>
            {
                Document document = new Document();
                document.Initialize(element, manifestFolder);
                return document;
            };
        private readonly List<Alternative> _alternatives;

        /// <summary>
        /// A read only collection of the alternatives that represent this logical document
        /// </summary>
        public IReadOnlyList<Alternative> Alternatives { get; private set; }

        /// <summary>
        /// The name of the template that was used to create this logical document
        /// </summary>
        public string TemplateName { get; private set; }

        protected Document()
        {
            _alternatives = new List<Alternative>();
            Alternatives = _alternatives;
        }

        /// <summary>
        /// Create a Document
        /// </summary>
        /// <param name="element">An XML element within the manifest that represents the document</param>
        /// <param name="manifestFolder">The location on disk that the manifest lives within</param>
        protected void Initialize(XElement element, string manifestFolder)
        {
            // The template is optional; if it is missing, TemplateName is null.
            XElement template = element.Element(CcmNamespaces.Manifest + "documentTemplate");
            TemplateName = template == null ? null : template.RequiredAttribute("name").Value;

            // The result element is required, but it may contain no document alternatives.
            _alternatives.XmlFill(element.RequiredElement(CcmNamespaces.Manifest + "result").Elements(CcmNamespaces.Manifest + "document"), (el, ix) => Alternative.Create(el, manifestFolder));
        }

        /// <summary>
        /// Creates a document and initializes the state from an XML element
        /// </summary>
        /// <param name="element">An XML element within the manifest that represents the document</param>
        /// <param name="manifestFolder">The location on disk that the manifest lives within</param>
        /// <returns></returns>
        public static Document Create(XElement element, string manifestFolder)
        {
            // null elements are produced by a switch-expression-case with no sub expressions (meaning no document produced)
            if (element.OptionalAttributeValue("empty", XmlConvert.ToBoolean, false))
            {
                return null;
            }

            return XmlUtils.WrapCreation<Document, string>(Creator, element, manifestFolder);
        }

        /// <summary>
        /// Adds an alternative to a document
        /// </summary>
        /// <param name="alternative"></param>
        public void AddAlternative(Alternative alternative)
        {
            _alternatives.Add(alternative);
        }

        /// <summary>
        /// Creates a test document
        /// </summary>
        /// <returns>A test document</returns>
        public static Document CreateTestDocument()
        {
            // Replacing Alternatives here leaves _alternatives empty, so AddAlternative on this
            // test document adds to a list that Alternatives does not show.
            return new Document { Alternatives = new List<Alternative> { Alternative.CreateTestAlternative() } };
        }
    }
}
