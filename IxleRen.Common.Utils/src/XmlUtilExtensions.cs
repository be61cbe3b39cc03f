using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Extension methods for System.Xml.Linq objects.
    /// </summary>
    public static class XmlUtilExtensions
    {
        // default XML reader settings:
        private static readonly XmlReaderSettings DefaultXmlReaderSettings =
            new XmlReaderSettings
            {
                ValidationType = ValidationType.None,
                IgnoreWhitespace = true,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true
            };


        /// <summary>
        /// Load the specified XML file into a document, or return null if it does not exist.
        /// </summary>
        public static XElement Load(string xmlFile)
        {
            // A missing file yields null rather than an exception, so callers must check the
            // result before use.
            if (File.Exists(xmlFile))
            {
                try
                {
                    // The shared settings skip whitespace, comments and processing instructions,
                    // so the loaded tree holds only elements, attributes and text.
                    using (var xmlReader = XmlReader.Create(xmlFile, DefaultXmlReaderSettings))
                    {
                        return XDocument.Load(xmlReader).Root;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while opening or parsing is rewrapped with the file name and the
                    // original error kept as the inner exception.
                    throw new XmlException("Error loading '" + xmlFile + "'.", ex);
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the subelement with the given name if present; throws exception if not.
        /// </summary>
        public static XElement RequiredElement(this XElement element, XName subelementName)
        {
            if (subelementName == null) throw new ArgumentNullException("subelementName");

            // Element matches the full XName, so a subelement with the right local name but
            // another namespace counts as missing.
            XElement subelement = element.Element(subelementName);
            if (subelement == null)
            {
                throw new XmlProcessException(element, "Required subelement '{0}' in namespace '{1}' does not exist.",
                    subelementName.LocalName, subelementName.Namespace);
            }

            return subelement;
        }


        /// <summary>
        /// Returns the first child element; throws an exception if there are no child elements.
        /// </summary>
        public static XElement RequiredFirstElement(this XElement element)
        {
            if (!element.HasElements)
            {
                throw new XmlProcessException(element, "Must have at least one subelement.");
            }

            // HasElements was checked above, so First cannot throw here.
            return element.Elements().First();
        }


        /// <summary>
        /// Returns the only child element; throws an exception if there is not exactly one.
        /// </summary>
        public static XElement RequiredOnlyElement(this XElement element)
        {
            var cs = element.Elements();
            // Reading only the first two children avoids counting every child just to check for
            // exactly one.
            var c = cs.FirstOrDefault();
            if (c == null)
            {
                throw new XmlProcessException(element, "Must have at least one subelement.");
            }
            // Skip(1).Any() is true for two or more children, so anything above one is rejected
            // without walking the rest.
            if (cs.Skip(1).Any())
            {
                throw new XmlProcessException(element, "Must have at most one subelement.");
            }

            return c;
        }


        /// <summary>
        /// Returns the attribute with the given name if present; throws exception if not.
        /// </summary>
        public static XAttribute RequiredAttribute(this XElement element, XName attributeName)
        {
            if (attributeName == null) throw new ArgumentNullException("attributeName");

            XAttribute attribute = element.Attribute(attributeName);
            if (attribute == null)
            {
                throw new XmlProcessException(element, "Required attribute '{0}' does not exist.", attributeName.LocalName);
            }

            return attribute;
        }


        /// <summary>
        /// Returns value of attribute with given name if present; if not, uses given default value; throws exception
        /// if attributeName is null.
        /// </summary>
        public static string OptionalAttributeValue(this XElement element, XName attributeName, string defaultValue = null)
        {
            if (attributeName == null) throw new ArgumentNullException("attributeName");

            XAttribute a = element.Attribute(attributeName);
            if (a != null)
            {
                // The string cast returns the attribute value exactly as written, so a present but
                // empty attribute gives "" rather than the default.
                return (string)a;
            }
            else
            {
                return defaultValue;
            }
        }


        /// <summary>
        /// Returns converted value of attribute with given name if present; if not, uses given default value; throws exception
        /// if attributeName or convert are null; if the conversion fails with an exception, then an XmlProcessException
        /// is thrown which wraps it and has the line number of the attribute.
        /// </summary>
        public static T OptionalAttributeValue<T>(this XElement element, XName attributeName, Func<string, T> convert, T defaultValue)
        {
            if (convert == null) throw new ArgumentNullException("convert");
            if (attributeName == null) throw new ArgumentNullException("attributeName");

            XAttribute a = element.Attribute(attributeName);
            try
            {
                // Only the convert call is wrapped, so a missing attribute returns the default
                // without ever calling convert.
                return a == null ? defaultValue : convert((string)a);
            }
            catch (Exception ex)
            {
                // Type.Name carries no namespace, so the split normally has one part and the last
                // part is the plain type name, for example "Int32".
                string[] ts = typeof(T).Name.Split('.');
                string tname = ts[ts.Length - 1];
                // The error points at the parent element, since an attribute has no location of
                // its own in the message.
                throw new XmlProcessException(ex, a.Parent, "Error converting value '{0}' of attribute '{1}' to {2}.",
                    a.Value, a.Name.LocalName, tname);
            }
        }


        /// <summary>
        /// Returns value of subelement with given name if present; if not, uses given default value; throws exception
        /// if subelementName is null.
        /// </summary>
        public static string OptionalElementValue(this XElement element, XName subelementName, string defaultValue)
        {
            if (subelementName == null) throw new ArgumentNullException("subelementName");

            XElement a = element.Element(subelementName);
            if (a != null)
            {
                // The string cast of an element joins all its descendant text, so a subelement
                // with children gives their combined text.
                return (string)a;
            }
            else
            {
                return defaultValue;
            }
        }


        /// <summary>
        /// Returns converted value of subelement with given name if present; if not, uses given default value; throws exception
        /// if subelementName or convert are null; if the conversion fails with an exception, then an XmlProcessException
        /// is thrown which wraps it and has the line number of the subelement.
        /// </summary>
        public static T OptionalElementValue<T>(this XElement element, XName subelementName, Func<string, T> convert, T defaultValue)
        {
            if (convert == null) throw new ArgumentNullException("convert");
            if (subelementName == null) throw new ArgumentNullException("subelementName");

            XElement a = element.Element(subelementName);
            try
            {
                // A present but empty subelement still goes to convert with "", so convert decides
                // whether empty text is valid.
                return a == null ? defaultValue : convert((string)a);
            }
            catch (Exception ex)
            {
                string[] ts = typeof(T).Name.Split('.');
                string tname = ts[ts.Length - 1];
                throw new XmlProcessException(ex, a, "Error converting element value '{0}' to {1}.", a.Value, tname);
            }
        }


        /// <summary>
        /// Returns converted value of element; throws exception if convert is null; if the conversion fails with an
        /// exception, then an XmlProcessException is thrown which wraps it and has the line number of the element.
        /// </summary>
        public static T Value<T>(this XElement element, Func<string, T> convert)
        {
            if (convert == null) throw new ArgumentNullException("convert");

            try
            {
                return convert(element.Value);
            }
            catch (Exception ex)
            {
                string[] ts = typeof(T).Name.Split('.');
                string tname = ts[ts.Length - 1];
                throw new XmlProcessException(ex, element, "Error converting element value '{0}' to {1}.", element.Value, tname);
            }
        }


        /// <summary>
        /// Returns converted value of the attribute; throws exception if convert is null; if the conversion fails
        /// with an exception, then an XmlProcessException is thrown which wraps it and has the line number of the attribute.
        /// </summary>
        public static T Value<T>(this XAttribute attribute, Func<string, T> convert)
        {
            if (convert == null) throw new ArgumentNullException("convert");

            try
            {
                return convert(attribute.Value);
            }
            catch (Exception ex)
            {
                string[] ts = typeof(T).Name.Split('.');
                string tname = ts[ts.Length - 1];
                throw new XmlProcessException(ex, attribute.Parent, "Error converting value '{0}' of attribute '{1}' to {2}.",
                    attribute.Value, attribute.Name.LocalName, tname);
            }
        }


        /// <summary>
        /// Returns the non-empty value of attribute with given name; if it is empty, throws an XmlProcessException,
        /// including the line number of the parent element of the attribute.
        /// </summary>
        public static string NonEmptyValue(this XAttribute attribute)
        {
            // IsNullOrEmpty does not trim, so an attribute that holds only spaces counts as
            // non-empty.
            if (!string.IsNullOrEmpty(attribute.Value))
            {
                return attribute.Value;
            }
            else
            {
                throw new XmlProcessException(attribute.Parent, "Attribute '{0}' may not be empty.", attribute.Name.LocalName);
            }
        }


        /// <summary>
        /// Returns the child elements of the element, along with ensuring that there are at least min and at most max
        /// children total; throws an XmlProcessException if not; max is optional.
        /// </summary>
        public static IEnumerable<XElement> Elements(this XElement element, int? min, int? max = null)
        {
            // The count is checked only after every child has been yielded, so a caller that stops
            // early never sees the min or max error.
            var count = 0;
            foreach (var e in element.Elements())
            {
                // Children pass to the caller before any count check, so they may be processed
                // before the too-few or too-many error is thrown.
                yield return e;
                count++;
            }

            // ReSharper disable PossibleInvalidOperationException
            if (min.HasValue && (count < min))
                throw new XmlProcessException(element, "Must have at least {0} subelement(s).", min.Value);
            // Min and max are both inclusive, for example min 1 and max 3 accept one, two or three
            // children.
            if (max.HasValue && (count > max))
                throw new XmlProcessException(element, "Must have at most {0} subelement(s).", max.Value);
            // ReSharper restore PossibleInvalidOperationException
        }


        /// <summary>
        /// Returns the child elements of the element with the given name, along with ensuring that there are at least
        /// min and at most max such children total; throws an XmlProcessException if not; max is optional.
        /// </summary>
        public static IEnumerable<XElement> Elements(this XElement element, XName subelementName, int? min, int? max = null)
        {
            // Only children with exactly this XName are counted, so children with other names do
            // not affect the min or max check.
            var count = 0;
            foreach (var e in element.Elements(subelementName))
            {
                yield return e;
                count++;
            }

            // ReSharper disable PossibleInvalidOperationException
            if (min.HasValue && (count < min))
                throw new XmlProcessException(element, "Must have at least {0} <{1}> subelement(s).", min.Value, subelementName.LocalName);
            // Both bounds are inclusive here too, and the error names the subelement so the
            // message shows which child was short or in excess.
            if (max.HasValue && (count > max))
                throw new XmlProcessException(element, "Must have at most {0} <{1}> subelement(s).", max.Value, subelementName.LocalName);
            // ReSharper restore PossibleInvalidOperationException
        }


        /// <summary>
        /// Process the given XML child elements and fill the given collection with results.
        /// </summary>
        /// <param name="collection">Collection to populate.</param>
        /// <param name="elements">Elements to process.</param>
        /// <param name="create">Function to produce instance of type T from XML element and element index.</param>
        public static void XmlFill<T>(this ICollection<T> collection, IEnumerable<XElement> elements, Func<XElement, int, T> create)
        {
            // The index counts only items added successfully, and since any failure stops the loop
            // it always matches the item's position in the collection.
            var index = 0;
            foreach (var e in elements)
            {
                try
                {
                    T t = create(e, index);
                    collection.Add(t);
                    index++;
                }
                catch (XmlProcessException)
                {
                    // An XmlProcessException is rethrown as it is, so the innermost element
                    // location is kept rather than replaced by this element.
                    throw;
                }
                catch (Exception ex)
                {
                    // Other exceptions are wrapped with the element being processed, so the
                    // message points at the element that failed.
                    throw new XmlProcessException(ex, e);
                }
            }
        }


        /// <summary>
        /// Process the given XML child elements in the encompassing containers and fill the given collection with results.
        /// </summary>
        /// <param name="collection">Collection to populate.</param>
        /// <param name="containers">Containers holding elements to process.</param>
        /// <param name="create">Function to produce instance of type T from container and container index.</param>
        public static void XmlFill<T, TX>(this ICollection<T> collection, IEnumerable<TX> containers, Func<TX, int, T> create)
            where TX : IXElementContainer
        {
            var index = 0;
            foreach (var c in containers)
            {
                try
                {
                    T t = create(c, index);
                    collection.Add(t);
                    index++;
                }
                catch (XmlProcessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // The container's backing element gives the location for the error.
                    throw new XmlProcessException(ex, c.MyXElement);
                }
            }
        }


        /// <summary>
        /// Process the given XML child elements and fill the given set with results.
        /// </summary>
        /// <param name="set">Set to populate.</param>
        /// <param name="elements">Elements to process.</param>
        /// <param name="create">Function to produce instance of type T from XML element.</param>
        public static void XmlFill<T>(this ISet<T> set, IEnumerable<XElement> elements, Func<XElement, T> create)
        {
            foreach (var e in elements)
            {
                try
                {
                    T t = create(e);
                    // ISet.Add returns false for an item already present under the set's comparer,
                    // and that is turned into a duplicate-key error.
                    if (!set.Add(t))
                    {
                        // The key in the message is the created item's ToString, so T should print
                        // something readable.
                        throw new XmlProcessException(e, "Duplicate <{0}> elements with key '{1}'.", e.Name.LocalName, t);
                    }
                }
                catch (XmlProcessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new XmlProcessException(ex, e);
                }
            }
        }


        /// <summary>
        /// Process the given XML child elements in the encompassing containers and fill the given set with results.
        /// </summary>
        /// <param name="set">Set to populate.</param>
        /// <param name="containers">Containers holding elements to process.</param>
        /// <param name="create">Function to produce instance of type T from container.</param>
        public static void XmlFill<T, TX>(this ISet<T> set, IEnumerable<TX> containers, Func<TX, T> create)
            where TX : IXElementContainer
        {
            foreach (var c in containers)
            {
                try
                {
                    T t = create(c);
                    if (!set.Add(t))
                    {
                        // Duplicates are reported at the backing element of the second container
                        // that produced the key.
                        throw new XmlProcessException(c.MyXElement, "Duplicate <{0}> elements with key '{1}'.", c.MyXElement.Name.LocalName, t);
                    }
                }
                catch (XmlProcessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new XmlProcessException(ex, c.MyXElement);
                }
            }
        }


        /// <summary>
        /// Process the given XML child elements and fill the given dictionary with results.
        /// </summary>
        /// <param name="dictionary">Dictionary to populate.</param>
        /// <param name="elements">Elements to process.</param>
        /// <param name="createValue">Function to produce an instance of type TValue from an XML element.</param>
        /// <param name="createKey">Function to produce an instance of type TKey from an XML element and its produced value.</param>
        public static void XmlFill<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<XElement> elements,
            Func<XElement, TValue> createValue, Func<XElement, TValue, TKey> createKey)
        {
            foreach (var e in elements)
            {
                try
                {
                    TValue v = createValue(e);
                    // The key is built after the value, so createKey can read the key from the
                    // finished value.
                    TKey k = createKey(e, v);
                    // The check comes before Add, so a duplicate gives an XmlProcessException with
                    // location instead of the dictionary's own ArgumentException.
                    if (dictionary.ContainsKey(k))
                    {
                        throw new XmlProcessException(e, "Duplicate <{0}> elements with key '{1}'.", e.Name.LocalName, k);
                    }

                    dictionary.Add(k, v);
                }
                catch (XmlProcessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new XmlProcessException(ex, e);
                }
            }
        }


        /// <summary>
        /// Process the given XML child elements in the encompassing containers and fill the given dictionary with results.
        /// </summary>
        /// <param name="dictionary">Dictionary to populate.</param>
        /// <param name="containers">Containers holding elements to process.</param>
        /// <param name="createValue">Function to produce an instance of type TValue from a container.</param>
        /// <param name="createKey">Function to produce an instance of type TKey from a container and its produced value.</param>
        public static void XmlFill<TKey, TValue, TX>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TX> containers,
            Func<TX, TValue> createValue, Func<TX, TValue, TKey> createKey)
            where TX : IXElementContainer
        {
            foreach (var c in containers)
            {
                try
                {
                    TValue v = createValue(c);
                    TKey k = createKey(c, v);
                    // The check comes before Add for the same reason as in the element version, so
                    // a duplicate is reported with the element's location.
                    if (dictionary.ContainsKey(k))
                    {
                        throw new XmlProcessException(c.MyXElement, "Duplicate <{0}> elements with key '{1}'.", c.MyXElement.Name.LocalName, k);
                    }

                    dictionary.Add(k, v);
                }
                catch (XmlProcessException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new XmlProcessException(ex, c.MyXElement);
                }
            }
        }


        /// <summary>
        /// Interpret the element name as a choice of values in an enumerated type, and return that value.
        /// </summary>
        /// <typeparam name="T">Enumerated type to return value in; element name will be case-sensitive
        /// matched with names of enumerated values.</typeparam>
        /// <param name="element">Element whose name is to be interpreted as a choice.</param>
        /// <param name="ns">The only namespace permitted in the element for it to be considered a choice.</param>
        /// <returns>The matching value in the enum; throws an exception if the name could not be matched in the enum,
        /// or if the namespace does not match.</returns>
        public static T Choice<T>(this XElement element, XNamespace ns) where T : struct
        {
            if (ns == null) throw new ArgumentNullException("ns");
            // The struct constraint cannot limit T to enums, so this check is done when the method
            // runs.
            if (!typeof(T).IsEnum) throw new ArgumentException("T must be an enumerated type.");

            // The namespace is checked first, so a right local name in the wrong namespace is
            // rejected before the enum lookup.
            if (element.Name.Namespace != ns)
                throw new XmlProcessException(element, "Element namespace must be '{0}', but got '{1}' instead.", ns, element.Name.Namespace);

            T value;
            // The false argument makes the match case-sensitive. TryParse also accepts numeric
            // text, but element local names cannot begin with a digit.
            if (Enum.TryParse(element.Name.LocalName, false, out value))
            {
                return value;
            }

            throw new XmlProcessException(element, "Element name must be one of: {0}.", string.Join(", ", Enum.GetNames(typeof(T))));
        }


        /// <summary>
        /// Decode Base64-encoded text content and write it to the given file.
        /// </summary>
        public static void SaveBase64ContentToFile(this XElement element, string file)
        {
            try
            {
                // Nothing is written if the Base64 text is invalid, because decoding finishes
                // before the file is opened.
                File.WriteAllBytes(file, Convert.FromBase64String(element.Value));
            }
            catch (Exception ex)
            {
                throw new XmlProcessException(ex, element, "Error saving Base64 content to '{0}'.", file);
            }
        }


        /// <summary>
        /// Forces the current element and all descendants to have the namespace corresponding with the prefix; provides backwards
        /// compatibility with OOXML parsing.
        /// </summary>
        public static void ForceNamespace(this XElement element, string prefix, XNamespace ns)
        {
            foreach (var e in element.DescendantsAndSelf())
            {
                // ToList copies the attributes first, so removing namespace declarations does not
                // change the collection while it is being walked.
                foreach (var attribute in e.Attributes().ToList())
                {
                    if (attribute.IsNamespaceDeclaration)
                    {
                        attribute.Remove();
                    }
                }
                // Every element is renamed into ns, including children that used a different or no
                // namespace before.
                e.Name = ns + e.Name.LocalName;
            }

            // A single declaration on the root gives the serialized output the chosen prefix for
            // ns.
            element.Add(new XAttribute(XNamespace.Xmlns + prefix, ns));
        }


        /// <summary>
        /// Evaluates an XPath expression on the given navigator and returns the result as a string.
        /// </summary>
        public static string EvaluateToString(this XPathExpression xpathExpr, XPathNavigator navigator)
        {
            // check if result is node-set
            if (xpathExpr.ReturnType == XPathResultType.NodeSet)
            {
                XPathNodeIterator xPathNodeIterator = navigator.Select(xpathExpr);
                // Using Count on the iterator runs the selection again. Selecting more than one
                // node is an error, not a silent choice of the first.
                if (xPathNodeIterator.Count > 1)
                {
                    throw new XmlException("XPath expression '" + xpathExpr.Expression + "' selected " + xPathNodeIterator.Count + " XML nodes");
                }
                if (xPathNodeIterator.Count == 0)
                {
                    // no node selected, return empty string instead of null reference
                    return string.Empty;
                }
                xPathNodeIterator.MoveNext();
                XPathNavigator selectedNavigator = xPathNodeIterator.Current;
                // A selected element with child elements is rejected; only leaf nodes such as text
                // or attribute holders count as key/value values.
                if (selectedNavigator.IsNode && selectedNavigator.SelectSingleNode("*") != null)
                {
                    throw new XmlException("XPath expression '" + xpathExpr.Expression + "' selected XML node that is not a key/value pair");
                }

                // for all other cases return string value
                return selectedNavigator.Value;
            }

            // .. in all other cases XPath expression doesn't return a nodeset, so 
            // we evaluate and return a (type mapped) string result;
            object result = navigator.Evaluate(xpathExpr);
            // Numbers are turned into text with ToString, which depends on the current culture.
            return (result == null) ? String.Empty : result.ToString();
        }


        /// <summary>
        /// Evaluates an XPath expression on the given navigator and returns the result as a bool.
        /// </summary>
        public static bool EvaluateToBoolean(this XPathExpression xpathExpr, XPathNavigator navigator)
        {
            // check if result is boolean
            if (xpathExpr.ReturnType == XPathResultType.Boolean)
            {
                object result = navigator.Evaluate(xpathExpr);
                if (result == null)
                {
                    throw new XmlException("XPath expression '" + xpathExpr.Expression + "' returned null");
                }

                // This cast is safe because ReturnType Boolean means Evaluate returns a boxed
                // bool.
                return (bool)result;
            }

            // .. in all other cases XPath throw exception so we know that we only return Boolean
            throw new XmlException("XPath expression '" + xpathExpr.Expression + "' returned type " + xpathExpr.ReturnType + ", instead of Boolean.");
        }
    }
}
