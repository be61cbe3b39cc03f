/*
 * Writes a stack's envelopes and jobs into an OdinStream output file, running configured scripts
 * at each stage. InternalStart creates the virtual database, runs the stack-start script, opens
 * the stream, starts the stack and runs the stack cover-page script. Envelopes and jobs are then
 * fed to StreamDocuments, which handles a whole envelope, or to StreamDocument, which handles a
 * single job. fCurrentEnvelopeId and fEnvelopeStarted record which envelope is open in the stream,
 * so that one envelope is ended before the next starts. InternalEnd closes any open envelope, runs
 * the end-stack script unless an error occurred, and finalizes and closes the stream.
 * InternalUpdateStack records the stream file name on an error-free stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Runtime.Types;
using IxleRen.Odin.Types;
using IxleRen.Runtime;
using IxleRen.Common.Foundation;

namespace IxleRen.Odin.RuntimeComponent
{
  public class OdinStreamComponent : AbstractOdinRuntimeHostWithStack, IOdinRuntimeExecutionVirtualDBContext, IOdinRuntimeExecutionContext
  {
    #region Fields

    private string fStreamOutputPath;
    private string fVirtualDatabaseOwnerId;

    private RepositoryReference fOmrDefinition;
    private RepositoryReference fExtendedText;

    private RepositoryReference fOnStackCoverPage;
    private RepositoryReference fOnEnvelopeCoverPage;
    private RepositoryReference fOnDocumentStream;
    private RepositoryReference fOnEndStack;
    private RepositoryReference fOnStartStack;

    private VirtualDatabaseManager fVirtualDatabaseManager;

    private OdinStream fStream;
    private bool fEnvelopeStarted;
    /// <summary>
    /// -1 means no envelope has been opened yet. StreamDocument compares each job's envelope id
    /// against this value.
    /// </summary>
    private long fCurrentEnvelopeId;
    private bool fCreateDescriptionFile;
    /// <summary>
    /// Copied from the stream in InternalStart, so it is still available after InternalEnd sets
    /// fStream to null. InternalUpdateStack writes it to the stack.
    /// </summary>
    private string fStreamFileName;
    #endregion

    #region Construction and initialization

    public OdinStreamComponent(RepositoryReference dbAlias, string stackSelect, int nextStackType, string streamOutputPath, RepositoryReference omrDefinition,
      RepositoryReference extendedText, bool createDescriptionFile, RepositoryReference stackCoverPage, RepositoryReference envelopeCoverPage, RepositoryReference documentStream,
      RepositoryReference endStack, RepositoryReference startStack)
      : base(dbAlias, stackSelect, nextStackType)
    {
      fStreamOutputPath = streamOutputPath;
      fOmrDefinition = omrDefinition;
      fExtendedText = extendedText;
      fCreateDescriptionFile = createDescriptionFile;

      fOnStackCoverPage = stackCoverPage;
      fOnEnvelopeCoverPage = envelopeCoverPage;
      fOnDocumentStream = documentStream;
      fOnEndStack = endStack;
      fOnStartStack = startStack;
      fCurrentEnvelopeId = -1;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Output path of the stream file.
    /// </summary>
    public string StreamOutputPath
    {
      get
      {
        // Variables are resolved on every read, while the setter stores the raw text.
        return ResolveVariable(fStreamOutputPath);
      }
      set
      {
        fStreamOutputPath = value;
      }
    }

    /// <summary>
    /// Defines of a description file should be created.
    /// </summary>
    public bool CreateDescriptionFile
    {
      get
      {
        return fCreateDescriptionFile;
      }
      set
      {
        fCreateDescriptionFile = value;
      }
    }

    /// <summary>
    /// If an extended text definition is defined this property returns its label.
    /// </summary>
    public string ExtendedText
    {
      get
      {
        if (fExtendedText == null)
        {
          return string.Empty;
        }
        else
        {
          return fExtendedText.ItemLabel;
        }
      }
      set
      {
        // An empty value clears the reference, so the getter then returns an empty string. A
        // non-empty label is resolved when it is set and bound to the process manager's system.
        if (string.IsNullOrEmpty(value))
        {
          fExtendedText = null;
        }
        else
        {
          fExtendedText = new RepositoryReference();
          fExtendedText.ItemLabel = ResolveVariable(value);
          fExtendedText.ItemType = IxleRenObjectType.OmrDefinition;
          fExtendedText.SystemOId = fProcessManager.RepositoryReference.SystemOId;
        }
      }
    }
    public string OMR
    {
      get
      {
        if (fOmrDefinition == null)
        {
          return string.Empty;
        }
        else
        {
          return fOmrDefinition.ItemLabel;
        }
      }
      set
      {
        // Same pattern as ExtendedText: empty clears the reference, and otherwise the resolved
        // label becomes a new reference.
        if (string.IsNullOrEmpty(value))
        {
          fOmrDefinition = null;
        }
        else
        {
          fOmrDefinition = new RepositoryReference();
          fOmrDefinition.ItemLabel = ResolveVariable(value);
          fOmrDefinition.ItemType = IxleRenObjectType.OmrDefinition;
          fOmrDefinition.SystemOId = fProcessManager.RepositoryReference.SystemOId;
        }
      }
    }
    #endregion

    #region Methodes

    private void IsStreamInitialized()
    {
      if (fStream == null)
      {
        // Guards every method that uses fStream.
        throw RaiseRuntimeException("ComponentStackNotInitialized", SR.ErrorStreamNotInitialized, false, null);
      }
    }

    #region Cleanup

    protected override void Cleanup(bool disposing)
    {
      // Closes a stream left open, for example when InternalEnd was never reached or failed before
      // its finally block.
      if (fStream != null)
      {
        fStream.Close();
        fStream = null;
      }

      base.Cleanup(disposing);
    }
    #endregion

    #region Startup

    protected override string ExceptionCategory
    {
      get { return "OdinStream"; }
    }
    #endregion

    protected override int InternalStackType
    {
      get
      {
        return 20;
      }
    }

    protected override IVirtualDatabase CreateVirtualDatabase()
    {
      // Created once per instance; later calls return the same manager. The owner id is the GUID
      // from VirtualDatabaseOwnerId.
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
        // A GUID is generated on first access and kept for the lifetime of the instance.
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
        CreateVirtualDatabase();
      }
      catch (Exception ex)
      {
        // The original exception is kept as the inner exception.
        throw new InvalidOperationException(SR.ErrorInitializeVirtualDatabase(ex.Message), ex);
      }

      // The stack-start script runs before any stream exists, with a context that carries only the
      // current stack.
      OdinStreamContext context = new OdinStreamContext(null, CurrentStack, null, null);
      ExecuteSkript("OnStackStart", fOnStartStack, context);

      // Create and initialize object
      PatchReference(fOmrDefinition);
      // Both references are patched before they are handed to the stream. Either one may be null.
      PatchReference(fExtendedText);

      try
      {
        // A stream left over from an earlier start is closed before a new one replaces it.
        if (fStream != null)
        {
          fStream.Close();
          fStream = null;
        }

        fStream = new OdinStream(this);
        fStream.Initialize(CurrentStack, StreamOutputPath, fOmrDefinition, fExtendedText,fCreateDescriptionFile);
        fStream.StartStack(CurrentStack);
        fStreamFileName = fStream.StreamFileName;
        // Envelope tracking is reset so that a new stack starts with no open envelope.
        fCurrentEnvelopeId = -1;
        fEnvelopeStarted = false;
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException(SR.ErrorInitializeStream(ex.Message), ex);
      }

      // The cover-page script receives the stream after StartStack, so whatever it writes comes
      // before any envelope.
      ExecuteSkript("OnStackCoverPage", fOnStackCoverPage, fStream);
    }

    protected override void InternalEnd()
    {
      try
      {
        base.InternalEnd();

        // A missing stream throws here, and the outer catch rethrows it as a StreamError.
        IsStreamInitialized();

        try
        {
          if (fEnvelopeStarted)
          {
            fStream.EndEnvelope();
          }

          // The end-stack script is skipped when the run has an error.
          if (!HasError) ExecuteSkript("OnEndStack", fOnEndStack, fStream);
        }
        finally
        {
          // The finally block ends, finalizes and closes the stream even if EndEnvelope or the
          // script throws. The exception is then wrapped by the outer catch.
          fStream.EndStack();
          fStream.FinalizeStream();
          fStream.Close();
          fStream = null;
        }
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("StreamError", SR.ErrorStreamEnd(ex.Message), true, ex);
      }
    }

    protected override void InternalUpdateStack(OdinStack stack, bool hasError)
    {
      base.InternalUpdateStack(stack, hasError);

      // The stream file name and message are written only for an error-free stack.
      if (!hasError)
      {
        stack.PrintStream = fStreamFileName;
        stack.MessageText = SR.MessageTextStream;
      }
    }

    public IEnumerator GetEnvelopeEnumerator()
    {
      try
      {
        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateEnvelopeEnumerator);

        IsStackInitialized();

        // A stack with zero envelopes is rejected rather than returning an empty enumerator.
        if (CurrentStack.StackEnvelopeCount <= 0)
        {
          throw new InvalidOperationException(SR.ErrorStackHasNoEnvelopes);
        }

        OdinStackEnvelopeEnumerator enumerator = CurrentStack.GetEnvelopeEnumerator();
        // Errors raised during enumeration are routed to Enumerator_ErrorHandler.
        enumerator.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);
        return enumerator;
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("EnvelopeEnumerator", ex.Message, true, ex);
      }
    }

    public IEnumerator GetJobEnumerator(IOdinReadOnlyDataRow envelope)
    {
      try
      {
        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateJobEnvEnumerator(envelope.GetValue("ODE_ID")));

        IsStackInitialized();

        if (envelope.DataType != OdinDataRowType.Envelope)
        {
          throw new ArgumentException(SR.ErrorDataRowTypeEnvelope);
        }

        string envId = envelope.GetValue("ODE_ID");
        long envIdL = 0;
        // The parsed number is used only for the trace message, and a failed parse leaves it at 0.
        // LoadEnvelopeJobs receives the original string.
        long.TryParse(envId, out envIdL);
        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoLoadEnvelopeJobs(envIdL));
        // Loads this envelope's jobs into the stack, so that GetJobEnumerator enumerates exactly
        // those jobs.
        CurrentStack.LoadEnvelopeJobs(envId);

        OdinStackJobEnumerator enumerator = CurrentStack.GetJobEnumerator();
        enumerator.Error += new OdinExceptionErrorEventHandler(Enumerator_ErrorHandler);

        return enumerator;
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("JobEnumerator", ex.Message, true, ex);
      }
    }

    public void StreamDocuments(IOdinReadOnlyDataRow envelope)
    {
      try
      {

        if (envelope == null)
        {
          throw new ArgumentNullException("envelope");
        }

        if (envelope.DataType != OdinDataRowType.Envelope)
        {
          throw new ArgumentException(SR.ErrorDataRowTypeEnvelope, "envelope");
        }

        IsStackInitialized();
        IsStreamInitialized();

        EnvelopeDataRow row = (EnvelopeDataRow)envelope;

        TraceSource.TraceEvent(TraceEventType.Verbose, 10, SR.TraceInfoStreamDocument(row.Id));

        // Jobs are reloaded only when the stack holds jobs of another envelope. After
        // GetJobEnumerator has been called for the same envelope, the loaded jobs are reused.
        if (CurrentStack.EnvelopeIdOfJobs != row.Id)
        {
          TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoLoadEnvelopeJobs(row.Id));
          CurrentStack.LoadEnvelopeJobs(row.Id);
        }

        fStream.StartEnvelope(row);
        fCurrentEnvelopeId = row.Id;
        // Set before the loop so that, if a job throws, InternalEnd still ends this envelope.
        fEnvelopeStarted = true;
        ExecuteSkript("OnEnvelopeCoverPage", fOnEnvelopeCoverPage, fStream);

        OdinStackJobEnumerator enumerator = CurrentStack.GetJobEnumerator();
        bool moveNext = enumerator.MoveNext();
        while (moveNext)
        {
          IOdinReadOnlyDataRow job = enumerator.Current;

          // Each job goes through the same per-job sequence that StreamDocument uses.
          InternalStreamDocument(job);

          moveNext = enumerator.MoveNext();
        }

        fStream.EndEnvelope();
        fEnvelopeStarted = false;

        TraceSource.TraceEvent(TraceEventType.Verbose, 10, SR.TraceInfoStreamEnvelopeOk(row.Id));
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("StreamError", SR.StreamErrorStreamDocuments(ex.Message), true, ex);
      }
    }

    public void StreamDocument(IOdinReadOnlyDataRow job)
    {
      try
      {
        if (job == null)
        {
          throw new ArgumentNullException("job");
        }

        if (job.DataType != OdinDataRowType.Job)
        {
          throw new ArgumentException(SR.ErrorDataRowTypeJob, "job");
        }

        IsStackInitialized();
        IsStreamInitialized();
        // The DataType check above precedes this cast.
        JobDataRow row = job as JobDataRow;

        // When a job belongs to a different envelope than the open one, the open envelope is ended
        // and the job's envelope is looked up, started and given its cover page. For jobs of
        // envelopes 5, 5 and 7, envelope 5 is started and two jobs are streamed; then 5 is ended
        // and 7 is started. The last envelope stays open until InternalEnd ends it.
        if (row.EnvelopeId != fCurrentEnvelopeId)
        {
          if (fEnvelopeStarted)
          {
            fStream.EndEnvelope();
          }

          EnvelopeDataRow env = CurrentStack.GetEnvelopeRow(row.EnvelopeId);

          fStream.StartEnvelope(env);
          fCurrentEnvelopeId = env.Id;
          fEnvelopeStarted = true;
          ExecuteSkript("OnEnvelopeCoverPage", fOnEnvelopeCoverPage, fStream);
        }

        InternalStreamDocument(job);
      }
      catch (Exception ex)
      {
        throw RaiseRuntimeException("StreamError", SR.StreamErrorStreamDocument(ex.Message), true, ex);
      }
    }

    /// <summary>
    /// Per-job order: start the job, run the document script on the stream, add the current
    /// document, end the job. Subclasses may override this sequence.
    /// </summary>
    protected virtual void InternalStreamDocument(IOdinReadOnlyDataRow job)
    {
      JobDataRow row = (JobDataRow)job;

      TraceSource.TraceEvent(TraceEventType.Verbose, 10, SR.TraceInfoStreamDocument(row.Id));

      fStream.StartJob(row);
      ExecuteSkript("OnDocumentStream", fOnDocumentStream, fStream);
      fStream.AddCurrentDocument();

      fStream.EndJob();
    }

    #region IOdinRuntimeExecutionVirtualDBContext Member

    /// <summary>
    /// Explicit interface member; it returns null until CreateVirtualDatabase has run.
    /// </summary>
    VirtualDatabaseManager IOdinRuntimeExecutionVirtualDBContext.DatabaseManager
    {
      get { return fVirtualDatabaseManager; }
    }
    #endregion
    #endregion
  }
}
