/*
 * Reads one document template revision for a given status over the REST connection and renders it
 * as XML. The revision supplies the modification date and description, the parameters, and the
 * master template, quick document or static document the template is based on. ReadRevision has to
 * run before ToXml for these values to be filled. A second request fetches the source's name and
 * path, and it is made only when the first request found a source id. A missing revision makes
 * ReadRevision return false instead of throwing.
 */
namespace GetProjectListing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// DocumentTemplate derives from Item and represents Documenttemplates
    /// </summary>
    internal class DocumentTemplate : Item
    {
        public DocumentTemplate(Folder folder, string name, string id)
            : base(folder, name, id)
        {
            // Starts empty so ToXml works even without a read; ReadRevision appends to this list
            // and never replaces it.
            Parameters = new List<Parameter>();
        }

        public ItemType BasedOn { get; private set; }

        public string BasedOnName { get; private set; }

        public string BasedOnPath { get; private set; }

        public List<Parameter> Parameters { get; protected set; }

        public override XElement ToXml()
        {
            // The Parameters element is always emitted, empty when there are none; the count check
            // only skips the loop.
            XElement parameters = new XElement("Parameters");
            if (Parameters.Count > 0)
            {
                foreach (Parameter p in Parameters)
                {
                    parameters.Add(p.ToXml());
                }
            }

            // BasedOn, BasedOnName and BasedOnPath are set only by a successful ReadRevision that
            // found a source template; the source template element is left out when there is none.
            return new XElement(Type.OutputTypeName,
                    new XAttribute("Name", this.Name),
                    new XAttribute("ModificationDate", this.ModifyDate),
                    new XAttribute("ModificationDescription", this.ModifyDescription),
                    BasedOn == null ? null : new XElement(BasedOn.Singular,
                        new XAttribute("Name", BasedOnName),
                        new XAttribute("Path", BasedOnPath)),
                    parameters);
        }

        /// <summary>
        /// Returns the first child of MasterTemplateCode whose local name is one of the three
        /// source kinds, or null if none matches; matching uses the local name only, so the child's
        /// namespace is ignored.
        /// </summary>
        private XElement findBasedOnObject(XElement element)
        {
            // If the revision has no MasterTemplateCode element, Element returns null and calling
            // Elements on it throws.
            var basedOnCollection = element.Element(RestInterface.Ns + "MasterTemplateCode").Elements();
            foreach (XElement basedOn in basedOnCollection)
            {
                if (basedOn.Name.LocalName == "Mastertemplatecode" || basedOn.Name.LocalName == "Quickdocument" || basedOn.Name.LocalName == "Staticdocument")
                {
                    return basedOn;
                }
            }

            return null;
        }

        internal override bool ReadRevision(RestInterface connection, string status)
        {
            string basedOnId = string.Empty;                
            // For example, with Type.Singular "Documenttemplate", Id "42" and status "published"
            // this gives "DocumenttemplateRevision/id/Documenttemplate/42?status=published".
            string url = Type.Singular + "Revision/id/" + Type.Singular + "/" + Id + "?status=" + status;

            try
            {
                connection.UPDATE(
                    url,
                    Type.Singular + "Revision",
                    element =>
                    {
                        ModifyDate = element.Element(RestInterface.Ns + "ModifyDate").Value;
                        // Carriage returns and line feeds become literal "\r" and "\n" text, so
                        // the description carries no raw line breaks into the output attribute.
                        ModifyDescription = element.Element(RestInterface.Ns + "Description").Value.Replace("\r", "\\r").Replace("\n", "\\n");
                        var basedOnObject = findBasedOnObject(element);
                        if (basedOnObject != null)
                        {
                            BasedOn = new ItemType(basedOnObject.Name.LocalName);
                            // The id is kept in a local so the lookup of the source runs after
                            // this callback and outside the try block.
                            basedOnId = basedOnObject.Value;
                        }

                        var pv = element.Element(RestInterface.Ns + "Parameters").Elements();
                        foreach (var p in pv)
                        {
                            string name = p.Element(RestInterface.Ns + "Name").Value;
                            string type = p.Element(RestInterface.Ns + "Type").Value;
                            string value = p.Element(RestInterface.Ns + "Value").Value;
                            this.Parameters.Add(new Parameter(name, type, value, connection));
                        }
                    });                    
            }
            catch (System.Net.WebException e)
            {
                // Only a revision-not-found error maps to false; any other web error is rethrown,
                // as is any error from the second request below.
                if (RestInterface.IsRevisionNotFound(e))
                {
                    return false;
                }

                throw;
            }

            if (!string.IsNullOrEmpty(basedOnId))
            {
                // For example, a Quickdocument source with id 7 gives
                // "Quickdocument/id/Quickdocument/7".
                string path = BasedOn.Singular + "/id/" + BasedOn.Singular + "/" + basedOnId;
                connection.UPDATE(
                    path,
                    BasedOn.Singular,
                    element =>
                    {
                        BasedOnName = element.Element(RestInterface.Ns + "Name").Value;
                        BasedOnPath = element.Element(RestInterface.Ns + "Path").Value;
                    });
            }

            // Also true when the revision has no source template, in which case the BasedOn values
            // stay null.
            return true;
        }
    }
}
