/*
 * Distributes converted stacks. It claims a stack from the database, builds its accounted view,
 * makes sure a stack description file exists in storage and hands the stack to a configured
 * repository script. LoadPrivate resolves and validates the output folder and creates the
 * accounter, so it must run before DistributeStack. After the script, the stack is finished,
 * request counts are updated and communications and requests are accounted. Any failure becomes a
 * ComponentException, and the stack is set in error when one was claimed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class DistributionComponent : ComponentWithContext, IDistribution
	{
		public const string CcmDistributionCategory = "Distribution";

		private const string ErrorTokenInvalidConfiguration = "InvalidConfiguration";
		private const string ErrorTokenErrorClaimingStack = "ErrorClaimingStack";
		private const string ErrorTokenErrorReadingStack = "ErrorReadingStack";
		private const string ErrorTokenErrorCreatingDescriptionFile = "ErrorCreatingDescriptionFile";
		private const string ErrorTokenErrorFinishingStack = "ErrorErrorFinishingStack";
		private const string ErrorTokenUnableToSetStackInError = "UnableToSetStackInError";

		/// <summary>
		/// Not readonly because LoadPrivate substitutes the system default and then the resolved
		/// directory.
		/// </summary>
		private string _outputPath;
		/// <summary>
		/// Repository script invoked once for each claimed stack; LoadPrivate rejects a null
		/// reference.
		/// </summary>
		private readonly RepositoryReference _onStackDistributionScript;

		/// <summary>
		/// Created at the end of LoadPrivate and used by DistributeStack for accounting.
		/// </summary>
		private Accounter _accounter;

		protected override void LoadPrivate()
		{
			if (String.IsNullOrEmpty(_outputPath))
			{
				if (String.IsNullOrEmpty(Context.Config.Settings.DefaultOutputFolder))
				{
					throw new ComponentException(CcmDistributionCategory, ErrorTokenInvalidConfiguration,
					                             "Missing output folder property, and no default value is configured on the system.");
				}

				_outputPath = Context.Config.Settings.DefaultOutputFolder;
			}

			// Resolution follows defaulting, so the system default folder is resolved as well.
			_outputPath = ResolveDirectory(_outputPath);

			Trace.TraceEvent(TraceEventType.Information, 10, "Using output directory: {0}", _outputPath);

			ValidateParameters();

			_accounter = new Accounter(this, Trace);
		}

		private void ValidateParameters()
		{
			if (String.IsNullOrEmpty(_outputPath))
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenInvalidConfiguration, "No output path configured.");
			}
			if (_onStackDistributionScript == null)
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenInvalidConfiguration, "No distribution exit point configured.");
			}
		}

		protected override void CleanupPrivate(bool disposing)
		{}

		/// <summary>
		/// Only stores the arguments; validation waits for LoadPrivate.
		/// </summary>
		public DistributionComponent(string outputPath, RepositoryReference onStackDistributionScript)
			: base(false)
		{
			_outputPath = outputPath;
			_onStackDistributionScript = onStackDistributionScript;
		}

		public string DistributeStack()
		{
			string stackId = String.Empty;
			try
			{
				// The inner handler turns any non-ComponentException into one with the
				// unhandled-error token, so the outer handler deals with a single exception type.
				try
				{
					stackId = ClaimStack();
					// Nothing was claimed, so the empty id is returned without any further work.
					if (String.IsNullOrEmpty(stackId))
					{
						return stackId;
					}
					Trace.ForceTraceInformation("Claimed stack with ID {0} for distribution.", stackId);

					AccountedStack accountedStack = ReadStack(stackId);
					Trace.TraceInformation("Retrieved information for stack with ID {0} from the database.", stackId);

					CreateStackDescriptionFile(accountedStack);
					Trace.TraceInformation("Created stack description file for stack with ID {0}.", stackId);

					// The script receives the accounted stack together with the output path and
					// storage folder.
					ICcmDistributionContext distributionContext = new CcmDistributionContext(new StackDistribution(accountedStack, _outputPath, Context.Config.Settings.StorageFolder));
					InvokeScript(_onStackDistributionScript, distributionContext);
					Trace.TraceInformation("Distributed stack with ID {0}.", stackId);

					// The stack is finished before request counts are updated and accounting runs.
					FinishStack(stackId);
					Trace.ForceTraceInformation("Finished distribution of stack with ID {0} and updated database.", stackId);

					Context.Database.UpdateRequestCounts(accountedStack);

					// Accounting failures are only traced as warnings and do not undo the finished
					// distribution.
					try
					{
						if (accountedStack != null && accountedStack.FinishedRequests != null)
						{
							if (_accounter.AccountCommunications)
							{
								_accounter.AccountDistributedCommunications(
									accountedStack.Envelopes.SelectMany(env => env.Communications));
							}

							if (_accounter.AccountRequests)
							{
								_accounter.AccountRequestCompletion(accountedStack.FinishedRequests.Where(req => req.AbandonedCommunications == 0 && req.AbandonedCorrespondences == 0));
							}
						}
					}
					catch (Exception e)
					{
						Trace.TraceEvent(TraceEventType.Warning, 1, "Error accounting the completion of converted stack with ID '{0}' due to: {1}", stackId, e.Message);
					}

					return stackId;
				}
				catch (Exception e)
				{
					if (e is ComponentException)
					{
						throw;
					}
					string mesasge = String.IsNullOrEmpty(stackId)
					                 	? "Unexpected error during distribution."
					                 	: String.Format("Unexpected error during distribution of stack with ID {0}.", stackId);
					throw new ComponentException(CcmDistributionCategory, ErrorTokenUnhandledError, stackId, e,
					                             mesasge);
				}
			}
			catch (ComponentException e)
			{
				ComponentException setInErrorException = null;
				// A stack is set in error only when one was claimed. On success the original
				// exception is marked handled and rethrown. If setting the error fails, both
				// errors are traced and the set-in-error exception is thrown instead.
				if (!String.IsNullOrEmpty(stackId) && SetStackInError(stackId, ExceptionUtils.AggregateMessages(e), out setInErrorException))
				{
					e.SetHandled();
				}

				Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(e));
				if (setInErrorException == null)
				{
					throw;
				}

				Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(setInErrorException));
				throw setInErrorException;
			}
		}

		private AccountedStack ReadStack(string stackId)
		{
			try
			{
				// The stack id must parse as an Int64; a non-numeric id fails here and is reported
				// as a read error.
				AccountedStack accountedStack = Context.Database.CreateAccountedStack(Convert.ToInt64(stackId), ResolveChannelOId);
				accountedStack.FindPrintFile(Context.Config.Settings.StorageFolder);

				return accountedStack;
			}
			catch (Exception e)
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenErrorReadingStack, stackId, e, "Error reading information for stack with ID {0} from the database.", stackId);
			}
		}

		private void CreateStackDescriptionFile(AccountedStack accountedStack)
		{
			try
			{
				string stackDescriptionFile = System.IO.Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.StackDescriptionFile(accountedStack.Id));
				// Written only when absent, so a description file already in storage is kept.
				if (!System.IO.File.Exists(stackDescriptionFile))
				{
					accountedStack.ToXml().Save(stackDescriptionFile);
				}
			}
			catch (Exception e)
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenErrorCreatingDescriptionFile, accountedStack.Id, e, "Unable to create stack description file for stack with ID {0}.", accountedStack.Id);
			}
		}

		private string ClaimStack()
		{
			try
			{
				Trace.TraceEvent(TraceEventType.Verbose, 10, "Determining the next stack to be processed.");

				// Returns the database's claim result; an empty value means no stack was
				// available.
				return Context.Database.ClaimStackForDistribution();
			}
			catch (Exception e)
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenErrorClaimingStack, e, "Error claiming a stack for distribution.");
			}
		}

		private void FinishStack(string stackId)
		{
			try
			{
				Context.Database.FinishStack(stackId);
			}
			catch (Exception e)
			{
				throw new ComponentException(CcmDistributionCategory, ErrorTokenErrorFinishingStack, stackId, e,
				                             "Unable to move stack with ID {0} to the finished status.", stackId);
			}
		}

		/// <summary>
		/// Never lets the database error escape. It returns true with a null out value on success,
		/// or false with a wrapping exception that the caller decides whether to throw.
		/// </summary>
		public bool SetStackInError(string stackId, string errorMessage, out ComponentException setInErrorException)
		{
			try
			{
				Context.Database.SetStackInError(stackId, errorMessage);
				setInErrorException = null;
				return true;
			}
			catch (Exception e)
			{
				setInErrorException = new ComponentException(CcmDistributionCategory, ErrorTokenUnableToSetStackInError, stackId, e,
					"Unable to move stack with ID {0} to the error status.", stackId);
				return false;
			}
		}
	}
}
