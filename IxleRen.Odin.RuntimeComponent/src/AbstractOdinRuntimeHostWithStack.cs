/*
 * Runs the life cycle of one stack record: finding it, loading and claiming it, and writing back
 * its final state. GetNextStack runs the configured select to get a stack id. Start loads that
 * stack, checks its type and moves it from NEW to INPROGRESS in one transaction, then calls
 * InternalStart; End or EndWithAction writes success or failure through UpdateStack and disposes
 * the stack. fHasError, fLastErrorMessage and fInWork are shared by these steps, and fInWork
 * blocks a second Start until the stack is ended. InternalProcessRunComplete ends a stack that is
 * still in work when its process run completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Foundation;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;
using IxleRen.Runtime.Foundation;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
	public abstract class AbstractOdinRuntimeHostWithStack : AbstractOdinRuntimeHostWithDbAlias, IOdinRuntimeExecutionContext
	{
		/// <summary>
		/// Set by StartStack and released by EndWithAction, Cleanup or a failed load.
		/// </summary>
		protected OdinStack fStack;

		/// <summary>
		/// Written as the stack's StackType by UpdateStack only after a successful run; a failed
		/// stack keeps its type.
		/// </summary>
		protected int fNextStackType;
		/// <summary>
		/// Select text whose variables GetNextStack resolves; the result must have an ODS_ID
		/// column.
		/// </summary>
		private string fStackSelect;

		private bool fHasError;
		private string fLastErrorMessage;

		/// <summary>
		/// Id from the last Start call, used in error messages.
		/// </summary>
		protected string fCurrentStackId;

		/// <summary>
		/// Opened by GetNextStack or LoadStack. It is disposed by LoadStack after commit or
		/// rollback, by the next GetNextStack, or by Cleanup.
		/// </summary>
		protected DBAccess fDBAccessLayer;


		protected AbstractOdinRuntimeHostWithStack(RepositoryReference dbAlias, string stackSelect, int nextStackType)
		{
			DatabaseAlias = dbAlias;
			fStackSelect = stackSelect;
			fNextStackType = nextStackType;
			fLastErrorMessage = string.Empty;
		}

		#region Odin Runtime
		protected OdinStack CurrentStack
		{
			get { return fStack; }
		}

		protected bool HasError
		{
			get { return fHasError; }
			set { fHasError = value; }
		}

		private bool fInWork;

		protected bool InWork
		{
			get { return fInWork; }
			set { fInWork = value; }
		}

		protected abstract string ExceptionCategory
		{
			get;
		}

		/// <summary>
		/// LoadStack rejects any stack whose StackType differs from this value.
		/// </summary>
		protected abstract int InternalStackType
		{
			get;
		}
		#endregion

		#region Initialize and Finalize
		protected override void Load()
		{
			this.Initialize();
		}

		/// <summary>
		/// Disposes the connection before the stack, then runs the base cleanup.
		/// </summary>
		protected override void Cleanup(bool disposing)
		{
			#region Dispose DBAccess layer
			if (fDBAccessLayer != null)
			{
				fDBAccessLayer.Dispose();
				fDBAccessLayer = null;
			}
			#endregion

			#region Dispose Stack
			if (fStack != null)
			{
				fStack.Dispose();
				fStack = null;
			}
			#endregion

			base.Cleanup(disposing);
		}

		/// <summary>
		/// Guard used by most operations; it is raised with updateStack false, since there is no
		/// stack to write the error onto.
		/// </summary>
		protected void IsStackInitialized()
		{
			if (fStack == null)
			{
				throw this.RaiseRuntimeException(
					"ComponentStackNotInitialized",
					SR.ErrorStackIsNotInitialized(ExceptionCategory),
					false, null);
			}
		}

		/// <summary>
		/// Override point for returning a derived stack type.
		/// </summary>
		protected virtual OdinStack CreateStackObject(
			DatabaseAlias dbAlias,
			int stackId,
			string user)
		{
			return new OdinStack(dbAlias, stackId, user);
		}

		/// <summary>
		/// Called by Start. Just for loading the Stack.
		/// </summary>
		/// <param name="stackId">The stack id.</param>
		protected virtual OdinStack LoadStack(string stackId, bool updateWhileLoading)
		{
			OdinStack stack = null;
			#region Check Arguments
			try
			{
				if (String.IsNullOrEmpty(stackId))
				{
					throw new ArgumentException(SR.ParamIsNullOrEmpty("stackId"));
				}

				TraceSource.TraceEvent(TraceEventType.Verbose,
					10,
					SR.TraceInfoInitializeStack(ExceptionCategory, stackId));

				// A non-numeric id throws here and is caught below. The stack itself is built with
				// Convert.ToInt32, so an id such as "3000000000" parses as a long here but
				// overflows there.
				long convertedStackId = long.Parse(stackId);
				// Get User
				ICalvetroPrincipal calvetroPrincipal = Thread.CurrentPrincipal as ICalvetroPrincipal;
				// The UserId attribute of the thread's principal becomes the stack's user; a
				// principal of another type stops the load.
				if (calvetroPrincipal == null)
				{
					throw new InvalidOperationException(SR.ErrorGetUserName);
				}
				string user = calvetroPrincipal.User.GetAttribute("UserId");
				#region Opening DBLayer

				// If GetNextStack left its connection open after finding a stack, loading
				// continues in that same transaction; otherwise a new one is started.
				if (fDBAccessLayer == null)
				{
					fDBAccessLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
					fDBAccessLayer.StartTransaction();
				}

				#endregion // Opening DBLayer

				// Create new OdinStack
				stack = CreateStackObject(GetDatabaseAliasObject(), System.Convert.ToInt32(stackId), user);
				stack.Load(fDBAccessLayer);

				// The lookup is loaded once per instance and attached to every stack; it may be
				// null.
				Dictionary<string, string> stackObjectSqlDictionary = GetStackObjectSqlDictionary("OdinStackObjectSql");
				stack.StackObjectSqlDictionary = stackObjectSqlDictionary;

				if (stack.StackType != InternalStackType)
				{
					throw RaiseRuntimeException("StackHasWrongType",
						SR.StackHasWrongType(convertedStackId, InternalStackType),
						false, null);
				}

				// When updating, only a stack in state NEW can be claimed.
				if (updateWhileLoading && stack.State != OdinStackState.NEW)
				{
					throw RaiseRuntimeException("StackHasWrongStatus",
						SR.StackHasWrongStatus(convertedStackId),
						false, null);
				}

				try
				{
					if (updateWhileLoading)
					{
						// Locks the stack and marks it INPROGRESS with a start time and an empty
						// message; Update then writes these values in the same transaction before
						// the commit.
						stack.LockStack(fDBAccessLayer);

						stack.State = OdinStackState.INPROGRESS;
						stack.PrintState = OdinPrintState.INPROGRESS;
						stack.PrintStart = DateTime.Now;
						stack.MessageText = string.Empty;
					}

					InternalLoadStack(stack);
					// Update DBase

					if (updateWhileLoading)
					{
						stack.Update(true, fDBAccessLayer, null);
					}

					// After the commit the connection is closed, so later stack writes pass a null
					// access layer.
					fDBAccessLayer.CommitTransaction();
					fDBAccessLayer.Dispose();
					fDBAccessLayer = null;
				}
				catch (Exception ex)
				{
					TraceSource.TraceEvent(TraceEventType.Error, 62, "LoadStack: " + ex.Message);
					TraceSource.TraceEvent(TraceEventType.Error, 63, "LoadStack: " + ex.StackTrace);
                    // The outer catch then rolls back and wraps this again as Initialize, so the
                    // caller receives nested exceptions.
                    throw RaiseRuntimeException("StackUpdate", SR.StackUpdateError(stackId, ex.Message), false, ex);
				}

				return stack;
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 60, "LoadStack: " + e.Message);
				TraceSource.TraceEvent(TraceEventType.Error, 61, "LoadStack: " + e.StackTrace);
				if (fDBAccessLayer != null)
				{
					// Rolls back everything not yet committed, including the lock and the
					// INPROGRESS state.
					fDBAccessLayer.RollbackTransaction();
					fDBAccessLayer.Dispose();
					fDBAccessLayer = null;
				}
				throw RaiseRuntimeException("Initialize", SR.StackInitializeError(stackId, e.Message), false, e);
			}
			#endregion
		}


		protected virtual void InternalStart()
		{
		}

		protected virtual void InternalEnd()
		{
		}

		protected virtual void InternalUpdateStack(OdinStack stack, bool hasError)
		{
		}

		// Called by general LoadStack
		protected virtual void InternalLoadStack(OdinStack stack)
		{
		}

		/// <summary>
		/// Called by EndWithAction and RaiseRuntimeException
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="additionalDatabaseAction">The additional database action.</param>
		protected virtual void UpdateStack(string errorMessage, Action<DBAccess> additionalDatabaseAction = null)
		{
			try
			{
				IsStackInitialized();

				fStack.LockBy = string.Empty;

				fStack.PrintEnd = DateTime.Now;

				// A null or empty message means success: the state returns to NEW with PrintState
				// OK and the next stack type. Otherwise the state becomes ERROR and the message is
				// appended to the stack's messages.
				bool isError = (!String.IsNullOrEmpty(errorMessage));
				if (isError)
				{
					TraceSource.TraceEvent(TraceEventType.Verbose,
						10,
						SR.TraceInfoStackUpdate(fStack.StackId, SR.StackWorkFailed(errorMessage)));

					fStack.State = OdinStackState.ERROR;
					fStack.PrintState = OdinPrintState.ERROR;
					fStack.MessageText = fStack.AddStackMessage(errorMessage);
				}
				else
				{
					TraceSource.TraceEvent(TraceEventType.Verbose,
						10,
						SR.TraceInfoStackUpdate(fStack.StackId, SR.StackWorkOk));

					fStack.State = OdinStackState.NEW;
					fStack.PrintState = OdinPrintState.OK;
					fStack.StackType = fNextStackType;
				}

				// The subclass hook runs after the state fields are set and before they are
				// written, so it can adjust them.
				InternalUpdateStack(fStack, isError);

				fStack.Update(false, null, additionalDatabaseAction);
				// Jobs are saved only when a job table was loaded.
				if (fStack.JobDataTable != null)
				{
					fStack.SaveJobs();
				}
			}
			catch (Exception ex)
			{
				// updateStack false here keeps the error path from calling UpdateStack again.
				throw RaiseRuntimeException("StackUpdate", SR.ErrorUpdateStack(fCurrentStackId, ex.Message), false, ex);
			}
		}

		/// <summary>
		/// Sets the error flag and message, traces, optionally writes the error onto the stack
		/// through UpdateStack, and returns the exception for the caller to throw. When the stack
		/// was written, the exception is marked handled with the stack id in invariant format. If
		/// UpdateStack throws, that exception escapes instead.
		/// </summary>
		protected OdinRuntimeException RaiseRuntimeException(string errorToken, string errorMessage, bool updateStack, Exception ex)
		{
			fHasError = true;
			fLastErrorMessage = errorMessage;
			
			if (!string.IsNullOrEmpty(errorMessage))
			{
				TraceSource.TraceEvent(TraceEventType.Error,
					0,
					errorMessage);
			}

			if (updateStack)
			{
				UpdateStack(errorMessage);
			}

			OdinRuntimeException runtimeException = (ex == null)
				? new OdinRuntimeException(ExceptionCategory, errorToken, errorMessage)
				: new OdinRuntimeException(ExceptionCategory, errorToken, errorMessage, ex);

			if (updateStack && fStack != null)
			{
				runtimeException.SetHandled(
					fStack.StackId.ToString(
						CultureInfo.InvariantCulture
						)
					);
			}
			return runtimeException;
		}

		protected virtual void Enumerator_ErrorHandler(object sender, OdinExceptionErrorEventArgs e)
		{
			// Throwing from the event handler propagates the exception into the enumerator that
			// raised the event.
			throw RaiseRuntimeException("Enumerator", e.Exception.Message, true, e.Exception);
		}

		/// <summary>
		/// Returns the next stack for execution
		/// </summary>
		/// <returns>The "ODS_ID" of the new stack or <see cref="string.Empty"/> if no stack was found.</returns>
		public virtual string GetNextStack()
		{
			try
			{
				TraceSource.TraceEvent(
					TraceEventType.Verbose,
					10,
					SR.TraceInfoGetNextStack);

				if (string.IsNullOrEmpty(StackSelect))
				{
					throw new OdinRuntimeException(ExceptionCategory, "StackSelectIsMissing", "StackSelectIsMissing");
				}

				// Resolves the select, replaces any open connection with a new one, and reads only
				// the first record's ODS_ID. When a stack is found, it returns with that
				// transaction and connection still open for LoadStack; otherwise it commits,
				// closes and returns an empty string.
				string sqlString = RepositoryService.ResolveVariables(fProcessManager.RepositoryReference.SystemOId, StackSelect);
				string stackId = String.Empty;

				if (fDBAccessLayer != null)
				{
					fDBAccessLayer.Dispose();
					fDBAccessLayer = null;
				}
				fDBAccessLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
				fDBAccessLayer.StartTransaction();
				object stackObject;
				if ((fDBAccessLayer.SelectColumnOfFirstRecord(sqlString, "ODS_ID", out stackObject)))
				{
					stackId = System.Convert.ToString(stackObject);
					TraceSource.TraceEvent(
						TraceEventType.Verbose,
						10,
						SR.TraceInfoFoundStack(stackId));

					return stackId;
				}
				fDBAccessLayer.CommitTransaction();
				fDBAccessLayer.Dispose();
				fDBAccessLayer = null;

				TraceSource.TraceEvent(
					TraceEventType.Verbose,
					10,
					SR.TraceInfoNoStackFound);
				return string.Empty;
			}
			catch (Exception e)
			{
				throw RaiseRuntimeException("GetNextStack", SR.TraceExceptionGetNextStackEx(e.Message), false, e);
			}
		}

		public void Start(string stackId)
		{
			// Start always updates while loading, so the stack must be in state NEW.
			StartStack(stackId, true);
		}

		protected void StartStack(string stackId, bool updateWhileLoading)
		{
			// The id and error state are reset for the new run before the in-work check.
			fCurrentStackId = stackId;
			fHasError = false;
			fLastErrorMessage = string.Empty;

			// Only one stack can be in work at a time; EndWithAction clears the flag.
			if (fInWork)
			{
				throw new InvalidOperationException(SR.StackAlreadyInitialized);
			}

			// Comp specific Loading
			// Using own dbLayer to start new transaction
			try
			{
				TraceSource.TraceEvent(TraceEventType.Information,
					10,
					SR.TraceInfoLoadStack(stackId));
				fStack = LoadStack(stackId, updateWhileLoading);
				fInWork = true;
			}
			catch (Exception e)
			{
				this.fInWork = false;
				if (fStack != null)
				{
					fStack.Dispose();
					fStack = null;
				}

				TraceSource.TraceEvent(TraceEventType.Error, 55, "Start: " + e.Message);
				TraceSource.TraceEvent(TraceEventType.Error, 56, "Start: " + e.StackTrace);
				// A failed load has already been rolled back, so the error is not written onto the
				// stack (updateStack false).
				throw RaiseRuntimeException("StackLoad", SR.ErrorStackLoadError(stackId, e.Message), false, e);
			}

			try
			{
				InternalStart();
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 57, "Start: " + e.Message);
				TraceSource.TraceEvent(TraceEventType.Error, 58, "Start: " + e.StackTrace);
				this.fInWork = false;
				// The stack is loaded at this point, so updateStack true writes ERROR onto it.
				throw RaiseRuntimeException("Initialize", SR.StackInitializeError(stackId, e.Message), true, e);
			}
		}

		/// <summary>
		/// Called by user.
		/// </summary>
		public void End()
		{
			this.EndWithAction();
		}

		/// <summary>
		/// Uses the fStack-object to set the actual time as FinishedAt. 
		/// </summary>
		public void SetStackFinishedAtTime()
		{
			IsStackInitialized();
			fStack.FinishedAt = DateTime.UtcNow;
		}

		/// <summary>
		/// Called by user.
		/// </summary>
		public void EndWithAction(Action<DBAccess> additionalDatabaseAction = null)
		{
			try
			{
				IsStackInitialized();

				// InternalEnd runs before the final state is written, so a subclass can finish its
				// work first.
				InternalEnd();

				// Pro Component specific End-Actions
				if (!fHasError)
				{
					// The additional database action is passed only on success; after an earlier
					// error the generic ErrorStackWork message is written instead.
					UpdateStack(string.Empty, additionalDatabaseAction);
				}
				else
				{
					UpdateStack(SR.ErrorStackWork);
				}
				// UpdateStack could also raise an error and throw RaiseError
			}
			catch (Exception e)
			{
				// If writing the state failed, updateStack true makes one more attempt to write
				// the error onto the stack.
				throw RaiseRuntimeException("Finalize", SR.ErrorFinalize(ExceptionCategory, e.Message), true, e);
			}
			finally
			{
				// The in-work flag is cleared and the stack disposed whether or not the update
				// succeeded, so the next Start can run.
				fInWork = false;
				fStack.Dispose();
				fStack = null;
			}
		}

		/// <summary>
		/// A null or empty message is ignored. Otherwise ERROR is written immediately without
		/// ending the stack; because fHasError stays set, a later End writes ErrorStackWork.
		/// </summary>
		public void SetStackError(string errorMessage)
		{
			try
			{
				if (!String.IsNullOrEmpty(errorMessage))
				{
					fHasError = true;
					fLastErrorMessage = errorMessage;

					TraceSource.TraceEvent(TraceEventType.Verbose,
						10,
						SR.TraceInfoStackUpdate(fStack.StackId, SR.UpdateStackWithError(errorMessage)));

					fStack.State = OdinStackState.ERROR;
					fStack.PrintState = OdinPrintState.ERROR;
					fStack.MessageText = fStack.AddStackMessage(errorMessage);
					fStack.Update(true, null, null);
				}
			}
			catch (Exception ex)
			{
				throw RaiseRuntimeException("StackUpdate", SR.ErrorUpdateStack(fCurrentStackId, ex.Message), false, ex);
			}
		}

		/// <summary>
		/// Get the connected stack data row
		/// </summary>
		/// <returns>OdinReadOnlyDataRow</returns>
		public IOdinReadOnlyDataRow GetCurrentStackRow()
		{
			// Available only while a stack is in work; the row's DataType is set to Stack before
			// it is returned.
			if (fStack != null && fInWork)
			{
				OdinDataRow row = fStack.StackDataRow;

				if (row == null) { throw new NullReferenceException("row"); }
				row.DataType = OdinDataRowType.Stack;
				return (IOdinReadOnlyDataRow)row;
			}
			else
			{
				throw new InvalidOperationException(SR.ErrorStackIsNotInitialized(ExceptionCategory));
			}
		}

		protected override void InternalProcessRunComplete(string componentName, ProcessInfo partInfo)
		{
			base.InternalProcessRunComplete(componentName, partInfo);
			if (this.InWork)
			{
				string errorMessage = partInfo.ProcessErrorMessage;
				// A process error is written onto the stack only when no error is recorded yet and
				// it differs from LastErrorMessage, ignoring case; for example, a LastErrorMessage
				// of "Timeout" would skip a process error of "TIMEOUT".
				if (!string.IsNullOrEmpty(errorMessage) && !HasError && string.Compare(LastErrorMessage, errorMessage, ignoreCase: true) != 0)
				{
					SetStackError(errorMessage);
				}

				TraceSource.TraceEvent(
					TraceEventType.Warning,
					0,
					SR.WarningProcessStoppedWithoutEnd(componentName));
				// Ends the stack, writing failure or success according to fHasError.
				EndWithAction();
			}
		}
		#endregion


		#region AbstractOdinRuntime Interface Members


		// usable AbstractOdinRuntime Interface Members
		IxleRen.Runtime.Types.IProcessManager IOdinRuntimeExecutionContext.ProcessManager
		{
			get { return this.fProcessManager; }
		}

		IxleRen.Common.Types.ITraceSource IOdinRuntimeExecutionContext.Trace
		{
			get
			{
				return TraceSource;
			}
		}

		public string StackSelect
		{
			get { return fStackSelect; }
			set { fStackSelect = value; }
		}

		public int NextStackType
		{
			get { return fNextStackType; }
			set { fNextStackType = value; }
		}

		public string LastErrorMessage
		{
			get { return this.fLastErrorMessage; }
		}

		#endregion

		#region SR
		/// <summary>
		/// Exposes these resource strings to subclasses.
		/// </summary>
		protected string SRErrorUpdateStack(string stackId, string errorMessage)
		{
			return SR.ErrorUpdateStack(stackId, errorMessage);
		}
		protected string SRStackWorkFailed(string errorMessage)
		{
			return SR.StackWorkFailed(errorMessage);
		}
		protected string SRTraceInfoStackUpdate(long stackId, string message)
		{
			return SR.TraceInfoStackUpdate(stackId, message);
		}
		#endregion
	}
}
