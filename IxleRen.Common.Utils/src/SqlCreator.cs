/*
 * Fills a caller-supplied DbCommand with parameterized UPDATE or INSERT text. Table and column
 * names are written into the SQL as given, while values travel in DbParameters created by the
 * command itself. BuildParameterName forms each parameter name by putting the provider prefix in
 * front of a column name, or in front of a counter name for the where conditions of the Extra
 * update, unless the name already starts with that prefix. The command is changed in place:
 * parameters are appended to whatever its collection already holds, and CommandText and
 * CommandType are assigned last. The two public insert methods share InternalCreateInsertCommand
 * and differ only in whether an output column is requested.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;


namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Sql Expression Creator
	/// </summary>
	public static class SqlCreator
	{
        /// <summary>
        /// creates an update command
        /// </summary>
		public static void CreateUpdateCommand(ref DbCommand cmd,
			string parameterPrefix,
			string dbTableName,
			System.Collections.Generic.List<DbColumnInfo> columns,
			DbColumnInfo whereConditionColumns)
        {
			// All checks run before anything is added to cmd, so a rejected call leaves the
			// command untouched.
			if (cmd == null)
			{
				throw new ArgumentNullException("cmd");
			}
			if (String.IsNullOrEmpty(dbTableName))
			{
				throw new ArgumentException("parameter 'dbTableName' ist null oder leer");
			}
			if (columns == null || columns.Count == 0)
			{
				throw new ArgumentException("parameter 'columns' ist null oder leer");
			}
			if (whereConditionColumns == null)
			{
				throw new ArgumentNullException("whereCondition");
			}

			// update table set x=val,y=val where
			StringBuilder stmBuilder = new StringBuilder(string.Format("Update {0} Set ", dbTableName));

			DbColumnInfo setColumn = null;
			DbParameter dbParameter = null;

			int valuesCount = columns.Count;
			// Worked example with prefix "@", table T, columns Name="x" and Age=null, and where
			// Id=5. The loop adds @Name="x" and @Age=DBNull.Value and builds "Update T Set
			// Name=@Name, Age=@Age ". The where step then adds @Id=5 and appends " Where Id =
			// @Id".
			for (int i = 0; i < valuesCount; i++)
			{
				setColumn = columns[i];

				dbParameter = cmd.CreateParameter();
				dbParameter.ParameterName = BuildParameterName(setColumn.ColumnName, parameterPrefix);
				// A null value is sent as DBNull.Value, so the column is set to SQL NULL.
				dbParameter.Value = setColumn.ColumnValue == null ? DBNull.Value : setColumn.ColumnValue;
				cmd.Parameters.Add(dbParameter);

				// Only the last assignment omits the comma, so the list never ends in a separator.
				if (i == valuesCount - 1)
				{
					stmBuilder.AppendFormat("{0}={1} ", setColumn.ColumnName, dbParameter.ParameterName);
				}
				else
				{
					stmBuilder.AppendFormat("{0}={1}, ", setColumn.ColumnName, dbParameter.ParameterName);
				}
			}

			DbParameter whereParameter = cmd.CreateParameter();
			// If the where column is also one of the set columns, the where parameter gets a
			// suffix so that its name differs from the set parameter.
			string whereParameterName = BuildParameterName(whereConditionColumns.ColumnName, parameterPrefix);
			// Parameters.Contains(string) matches by parameter name. If the where column Name is
			// also in the set list, @Name already exists and the where parameter becomes @Name_W,
			// or @Name_W_W if that name is taken as well.
			while (cmd.Parameters.Contains(whereParameterName))
			{
				whereParameterName += "_W";
			}
			whereParameter.ParameterName = whereParameterName;
			// A null where value is written as IS NULL, because "= NULL" matches no rows in SQL.
			// The parameter is still added, holding DBNull.Value.
			if (whereConditionColumns.ColumnValue == null)
			{
				whereParameter.Value = DBNull.Value;
				stmBuilder.AppendFormat(" Where {0} IS NULL", whereConditionColumns.ColumnName);
			}
			else
			{
				whereParameter.Value = whereConditionColumns.ColumnValue;
				stmBuilder.AppendFormat(" Where {0} = {1}", whereConditionColumns.ColumnName, whereParameter.ParameterName);
			}
			cmd.Parameters.Add(whereParameter);
			
			cmd.CommandText = stmBuilder.ToString();
			cmd.CommandType = CommandType.Text;
        }

        /// <summary>
        /// Create an update command including more complex where clauses with operators like new DbColumnInfoAndOperator(ColName, ColValue, DbColumnInfoAndOperator.EqOp.Greater)
        /// </summary>
        /// <param name="unifyEmptyStringAndNull">If true, convert empty string to null DB value for comparison</param>
        public static void CreateUpdateCommandExtra(
            DbCommand cmd,
			string parameterPrefix,
			string dbTableName,
            System.Collections.Generic.List<DbColumnInfo> columns,
			System.Collections.Generic.List<DbColumnInfoAndOperator> whereConditions,
            bool unifyEmptyStringAndNull)
        {
			// As in CreateUpdateCommand, every check happens before cmd is touched. An empty
			// whereConditions list is also rejected with ArgumentNullException.
			if (cmd == null)
			{
				throw new ArgumentNullException("cmd");
			}
			if (String.IsNullOrEmpty(dbTableName))
			{
				throw new ArgumentException("parameter 'dbTableName' should not be null or empty");
			}
			if (columns == null || columns.Count == 0)
			{
				throw new ArgumentException("parameter 'columns' should not be null or empty");
			}
			if (whereConditions == null || whereConditions.Count == 0)
			{
				throw new ArgumentNullException("whereCondition");
			}

			// update table set x=val,y=val where a = val and b= val
			StringBuilder stmBuilder = new StringBuilder(string.Format("Update {0} Set ", dbTableName));

			// Set Block
			string seperator = "";
			DbParameter dbParameter = null;
			// The set list matches CreateUpdateCommand's, but the separator is written before
			// every item except the first, giving "Update T Set Name=@Name ,Age=@Age ".
			foreach(var column in columns)
			{
				dbParameter = cmd.CreateParameter();
				dbParameter.ParameterName = BuildParameterName(column.ColumnName, parameterPrefix);
				dbParameter.Value = column.ColumnValue == null ? DBNull.Value : column.ColumnValue;
				cmd.Parameters.Add(dbParameter);

				stmBuilder.AppendFormat("{0}{1}={2} ", seperator, column.ColumnName, dbParameter.ParameterName);
				seperator = ",";

			}


			// Conditions
            int index = 0;
			string whereOp = "Where";
			// Each condition gets a counter-based name, such as @Par0 and @Par1. Two conditions on
			// one column, like Age > @Par0 And Age < @Par1, therefore never share a name.
			foreach(var wherecondition in whereConditions)
			{
                // This writes null into the caller's condition object, so the change is still
                // visible in whereConditions after the call. With the flag set, Equal on "" turns
                // into IS NULL, while Greater or Less on "" throws from ColumnEqOpToString.
                if (unifyEmptyStringAndNull && wherecondition.ColumnValue is string && String.IsNullOrEmpty((string)wherecondition.ColumnValue))
                {
                    wherecondition.ColumnValue = null;
                }

                string parName = String.Format("Par{0}", index++);
                DbParameter dbParam = cmd.CreateParameter();
                dbParam.ParameterName = BuildParameterName(parName, parameterPrefix);
				
				// ColumnEqOpToString stores the name in the condition's ParamName and returns the
				// comparison with a leading space, e.g. " Id = @Par0". For a null value it yields
				// IS NULL for Equal and IS NOT NULL for NotEqual. For the ordering operators it
				// throws ArgumentNullException; the set parameters already added then stay in cmd,
				// and CommandText is not assigned.
				stmBuilder.AppendFormat(" {0} {1}", whereOp, wherecondition.ColumnEqOpToString(dbParam.ParameterName));
				whereOp = "And";

                // Only non-null values get a parameter, since IS NULL and IS NOT NULL need none.
                // The counter has already advanced, so names can skip, e.g. @Par0 and @Par2 with
                // no @Par1.
                if (wherecondition.ColumnValue != null)
                {
                    // Parameter braucht es im Graßer-/Kleiner-Fall nicht, wenn Value = null
                    dbParam.Value = wherecondition.ColumnValue;
                    cmd.Parameters.Add(dbParam);
                }
			}
			cmd.CommandText = stmBuilder.ToString();
			cmd.CommandType = CommandType.Text;
        }

		/// <summary>
		/// Create insert sql text without using output clause.
		/// </summary>
        public static void CreateInsertCommand(ref DbCommand cmd,
			string parameterPrefix,
			string dbTableName,
			System.Collections.Generic.List<DbColumnInfo> columns)
        {
            // An empty output name tells the shared builder to add no output clause, so the false
            // isOracle has no effect.
            InternalCreateInsertCommand(ref cmd, parameterPrefix, dbTableName, columns, String.Empty, false);
        }

		/// <summary>
		/// Create insert sql text with using output clause.
		/// </summary>
		/// <param name="outputColumnName">the column name which returns the inserted value</param>
		public static void CreateInsertCommandWithOutput(ref DbCommand cmd,
			string parameterPrefix,
			string dbTableName,
			System.Collections.Generic.List<DbColumnInfo> columns,
			string outputColumnName,
			bool isOracle)
        {
			// Checked here because the shared builder treats an empty name as a plain insert
			// rather than as an error.
			if (String.IsNullOrEmpty(outputColumnName))
			{
				throw new ArgumentException("parameter 'outputColumnName' is null or empty");
			}
			
			InternalCreateInsertCommand(ref cmd, parameterPrefix, dbTableName, columns, outputColumnName, isOracle);
        }

        private static void InternalCreateInsertCommand(ref DbCommand cmd,
			string parameterPrefix,
			string dbTableName,
			System.Collections.Generic.List<DbColumnInfo> columns,
            string outputColumnName,
			bool isOracle)
        {
			if (cmd == null)
			{
				throw new ArgumentNullException("cmd");
			}
			if (String.IsNullOrEmpty(dbTableName))
			{
				throw new ArgumentException("parameter 'dbTableName' is null or empty");
			}
			if (columns == null || columns.Count == 0)
			{
				throw new ArgumentException("parameter 'columns' is null or empty");
			}
			
			// insert into table (a,b) values (@a,@b)
			StringBuilder insertStm = new StringBuilder(string.Format("INSERT INTO {0} ", dbTableName));
			StringBuilder insertValues = null;
			
			// columns
			insertStm.Append("(");
			
			// prepare values
			insertValues = new StringBuilder(" VALUES (");

			DbColumnInfo column = null;
			DbParameter dbParameter = null;
			int columnCount = columns.Count;

			// With prefix "@", table T and columns A and B, "INSERT INTO T (A, B)" and " VALUES
			// (@A, @B)" are built side by side, so both lists keep the same order.
			for (int i = 0; i < columnCount; i++)
			{
				column = columns[i];

				dbParameter = cmd.CreateParameter();
				dbParameter.ParameterName = BuildParameterName(column.ColumnName, parameterPrefix);
				dbParameter.Value = column.ColumnValue == null ? DBNull.Value : column.ColumnValue;
				cmd.Parameters.Add(dbParameter);

				if (i == columnCount - 1) //last column
				{
					insertStm.AppendFormat("{0})", column.ColumnName);
					insertValues.AppendFormat("{0})", dbParameter.ParameterName);
				}
				else
				{
					insertStm.AppendFormat("{0}, ", column.ColumnName);
					insertValues.AppendFormat("{0}, ", dbParameter.ParameterName);
				}
			}

			if (!string.IsNullOrEmpty(outputColumnName))
			{
				// insert  with oracle
				if (isOracle)
				{
					// With prefix ":" and output column Id this gives " RETURNING Id INTO :Id ".
					// The name joins prefix and column directly, not through BuildParameterName,
					// and no parameter for it is created here.
					StringBuilder insertReturningClause = new StringBuilder(string.Format(" RETURNING {0} INTO {1}{2} ",
						outputColumnName, parameterPrefix, outputColumnName));

					// union sql
					cmd.CommandText = string.Format("{0}{1}{2}", insertStm.ToString(), insertValues.ToString(), insertReturningClause.ToString());
				}
				// insert with sql server
				else
				{
					// In SQL Server syntax the OUTPUT clause sits between the column list and
					// VALUES, which sets the join order: "INSERT INTO T (A, B) OUTPUT INSERTED.Id
					// VALUES (@A, @B)".
					StringBuilder insertOutputClause = new StringBuilder(string.Format(" OUTPUT INSERTED.{0} ", outputColumnName));

					// union sql
					cmd.CommandText = string.Format("{0}{1}{2}", insertStm.ToString(), insertOutputClause.ToString(), insertValues.ToString());
				}
			}
			else
			{
				// union sql
				cmd.CommandText = string.Format("{0}{1}", insertStm.ToString(), insertValues.ToString());
			}

			cmd.CommandType = CommandType.Text;
        }

		/// <summary>
		/// builds the parameter name
		/// </summary>
		private static string BuildParameterName(string parameterName, string parameterPrefix)
		{
			// The comparison ignores case. With prefix "@", "@Id" stays as is and "Id" becomes
			// "@Id". With prefix "p", a column "price" is left unprefixed. An empty prefix leaves
			// every name unchanged, and a null prefix or name throws.
			if (!parameterName.StartsWith(parameterPrefix, StringComparison.InvariantCultureIgnoreCase))
			{
				return parameterName.Insert(0, parameterPrefix);
			}

			return parameterName;
		}

	}
}
