/*
 * Provides XML helpers built around System.Xml and LINQ to XML. XmlProcessException turns an
 * XElement into a readable location by walking up its ancestors, labelling elements through
 * attributes registered in the shared static IdentifyingAttributes map. XmlUtils.WrapCreation runs
 * a caller's element-to-object creator and wraps any failure in that exception, so the message
 * names the element being processed. An XmlProcessException already thrown by a nested creator
 * passes through untouched, so the deepest wrapped element is the one reported. XmlSerializerUtils
 * round-trips objects through XmlSerializer using strings, files and streams; XmlUtils also reads
 * and writes name/value parameter lists, strips namespaces with regular expressions and validates
 * restricted names.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// The Message of this exception holds only the location text; the caller's formatted detail,
    /// when given, travels as an inner XmlProcessException.
    /// </summary>
    [Serializable]
    public class XmlProcessException : XmlException
    {
        /// <summary>
        /// Maps an element name to the attribute names that can identify one instance in messages.
        /// It is process-wide and shared by every exception built afterwards. If several registered
        /// attributes are present, HashSet enumeration order decides which one is shown.
        /// </summary>
        private static readonly Dictionary<XName, HashSet<XName>> IdentifyingAttributes = new Dictionary<XName, HashSet<XName>>();

        public XmlProcessException()
        {
        }

        private XmlProcessException(string message)
            : base(message)
        {
        }

        private XmlProcessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The message is formatted with the invariant culture. Example: message "bad value {0}"
        /// with parameter 5 gives InnerException.Message "bad value 5", while Message describes
        /// where the context element sits.
        /// </summary>
        public XmlProcessException(XElement context, string message, params object[] parameters)
            : base(ErrorProcessingMessage(context), new XmlProcessException(string.Format(CultureInfo.InvariantCulture, message, parameters)))
        {
        }

        /// <summary>
        /// Same as the previous constructor, but the given exception is attached beneath the detail
        /// exception, giving the chain location, then detail, then the original failure.
        /// </summary>
        public XmlProcessException(Exception inner, XElement context, string message, params object[] parameters)
            : base(ErrorProcessingMessage(context), new XmlProcessException(string.Format(CultureInfo.InvariantCulture, message, parameters), inner))
        {
        }

        /// <summary>
        /// Wraps an existing failure directly under the location message; WrapCreation uses this
        /// form.
        /// </summary>
        public XmlProcessException(Exception inner, XElement context)
            : base(ErrorProcessingMessage(context), inner)
        {
        }

        protected XmlProcessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Builds "&lt;local&gt; element", plus " with attr 'value'" for the first registered
        /// identifying attribute found on the element. Only local names are used, so namespaces
        /// never appear. named reports whether an attribute was found.
        /// </summary>
        private static string ElementToString(XElement element, out bool named)
        {
            var retval = "<" + element.Name.LocalName + "> element";

            if (IdentifyingAttributes.ContainsKey(element.Name))
            {
                foreach (var identifier in IdentifyingAttributes[element.Name])
                {
                    var attributeValue = element.Attribute(identifier);
                    if (attributeValue != null)
                    {
                        named = true;
                        return retval + " with " + attributeValue.Name.LocalName +
                               " '" + attributeValue.Value + "'";
                    }
                }
            }

            named = false;
            return retval;
        }

        /// <summary>
        /// Appends one segment per ancestor, recursing toward the root. The starting element, any
        /// named ancestor and the root are printed, while unnamed ancestors in between are skipped.
        /// Example: &lt;doc&gt;&lt;list&gt;&lt;item name='a'/&gt;&lt;/list&gt;&lt;/doc&gt; with
        /// "name" registered for item gives "Error processing &lt;item&gt; element with name 'a'
        /// contained in &lt;doc&gt; element."
        /// </summary>
        private static void ErrorProcessingMessage(bool outer, XElement context, StringBuilder builder)
        {
            bool named;

            var contextStr = ElementToString(context, out named);
            // Any element without a parent counts as the root, whether it tops a document or is
            // detached.
            var isRoot = context.Parent == null;

            if (outer)
            {
                builder.Append("Error processing ");
            }

            if (outer || named || isRoot)
            {
                builder.Append(contextStr);
            }

            // " contained in " follows only a printed segment that has a further ancestor, so
            // skipped levels add no text.
            if (outer || named)
            {
                if (!isRoot)
                {
                    builder.Append(" contained in ");
                }
            }

            // The walk ends only at a parentless element, so the recursion depth equals the
            // nesting depth, and the text always ends with the root and a period.
            if (isRoot)
            {
                builder.Append(".");
            }
            else
            {
                ErrorProcessingMessage(false, context.Parent, builder);
            }
        }

        private static string ErrorProcessingMessage(XElement context)
        {
            var builder = new StringBuilder();

            ErrorProcessingMessage(true, context, builder);

            return builder.ToString();
        }

        /// <summary>
        /// Registration is idempotent: repeat calls with the same pair change nothing, and one
        /// element name may collect several attribute names.
        /// </summary>
        public static void AddIdentifyingAttribute(XName elementName, XName attributeName)
        {
            if (!IdentifyingAttributes.ContainsKey(elementName))
            {
                IdentifyingAttributes.Add(elementName, new HashSet<XName>());
            }

            if (!IdentifyingAttributes[elementName].Contains(attributeName))
            {
                IdentifyingAttributes[elementName].Add(attributeName);
            }
        }
    }

    public static class XmlSerializerUtils
    {
        /// <summary>
        /// Serializes an object's type to an xml string
        /// with the OmitXmlDeclaration option set to true
        /// </summary>
        /// <param name="objectInstance">The Object instance to serialize</param>
        public static string SerializeToString<T>(T objectInstance)
        {
            // Leaving out the <?xml ...?> header makes the result a fragment that can be embedded
            // in other XML.
            var xmlSettings = new XmlWriterSettings() { OmitXmlDeclaration = true };
            return SerializeToString<T>(objectInstance, xmlSettings);
        }

        /// <summary>
        /// Serializes an object's type to an xml string
        /// using the settings provided by the 2nd argument
        /// </summary>
        /// <typeparam name="T">The type of object being serialized</typeparam>
        /// <param name="objectInstance"></param>
        /// <param name="xmlSettings"></param>
        /// <returns></returns>
        public static string SerializeToString<T>(T objectInstance, XmlWriterSettings xmlSettings)
        {
            StringBuilder sb = new StringBuilder();
            // The serializer is built from typeof(T), the static type argument, so a derived
            // instance passed as its base type is serialized against the base type's mapping.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            string result;
            using (XmlWriter writer = XmlWriter.Create(sb, xmlSettings))
            {
                serializer.Serialize(writer, objectInstance);
                writer.Flush();
                // The builder is read after Flush and inside the using, so everything the
                // serializer wrote has reached it.
                result = sb.ToString();
            }
            return result;
        }

        /// <typeparam name="T">The type of object to be returned as a result of string deserialization.</typeparam>
        /// <param name="xml">Serialized xml representation of item to be retrieved.</param>
        /// <returns>Instance of T deserialized from XML.</returns>
        public static T DeserializeFromString<T>(string xml)
        {
            T retVal = default(T);

            using (var reader = new StringReader(xml))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // Input that does not match T's mapping makes Deserialize throw an
                // InvalidOperationException rather than return default(T).
                retVal = (T)serializer.Deserialize(reader);
            }

            return retVal;
        }

        public static T DeserializeFromFile<T>(string filePath)
        {
            var xmlSettings = new XmlReaderSettings { CloseInput = true };
            return DeserializeFromFile<T>(filePath, xmlSettings);
        }

        public static T DeserializeFromFile<T>(string filePath, XmlReaderSettings xmlSettings)
        {
            T retVal = default(T);

            using (XmlReader reader = XmlReader.Create(filePath, xmlSettings))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                retVal = (T)serializer.Deserialize(reader);
            }

            return retVal;
        }

        /// <summary>
        /// The reader uses default settings, where CloseInput is false, so the caller's stream
        /// stays open and is read from its current position.
        /// </summary>
        public static T DeserializeFromStream<T>(Stream stream)
        {
            T retVal = default(T);

            using (var reader = XmlReader.Create(stream))
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                retVal = (T)serializer.Deserialize(reader);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Holds only static helpers; the private constructor prevents instances.
    /// </summary>
    public sealed class XmlUtils
    {
        /// <summary>
        /// Restricted names are 1 to 50 characters drawn from ASCII letters, digits, underscore and
        /// hyphen.
        /// </summary>
        private const int RestrictedNameMaxLength = 50;
        private static readonly Regex RestrictedNameRegex = new Regex(@"^[0-9a-zA-Z_-]+$");

        private XmlUtils()
        {
        }

        /// <summary>
        /// Parse XML in to a {key,value} pair NameValueCollection
        /// <example>
        /// <![CDATA[<parameters>
        ///    <param name="key1">value1</param>
        ///    <param name="key2">value2</param>
        /// </parameters>]]>
        /// </example>
        /// </summary>
        /// <param name="xmlStr">XML string to parse.</param>
        /// <param name="nodeName">Name of the XML node to fetch.</param>
        /// <param name="attribName">Name of the attribute.</param>
        /// <param name="attribVal">Name of the attribute that holds the value.</param>
        /// <returns>{key, value} pair based on the XML given.</returns>
        public static System.Collections.Specialized.NameValueCollection XmlNameValueToNameValueCollection(string xmlStr, string nodeName, string attribName, string attribVal)
        {
            // Null or empty input yields an empty collection instead of a parse error.
            if (string.IsNullOrEmpty(xmlStr))
            {
                return new System.Collections.Specialized.NameValueCollection();
            }

            var retVal = new System.Collections.Specialized.NameValueCollection();

            using (XmlReader reader = XmlReader.Create(new StringReader(xmlStr)))
            {
                // Element names are compared case-insensitively by uppercasing both sides with the
                // current culture, and matching elements are taken at any depth without checking
                // their parent. Attribute names are matched exactly by GetAttribute.
                string upperNodeName = nodeName.ToUpper();

                while (reader.Read())
                {
                    XmlNodeType nType = reader.NodeType;
                    if (nType == XmlNodeType.Element)
                    {
                        if (upperNodeName == reader.Name.ToUpper())
                        {
                            var key = reader.GetAttribute(attribName);
                            // Elements whose key attribute is missing or empty are skipped. The
                            // value comes only from the value attribute, and element text is never
                            // read. Assigning through the indexer replaces earlier values, and
                            // NameValueCollection compares keys case-insensitively by default, so
                            // "Key1" then "key1" leaves one entry holding the last value.
                            if (key != null && key.Length != 0)
                            {
                                var val = reader.GetAttribute(attribVal);
                                if (val == null)
                                {
                                    val = string.Empty;
                                }
                                retVal[key] = val;
                            }
                        }
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Converts a NameValueCollection to XML <see cref="XmlUtils.XmlNameValueToNameValueCollection(string, string, string, string)">see below</see> for details.
        /// <example>
        /// <![CDATA[<parameters>
        ///    <param name="key1">value1</param>
        ///    <param name="key2">value2</param>
        /// </parameters>]]>
        /// </example>
        /// </summary>
        /// <param name="nameValueCollection"> The collection to convert to XML. </param>
        /// <param name="nodeName"> Name of the node that holds the name </param>
        /// <param name="attribName"> Name of the attribute that holds the name </param>
        /// <param name="attribValue"> Name of the attribute that holds the value </param>
        /// <returns> The serialized XML </returns>
        public static string NameValueCollectionToXmlNameValue(
            System.Collections.Specialized.NameValueCollection nameValueCollection,
            string nodeName,
            string attribName,
            string attribValue)
        {
            // The root is always named "parameters" whatever nodeName is, and default writer
            // settings add an XML declaration to the output.
            var sb = new StringBuilder();

            using (var xw = System.Xml.XmlWriter.Create(sb))
            {
                xw.WriteStartElement("parameters");

                foreach (var varName in nameValueCollection.AllKeys)
                {
                    xw.WriteStartElement(nodeName);
                    xw.WriteAttributeString(attribName, varName);
                    // The indexer returns all values stored under a key joined by commas, so a
                    // multi-valued key becomes one attribute.
                    xw.WriteAttributeString(attribValue, nameValueCollection[varName]);
                    xw.WriteEndElement();
                }

                xw.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// MoveToElement puts the reader back on the owning element whether or not the attribute
        /// existed, so the caller's read position is kept.
        /// </summary>
        public static string GetAttribute(XmlReader xmlReader, string attributeName, string defaultValue)
        {
            string retVal = defaultValue;
            if (xmlReader.MoveToAttribute(attributeName))
            {
                retVal = xmlReader.Value;
            }

            xmlReader.MoveToElement();

            return retVal;
        }

        public static bool HasAttribute(XmlReader xmlReader, string attributeName)
        {
            bool retVal = false;
            if (xmlReader.MoveToAttribute(attributeName))
            {
                retVal = true;
            }

            xmlReader.MoveToElement();

            return retVal;
        }

        /// <summary>
        /// Only the first match is used. Element nodes have a null Value, so the XPath should
        /// select an attribute or text() node to return content.
        /// </summary>
        public static string GetXPathValue(XmlDocument xmlDom, string xPath, string defaultValue)
        {
            var tempNode = xmlDom.SelectSingleNode(xPath);
            if (tempNode == null)
            {
                return defaultValue;
            }
            else
            {
                return tempNode.Value;
            }
        }

        /// <summary>
        /// Parses and re-serializes the XML; malformed input throws XmlException. With XmlResolver
        /// set to null, external DTDs and entities are not fetched.
        /// </summary>
        public static string GetWellFormattedXml(string inputXml)
        {
            if (string.IsNullOrEmpty(inputXml))
            {
                return string.Empty;
            }

            XmlDocument validatedXmlDoc = new XmlDocument();
            validatedXmlDoc.XmlResolver = null;
            validatedXmlDoc.LoadXml(inputXml);

            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new System.IO.StringWriter(sb))
            {
                validatedXmlDoc.Save(sw);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Strips out namespaces in a raw XML document via a set of regular expressions.
        /// This method is not recommended but provided if there is no other way to permanently strip
        /// namespaces from XML.  Usually you can avoid this by serializing with a default xml namespace.
        /// </summary>
        /// <param name="xmlString"> The raw xml string. </param>
        /// <param name="tracer"> The tracer can be null. </param>
        /// <param name="overrideConfigAppSettings"> Allows this method to run even if appSettings [remove_custom_xml_namespace] is false in APP.config. </param>
        /// <returns> An xml document with namespaces and namespace references removed. </returns>
        public static string StripOutNamespacePrefixes(string xmlString, System.Diagnostics.TraceSource tracer, bool overrideConfigAppSettings = false)
        {
            // Unless the caller overrides it, the remove_custom_xml_namespace appSetting decides
            // whether stripping runs; when it does not, the input is returned unchanged.
            if (!overrideConfigAppSettings)
            {
                bool removeCustomXmlNamespace = StrUtil.StrToBoolean(ConfigurationManager.AppSettings["remove_custom_xml_namespace"], true);
                if (!removeCustomXmlNamespace)
                {
                    if (tracer != null)
                    {
                        tracer.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, SR.DisabledRemovingNamespaces);
                    }
                    return xmlString;
                }
            }

            // 1) Remove any namespace prefixes in regular nodes
            string regExp = "(</?)(\\w+:)";
            // Example: "<ns:a><ns:b/></ns:a>" becomes "<a><b/></a>". The pattern \w does not match
            // '-' or '.', so prefixes containing them stay.
            string strippedString = System.Text.RegularExpressions.Regex.Replace(xmlString, regExp, "$1");

            if (tracer != null)
            {
                tracer.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, SR.RemovedNamespacePrefixesFromNodes);
            }

            // 2) Remove namespace references.
            regExp = "xmlns(:\\w+)?=\"[^\"]*\"";
            // Example: <a xmlns:p="urn:x" b="1"> becomes <a  b="1">. Only double-quoted
            // declarations are matched. This must run before step 3, or xmlns:p="urn:x" would turn
            // into p="urn:x".
            string strippedOfNamespaceReferences = System.Text.RegularExpressions.Regex.Replace(strippedString, regExp, "");

            if (tracer != null)
            {
                tracer.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, SR.RemovedNamespaceReferences);
            }

            // 3) Remove namespace prefixes in attributes.
            regExp = "( \\w+:)(\\w+ *=)";
            // Example: ' p:attr="v"' becomes ' attr="v"'. A space is needed before the prefix, and
            // the pattern is applied to the whole string, text content included.
            string strippedOfAttributeNamespaces = System.Text.RegularExpressions.Regex.Replace(strippedOfNamespaceReferences, regExp, " $2");


            if (tracer != null)
            {
                tracer.TraceData(System.Diagnostics.TraceEventType.Verbose, 0, SR.RemovedNamespacePrefixesFromAttributes);
            }

            return strippedOfAttributeNamespaces;
        }

        public static void AddDefinedNamespacesToManager(XmlDocument xmlDoc, XmlNamespaceManager nsMngr)
        {
            // Selects namespace nodes whose URI is not already in scope on the parent element, in
            // effect the declarations made at each element. The default namespace is skipped
            // because it has no prefix to register.
            XmlNodeList namespaceNodes = xmlDoc.SelectNodes("//namespace::*[not(. = ../../namespace::*)]");
            if (namespaceNodes != null)
            {
                foreach (XmlNode node in namespaceNodes)
                {
                    if (!node.LocalName.ToLower().Equals("xmlns"))
                    {
                        nsMngr.AddNamespace(node.LocalName, node.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The manager shares the document's NameTable, so it can be passed to the document's XPath
        /// selection methods.
        /// </summary>
        public static XmlNamespaceManager CreateXmlNamespaceManager(XmlDocument xmlDoc, bool addDefinedNamespaces)
        {
            var nsMngr = new XmlNamespaceManager(xmlDoc.NameTable);

            if (addDefinedNamespaces)
            {
                AddDefinedNamespacesToManager(xmlDoc, nsMngr);
            }

            return nsMngr;
        }

        /// <summary>
        /// A null creator or element returns null without calling anything. An XmlProcessException
        /// is rethrown as-is, so an inner wrapper's element stays the reported location, and any
        /// other exception is wrapped with this element as context.
        /// </summary>
        public static T WrapCreation<T>(Func<XElement, T> creator, XElement element) where T : class
        {
            if (creator == null ||
                element == null)
            {
                return null;
            }

            try
            {
                return creator(element);
            }
            catch (XmlProcessException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new XmlProcessException(e, element);
            }
        }

        /// <summary>
        /// Same contract as the single-argument form, with extra state passed through to the
        /// creator unchanged; the two overloads below add further arguments the same way.
        /// </summary>
        public static T WrapCreation<T, TInit1>(Func<XElement, TInit1, T> creator, XElement element, TInit1 init1) where T : class
        {
            if (creator == null ||
                element == null)
            {
                return null;
            }

            try
            {
                return creator(element, init1);
            }
            catch (XmlProcessException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new XmlProcessException(e, element);
            }
        }

        public static T WrapCreation<T, TInit1, TInit2>(Func<XElement, TInit1, TInit2, T> creator, XElement element, TInit1 init1, TInit2 init2) where T : class
        {
            if (creator == null ||
                element == null)
            {
                return null;
            }

            try
            {
                return creator(element, init1, init2);
            }
            catch (XmlProcessException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new XmlProcessException(e, element);
            }
        }

        public static T WrapCreation<T, TInit1, TInit2, TInit3>(Func<XElement, TInit1, TInit2, TInit3, T> creator, XElement element, TInit1 init1, TInit2 init2, TInit3 init3) where T : class
        {
            if (creator == null ||
                element == null)
            {
                return null;
            }

            try
            {
                return creator(element, init1, init2, init3);
            }
            catch (XmlProcessException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new XmlProcessException(e, element);
            }
        }

        /// <summary>
        /// Example: "my-name_1" passes; "my name" fails the pattern; a 51-character string or an
        /// empty one fails the length check; null is shown as '' in the message.
        /// </summary>
        public static void VerifyRestrictedName(string name)
        {
            if (string.IsNullOrEmpty(name) || (name.Length > RestrictedNameMaxLength))
            {
                throw new XmlSchemaValidationException(string.Format("String '{0}' is not a valid RestrictedName; it must be between 1 and 50 characters long.", name));
            }

            if (!RestrictedNameRegex.IsMatch(name))
            {
                throw new XmlSchemaValidationException(string.Format("String '{0}' is not a valid RestrictedName; it does not match the regular expression '[0-9a-zA-Z_-]+'.", name));
            }
        }
    }
}
