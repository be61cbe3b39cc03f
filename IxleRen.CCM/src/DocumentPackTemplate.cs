/*
 * Identifies a document pack template by a project and a name. Instances are built either through
 * the public constructor or from an XML element via Create, and ToXml writes them back out. Value
 * equality on both strings lets instances act as lookup keys, as Channel does when it resolves its
 * cover letter correspondence type.
 */
using System;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class DocumentPackTemplate
    {
        public String Project { get; private set; }
        public String Name { get; private set; }

        private static readonly Func<XElement, DocumentPackTemplate> Creator =
            element =>
            {
                var result = new DocumentPackTemplate();
                result.Initialize(element);
                return result;
            };

        /// <summary>
        /// Null arguments are rejected, so Equals and GetHashCode can read both properties without
        /// null checks; empty strings are accepted.
        /// </summary>
        public DocumentPackTemplate(String project, String name)
        {
            if (project == null) throw new ArgumentNullException("project");
            if (name == null) throw new ArgumentNullException("name");
            Project = project;
            Name = name;
        }

        protected DocumentPackTemplate()
        {
        }

        /// <summary>
        /// Both fields are compared ordinally, so 'Letters' and 'letters' are different templates.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DocumentPackTemplate;
            return other != null
                   && other.Project.Equals(this.Project, StringComparison.Ordinal)
                   && other.Name.Equals(this.Name, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            // Joining with a tab keeps ('ab','c') and ('a','bc') from hashing the same string,
            // since 'ab\tc' differs from 'a\tbc'.
            return (Project + "\t" + Name).GetHashCode();
        }


        /// <summary>
        /// Unlike the public constructor, this path has no explicit null or empty checks of its
        /// own.
        /// </summary>
        protected void Initialize(XElement element)
        {
            this.Project = element.RequiredAttribute("Project").Value;
            this.Name = element.RequiredAttribute("Name").Value;
        }

        public static DocumentPackTemplate Create(XElement element)
        {
            return XmlUtils.WrapCreation(Creator, element);
        }

        /// <summary>
        /// The element is in the Ccm namespace and carries the same two unnamespaced attributes
        /// that Initialize reads.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement(CcmNamespaces.Ccm + "DocumentPackTemplate",
                new XAttribute("Name", Name),
                new XAttribute("Project", Project));
        }
    }
}
