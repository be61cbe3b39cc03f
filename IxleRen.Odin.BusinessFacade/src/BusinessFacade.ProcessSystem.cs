namespace IxleRen.Odin.BusinessFacade
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Data;
	using System.Diagnostics;
	using System.IO;
	using System.IO.Packaging;
	using System.Security.Cryptography;
	using System.Text;
	using Common.DataAccess;
	using Common.Types;
	using Common.Utils;
	using Odin.DataAccess;
	using Odin.Types;
	using Odin.SystemFramework;
	using Runtime.Types;

	/// <summary>
	/// Container class for methods relating to system processes.
	/// </summary>
	public class ProcessSystem
	{
		/// <summary>
		/// Database alias object
		/// </summary>
		private DatabaseAlias fDbAlias;

		/// <summary>
		/// Repository service for getting stuff like printers.
		/// </summary>
		private IRepositoryService fRepositoryService;

		/// <summary>
		/// The system instance uniqueid
		/// </summary>
		private string fSystemOId;

		/// <summary>
		/// The global id that identifies the user.
		/// </summary>
		private string fUserId;
        
		/// <summary>
		/// Where the resources are to be copied from.
		/// </summary>
		private string fDocsSourceDir;

		/// <summary>
		/// Finally, the resource and parameter list for the spooling stuff.
		/// </summary>
		private ProcessData fProcessData;

		/// <summary>
		/// Name of the form lookup table.
		/// </summary>
		private const string FormLookupTable = "Odin_Form_Lookup";

		/// <summary>
		/// The full path to the directory used by Odin for temporary files.
		/// </summary>
		private string fTempPath;

		/// <summary>
		/// The destination folder into which jobs are copied.
		/// </summary>
		private string fDestinationPath;

		/// <summary>
		/// Get the process' id, recently returned in a neat format.
		/// </summary>
		private static string GetNewId()
		{
			// Format "B" gives a 38-character id wrapped in braces, e.g. {0F8FD2B1-...}. It is
			// upper-cased with the invariant culture so the same GUID always produces the same
			// string.
			return System.Guid.NewGuid().ToString("B").ToUpper(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="dbAlias">database alias object</param>
		/// <param name="repositoryService">repository service</param>
		/// <param name="systemOID">OID of the system instance</param>
		/// <param name="user">User ID</param>
		public ProcessSystem(DatabaseAlias dbAlias, IRepositoryService repositoryService, string systemOID, string user)
		{
			// Only dbAlias is required. The repository service and system OID may be null, and
			// methods that resolve repository items need them to be set.
			if (dbAlias == null)
			{
				throw new ArgumentNullException("dbAlias");
			}

			this.fDbAlias = dbAlias;			
			this.fRepositoryService = repositoryService;
			this.fSystemOId = systemOID;
			this.fUserId = user;
		}

		/// <summary>
		/// Constructor for when no repository service is needed.
		/// </summary>
		/// <param name="dbAlias"></param>
		/// <param name="user"></param>
		public ProcessSystem(DatabaseAlias dbAlias, string user) : this(dbAlias, null, null, user)
		{
		}

		/// <summary>
		/// Gets the path to the directory that should be used for temporary files
		/// </summary>
		private string TemporaryDirectory
		{
			get
			{
				// The configured path is read on first use and cached. An empty value is read
				// again on every access.
				if (string.IsNullOrEmpty(this.fTempPath))
				{
					this.fTempPath = OdinConfig.TemporaryPath;
				}

				return this.fTempPath;
			}
		}

		/// <summary>
		/// Gets the path to the directory where jobs are copied to
		/// before being processed or transmitted.
		/// </summary>
		public string DestinationPath
		{
			get
			{
				// The destination path is cached the same way. An empty configured value is read
				// again each time.
				if (string.IsNullOrEmpty(this.fDestinationPath))
				{
					this.fDestinationPath = OdinConfig.DestinationPath;
				}

				return this.fDestinationPath;
			}
		}

		/// <summary>
		/// Unpacks a file with the help of the Packaging library.
		/// </summary>
		/// <param name="zipFileName">Name of the zip file to be unpacked.</param>
		/// <param name="destinationDir">Directory into which the files will be unpacked/unzipped.</param>
		private static void Unpack(string zipFileName, string destinationDir)
		{
			/* NOTE: The method DOES overwrite any previously existing files, but doesnt erase already unpacked files.
			*/

			// working value
			Byte[] lBuf = new Byte[0x1000];

			// file to store the unpacked file
			FileStream lFileOut;

			// Open the input zip file.
			using (ZipPackage lInPackage = (ZipPackage) Package.Open(zipFileName, FileMode.Open, FileAccess.Read))
			{
				// Get the parts that are inside the zip.
				foreach (PackagePart lPartIn in lInPackage.GetParts ())
				{     
					// Get the zip part valid uri.
					Uri lUriIn = lPartIn.Uri;
						
					// Build the output file path.
					string lOutFile = Path.Combine (destinationDir , Path.GetFileName(lUriIn.OriginalString));
						
					// Open the zip part as a stream.
					Stream lStreamIn = lPartIn.GetStream();

					// Create an output stream.
					using(lFileOut = new FileStream(lOutFile, FileMode.Create, FileAccess.Write))
					{
						// Read from the part stream.
						int lBytesRead = 0;
						// The part stream is copied in blocks of 4096 bytes (0x1000) until a read
						// returns 0.
						while ( (lBytesRead = lStreamIn.Read(lBuf,0,0x1000)) > 0)
						{
							// Write to the output file.
							lFileOut.Write(lBuf, 0, lBytesRead);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds file to the processData
		/// </summary>
		/// <param name="reader"></param>
		private void OnDocument(IDataReader reader)
		{
			// fProcessData must be set before this callback runs, because every document read here
			// is added to it.
			if (fProcessData == null)
			{
				throw new InvalidOperationException(SR.ParamIsNull("fProcessData"));
			}

			ProcessDocument document = new ProcessDocument();
			fProcessData.AddDocument(document);

			//Add Parameters
			decimal archiveId = reader.GetDecimal(0);
			// The invariant culture keeps the archive id free of culture-specific separators,
			// because it becomes part of the file name.
			string archiveIdString = archiveId.ToString(CultureInfo.InvariantCulture);
			document.Parameters[@"ArchiveID"] = archiveIdString;

			//Read Parameter values from reader
			long buffCount = 0;
			long resultCount;
			char[] buff = new char[32768];
			StringBuilder sb = new StringBuilder();
			using (StringWriter stringWriter = new StringWriter(sb, CultureInfo.InvariantCulture))
			{
				do
				{
					resultCount = reader.GetChars(1, buffCount, buff, 0, 32768);
					if (resultCount > 0)
						stringWriter.Write(buff, 0, (int)resultCount);
					buffCount += resultCount;
				}
				while (resultCount == 32768);
			}
			String extension = ".DOC";
			int index = 0;
			using (StringReader stringReader = new StringReader(sb.ToString()))
			{
				String str;
				do
				{
					str = stringReader.ReadLine();
					if (str != null)
					{
						index = str.IndexOf("=");
						// Lines without "=" are ignored. A value may itself contain "=", because
						// only the first one splits the line.
						if (index >= 0)
						{
							string key = str.Substring(0, index);
							string val = str.Substring(index + 1);
							document.Parameters[key] = val;
							// The BINEXT key is compared without regard to case, and its value
							// replaces the default ".DOC" exactly as given. For example, archive
							// id 42 with BINEXT=.PDF gives the file name adus_42.PDF.
							if (key.ToUpper(CultureInfo.InvariantCulture).CompareTo("BINEXT") == 0) extension = val;
						}
					}
				} while (str != null);
			}

			//Get data write in file
			string fileName = string.Format("adus_{0}{1}", archiveIdString, extension);
			document.FileName = fileName;
			document.FullSourceFilePath = Path.Combine(fDocsSourceDir, fileName);
			byte[] buffb = new byte[32768];
			buffCount = 0;
			// With CreateNew an exception is thrown if the file already exists, so an earlier file
			// with the same archive id is never overwritten.
			using (FileStream fileStream = new FileStream(document.FullSourceFilePath, FileMode.CreateNew))
			{
				do
				{
					resultCount = reader.GetBytes(2, buffCount, buffb, 0, 32768);
					if (resultCount > 0)
						fileStream.Write(buffb, 0, (int)resultCount);
					buffCount += resultCount;
				}
				while (resultCount == 32768);
			}
		}

		/// <summary>
		/// Get the Form name for the given lookup key.
		/// </summary>
		/// <param name="formLookupKey">Container id used in import.</param>
		/// <returns>Form Name that matches the lookup key.</returns>
		private string ResolveFormName(string formLookupKey)
		{
			// We need to look this up in the Form Lookup Table.
			// Key --> Container Id.
			// Value --> Form Name.
			try
			{
				// An empty or null key is rejected before the repository is contacted.
				if (string.IsNullOrEmpty(formLookupKey))
				{
					throw new OdinRuntimeException("OdinImport", "FormNameLookup", "form name is empty!");
				}

				RepositoryReference repRef = new RepositoryReference();
				repRef.ItemLabel = FormLookupTable;
				repRef.ItemType = IxleRenObjectType.OdinToCspLookupTable;
				repRef.SystemOId = fSystemOId;				
				Dictionary<String, String> lookups = fRepositoryService.GetLookupDictionary(repRef);

				string formName;
				bool found = lookups.TryGetValue(formLookupKey, out formName);

				if (!found)
				{
					// A second lookup is made with trailing tab characters removed, so a key
					// imported as "ABC\t" still matches the entry "ABC".
					found = lookups.TryGetValue(formLookupKey.TrimEnd('\t'), out formName);
				}

				if (!found)
				{
					string msg = string.Format(
						"key '{0}' not found in odin lookup table '{1}'",
						formLookupKey,
						FormLookupTable);
					throw new OdinRuntimeException("OdinImport", "FormNameLookup", msg);
				}

				return formName;
			}
			catch (OdinRuntimeException)
			{
				// OdinRuntimeExceptions raised above pass through unwrapped. Only unexpected
				// exceptions are wrapped with the key added for context.
				throw;
			}
			catch (Exception ex)
			{
				// Wrap any other exceptions.
				// And add some context to it...

				string msg = string.Format(
					"Unexpected error trying to resolve form name for key '{0}': {1}",
					formLookupKey,
					ex.Message);

				throw new OdinRuntimeException("OdinImport", "FormNameLookup", msg, ex);
			}
		}

		/// <summary>
		/// create process passed in the ProcessData instance to the database.
		/// </summary>
		/// <param name="process">The ProcessData instance that represents a process.</param>
		public void CreateProcess(ProcessData process)
		{
			if(null == process)
			{
				throw new ArgumentException(SR.ParamIsNull("process"));
			}

			if (process.Documents.Count == 0)
			{
				throw new OdinRuntimeException("OdinImport", "ProcessHasNoJobs", SR.ProcessHasNoDocument(process.Id));
			}


			try
			{
				// If any job specifies itself as a 'DirectPrint' document
				// then there are special ramifications to how the process is created
				// (like holdMode=SUSPENDED always).
                process.HasDirectPrintDocument = false;

				using (DBAccess dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias))
				{
					int normalJobSequence = 1;
					// Normal and direct-print jobs are numbered in two separate sequences, each
					// starting at 1. For example, the document order normal, direct, normal,
					// direct gives sequences 1, 1, 2, 2.
					int directprintJobSequence = 1;

					dbAccess.CheckConnection();
					dbAccess.StartTransaction();
									
					// First check the Process Channel:
					string channelOid = process.Attributes["channeloid"];
					if(!string.IsNullOrEmpty(channelOid))
					{
						RepositoryReference refplace = new RepositoryReference(channelOid, fSystemOId);
							
						try
						{
							// A null item from the repository leaves channelname unset without
							// raising an error. Only an ItemNotFound token is turned into an
							// import error.
							RepositoryItem channel = fRepositoryService.ObtainItem(refplace);
							if(null != channel)
							{
								process.Attributes["channelname"] = channel.ObjectName;
							}
						}
						catch(IxleRenException ex)
						{
							if(ex.Token.Equals("ItemNotFound"))
							{
								throw new OdinRuntimeException("OdinImport", "ChannelOIdNotFoundInRepository", SR.ChannelOidNotFoundInRepository(channelOid));
							}
							else
							{
								throw;
							}
						}
					}

					foreach (ProcessDocument document in process.Documents)
					{
						// First check the Slot Type OId:
						String slotTypeOid = document.Attributes["slottypeoid"];
						if(!string.IsNullOrEmpty(slotTypeOid))
						{
							RepositoryReference refplace = new RepositoryReference(slotTypeOid, fSystemOId);
							
							try
							{
								RepositoryItem slotType = fRepositoryService.ObtainItem(refplace);
								if(null != slotType)
								{
									document.Attributes["slottypename"] = slotType.ObjectName;
								}
							}
							catch(IxleRenException ex)
							{
								if(ex.Token.Equals("ItemNotFound"))
								{
									throw new OdinRuntimeException("OdinImport", "SlotTypeOIdNotFoundInRepository", SR.SlotTypeOidNotFoundInRepository(slotTypeOid));
								}
								else
								{
									throw;
								}
							}
						}

						// Determine the correct form & printer references.
						// need output device for: FORMOID, FORM NAME, PRINTER OID & printer name
						String printerOid = document.Attributes["outputdeviceoid"];
						if(!string.IsNullOrEmpty(printerOid))
						{
							RepositoryReference refplace = new RepositoryReference(printerOid, fSystemOId);
							
							try
							{
								RepositoryItem printer = fRepositoryService.ObtainItem(refplace);
								if(null != printer)
								{
									document.Attributes["outputdevicename"] = printer.ObjectName;
								}
							}
							catch(IxleRenException ex)
							{
								if(ex.Token.Equals("ItemNotFound"))
								{
									throw new OdinRuntimeException("OdinImport", "OutputDeviceOIdNotFoundInRepository", SR.OutputDeviceOidNotFoundInRepository(printerOid));
								}
								else
								{
									throw;
								}
							}
						}

						RepositoryReference formRepReference = null;
						String formOId = document.Attributes["formoid"];
						if(!string.IsNullOrEmpty(formOId))
						{
							formRepReference = new RepositoryReference(formOId, fSystemOId);
						}
						else
						{
							// When there is no form OID, the form label comes from the lookup
							// table, keyed by the document's FormName.
							String resolvedFormName = ResolveFormName(document.FormName);

							formRepReference = new RepositoryReference();
							formRepReference.SystemOId = fSystemOId;
							formRepReference.ItemLabel = resolvedFormName;
							formRepReference.ItemType = IxleRenObjectType.OdinForm;
						}

						RepositoryItem formRepItem = null;
						
						try
						{
							// Here the not-found case arrives as a RuntimeException with the token
							// DataNotFound, not as the ItemNotFound token handled for channels,
							// slot types and output devices.
							formRepItem = this.fRepositoryService.ObtainItem(formRepReference);
						}
						catch(RuntimeException ex)
						{
							if(ex.Token.Equals("DataNotFound"))
							{
								throw new OdinRuntimeException("OdinImport", "FormNameNotFoundInRepository", SR.FormNameNotFoundInRepository(document.FormName));
							}
							else
							{
								throw;
							}
						}

						// After this point FormName and FormOId hold the values from the
						// repository, not the imported values, whichever way the form was
						// referenced.
						document.FormName = formRepItem.ObjectName;
						document.FormOId = formRepItem.ObjectId;



						if (document.IsDirectPrint)
						{
							// Elsewhere the system logic needs to know if the process requires direct printing (and print-stack creation)
							process.HasDirectPrintDocument = true;
							
							// Resolve the given printer attributes (resolve the OID):
							RepositoryReference printerRefPlace = null;
							// This records which kind of reference was used, so a lookup failure
							// reports either the printer name and type or the OID.
							bool matchOnType = false;

							// A printer OID takes precedence. A name is used only when a printer
							// type is also given, and without either the import fails.
							if (!string.IsNullOrEmpty(document.PrinterOId))
							{
								printerRefPlace = new RepositoryReference(document.PrinterOId, this.fSystemOId); ;
							}
							else if (!string.IsNullOrEmpty(document.PrinterName) &&
								!string.IsNullOrEmpty(document.PrinterType))
							{
								matchOnType = true;
								
								printerRefPlace = new RepositoryReference();
								printerRefPlace.SystemOId = this.fSystemOId;
								printerRefPlace.ItemLabel = document.PrinterName;
								printerRefPlace.ItemType = document.CalvetroPrinterType;
							}
							else
							{
								throw new OdinRuntimeException("OdinImport", "NoPrinterSpecifiedForDocument", SR.NoPrinterSpecifiedForDocument);
							}


							RepositoryItem printerRepItem = null;

							try
							{
								printerRepItem = this.fRepositoryService.ObtainItem(printerRefPlace);
							}
							catch(RuntimeException ex)
							{
								if(ex.Token.Equals("DataNotFound"))
								{
									if (matchOnType)
									{
										throw new OdinRuntimeException("OdinImport", "PrinterNameNotFoundInRepository", SR.PrinterNameNotFoundInRepository(document.PrinterName, document.PrinterType));
									}
									else
									{
										throw new OdinRuntimeException("OdinImport", "PrinterOIdNotFoundInRepository", SR.PrinterOIdNotFoundInRepository(document.PrinterOId));
									}									
								}
								else
								{
									throw;
								}
							}

							// The resolved OID and name overwrite the imported values, so later
							// steps see the repository's values.
							document.PrinterOId = printerRepItem.ObjectId;
							document.PrinterName = printerRepItem.ObjectName;	

							// Set the aux job sequence information
							document.JobSequence = directprintJobSequence;
							directprintJobSequence++;
						}
						else
						{
							// Is a normal/ordinary job; set its job sequence:
							document.JobSequence = normalJobSequence;
							normalJobSequence++;
						}

						// Primary key into the database (this is not a unique id) :
						document.DatabaseId = dbAccess.GetJobId();

						// Where the job is now lives in the source directory.  It needs to be copied into the destination directory, then tracked.
						document.CreateFullDestinationFilePath(process.CreateDestinationDirectory());

						// The copy overwrites an existing destination file, so retrying the same
						// process replaces the files copied earlier.
						File.Copy(document.FullSourceFilePath, document.FullDestinationFilePath, true);
						if (document.HasPassThroughFile) File.Copy(document.FullPassThroughSourceFilePath, document.FullPassThroughDestinationFilePath, true);
					}

					// We need to commit now if we are going to generate the print stack before calling InsertProcess.
					// Read 'if' condition in InsertProcess method.
					// also see db connection locking problem while processing nested transactions.
					dbAccess.CommitTransaction();

					// Pass our populated list of jobs on to the database.
					// Note that InsertProcess will do a 'MoveTo' if there are direct print jobs.
					dbAccess.InsertProcess(process);
				}
			}
			catch
			{
				// Were we unable to write to the database, we should delete our file.
				// We may have copied more than one already.
				try
				{
					OdinJobFileCleaner fileCleaner = new OdinJobFileCleaner();
					foreach (ProcessDocument document in process.Documents)
					{
						fileCleaner.DeleteJobFiles(0, document.FullDestinationFilePath, string.Empty, string.Empty, document.FullPassThroughDestinationFilePath);
					}
					fileCleaner.DeleteEmptyDirectories();
				}
				catch
				{
					// we dont care about unable to clean up.
				}

				// The original exception is rethrown unchanged once cleanup has been attempted. A
				// failure during cleanup never replaces it.
				throw;
			}
		}

		/// <summary>
		/// Suspends the direct print stack of a process.
		/// </summary>
		/// <param name="processId">Id of the Process.</param>
		public void SuspendDirectPrintStackOfProcess(string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"), "processId");
			}

			// The initial -1 makes the finally block roll back and the method throw if anything
			// fails before the procedure returns.
			int resultCode = -1;
			DBAccess dbAccess = null;

			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				DBParameter[] parameters = new DBParameter[3];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;
				parameters[2] = new DBParameter();
				parameters[2].Name = "StackId";
				parameters[2].Direction = "o";
				parameters[2].Value = null;

				dbAccess.StartTransaction();
				resultCode = dbAccess.CallProcedure("SUSPEND_DPSTACK_OF_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (resultCode != 0)
			{
				throw new OdinException(resultCode);
			}
		}

		/// <summary>
		/// Suspends a process by calling the SUSPEND_PROCESS stored procedure.
		/// </summary>
		/// <param name="dbLayer">the <b>DBAccess</b> instance to use for the stored procedure call, can be null if the DBAccess object should be created in this method</param>
		/// <param name="processId">Id of the Process.</param>
		public void SuspendProcess(DBAccess dbLayer, string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"));
			}

			int resultCode = -1;
			bool createdAccessObject = false;
			DBAccess dbAccess = null;

			try
			{
				if (dbLayer == null)
				{					
					createdAccessObject = true;
					dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
					dbAccess.StartTransaction();
				}
				else
				{
					dbAccess = dbLayer;
				}

				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcessId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;				

				resultCode = dbAccess.CallProcedure("SUSPEND_PROCESS", parameters);
			}
			finally
			{
				// The transaction is committed or rolled back only when this method created the
				// access object. A caller-supplied DBAccess is left for the caller to commit and
				// dispose.
				if (dbAccess != null && createdAccessObject)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (0 != resultCode)
			{
				OdinBusinessFacadeException ex = null;

				// Codes -1 and -2 map to specific messages. Any other nonzero code is reported as
				// unknown, and every exception carries the raw procedure code.
				switch (resultCode)
				{
					case -1:
						ex = new OdinBusinessFacadeException("RecordNotFound", SR.ProcessRecordNotFound(processId));
						break;
					case -2:
						ex = new OdinBusinessFacadeException("ProcessIsBocked", SR.ProcessAlreadyLocked(processId));
						break;
					default:
						ex = new OdinBusinessFacadeException(string.Empty, "unknown error!");
						break;
				}
				
				ex.StoredProcedureErrorCode = resultCode;
				throw ex;
			}
		}

		/// <summary>
		/// Resumes the direct print stack of a process.
		/// </summary>
		/// <param name="processId">Id of the Process.</param>
		public void ResumeDirectPrintStackOfProcess(string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"), "processId");
			}

			int resultCode = -1;
			DBAccess dbAccess = null;

			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;

				dbAccess.StartTransaction();
				resultCode = dbAccess.CallProcedure("RESUME_DPSTACK_OF_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (resultCode != 0)
			{
				throw new OdinException(resultCode);
			}
		}

		/// <summary>
		/// Resumes a process by calling the RESUME_PROCESS stored procedure.
		/// </summary>
		/// <param name="dbLayer">the <b>DBAccess</b> instance to use for the stored procedure call, can be null if the DBAccess object should be created in this method</param>
		/// <param name="processId">Id of the Process.</param>
		/// <param name="newState">The state the process is resumed into.</param>
		public void ResumeProcess(DBAccess dbLayer, string processId, int newState)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"));
			}

			int resultCode = -1;
			bool createdAccessObject = false;
			DBAccess dbAccess = null;

			try
			{
				if (dbLayer == null)
				{					
					createdAccessObject = true;
					dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
					dbAccess.StartTransaction();
				}
				else
				{
					dbAccess = dbLayer;
				}

				DBParameter[] parameters = new DBParameter[3];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcessId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;
				parameters[2] = new DBParameter();
				parameters[2].Name = "NewState";
				parameters[2].Value = newState;

				resultCode = dbAccess.CallProcedure("RESUME_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null && createdAccessObject)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (0 != resultCode)
			{
				OdinBusinessFacadeException ex = null;

				// -3 to -5 are additional RESUME_PROCESS codes. -4 and -5 both map to
				// NotInExpectedState.
				switch (resultCode)
				{
					case -1:
						ex = new OdinBusinessFacadeException("RecordNotFound", SR.ProcessRecordNotFound(processId));
						break;
					case -2:
						ex = new OdinBusinessFacadeException("ProcessIsBocked", SR.ProcessAlreadyLocked(processId));
						break;
					case -3:
						ex = new OdinBusinessFacadeException("WrongParameter", "ToDo");
						break;
					case -4:
						ex = new OdinBusinessFacadeException("NotInExpectedState", "ToDo");
						break;
					case -5:
						ex = new OdinBusinessFacadeException("NotInExpectedState", "ToDo");
						break;
					default:
						ex = new OdinBusinessFacadeException(string.Empty, "unknown error!");
						break;
				}

				ex.StoredProcedureErrorCode = resultCode;
				throw ex;
			}
		}

		/// <summary>
		/// Set process printer.
		/// </summary>
		/// <param name="procAttributes">Process attribute list</param>
		public void SetProcessPrinter(ProcessAttributes procAttributes)
		{
			if (procAttributes == null)
			{
				throw new ArgumentNullException("procAttributes");
			}

			int resultCode = -1;
			DBAccess dbAccess = null;
			long stackId = 0;
			DBParameter[] parameters = null;

			dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

			try
			{
				dbAccess.StartTransaction();

				parameters = new DBParameter[3];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcId";
				parameters[0].Value = procAttributes.ProcessId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;
				parameters[2] = new DBParameter();
				parameters[2].Name = "StackId";
				parameters[2].Value = null;
				parameters[2].Direction = "o";

				resultCode = dbAccess.CallProcedure("SUSPEND_DPSTACK_OF_PROCESS", parameters);

				if (0 != resultCode)
				{
					throw new OdinException(SR.StoredProcFailed("SUSPEND_DPSTACK_OF_PROCESS", resultCode), resultCode);
				}

				// The stack id comes back through the output parameter. It is committed before the
				// second transaction so the next procedures can use it.
				stackId = Convert.ToInt64(parameters[2].Value);
			}
			finally
			{
				// resultCode starts at -1, so an exception thrown before the procedure returns
				// leads to a rollback.
				if (0 == resultCode)
				{
					dbAccess.CommitTransaction();
				}
				else
				{
					dbAccess.RollbackTransaction();
				}

				dbAccess.Dispose();
			}

			dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

			// This is reset so that a failure in the second block, before any procedure returns,
			// is also rolled back.
			resultCode = -1;

			try
			{
				dbAccess.StartTransaction();

				parameters = new DBParameter[3];
				parameters[0] = new DBParameter();
				parameters[0].Name = "StackId";
				parameters[0].Value = stackId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "Holdtime";
				parameters[1].Value = procAttributes.HoldTime;
				// The hold time is passed with an explicit integer type.
				parameters[1].Type = "integer";
				parameters[2] = new DBParameter();
				parameters[2].Name = "UserId";
				parameters[2].Value = this.fUserId;

				resultCode = dbAccess.CallProcedure("SET_STACK_HOLDTIME", parameters);

				if (0 != resultCode)
				{
					throw new OdinException(SR.StoredProcFailed("SET_STACK_HOLDTIME", resultCode), resultCode);
				}

				// One parameter array is reused for every job, and only the values change on each
				// pass.
				if (procAttributes.Jobs.Count > 0)
				{
					parameters = new DBParameter[5];
					parameters[0] = new DBParameter();
					parameters[0].Name = "JobId";
					parameters[1] = new DBParameter();
					parameters[1].Name = "FormName";
					parameters[2] = new DBParameter();
					parameters[2].Name = "FormOId";
					parameters[3] = new DBParameter();
					parameters[3].Name = "PrinterName";
					parameters[4] = new DBParameter();
					parameters[4].Name = "PrinterOId";

					foreach (JobAttributes jobAttrs in procAttributes.Jobs)
					{
						parameters[0].Value = jobAttrs.JobId;
						parameters[1].Value = jobAttrs.FormName;
						parameters[2].Value = jobAttrs.FormOId;
						parameters[3].Value = jobAttrs.PrinterName;
						parameters[4].Value = jobAttrs.PrinterOId;

						resultCode = dbAccess.CallProcedure("SET_JOB_ATTRIBUTES", parameters);

						if (0 != resultCode)
						{
							// Every SET_JOB_ATTRIBUTES failure is reported as -6, whatever the
							// procedure returned. The nonzero value also makes the finally block
							// roll back.
							resultCode = -6;
							throw new OdinException(SR.StoredProcFailed("SET_JOB_ATTRIBUTES", resultCode), resultCode);
						}
					}
				}

				parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "StackId";
				parameters[0].Value = stackId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;

				resultCode = dbAccess.CallProcedure("RESUME_STACK", parameters);

				if (0 != resultCode)
				{
					throw new OdinException(SR.StoredProcFailed("RESUME_STACK", resultCode), resultCode);
				}
			}
			finally
			{
				if (0 == resultCode)
				{
					dbAccess.CommitTransaction();
				}
				else
				{
					dbAccess.RollbackTransaction();
				}

				dbAccess.Dispose();
			}
		}

		/// <summary>
		/// Deletes the direct print stack of a process.
		/// </summary>
		/// <param name="processId">Id of the Process.</param>
		public void DeleteDirectPrintStackOfProcess(string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"), "processId");
			}

			int resultCode = -1;
			DBAccess dbAccess = null;

			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;

				dbAccess.StartTransaction();
				resultCode = dbAccess.CallProcedure("DELETE_DPSTACK_OF_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (resultCode != 0)
			{
				throw new OdinException(resultCode);
			}
		}

		/// <summary>
		/// Deletes a process by calling the DELETE_PROCESS stored procedure.
		/// </summary>
		/// <param name="dbLayer">the <b>DBAccess</b> instance to use for the stored procedure call, can be null if the DBAccess object should be created in this method</param>
		/// <param name="processId">Id of the Process.</param>
		public void DeleteProcess(DBAccess dbLayer, string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"));
			}

			int resultCode = -1;
			bool createdAccessObject = false;
			DBAccess dbAccess = null;

			try
			{
				if (dbLayer == null)
				{					
					createdAccessObject = true;
					dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
					dbAccess.StartTransaction();
				}
				else
				{
					dbAccess = dbLayer;
				}
				
				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcessId";
				parameters[0].Value = processId;
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;					

				resultCode = dbAccess.CallProcedure("DELETE_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null && createdAccessObject)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (0 != resultCode)
			{
				OdinBusinessFacadeException ex = null;

				switch (resultCode)
				{
					case -1:
						ex = new OdinBusinessFacadeException("RecordNotFound", SR.ProcessRecordNotFound(processId));
						break;
					case -2:
						ex = new OdinBusinessFacadeException("ProcessIsBocked", SR.ProcessAlreadyLocked(processId));
						break;
					// For DELETE_PROCESS, -3 and -4 both map to NotInExpectedState.
					case -3:
						ex = new OdinBusinessFacadeException("NotInExpectedState", "ToDo");
						break;
					case -4:
						ex = new OdinBusinessFacadeException("NotInExpectedState", "ToDo");
						break;
					default:
						ex = new OdinBusinessFacadeException(string.Empty, "unknown error!");
						break;
				}

				ex.StoredProcedureErrorCode = resultCode;
				throw ex;
			}
		}

		/// <summary>
		/// Gets the document of a job in form of a base64string.
		/// </summary>
		/// <param name="jobId">job id of the job whose document will be transfered as base64string</param>
		/// <param name="base64String">out param, the document as base64string</param>
		/// <param name="docType">out param, enumerated document type</param>
		public void GetDocumentAsBase64String(long jobId, out string base64String, out int docType)
		{
			base64String = string.Empty;
			docType = 0;
			IDataReader reader = null;
			string fileName = null;
			DBAccess dbAccess = null;
			bool hasRow = false;

			FileStream fileStream;
			byte[] document;
			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
				dbAccess.CheckConnection();

				IDbCommand dbCommand = dbAccess.DBCommand;
				dbCommand.CommandText = string.Format(CultureInfo.InvariantCulture, "Select ODJ_FILENAME, ODJ_DOCTYPE From ODIN_JOB Where ODJ_ID = {0}", jobId);
				reader = dbCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow);

				hasRow = reader.Read();
				if (hasRow)
				{
					fileName = reader.GetString(0);
					// Convert.ToInt32 accepts whichever numeric type the provider returns for the
					// column.
					docType = Convert.ToInt32(reader.GetValue(1));
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				if (dbAccess != null)
				{
					dbAccess.Dispose();
				}
			}

			// The reader and connection are closed before these checks. -1 means no job row was
			// found and -2 means the row has no file name.
			if (!hasRow)
			{
				throw new OdinException(-1); //TF_JOB_DOESNT_EXIST
			}
			if (string.IsNullOrEmpty(fileName))
			{
				throw new OdinException(-2); //TF_INVALID_PARAM
			}

			fileStream = null;
			document = null;
			try
			{
				fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				document = new byte[fileStream.Length];
				fileStream.Read(document, 0, (int)fileStream.Length);
			}
			catch (FileNotFoundException ex)
			{
				// Both a missing file and a missing directory are reported as code -3.
				throw new OdinException(SR.FileNotFound(fileName), -3, ex);
			}
			catch (DirectoryNotFoundException ex)
			{
				throw new OdinException(SR.DirNotFound(fileName), -3, ex);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}

			// An empty file yields an empty string.
			base64String = Convert.ToBase64String(document, 0, document.Length);
		}

		/// <summary>
		/// Locks a process by calling the LOCK_PROCESS stored procedure.
		/// </summary>
		/// <param name="dbLayer">the <b>DBAccess</b> instance to use for the stored procedure call, can be null if the DBAccess object should be created in this method</param>
		/// <param name="processId">Id of the Process.</param>
		public void LockProcess(DBAccess dbLayer, string processId)
		{
			int resultCode = -1;
			bool createdAccessObject = false;
			DBAccess dbAccess = null;

			try
			{
				if (dbLayer == null)
				{					
					createdAccessObject = true;
					dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
					dbAccess.StartTransaction();
				}
				else
				{
					dbAccess = dbLayer;
				}

				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcessId";
				parameters[0].Value = processId;
				// The process id is passed with an explicit string type.
				parameters[0].Type = "string";
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;

				resultCode = dbAccess.CallProcedure("LOCK_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null && createdAccessObject)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (0 != resultCode)
			{
				OdinBusinessFacadeException ex = null;

				switch (resultCode)
				{
					case -1:
						ex = new OdinBusinessFacadeException("RecordNotFound", SR.ProcessRecordNotFound(processId));
						break;
					case -2:
						ex = new OdinBusinessFacadeException("ProcessAlreadyBlocked", SR.ProcessAlreadyBlocked(processId));
						break;
					default:
						ex = new OdinBusinessFacadeException(string.Empty, SR.ErrorUnknown);
						break;
				}

				ex.StoredProcedureErrorCode = resultCode;
				throw ex;
			}
		}

		/// <summary>
		/// Unlocks a process by calling the UNLOCK_PROCESS stored procedure.
		/// </summary>
		/// <param name="dbLayer">the <b>DBAccess</b> instance to use for the stored procedure call, can be null if the DBAccess object should be created in this method</param>
		/// <param name="processId">Id of the Process.</param>
		public void UnlockProcess(DBAccess dbLayer, string processId)
		{
			if (string.IsNullOrEmpty(processId))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processId"));
			}

			int resultCode = -1;
			bool createdAccessObject = false;
			DBAccess dbAccess = null;

			try
			{
				if (dbLayer == null)
				{
					createdAccessObject = true;
					dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);
					dbAccess.StartTransaction();
				}
				else
				{
					dbAccess = dbLayer;
				}

				DBParameter[] parameters = new DBParameter[2];
				parameters[0] = new DBParameter();
				parameters[0].Name = "ProcessId";
				parameters[0].Value = processId;
				parameters[0].Type = "string";
				parameters[1] = new DBParameter();
				parameters[1].Name = "UserId";
				parameters[1].Value = this.fUserId;

				resultCode = dbAccess.CallProcedure("UNLOCK_PROCESS", parameters);
			}
			finally
			{
				if (dbAccess != null && createdAccessObject)
				{
					if (resultCode == 0)
					{
						dbAccess.CommitTransaction();
					}
					else
					{
						dbAccess.RollbackTransaction();
					}

					dbAccess.Dispose();
				}
			}

			if (0 != resultCode)
			{
				OdinBusinessFacadeException ex = null;

				switch (resultCode)
				{
					case -1:
						ex = new OdinBusinessFacadeException("RecordNotFound", SR.ProcessRecordNotFound(processId));
						break;
					default:
						ex = new OdinBusinessFacadeException(string.Empty, SR.ErrorUnknown);
						break;
				}

				ex.StoredProcedureErrorCode = resultCode;
				throw ex;
			}
		}   

		///<summary>
		///Move the process to error
		/// </summary>
		///<param name="dbLayer">the dbLayer</param>
		///<param name="processId">the Process ID</param>
		public void MoveProcessToError(DBAccess dbLayer, string processId)
		{
			int resultCode = -1;
			DBAccess dbAccess = null;
			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				//Values to update
				List<DbColumnInfo> dbColumnInfo = new List<DbColumnInfo>();
				dbColumnInfo.Add(new DbColumnInfo("ODP_STATUS", 3)); //Error
				dbColumnInfo.Add(new DbColumnInfo("ODP_MESSAGETEXT", BomSystem.MoveToErrorMessage(this.fUserId))); //[MovedToError {UserID}]

				//Criteria for updating the table
				List<DbColumnInfoAndOperator> dbColumnInfoAndOperator = new List<DbColumnInfoAndOperator>();
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_ID", processId, DbColumnInfoAndOperator.EqOp.Equal));
				// The status criterion makes the update conditional: only a process still in
				// status 1 is moved to status 3.
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_STATUS", 1, DbColumnInfoAndOperator.EqOp.Equal)); //Processing

				resultCode = dbAccess.ExecuteUpdateExtra("ODIN_PROCESS", dbColumnInfo, dbColumnInfoAndOperator);
			}
			catch(Exception ex)
			{
				throw new InvalidOperationException(string.Format("It was not possible to move process with id {0} into error state because of {1}", processId, ex.Message));
			}
			finally
			{
				if (dbAccess != null)
				{
					dbAccess.Dispose();
				}
			}

			// ExecuteUpdateExtra returns the number of affected rows. The result is 0 when the id
			// does not exist or when the process is no longer in status 1, so both cases raise
			// this exception.
			if(resultCode != 1)
			{
				throw new InvalidOperationException(string.Format("It was not possible to move process with id {0} into error state", processId));
			}
		}

		///<summary>
		///Abandon the process
		/// </summary>
		///<param name="dbLayer">the dbLayer</param>
		///<param name="processId">the Process ID</param>
		public void AbandonProcess(DBAccess dbLayer, string processId)
		{
			int resultCode = -1;
			DBAccess dbAccess = null;
			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				//Values to update
				List<DbColumnInfo> dbColumnInfo = new List<DbColumnInfo>();
				dbColumnInfo.Add(new DbColumnInfo("ODP_STATUS", 4)); //Abandon

				//Criteria for updating the table
				List<DbColumnInfoAndOperator> dbColumnInfoAndOperator = new List<DbColumnInfoAndOperator>();
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_ID", processId, DbColumnInfoAndOperator.EqOp.Equal));
				// Only a process already in status 3 can be abandoned. Any other status matches no
				// row and ends in the resultCode check below.
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_STATUS", 3, DbColumnInfoAndOperator.EqOp.Equal)); //Error

				dbAccess.StartTransaction();
				resultCode = dbAccess.ExecuteUpdateExtra("ODIN_PROCESS", dbColumnInfo, dbColumnInfoAndOperator);
				// The communications are moved to error only when exactly one process row changed.
				// The update runs in the same transaction, so a failure in either step rolls both
				// back.
				if(1 == resultCode)
				{
					// This runs before the commit, so the status change and the communications
					// update are stored together or not at all.
					dbAccess.SetCommunicationsToErrorForProcessAbandon(processId);
				}
				dbAccess.CommitTransaction();
			}
			catch(Exception ex)
			{
				// Rollback is attempted only when a transaction is open. An exception raised while
				// creating the access object leaves nothing to roll back.
				if(null != dbAccess && dbAccess.InTransaction)
				{
					dbAccess.RollbackTransaction();
				}
				throw new InvalidOperationException(string.Format("It was not possible to abandon process with id {0} because of {1}", processId, ex.Message));
			}
			finally
			{
				if (dbAccess != null)
				{
					dbAccess.Dispose();
				}
			}

			if(resultCode != 1)
			{
				throw new InvalidOperationException(string.Format("It was not possible to abandon process with id {0}", processId));
			}
		}

		///<summary>
		///Resubmit a process
		/// </summary>
		///<param name="dbLayer">the dbLayer</param>
		///<param name="processId">the Process ID</param>
		public void ResubmitProcess(DBAccess dbLayer, string processId)
		{
			int resultCode = -1;
			DBAccess dbAccess = null;
			try
			{
				dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias);

				dbAccess.StartTransaction();

				//Values to update
				List<DbColumnInfo> dbColumnInfo = new List<DbColumnInfo>();
				dbColumnInfo.Add(new DbColumnInfo("ODP_STATUS", 0));
				dbColumnInfo.Add(new DbColumnInfo("ODP_MESSAGETEXT", null));

				//Criteria for updating the table
				List<DbColumnInfoAndOperator> dbColumnInfoAndOperator = new List<DbColumnInfoAndOperator>();
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_ID", processId, DbColumnInfoAndOperator.EqOp.Equal));
				// Resubmission applies only to a process in status 3. It sets the process back to
				// status 0 and clears the message text set when it was moved to error.
				dbColumnInfoAndOperator.Add(new DbColumnInfoAndOperator("ODP_STATUS", 3, DbColumnInfoAndOperator.EqOp.Equal));

				resultCode = dbAccess.ExecuteUpdateExtra("ODIN_PROCESS", dbColumnInfo, dbColumnInfoAndOperator);

				// The commit also runs when no row matched. That case is reported afterwards
				// through resultCode rather than by a rollback.
				dbAccess.CommitTransaction();
			}
			catch(Exception ex)
			{
				if(null != dbAccess && dbAccess.InTransaction)
				{
					dbAccess.RollbackTransaction();
				}
				throw new InvalidOperationException(string.Format("It was not possible to resubmit process with id {0} because of {1}", processId, ex.Message));
			}
			finally
			{
				if (dbAccess != null)
				{
					dbAccess.Dispose();
				}
			}

			if(resultCode != 1)
			{
				throw new InvalidOperationException(string.Format("It was not possible to resubmit process with id {0}", processId));
			}
		}
	}// end class
}
