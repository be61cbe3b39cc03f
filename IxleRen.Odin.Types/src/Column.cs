using System;
using System.Xml.Serialization;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
	/// <summary>
	/// The class column is used by the columns child node in the file produced by dumping a database table.
	/// </summary>
	public class Column
	{
       
		/// <summary>
		/// Holds value of property Name.
		/// </summary>
		string fName = "";

		/// <summary>
		/// Name of the column
		/// </summary>
    [XmlAttribute("name")]	
		public string Name
		{
			// Defaults to an empty string, so an unset name serializes as an empty attribute
			// rather than being omitted.
			get	{return fName;}
			set	{fName = value;}
		}

		/// <summary>
		/// Holds value of property Type.
		/// </summary>
		DBFieldType fType;

		/// <summary>
		/// Type of the column. One of the enum DBFieldType
		/// </summary>
    [XmlAttribute("type")]	
		public DBFieldType Type
		{
			// Serialized by enum member name, so renaming a DBFieldType member breaks existing
			// dump files.
			get {return fType;}
			set	{fType = value;}
		}

		/// <summary>
		/// Holds value of property Length.
		/// </summary>
		string fLength = "";

		/// <summary>
		/// the length of the column
		/// </summary>
    [XmlAttribute("length")]	
    public string Length
		{
			// Kept as a string so the dump stores the length exactly as written, without numeric
			// parsing.
			get	{return fLength;}
			set	{fLength = value;}
		}
	}
}
