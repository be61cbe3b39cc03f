/*
 * Carries the parts of a data request as a data contract: a database alias reference, table and
 * column text, condition, order, group, page size and statement parameters. Only the DataMember
 * properties are serialized. Every setter and constructor stores values exactly as given, without
 * checks. The parameterless constructor leaves the strings, the reference and the parameter array
 * null and RowsPerPage at 0.
 */
using System.Runtime.Serialization;

namespace IxleRen.Common.Types {
  [DataContract]
  public class DataRequestInfo {
    private RepositoryReference fDatabaseAliasReference;
    private string fTables;
    private string fColumns;
    private string fCondition;
    private string fOrder;
    private string fGroup;
    /// <summary>
    /// Stored without a range check, so zero or negative values pass through unchanged.
    /// </summary>
    private int fRowsPerPage;
    private StatementParameter[] fStatementParameters;

    [DataMember]
    public RepositoryReference DatabaseAliasReference {
      get {
        return fDatabaseAliasReference;
      }
      set {
        fDatabaseAliasReference = value;
      }
    }

    [DataMember]
    public string Tables {
      get {
        return fTables;
      }
      set {
        fTables = value;
      }
    }

    [DataMember]
    public string Columns {
      get {
        return fColumns;
      }
      set {
        fColumns = value;
      }
    }

    [DataMember]
    public string Condition {
      get {
        return fCondition;
      }
      set {
        fCondition = value;
      }
    }

    [DataMember]
    public string Order {
      get {
        return fOrder;
      }
      set {
        fOrder = value;
      }
    }

    [DataMember]
    public string Group {
      get {
        return fGroup;
      }
      set {
        fGroup = value;
      }
    }

    [DataMember]
    public int RowsPerPage {
      get {
        return fRowsPerPage;
      }
      set {
        fRowsPerPage = value;
      }
    }

    [DataMember]
    public StatementParameter[] StatementParameters {
      get {
        return fStatementParameters;
      }
      set {
        fStatementParameters = value;
      }
    }

    public DataRequestInfo() {
    }

        /// <summary>
        /// The columns argument comes before tables here, the reverse of the Tables and Columns
        /// property order, so swapped positional arguments compile without error. The parameter
        /// array is kept by reference, not copied.
        /// </summary>
        public DataRequestInfo(RepositoryReference databaseAliasReference, string columns, string tables, string condition, string order, string group, int rowsPerPage, StatementParameter[] parameters) {
      fDatabaseAliasReference = databaseAliasReference;
      fTables = tables;
      fColumns = columns;
      fCondition = condition;
      fOrder = order;
      fGroup = group;
      fRowsPerPage = rowsPerPage;
      fStatementParameters = parameters;
    }

    /// <summary>
    /// Passes null for the statement parameters, so objects built this way report
    /// StatementParameters as null rather than as an empty array.
    /// </summary>
    public DataRequestInfo(RepositoryReference databaseAliasReference, string columns, string tables, string condition, string order, string group, int rowsPerPage)
      : this(databaseAliasReference, columns, tables, condition, order, group, rowsPerPage, null) {
    }
  }
}
