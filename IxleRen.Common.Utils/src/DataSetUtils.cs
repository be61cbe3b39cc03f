using System;
using System.Data;
using System.Text;
using System.Xml;

namespace IxleRen.Common.Utils
{
  /// <summary>
  /// Helper or utility methods for <see cref="DataSet"/> and <see cref="DataTable"/>.
  /// </summary>
  public static class DataSetUtils
  {
    #region Public Methods

    /// <summary>
    /// Transform the content of a DataTable into a XmlFragment string.
    /// </summary>
    /// <param name="table">DataTable to be used to create the XmlFragment string.</param>
    /// <returns>
    /// A Xml fragment string if the datatable has data.
    /// An empty string is DataTable is null.
    /// </returns>
    public static string WriteContentOfDataTableIntoString(DataTable table)
    {
      StringBuilder XmlBuilder = new StringBuilder(String.Empty);

      // A null table yields an empty string instead of an exception.
      if ( table != null )
      {
        // Setting for the XmlWriter.
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        xmlWriterSettings.OmitXmlDeclaration = true;
        xmlWriterSettings.Indent = true;
        // No declaration and fragment conformance let the output be embedded inside another XML
        // document.
        xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
        xmlWriterSettings.CloseOutput = false;

        // Disposing the writer flushes pending output. ToString runs only after the using block,
        // so it sees the complete XML.
        using ( XmlWriter myXmlWriter = XmlWriter.Create(XmlBuilder, xmlWriterSettings) )
        {
          // Write the data to the StringBuilder...
          table.WriteXml(myXmlWriter);

        }
      }
      return XmlBuilder.ToString();
    }

    /// <summary>
    /// Gets the DataTable with the specified name from the DataSet.
    /// </summary>
    /// <param name="set">The <see cref="DataSet"/> to look for the table within.</param>
    /// <param name="name">The name to look for the <see cref="DataTable"/>.</param>
    /// <returns>The <see cref="DataTable"/> with the specified name.</returns>
    public static DataTable GetTable(DataSet set, string name)
    {
      if ( set == null )
      {
        throw new ArgumentNullException("set");
      }

      if ( String.IsNullOrEmpty(name) )
      {
        throw new ArgumentException(SR.ParamIsNullOrEmpty("name"));
      }

      DataTable table;

      // see if there's an exact match
      table = set.Tables[name];

      // The indexer returns null when no table has this name. The check turns that into an
      // exception, so callers never receive null.
      if ( table == null )
      {
        throw new InvalidOperationException(String.Format(
          "RWS INTERNAL ERROR: the DataTable with name '{0}' "
          + "doesn't exist in the DataSet '{1}'",
          name, set.DataSetName));
      }

      return table;
    }

    #region EXTENDED PROPERTIES 

    /// <summary>
    /// Adds an extended property key to a datatable in a dataset.
    /// </summary>
    /// <param name="set">DataSet</param>
    /// <param name="tableName">Table name</param>
    /// <param name="key">key for extended property</param>
    public static void AddKeyToExtendedProperties(DataSet set, string tableName, string key)
    {
      DataTable table = DataSetUtils.GetTable(set, tableName);
      // ExtendedProperties rejects a duplicate key with ArgumentException. The empty value carries
      // nothing, because ExtendedPropertyKeyExists checks keys only.
      table.ExtendedProperties.Add(key, String.Empty);
    }

    /// <summary>
    /// Returns True if the data row's table contains the specified extended properties key.
    /// </summary>
    /// <param name="row"> A System.Data.DataRow object
    ///  which specifies the row being searched.
    /// </param>
    /// <param name="key">A String
    ///   that contains the name of the extended property.
    /// </param>
    /// <returns>
    /// Returns true if the row's table contains the specified extended properties key.
    /// </returns>
    public static bool ExtendedPropertyKeyExists(DataRow row, string key)
    {
      return row.Table.ExtendedProperties.ContainsKey(key);
    }

    #endregion

    #endregion


  }
}
