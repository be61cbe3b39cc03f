/*
 * Holds one template parameter and resolves its value while it is constructed. A type other than
 * Number, Text, Date or Boolean is treated as a reference, and its value as the id of an item of
 * that type. The item's path and name then replace the value. ToXml writes the resolved value and
 * not the raw one.
 */
namespace GetProjectListing
{
    using System;
    using System.Xml.Linq;

    public class Parameter
    {
        public Parameter(string name, string type, string value, RestInterface connection)
        {
            this.Name = name;
            this.Type = type;
            this.Value = value;
            // Resolution happens only here, so later changes to Type or Value do not update
            // ResolvedValue.
            this.ResolveValue(connection);
        }

        public string Name { get; set; }

        public string ResolvedValue { get; private set; }

        public string Type { get; set; }

        public string Value { get; set; }

        public XElement ToXml()
        {
            return new XElement("Parameter", new XAttribute("Type", this.Type), new XAttribute("Name", this.Name), new XAttribute("Value", this.ResolvedValue));
        }

        private bool ReferenceType()
        {
            // The comparison ignores case, and any other type name, including an unknown one,
            // counts as a reference.
            return !Type.Equals("Number", StringComparison.OrdinalIgnoreCase)
                && !Type.Equals("Text", StringComparison.OrdinalIgnoreCase)
                && !Type.Equals("Date", StringComparison.OrdinalIgnoreCase)
                && !Type.Equals("Boolean", StringComparison.OrdinalIgnoreCase);
        }

        private string ReferenceName()
        {
            // Normalises casing, for example "TEXTBLOCK" to "Textblock"; Type must have at least
            // one character.
            return Type.Substring(0, 1).ToUpperInvariant() + Type.Substring(1).ToLowerInvariant();
        }

        private void ResolveValue(RestInterface connection)
        {
            // The raw value stays in place unless a lookup succeeds.
            ResolvedValue = Value;
            try
            {
                if (ReferenceType())
                {
                    // For example, Type "view" and Value "12" give "View/id/View/12".
                    string igPath = ReferenceName() + "/id/" + ReferenceName() + "/" + Value;

                    connection.UPDATE(
                        igPath,
                        ReferenceName(),
                        element =>
                        {
                            string path = element.Element(RestInterface.Ns + "Path").Value;
                            // The separator is added only for a non-empty path, giving
                            // "Letters\Intro" for a nested item and just "Intro" otherwise.
                            if (!string.IsNullOrEmpty(path))
                            {
                                path += "\\";
                            }

                            ResolvedValue = path + element.Element(RestInterface.Ns + "Name").Value;
                        });
                }
            }
            catch(System.Net.WebException e)
            {
                // Web errors are logged and swallowed, so ResolvedValue keeps the raw value.
                Program.LogFile("resolving parameter value error: " + e.Message);
            }
        }
    }
}
