/*
 * Helpers for reading legacy request XML that turn missing or malformed parts into a CcmException
 * naming the element. Attribute reads fall back to a default value, typed reads pass the string
 * through a converter, and sub-element reads check occurrence counts before returning.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;


namespace IxleRen.CCM.Legacy
{
	internal static class XmlUtil
	{
		/// <summary>
		/// A null expected name or namespace skips that check. The name test compares the local
		/// name only, which is why the namespace is checked separately.
		/// </summary>
		public static XElement GetRoot(XDocument xdoc, XNamespace expectedRootNamespace, string expectedRootName)
		{
			if (xdoc == null)
				throw new ArgumentNullException("xdoc");
			if (xdoc.Root == null)
				throw new InvalidOperationException("xdoc.Root may not be null");
			if (expectedRootName != null && xdoc.Root.Name.LocalName != expectedRootName)
				throw new CcmException("Root node must be named '{0}'.", expectedRootName);
			if (expectedRootNamespace != null && xdoc.Root.Name.Namespace != expectedRootNamespace)
				throw new CcmException("Root node of must reside in '{0}' namespace.", expectedRootNamespace);
			return xdoc.Root;
		}

		/// <summary>
		/// A missing attribute is an error only when no default is given, and a present attribute
		/// with an empty value is returned as is.
		/// </summary>
		public static string GetAttribute(XElement element, string attributeName, string defaultValue = null)
		{
			var attribute = element.Attribute(attributeName);
			if (attribute == null && defaultValue == null)
				throw new CcmException("<{0}> element must have attribute '{1}'.", element.Name.LocalName, attributeName);
			return attribute == null ? defaultValue : (string)attribute;
		}

		/// <summary>
		/// Any exception from the converter, such as a FormatException from int.Parse, is wrapped
		/// with the attribute, element, raw value and target type. A missing required attribute
		/// throws before the try block and is not wrapped.
		/// </summary>
		public static T GetAttribute<T>(XElement element, string attributeName, Func<string, T> convert, string defaultValue = null)
		{
			var stringValue = GetAttribute(element, attributeName, defaultValue);
			try
			{
				return convert(stringValue);
			}
			catch (Exception e)
			{
				throw new CcmException(e, "Error converting attribute '{0}' of element <{1}> with value '{2}' to {3}.", attributeName, element.Name.LocalName, stringValue, typeof(T));
			}
		}

		/// <summary>
		/// Only direct children with the exact namespace and name are matched, and a null bound is
		/// not checked.
		/// </summary>
		public static IList<XElement> GetSubElements(XElement element, XNamespace subelementNamespace, string subelementName, int? minOccurs = null,
		                                             int? maxOccurs = null)
		{
			var subelements = new List<XElement>(element.Elements(subelementNamespace + subelementName));
			if (minOccurs.HasValue && subelements.Count < minOccurs.Value)
				throw new CcmException("<{0}> must have at least {1} subelement(s) '{2}' in namespace '{3}'.", element.Name.LocalName, minOccurs,
				                       subelementName, subelementNamespace);

			if (maxOccurs.HasValue && subelements.Count > maxOccurs.Value)
				throw new CcmException("<{0}> must have at most {1} subelement(s) '{2}' in namespace '{3}'.", element.Name.LocalName, maxOccurs,
				                       subelementName, subelementNamespace);

			return subelements;
		}

		/// <summary>
		/// The maximum is always 1, so two or more matches throw even when optional. An optional
		/// element that is absent yields null.
		/// </summary>
		public static XElement GetSubElement(XElement element, XNamespace subelementNamespace, string subelementName, bool optional = false)
		{
			var subElements = GetSubElements(element, subelementNamespace, subelementName, optional ? 0 : 1, 1);
			return subElements.Count == 0 ? null : subElements[0];
		}

		public static string GetSubElementValue(XElement element, XNamespace subelementNamespace, string subelementName, bool optional)
		{
			var subElement = GetSubElement(element, subelementNamespace, subelementName, optional);
			return subElement == null ? null : subElement.Value;
		}
	}
}
