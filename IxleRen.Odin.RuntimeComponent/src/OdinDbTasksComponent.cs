/*
 * Runs database housekeeping tasks against the component's database alias. One task purges
 * processes together with their jobs and job files. Another deletes one stack that is in a delete
 * or on-hold request state, and a third sets one stack back to Ready. Each task opens its own
 * DBAccess through DBAccessFactory, works inside explicit transactions, rolls back and rethrows on
 * failure, and disposes the access object in finally. The stack tasks require the current thread
 * principal to be an ICalvetroPrincipal, whose UserId attribute is handed to OdinStack. The
 * optional delete-stack and delete-job script references are run from the stack's delete events
 * during DeleteStack.
 */
namespace IxleRen.Odin.RuntimeComponent
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Data.Common;
   using System.Diagnostics;
   using System.Threading;
   using IxleRen.Common.DataAccess;
   using IxleRen.Common.SystemFramework;
   using IxleRen.Common.Types;
   using IxleRen.Common.Utils;
   using IxleRen.Odin.BusinessFacade;
   using IxleRen.Odin.DataAccess;
   using IxleRen.Odin.Types;
   using IxleRen.Security.Types;

   public class OdinDbTasksComponent : AbstractOdinRuntimeHostWithDbAlias
   {
      /// <summary>
      /// Script reference run for each stack delete event; it stays null unless the three-argument
      /// constructor is used.
      /// </summary>
      private RepositoryReference fOnDeleteStack;
      /// <summary>
      /// Script reference run for each job delete event; it stays null unless the three-argument
      /// constructor is used.
      /// </summary>
      private RepositoryReference fOnDeleteJob;

      public OdinDbTasksComponent()
      {
      }

      public OdinDbTasksComponent(RepositoryReference dbAlias) : base()
      {
         this.DatabaseAlias = dbAlias;
      }

      public OdinDbTasksComponent(RepositoryReference dbAlias, RepositoryReference deleteStack, RepositoryReference deleteJob) : this(dbAlias)
      {
         this.fOnDeleteStack = deleteStack;
         this.fOnDeleteJob = deleteJob;
      }

      protected override void Load()
      {
         this.Initialize();
      }

      /// <summary>
      /// Deletes in two phases, each with its own DBAccess and transaction. First it runs the
      /// configured delete statement with the limit. Then it selects process IDs with the same
      /// limit and removes each one's job files, job rows and process row. The result is the row
      /// count from phase one plus the rows deleted from ODIN_PROCESS in phase two. Phase one is
      /// already committed when phase two starts, so a failure in phase two does not undo it.
      /// </summary>
      public int DeleteProcessRecords(int maximumCountOfRecordsToDelete)
      {
         // A limit below 1 is rejected before any connection is opened.
         if (maximumCountOfRecordsToDelete < 1)
         {
            throw new ArgumentOutOfRangeException("maximumCountOfRecordsToDelete");
         }
         // The stopwatch exists only when verbose tracing is on, so the closing summary is traced
         // only in that case.
         Stopwatch stopwatch = null;
         if (TraceSource.ShouldTrace(TraceEventType.Verbose))
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteProcessStart);
            stopwatch = new Stopwatch();
            stopwatch.Start();
         }
         int numberOfAffectedRows = 0;

         // delete selected processes
         DBAccess dbAccess = null;
         try
         {
            dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.GetDatabaseAliasObject());

            // The limit is substituted for the {0} placeholder of the configured statement
            // template, e.g. 500 is inserted as the text 500.
            string sqlStatement =
               string.Format(
                   dbAccess.GetDefaultStatement(OdinDefaultStatement.DbTaskDeleteProcessSql),
                   maximumCountOfRecordsToDelete
               );

            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteProcessStatement(sqlStatement));

            DbCommand cmd = null;
            cmd = dbAccess.DBCommand;
            cmd.CommandText = sqlStatement;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.Clear();

            // The transaction is opened only after the command is prepared, and it wraps just this
            // one statement.
            dbAccess.StartTransaction();
            numberOfAffectedRows = cmd.ExecuteNonQuery();
            dbAccess.CommitTransaction();
         }
         catch (Exception exception)
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoErrorDbTaskDeleteProcess(Env.ConvertExceptionToXml(exception)));
            dbAccess.RollbackTransaction();
            throw;
         }
         finally
         {
            DisposeUtil.DisposeIfNotNull(dbAccess);
         }

         // delete files from job and jobs from deleted processes and the process itself
         dbAccess = null;
         try
         {
            // The second phase uses a fresh DBAccess because the first one was disposed in the
            // finally block above.
            dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.GetDatabaseAliasObject());

            string sqlStatement =
               string.Format(
                   dbAccess.GetDefaultStatement(OdinDefaultStatement.DbTaskDeleteProcessSelectIDSql),
                   maximumCountOfRecordsToDelete
               );

            DbCommand cmd = null;
            cmd = dbAccess.DBCommand;
            cmd.CommandText = sqlStatement;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.Clear();
            dbAccess.StartTransaction();
            // The outer reader stays open while additional commands run on the same DBAccess and
            // in the same transaction for each returned process.
            using (DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
            {
               int columnNumberOdpId = DatabaseUtil.GetColumnOrdinalFromDataReader(reader, "ODP_ID");
               while (reader.Read())
               {
                  // The process ID is read as a string, and single quotes are doubled before it is
                  // embedded in each follow-up statement, e.g. O'1 becomes O''1.
                  string processId = reader.GetString(columnNumberOdpId);
                  TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteProcess(processId));

                  // A new cleaner is created for each process, so DeleteEmptyDirectories at the
                  // end of the loop acts after all of that process's job files have been passed to
                  // it.
                  OdinJobFileCleaner fileCleaner = new OdinJobFileCleaner();
                  using (DbCommand additionalCmd = dbAccess.CreateAdditionalCommand())
                  {
                     additionalCmd.CommandText = string.Format(dbAccess.GetDefaultStatement(OdinDefaultStatement.DbTaskDeleteProcessGetJobFilesSQL), processId.Replace("'", "''"));
                     cmd.CommandType = System.Data.CommandType.Text;
                     using (DbDataReader dataReader = additionalCmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
                     {
                        int columnNumberJobId = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReader, "ODJ_ID");
                        int columnNumberFileName = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReader, "ODJ_FILENAME");
                        int columnNumberRendition = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReader, "ODJ_RENDITION");
                        int columnNumberEmailAttachment = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReader, "ODJ_EMAIL_ATTACHMENT");
                        while (dataReader.Read())
                        {
                           long jobId = dataReader.GetInt64(columnNumberJobId);
                           // Nullable file columns become null instead of making GetString fail on
                           // DBNull.
                           string fileName = dataReader.IsDBNull(columnNumberFileName) ? null : dataReader.GetString(columnNumberFileName);
                           string rendition = dataReader.IsDBNull(columnNumberRendition) ? null : dataReader.GetString(columnNumberRendition);
                           string emailAttachment = dataReader.IsDBNull(columnNumberEmailAttachment) ? null : dataReader.GetString(columnNumberEmailAttachment);
                           string rot = null;
                           fileCleaner.DeleteJobFiles(jobId, fileName, rendition, emailAttachment, rot);
                           TraceSource.TraceData(TraceEventType.Verbose, 10, "deleting Job: " + jobId);
                        }
                     }
                  }

                  // delete jobs
                  using (DbCommand cmdJobDelete = dbAccess.CreateAdditionalCommand())
                  {
                     cmdJobDelete.CommandType = System.Data.CommandType.Text;
                     // Job rows are deleted before the process row, and only the ODIN_PROCESS
                     // delete adds to the returned count.
                     cmdJobDelete.CommandText = string.Format("Delete from ODIN_JOB where ODJ_PROCESS_ID = '{0}'", processId.Replace("'", "''"));
                     cmdJobDelete.ExecuteNonQuery();

                     cmdJobDelete.CommandText = string.Format("Delete from ODIN_PROCESS where ODP_ID = '{0}'", processId.Replace("'", "''"));
                     numberOfAffectedRows += cmdJobDelete.ExecuteNonQuery();
                  }

                  fileCleaner.DeleteEmptyDirectories();
               }
            }
            // A single commit covers the job and process deletes of every process in this batch,
            // so an exception for any process rolls back all of them.
            dbAccess.CommitTransaction();
         }
         catch (Exception exception)
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoErrorDbTaskDeleteProcess(Env.ConvertExceptionToXml(exception)));
            dbAccess.RollbackTransaction();
            throw;
         }
         finally
         {
            DisposeUtil.DisposeIfNotNull(dbAccess);
         }

         if (stopwatch != null)
         {
            stopwatch.Stop();
            // The summary reports the combined count from both phases and the elapsed
            // milliseconds.
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteProcessSummary(numberOfAffectedRows, stopwatch.ElapsedMilliseconds));
         }

         return numberOfAffectedRows;
      }

      /// <summary>
      /// Picks one stack by reading the ODS_ID column from the first row of the default select, or
      /// of customStackSelect when that is non-empty. It returns that ID as text, or an empty
      /// string when no row is found. The stack is locked, loaded, state-checked and reset in a
      /// first transaction that is committed. It is then deleted in a second transaction on the
      /// same DBAccess.
      /// </summary>
      public string DeleteStack(string customStackSelect)
      {
         Stopwatch stopwatch = null;
         if (TraceSource.ShouldTrace(TraceEventType.Verbose))
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteStackStart);
            stopwatch = new Stopwatch();
            stopwatch.Start();
         }

         // 0 stands for no stack found and becomes the empty result string at the end.
         long stackId = 0;
         OdinStack stack = null;
         DBAccess dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.GetDatabaseAliasObject());

         try
         {
            dbAccess.StartTransaction();

            string sqlStatement = null;
            if (String.IsNullOrEmpty(customStackSelect))
            {
               sqlStatement = dbAccess.GetDefaultStatement(OdinDefaultStatement.DbTaskDeleteStackSelectTopOdsIdSql);
               TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteStackSelectStandard);
            }
            else
            {
               sqlStatement = customStackSelect;
               TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteStackCustomSelect(customStackSelect));
            }

            object queryResult;
            // A false return means the select produced no row; the open transaction is then simply
            // committed with no changes.
            if (dbAccess.SelectColumnOfFirstRecord(sqlStatement, "ODS_ID", out queryResult))
            {
               // Convert.ToInt64 accepts whatever numeric type the provider returns for ODS_ID.
               stackId = Convert.ToInt64(queryResult);
               TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskProcessingStack(stackId));
               // The user ID of the current thread principal is recorded on the stack, so calls
               // without an ICalvetroPrincipal fail before any row is changed.
               ICalvetroPrincipal principal = Thread.CurrentPrincipal as ICalvetroPrincipal;
               if (principal == null)
               {
                  throw new InvalidOperationException(SR.ErrorGetUserName);
               }

               string userName = principal.User.GetAttribute("UserId");

               stack = new OdinStack(this.GetDatabaseAliasObject(), stackId, userName);

               // The handlers are attached before Delete runs, so the configured scripts are
               // executed for each job delete and for the stack delete.
               stack.JobDelete += this.OnStack_JobDelete;
               stack.StackDelete += this.OnStack_StackDelete;

               Dictionary<string, string> sqlDictionary = GetStackObjectSqlDictionary("OdinStackObjectSql");
               stack.StackObjectSqlDictionary = sqlDictionary;

               // Locking and loading both run on the open transaction of dbAccess, and the lock
               // comes before the state is read.
               stack.LockStack(dbAccess);
               stack.Load(dbAccess);

               // Only stacks in DeleteRequest or OnHoldRequest state may be deleted; any other
               // state throws, and the outer catch rolls back the lock.
               if (stack.State != OdinStackState.DeleteRequest && stack.State != OdinStackState.OnHoldRequest)
               {
                  throw new InvalidOperationException(SR.ErrorStackStateIsNotDeleteOrHolded(stackId));
               }

               // Clearing print state and message is committed before the delete starts, so this
               // update persists even if the delete below fails.
               stack.PrintState = OdinPrintState.None;
               stack.MessageText = string.Empty;
               stack.Update(true, dbAccess, null);
               dbAccess.CommitTransaction();

               // The inner catch only traces business facade errors at Error level; the rethrow
               // still reaches the outer catch for rollback.
               try
               {
                  dbAccess.StartTransaction();
                  stack.Delete(dbAccess, false);
               }
               catch (OdinBusinessFacadeException brex)
               {
                  this.TraceSource.TraceData(TraceEventType.Error, 10, SR.ErrorDeleteStack(brex.Message));
                  throw;
               }
            }
            else
            {
               TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskNoRecordFound);
            }

            // This commits either the delete transaction or, when no stack was found, the first
            // transaction.
            dbAccess.CommitTransaction();
         }
         catch (Exception exception)
         {
            this.TraceSource.TraceData(TraceEventType.Error, 10, SR.ErrorDbTaskDeleteStack(Env.ConvertExceptionToXml(exception)));
            // The rollback affects whichever transaction is open at that moment: the locking one,
            // or the delete one after the first commit.
            dbAccess.RollbackTransaction();
            // When the stack has a data row, the error message and Error print state are written
            // with a null DBAccess, not through the rolled-back transaction.
            if (stack != null && stack.ObjectDataRow != null)
            {
               stack.MessageText = exception.Message;
               stack.PrintState = OdinPrintState.Error;
               stack.Update(true, null, null);
            }
            throw;
         }
         finally
         {
            // dbAccess is disposed before the stack, and both are nulled.
            if (dbAccess != null)
            {
               dbAccess.Dispose();
               dbAccess = null;
            }

            if (stack != null)
            {
               stack.Dispose();
               stack = null;
            }
         }

         // A stack that was found but failed to delete never gets here, because the exception is
         // rethrown above.
         string result = stackId == 0 ? string.Empty : stackId.ToString();

         if (stopwatch != null)
         {
            stopwatch.Stop();
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskDeleteStackSummary(stopwatch.ElapsedMilliseconds));
         }
         return result;
      }

      /// <summary>
      /// Runs the delete-stack script with the event's context while the stack delete is in
      /// progress.
      /// </summary>
      private void OnStack_StackDelete(OdinStack stack, DeleteEventArgs e)
      {
         this.ExecuteSkript("OnDeleteStack", this.fOnDeleteStack, e.Context);
      }

      /// <summary>
      /// Runs the delete-job script with the event's context for each job the stack deletes.
      /// </summary>
      private void OnStack_JobDelete(OdinStack stack, DeleteEventArgs e)
      {
         this.ExecuteSkript("OnDeleteJob", this.fOnDeleteJob, e.Context);
      }

      /// <summary>
      /// Reads the first row of the configured set-back select. If there is a row, it locks and
      /// loads that stack, sets it to Ready with the set-back message and no retry time, and
      /// updates it, all in one transaction. It returns the stack ID as text, or an empty string
      /// when the select returns no row.
      /// </summary>
      public string SetBackStackState()
      {
         Stopwatch stopwatch = null;
         if (TraceSource.ShouldTrace(TraceEventType.Verbose))
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskSetBackStackStart);
            stopwatch = new Stopwatch();
            stopwatch.Start();
         }

         DBAccess dbAccess = null;
         DbCommand cmd = null;
         DatabaseAlias databaseAlias = this.GetDatabaseAliasObject();

         long stackId = 0;
         try
         {
            dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.GetDatabaseAliasObject());
            dbAccess.StartTransaction();

            // The command comes from CreateAdditionalCommand and is disposed separately in
            // finally, before dbAccess.
            cmd = dbAccess.CreateAdditionalCommand();
            cmd.CommandText = dbAccess.GetDefaultStatement(OdinDefaultStatement.DbTaskSetBackStackSQL);
            cmd.CommandType = System.Data.CommandType.Text;

            int stackIdOrdinal = -1;

            // The principal check runs after the transaction has started, so a missing principal
            // leads to a rollback of an empty transaction.
            ICalvetroPrincipal principal = Thread.CurrentPrincipal as ICalvetroPrincipal;

            if (principal == null)
            {
               throw new InvalidOperationException(SR.ErrorGetUserName);
            }

            string userName = principal.User.GetAttribute("UserId");

            using (DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SingleResult))
            {
               if (reader.Read())
               {
                  try
                  {
                     // A missing ODS_ID column becomes an InvalidOperationException that keeps the
                     // original exception as its inner exception.
                     stackIdOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(reader, "ODS_ID");
                  }
                  catch (IndexOutOfRangeException e)
                  {
                     throw new InvalidOperationException(SR.ErrorColumnStackIdDoesNotExist, e);
                  }

                  stackId = reader.GetInt64(stackIdOrdinal);
                  TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskSetBackStack(stackId));

                  OdinStack stack = null;
                  try
                  {
                     stack = new OdinStack(databaseAlias, stackId, userName);
                     stack.LockStack(dbAccess);
                     stack.Load(dbAccess);
                     stack.State = OdinStackState.Ready;
                     stack.MessageText = SR.SetBackStackMessage;
                     stack.RetryAt = null;
                     // The update runs on the open transaction and becomes permanent only with the
                     // commit after the reader is closed.
                     stack.Update(false, dbAccess, null);
                  }
                  catch (OdinBusinessFacadeException brex)
                  {
                     // A stack already locked elsewhere is skipped without error: the exception is
                     // swallowed, the transaction still commits, and the stack ID is still
                     // returned.
                     if (!brex.Token.Equals("StackAlreadyLocked"))
                     {
                        TraceSource.TraceData(TraceEventType.Verbose, 10, SR.ErrorDbTaskSetBackStack(Environment.NewLine, Env.ConvertExceptionToXml(brex)));
                        // ignore the unlock error, because there might be an exception, beacuse it was not locked at all
                        try
                        {
                           stack.UnlockStack(dbAccess);
                        }
                        catch (Exception ex)
                        {
                           TraceSource.TraceData(TraceEventType.Verbose, 10, SR.ErrorDbTaskSetBackStackUnlock(Environment.NewLine, Env.ConvertExceptionToXml(ex)));
                        }
                        // The rethrow reaches the outer catch, which rolls the transaction back.
                        throw;
                     }
                  }
                  finally
                  {
                     if (stack != null)
                     {
                        stack.Dispose();
                        stack = null;
                     }
                  }
               }
            }

            dbAccess.CommitTransaction();
         }
         catch (Exception exception)
         {
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.ErrorDbTaskSetBackStackException(Env.ConvertExceptionToXml(exception)));
            dbAccess.RollbackTransaction();
            throw;
         }
         finally
         {
            if (cmd != null)
            {
               cmd.Dispose();
               cmd = null;
            }

            if (dbAccess != null)
            {
               dbAccess.Dispose();
               dbAccess = null;
            }
         }

         // 0 means the select returned no row; any found ID, including a locked and skipped one,
         // is returned as text.
         string result = stackId == 0 ? string.Empty : stackId.ToString();

         if (stopwatch != null)
         {
            stopwatch.Stop();
            TraceSource.TraceData(TraceEventType.Verbose, 10, SR.TraceInfoDbTaskSetBackStackSummary(stopwatch.ElapsedMilliseconds));
         }

         return result;
      }

   }
}
