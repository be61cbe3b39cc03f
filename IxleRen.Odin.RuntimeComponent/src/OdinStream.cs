using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.DataAccess;
using IxleRen.Odin.Omr;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Utils;
using IxleRen.Odin.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.RuntimeObjects;

namespace IxleRen.Odin.RuntimeComponent
{
	/// <summary>
	/// Stream Videosend.
	/// </summary>
	public class OdinStream : IOdinStreamDocumentContext
	{
		/// <summary>
		/// IDisposable.
		/// </summary>		
		private bool fDisposed;

		/// <summary>
		/// Flag if the start element should written into the stream.
		/// </summary>		
		private bool fStackStartElement;

		/// <summary>
		/// Flag if the start element should written into the stream.
		/// </summary>		
		private bool fEnvelopeStartElement;	
		
		/// <summary>
		/// Flag for creating a description file along with the videosend stream file.
		/// </summary>
		private bool fCreateDescriptionFile;

		/// <summary>
		/// The output path. The videosend stream file will be created in a directory under this directory.
		/// </summary>			
		private string fOutputPath;

		/// <summary>
		/// The path and file name of the current videosend stream file.
		/// </summary>		
		private string fStreamFile;

		/// <summary>
		/// The path and file name of the current videosend description file.
		/// </summary>		
		private string fDescriptionFile;			
	
		/// <summary>
		/// The current extend list type e.g. StackCoverPage, EnvelopeCoverPage and Default.
		/// </summary>		
		private OdinStreamExtendListType fCurrentExtendListType;

		/// <summary>
		/// The runtime execution environment context.
		/// </summary>		
		private IOdinRuntimeExecutionVirtualDBContext fContext;

		/// <summary>
		/// The stack for which the stream will be created.
		/// </summary>				
		private OdinStack fStack;
		
		/// <summary>
		/// The virtual database copy of the stack.
		/// </summary>		
		private OdinStack fVirtualDBStack;

		/// <summary>
		/// The object to create the dynamic extends to the videosend stream.
		/// </summary>		
		private OdinStreamExtendList fExtendList;

		/// <summary>
		/// The videosend stream.
		/// </summary>		
		private OdinXmlStream fInternalStream;

		/// <summary>
		/// The videosend description.
		/// </summary>		
		private OdinXmlStreamDescription fStreamDescription;

		/// <summary>
		/// The current document to be written into the stream.
		/// </summary>		
		private OdinXmlStreamDocument fCurrentDocument;

		/// <summary>
		/// The compilation information about the stream e.g. envelope ids, documents, fax numbers and so on.
		/// </summary>		
		private OdinStreamInfo fInfo;
		
		/// <summary>
		/// The object to create the OMR marks respectively.
		/// </summary>		
		private IOdinOmr fOmrCode;
		
		/// <summary>
		/// Collection of printer managers.
		/// </summary>		
		private PrinterManagerCollection fPrinterCollection;

		/// <summary>
		/// The OMR definition reference.
		/// </summary>		
		private RepositoryReference fOmrDefinition;
		
		/// <summary>
		/// The Extend definition reference.
		/// </summary>		
		private RepositoryReference fExtendedText;

		/// <summary>
		/// Flag if the current document will be automatically added to the stream.
		/// </summary>		
		private bool fCurrentDocumentIsAdded;

		/// <summary>
		/// The bookmark manager.
		/// </summary>		
		private OdinBookmarkManager fBookmarkManager;

		/// <summary>
		/// The start element counter.
		/// </summary>		
		private int fStartElementCount;
		
		/// <summary>
		/// Flag if the object is used in legacy context.
		/// </summary>		
		private bool fLegacy;

		#region Constructor/ Destructor/ CleanUp

