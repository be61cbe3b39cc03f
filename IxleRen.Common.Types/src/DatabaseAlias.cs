using System;

namespace IxleRen.Common.Types {
  /// <summary>
  /// Class for a database connection.
  /// </summary>
	[Serializable()]
  public class DatabaseAlias {
    //
    // connection string
    private string fConnectionString;

    //
    // database type
    private DBType fDatabaseType;

    //
    // encrypted password
    private string fEncryptedPassword;

    //
    // alias name
    private string fAliasName;

    //
    // fSqlTemplate					SQL-Template für DbConnector (Field f=aliasName mit Form:databaseType;connectionString;encryptedPassword)
    // fSqlFieldTemplate		SQL-Template für DbConnector (Field f=value mit Form:aliasName_attribute)
    // 													(f=aliasName mit Form:databaseType;connectionString;encryptedPassword)
    // (nur f=value z.Zt. benutzt)
    //
    private string fSqlTemplate;
    private string fSqlFieldTemplate;

    #region private methods

    /// <summary>
    /// Private so that instances come only from the factory methods.
    /// </summary>
    private DatabaseAlias() {
    }

    #endregion

    /// <summary>
    /// Creates the database alias.
    /// </summary>
    /// <param name="aliasName">Name of the alias.</param>
    /// <param name="databaseType">Type of the database.</param>
    /// <param name="connectionString">The connection string.</param>
    /// <param name="encryptedPassword">The encrypted password.</param>
    /// <param name="sqlTemplate">for DbConnector (Field f=aliasName mit Form:databaseType;connectionString;encryptedPassword).</param>
    /// <param name="sqlFieldTemplate">for DbConnector (Field f=value mit Form:aliasName_attribute) (f=aliasName mit Form:databaseType;connectionString;encryptedPassword).</param>
    /// <returns></returns>
    public static DatabaseAlias CreateDatabaseAlias(string aliasName, DBType databaseType, string connectionString, string encryptedPassword, string sqlTemplate, string sqlFieldTemplate) {
      return new DatabaseAlias() {
        AliasName = aliasName,
        DatabaseType = databaseType,
        fConnectionString = connectionString,
        EncryptedPassword = encryptedPassword,
        SqlTemplate = sqlTemplate,
        SqlFieldTemplate = sqlFieldTemplate,
      };
    }

    public static DatabaseAlias CreateFromRepositoryItem(RepositoryItem item) {
      if (item == null) {
        throw new System.ArgumentNullException("item");
      }
      // Accepts only items of type DbAlias.
      if (item.ObjectType != IxleRenObjectType.DbAlias) {
        throw new System.ArgumentException("das Repository-Item besitzt nicht den Typ 'DbAlias'");
      }

			// Attribute keys must match the repository item's lowercase names. An unset attribute
			// yields whatever GetAttribute returns.
			return CreateDatabaseAlias(item.ObjectName, item.GetAttribute<DBType>("dbtype"),
			                           item.GetAttribute<string>("connectionstring"), 
				                         item.GetAttribute<string>("encryptedpassword"),
				                         item.GetAttribute<string>("sqltemplate"),
			                           item.GetAttribute<string>("sqlfieldtemplate"));
    }

    /// <summary>
    /// Gets the ConnectionString.
    /// </summary>
    /// <value>The ConnectionString.</value>
    public string ConnectionString {
	    get {
		    // Built on every read from type, raw string and encrypted password, so changes to any
		    // of them take effect at once.
		    return DBUtils.MakeConnectionString(fDatabaseType, fConnectionString, fEncryptedPassword);
	    }
    }

	  private string PasswordKeyword {
		  get {
			  return DBUtils.GetPasswordKeyword(DatabaseType);
		  }
	  }

    /// <summary>
    /// Gets or sets the DatabaseType.
    /// </summary>
    /// <value>The DatabaseType.</value>
    public DBType DatabaseType {
	    get {
		    return fDatabaseType;
	    }
	    set {
        fDatabaseType = value;
	    }
    }

		/// <summary>
		/// Gets or sets the EncryptedPassword.
		/// </summary>
		/// <value>The EncryptedPassword.</value>
		public string EncryptedPassword {
			get {
				return fEncryptedPassword;
			}
			set {
        fEncryptedPassword = value;
			}
		}

    /// <summary>
    /// Gets or sets the SqlTemplate.
    /// </summary>
    /// <value>The SqlTemplate.</value>
    public string SqlTemplate {
      get {
        return fSqlTemplate;
      }
      set {
        fSqlTemplate = value;
      }
    }

    /// <summary>
    /// Gets or sets the SqlFieldTemplate.
    /// </summary>
    /// <value>The SqlFieldTemplate.</value>
    public string SqlFieldTemplate {
      get {
        return fSqlFieldTemplate;
      }
      set {
        fSqlFieldTemplate = value;
      }
    }

		/// <summary>
		/// Gets or sets the AliasName.
		/// </summary>
		/// <value>The AliasName.</value>
		public string AliasName {
			get {
        return fAliasName;
			}
			set {
        fAliasName = value;
			}
		}

    #region Enumeration Handling

    private const string fConst_DBUnknown = "UNKNOWN";
    private const string fConst_DBSQLMS = "SQLMS";
    private const string fConst_DBOracleMS = "ORAMS";
    private const string fConst_DBOracleODP = "ORAODP";
    private const string fConst_DBOleDB = "OLEDB";
    private const string fConst_DBOdbc = "ODBC";
    private const string fConst_DBSap = "SAP";

    public static DBType DBTypeOfString(string strDbType) {
      // A null argument throws. Matching ignores case, and anything unrecognized maps to
      // DBUnknown.
      switch (strDbType.ToUpper()) {
        case fConst_DBSQLMS:
          return DBType.DBMsSql;
        case fConst_DBOracleMS:
          return DBType.DBOracle;
        // ORAODP is defined as a constant but is not matched here, so it parses as DBUnknown.
        case fConst_DBOleDB:
          return DBType.DBOleDb;
        case fConst_DBOdbc:
          return DBType.DBOdbc;
        case fConst_DBSap:
          return DBType.DBSap;
        default:
          return DBType.DBUnknown;
      }

	  }

    /// <summary>
    /// Not the exact inverse of DBTypeOfString: DBUnknown gives "UNKNOWN", which parses back to
    /// DBUnknown through the default case. Enum values not listed here throw.
    /// </summary>
    public static string StringOfDBType(DBType type) {
      string result = null;
      switch (type) {
        case DBType.DBUnknown:
          result = fConst_DBUnknown;
          break;
        case DBType.DBMsSql:
          result = fConst_DBSQLMS;
          break;
        case DBType.DBOracle:
          result = fConst_DBOracleMS;
          break;
        case DBType.DBOleDb:
          result = fConst_DBOleDB;
          break;
        case DBType.DBOdbc:
          result = fConst_DBOdbc;
          break;
        case DBType.DBSap:
          result = fConst_DBSap;
          break;
        default:
          throw new ArgumentException("type");
      }

      return result;
    }
    #endregion
	}
}
