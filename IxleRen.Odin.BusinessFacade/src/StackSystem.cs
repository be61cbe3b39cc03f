/*
 * Changes the state of stacks and envelopes in the database, and can build a stack from open jobs.
 * Most methods open their own DBAccess from the alias given to the constructor, do one piece of
 * work and dispose it; LockStack and UnlockStack can instead run on an access object the caller
 * supplies. Stored-procedure methods treat a return of 0 as success: they commit on 0, roll back
 * otherwise, and turn a nonzero code into an exception once the connection is disposed.
 * Status-update methods run a conditional update that matches both the row id and its current
 * status, and they fail unless exactly one row changed. The only shared state is the alias and the
 * user id, both fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// Instances hold no open connection between calls, so methods do not depend on being called in
    /// any order, apart from the transaction the caller owns when it passes its own access object
    /// to LockStack or UnlockStack.
    /// </summary>
    public class StackSystem
    {
        /// <summary>
        /// Alias handed to DBAccessFactory whenever a method creates its own access object; the
        /// constructor guarantees it is not null.
        /// </summary>
        private DatabaseAlias fDbAlias;
        /// <summary>
        /// User id, not validated and possibly null. It is passed as the UserId or CreateBy
        /// parameter to most procedures and to BomSystem.MoveToErrorMessage; FreeStack,
        /// FreeEnvelope, RemoveEnvelope and RemoveJob do not send it.
        /// </summary>
        private string fUserId;

        #region Konstruktor/Destruktor

        public StackSystem(DatabaseAlias dbAlias, string user)
        {
            // Only the alias is checked; a null user is stored as is and reaches the database as a
            // parameter value.
            if (dbAlias == null)
            {
                throw new ArgumentNullException("dbAlias");
            }

            fDbAlias = dbAlias;
            fUserId = user;
        }

        #endregion Konstruktor/Destruktor

        #region Public Methods

        /// <summary>
        /// Runs DELETE_STACK with the stack id and the user in a transaction of its own, and raises
        /// OdinException carrying the procedure's code when that code is not 0.
        /// </summary>
        public void DeleteStack(long stackId)
        {
            // Starting at -1 rather than 0 means that if CallProcedure throws, the finally block
            // sees a nonzero result and rolls back instead of committing.
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                // The transaction begins only after the parameters are built, so the commit or
                // rollback in finally covers just the procedure call.
                db.StartTransaction();
                res = db.CallProcedure("DELETE_STACK", param);
            }
            finally
            {
                // Deciding between commit and rollback in finally handles a thrown exception and a
                // nonzero return code the same way: both leave res nonzero and lead to a rollback.
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    // Disposal follows commit or rollback, so the connection is released before
                    // any error is raised below.
                    db.Dispose();
                }
            }

            // Reached only when CallProcedure returned normally; an exception from the call
            // propagates unchanged because there is no catch. Example: a return of 3 rolls back,
            // disposes, then throws OdinException(3).
            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Same pattern as DeleteStack, but calls SUSPEND_STACK with the stack id and user.
        /// </summary>
        public void SuspendStack(long stackId)
        {
            // As in DeleteStack, -1 forces a rollback if the call throws before assigning a
            // result.
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("SUSPEND_STACK", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Same pattern, calling RESUME_STACK with the stack id and user; any nonzero return rolls
        /// back and becomes an OdinException.
        /// </summary>
        public void ResumeStack(long stackId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("RESUME_STACK", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Same pattern, calling RESUME_STACK_FOR_STREAMING with the stack id and user.
        /// </summary>
        public void ResumeStackForStreaming(long stackId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("RESUME_STACK_FOR_STREAMING", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Same pattern, calling FREE_STACK; it sends jobState as the second parameter in place of
        /// the user id.
        /// </summary>
        public void FreeStack(long stackId, int jobState)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "JobState";
                // jobState is passed through unchecked; its meaning is left to the procedure.
                param[1].Value = jobState;
                db.StartTransaction();
                res = db.CallProcedure("FREE_STACK", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Moves a stack from error back to to-do and clears its message through a single
        /// conditional update on ODIN_STACK, without an explicit transaction.
        /// </summary>
        public void ResubmitStack(long stackId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                // These are the SET values: the new status and a null message text, so an earlier
                // error message is removed.
                colInfo.Add(new DbColumnInfo("ODS_STATUS", ItemStatus.ITEM_STATUS_TO_DO));
                colInfo.Add(new DbColumnInfo("ODS_MESSAGETEXT", null));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                // WHERE conditions, combined by ExecuteUpdateExtra: the id must match and the
                // current status must be ERROR. A stack in any other status is not touched.
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_ID", stackId, DbColumnInfoAndOperator.EqOp.Eq));
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_STATUS", ItemStatus.ITEM_STATUS_ERROR, DbColumnInfoAndOperator.EqOp.Eq));


                // res holds the number of rows the update changed, not a procedure code, so
                // success here means 1 rather than 0.
                res = db.ExecuteUpdateExtra("ODIN_STACK", colInfo, colInfoAndOp);
            }
            catch(Exception ex)
            {
                // Any failure is rethrown as InvalidOperationException; only the original Message
                // survives, folded into the new text.
                throw new InvalidOperationException(String.Format("It was not possible to resubmit stack with id {0} because of {1}", stackId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // A missing stack, or a stack not in ERROR, matches no row and gives 0, which lands
            // here. Any count other than 1 is rejected the same way.
            if(res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to resubmit stack with id {0}", stackId));
            }
        }

        /// <summary>
        /// Puts a DISABLED stack into ERROR and records a move-to-error message built for the
        /// current user. Stacks in other statuses are left unchanged and the call throws.
        /// </summary>
        public void MoveStackToError(long stackId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                colInfo.Add(new DbColumnInfo("ODS_STATUS", ItemStatus.ITEM_STATUS_ERROR));
                // The message text comes from BomSystem.MoveToErrorMessage, so stacks and
                // envelopes get the same wording.
                colInfo.Add(new DbColumnInfo("ODS_MESSAGETEXT", BomSystem.MoveToErrorMessage(fUserId)));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_ID", stackId, DbColumnInfoAndOperator.EqOp.Eq));
                // The DISABLED condition makes DISABLED the only status this move starts from.
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_STATUS", ItemStatus.ITEM_STATUS_DISABLED, DbColumnInfoAndOperator.EqOp.Eq));


                res = db.ExecuteUpdateExtra("ODIN_STACK", colInfo, colInfoAndOp);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("It was not possible to move stack with id {0} to error because of {1}", stackId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // 0 rows means the id was not found or the stack was not DISABLED.
            if (res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to move stack with id {0} into error state", stackId));
            }
        }

        /// <summary>
        /// Sets an ERROR stack to ABANDONED and, when that succeeds, marks its communications as
        /// errors in the same transaction, so both changes are committed or rolled back together.
        /// </summary>
        public void AbandonStack(long stackId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                colInfo.Add(new DbColumnInfo("ODS_STATUS", ItemStatus.ITEM_STATUS_ABANDONED));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_ID", stackId, DbColumnInfoAndOperator.EqOp.Eq));
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODS_STATUS", ItemStatus.ITEM_STATUS_ERROR, DbColumnInfoAndOperator.EqOp.Eq));

                // Unlike ResubmitStack, this method needs an explicit transaction because it makes
                // two writes that must stay consistent.
                db.StartTransaction();
                res = db.ExecuteUpdateExtra("ODIN_STACK", colInfo, colInfoAndOp);
                // The follow-up update runs only when exactly one stack row changed; with 0 rows
                // no communication is touched.
                if (res == 1)
                {
                    db.SetCommunicationsToErrorForStackAbandon(stackId);
                }
                // Commit runs for any row count. With 0 rows nothing was written, and the count
                // check after finally turns that into an exception.
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rollback only if a transaction is open: when the factory fails db is still null,
                // and a failure before StartTransaction leaves no transaction to undo.
                if ((db != null) && (db.InTransaction))
                {
                    db.RollbackTransaction();
                }
                // The rollback comes before the rethrow, so a failed communication update also
                // undoes the status change.
                throw new InvalidOperationException(String.Format("It was not possible to abandon stack with id {0} because of {1}", stackId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // Example: abandoning a stack that is still DISABLED updates 0 rows, commits nothing,
            // and throws here.
            if (res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to abandon stack with id {0}", stackId));
            }
        }


        /// <summary>
        /// Runs UNLOCK_STACK with the stack id and user. When dbLayer is null it opens, commits or
        /// rolls back, and disposes its own access object; otherwise it runs inside the caller's
        /// access object and transaction and leaves commit, rollback and disposal to the caller.
        /// </summary>
        public void UnlockStack(DBAccess dbLayer, long stackId)
        {
            int res = -1;
            // Records whether this method owns db, which decides whether finally may end the
            // transaction and dispose it.
            bool createDbObj = false;
            DBAccess db = null;
            try
            {
                if (dbLayer == null)
                {
                    createDbObj = true;
                    db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                    // The transaction starts only on the self-created object; a supplied dbLayer
                    // is assumed to be managed by the caller.
                    db.StartTransaction();
                }
                else
                {
                    // With a caller-supplied object a nonzero result is not rolled back here; the
                    // caller's transaction decides what happens to it.
                    db = dbLayer;
                }

                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                // The stack id is typed as "integer" for this procedure, while most other methods
                // leave the parameter type unset.
                param[0].Type = "integer";
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                res = db.CallProcedure("UNLOCK_STACK", param);
            }
            finally
            {
                // Without the createDbObj check, a caller's transaction would be committed or
                // rolled back early and its object disposed while still in use.
                if ((db != null) && createDbObj)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            // Return codes are mapped to OdinBusinessFacadeException rather than OdinException.
            // Example: -1 gives key "RecordNotFound" with the SR message for the stack; 5 gives an
            // empty key and "unknown error!".
            if (res != 0)
            {
                OdinBusinessFacadeException exc = null;

                switch (res)
                {
                    case -1:
                        exc = new OdinBusinessFacadeException("RecordNotFound", SR.StackRecordNotFound(stackId));
                        break;
                    default:
                        exc = new OdinBusinessFacadeException(String.Empty, "unknown error!");
                        break;
                }

                // The raw code is kept on the exception so callers can tell cases apart, including
                // those that fall into the default branch.
                exc.StoredProcedureErrorCode = res;

                throw exc;
            }
        }

        /// <summary>
        /// Runs LOCK_STACK under the same ownership rules as UnlockStack: it commits and disposes
        /// only an access object it created itself.
        /// </summary>
        public void LockStack(DBAccess dbLayer, long stackId)
        {
            int res = -1;
            // true only when this method created db and therefore must end its transaction and
            // dispose it.
            bool createDbObj = false;
            DBAccess db = null;
            try
            {
                if (dbLayer == null)
                {
                    createDbObj = true;
                    db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                    db.StartTransaction();
                }
                else
                {
                    db = dbLayer;
                }

                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[0].Type = "integer";
                param[1] = new DBParameter();
                param[1].Name = "UserId";
                param[1].Value = fUserId;
                res = db.CallProcedure("LOCK_STACK", param);
            }
            finally
            {
                // A supplied dbLayer is never committed, rolled back or disposed here.
                if ((db != null) && createDbObj)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                OdinBusinessFacadeException exc = null;

                // Locking has one extra known code: -2 means the stack is already locked, -1 means
                // it was not found, and anything else is reported as unknown. Example: -2 gives
                // key "StackAlreadyLocked".
                switch (res)
                {
                    case -2:
                        exc = new OdinBusinessFacadeException("StackAlreadyLocked", SR.StackAlreadyLocked(stackId));
                        break;
                    case -1:
                        exc = new OdinBusinessFacadeException("RecordNotFound", SR.StackRecordNotFound(stackId));
                        break;
                    default:
                        exc = new OdinBusinessFacadeException(String.Empty, "unknown error!");
                        break;
                }

                // As in UnlockStack, the procedure code travels with the exception.
                exc.StoredProcedureErrorCode = res;

                throw exc;
            }
        }

        /// <summary>
        /// Envelope counterpart of MoveStackToError: a conditional update on ODIN_ENVELOPE that
        /// moves a DISABLED envelope to ERROR and stores the move-to-error message.
        /// </summary>
        public void MoveEnvelopeToError(long envelopeId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                // Envelope statuses are written and compared as int casts, while the stack updates
                // pass ItemStatus values directly.
                colInfo.Add(new DbColumnInfo("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_ERROR));
                colInfo.Add(new DbColumnInfo("ODE_ERROR_MESSAGE", BomSystem.MoveToErrorMessage(fUserId)));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_ID", envelopeId, DbColumnInfoAndOperator.EqOp.Eq));
                // Matching on DISABLED makes the update a no-op for envelopes in any other status,
                // which then fails the row-count check.
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_DISABLED, DbColumnInfoAndOperator.EqOp.Eq));


                res = db.ExecuteUpdateExtra("ODIN_ENVELOPE", colInfo, colInfoAndOp);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("It was not possible to move envelope with id {0} to error because of {1}", envelopeId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // 0 rows changed, meaning no envelope with that id was DISABLED, leads to this
            // exception.
            if (res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to move envelope with id {0} to error", envelopeId));
            }
        }

        /// <summary>
        /// Envelope counterpart of AbandonStack: ERROR to ABANDONED plus
        /// SetCommunicationsToErrorForEnvelopeAbandon, both in one transaction.
        /// </summary>
        public void AbandonEnvelope(long envelopeId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                colInfo.Add(new DbColumnInfo("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_ABANDONED));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_ID", envelopeId, DbColumnInfoAndOperator.EqOp.Eq));
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_ERROR, DbColumnInfoAndOperator.EqOp.Eq));

                db.StartTransaction();
                res = db.ExecuteUpdateExtra("ODIN_ENVELOPE", colInfo, colInfoAndOp);
                // The communication update runs only after exactly one envelope row changed.
                if (res == 1)
                {
                    db.SetCommunicationsToErrorForEnvelopeAbandon(envelopeId);
                }
                // Commit runs for any row count; with 0 rows nothing was written and the check
                // below throws.
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The same guard as AbandonStack: rollback only when a transaction was actually
                // started.
                if ((db != null) && (db.InTransaction))
                {
                    db.RollbackTransaction();
                }
                throw new InvalidOperationException(String.Format("It was not possible to abandon envelope with id {0} because of {1}", envelopeId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // Any count other than one, including 0 for an envelope not in ERROR, is reported as
            // failure after the connection is disposed.
            if (res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to abandon envelope with id {0}", envelopeId));
            }
        }

        /// <summary>
        /// Envelope counterpart of ResubmitStack: sets an ERROR envelope back to TO_DO and clears
        /// ODE_ERROR_MESSAGE, without an explicit transaction.
        /// </summary>
        public void ResubmitEnvelope(long envelopeId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

                var colInfo = new List<DbColumnInfo>();
                colInfo.Add(new DbColumnInfo("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_TO_DO));
                colInfo.Add(new DbColumnInfo("ODE_ERROR_MESSAGE", null));

                var colInfoAndOp = new List<DbColumnInfoAndOperator>();
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_ID", envelopeId, DbColumnInfoAndOperator.EqOp.Eq));
                // The ERROR condition means only failed envelopes can be resubmitted.
                colInfoAndOp.Add(new DbColumnInfoAndOperator("ODE_STATUS", (int)ItemStatus.ITEM_STATUS_ERROR, DbColumnInfoAndOperator.EqOp.Eq));


                res = db.ExecuteUpdateExtra("ODIN_ENVELOPE", colInfo, colInfoAndOp);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("It was not possible to resubmit envelope with id {0} because of {1}", envelopeId, ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }

            // 0 rows means the envelope was missing or not in ERROR.
            if (res != 1)
            {
                throw new InvalidOperationException(String.Format("It was not possible to resubmit envelope with id {0}", envelopeId));
            }
        }

        /// <summary>
        /// Runs FREE_ENVELOPE with only the envelope id, under the usual commit-on-0 and
        /// rollback-otherwise rule.
        /// </summary>
        public void FreeEnvelope(long envelopeId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[1];
                param[0] = new DBParameter();
                param[0].Name = "EnvId";
                param[0].Value = envelopeId;
                db.StartTransaction();
                res = db.CallProcedure("FREE_ENVELOPE", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Runs REMOVE_ENVELOPE with both the stack id and the envelope id; the procedure receives
        /// the pair and decides how they relate.
        /// </summary>
        public void RemoveEnvelope(long stackId, long envelopeId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[2];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "EnvelopeId";
                param[1].Value = envelopeId;
                db.StartTransaction();
                res = db.CallProcedure("REMOVE_ENVELOPE", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Runs REMOVE_JOB with stack, envelope and job ids; as with the other procedures, a
        /// nonzero return rolls back and throws.
        /// </summary>
        public void RemoveJob(long stackId, long envelopeId, long jobId)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[3];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "EnvelopeId";
                param[1].Value = envelopeId;
                param[2] = new DBParameter();
                param[2].Name = "JobId";
                param[2].Value = jobId;
                db.StartTransaction();
                res = db.CallProcedure("REMOVE_JOB", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Runs SET_STACK_HOLDTIME with the stack id, the hold time typed as "integer", and the
        /// user; the value is not range-checked here.
        /// </summary>
        public void SetStackHoldtime(long stackId, int holdTime)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[3];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "Holdtime";
                param[1].Value = holdTime;
                param[1].Type = "integer";
                param[2] = new DBParameter();
                param[2].Name = "UserId";
                param[2].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("SET_STACK_HOLDTIME", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Runs SET_STACK_PRIORITY with the stack id, the priority typed as "integer", and the
        /// user; the value is not range-checked here.
        /// </summary>
        public void SetStackPriority(long stackId, int priority)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[3];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "Priority";
                param[1].Value = priority;
                param[1].Type = "integer";
                param[2] = new DBParameter();
                param[2].Name = "UserId";
                param[2].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("SET_STACK_PRIORITY", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        /// <summary>
        /// Creates a stack from open jobs through CREATE_STACK_FROM_OPENJOBS and returns the new
        /// stack id that the procedure writes into an output parameter. The new stack is committed
        /// only on a return of 0.
        /// </summary>
        public Int64 CreateStackFromOpenJobs(int state, string filterName,
            int holdtime, int priority,
            string printerName, string printerOId,
            OdinPrinterType printerType, bool directPrint, string jobIndizes)
        {
            int res = -1;
            // Stays 0 unless the output parameter is read; it is returned only after a 0 result.
            long stackId = 0;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[11];
                param[0] = new DBParameter();
                param[0].Name = "StackState";
                param[0].Value = state;
                param[1] = new DBParameter();
                param[1].Name = "CreateBy";
                param[1].Value = fUserId;
                param[2] = new DBParameter();
                param[2].Name = "FilterName";
                param[2].Value = filterName;
                param[3] = new DBParameter();
                param[3].Name = "Holdtime";
                param[3].Value = holdtime;
                param[4] = new DBParameter();
                param[4].Name = "Priority";
                param[4].Value = priority;
                param[5] = new DBParameter();
                param[5].Name = "PrinterName";
                param[5].Value = printerName;
                param[6] = new DBParameter();
                param[6].Name = "PrinterOId";
                param[6].Value = printerOId;
                param[7] = new DBParameter();
                param[7].Name = "PrinterType";
                // The printer type is sent as its underlying int with an explicit "integer" type.
                param[7].Value = (int)printerType;
                param[7].Type = "integer";
                param[8] = new DBParameter();
                param[8].Name = "DirectPrint";
                // The boolean is sent as a one-character flag: true becomes "1" and false becomes
                // "0".
                param[8].Value = directPrint ? "1" : "0";
                param[8].Type = "char";
                param[9] = new DBParameter();
                param[9].Name = "JobIDs";
                // The size is set to the string's length, so a null jobIndizes throws
                // NullReferenceException here, before the transaction starts.
                param[9].Size = jobIndizes.Length;
                param[9].Value = jobIndizes;
                // Output parameter built through the constructor with name, type "biginteger" and
                // direction "o"; the procedure fills it with the new id.
                param[10] = new DBParameter("StackId", "biginteger", "o");
                db.StartTransaction();

                res = db.CallProcedure("CREATE_STACK_FROM_OPENJOBS", param);
                // Read right after the call and before the result is checked; Convert.ToInt64
                // returns 0 for a null value, and the invariant culture keeps the conversion
                // independent of locale.
                stackId = Convert.ToInt64(param[10].Value, CultureInfo.InvariantCulture);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            // A nonzero result discards the id read above, since the transaction has been rolled
            // back, and throws OdinException with the code.
            if (res != 0)
            {
                throw new OdinException(res);
            }

            return stackId;
        }

        /// <summary>
        /// Runs SET_STACKTYPE with the stack id, the new stack type and retry option as their int
        /// values typed "integer", and the user, under the usual commit-on-0 rule.
        /// </summary>
        public void SetStackType(long stackId, OdinStackType newStackType, OdinRetryOptions newRetryOption)
        {
            int res = -1;
            DBAccess db = null;
            try
            {
                db = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);
                DBParameter[] param = new DBParameter[4];
                param[0] = new DBParameter();
                param[0].Name = "StackId";
                param[0].Value = stackId;
                param[1] = new DBParameter();
                param[1].Name = "NewStacktype";
                // The enums are cast to their underlying ints; no check here that the pair of
                // values is a valid combination.
                param[1].Value = (int)newStackType;
                param[1].Type = "integer";
                param[2] = new DBParameter();
                param[2].Name = "NewRetryOption";
                param[2].Value = (int)newRetryOption;
                param[2].Type = "integer";
                param[3] = new DBParameter();
                param[3].Name = "UserId";
                param[3].Value = fUserId;
                db.StartTransaction();
                res = db.CallProcedure("SET_STACKTYPE", param);
            }
            finally
            {
                if (db != null)
                {
                    if (res == 0)
                    {
                        db.CommitTransaction();
                    }
                    else
                    {
                        db.RollbackTransaction();
                    }

                    db.Dispose();
                }
            }

            if (res != 0)
            {
                throw new OdinException(res);
            }
        }

        #endregion Public Methods
    }
}
