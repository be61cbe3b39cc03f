/*
 * Parses form XML from a byte array and collects the numeric ids of the fields and views it
 * references, resolving each name through a FormObject. Field ids come from expression elements of
 * type field, looked up by their set and name attributes. View ids come from text expressions
 * under view attributes, looked up by key. The results go back as semicolon-separated strings
 * through the ref parameters. Failures are shown in message boxes, and a false return means the
 * analysis was aborted.
 */
using System;
using System.Windows.Forms;

using System.Xml;
using System.IO;

using FormObjectClass;

namespace FormObjectConverter
{
    public static class FormObjectAnalyser
    {
        private const string ATTRIBUTE = "attribute";
        private const string ATTRIBUTE_TYPE = "type";
        private const string ATTRIBUTE_TYPE_VIEW = "view";

        private const string EXPRESSION = "expression";
        private const string EXPRESSION_TYPE = "type";
        private const string EXPRESSION_TYPE_TEXT = "text";
        private const string EXPRESSION_TYPE_FIELD = "field";
        private const string EXPRESSION_FIELD_NAME = "name";
        private const string EXPRESSION_FIELD_SET = "set";

        public static bool GetFieldsListFromFormObject(byte[] pByteArray, FormObject pFormObject, ref string pUsedFields, ref string pUsedViews)
        {
            XmlDocument xmlFormDataDoc = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as DTDs or entities
            // referenced by the input.
            xmlFormDataDoc.XmlResolver = null;

            try
            {
                MemoryStream stream = new MemoryStream(pByteArray);
                stream.Position = 0;

                try
                {
                    xmlFormDataDoc.Load(stream);
                }
                catch (XmlException xmlException)
                {
                    // The stream is closed here because this early return bypasses the Close call
                    // after the try block.
                    stream.Close();
                    MessageBox.Show("Unexpected internal XmlException while analysing the form XML. " + xmlException.Message, XMLConverter.MessageBoxTitle);
                    return false;
                }

                stream.Close();

                // The leading // matches at any depth, so field expressions nested anywhere in the
                // document, including inside view attributes, are all collected.
                string xpathFields = "//expression[@type='field']";
                string xpathViews = "//attribute[@type='view']";
                // Appending this step restricts view keys to text expressions that are direct
                // children of a view attribute.
                xpathViews += "/expression[@type='text']";

                XmlNodeList nodeFields = xmlFormDataDoc.SelectNodes(xpathFields);
                XmlNodeList nodeViews = xmlFormDataDoc.SelectNodes(xpathViews);

                string usedFields = "";
                foreach (XmlNode node in nodeFields)
                {
                    XmlAttribute nameAttribute = node.Attributes[EXPRESSION_FIELD_NAME];
                    XmlAttribute setAttribute = node.Attributes[EXPRESSION_FIELD_SET];

                    // A field node missing either attribute aborts the whole analysis with false,
                    // and neither ref output is assigned.
                    if (nameAttribute == null || setAttribute == null)
                    {
                        MessageBox.Show("Unexpected internal error while analysing the form XML. Field node is not valid", XMLConverter.MessageBoxTitle);
                        return false;
                    }

                    string fieldName = nameAttribute.InnerText;
                    string setName = setAttribute.InnerText;

                    // An unresolved field is only reported and skipped, so the loop continues and
                    // the method can still return true with that id left out.
                    Field field = pFormObject.getField(setName, fieldName);
                    if (field != null)
                    {
                        // Ids are joined in document order, for example 12 then 7 gives "12;7".
                        // Duplicates are not filtered, so a field referenced twice appears twice.
                        usedFields += usedFields == "" ? field.Id.ToString() : ";" + field.Id.ToString();
                    }
                    else
                    {
                        MessageBox.Show("Unexpected internal error while analysing the form XML. Field id cannot be resolved for field '" + setName + "." + fieldName + "'.", XMLConverter.MessageBoxTitle);
                    }
                }

                // This is assigned before the views are processed. An exception in the view loop
                // therefore leaves the caller's field list updated even though the method returns
                // false.
                pUsedFields = usedFields;

                string usedViews = "";
                foreach (XmlNode node in nodeViews)
                {
                    string viewKey = node.InnerText;
                    UInt32 viewId = pFormObject.getViewIdByKey(viewKey);
                    // A view id of 0 is treated as unresolved, so it is reported and omitted
                    // rather than added to the list.
                    if (viewId != 0)
                    {
                        usedViews += usedViews == "" ? viewId.ToString() : ";" + viewId.ToString();
                    }
                    else
                    {
                        MessageBox.Show("Unexpected internal error while analysing the form XML. View id cannot be resolved for view '" + viewKey + "'.", XMLConverter.MessageBoxTitle);
                    }
                }

                pUsedViews = usedViews;
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Unexpected internal error while analysing the form XML. " + e.Message, XMLConverter.MessageBoxTitle);
                return false;
            }

            return true;
        }
    }
}
