/*
 * Builds a metainfo XML document describing every view of a FormObject and the textblocks inside
 * each view. The tree is metainfo, then views, then one view element per view with its key as the
 * name. Under each view come textblocks, then one textblock element per textblock carrying its
 * name, description, a derived value and a position. Any exception during construction returns
 * null instead of a partial document, so callers must check the result for null.
 */
using System;
using System.Linq;
using System.Text;

using System.Xml;

namespace FormObjectConverter
{
    public static class MetaInfoCreator
    {
        public static System.Xml.XmlDocument createMetainfo(FormObjectClass.FormObject pFormObject)
        {
            System.Xml.XmlDocument xmlFormMetaInfoDoc = new System.Xml.XmlDocument();

            try
            {
                //Create Metainfo
                System.Xml.XmlElement metainfoNode = xmlFormMetaInfoDoc.CreateElement("metainfo");
                System.Xml.XmlNode metainfoParent = xmlFormMetaInfoDoc.AppendChild(metainfoNode);

                //Create Views
                System.Xml.XmlElement viewsNode = xmlFormMetaInfoDoc.CreateElement("views");
                System.Xml.XmlNode viewsParent = metainfoParent.AppendChild(viewsNode);

                // Views are written in the enumeration order of pFormObject.Views.Values.
                foreach (FormObjectClass.View view in pFormObject.Views.Values)
                {
                    //Create View
                    System.Xml.XmlElement viewNode = xmlFormMetaInfoDoc.CreateElement("view");
                    System.Xml.XmlNode viewParent = viewsParent.AppendChild(viewNode);

                    System.Xml.XmlAttribute viewNameAttribute = xmlFormMetaInfoDoc.CreateAttribute("name");
                    viewNameAttribute.Value = view.AsKey;
                    viewParent.Attributes.Append(viewNameAttribute);

                    //Create Textblocks
                    System.Xml.XmlElement textblocksNode = xmlFormMetaInfoDoc.CreateElement("textblocks");
                    System.Xml.XmlNode textblocksParent = viewParent.AppendChild(textblocksNode);

                    // The counter restarts for each view, so order is a position within that view.
                    // Three textblocks in one view get 0, 1 and 2.
                    int order = 0;
                    foreach (FormObjectClass.Textblock textblock in view.Textblocks)
                    {
                        //Create Textblock
                        System.Xml.XmlElement textblockNode = xmlFormMetaInfoDoc.CreateElement("textblock");
                        System.Xml.XmlNode textblockParent = textblocksParent.AppendChild(textblockNode);

                        System.Xml.XmlAttribute nameAttribute = xmlFormMetaInfoDoc.CreateAttribute("name");
                        nameAttribute.Value = textblock.Name;
                        textblockParent.Attributes.Append(nameAttribute);

                        System.Xml.XmlAttribute descAttribute = xmlFormMetaInfoDoc.CreateAttribute("description");
                        descAttribute.Value = textblock.Description;
                        textblockParent.Attributes.Append(descAttribute);

                        System.Xml.XmlAttribute valueAttribute = xmlFormMetaInfoDoc.CreateAttribute("value");
                        // The value is "@" followed by the Base64 of the UTF-8 bytes of the name.
                        // For example, "Ab" has bytes 0x41 0x62, which gives "QWI=", so the value
                        // is "@QWI=".
                        valueAttribute.Value = "@" + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(textblock.Name));
                        textblockParent.Attributes.Append(valueAttribute);

                        System.Xml.XmlAttribute orderAttribute = xmlFormMetaInfoDoc.CreateAttribute("order");
                        orderAttribute.Value = order.ToString();
                        textblockParent.Attributes.Append(orderAttribute);

                        order++;
                    }
                }

                return xmlFormMetaInfoDoc;
            }
            catch (System.Exception)
            {
                // Discarding the exception means the caller cannot distinguish which view or
                // textblock caused the failure.
                return null;
            }
        }
    }
}
