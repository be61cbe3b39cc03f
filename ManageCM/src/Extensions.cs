/*
 * Extension helpers that parse XML Schema booleans, validate an XDocument against an XSD string,
 * and detect SQL Server foreign-key violations in a SqlException.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.IO;
using System.Data.SqlClient;

namespace ManageCM
{
	public static class Extensions
	{
		public const int MAX_NAME_LENGTH = 50;
		public const int MAX_PATH_LENGTH = 512;
		public const int MAX_VERSION_LENGTH = 10;
		private const int FOREIGN_KEY_ERROR = 547;

		/// <summary>
		/// Accepts only the XML Schema boolean lexical forms, case-insensitively; sets value to
		/// false and returns false for anything else. A null str throws.
		/// </summary>
		public static bool TryParseAsXMLBool(this string str, out bool value)
		{
			if (str.Equals("true", StringComparison.OrdinalIgnoreCase) || str.Equals("1", StringComparison.OrdinalIgnoreCase))
			{
				value = true;
				return true;
			}
			else if (str.Equals("false", StringComparison.OrdinalIgnoreCase) || str.Equals("0", StringComparison.OrdinalIgnoreCase))
			{
				value = false;
				return true;
			}
			value = false;
			return false;
		}

		/// <summary>
		/// Caller mistakes and schema mistakes come out as different exception types: a
		/// nonconforming document becomes XmlException, a broken xsd becomes
		/// InvalidOperationException.
		/// </summary>
		public static void Validate(this XDocument xml, string xsd)
		{
			try
			{
				using (StringReader xsdReader = new StringReader(xsd))
				{
					XmlSchemaSet schemas = new XmlSchemaSet();
					// Passing null handlers makes both schema reading and validation throw on the
					// first error instead of reporting it.
					schemas.Add(XmlSchema.Read(xsdReader, null));
					xml.Validate(schemas, null);
				}
			}
			catch (XmlSchemaValidationException e)
			{
				throw new XmlException("XML document failed validation.", e);
			}
			catch (XmlSchemaException w)
			{
				throw new InvalidOperationException("Internal XSD is invalid.", w);
			}
		}

		public static bool IsForeignKeyConstraintError(this SqlException e)
		{
			// Every SqlError in the collection is checked, so a constraint conflict is found even
			// when it is not the first error.
			for (int i = 0; i < e.Errors.Count; i++)
			{
				if (e.Errors[i].Number == FOREIGN_KEY_ERROR) return true;
			}
			return false;
		}
	}
}