		/// <summary>
		/// Initializes a new instance of the <see cref="OdinStream"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="legacy">if set to <c>true</c> [legacy].</param>
		public OdinStream(IOdinRuntimeExecutionVirtualDBContext context, bool legacy) : this(context)
		{
			// This overrides the legacy default set by the chained constructor.
			fLegacy = legacy;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OdinStream"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		public OdinStream(IOdinRuntimeExecutionVirtualDBContext context)
		{
			fContext = context;
			fInfo = new OdinStreamInfo();
			// Without the explicit flag the stream runs in legacy mode, which skips overlay file
			// and overlay mode on job documents.
			fLegacy = true;

			fPrinterCollection = new PrinterManagerCollection();
			fPrinterCollection.Initialize(context.ProcessManager);
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="OdinStream"/> class.
		/// </summary>
		~OdinStream()
		{
			Dispose(false);
		}

		/// <summary>
		/// Cleans up the object.
		/// </summary>
		protected virtual void CleanUp()
		{
			// The stream and description files are closed before the objects they were built from
			// are disposed.
			if (fInternalStream != null)
			{
				fInternalStream.Close();
				fInternalStream = null;
			}
			if (fStreamDescription != null)
			{
				fStreamDescription.Close();
				fStreamDescription = null;
			}
			if (fBookmarkManager != null)
			{
				fBookmarkManager.Dispose();
				fBookmarkManager = null;
			}			
			if (fCurrentDocument != null)
			{
				fCurrentDocument.Dispose();
				fCurrentDocument = null;
			}
			if (fVirtualDBStack != null)
			{
				fVirtualDBStack.Dispose();
				fVirtualDBStack = null;
			}									
			if (fPrinterCollection != null)
			{
				fPrinterCollection.Dispose();
				fPrinterCollection = null;
			}
			if (fInfo != null)
			{
				fInfo.Dispose();
				fInfo = null;
			}
			// The stack is passed in by the caller, so it is only released here, never disposed.
			fStack = null;
			fExtendList = null;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Close the videosend stream object.
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Initializes an empty videosend stream.
		/// </summary>
		/// <param name="stack">The videosend stack.</param>
		/// <param name="outputPath">The output path. The videosend stream file will be created in a directory under this directory.</param>
		/// <param name="omrDefinition">Reference to the OMR definition resource.</param>
		/// <param name="extendedText">Reference to the extend definition resource.</param>
		/// <param name="createDescriptionFile">Flag to create a description file besides the videosend stream file.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="stack"/> is <b>null</b>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="outputPath"/> is <b>null</b> or empty.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="stack"/> has no envelope.</exception>
		public void Initialize(OdinStack stack, string outputPath, RepositoryReference omrDefinition, RepositoryReference extendedText, bool createDescriptionFile)
		{	
			if (stack == null)
			{
				throw new ArgumentNullException("stack");
			}
			if (string.IsNullOrEmpty(outputPath) == true)
			{
				throw new ArgumentNullException("outputPath");
			}

			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeStream);
			
			fStack = stack;
			fOutputPath = outputPath;
			fOmrDefinition = omrDefinition;
			fExtendedText = extendedText;
			fCreateDescriptionFile = createDescriptionFile;
			
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoLoadStackEnvelopes(fStack.StackId.ToString()));
			// A stack with no envelopes is rejected before any file or directory is created.
			if (fStack.LoadEnvelopes() == 0)
			{
				throw new InvalidOperationException(SR.StreamStackHasNoEnvelope(fStack.StackId));				
			}

			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoLoadEnvelopeJobs(fStack.CurrentEnvelopeId));
			fStack.LoadEnvelopeJobs();

			// The order matters. The tables are copied only after envelopes and jobs are loaded,
			// the stream file must exist before OMR and extend setup, and the bookmark manager and
			// element counter are reset last for each Initialize.
			InitializeVirtualDatabaseTables();
			InitializeStreaming();
			InitializeOmr();
			InitializeExtendList();

			// initialize the bookmark manager
			if (fBookmarkManager != null)
			{
				fBookmarkManager.Dispose();
			}
			// A fresh bookmark manager per Initialize keeps bookmarks from a previous stack out of
			// this stream.
			fBookmarkManager = new OdinBookmarkManager();
			
			// reset the start element counter
			fStartElementCount = 0;
		}		
		
		/// <summary>
		///Finalize the videosend stream.
		/// </summary>		
		public void FinalizeStream()
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoFinalizeStream);

			// The envelope must be closed before the stack so the XML nesting stays valid. Both
			// calls write nothing if the element is already closed, so calling this after EndStack
			// is harmless.
			WriteEnvelopeEnd();
			WriteStackEnd();			

