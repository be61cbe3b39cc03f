/*
 * Converts a claimed print stack into the configured output format with a DocBridge stream
 * converter, and writes the print file into the system storage folder. Initialize must run first:
 * it takes the storage folder and default output folder from the system record, resolves path
 * variables and checks the license file and profile directory. The SelectBy methods build up
 * criteria in one shared selection struct, which ClaimStack passes to the database. Run claims,
 * converts, writes an XML stack description, copies both files to the output folder and accounts
 * the stack, while ConvertStack only converts and sets the next stack type to Distribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.Convert.DocBridge;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Stream;

namespace IxleRen.CCM
{
	public class ConversionComponent : CcmComponentWithStack, IConversion
	{
		/// <summary>
		/// Category for every exception this component raises; ExceptionCategory also returns it.
		/// </summary>
		private const string CcmConversionCategory = "Conversion";

		private const string ErrorTokenInvalidConfiguration = "InvalidConfiguration";
		private const string ErrorTokenConvert = "ConversionError";

		/// <summary>
		/// Not readonly because Initialize replaces these values with their variable-resolved
		/// forms.
		/// </summary>
		private string _licenseFile;
		private string _profilePath;
		private string _traceFile;
		private readonly OdinTraceLevel _traceLevel;
		/// <summary>
		/// Replaced by the system default folder when empty, then resolved like the other paths.
		/// </summary>
		private string _outputPath;
		private readonly string _outputFormat;
		private readonly string _conversionOptions;

		/// <summary>
		/// Per-stack working paths: Initialize sets the storage folder, Convert sets the print file
		/// and CreateStackInformationFile sets the description file, and CopyFilesToOutputFolder
		/// reads the last two.
		/// </summary>
		private string _storageFolder;
		private string _storagePrintFile;
		private string _storageDescriptionFile;

		/// <summary>
		/// A mutable struct held in a non-readonly field, so the SelectBy setters change the field
		/// in place; copying it into a local first would lose the change. A StackId of -1 can never
		/// be set by SelectByStackId, so it marks the stack id as not chosen.
		/// </summary>
		private ConversionSelectBy _selectBy = new ConversionSelectBy
			{
				StackId = -1L,
				PrinterOId = null,
				ChannelOId = null,
				OrganisationalMetadataKey = null,
				OrganisationalMetadataValue = null
			};

		protected override string ExceptionCategory
		{
			get { return CcmConversionCategory; }
		}

		protected override int InternalStackType { get { return (int)OdinStackType.Convert; } }

		/// <summary>
		/// Only stores the arguments; nothing is checked until Initialize.
		/// </summary>
		public ConversionComponent(string licenseFile, string profilePath, string traceFile, OdinTraceLevel traceLevel, string outputPath, string outputFormat, string conversionOptions)
			: base(null, null, (int)OdinStackType.Distribute)
		{
			_licenseFile = licenseFile;
			_profilePath = profilePath;
			_traceFile = traceFile;
			_traceLevel = traceLevel;
			_outputPath = outputPath;
			_outputFormat = outputFormat;
			_conversionOptions = conversionOptions;
		}

		public override void Initialize()
		{
			// Base initialization runs before the system lookups below.
			base.Initialize();

			ApplySystemDatabaseAlias();

			SystemInfo system = RepositoryService.GetSystemInfo(fProcessManager.RepositoryReference.SystemOId);
			if (String.IsNullOrEmpty(system.StorageFolder))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Storage folder is not configured on system.");
			}
			_storageFolder = system.StorageFolder;

			// An explicit output path wins; the system default is used only when none was given.
			if (String.IsNullOrEmpty(_outputPath))
			{
				if (String.IsNullOrEmpty(system.DefaultOutputFolder))
				{
					throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Missing output folder property, and no default value is configured on the system.");
				}

				_outputPath = system.DefaultOutputFolder;
			}

			// Resolution happens after defaulting, so a system default folder is resolved too.
			_licenseFile = ResolveVariable(_licenseFile);
			_profilePath = ResolveVariable(_profilePath);
			_traceFile = ResolveVariable(_traceFile);
			_outputPath = ResolveVariable(_outputPath);

			// Validation follows resolution, so the existence checks test real paths.
			ValidateParameters();

			TraceSource.TraceEvent(TraceEventType.Information, 10, "Using output directory: {0}", _outputPath);
		}

		/// <summary>
		/// Builds a per-process trace file name so several converters do not share one file. Each
		/// missing part is defaulted on its own. For example, "C:\logs\conv.log" with ProcessId 12,
		/// ComponentName "Conv" and OS process 4711 becomes "C:\logs\conv_12_Conv_4711.log", and an
		/// empty input yields "trace_12_Conv_4711.txt" in the user profile directory.
		/// </summary>
		private string CreateUniqueTraceFileName(string traceFile)
		{
			bool isTraceFileEmpty = String.IsNullOrEmpty(traceFile);

			string traceFilePath = isTraceFileEmpty ? String.Empty : Path.GetDirectoryName(traceFile);
			string traceFileName = isTraceFileEmpty ? String.Empty : Path.GetFileNameWithoutExtension(traceFile);
			string traceFileExtension = isTraceFileEmpty ? String.Empty : Path.GetExtension(traceFile);

			if (String.IsNullOrEmpty(traceFilePath))
			{
				traceFilePath = CalvetroUserDirectory.GetCalvetroUserProfileDirectory;
			}

			if (String.IsNullOrEmpty(traceFileName))
			{
				traceFileName = "trace";
			}

			if (String.IsNullOrEmpty(traceFileExtension))
			{
				traceFileExtension = ".txt";
			}

			return Path.Combine(traceFilePath,
					String.Format("{0}_{1}_{2}_{3}{4}",
						traceFileName, ProcessId, ComponentName, Process.GetCurrentProcess().Id, traceFileExtension));
		}

		/// <summary>
		/// Checks that the output path, license file and profile path are non-empty, then that the
		/// license file and profile directory exist; the output folder's existence is not checked
		/// here.
		/// </summary>
		private void ValidateParameters()
		{
			if (String.IsNullOrEmpty(_outputPath))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "No output path configured.");
			}

			if (String.IsNullOrEmpty(_licenseFile))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "No license file configured.");
			}

			if (String.IsNullOrEmpty(_profilePath))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "No profile path configured.");
			}

			if (!File.Exists(_licenseFile))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "License file '" + _licenseFile + "' does not exist.");
			}

			if (!Directory.Exists(_profilePath))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Profile path '" + _profilePath + "' does not exist.");
			}
		}

		/// <summary>
		/// Replaces any earlier stack id; zero and negative values are rejected.
		/// </summary>
		public void SelectByStackId(long stackId)
		{
			if (stackId <= 0)
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Stack identifier to select by may not be less or equal than 0.");
			}

			_selectBy.StackId = stackId;
		}

		/// <summary>
		/// The wrong-type CcmException is thrown inside the try, so the catch wraps it like a
		/// failed lookup. Callers therefore always get an InvalidConfiguration exception, and the
		/// stored value is the repository's ObjectId rather than the argument.
		/// </summary>
		public void SelectByOutsourcingPrinterOId(string printerOId)
		{
			if (String.IsNullOrEmpty(printerOId))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Outsourcing printer identifier to select by may not be null or empty.");
			}

			try
			{
				RepositoryReference printerReference = new RepositoryReference(printerOId, fProcessManager.Process.SystemOId, RepositoryReferenceType.OId);
				ItemInfo printerItem = fProcessManager.Runtime.RepositoryService.GetItemInfo(printerReference);
				if (printerItem.ObjectType != IxleRenObjectType.OutsourcingPrinter)
				{
					throw new CcmException("Object '{0}' must be a {1}, but is a {2} instead.", printerItem.ObjectId, IxleRenObjectType.OutsourcingPrinter, printerItem.ObjectType);
				}

				_selectBy.PrinterOId = printerItem.ObjectId;
			}
			catch (Exception e)
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Invalid outsourcing printer.", e);
			}
		}

		/// <summary>
		/// The reference carries the OutsourcingPrinter object type, and there is no type check
		/// after the lookup.
		/// </summary>
		public void SelectByOutsourcingPrinterName(string printerName)
		{
			if (String.IsNullOrEmpty(printerName))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Outsourcing printer name to select by may not be null or empty.");
			}

			try
			{
				RepositoryReference printerReference = new RepositoryReference(printerName, 0, String.Empty, IxleRenObjectType.OutsourcingPrinter, RepositoryReferenceType.OId, fProcessManager.RepositoryReference.SystemOId);
				ItemInfo printerInfo = fProcessManager.Runtime.RepositoryService.GetItemInfo(printerReference);

				_selectBy.PrinterOId = printerInfo.ObjectId;
			}
			catch (Exception e)
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Invalid outsourcing printer.", e);
			}
		}

		/// <summary>
		/// Works like the printer name lookup, but with the Channel object type, and stores the
		/// result as ChannelOId.
		/// </summary>
		public void SelectByChannelName(string channelName)
		{
			if (String.IsNullOrEmpty(channelName))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Channel name to select by may not be null or empty.");
			}

			try
			{
				RepositoryReference printerReference = new RepositoryReference(channelName, 0, String.Empty, IxleRenObjectType.Channel, RepositoryReferenceType.OId, fProcessManager.RepositoryReference.SystemOId);
				ItemInfo channelInfo = fProcessManager.Runtime.RepositoryService.GetItemInfo(printerReference);

				_selectBy.ChannelOId = channelInfo.ObjectId;
			}
			catch (Exception e)
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Invalid channel.", e);
			}
		}

		/// <summary>
		/// Key and value are both required and are stored together as one criterion.
		/// </summary>
		public void SelectByOrganisationalMetadata(string key, string value)
		{
			if (String.IsNullOrEmpty(key))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Organisational metadata key to select by may not be null or empty.");
			}
			if (String.IsNullOrEmpty(value))
			{
				throw new IxleRenException(CcmConversionCategory, ErrorTokenInvalidConfiguration, "Organisational metadata value to select by may not be null or empty.");
			}

			_selectBy.OrganisationalMetadataKey = key;
			_selectBy.OrganisationalMetadataValue = value;
		}

		public string Run()
		{
			var accounter = new Accounter(this, TraceSource);

			bool startedStack = false;
			AccountedStack finishedStack = null;

			string stackId = String.Empty;
			bool forceThrowingOriginalException = false;

			// Set before claiming, so the stack moves to Finished rather than on to distribution.
			NextStackType = (int)OdinStackType.Finished;
			try
			{
				// An empty id means no stack matched, so nothing is started and an empty string is
				// returned.
				stackId = ClaimStack();
				if (!String.IsNullOrEmpty(stackId))
				{
					TraceSource.TraceInformation("Found stack with ID '" + stackId + "' for conversion.");

					StartStack(stackId, false);
					startedStack = true;

					TraceSource.TraceInformation("Claimed stack '" + stackId + "' for conversion.");

					// The order matters: Convert sets _storagePrintFile, the description file is
					// built from the accounting data, and the copy step needs both files.
					Convert();
					TraceSource.TraceInformation("Created print file '" + _storagePrintFile + "'.");

					finishedStack = GetAccountingInformation();
					CreateStackInformationFile(finishedStack);
					CopyFilesToOutputFolder();
					TraceSource.TraceInformation("Created stack description file, and copied print file to output folder.");

					SetStackFinishedAtTime();

					return stackId;
				}

				return string.Empty;
			}
			catch (Exception e)
			{
				// RaiseRuntimeException is told whether the stack was started. If that call itself
				// fails, its exception is wrapped with the stack id and traced, and this wrapper
				// is thrown in its place.
				IxleRenException setInError;
				try
				{
					setInError = RaiseRuntimeException(ErrorTokenConvert, ExceptionUtils.AggregateMessages(e), startedStack, e);
				}
				catch (Exception e2)
				{
					setInError = new ComponentException(CcmConversionCategory, "ErrorTokenUnhandledError", stackId, e2,
						"Failed to put the stack with ID {0} in error.", stackId);
					TraceSource.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(setInError));
				}

				// When the error was not handled, the finally block skips EndWithAction and the
				// exception propagates as is.
				forceThrowingOriginalException = !setInError.Handled;
				throw setInError;
			}
			finally
			{
				if (startedStack && !forceThrowingOriginalException)
				{
					// Request counts are updated only when accounting data was collected, which
					// means conversion and the accounting read both succeeded.
					EndWithAction(finishedStack == null ? (Action<DBAccess>)null : finishedStack.UpdateRequestCounts);
					TraceSource.ForceTraceInformation("Finished stack '{0}'.", stackId);
				}

				// Accounting failures are only traced as warnings, so a processed stack is never
				// failed by them.
				try
				{
					if (finishedStack != null && finishedStack.FinishedRequests != null)
					{
						if (accounter.AccountCommunications)
						{
							accounter.AccountDistributedCommunications(
								finishedStack.Envelopes.SelectMany(env => env.Communications));
						}

						if (accounter.AccountRequests)
						{
							// A request counts as completed only when it abandoned no
							// communications and no correspondences.
							accounter.AccountRequestCompletion(finishedStack.FinishedRequests.Where(req => req.AbandonedCommunications == 0 && req.AbandonedCorrespondences == 0));
						}
					}
				}
				catch (Exception e)
				{
					TraceSource.TraceEvent(TraceEventType.Warning, 1, "Error accounting the completion of converted stack with ID '{0}' due to: {1}", stackId, e.Message);
				}
			}
		}

		/// <summary>
		/// Opens a separate data access object on the component's database alias instead of reusing
		/// fDBAccessLayer. ResolveChannelOId turns channel ids into names.
		/// </summary>
		private AccountedStack GetAccountingInformation()
		{
			DBAccess dataAccess = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());

			return AccountedStack.Create(CurrentStack.StackId, dataAccess, ResolveChannelOId);
		}

		/// <summary>
		/// The description file is named after the current stack id inside the storage folder, and
		/// its path is kept for CopyFilesToOutputFolder.
		/// </summary>
		private void CreateStackInformationFile(AccountedStack accountedStack)
		{
			XElement stackDescription = accountedStack.ToXml();

			_storageDescriptionFile = Path.Combine(_storageFolder, StorageLocation.StackDescriptionFile(CurrentStack.StackId));
			stackDescription.Save(_storageDescriptionFile);
		}

		/// <summary>
		/// Returns the repository name of the channel with the given OId in this process's system.
		/// </summary>
		private string ResolveChannelOId(string channelOId)
		{
			string systemOId = fProcessManager.Process.SystemOId;
			var reference = new RepositoryReference(channelOId, systemOId, RepositoryReferenceType.OId);

			return RepositoryService.GetItemInfo(reference).Name;
		}

		/// <summary>
		/// Both output names come from the print stream's base name. For example, PrintStream
		/// "stack42.afp" with format "pdf" gives "stack42.pdf" and "stack42.xml". File.Copy without
		/// overwrite throws if a target exists. The existed flags make cleanup delete only files
		/// this call created, then the error is rethrown.
		/// </summary>
		private void CopyFilesToOutputFolder()
		{
			string outputPrintFile = Path.Combine(_outputPath, String.Format("{0}.{1}", Path.GetFileNameWithoutExtension(CurrentStack.PrintStream), _outputFormat));
			string outputStackDescriptionFile = Path.ChangeExtension(outputPrintFile, "xml");
			bool printExisted = File.Exists(outputPrintFile);
			bool descriptionExisted = File.Exists(outputStackDescriptionFile);

			try
			{
				File.Copy(_storagePrintFile, outputPrintFile);
				File.Copy(_storageDescriptionFile, outputStackDescriptionFile);
			}
			catch
			{
				if (!printExisted)
				{
					SafeDeleteFile(outputPrintFile);
				}
				if (!descriptionExisted)
				{
					SafeDeleteFile(outputStackDescriptionFile);
				}
				throw;
			}
		}

		/// <summary>
		/// Delete failures are traced and swallowed, so cleanup cannot replace the exception that
		/// triggered it.
		/// </summary>
		private void SafeDeleteFile(string file)
		{
			try
			{
				if (File.Exists(file))
				{
					File.Delete(file);
				}
			}
			catch (Exception ex)
			{
				TraceSource.TraceEvent(
					TraceEventType.Warning, 
					1, 
					"Unable to delete '{0}' due to: {1}", 
					file, 
					ex.Message);
			}
		}

		public string ConvertStack()
		{
			bool startedStack = false;
			string stackId = String.Empty;
			bool forceThrowingOriginalException = false;

			// Unlike Run, the converted stack is passed on to distribution, and no description
			// file or accounting is produced here.
			NextStackType = (int)OdinStackType.Distribute;
			try
			{
				stackId = ClaimStack();
				if (!String.IsNullOrEmpty(stackId))
				{
					TraceSource.TraceInformation("Found stack with ID '" + stackId + "' for conversion.");

					StartStack(stackId, false);
					startedStack = true;

					TraceSource.TraceInformation("Claimed stack '" + stackId + "' for conversion.");

					Convert();
					TraceSource.TraceInformation("Created print file '" + _storagePrintFile + "'.");

					return stackId;
				}

				return string.Empty;
			}
			catch (Exception e)
			{
				IxleRenException setInError;
				try 
				{
					setInError = RaiseRuntimeException(ErrorTokenConvert, ExceptionUtils.AggregateMessages(e), startedStack, e);
				}
				catch (Exception e2)
				{
					setInError = new ComponentException(CcmConversionCategory, "ErrorTokenUnhandledError", stackId, e2,
						"Failed to put the stack with ID {0} in error.", stackId);
					TraceSource.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(setInError));
				}

				forceThrowingOriginalException = !setInError.Handled;
				throw setInError;
			}
			finally
			{
				if (startedStack && !forceThrowingOriginalException)
				{
					// No request-count update action is passed, because no accounting data is
					// gathered on this path.
					EndWithAction(null);
					TraceSource.ForceTraceInformation("Finished stack '{0}'.", stackId);
				}
			}
		}

		private void Convert()
		{
			DocBridgeStreamConverter converter = null;
			bool wasError = false;
			try
			{
				// The print file is written straight into the storage folder, named from the stack
				// id and output format.
				_storagePrintFile = Path.Combine(_storageFolder, StorageLocation.PrintFile(CurrentStack.StackId, _outputFormat));

				converter = new DocBridgeStreamConverter();
				// The converter must be initialized, then started on the stack's print stream, fed
				// each document, and ended, in that order.
				converter.Initialize(_storagePrintFile, _licenseFile, _profilePath, CreateUniqueTraceFileName(_traceFile), _conversionOptions, _traceLevel);
				converter.StartConvert(CurrentStack.PrintStream);

				foreach (var document in GetDocuments(converter))
				{
					converter.ConvertDocument(document as OdinXmlStreamDocument);
				}

				converter.EndConvert();
			}
			catch
			{
				wasError = true;
				throw;
			}
			finally
			{
				try
				{
					// When the component reports an error, post-processing of the file is turned
					// off before closing.
					if (HasError && converter != null)
					{
						converter.PostProcessFile = false;
					}

					if (converter != null)
					{
						converter.Close();
					}
				}
				catch (Exception e)
				{
					// After a conversion error, a close failure is only traced so the first
					// exception still propagates. On an otherwise successful run, a close failure
					// is rethrown.
					if (wasError)
					{
						TraceSource.TraceEvent(TraceEventType.Warning, 5, "Unable to close DocBridge converter after previous error: {0}", ExceptionUtils.AggregateMessages(e));
					}
					else
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Wraps the converter's enumerator lazily, so each document is fetched only when the
		/// conversion loop asks for it.
		/// </summary>
		private IEnumerable<IOdinDocument> GetDocuments(DocBridgeStreamConverter converter)
		{
			var docEnum = converter.DocumentEnumerator;
			while (docEnum.MoveNext())
			{
				yield return docEnum.Current;
			}
		}

		private string ClaimStack()
		{
			try
			{
				TraceSource.TraceEvent(TraceEventType.Verbose, 10, "Determining the next stack to be processed.");

				// Any access layer left from an earlier claim is disposed before a new transaction
				// is opened.
				if (fDBAccessLayer != null)
				{
					fDBAccessLayer.Dispose();
					fDBAccessLayer = null;
				}

				fDBAccessLayer = DBAccessFactory.CreateConcreteDataAccessObject(GetDatabaseAliasObject());
				fDBAccessLayer.StartTransaction();

				// When a stack is found, the method returns with the transaction still open on
				// fDBAccessLayer. Only the no-stack path below commits and disposes it.
				string nextStackId = fDBAccessLayer.SelectStackForConversion(_selectBy);
				if (nextStackId != null)
				{
					TraceSource.TraceEvent(TraceEventType.Verbose, 10, "Selected stack with ID '{0}' for processing.", nextStackId);

					return nextStackId;
				}

				fDBAccessLayer.CommitTransaction();
				fDBAccessLayer.Dispose();
				fDBAccessLayer = null;

				TraceSource.TraceEvent(TraceEventType.Verbose, 10, "No stack available for conversion.");

				return string.Empty;
			}
			catch (Exception e)
			{
				// Selection errors are raised with the not-started flag, since no stack was
				// claimed yet.
				throw RaiseRuntimeException(
					"GetNextStack",
					String.Format("Error selecting the next available stack: {0}.", e.Message),
					false,
					e);
			}
		}

		private struct ConversionSelectBy : IConversionSelectBy
		{
			public long StackId { get; set; }
			public string PrinterOId { get; set; }
			public string ChannelOId { get; set; }
			public string OrganisationalMetadataKey { get; set; }
			public string OrganisationalMetadataValue { get; set; }
		}
	}
}
