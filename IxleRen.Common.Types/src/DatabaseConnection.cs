using System;

namespace IxleRen.Common.Types {
  /// <summary>
  /// Class for a database connection.
  /// </summary>
    [Obsolete("This class is obsolete. Please refrain from using it.")]
    public class DatabaseConnection : IComplexTypeSerializer {
    //
    // connection string
		private string	fConnectionString;
    //
    // database type
    private DBType fDbType;

		//
		// name of alias
	    private string fName;

    /// <summary>
    /// Default Constructor
    /// </summary>
    public DatabaseConnection() {
			// Here the type and name keep their defaults, the enum's zero value and null.
			fConnectionString = string.Empty;
		}

    /// <summary>
    /// creates a database connection
    /// </summary>
    /// <param name="connectionString">connection string to database</param>
    /// <param name="name">name of this database connection alias</param>
    /// <param name="dbType">database type</param>
		public DatabaseConnection(string connectionString, string name, DBType dbType) {
			fConnectionString = connectionString;
			// Sets the values through the properties, which store them unchanged.
			DBType = dbType;
			Name = name;
		}

		/// <summary>
		/// Gets or sets the ConnectionString.
		/// </summary>
		/// <value>The ConnectionString.</value>
		public string ConnectionString {
			get {
				return fConnectionString;
			}
			set {
				fConnectionString = value;
			}

		}

    /// <summary>
    /// Gets or sets the DbType.
    /// </summary>
    /// <value>The database type.</value>
		public DBType DBType {
			get {
				return fDbType;
			}
			set {
        fDbType = value;
			}
		}

    /// <summary>
    /// Gets or sets the Name.
    /// </summary>
    /// <value>The Name.</value>
		public string Name {
			get {
        return fName;
			}
			set {
        fName = value;
			}
		}

		public override string ToString() {
			// Reports "set" only when both a connection string and a known database type exist. It
			// never shows the string itself.
			string text = SR.Notset;
			if (!string.IsNullOrEmpty(fConnectionString) &&
					fDbType != DBType.DBUnknown) {
				text = SR.Set;
			}
			return text;
		}

		#region IComplexTypeSerializer Member
		/// <summary>
		/// Only the connection string round-trips. Name and DBType are not kept.
		/// </summary>
		public string Serialize() {
			return fConnectionString;
    }

		public object Deserialize(string serializedValues) {
			fConnectionString = serializedValues;
      // Returns this same instance instead of a new one, so the caller's object is changed in
      // place.
      return this;
		}
		#endregion
	}
}
