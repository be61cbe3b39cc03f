/*
 * Turns a single attribute value into its string form for XML output. It checks exact runtime
 * types in a fixed order and falls back to a custom serializer or ToString.
 */
using System.Drawing;
using System;
using System.Xml;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Provides static methods to help serialize a CommonTree to XML.
	/// </summary>
	public class CommonTreeToXmlStatics
	{
		/// <summary>
		/// Converts an attribute value to a string.
		/// </summary>
		/// <param name="value">Attribute Value.</param>
		/// <returns>Converted string.</returns>
		public static string ConvertAttributeToString(object value)
		{
			// Null yields null, not an empty string.
			if (value == null)
			{
				return null;
			}
			string result = string.Empty;
			var type = value.GetType();
			// Exact type comparison, so enums and subclasses skip these branches and reach the
			// fallback.
			if (type == typeof (int))
			{
				result = ((int) value).ToString();
			}
			else if (type == typeof (float))
			{
				result = XmlConvert.ToString((float) value);
			}
			else if (type == typeof (double))
			{
                // XmlConvert gives culture-independent text, so 1.5 becomes "1.5".
                result = XmlConvert.ToString((double) value);
			}
			else if (type == typeof (Color))
			{
				var color = (Color) value;
				// Alpha first: opaque red gives "255,255,0,0".
				result = string.Format("{0},{1},{2},{3}", color.A, color.R, color.G, color.B);
			}
			else if (type == typeof (string) || type == typeof (bool))
			{
				// A bool becomes "True" or "False".
				result = value.ToString();
			}
			else if (type == typeof (DateTime))
			{
				result = XmlConvert.ToString((DateTime) value, XmlDateTimeSerializationMode.Local);
			}
			else
			{
				// Only reached by types not matched above.
				var serializer = value as IComplexTypeSerializer;
				if (serializer != null)
				{
					result = serializer.Serialize();
				}
			    else
                {
                    result = value.ToString();
                }
			}
		    return result;
		}
	}
}
