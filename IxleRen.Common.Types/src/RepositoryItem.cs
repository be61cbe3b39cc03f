using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// A repository object as loaded from the repository tables: its keys and version data, its
  /// attributes by alias and its references to other items.
  /// </summary>
  [Serializable]
  public class RepositoryItem : IxleRenAbstractObject
  {
    private IxleRenObjectType fObjectType;
    private readonly Dictionary<string, object> fAttributes = new Dictionary<string, object>();
    private readonly List<RepositoryReference> fReferences = new List<RepositoryReference>();

    public RepositoryItem()
    {
    }

    public RepositoryItem(IxleRenObjectType objectType)
    {
      fObjectType = objectType;
    }

    public override IxleRenObjectType ObjectType
    {
      get { return fObjectType; }
    }

    public void SetObjectType(IxleRenObjectType objectType)
    {
      fObjectType = objectType;
    }

    /// <summary>
    /// The name is the "objectname" attribute; without it the name given to the base object.
    /// </summary>
    public override string ObjectName
    {
      get
      {
        string name;
        return TryGetAttribute("objectname", out name) ? name : base.ObjectName;
      }
      set
      {
        base.ObjectName = value;
        SetAttribute("objectname", value);
      }
    }

    /// <summary>
    /// The "childid" attribute.
    /// </summary>
    public override string ChildId
    {
      get { return GetAttribute<string>("childid") ?? String.Empty; }
      set { SetAttribute("childid", value); }
    }

    public long DatabaseId { get; set; }

    public string ObjectId { get; set; }

    public long RevisionNumber { get; set; }

    public int VersionNumber { get; set; }

    public RepositoryDeletedState IsDeleted { get; set; }

    public bool InheritAttributes { get; set; }

    public long? ParentRelationId { get; set; }

    public string ParentRelationObjectId { get; set; }

    public ReadOnlyCollection<RepositoryReference> ReadOnlyReferenceList
    {
      get { return fReferences.AsReadOnly(); }
    }

    public void AddReference(RepositoryReference reference)
    {
      fReferences.Add(reference);
    }

    public void SetAttribute(string alias, object value)
    {
      fAttributes[alias] = value;
    }

    /// <summary>
    /// The value of the attribute; null when the item has none of that alias.
    /// </summary>
    public object GetAttribute(string alias)
    {
      object value;
      fAttributes.TryGetValue(alias, out value);
      return value;
    }

    /// <summary>
    /// The value of the attribute as T; the default of T when the item has none of that alias.
    /// </summary>
    public T GetAttribute<T>(string alias)
    {
      T value;
      TryGetAttribute(alias, out value);
      return value;
    }

    /// <summary>
    /// False, with the default of T, when the item has no attribute of that alias. A stored value
    /// of another type is converted (enumerations from their number or name).
    /// </summary>
    public bool TryGetAttribute<T>(string alias, out T value)
    {
      object stored;
      if (!fAttributes.TryGetValue(alias, out stored))
      {
        value = default(T);
        return false;
      }
      value = ConvertValue<T>(stored);
      return true;
    }

    private static T ConvertValue<T>(object stored)
    {
      if (stored == null || stored is DBNull)
        return default(T);
      if (stored is T)
        return (T)stored;
      Type targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
      if (targetType.IsEnum)
      {
        string text = stored as string;
        return (T)(text != null ? Enum.Parse(targetType, text, true) : Enum.ToObject(targetType, stored));
      }
      return (T)Convert.ChangeType(stored, targetType, CultureInfo.InvariantCulture);
    }
  }
}
