/*
 * Holds one data element's name, path, id, kind and root flag, plus an XML node and a defined-as
 * string that callers set later through properties. The display name starts equal to the name and
 * can then change on its own, while the name stays read-only. The full name is rebuilt from the
 * current path on each read.
 */
using System.Xml;

namespace DataInputEditorObjectClass
{
	/// <summary>
	/// This class will represent a data element.
	/// </summary>
	public class ElementBase
	{
		private string elementId;
		private string elementName;
		private string elementPath;
		private ditype elementType;
		private string elementDisplayName;
		private XmlNode currentElement;
		private bool isRootNode;
		/// <summary>
		/// Starts as an empty string, so reads give "" rather than null until it is set.
		/// </summary>
		private string elementDefinedAs = "";
		
		public struct FieldSetName{
			public string name;
			public string definedAs;
		}

		/// <summary>
		/// Each upper-case name has the same value as its lower-case partner, so both spellings
		/// parse to one kind.
		/// </summary>
		public enum ditype
		{
			fieldset = 0,
			fieldsetarray = 1,
			datastruct = 2,
			datastructarray = 3,
			text = 4,
			number = 5,
			boolean = 6,
			// The names the data-input converter uses for the same kinds.
			FIELDSET = fieldset,
			FIELDSETARRAY = fieldsetarray,
			RECORD = datastruct,
			RECORDARRAY = datastructarray
		}

		public ElementBase(string name, string path, string id, ditype type, bool root)
		{
			elementName = name;
			elementPath = path;
			elementId = id;
			elementType = type;
			elementDisplayName = elementName;
			isRootNode = root;
		}

		public string ElementName
		{
			get{return elementName;}
		}
		/// <summary>
		/// Reads the same field as ElementId, and only ElementId can change it.
		/// </summary>
		public string ElementID
		{
			get{return elementId;}
		}
		public string ElementPath
		{
			get{return elementPath;}
			set{elementPath = value;}
		}
		public string ElementFullName
		{
			// No separator is added, so a path of "a/" and a name of "b" give "a/b".
			get{return (elementPath + elementName);}
		}
		public string ElementId
		{
			get{return elementId;}
			set{elementId = value;}
		}
		public ditype ElementType
		{
			get { return elementType; }
			set { elementType = value; }
		}

        public string ElementDefinedAs
		{
			get { return elementDefinedAs; }
			set { elementDefinedAs = value; }
		}

		public string ElementDisplayName
		{
			get { return elementDisplayName; }
			set { elementDisplayName = value; }
		}

		public XmlNode CurrentElement
		{
			get { return currentElement; }
			set { currentElement = value; }
		}

		public bool IsRootNode
		{
			get { return isRootNode; }
			set { isRootNode = value; }
		}
	}
}
