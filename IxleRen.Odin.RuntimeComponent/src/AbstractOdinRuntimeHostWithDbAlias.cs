/*
 * Supplies the database alias, repository access, tracing, script invocation and a cached SQL
 * lookup table to runtime hosts, all reached through the inherited process manager. The alias
 * reference is either set directly or copied from the system's runtime alias by
 * ApplySystemDatabaseAlias, and reading it while none is set throws. The trace source and the
 * stack-object SQL dictionary are each fetched once and then kept for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
	public abstract class AbstractOdinRuntimeHostWithDbAlias : Runtime.IxleRenRuntimeHostObject
	{
		#region fields
		/// <summary>
		/// Null until set through DatabaseAlias, by a subclass constructor or by
		/// ApplySystemDatabaseAlias.
		/// </summary>
		private RepositoryReference fDbAliasReference;
		/// <summary>
		/// Stays null when loading failed, so the next call to GetStackObjectSqlDictionary tries to
		/// load it again.
		/// </summary>
		protected Dictionary<string, string> fStackObjectSqlDictionary;

		private ITraceSource fTraceSource;
		#endregion

		#region properties

		/// <summary>
		/// The getter throws while no alias is set and passes the reference through PatchReference
		/// on every read before returning it.
		/// </summary>
		public RepositoryReference DatabaseAlias
		{
			get
			{
				if (fDbAliasReference == null)
				{
					throw new OdinBusinessFacadeException("DbAliasIsMissing", SR.NoDatabaseAlias(ComponentName));
				}
				PatchReference(fDbAliasReference);
				return fDbAliasReference;
			}
			set
			{
				fDbAliasReference = value;
			}
		}

		/// <summary>
		/// Needs fProcessManager; returns the object name of this component's wrapper in the
		/// running process, which is used in the missing-alias message.
		/// </summary>
		protected string ComponentName
		{
			get
			{
				if (fProcessManager == null)
				{
					throw new InvalidOperationException(SR.ErrorProcessManagerIsNull);
				}
				return this.fProcessManager.Process.GetComponentWrapper(this).ObjectName;
			}
		}
		#endregion

		#region abstract & override

		/// <summary>
		/// Reuses the process manager's pool manager instead of creating a new one.
		/// </summary>
		protected override IMonalisaPoolManager CreatePoolManager()
		{
			return this.fProcessManager.Poolmanager;
		}
		#endregion

		protected IRepositoryService RepositoryService
		{
			get { return fProcessManager.Runtime.RepositoryService; }
		}

		/// <summary>
		/// Resolves the variables in the given text in the scope of the current system's id.
		/// </summary>
		protected string ResolveVariable(string variable)
		{
			string resolvedVariables = RepositoryService.ResolveVariables(
				fProcessManager.RepositoryReference.SystemOId,
				variable);
			return resolvedVariables;
		}

		protected DatabaseAlias GetDatabaseAliasObject()
		{
			return RepositoryService.GetDatabaseAlias(DatabaseAlias, false);
		}

		#region Trace
		/// <summary>
		/// Created from the "odin" trace source on first use and reused afterwards.
		/// </summary>
		protected ITraceSource TraceSource
		{
			get
			{
				if (fTraceSource == null)
				{
					fTraceSource = CalvetroTraceSourceFactory.GetTraceSource("odin");
				}
				return fTraceSource;
			}
		}

		#endregion

		#region Initialize and Finalize
		protected override void Cleanup(bool disposing)
		{
			try
			{
			}
			finally
			{
				// The base cleanup runs in finally, so it is always the last step.
				base.Cleanup(disposing);
			}
		}

		#endregion

		#region Scripting
		/// <summary>
		/// Does nothing for a null script. Failures are rethrown as InvalidOperationException
		/// naming the script and the event.
		/// </summary>
		protected void ExecuteSkript(string eventName, RepositoryReference script, object contextObject)
		{
			try
			{
				if (script != null)
				{
					TraceSource.TraceEvent(TraceEventType.Verbose,
						10,
						SR.TraceInfoInvokeScript(eventName, script.ItemLabel));

					this.InvokeScript(script, contextObject);
				}
			}
			catch (Exception e)
			{
				// The comparison is on the exact type: for a TargetInvocationException the inner
				// exception's message is reported, while any other exception type, including a
				// subclass, reports its own message.
				if (e.GetType() == typeof(TargetInvocationException))
				{
					throw new InvalidOperationException(
						SR.ErrorExecuteScript(
							script.ItemLabel,
							eventName,
							e.InnerException.Message));
				}
				else
				{
					throw new InvalidOperationException(
						SR.ErrorExecuteScript(
							script.ItemLabel,
							eventName,
							e.Message),
						e.InnerException);
				}
			}
		}
		#endregion

		/// <summary>
		/// Loads the named lookup table of the current system and caches it. A DataNotFound token
		/// is traced as information and any other RuntimeException as a warning; both return null.
		/// After a successful load the cached dictionary is returned whatever name is passed.
		/// </summary>
		protected virtual Dictionary<string, string> GetStackObjectSqlDictionary(string lookupTableName)
		{
			if (fStackObjectSqlDictionary == null)
			{
				try
				{
					RepositoryReference lookupTableReference = new RepositoryReference(
						lookupTableName,
						0,
						String.Empty,
						IxleRenObjectType.LookupTable,
						RepositoryReferenceType.CalvetroItem,
						this.fProcessManager.RepositoryReference.SystemOId);
					fStackObjectSqlDictionary = this.RepositoryService.GetLookupDictionary(lookupTableReference);
				}
				catch (Runtime.Types.RuntimeException e)
				{
					if (e.Token.Equals("DataNotFound"))
					{
						Trace.TraceInformation(SR.TraceInfoStackObjectSqlLookupTableNotFound(lookupTableName));
					}
					else
					{
						Trace.TraceWarning(SR.TraceInfoStackObjectSqlLookupTableLoadError(lookupTableName));
					}
				}
			}
			return fStackObjectSqlDictionary;
		}

		/// <summary>
		/// Requires the repository service and the system id. Copies the system's runtime alias
		/// into DatabaseAlias, replacing any alias given to the constructor, and throws when the
		/// system defines none.
		/// </summary>
		protected void ApplySystemDatabaseAlias()
		{
			if (RepositoryService == null || this.fProcessManager.RepositoryReference == null || this.fProcessManager.RepositoryReference.SystemOId == null)
			{
				throw new InvalidOperationException("Runtime Host not fully initialized; unable to retrieve system information.");
			}
			SystemInfo sysInfo = RepositoryService.GetSystemInfo(this.fProcessManager.RepositoryReference.SystemOId);
			if (sysInfo.RuntimeDbAlias == null)
			{
				throw new IxleRenException("OdinRuntime", "Initialize", "No Runtime DB Alias specified on the System.");
			}
			this.DatabaseAlias = sysInfo.RuntimeDbAlias;
			return;
		}
	}
}
