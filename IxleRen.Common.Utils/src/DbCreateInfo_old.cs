using System;
using System.Data.Odbc;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data.SqlClient;



namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Helper class to store db columns
    /// subitem of DbColumnInfoCollection
    /// </summary>
    public class DbColumnInfoAndOperator : DbColumnInfo
	{
        /// <summary>
        /// Operators a where condition can apply between a column and its parameter; only Equal and
        /// NotEqual accept a null value.
        /// </summary>
        public enum EqOp
        {
            Equal,
            NotEqual,
            Greater,
            GreaterEqual,
            Less,
            LessEqual,
            // The names the Odin and CCM parts give the equal operator.
            Eq = Equal,
            EQUAL = Equal,
            opEqual = Equal
        };
        /// <summary>
        /// ctro
        /// </summary>
        public DbColumnInfoAndOperator()
        {

        }

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="columnValue">value which should be application to db column (columnName)</param>
        public DbColumnInfoAndOperator(string columnName, object columnValue, DbColumnInfoAndOperator.EqOp equalityOperator)
			: base(columnName, columnValue, columnName)
		{
			// The parameter name starts as the column name here and is usually replaced when
			// ColumnEqOpToString is given a name.
			this.EqualityOperator = equalityOperator;
		}        

        public EqOp EqualityOperator { get; set; }

        /// <summary>
        /// A=val
        /// </summary>
        public string ColumnEqOpToString(string paramName)
        {
            // A non-empty name overwrites ParamName for good, so later calls without a name reuse
            // the last one given.
            if (!String.IsNullOrEmpty(paramName))
            {
                ParamName = paramName;
            }

            switch (EqualityOperator)
            {
                case EqOp.Equal:
                    // A null value becomes IS NULL rather than a comparison, because "= NULL"
                    // never matches in SQL; the caller then adds no parameter.
                    if (ColumnValue == null)
                    {
                        return String.Format(" {0} IS NULL", ColumnName);
                    }
                    else
                    {
                        return String.Format(" {0} = {1}", ColumnName, ParamName);
                    }

                // NotEqual is written as NOT (a = p), so rows where the column is NULL are not
                // returned either.
                case EqOp.NotEqual:
                    if (ColumnValue == null)
                    {
                        return String.Format(" {0} IS NOT NULL", ColumnName);
                    }
                    else
                    {
                        return String.Format(" NOT ({0} = {1})", ColumnName, ParamName);
                    }
                case EqOp.Greater:
                    // Ordering comparisons have no null form, so a null value throws instead of
                    // producing SQL.
                    if (ColumnValue != null)
                    {
                        return String.Format(" {0} > {1}", ColumnName, ParamName);
                    }
                    else
                    {
                        throw new ArgumentNullException("Value cannot be null for operator '>'");
                    }
                case EqOp.GreaterEqual:
                    if (ColumnValue != null)
                    {
                        return String.Format(" {0} >= {1}", ColumnName, ParamName);
                    }
                    else
                    {
                        throw new ArgumentNullException("Value cannot be null for operator '>='");
                    }
                case EqOp.Less:
                    if (ColumnValue != null)
                    {
                        return String.Format(" {0} < {1}", ColumnName, ParamName);
                    }
                    else
                    {
                        throw new ArgumentNullException("Value cannot be null for operator '<'");
                    }
                case EqOp.LessEqual:
                    if (ColumnValue != null)
                    {
                        return String.Format(" {0} <= {1}", ColumnName, ParamName);
                    }
                    else
                    {
                        throw new ArgumentNullException("Value cannot be null for operator '<='");
                    }
                // Reached only for a value cast to EqOp outside the declared members.
                default:
                    throw new ArgumentException("Invalid equation operator");
            }
        }
    }

    /// <summary>
    /// Helper class to store db columns
    /// subitem of DbColumnInfoCollection list
    /// </summary>
    public class DbColumnInfo
    {
		/// <summary>
		/// ctro
		/// </summary>
        public DbColumnInfo()
        {
			
        }

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="columnValue">value which should be application to db column (columnName)</param>
		public DbColumnInfo(string columnName, object columnValue):this(columnName, columnValue, columnName)
		{}

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="columnValue">value which should be application to db column (columnName)</param>
		public DbColumnInfo(string columnName, object columnValue, string parameterName)
		{
			this.ColumnName = columnName;
			this.ColumnValue = columnValue;
			this.ParamName = parameterName;
		}

		[XmlAttribute("name")]
		public string ColumnName { get; set; }
		[XmlElement("value")]
		public object ColumnValue { get; set; }
		[XmlElement("param")]
		public string ParamName { get; set; }
			
    }


	/// <summary>
	/// over class stores column names and their values in a dic
	/// subitem of DbQueryInfo
    /// </summary>
	[XmlRoot("info")]
    public class DbColumnInfoCollection
    {
        /// <summary>
        /// Replaced as a whole by the Columns setter, which lets XML deserialisation assign the
        /// list directly.
        /// </summary>
        private List<DbColumnInfo> fColumnList;

		/// <summary>
		/// ctor
		/// </summary>
		public DbColumnInfoCollection()
        {
			fColumnList = new List<DbColumnInfo>();
        }

		[XmlArray("columns")]
		[XmlArrayItem("column")]
		public List<DbColumnInfo> Columns
		{
			get { return this.fColumnList; }
			set { this.fColumnList = value; }
		}

		/// <summary>
		/// adds a db column with a value
		/// key = db columnname
		/// </summary>
		public void AddColumnInfo(string columnName, object columnValue)
        {
			// Duplicates are not checked; adding the same column twice keeps both entries, and
			// GetColumnInfo returns the first.
			this.Columns.Add(new DbColumnInfo(columnName, columnValue));
        }

		/// <summary>
		/// returns the value of a db column info
		/// </summary>
		public DbColumnInfo GetColumnInfo(string columnName)
        {
            foreach (DbColumnInfo arrCol in this.Columns)
            {
				// Column names compare case-insensitively, so "Id" and "ID" count as the same
				// column.
				if (string.Compare(arrCol.ColumnName, columnName, true) == 0)
				{
					return arrCol;
				}
            }

			// Null means no column of that name; callers have to check for it.
			return null;
        }

		/// <summary>
		/// removes the db column info form the internal list
		/// </summary>
		public void RemoveColumnInfo(string columnName)
        {
			DbColumnInfo column = null;

			// Only the first match is removed; a later duplicate of the same name stays in the
			// list.
			foreach(DbColumnInfo col in this.Columns)
			{
				if (string.Compare(col.ColumnName, columnName, true) == 0)
				{
					column = col;
					break;
				}
			}

			if (column != null)
			{
				this.fColumnList.Remove(column);
			}
        }

    }	
}
