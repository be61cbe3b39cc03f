/*
 * Describes a table configuration read or written with XmlSerializer. A tablesconfig root holds a
 * tables list of table elements, each with alias and name attributes and a columns list of column
 * elements. Get-only list properties suffice because the serializer adds items to the ArrayList
 * instances created in the constructors.
 */
using System.Collections ;
using System.Xml.Serialization ;
using System.Xml ;

namespace IxleRen.Odin.Types {
	/// <summary>
	/// Konfiguration einer Tabelle mit ihren Spalten.
	/// </summary>
	public class Table {

		private ArrayList fTableColumns ;
		private string fAlias = "" ;
		private string fName = "" ;

		public Table() {
			fTableColumns = new ArrayList() ;
		}


		[XmlAttribute("alias")]
		public string Alias {
			get { return fAlias ; }
			set { fAlias = value ; }
		}


		[XmlAttribute("name")]
		public string Name {
			get { return fName ; }
			set { fName = value ; }
		}

		[XmlArray("columns")]
		[XmlArrayItem("column", typeof(Column))]
		public ArrayList Columns {
			get { return fTableColumns ; }
		}

	} // End public class Table


	[XmlRoot("tablesconfig")]
	public class TablesConfig {

		private ArrayList fTables ;

		public TablesConfig() {
			fTables = new ArrayList() ;
		}

		[XmlArray("tables")]
		[XmlArrayItem("table", typeof(Table))]
		public ArrayList Tables {
			get { return fTables ; }
		}

	}
}
