using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.BusinessFacade
{
	/// <summary>
	/// Base class for all persistent classes that are stored in database tables ODIN_CASE, ODIN_JOB
	/// and ODIN_FILE.
	/// </summary>
	public abstract class AbstractPersistentOdinEntity
		: IDisposable, IOdinDataRow, IOdinReadOnlyDataRow
	{
		#region private fields ------------------------------------------------------------------------------

		/// <summary>
		/// Don't use this field access TraceSource property instead.
		/// </summary>
		private ITraceSource fTraceSource;

		/// <summary>
		/// Contains the main data loaded from the database. See <c>ObjectDataTable</c>
		/// property.
		/// </summary>
		private VirtualDatabaseTable fObjectDataTable;

		/// <summary>
		/// Contains the mane data as an instance of OdinDataRow. See property
		/// <c>ObjectDataRow</c>.
		/// </summary>
		private OdinDataRow fObjectDataRow;

		/// <summary>
		/// Don't use this field, access property <c>DbAlias</c> instead.
		/// </summary>
		private DatabaseAlias fDbAlias;

		/// <summary>
		/// Don't use this field, access property <c>User</c> instead.
		/// </summary>
		private string fUser;

		#endregion -------------------------------------------------------------------------------------------

		#region constructor ----------------------------------------------------------------------------------

		/// <summary>
		/// Initialises a new instance of AbstractPersistentOdinEntity.
		/// </summary>
		/// <param name="dbAlias">The DatabaseAlias of the database where the data of this instance are
		/// loaded from.</param>
		/// <param name="user">A string that identifies the user using the ODIN system. Must not be null
		/// or empty.</param>
		/// <exception cref="ArgumentNullException">If parameter <c>dbAlias</c> is null or <c>user</c> is
		/// null or empty.</exception>
		protected AbstractPersistentOdinEntity(DatabaseAlias dbAlias, string user)
		{
			// The alias is checked before the user so that a call with both arguments invalid
			// reports "dbAlias".
			if (dbAlias == null)
			{
				throw new ArgumentNullException("dbAlias");
			}

			if (string.IsNullOrEmpty(user))
			{
				throw new ArgumentNullException("user");
			}

			fDbAlias = dbAlias;
			// User goes through its protected setter, while the alias is written to the field,
			// which has no setter.
			User = user;
		}
		#endregion -------------------------------------------------------------------------------------------

		#region public methods -------------------------------------------------------------------------------

		/// <summary>
		/// Updates the database row with the state of ObjectDataRow.
		/// </summary>
		/// <param name="keepLock">Whether to keep the lock in the database or releasing it.</param>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		/// <param name="additionalDatabaseAction">Called after main DB operation with same DBAccess.</param>
		/// <exception cref="InvalidOperationException">If ObjectDataRow is <c>null</c> or lock is not in place.</exception>
		public virtual void Update(
			bool keepLock,
			DBAccess dbLayer,
			Action<DBAccess> additionalDatabaseAction = null)
		{
			// This check comes before PrepareForUpdate and before any connection is opened, so
			// failing here needs no rollback.
			if (ObjectDataRow == null)
			{
				throw new InvalidOperationException("fObjectDataRow == null");
			}

			// PrepareForUpdate runs before a DBAccess exists, so an exception it throws (not
			// locked, no table) leaves no transaction to roll back.
			PrepareForUpdate(keepLock);

			var isNewDBAccess = false;
			DBAccess db = null;

			try
			{
				// This method owns the transaction only when it creates the DBAccess. It then
				// starts, commits or rolls back, and disposes it. With a caller's dbLayer, commit,
				// rollback and disposal are left to the caller.
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				db.ExecuteUpdateForDataRow(ObjectDataRow.DataRow, DatabaseTableName, PrimaryKeyColumnName);

				if (additionalDatabaseAction != null)
				{
					// The extra action runs on the same DBAccess before the commit. If it throws,
					// an owned transaction rolls back the row update as well.
					additionalDatabaseAction(db);
				}

				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}
			}
			catch
			{
				// db is still null if the factory itself threw, and then there is nothing to roll
				// back.
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}
		}

		/// <summary>
		/// Reloads the content by new request to database (SELECT).
		/// </summary>
		public virtual void Load()
		{
			Load(null);
		}

		/// <summary>
		/// Reloads the content by new request to database (SELECT).
		/// </summary>
		/// <param name="dbLayer">An existing DBAccess object. If <c>null</c>, a new one is
		/// created.</param>
		public virtual void Load(DBAccess dbLayer)
		{
			var isNewDBAccess = false;
			DBAccess db = null;
			try
			{
				if (dbLayer == null)
				{
					isNewDBAccess = true;
					db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
					db.StartTransaction();
				}
				else
				{
					db = dbLayer;
				}

				// With table T and key column K this builds "Select * from T where K = :Pk". The
				// key value is bound as a parameter, not spliced into the text.
				const string pkName = "Pk";
				var sb = new StringBuilder("Select * from ");
				sb.Append(DatabaseTableName);
				sb.Append(" where ");
				sb.Append(PrimaryKeyColumnName);
				sb.Append(" = :");
				sb.Append(pkName);

				// The previous table is released before it is replaced. If a later step throws,
				// the field holds the new, unopened table, not the old one.
				DisposeUtil.DisposeIfNotNull(fObjectDataTable);
				fObjectDataTable = new VirtualDatabaseTable();
				fObjectDataTable.Initialize(db, "odin", DatabaseTableName);
				fObjectDataTable.SqlCommand = sb.ToString();
				DBParameter dbParameter = PrimaryKeyParameter;
				// The parameter name must match the ":Pk" placeholder in the command text built
				// above.
				dbParameter.Name = pkName;
				fObjectDataTable.PrepareSql(true, dbParameter);
				fObjectDataTable.Open();

				// Only an owned transaction is committed here. A caller's dbLayer stays open for
				// further work.
				if (isNewDBAccess)
				{
					db.CommitTransaction();
				}

				// A fresh OdinDataRow is made before populating, so the subclass fills an empty
				// row rather than the one from the previous load.
				fObjectDataRow = new OdinDataRow();
				PopulateFromDataTable(fObjectDataTable);
			}
			catch
			{
				if ((db != null) && isNewDBAccess)
				{
					db.RollbackTransaction();
				}
				throw;
			}
			finally
			{
				if ((db != null) && isNewDBAccess)
				{
					db.Dispose();
				}
			}
		}

		#endregion -------------------------------------------------------------------------------------------

		#region protected methods ----------------------------------------------------------------------------

		/// <summary>
		/// Checks whether the data of this instance has been changed since the last update/load
		/// was executed. Only public properties should use this method.
		/// </summary>
		/// <param name="privateFieldValue">The current value of the private field that has been changed.</param>
		/// <param name="dbColumnName">The name of the ODIN_* database table column.</param>
		/// <returns><c>true</c> if the value in the ObjectDataRow (the last value loaded from the
		/// database) differs from the current value of the private field.</returns>
		protected bool HasChanged(
			[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "This is protected/private method. We know that we have checked the results before calling this method. Everything else would be a bug. This method is private to this class, so its only used internally to check this condition...")]
			object privateFieldValue,
			string dbColumnName)
		{
			// Rules: DBNull vs null or DBNull gives unchanged. A value on one side only gives
			// changed. int vs decimal compares numerically. Any other type mismatch gives changed.
			// Equal types compare via IComparable. ObjectDataRow must not be null.
			var changed = false;
			// The DataRow indexer throws ArgumentException if dbColumnName is not a column of the
			// row.
			var oldValueObject = ObjectDataRow.DataRow[dbColumnName];
			if (oldValueObject.Equals(DBNull.Value))
			{
				if ((privateFieldValue != null) && !privateFieldValue.Equals(DBNull.Value))
				{
					changed = true;
				}
			}
			else
			{
				if ((privateFieldValue == null) || privateFieldValue.Equals(DBNull.Value))
				{
					changed = true;
				}
				else
				{
					// long 5 against decimal 5 counts as changed here. Only the int/decimal pair
					// is compared by value.
					if (privateFieldValue.GetType() != oldValueObject.GetType())
					{
						// Because database sends zeroes as type decimal. We don't want to create a hundred versions of updates...
						if ((oldValueObject.GetType() == typeof(decimal)) &&
						    (privateFieldValue.GetType() == typeof(int)))
						{
							// int 5 against a stored 5.00m converts to 5m and compares equal, so
							// no update is reported.
							var castedPfv = Convert.ToDecimal(privateFieldValue, CultureInfo.InvariantCulture);
							if (((decimal)oldValueObject).CompareTo(castedPfv) != 0)
							{
								changed = true;
							}
						}
						else
						{
							changed = true; // Type mismatch -> it has changed
						}
					}
					else
					{
						// The stored value's type must implement IComparable; otherwise this cast
						// throws InvalidCastException.
						if (((IComparable)oldValueObject).CompareTo(privateFieldValue) != 0)
						{
							changed = true; // Normal case, compare two equally typed values
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Utility operation that converts the argument value that contains a value read from a
		/// data row to a nullable DateTime type.
		/// </summary>
		/// <param name="dbValue">The value read from the data row. Not null.</param>
		/// <returns>A nullable DateTime.</returns>
		protected static DateTime? ReadNullableDateTimeFromDataRow(object dbValue)
		{
			DateTime? value = null;
			// DBNull.Value is a singleton, so a reference comparison is enough. A null argument is
			// not treated as DBNull and goes to Convert.
			if (dbValue != DBNull.Value)
			{
				value = Convert.ToDateTime(dbValue, CultureInfo.InvariantCulture);
			}
			return value;
		}

		/// <summary>
		/// Writes the non-null argument value to the table's current row with
		/// the argument column name (or sets DBNull.Value if null).
		/// </summary>
		/// <param name="value">The object to write.</param>
		/// <param name="row">The DatabaseTable (LazyDataTable) which of which current row is written.</param>
		/// <param name="columnName">The name of the column as defined in the db schema.</param>
		/// <exception cref="ArgumentNullException">If <c>row</c> or <c>columnName</c> are null.</exception>
		protected static void WriteNullableDateTimeToDataRow(
			DateTime? value,
			DataRow row,
			string columnName)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentNullException("columnName");
			}

			// A missing value is stored as DBNull.Value, the form that HasChanged and the read
			// helpers treat as empty.
			if (value.HasValue)
			{
				row[columnName] = value;
			}
			else
			{
				row[columnName] = DBNull.Value;
			}
		}

		/// <summary>
		/// Converts the value to integer or returns the argument <c>nullSubstitute</c>
		/// if the value is DBNull.Value.
		/// </summary>
		/// <param name="dbValue">A value from database row.</param>
		/// <param name="nullSubstitute">An integer value to be returned when <c>dbValue</c> is
		/// DBNull. Typically <c>0</c> or <c>-1</c>.</param>
		/// <returns>The value converted to an integer or the argument <c>nullSubstitute</c>
		/// if the value is in fact DBNull.Value.</returns>
		protected static int ConvertToInt32(object dbValue, int nullSubstitute)
		{
			// dbValue must not be null; only DBNull.Value selects the substitute.
			if (dbValue.Equals(DBNull.Value))
			{
				return nullSubstitute;
			}
			else
			{
				// Fractional values are rounded to even (2.5m gives 2, 3.5m gives 4). Values
				// outside the Int32 range throw OverflowException.
				return Convert.ToInt32(dbValue, CultureInfo.InvariantCulture);
			}
		}

		#endregion -------------------------------------------------------------------------------------------

		#region idisposable ----------------------------------------------------------------------------------

		/// <summary>
		/// Disposes the unmanaged resources of this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Stops a derived finalizer from running Dispose(false) after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Implementation of IDisposable pattern.
		/// </summary>
		/// <param name="disposing">If true, this is called by Dispose(), else by finalizer.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only managed tables are released, so a call from a finalizer does nothing here.
			if (disposing)
			{
				if (fObjectDataTable != null)
				{
					fObjectDataTable.Dispose();
					// Nulling the field makes a second Dispose call skip the table.
					fObjectDataTable = null;
				}
			}
		}

		#endregion -------------------------------------------------------------------------------------------

		#region abstract methods -----------------------------------------------------------------------------

		/// <summary>
		/// Tries to ensure that the child class is ready for update. This includes making sure that the
		/// entity is locked (in the DB) for updating and that it has an ObjectDataTable instance. If either
		/// condition is not met, an exception is thrown.
		/// </summary>
		/// <param name="keepLock">States whether the object should be kept in memory after this operation.</param>
		/// The following exception will be thrown if not applicable to concrete cases, the entity is not locked
		/// before updating and if the <c>ObjectDataTable</c> property is <c>null</c>.
		/// <exception cref="InvalidOperationException">The entity was not locked in DB for updating or the protected
		/// property <c>ObjectDataTable</c> is <c>null</c>.</exception>
		protected abstract void PrepareForUpdate(bool keepLock);

		/// <summary>
		/// Gets the name of the ODIN_* table of the database.
		/// </summary>
		public abstract string DatabaseTableName { get; }

		/// <summary>
		/// Gets the name of the primary key column of the ODIN_* table of the database.
		/// </summary>
		public abstract string PrimaryKeyColumnName { get; }

		/// <summary>
		/// Gets the primary key for the instance. Can not be null.
		/// </summary>
		public abstract string PrimaryKeyValue { get; }

		/// <summary>
		/// Gets the primary key for the instance as a database parameter.
		/// </summary>
		public abstract DBParameter PrimaryKeyParameter { get; }

		/// <summary>
		/// Populates this instance from the argument DataTable.
		/// </summary>
		/// <param name="loadedTable">The data table that is populated from the data loaded from the database.</param>
		protected abstract void PopulateFromDataTable(DataTable loadedTable);

		/// <summary>
		/// Gets the data row type of this persistent odin entity.
		/// </summary>
		public abstract OdinDataRowType DataType { get; }

		#endregion -------------------------------------------------------------------------------------------

		#region IOdinDataRow implementation ------------------------------------------------------------------

		/// <summary>
		/// Gets the TraceSource.
		/// </summary>
		protected ITraceSource TraceSource
		{
			get
			{
				// Created on first use and then reused for the life of the instance.
				if (fTraceSource == null)
				{
					fTraceSource = CalvetroTraceSourceFactory.GetTraceSource("odin");
				}

				return fTraceSource;
			}
		}

		/// <summary>
		/// Gets or sets the DataTable that contains the odin data. Is not null unless <c>Load</c>, an object
		/// return by factory method or setter has been called. Has exactly one row.
		/// <remarks>
		/// <para>Does not work together with the LazyDataTable style. This is a lightweight DataTable with exactly
		/// one row and no references to other data sources. This property is null when this instance is created
		/// using <c>GetData</c>.</para>
		/// </remarks>
		/// </summary>
		public VirtualDatabaseTable ObjectDataTable
		{
			get { return fObjectDataTable; }
			set { fObjectDataTable = value; }
		}

		/// <summary>
		/// Gets or sets an instance of OdinDataRow that holds the data in this.ObjectDataTable.
		/// </summary>
		public OdinDataRow ObjectDataRow
		{
			get { return fObjectDataRow; }
			set { fObjectDataRow = value; }
		}

		#endregion -------------------------------------------------------------------------------------------

		#region properties -----------------------------------------------------------------------------------

		/// <summary>
		/// Gets the DatabaseAlias. 
		/// </summary>
		public DatabaseAlias DbAlias
		{
			get { return fDbAlias; }
		}

		/// <summary>
		/// Gets the user name of the user currently in use. The user name is only needed internally by the various
		/// methods in this instance.
		/// </summary>
		public string User
		{
			get { return fUser; }
			protected set { fUser = value; }
		}

		#endregion -------------------------------------------------------------------------------------------


		/// <summary>
		/// Set the value of a property.
		/// <see cref="IOdinDataRow.SetValue(string,string)"/>
		/// </summary>
		public void SetValue(string columnName, string newValue)
		{
			// Forwards to fObjectDataRow, which is null until Load or the ObjectDataRow setter
			// assigns it.
			fObjectDataRow.SetValue(columnName, newValue);
		}

		/// <summary>
		/// Gets the value (in string) of a property.
		/// </summary>
		public string GetValue(string columnName)
		{
			return fObjectDataRow.GetValue(columnName);
		}

		/// <summary>
		/// Gets the enumerator of mapped outlook field names or probe values.
		/// </summary>
		public IEnumerator GetFieldNameEnumerator()
		{
			return new OdinDataRowFieldEnumerator(fObjectDataRow);
		}

	}

}
