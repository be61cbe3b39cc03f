using System.Collections.Generic;

namespace IxleRen.Common.Types {
  /// <summary>
  /// Designtime access to a <see cref="IxleRen.Common.Types.DatabaseAlias"/> via a <see cref="IxleRen.Common.Types.RepositoryItem"/>
  /// </summary>
  /// <seealso cref="IxleRen.Common.Types.RepositoryItem"/>
  /// <seealso cref="IxleRen.Common.Types.IxleRenObjectType.IxleRenObjectType"/>
  /// <seealso cref="IxleRen.Common.Types.DatabaseAlias"/>
  public class DesignTimeDatabaseAlias {
    private RepositoryItem fRepositoryItem;

    /// <summary>
    /// Converts an array of <see cref="IxleRen.Common.Types.RepositoryItem"/> into an array of <see cref="IxleRen.Common.Types.DesignTimeDatabaseAlias"/>
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    /// <seealso cref="IxleRen.Common.Types.RepositoryItem"/>
    /// <seealso cref="IxleRen.Common.Types.IxleRenObjectType.IxleRenObjectType"/>
    /// <seealso cref="IxleRen.Common.Types.DesignTimeDatabaseAlias"/>
    /// <seealso cref="IxleRen.Common.Types.DatabaseAlias"/>
    public static DesignTimeDatabaseAlias[] GetDesignTimeAliaseByRepositoryItems(RepositoryItem[] items) {
      var designTimeDatabaseAliases = new List<DesignTimeDatabaseAlias>();
      // A null array throws. Null items are wrapped as they are and fail only when a property is
      // read.
      foreach(var currentRepositoryItem in items) {
        designTimeDatabaseAliases.Add(new DesignTimeDatabaseAlias(currentRepositoryItem));
      }
      return designTimeDatabaseAliases.ToArray();
    }

    #region Ctor
    /// <summary>
    /// Holds the item rather than copying it, so every property reads the item live.
    /// </summary>
    public DesignTimeDatabaseAlias(RepositoryItem repositoryItem) {
      fRepositoryItem = repositoryItem;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Provides all information an concatenated in one string.
    /// </summary>
    public string DisplayText {
      get {
        switch (DBType) {
          case DBType.DBUnknown:
            // SR.Unknown already builds the text. Format with no arguments only matters if that
            // text contains braces, in which case it throws.
            return string.Format(SR.Unknown(AliasName));
          case DBType.DBMsSql:
            return string.Format("{0} (Native SQL)", AliasName);
          case DBType.DBOracle:
            return string.Format("{0} (Native Oracle)", AliasName);
          case DBType.DBOleDb:
            return string.Format("{0} (OLEDB)", AliasName);
          case DBType.DBOdbc:
            return string.Format("{0} (Native ODBC)", AliasName);
          case DBType.DBSap:
            return string.Format("{0} (SAP .NET Connector)", AliasName);
          default:
            return string.Format(SR.Unknown(AliasName));
        }
      }
    }

    /// <summary>
    /// Gets the friendly naming for a database connection
    /// in the file property dialog.
    /// </summary>
    public string AliasName {
      get {
        return fRepositoryItem.ObjectName;
      }
    }

    /// <summary>
    /// Gets the objectid associated with this Database Alias.
    /// </summary>
    public string ObjectId {
      get {
        return fRepositoryItem.ObjectId;
      }
    }

    /// <summary>
    /// Gets the connection string from the repository item.
    /// </summary>
    public string ConnectionString {
      get {
        return fRepositoryItem.GetAttribute<string>("connectionstring");
      }
    }

    /// <summary>
    /// Gets the database type from the repository item.
    /// </summary>
    public DBType DBType {
      // Read on every access. DisplayText calls this and AliasName each time.
      get {
        return fRepositoryItem.GetAttribute<DBType>("dbtype");
      }
    }

    /// <summary>
    /// Gets the encrypted password.
    /// </summary>
    /// <remarks>Used by designtime components. Any other methods to retrieve password from DesignTimeDatabaseAlias are not necessary.</remarks>
    public string EncryptedPassword {
      get {
        return fRepositoryItem.GetAttribute<string>("encryptedpassword");
      }
    }
    #endregion
  }
}
