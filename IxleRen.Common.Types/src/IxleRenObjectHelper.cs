using System;
using System.Collections.Generic;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// Hilfsfunktionen für den Umgang mit IxleRenObjectTypes
  /// </summary>
  public static class IxleRenObjectHelper
  {

    /// <summary>
    /// Wandelt einen IxleRenObjectType in einen für die Datenbank verstäncflichen Wert um 
    /// </summary> 
    public static string ConvertObjectTypeToString(IxleRenObjectType objectType)
    {
      // Several kinds share one code here ("D" for document and both references, "DEF" for lookup
      // and alias tables), so this mapping cannot be reversed without loss.
      switch (objectType)
      {
        case IxleRenObjectType.Folder: return "A";
        case IxleRenObjectType.TextDocumentCollection: return "P";
        case IxleRenObjectType.TextDocument: return "D";
        case IxleRenObjectType.TextDocumentReference: return "D";
        case IxleRenObjectType.TextCopyReference: return "D";
        case IxleRenObjectType.TextComponent: return "B";
        case IxleRenObjectType.TextComponentVariable: return "V";
        case IxleRenObjectType.Script: return "S";
        case IxleRenObjectType.Condition: return "C";
        case IxleRenObjectType.EMailPrinter: return "OEP";
        case IxleRenObjectType.Printer: return "OP";
        case IxleRenObjectType.Form: return "OF";
        case IxleRenObjectType.LookupTable: return "DEF";
        case IxleRenObjectType.AliasTable: return "DEF";
        case IxleRenObjectType.DataObject: return "O";
        case IxleRenObjectType.Selection: return "SEL";
        case IxleRenObjectType.DbAlias: return "DBA";
        case IxleRenObjectType.XsdSelection: return "XSEL";
        case IxleRenObjectType.DataProviderDefinition: return "DPD";
        case IxleRenObjectType.ValueHelp: return "VHP";
        case IxleRenObjectType.BomConfiguration: return "BXC";
        // Kinds with no code map to an empty string; the reverse conversion turns that into
        // Abstract.
        default: return "";
      }
    }

    /// <summary>
    /// Wandelt einen für den DB-Wert in einen IxleRenObjectType um
    /// </summary>  
    /// <param name="objectTypeString"></param>
    /// <returns></returns>
    public static IxleRenObjectType ConvertStringToObjectType(string objectTypeString)
    {
      // Matching ignores case, so "sel" and "SEL" give the same kind. A null argument throws here.
      switch (objectTypeString.ToUpper())
      {
        case "A": return IxleRenObjectType.Folder;
        case "P": return IxleRenObjectType.TextDocumentCollection;
        // Every "D" comes back as TextDocument, never as one of the reference kinds that also
        // write "D".
        case "D": return IxleRenObjectType.TextDocument;
        case "B": return IxleRenObjectType.TextComponent;
        case "V": return IxleRenObjectType.TextComponentVariable;
        case "S": return IxleRenObjectType.Script;
        case "C": return IxleRenObjectType.Condition;
        case "OEP": return IxleRenObjectType.EMailPrinter;
        case "OP": return IxleRenObjectType.Printer;
        case "OF": return IxleRenObjectType.Form;
        // A "DEF" code always comes back as LookupTable. Alias tables cannot be told apart from
        // the code alone, so the caller needs the extra type column in the database.
        case "DEF": return IxleRenObjectType.LookupTable; /* DEF ist jetzt mehrdeutig, daher ist in der Datebank am PT_DEF.PD_DEF_TYPE = 'A' für Addreßzuordnungstabellen notwendig. PD_DEF_TYPE == '' handelt es sich um eine ganz gewöhnliche Nachschlagetabelle */
        case "O": return IxleRenObjectType.DataObject;
        case "SEL": return IxleRenObjectType.Selection;
        case "DBA": return IxleRenObjectType.DbAlias;
        case "XSEL": return IxleRenObjectType.XsdSelection;
        case "DPD": return IxleRenObjectType.DataProviderDefinition;
        case "VHP": return IxleRenObjectType.ValueHelp;
        case "BXC": return IxleRenObjectType.BomConfiguration;
        default:
          // Unknown codes, including the empty string, fall back to Abstract instead of failing.
          return IxleRenObjectType.Abstract;
      }
    }

    /// <summary>
    /// Wandelt einen Filterstring in ein Feld aus IxleRenObjektTypen um.
    /// </summary>
    /// <param name="filterString"></param>
    /// <returns></returns>
    public static IxleRenObjectType[] ConvertFilterStringToIxleRenObjectTypeArray(string filterString)
    {
      // Null or empty input gives an empty array, which callers treat as "no type filter".
      if (string.IsNullOrEmpty(filterString))
      {
        return new IxleRenObjectType[] { };
      }
      List<IxleRenObjectType> _ret = new List<IxleRenObjectType>();
      // Parts are not trimmed, so "A, P" turns " P" into Abstract. An empty part, as in "A,,P",
      // also becomes Abstract.
      string[] _whereToFilter = filterString.Split(new char[] { ',' });
      foreach (string whereToFilter in _whereToFilter)
      {
        _ret.Add((ConvertStringToObjectType(whereToFilter)));
      }
      return _ret.ToArray();
    }

    /// <summary>
    /// Wandelt ein Feld aus IxleRenObjectTypes in einen String mit konkatenierten Objektkürzeln um
    /// </summary>
    /// <param name="typeFilterArray"></param>
    /// <returns></returns>
    public static string ConvertIxleRenObjectTypeArrayToFilterString(IxleRenObjectType[] typeFilterArray)
    {
      // Default for an empty array: the result is then "P" (the document collection code), not an
      // empty filter.
      string filterString = ConvertObjectTypeToString(IxleRenObjectType.TextDocumentCollection);
      // A null array throws here.
      if (typeFilterArray.Length > 0)
      {
        for (int i = 0; i < typeFilterArray.Length; i++)
        {
          // The first element replaces the default instead of being appended to it. For example,
          // {Folder, Script} gives "A,S".
          if (i == 0)
          {
            filterString = ConvertObjectTypeToString(typeFilterArray[i]);
          }
          else
          {
            filterString += "," + ConvertObjectTypeToString(typeFilterArray[i]);
          }
        }
      }
      return filterString;
    }

    /// <summary>
    /// dependant objects can be extrated using the childrens function 
    /// the child itemis not a known object only because of context problems
    /// </summary>
    /// <returns></returns>
    public static List<IxleRenObjectType> GetIndependantObjectTypes()
    {
      // Only enum fields that carry a CalvetroTypeInfoAttribute with IsDependant false are returned.
      // Fields without the attribute are always left out.
      List<IxleRenObjectType> _ret = new List<IxleRenObjectType>();
      Type enumType = typeof(IxleRenObjectType);
      foreach (IxleRenObjectType val in EnumHelper.GetValues(enumType))
      {
        CalvetroTypeInfoAttribute[] _typeInfoAttr = (CalvetroTypeInfoAttribute[])enumType.GetField(val.ToString()).GetCustomAttributes(typeof(CalvetroTypeInfoAttribute), false);
        if ((_typeInfoAttr.Length > 0) && (_typeInfoAttr[0].IsDependant == false))
        {
          _ret.Add(val);
        }
      }
      return _ret;
    }

    /// <summary>
    /// returns a list of all object types which could be controlled by object rights.
    /// </summary>
    public static List<IxleRenObjectType> GetObjectTypesControlledByObjectRights()
    {
      // Fields without a CalvetroTypeInfoAttribute are never counted as rights-controlled.
      List<IxleRenObjectType> _ret = new List<IxleRenObjectType>();
      Type enumType = typeof(IxleRenObjectType);
      foreach (IxleRenObjectType val in EnumHelper.GetValues(enumType))
      {
        CalvetroTypeInfoAttribute[] _typeInfoAttr = (CalvetroTypeInfoAttribute[])enumType.GetField(val.ToString()).GetCustomAttributes(typeof(CalvetroTypeInfoAttribute), false);
        if ((_typeInfoAttr.Length > 0) && (_typeInfoAttr[0].HasObjectRights == true))
        {
          _ret.Add(val);
        }
      }
      return _ret;
    }

    /// <summary>
    /// returns a list of all object types which can be created by the user.
    /// </summary>
    public static List<IxleRenObjectType> GetUserCreatableObjectTypes()
    {
      // Fields without a CalvetroTypeInfoAttribute are never counted as user-creatable.
      List<IxleRenObjectType> _ret = new List<IxleRenObjectType>();
      Type enumType = typeof(IxleRenObjectType);
      foreach (IxleRenObjectType val in EnumHelper.GetValues(enumType))
      {
        CalvetroTypeInfoAttribute[] _typeInfoAttr = (CalvetroTypeInfoAttribute[])enumType.GetField(val.ToString()).GetCustomAttributes(typeof(CalvetroTypeInfoAttribute), false);
        if ((_typeInfoAttr.Length > 0) && (_typeInfoAttr[0].CreateByUser == true))
        {
          _ret.Add(val);
        }
      }
      return _ret;
    }

  }

}
