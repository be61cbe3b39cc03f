/*
 * Prints the documents of the stream file stored in the current stack's PrintStream, through a
 * printer manager whose printer type must be OdinStream. Load creates the printer manager
 * collection. InternalStart opens an XML stream reader on the file, resolves and initializes the
 * printer manager, and then runs the before-stack script. When the reader reports a stack,
 * envelope or job start, StreamReader_StartEvents stores that row in the shared
 * OdinStreamPrintContext, which PrintDocument uses to build each print job. InternalEnd closes the
 * reader, finalizes printing, clears the collection and runs the after-stack script if one is set.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;
using IxleRen.Runtime;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
  public class OdinStreamPrintComponent : AbstractOdinRuntimeHostWithStack
  {
    #region Fields

    private RepositoryReference fPrinterReference;
    private RepositoryReference fBeforeStackScript;
    private RepositoryReference fAfterStackScript;
    private PrinterManagerCollection fPrinterCollection;
    private PrinterManager fPrinterManager;
    /// <summary>
    /// Shared by the scripts and the printer manager, and updated by the reader's start events.
    /// </summary>
    private OdinStreamPrintContext fStreamPrintContext;
    private OdinXmlStreamReader fStreamReader;

    private string fVirtualDatabaseOwnerId;
    private VirtualDatabaseManager fVirtualDatabaseManager;

    #endregion

    #region Constructor and Initialization

    public OdinStreamPrintComponent(RepositoryReference dbAlias, string stackSelect, int nextStackType, RepositoryReference printer, RepositoryReference beforeStack, RepositoryReference afterStack)
      : base(dbAlias, stackSelect, nextStackType)
    {
      fPrinterReference = printer;
      fBeforeStackScript = beforeStack;
      fAfterStackScript = afterStack;
    }

    #endregion

    #region Methods

    private void IsStreamReaderInitialized()
    {
      #region Contracts

      // Guards the members that read from the stream reader.
      if (fStreamReader == null)
      {
        throw new InvalidOperationException(SR.StreamPrinterNotInitializedError);
      }

      #endregion Contracts
    }
    #endregion

    #region AbstractRuntimeObject Member

    protected override string ExceptionCategory
    {
      get { return "OdinStreamPrint"; }
    }
    #endregion

    protected override int InternalStackType
    {
      get
      {
        return 40;
      }
    }

    protected override void Cleanup(bool disposing)
    {
      // Releases the printer collection and any reader that InternalEnd did not close.
      if (fPrinterCollection != null)
      {
        fPrinterCollection.Dispose();
        fPrinterCollection = null;
      }

      if (fStreamReader != null)
      {
        fStreamReader.Close();
        fStreamReader = null;
      }

      base.Cleanup(disposing);
    }

    protected override void Load()
    {
      // The collection must exist before InitializePrintManager runs, because printer lookup goes
      // through it.
      fPrinterCollection = new PrinterManagerCollection();
      fPrinterCollection.Initialize(fProcessManager);
      base.Load();
    }

    protected override IVirtualDatabase CreateVirtualDatabase()
    {
      // Created once per instance and owned by the GUID from VirtualDatabaseOwnerId.
      if (fVirtualDatabaseManager == null)
      {
        fVirtualDatabaseManager = new VirtualDatabaseManager();
        fVirtualDatabaseManager.Initialize();
        DatabaseAlias databaseAlias = GetDatabaseAliasObject();
        fVirtualDatabaseManager.InitDatabase(VirtualDatabaseOwnerId, databaseAlias.AliasName, databaseAlias);
      }

      return fVirtualDatabaseManager;
    }

    #region IOdinRuntimeExecutionContext Member

    protected string VirtualDatabaseOwnerId
    {
      get
      {
        if (string.IsNullOrEmpty(fVirtualDatabaseOwnerId))
        {
          fVirtualDatabaseOwnerId = Guid.NewGuid().ToString();
        }

        return fVirtualDatabaseOwnerId;
      }
    }
    #endregion

    protected override void InternalStart()
    {
      base.InternalStart();

      try
      {
        InitializeStreamReader();
      }
      catch (Exception ex)
      {
        // Only the cause's message is carried into the new exception.
        throw new InvalidOperationException(SR.TraceExceptionInitializeStreamingFailed(ex.Message));
      }

      try
      {
        InitializePrintManager();
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException(SR.TraceExceptionInitilaizePrinter(ex.Message));
      }

      // Runs only after both the reader and the printer manager are ready, so the script sees a
      // fresh context.
      ExecuteSkript("OnBeforeStack", fBeforeStackScript, fStreamPrintContext);
    }

    protected virtual void InitializeStreamReader()
    {
      IsStackInitialized();

      TraceSource.TraceEvent(TraceEventType.Verbose, 10, SR.TraceInfoInitializeStreamPrint(CurrentStack.PrintStream));

      // A new context on each start, so rows from an earlier run are dropped.
      fStreamPrintContext = new OdinStreamPrintContext();

      // A missing file throws with its path, and InternalStart rewraps that exception.
      if (!File.Exists(CurrentStack.PrintStream))
      {
        throw new FileNotFoundException(SR.TraceErrorStreamFileNotExist, CurrentStack.PrintStream);
      }

      fStreamReader = InternalCreateStreamReader(true);

    }

    protected virtual void InitializePrintManager()
    {
      try
      {
        // Printer choice, in order: with no reference, the printer name is taken from the stream's
        // virtual bin list; with a reference that has no object id, the printer is looked up by
        // label; otherwise it is looked up by object id.
        if (fPrinterReference == null)
        {
          if (fStreamReader.Stream.VirtualBinList != null)
          {
            string printerName = fStreamReader.Stream.VirtualBinList.PrinterName;

            System.Diagnostics.Trace.TraceInformation(SR.TraceErrorNoPrinterDefined(printerName));

            fPrinterManager = fPrinterCollection.GetPrinterManager(printerName,
                    IxleRenObjectType.OutsourcingPrinter);
          }
          else
          {
            throw new InvalidOperationException(SR.TraceErrorStreamPrintGetPrinterName);
          }
        }
        else if (string.IsNullOrEmpty(fPrinterReference.ItemOId))
        {
          fPrinterManager = fPrinterCollection.GetPrinterManager(fPrinterReference.ItemLabel, IxleRenObjectType.OutsourcingPrinter);
        }
        else
        {
          fPrinterManager = fPrinterCollection.GetPrinterManagerByObjectId(fPrinterReference.ItemOId);
        }

        if (fPrinterManager != null)
        {
          // Only a printer of type OdinStream is accepted.
          if (fPrinterManager.RuntimePrinter.PrinterType != OdinPrinterType.OdinStream)
          {
            throw new InvalidOperationException(SR.ErrorStreamPrintNotAOutsourcingPrinter(fPrinterManager.ObjectName));
          }

          fPrinterManager.Initialize();
          // Manager and Context are assigned after Initialize.
          fPrinterManager.Manager = this;
          fPrinterManager.Context = fStreamPrintContext;
        }
        else
        {
          throw new InvalidOperationException(SR.ErrorStreamPrintNoPrinterLoaded);
        }
      }
      catch (Exception ex)
      {
        // Every failure in this method, including the ones thrown above, is rethrown with only its
        // message.
        throw new InvalidOperationException(SR.ErrorStreamPrintInitializePrintManager(ex.Message));
      }
    }

    protected virtual OdinXmlStreamReader InternalCreateStreamReader(bool initializeEvents)
    {
      OdinXmlStreamReader streamReader = new OdinXmlStreamReader();
      streamReader.Initialize(CurrentStack.PrintStream, true);
      // InternalStart passes true, so the context is filled as the reader reports start records.
      if (initializeEvents)
      {
        streamReader.StackStart += new OdinStreamReadDataEventHandler(StreamReader_StartEvents);
        streamReader.EnvelopeStart += new OdinStreamReadDataEventHandler(StreamReader_StartEvents);
        streamReader.JobStart += new OdinStreamReadDataEventHandler(StreamReader_StartEvents);
      }
      return streamReader;
    }

    protected void StreamReader_StartEvents(object sender, OdinStreamReadDataEventArgs e)
    {
      // Any other info type is ignored.
      switch (e.InfoType)
      {
        case OdinStreamInfoType.StartStack:
          fStreamPrintContext.CurrentStack = e.Data;
          break;
        case OdinStreamInfoType.StartEnvelope:
          fStreamPrintContext.CurrentEnvelope = e.Data;
          break;
        case OdinStreamInfoType.StartJob:
          fStreamPrintContext.CurrentJob = e.Data;
          break;
      }
    }

    protected override void InternalEnd()
    {
      // Teardown order: close the reader, finalize printing, clear the collection, and then run
      // the after-stack script, whose context still holds the last stack, envelope and job rows.
      base.InternalEnd();

      IsStreamReaderInitialized();

      fStreamReader.Close();
      fStreamReader = null;

      fPrinterManager.FinalizePrint();
      fPrinterManager = null;

      fPrinterCollection.Clear();

      if (fAfterStackScript != null)
      {
        ExecuteSkript("OnAfterStack", fAfterStackScript, fStreamPrintContext);
      }
    }

    /// <summary>
    /// Stream Print Component define printer by name.
    /// </summary>
    /// <param name="printerName"></param>
    public void DefinePrinterByName(string printerName)
    {
      // Replaces any configured printer reference. It is read only by InitializePrintManager,
      // which runs in InternalStart.
      fPrinterReference = new RepositoryReference(printerName, 0, string.Empty,
              IxleRenObjectType.OutsourcingPrinter,
              RepositoryReferenceType.WeakLabelAndType, this.fProcessManager.Process.SystemOId);
    }

    /// <summary>
    /// Stream Print Component define printer by id.
    /// </summary>
    /// <param name="printerOId"></param>
    public void DefinePrinterByOId(string printerOId)
    {
      // Like DefinePrinterByName, this affects printing only if it is called before start.
      fPrinterReference = new RepositoryReference(printerOId, fProcessManager.Process.SystemOId, RepositoryReferenceType.WeakLabelAndType);
    }

    /// <summary>
    /// Returns a enumerator for all documents in the stream.
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetDocumentEnumerator()
    {
      try
      {
        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateDocumentEnumerator);

        IsStackInitialized();
        IsStreamReaderInitialized();

        OdinStreamDocumentEnumerator enumerator = fStreamReader.DocumentEnumerator;
        // Enumeration errors are routed to Enumerator_ErrorHandler.
        enumerator.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);
        return enumerator;
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("DocumentEnumeratorError", SR.ErrorDocumentEnumerator(ex.Message), true, ex);
      }
    }

    /// <summary>
    /// Prints the desired document and wait for the job to be finished. Return true if the document is printed else false.
    /// </summary>
    /// <param name="document"></param>
    /// <returns></returns>
    public bool PrintDocument(IOdinDocument document)
    {
      try
      {
        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoStreamPrintDocument(document.GetId(), document.GetFileName()));

        // The job is keyed by the document id, carries the current job row from the context, and
        // has the document attached under "Document".
        OdinPrintJobData job = new OdinPrintJobData(document.GetId(), fStreamPrintContext.CurrentJob);
        job.Data["Document"] = document;

        // The stack id is taken from the current stack row's ODS_ID value.
        fPrinterManager.PrintJob(job, SR.StackId(fStreamPrintContext.CurrentStack.GetValue("ODS_ID")));

        // Success is judged by the manager's state after PrintJob: an Error state yields false,
        // while exceptions are rethrown as runtime exceptions instead.
        return fPrinterManager.State != OdinPrintManagerState.Error;
      }
      catch (Exception ex)
      {
        string message = SR.ErrorStreamPrintDocument(document.GetId(), document.GetFileName(), ex.Message);
        throw RaiseRuntimeException("DocumentPrintError", message, true, ex);
      }
    }
  }
}