			// close files
			if (fInternalStream != null)
			{
				fInternalStream.Close();
				fInternalStream = null;
			}
			// The description file only exists when it was requested. CleanUp closes whatever is
			// still open if this method is never reached.
			if (fCreateDescriptionFile == true)
			{
				fStreamDescription.Close();
				fStreamDescription = null;
			}			
		}

		/// <summary>
		/// Start of a stack element in the videosend stream.
		/// </summary>
		public void StartStack(OdinStack stack)
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingStart(stack.StackId));
			
			// set the virtual page description
			fInfo.SetProperty("VirtualPageDescription", "StackCoverPage");

			// set the current extend list type
			fCurrentExtendListType = OdinStreamExtendListType.StackCoverPage;

			// start new stack information
			fInfo.StartStack(stack);

			// write stack start to videosend stream
			WriteStackStart();

			if (fCreateDescriptionFile == true)
			{
				// write stack start to description file
				fStreamDescription.WriteStackDataStart(stack);
			}

			// reset the current document
			fCurrentDocument = null;
		}

		/// <summary>
		/// End of a videosend stack element.
		/// </summary>
		public void EndStack()
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingEnd(fStack.StackId));
			
			// reset the virtual page description
			fInfo.SetProperty("VirtualPageDescription", "Virtual");

			// end of stack
			fInfo.EndStack();

			// write stack end to videosend stream
			WriteStackEnd();

			if (fCreateDescriptionFile == true)
			{
				// write stack end to description file
				fStreamDescription.WriteStackDataEnd();
			}

			// write stream informations
			if (fOmrCode != null)
			{
				// Stream information is written after the stack end element. The OMR settings are
				// passed only when OMR is active.
				fInternalStream.WriteStreamInfos(fInfo, fOmrCode.Settings);
			}
			else
			{
				fInternalStream.WriteStreamInfos(fInfo, null);
			}
		}
		
		/// <summary>
		/// Start of an envelope in the videosend stream.
		/// </summary>
		/// <param name="envelopeRow">The envelope data row.</param>
		public void StartEnvelope(EnvelopeDataRow envelopeRow)
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingStartEnvelope(envelopeRow.Id));
			
			// set the virtual page description
			fInfo.SetProperty("VirtualPageDescription", "EnvelopeCoverPage");

			// set the current extend list type
			fCurrentExtendListType = OdinStreamExtendListType.EnvelopeCoverPage;

			// start new envelope information
			fInfo.StartEnvelope(envelopeRow);

			if (fOmrCode != null)
			{
				uint omrCode = fOmrCode.StartEnvelope(envelopeRow);
				fInfo.SetProperty("OMRCode", omrCode);
			}

			// write envelope start to videosend stream
			WriteEnvelopeStart();

			if (fCreateDescriptionFile == true)
			{
				// write envelope start to description file
				fStreamDescription.WriteEnvelopeDataStart(envelopeRow);
			}

			// reset the current document
			fCurrentDocument = null;
		}
		
		/// <summary>
		/// End of a envelope element.
		/// </summary>
		public void EndEnvelope()
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingEndEnvelope(((IOdinReadOnlyDataRow)this.fInfo.CurrentEnvelope).GetValue("ODE_ID")));
			
			// write envelope end to videosend stream
			WriteEnvelopeEnd();

			if (fCreateDescriptionFile == true)
			{
				// write envelope end to description file
				fStreamDescription.WriteEnvelopeDataEnd();
			}			
		}			
		
		/// <summary>
		/// Start of a job in the videosend stream.
		/// </summary>
		/// <param name="jobRow">The job data row.</param>
		public void StartJob(JobDataRow jobRow)
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingStartJob(jobRow.Id));

			// check if the rendition file exists
			if (File.Exists(jobRow.RenditionFile) == false)
			{
				throw new InvalidOperationException(SR.StreamErrorRenditionNotFound(jobRow.RenditionFile, jobRow.Id));
			}
			
			// Job file names equal to "VIRTUAL", ignoring case, mark the pages as virtual. All
			// other jobs get an empty page description.
			string	pageDescription = (string.Compare(jobRow.FileName, "VIRTUAL", true) == 0) ? "Virtual" : string.Empty;			
			fInfo.SetProperty("VirtualPageDescription", pageDescription);															 
															 
			// set the current extend list type
			fCurrentExtendListType = OdinStreamExtendListType.Default;
			
			// start new job information
			fInfo.StartJob(jobRow);

			if (fCreateDescriptionFile == true)
			{
				// write job start to description file
				fStreamDescription.WriteJobData(jobRow);
			}			

			// initialize document from current job
			fCurrentDocumentIsAdded = false;
			this.CurrentDocument = CreateStreamDocument(jobRow);		
		}
		
		/// <summary>
		/// End of a job element.
		/// Is just for information and bookkeeping purposes. 
		/// </summary>
		public void EndJob()
		{
			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingEndJob(((IOdinReadOnlyDataRow)this.fInfo.CurrentJob).GetValue("ODJ_ID")));
			
			// The document created by StartJob is disposed here, so it must not be used after the
			// job ends.
			if (fCurrentDocument != null)
			{
				fCurrentDocument.Dispose();
				fCurrentDocument = null;
			}
		}

		/// <summary>
		/// Inserting the document into the videosend stream.
		/// </summary>
		public void AddCurrentDocument()
		{
			try
			{
				// This is skipped when no job document exists or when it was already appended
				// through AppendDocument(IOdinStreamDocument, ...).
				if (fCurrentDocument != null && fCurrentDocumentIsAdded == false)
				{
					AppendDocument(fCurrentDocument, true, false);					
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamAddDocument(ex.Message), ex);
			}
		}

		/// <summary>
		/// Inserts a virtual page into the videosend stream.
		/// </summary>
		/// <param name="document">The document containing the last or next pages.</param>
		/// <param name="insertOmr">Flag to insert an OMR mark respectively.</param>
		/// <param name="insertDvFrei">Flag to insert a DvFrei statement respectively.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="document"/> is <b>null</b>.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="document"/> has no first input tray.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="document"/> has no next input tray.</exception>
		protected virtual void AppendAdditionalDocument(OdinXmlStreamDocument document, bool insertOmr, bool insertDvFrei)
		{
			try			
			{
				if (document == null)
				{
					throw new ArgumentNullException("document");
				}
				if (string.IsNullOrEmpty(document.FirstInputBin) == true)
				{
					throw new InvalidOperationException(SR.StreamErrorInputBins(SR.FirstInputBin));
				}
				if (string.IsNullOrEmpty(document.NextInputBin) == true)
				{
					throw new InvalidOperationException(SR.StreamErrorInputBins(SR.NextInputBin));
				}

				// Documents without an id are written as "Virtual".
				if (string.IsNullOrEmpty(document.Id) == true)
				{
					document.Id = "Virtual";
				}

				// The tag records how many stack and envelope start elements were written before
				// this document. This ties the document to its position in the stream.
				document.Tag = fStartElementCount;
			
				// refresh the description
				fInfo.StackJob++;
				fInfo.AddTray(document.FirstInputBin);
				fInfo.AddTray(document.NextInputBin);
				foreach(string inputBin in document.GetPageInputBins())
				{
					fInfo.AddTray(inputBin);
				}
				fInfo.AddDocument(document.FileName, document.PageCount);
				foreach(string imageFile in document.GetImageFileNames())
				{
					fInfo.AddImage(imageFile);
				}

				// refresh the informations
				WriteAdditionalInformations(document, fCurrentExtendListType, insertOmr, true);

				// write to videosend stream
				fInternalStream.AddDocumentToStream(document);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamAddAdditionalDocument(ex.Message), ex);
			}
		}		

		/// <summary>
		/// Appends a rendition to the videosend stream.
		/// </summary>
		/// <param name="document">The document to be added.</param>
		/// <param name="insertOmr">Flag to insert an OMR mark respectively.</param>
		/// <param name="insertDvFrei">Flag to insert a DvFrei statement respectively.</param>
		/// <exception cref="System.InvalidOperationException"><paramref name="document"/> has no first input tray.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="document"/> has no next input tray.</exception>
		public void AppendDocument(OdinXmlStreamDocument document, bool insertOmr, bool insertDvFrei)
		{
			if (fInternalStream == null)
			{
				throw new InvalidOperationException(SR.StreamNotInitialized);
			}
			if (string.IsNullOrEmpty(document.FirstInputBin) == true)
			{
				throw new InvalidOperationException(SR.StreamErrorInputBins(SR.FirstInputBin));
			}
			if (string.IsNullOrEmpty(document.NextInputBin) == true)
			{
				throw new InvalidOperationException(SR.StreamErrorInputBins(SR.NextInputBin));
			}

			// Page-specific trays are recorded. The first and next trays were already recorded
			// when the job document was created.
			foreach(string inputBin in document.GetPageInputBins())
			{
				fInfo.AddTray(inputBin);
			}
			
			// The tag records the number of start elements written so far, as for additional
			// documents.
			document.Tag = fStartElementCount;
			
			// refresh the informations
			WriteAdditionalInformations(document, OdinStreamExtendListType.Default, insertOmr, false);
			
			// write to videosend stream
			fInternalStream.AddDocumentToStream(document);
		}

		/// <summary>
		/// Builds a videosend stream document from the data in the job data row.
		/// </summary>
		/// <param name="job">The job row containig the data.</param>
		/// <returns>The new <see cref="OdinXmlStreamDocument"/> object.</returns>
		private OdinXmlStreamDocument CreateStreamDocument(JobDataRow job)
		{
			try
			{
				fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamingCreateDocument(job.Id));

				PrinterManager printerManager = null;

				// get the printer manager from the cache
				if (string.IsNullOrEmpty(job.PrinterName) == true)
				{
					throw new InvalidOperationException(SR.StreamJobHasNoPrinterName(job.Id));
				}
				printerManager = fPrinterCollection.GetPrinterManager(job.PrinterName, IxleRenObjectType.Printer);
				
				// verify the virtual bin list of the printer
				try
				{
					// A stream holds the virtual bin list of a single printer. The first printer's
					// list is recorded. A job on a different printer after that throws, and the
					// error is rewrapped with the printer name below.
					if (fInfo.ContainsPrinter(printerManager.ObjectName) == false)
					{
						if (fInfo.VirtualBinListCount > 0)
						{
							throw new InvalidOperationException(SR.ErrorStreamingDifferentPrinter);
						}

						// add the virtual bin list to the stream information
						fInfo.AddVirtualBinList(printerManager.ObjectName, printerManager.GetVirtualBinList());
					}
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException(SR.ErrorStreamingGetVirtualBinList(printerManager.ObjectName, ex.Message), ex);
				}

				// get the input bins from the printer
				OdinInputBin	inputBin = printerManager.GetInputBinFromForm(job.FormName);
				
				// add device and form to stream info
				fInfo.AddPrinter(printerManager.ObjectName);
				fInfo.AddForm(job.FormName);
				fInfo.AddTray(inputBin.ObjectName);
				fInfo.AddTray(inputBin.NextInputBin);				
				
				// create a new videosend document
				OdinXmlStreamDocument streamDoc = (OdinXmlStreamDocument)fInternalStream.CreateDocument();
				streamDoc.Initialize(job.Id.ToString(), job.DuplexSetting, inputBin.ObjectName, inputBin.NextInputBin, job.NumberOfCopies);
				streamDoc.FileName = job.RenditionFile;

				// add the document properties for legacy (pdf rendition with job.PageCount == 0)
				streamDoc.DocumentFileName = job.FileName;
				// Overlay settings are copied only outside legacy mode.
				if (fLegacy == false)
				{
					streamDoc.OverlayFileName = job.OverlayFileName;
					streamDoc.OverlayMode = job.OverlayMode;
				}

				// get all page informations from the xps job and add them to the videosend job
				XpsUtils	xpsUtils = new XpsUtils();
				OdinPageInfo[]	pageInfos = xpsUtils.ReadPageInfos(job.RenditionFile, true);
				if (xpsUtils.ThreadException != null)
				{
					throw new InvalidOperationException(SR.ErrorLoadXpsFile(job.RenditionFile, xpsUtils.ThreadException.Message), xpsUtils.ThreadException);
				}
				// The page count read from the XPS rendition must equal the job row's page count.
				// The loop below sizes the document from job.PageCount.
				if (pageInfos.Length != job.PageCount)
				{
					throw new InvalidOperationException(SR.ErrorPageCountDifferent(job.Id.ToString(), job.RenditionFile));
				}

				// add the page informations
				for (int i = 0; i < job.PageCount; i++)
				{
					streamDoc.AppendEmptyPage(pageInfos[i].Width, pageInfos[i].Height);					
				}
				streamDoc.CreateBookmark += new OdinRenderBookmarkEventHandler(InternalCreateBookmark);

				// return the created document
				return streamDoc;
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamingCreateDocument(ex.Message), ex);
			}
		}
		
		/// <summary>
		/// Internal handler for adding bookmarks to the bookmark manager.
		/// </summary>
		/// <param name="sender">The object sending the bookmark.</param>
		/// <param name="e">The event arguments containing the bookmark informations.</param>
		protected virtual void InternalCreateBookmark(object sender, OdinRenderBookmarkEventArgs e)
		{
			e.Bookmark = fBookmarkManager.AddBookmark(e.Id, e.ParentId, e.Title, 1);
		}
		#endregion

		#region Internal Initialize

		/// <summary>
		/// Initializes the output files and directorys for the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Creating the output directory failed.</exception>
		/// <exception cref="System.InvalidOperationException">Creating the stream file failed.</exception>
		/// <exception cref="System.InvalidOperationException">Creating the description file failed.</exception>
		private void InitializeStreaming()
		{
			string	outputDir = string.Empty;
			string	streamFileName = string.Empty;

			fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeStreming);

			// compose the current videosend stream file name
			try
			{
				// Example: stack 42 with output path C:\out gives C:\out\42\42.str, and the
				// description file becomes C:\out\42\42.dsc.
				streamFileName = string.Format("{0}{1}", fStack.StackId, ".str");
				outputDir = Path.Combine(fOutputPath, fStack.StackId.ToString());

				// ensure the existence of the output directory
				if (! Directory.Exists(outputDir))
				{
					fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateDirectory(outputDir));
					Directory.CreateDirectory(outputDir);
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorCreateDirectory(outputDir, ex.Message), ex);
			}

			// create the videosend stream file
			try
			{
				fStreamFile = Path.Combine(outputDir, streamFileName);
				fInternalStream = new OdinXmlStream();
				fInternalStream.Open(fStreamFile, OdinStreamMode.Create);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamCreateOutputfile(fStreamFile, ex.Message), ex);
			}

			// create the description file
			try
			{
				// The description file name is derived even when no description file is written.
				fDescriptionFile = Path.ChangeExtension(fStreamFile, ".dsc");
				if (fCreateDescriptionFile == true)
				{
					fStreamDescription = new OdinXmlStreamDescription();
					fStreamDescription.Open(fDescriptionFile, OdinStreamMode.Create);
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamCreateDescriptionFile(fDescriptionFile, ex.Message), ex);
			}

			// initialize video send informations
			Info.StreamFileName = fStreamFile;
		}

		/// <summary>
		/// Creates a virtual database from the existing database data tables.
		/// The existing database records can be manipulated without consistencie problems to the original database.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Creating the virtual database failed.</exception>
		private void InitializeVirtualDatabaseTables()
		{
			try
			{
				fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeVirtualDatabase);

				// copy all data tables
				VirtualDatabaseTable	stackTable = fStack.StackDataTable.Copy();
				VirtualDatabaseTable	envelopeTable = fStack.EnvelopeDataTable.Copy();
				VirtualDatabaseTable	jobTable = fStack.JobDataTable.Copy();
								
				// create virtual stack
				fVirtualDBStack = new OdinStack(fStack.DbAlias, fStack.StackId, fStack.User);
				fVirtualDBStack.SetDataTables(stackTable, envelopeTable, jobTable, fStack.EnvelopeIdOfJobs);
				fVirtualDBStack.ObjectDataRow = fStack.ObjectDataRow;
				fVirtualDBStack.ObjectDataTable = fStack.ObjectDataTable;

				// set the data tables in the singleton object set for the virtual database
				fContext.DatabaseManager.SetDataTable("STACK", fVirtualDBStack.StackDataTable);
				fContext.DatabaseManager.SetDataTable("ENVELOPE", fVirtualDBStack.EnvelopeDataTable);
				fContext.DatabaseManager.SetDataTable("JOB", fVirtualDBStack.JobDataTable);				
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamCreateVirtualDatabase(ex.Message), ex);
			}		
		}

		/// <summary>
		/// Initializes the OMR object.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">OMR settings could not be initialized from the OMR definition resource.</exception>
		private void InitializeOmr()
		{
			try
			{
				// Without an OMR type, OMR is disabled and every OMR branch is skipped.
				if (string.IsNullOrEmpty(fStack.OmrType) == true)
				{
					fOmrCode = null;
					Info.SetProperty("OMRType", string.Empty);
				}
				else
				{
					fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamInitializeOmr(fStack.OmrType));
		
					// create the OMR instance
					fOmrCode = OdinOmrFactory.GetOmr(
						fStack.OmrType, 
						fContext.ProcessManager.Runtime.RepositoryService, 
						fContext.ProcessManager.Process.SystemOId);

					// initialize the OMR instance
					fOmrCode.Initialize(fStack);

					// add the type to the streaming info object
					Info.SetProperty("OMRType", fStack.OmrType);
		
					// if the OMR definition resource exists -> initialize the OMR settings from it
					if (fOmrDefinition == null)
					{
						// the OMR definition resource will not be used
						fContext.Trace.TraceEvent(TraceEventType.Warning, 10, SR.TraceWarningOmrLookuptableMissing(fStack.OmrType));
					}
					else
					{
						// look up the OMR type in the definition resource
						string	dev = fContext.ProcessManager.Runtime.RepositoryService.GetLookupValue(fOmrDefinition, fStack.OmrType);
						// The type is missing from the lookup, so the default settings are kept
						// and only their name is set.
						if (string.IsNullOrEmpty(dev) == true)
						{
							// the type is not defined in the definition resource. The default settings will be used
							fContext.Trace.TraceEvent(TraceEventType.Warning, 10, SR.TraceWarningOmrNoSettingsInLookuptable(fStack.OmrType, fOmrDefinition.ItemLabel));
							fOmrCode.Settings.Name = fStack.OmrType;
						}
						else
						{
							// initialize the OMR settings. Log a warning if there will be missing settings
							string	missing = fOmrCode.Settings.Initialize(fStack.OmrType, dev);
							if (string.IsNullOrEmpty(missing) == false)
							{
								fContext.Trace.TraceEvent(TraceEventType.Warning, 10, SR.TraceWarningOmrSettingsIncomplete(fStack.OmrType, missing));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error text names the OMR type only when one is set.
				if (string.IsNullOrEmpty(fStack.OmrType) == true)
				{
					throw new InvalidOperationException(SR.ErrorStreamInitializeOmr(ex.Message), ex);
				}

				throw new InvalidOperationException(SR.ErrorStreamInitializeOmrEx(fStack.OmrType, ex.Message), ex);
			}
		}

		/// <summary>
		/// Initializes the Extend list.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Extend list could not be initialized from the Extend definition resource.</exception>
		private void InitializeExtendList()
		{		
			try
			{
				fContext.Trace.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeExtendedText);
			
				// create the extend list
				fExtendList = new OdinStreamExtendList();

				// if the extend definition resource exists -> initialize the extend list from it
				if (fExtendedText == null)
				{
					return;
				}

				// read the extend texts from the definition resource
				Dictionary<string, string>	items = fContext.ProcessManager.Runtime.RepositoryService.GetLookupDictionary(fExtendedText);
				
				// initialize the extend list
				fExtendList.Initialize(items);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorStreamInitializeExtendedText(fExtendedText.ItemLabel, ex.Message), ex);
			}
		}
		#endregion

		#region Internal Write

		/// <summary>
		/// Write a start element into the videosend stream.
		/// </summary>
		protected virtual void WriteStartElement(string elementName, long counter, long id, int jobCount)
		{
			XmlWriter	xmlWriter = fInternalStream.Writer;
			xmlWriter.WriteStartElement(elementName);
			xmlWriter.WriteAttributeString("nr", XmlConvert.ToString(counter));
			xmlWriter.WriteAttributeString("id", XmlConvert.ToString(id));
			// A negative job count omits the "jobs" attribute. Stack elements pass -1 for this
			// reason.
			if (jobCount >= 0)
			{
				xmlWriter.WriteAttributeString("jobs", XmlConvert.ToString(jobCount));
			}
			// Each start element advances the counter used as the document tag.
			fStartElementCount++;
		}

		/// <summary>
		/// Write an end element into the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The videosend stream has not been initialized: The request to write an record to the stream has failed.</exception>
		protected virtual void WriteEndElement()
		{
			if (fInternalStream == null)
			{
				throw new InvalidOperationException(SR.StreamNotInitialized);
			}
			fInternalStream.Writer.WriteEndElement();
		}

		/// <summary>
		/// Write the stack start element into the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The videosend stream has not been initialized: The request to write a stack start element to the stream has failed.</exception>		
		protected virtual void WriteStackStart()
		{
			if (fInternalStream == null)
			{
				throw new InvalidOperationException(SR.StreamNotInitialized);
			}
			
			// A stack that is still open is closed before a new one starts, so starts never nest.
			if (fStackStartElement == true)
			{	// there is no end for the last stack so end it first
				WriteStackEnd();
			}
			
			// A stack element always has the number 1 because a stream holds exactly one stack.
			WriteStartElement("stack", 1, fInfo.StackId, -1);

			fStackStartElement = true;
		}

		/// <summary>
		/// Write the stack end element into the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The videosend stream has not been initialized: The request to write a stack end element to the stream has failed.</exception>
		protected virtual void WriteStackEnd()
		{
			if (fStackStartElement == true)
			{	// there is an start stack that has no end so add an end
				WriteEndElement();

				fStackStartElement = false;
			}
		}

		/// <summary>
		/// Write the envelope start element into the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The videosend stream has not been initialized: The request to write a envelope start element to the stream has failed.</exception>
		protected virtual void WriteEnvelopeStart()
		{
			if (fInternalStream == null)
			{
				throw new InvalidOperationException(SR.StreamNotInitialized);
			}
			
			// An envelope that is still open is closed before the next one starts.
			if (fEnvelopeStartElement == true)
			{	// there is no end for the last envelope so end it first
				WriteEnvelopeEnd();
			}

			// Envelope elements carry the envelope's position in the stack and its total job
			// count.
			WriteStartElement("envelope", fInfo.StackEnvelope, fInfo.EnvelopeId, fInfo.TotalEnvelopeJobs);

			fEnvelopeStartElement = true;
		}
		
		/// <summary>
		/// Write the envelope end element into the videosend stream.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The videosend stream has not been initialized: The request to write a envelope end element to the stream has failed.</exception>
		protected virtual void WriteEnvelopeEnd()
		{
			if (fEnvelopeStartElement == true)
			{	// there is an start envelope that has no end so add an end
				WriteEndElement();

				fEnvelopeStartElement = false;
			}
		}		
		#endregion

		#region Extend- and OMR-Handling

		/// <summary>
		/// Writes the additional informations for each page into the videosend stream.
		/// </summary>
		/// <param name="document">The current document.</param>
		/// <param name="extendListType">The current extend list type.</param>
		/// <param name="insertOMR">Insert OMR marks.</param>
		/// <param name="isAdditionalDocument">Indicates if the document is additional.</param>
		/// <exception cref="System.InvalidOperationException">Writing additional informations failed.</exception>
		private void WriteAdditionalInformations(OdinXmlStreamDocument document, OdinStreamExtendListType extendListType, bool insertOMR, bool isAdditionalDocument)
		{
			try
			{
			
			// set the document counter for this document
			document.DocumentCounter = fInfo.StackJob;

			// get omr value
			uint omr = 0;
			if (fOmrCode != null && extendListType == OdinStreamExtendListType.Default)
			{
				// Job documents combine the envelope start code, stored by StartEnvelope, with the
				// job start bits from the OMR object. The combined value is stored back so the
				// page loop starts from it.
				omr = System.Convert.ToUInt32(fInfo.GetProperty("OMRCode"));
				omr = omr | fOmrCode.StartJob(fInfo.CurrentJob, true);
				fInfo.SetProperty("OMRCode", omr);
			}

			// get the flags
			bool envelopeEnd = (bool)fInfo.GetProperty("EnvelopeEnd");
			bool duplex = (document.Duplex != OdinDuplexSetting.Simplex);
			int	lastPage = document.PageCount - 1;
			// In duplex with an even page count the last page is a back side, which never receives
			// extends or OMR marks. So the last front side is used instead. Example: duplex with 4
			// pages gives lastPage 2; duplex with 5 pages gives lastPage 4; simplex with 4 pages
			// gives lastPage 3.
			if (duplex == true && (document.PageCount & 1) == 0)
			{
				lastPage--;
			}
			bool omrReset = (bool)fInfo.GetProperty("OMRReset");
			
			// loop all pages
			for (int pageNum = 0; pageNum < document.PageCount; pageNum++)
			{
				// get the current page
				OdinXmlStreamPage	page = (OdinXmlStreamPage)document.Pages[pageNum];

				// calculate the flags
				bool even = ((pageNum & 1) == 0);
				bool last = (pageNum == lastPage);
				bool count = (! duplex) || even;

				// increment the page counter
				if (! isAdditionalDocument)
				{
					fInfo.IncPage(count);
				}

				// set the page counter
				this.Info.IncStreamPage();
				page.PageCounter = this.Info.TotalStreamPages;
				
				// get the rendition pages and insert extends
				if ((! duplex) || (duplex && even))
				{
					OdinStreamExtendListType streamExtendListType = extendListType;
					if (page.Orientation == PrintOrientation.Landscape)
					{
						// This relies on each landscape extend list type sitting three enum values
						// after its portrait type. Reordering OdinStreamExtendListType changes
						// which list is written for landscape pages.
						streamExtendListType = streamExtendListType + 3;
					}
					fExtendList.WriteOutput(streamExtendListType, page, fInfo);
					
					// insert OMR codes
					if ( insertOMR && fOmrCode != null && (extendListType != OdinStreamExtendListType.StackCoverPage))
					{
						// With OMR reset the page gets the reset value and the per-page increment
						// below is skipped. The code then stays at the reset value for the whole
						// document.
						if (omrReset == true)
						{
							fInfo.SetProperty("OMRCode", fOmrCode.ResetValue);
						}
						else if (last == true && extendListType == OdinStreamExtendListType.Default) 
						{
							if (envelopeEnd == true)
							{
								// The last page of an envelope replaces the running code with the
								// envelope end code instead of OR-ing into it. Otherwise the last
								// page of a job adds its last-page bits and the parity is
								// recomputed over the result.
								omr = fOmrCode.EndEnvelope(fInfo.CurrentEnvelope);
							}
							else
							{
								omr = omr | fOmrCode.LastPage(fInfo.CurrentJob);
								omr = fOmrCode.UpdateParity(omr);
							}
							fInfo.SetProperty("OMRCode", omr);
						}

						// set the OMR value of the page (probably the envelope end)
						page.OmrValue = System.Convert.ToUInt32(fInfo.GetProperty("OMRCode"));

						if (omrReset == false)
						{
							// The increment happens after the current page is stamped, so the next
							// front side carries the incremented code. The result is assigned, not
							// OR-ed, and replaces the running value.
							omr = fOmrCode.IncPage(fInfo.CurrentJob);
							fInfo.SetProperty("OMRCode", omr);
						}
					}
				}
			}
			
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(SR.ErrorWriteAdditionalInformation(ex.Message), ex);
			}
		}
		#endregion

		#region Accessor

		/// <summary>
		/// Returns the current output path.
		/// </summary>			
		public string OutputPath
		{
			get { return fOutputPath; }
		}

		/// <summary>
		/// Returns the current stream file name.
		/// </summary>			
		public string StreamFileName
		{
			get { return fStreamFile; }
		}

		/// <summary>
		/// Returns the current stack.
		/// </summary>
		public OdinStack Stack
		{
			get { return fStack; }
		}

		/// <summary>
		/// Gets or sets the current document.
		/// </summary>
		public OdinXmlStreamDocument CurrentDocument
		{
			get { return fCurrentDocument; }
			set { fCurrentDocument = value; }
		}	

		/// <summary>
		/// Returns the stream informations.
		/// </summary>
		public OdinStreamInfo Info
		{
			get { return fInfo; }
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose the stream.
		/// </summary>
		/// <param name="disposing">Indicates whether object is disposing.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Dispose may be called more than once. From the finalizer, managed members are not
			// cleaned up.
			if (! fDisposed) 
			{
				if (disposing) 
				{   
					CleanUp();
				}
			}
			fDisposed = true;
		}
		#endregion

		#region IOdinStreamDocumentContext Members

		/// <summary>
		/// Gets the stream.
		/// </summary>
		/// <value>The stream.</value>
		public IOdinStream Stream
		{
			get { return this; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has stream.
		/// </summary>
		/// <value><c>true</c> if this instance has stream; otherwise, <c>false</c>.</value>
		public bool HasStream
		{
			// This context always reports a stream, because the stream is the object itself.
			get { return true; }
		}

		/// <summary>
		/// Gets the current document.
		/// </summary>
		/// <value>The current document.</value>
		public IOdinStreamDocument StreamDoc
		{
			get
			{ 
				if (fCurrentDocument == null)
				{
					// There is no document between a stack or envelope start and the next
					// StartJob, or after EndJob.
					throw new InvalidOperationException(SR.StreamNoDocumentAvailable);
				}
				return fCurrentDocument;
			}
		}

		/// <summary>
		/// Loads all envelopes of the current stack.
		/// </summary>
		/// <returns>System.Int32.</returns>
		public int LoadEnvelopes()
		{
			if (fStack != null)
			{
				// The envelope table is copied again from the stack and registered again, so
				// scripts see a fresh copy. This requires Initialize to have created the virtual
				// stack.
				fVirtualDBStack.EnvelopeDataTable = fStack.EnvelopeDataTable.Copy();
				fContext.DatabaseManager.SetDataTable("ENVELOPE", fVirtualDBStack.EnvelopeDataTable);
				
				return fVirtualDBStack.EnvelopeDataTable.Rows.Count;
			}
			
			return 0;
		}

		/// <summary>
		/// Loads all jobs of the current envelope.
		/// </summary>
		/// <returns>System.Int32.</returns>
		public int LoadJobs()
		{
			int	retValue = 0;

			if (fVirtualDBStack != null)
			{
				// If the current envelope is the one whose jobs the original stack already holds,
				// its job table is copied. Otherwise the jobs are loaded through the virtual
				// stack. In both cases the job table is registered again.
				if (fVirtualDBStack.GetEnvelopeRow(fVirtualDBStack.EnvelopeDataTable.RowIndex).Id == fStack.EnvelopeIdOfJobs)
				{
					fVirtualDBStack.JobDataTable = fStack.JobDataTable.Copy();
					retValue = fVirtualDBStack.JobCount;
				}
				else
				{
					retValue = fVirtualDBStack.LoadEnvelopeJobs();
				}
				fContext.DatabaseManager.SetDataTable("JOB", fVirtualDBStack.JobDataTable);
			}
			return retValue;
		}

		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>System.Object.</returns>
		public object GetProperty(string propertyName)
		{
			return fInfo.GetProperty(propertyName);
		}

		/// <summary>
		/// Sets the property.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyValue">The property value.</param>
		public void SetProperty(string propertyName, object propertyValue)
		{
			// "OMRCode" is compared case-insensitively. Attempts to set it from outside are
			// ignored silently, so only the stream's own OMR logic changes it.
			if (string.Compare(propertyName, "OMRCode", true) != 0)	// "OMRCode" is private and may only set by the stream
			{
				fInfo.SetProperty(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// Returns a new document from an xps document.
		/// </summary>
		/// <param name="fileName">The xps source document file.</param>
		/// <param name="duplex">The duplex mode for printing.</param>
		/// <param name="firstBin">The first input bin.</param>
		/// <param name="nextBin">The next input bin.</param>
		/// <exception cref="System.ArgumentException"><paramref name="fileName"/> is not set.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="firstBin"/> is not set.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="nextBin"/> is not set.</exception>
		/// <exception cref="System.IO.FileNotFoundException"><paramref name="fileName"/> does not exist.</exception>
		/// <exception cref="System.InvalidOperationException">Loading xps document failed.</exception>
		/// <returns>The new document.</returns>
		public IOdinStreamDocument LoadDocument(string fileName, OdinDuplexSetting duplex, string firstBin, string nextBin)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentException(SR.ParamIsNullOrEmpty("fileName"));
			}
			// Environment variables are resolved before the existence check, so the check applies
			// to the resolved path.
			fileName = EnvironmentUtils.ResolveVariables(fileName);
			if (! File.Exists(fileName))
			{
				throw new FileNotFoundException(SR.ErrorFileNotExist(fileName), fileName);
			}

			if (string.IsNullOrEmpty(firstBin))
			{
				throw new ArgumentException(SR.ErrorFirstBinMissing, "firstBin");
			}
			if (string.IsNullOrEmpty(nextBin))
			{
				throw new ArgumentException(SR.ErrorNextBinMissing, "nextBin");
			}

			// get all page informations from the xps job and add them to the videosend job
			XpsUtils	xpsUtils = new XpsUtils();
			OdinPageInfo[]	pageInfos = xpsUtils.ReadPageInfos(fileName, true);

			if (xpsUtils.ThreadException != null)
			{
				throw new InvalidOperationException(SR.ErrorLoadXpsFile(fileName, xpsUtils.ThreadException.Message), xpsUtils.ThreadException);
			}

			// create a new videosend document
			OdinXmlStreamDocument streamDoc = (OdinXmlStreamDocument)fInternalStream.CreateDocument();
			// The current virtual page description becomes the document id, and the copy count is
			// 0. The resolved path is used both as the rendition file and as the document file
			// name.
			streamDoc.Initialize((string)fInfo.GetProperty("VirtualPageDescription"), duplex, firstBin, nextBin, 0);
			streamDoc.FileName = fileName;
			streamDoc.DocumentFileName = fileName;

			// add the page informations
			foreach (OdinPageInfo pageInfo in pageInfos)
			{
				streamDoc.AppendEmptyPage(pageInfo.Width, pageInfo.Height);					
			}
			streamDoc.CreateBookmark += new OdinRenderBookmarkEventHandler(InternalCreateBookmark);

			// return the new document
			return streamDoc;
		}

		/// <summary>
		/// Adds a document to the stream.
		/// </summary>
		/// <param name="document">The document to add.</param>
		/// <param name="insertOMR">if set to <c>true</c> [insert OMR].</param>
		/// <param name="insertDVFrei">if set to <c>true</c> [insert DVFrei].</param>
		public void AppendDocument(IOdinStreamDocument document, bool insertOMR, bool insertDVFrei)
		{
			OdinXmlStreamDocument	streamDocument = document as OdinXmlStreamDocument;
			if (streamDocument != null)
			{
				// Only the document created from the current job is appended as the job document.
				// The flag prevents AddCurrentDocument from appending it a second time. Any other
				// document is treated as additional.
				if (document.Equals(fCurrentDocument))
				{	// initial document created from a job
					// The current job document goes through the normal append path, so its pages
					// advance the job page counter.
					AppendDocument(streamDocument, insertOMR, insertDVFrei);
					fCurrentDocumentIsAdded = true;
				}
				else
				{	// external document
					AppendAdditionalDocument(streamDocument, insertOMR, insertDVFrei);					
				}
			}
		}

		/// <summary>
		/// Gets the current stack.
		/// </summary>
		/// <value>The current stack.</value>
		IOdinReadOnlyDataRow IOdinStackContext.CurrentStack
		{
			get { return fInfo.CurrentStack; }
		}

		/// <summary>
		/// Gets the current envelope.
		/// </summary>
		/// <value>The current envelope.</value>
		IOdinReadOnlyDataRow IOdinStackContext.CurrentEnvelope
		{
			get { return fInfo.CurrentEnvelope; }
		}

		/// <summary>
		/// Gets the current job.
		/// </summary>
		/// <value>The current job.</value>
		IOdinReadOnlyDataRow IOdinStackContext.CurrentJob
		{
			get { return fInfo.CurrentJob; }
		}

		/// <summary>
		/// Determines whether [has data] [the specified data type].
		/// </summary>
		/// <param name="dataType">Type of the data.</param>
		/// <returns><c>true</c> if [has data] [the specified data type]; otherwise, <c>false</c>.</returns>
		bool IOdinStackContext.HasData(OdinDataRowType dataType)
		{
			switch (dataType)
			{
				case OdinDataRowType.Stack:
					return (fInfo.CurrentStack != null);
				case OdinDataRowType.Envelope:
					return (fInfo.CurrentEnvelope != null);
				case OdinDataRowType.Job:
					return (fInfo.CurrentJob != null);
			}

			return false;
		}
    #endregion //IOdinStackContext
	}
}
