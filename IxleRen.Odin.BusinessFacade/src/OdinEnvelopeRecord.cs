/*
 * Represents one ODIN_ENVELOPE row keyed by ODE_ID, whose column values are read and written
 * through ObjectDataRow. Create inserts a new row, taking the id from the caller or from the data
 * layer. It either joins a caller's DBAccess or runs in a transaction it opens itself. The
 * base-class overrides supply the table, key column and key parameter, keep the first row of a
 * loaded table, and build the query for this envelope's jobs in ODIN_JOB.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IxleRen.Common.Utils;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Odin.DataAccess;

namespace IxleRen.Odin.BusinessFacade {
	public class OdinEnvelopeRecord : AbstractPersistentOdinEntityWithJobs {
		long fEnvId;

		public OdinEnvelopeRecord(DatabaseAlias dbAlias, string user) : base(dbAlias, user) {
		}

		public OdinEnvelopeRecord(DatabaseAlias dbAlias, long envelopeId, string user) : base(dbAlias, user) {
			this.EnvelopeId = envelopeId;
		}

		public long EnvelopeId {
			get {
				return fEnvId;
			}
			private set {
				fEnvId = value;
			}
		}

		#region Properties

		public DateTime CreateAt {
			get {
				return Convert.ToDateTime(ObjectDataRow.DataRow["ODE_CREATE_AT"]);
			}
			set {
				ObjectDataRow.DataRow["ODE_CREATE_AT"] = value;
			}
		}

		public string CreateBy {
			get {
				return Convert.ToString(ObjectDataRow.DataRow["ODE_CREATE_BY"]);
			}
			set {
				// The value passes through StrUtil.ShortenString with 256 before it is written
				// into the row.
				ObjectDataRow.DataRow["ODE_CREATE_BY"] = StrUtil.ShortenString(value,256);
			}
		}

		#endregion

		/// <summary>
		/// Inserts the row and returns its id, which also becomes EnvelopeId. With a null dbLayer
		/// the method owns its own DBAccess and transaction: it commits after the insert, rolls
		/// back on any exception and always disposes the object. A given dbLayer is never
		/// committed, rolled back or disposed here.
		/// </summary>
		public long Create(DBAccess dbLayer, long? newEnvelopeId, string createBy, DateTime createAt, List<DbColumnInfo> additionalEnvelopeColumns) {

			#region Check parameters

			if(string.IsNullOrEmpty(createBy))
				throw new ArgumentException(SR.ParamIsNullOrEmpty("createBy"));
			
			#endregion Check parameters

			// inTransaction is true exactly when this method created dbWriteAccess itself.
			bool inTransaction = false;
			DBAccess dbWriteAccess = null;
			DbCommand dbCommand = null;
			try {
				#region Open DAL if not given

				if(dbLayer == null) {
					inTransaction = true;
					dbWriteAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.DbAlias);
					dbWriteAccess.StartTransaction();
				} else {
					dbWriteAccess = dbLayer;
				}

				#endregion Open DAL if not given
				#region Create data
				#region Request new envelope id

				// Without a passed id the data layer issues one through GetEnvelopeId; a passed id
				// is used as it is.
				if(!newEnvelopeId.HasValue) {
					EnvelopeId = dbWriteAccess.GetEnvelopeId();
					this.TraceSource.TraceData(TraceEventType.Verbose, 10, string.Format("OdinEnvelopeRecord.Create: GetEnvelopeId() returned '{0}'", EnvelopeId.ToString()));
				} else {
					EnvelopeId = newEnvelopeId.Value;
					this.TraceSource.TraceData(TraceEventType.Verbose, 10, string.Format("OdinEnvelopeRecord.Create: new envelope-id '{0}' was passed in", EnvelopeId.ToString()));
				}

				#endregion Request new envelope id
				#region Fill new data rows

            // The three fixed columns come first and any caller-supplied columns follow, so two
            // extra entries give five columns in the INSERT.
            List<DbColumnInfo> dbColumns = new List<DbColumnInfo>();
            dbColumns.Add(new DbColumnInfo("ODE_ID", EnvelopeId));
            dbColumns.Add(new DbColumnInfo("ODE_CREATE_AT", createAt));
            dbColumns.Add(new DbColumnInfo("ODE_CREATE_BY", createBy));
				if(additionalEnvelopeColumns != null) {
					dbColumns.AddRange(additionalEnvelopeColumns);
				}

				#endregion Fill new data rows
				#region Create new data-row

				dbCommand = dbWriteAccess.DBCommand;
				// The command object belongs to the data layer and may still carry parameters from
				// an earlier statement, so they are cleared before SqlCreator adds the insert's
				// own.
				dbCommand.Parameters.Clear();
				SqlCreator.CreateInsertCommand(ref dbCommand, dbWriteAccess.CommandParameterPrefix, DatabaseTableName, dbColumns);

				if(this.TraceSource.ShouldTrace(TraceEventType.Verbose)) {
					this.TraceSource.TraceData(TraceEventType.Verbose, 11, string.Format("OdinEnvelopeRecord.Create: CommandText = '{0}'", dbCommand.CommandText));
					foreach(DbParameter dbParam in dbCommand.Parameters) {
						this.TraceSource.TraceData(TraceEventType.Verbose, 12, string.Format("OdinEnvelopeRecord.Create: DbParameter Name = '{0}' Value = '{1}'", dbParam.ParameterName, dbParam.Value.ToString()));
					}
				}

				dbWriteAccess.CheckConnection();
				dbCommand.ExecuteNonQuery();

				if(inTransaction) {
					dbWriteAccess.CommitTransaction();
				}

				#endregion Create new data-row

				#endregion Create data
			} catch {

				// Dumps the command only if it was obtained, so failures before the insert trace
				// nothing extra.
				if(dbCommand != null) {
					TraceSource.TraceData(TraceEventType.Error, 112,
						DatabaseUtil.DumpCommand(dbCommand));
				}

				if(dbWriteAccess != null && inTransaction) {
					dbWriteAccess.RollbackTransaction();
				}

				throw;
			} finally {
				if(dbWriteAccess != null && inTransaction) {
					dbWriteAccess.Dispose();
				}
			}

			return EnvelopeId;
		}

		public long Create(long? newEnvelopeId, string createBy, DateTime createAt, List<DbColumnInfo> additionalEnvelopeColumns) {

			return Create(null, newEnvelopeId, createBy, createAt, additionalEnvelopeColumns);

		}

		#region AbstractPersistentOdinEntityWithJobs Member

		public override string DatabaseTableName {
			get {
				return "ODIN_ENVELOPE";
			}
		}

		public override string PrimaryKeyColumnName {
			get {
				return "ODE_ID";
			}
		}

		public override string PrimaryKeyValue {
			get {
				return EnvelopeId.ToString();
			}
		}

		public override DBParameter PrimaryKeyParameter {
			get {
				return new DBParameter(PrimaryKeyColumnName, "biginteger", "i") { Value = EnvelopeId };
			}
		}

		protected override void PrepareForUpdate(bool keepLock) {}

		/// <summary>
		/// Keeps only the first row of the loaded table as this record's data. An empty table
		/// raises RecordNotFound with the envelope id, and any further rows are ignored.
		/// </summary>
		protected override void PopulateFromDataTable(DataTable loadedTable) {

			if(loadedTable == null)
				throw new ArgumentNullException(SR.ParamIsNull("loadedTable"));
			
			if(loadedTable.Rows.Count == 0)
				throw new OdinBusinessFacadeException("RecordNotFound", SR.EnvelopeRecordNotFound(EnvelopeId));

			DataRow row = loadedTable.Rows[0];
			ObjectDataRow.DataRow = row;
		}

		/// <summary>
		/// The returned SQL names the parameter :Fk and foreignKey carries the envelope id under
		/// the name Fk, so the two must match if either changes.
		/// </summary>
		protected override string GetJobSelectInfo(out DBParameter foreignKey) {
			foreignKey = new DBParameter("Fk", "biginteger", "i");
			foreignKey.Value = EnvelopeId;
			return string.Format("Select * from {0} where {1} = :Fk", "ODIN_JOB", "ODJ_ENV_ID");
		}

		#region Dispose

		protected override void Dispose(bool disposing) {
			if(disposing) {
				base.Dispose(disposing);
				// there are no new resources to dispose (if there will be some in
				// the future, release them here)
			}
		}

		#endregion

		public override OdinDataRowType DataType {
			get {
				return OdinDataRowType.OdinEnvelope;
			}
		}

		#endregion
	}
}
