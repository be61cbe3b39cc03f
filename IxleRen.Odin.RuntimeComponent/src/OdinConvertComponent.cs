/*
 * Converts a stack's print stream file into one output file through a DocBridgeStreamConverter,
 * running repository scripts at each level of the stream. InternalStart builds the converter after
 * checking that the print stream file exists. The output file name comes from the stream's base
 * name and the output format. The converter's events fill one shared OdinConvertContext with the
 * current stack, envelope, job and document and run the matching script, and the document script
 * can change the event's ConvertDocument value. Callers get documents from GetDocumentEnumerator
 * and pass them to ConvertDocument. InternalEnd ends and closes the converter and then runs the
 * convert-end script. Setters push changed settings into a live converter.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using IxleRen.Odin.Stream;
using IxleRen.Common.Types;
using IxleRen.Odin.Convert;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Odin.Types;
using IxleRen.Odin.Convert.DocBridge;

namespace IxleRen.Odin.RuntimeComponent
{
    public class OdinConvertComponent : AbstractOdinRuntimeHostWithStack
    {
        /// <summary>
        /// Raw settings, possibly holding variables; most path getters pass them through
        /// ResolveVariable on every read.
        /// </summary>
        private string fLicenceFileName;
        private string fProfilePath;
        private string fTraceFileName;
        private string fOutputPath;
        private string fOutputFormat;
        private string fMasterPath;
        private string fImagePath;
        private string fOutputFileName;
        private string fOptions;
        private OdinTraceLevel fTraceFlags;

        /// <summary>
        /// Null until InitializeConverter runs and again after Cleanup or InternalEnd closes it;
        /// IsConverterInitialized guards on this.
        /// </summary>
        private DocBridgeStreamConverter fConverter;
        /// <summary>
        /// One context shared by every event handler, so values set by earlier events stay visible
        /// to later scripts until they are overwritten or cleared.
        /// </summary>
        private OdinConvertContext fConvertContext;

        /// <summary>
        /// References of the scripts run at convert, stack, envelope and document events.
        /// </summary>
        private RepositoryReference fOnConvertStart;
        private RepositoryReference fOnConvertEnd;
        private RepositoryReference fOnStackStart;
        private RepositoryReference fOnStackEnd;
        private RepositoryReference fOnEnvelopeStart;
        private RepositoryReference fOnEnvelopeEnd;
        private RepositoryReference fOnDocumentConvert;

        /// <summary>
        /// Owner id, generated lazily by VirtualDatabaseOwnerId.
        /// </summary>
        private string fVirtualDatabaseOwnerId;
        /// <summary>
        /// Created once in CreateVirtualDatabase and reused after that.
        /// </summary>
        private VirtualDatabaseManager fVirtualDatabaseManager;

        public OdinConvertComponent( RepositoryReference dbAlias,
                                     string stackSelect,
                                     int nextStackType,
                                     string licenceFileName,
                                     string profilePath,
                                     string traceFileName,
                                     string outputPath,
                                     string outputFormat,
                                     string masterPath,
                                     string imagePath,
                                     RepositoryReference convertStart,
                                     RepositoryReference convertEnd,
                                     RepositoryReference stackStart,
                                     RepositoryReference stackEnd,
                                     RepositoryReference envelopeStart,
                                     RepositoryReference envelopeEnd,
                                     RepositoryReference documentConvert,
                                     string options,
                                     OdinTraceLevel traceLevel)
            : base(dbAlias, stackSelect, nextStackType)
        {
            fLicenceFileName    = licenceFileName;
            fProfilePath        = profilePath;
            fTraceFileName      = traceFileName;
            fOutputPath         = outputPath;
            fOutputFormat       = outputFormat;
            fMasterPath         = masterPath;
            fImagePath          = imagePath;
            fOutputFileName     = String.Empty;
            fOptions            = options;
            fTraceFlags         = traceLevel;
            fOnConvertStart     = convertStart;
            fOnConvertEnd       = convertEnd;
            fOnStackStart       = stackStart;
            fOnStackEnd         = stackEnd;
            fOnEnvelopeStart    = envelopeStart;
            fOnEnvelopeEnd      = envelopeEnd;
            fOnDocumentConvert  = documentConvert;
        }

        /// <summary>
        /// Throws instead of returning a result, so it is used as a guard before any converter
        /// access.
        /// </summary>
        private void IsConverterInitialized()
        {
            if (fConverter == null)
                throw new InvalidOperationException(SR.ConverterNotInitializedError);
        }

        void Converter_ConvertStart(object sender, OdinConvertEventArgs e)
        {
            // Before the first StackStart event, the stack comes from the component's own current
            // stack row.
            fConvertContext.CurrentStack = CurrentStack.StackDataRow;
            ExecuteSkript("OnConvertStart", fOnConvertStart, fConvertContext);
        }

        void Converter_ConvertEnd(object sender, OdinConvertEventArgs e)
        {
            // Clears document, envelope and job so that the end script only sees stack-level
            // state; InternalEnd calls this handler directly because it is not subscribed to any
            // converter event.
            fConvertContext.CurrentDocument = null;
            fConvertContext.CurrentEnvelope = null;
            fConvertContext.CurrentJob = null;
            ExecuteSkript("OnConvertEnd", fOnConvertEnd, fConvertContext);
        }

        void Converter_StackStart(object sender, OdinStreamReadDataEventArgs e)
        {
            fConverter.WriteTrace(String.Format("StackStart, Id: {0}", e.Id));
            // Replaces the stack set at ConvertStart with the row the stream reports for this
            // stack.
            fConvertContext.CurrentStack = e.Data;
            ExecuteSkript("OnStackStart", fOnStackStart, fConvertContext);
        }

        void Converter_StackEnd(object sender, OdinStreamReadEventArgs e)
        {
            fConverter.WriteTrace(String.Format("StackEnd, Id: {0}", e.Id));
            ExecuteSkript("OnStackEnd", fOnStackEnd, fConvertContext);
        }

        void Converter_EnvelopeStart(object sender, OdinStreamReadDataEventArgs e)
        {
            fConverter.WriteTrace(String.Format("EnvelopeStart, Id: {0}", e.Id));
            // The envelope stays on the context after EnvelopeEnd until the next envelope or
            // ConvertEnd replaces it.
            fConvertContext.CurrentEnvelope = e.Data;
            ExecuteSkript("OnEnvelopeStart", fOnEnvelopeStart, fConvertContext);
        }

        void Converter_EnvelopeEnd(object sender, OdinStreamReadEventArgs e)
        {
            fConverter.WriteTrace(String.Format("EnvelopeEnd, Id: {0}", e.Id));
            ExecuteSkript("OnEnvelopeEnd", fOnEnvelopeEnd, fConvertContext);
        }

        void Converter_JobStart(object sender, OdinStreamReadDataEventArgs e)
        {
            fConverter.WriteTrace(String.Format("Job, Id: {0}", e.Id));
            // No script runs for a job; the job is only recorded so that later document scripts
            // can read it.
            fConvertContext.CurrentJob = e.Data;
        }

        void Converter_ConvertDocument(object sender, OdinConvertDocumentEventArgs e)
        {
            // For example, this writes "Document, Id: 4 - a.pdf (2 page/s, True)" with the
            // document's id, file name, page count and duplex value.
            fConverter.WriteTrace(String.Format("Document, Id: {0} - {1} ({2} page/s, {3})", e.Document.Id, e.Document.DocumentFileName, e.Document.PageCount, e.Document.Duplex));
            fConvertContext.CurrentDocument = e.Document;
            // Seeds the context with the converter's proposed value so that a script which leaves
            // it alone keeps that value.
            fConvertContext.ConvertDocument = e.ConvertDocument;
            ExecuteSkript("OnDocumentConvert", fOnDocumentConvert, fConvertContext);
            // Copies the script's decision back into the event args, which is how a script affects
            // the converter.
            e.ConvertDocument = fConvertContext.ConvertDocument;
        }

        protected override void Cleanup(bool disposing)
        {
            if (fConverter != null)
            {
                // After an error, post-processing of the output file is switched off before Close.
                if (HasError)
                    fConverter.PostProcessFile = false;
                fConverter.Close();
                // Nulling the field makes later guards fail and keeps a second cleanup from
                // closing the converter again.
                fConverter = null;
            }
            base.Cleanup(disposing);
        }

        protected override IVirtualDatabase CreateVirtualDatabase()
        {
            // The manager is created, initialized and given its database only on the first call;
            // later calls return the same instance.
            if (fVirtualDatabaseManager == null)
            {
                fVirtualDatabaseManager = new VirtualDatabaseManager();
                fVirtualDatabaseManager.Initialize();

                DatabaseAlias lDatabaseAlias = GetDatabaseAliasObject();
                // Registers the database under this component's owner id and the alias's name.
                fVirtualDatabaseManager.InitDatabase(VirtualDatabaseOwnerId, lDatabaseAlias.AliasName, lDatabaseAlias);
            }
            return fVirtualDatabaseManager;
        }

        protected string VirtualDatabaseOwnerId
        {
            get
            {
                // The GUID is made on the first read and kept, so every later use shares the same
                // owner id.
                if (String.IsNullOrEmpty(fVirtualDatabaseOwnerId))
                {
                    fVirtualDatabaseOwnerId = Guid.NewGuid().ToString();
                }
                return fVirtualDatabaseOwnerId;
            }
        }

        protected override string ExceptionCategory
        {
            get { return "OdinConvert"; }
        }

        protected override int InternalStackType
        {
            get { return 30; }
        }

        protected override void InternalStart()
        {
            // The base start runs first because InitializeConverter reads CurrentStack.
            base.InternalStart();

            try
            {
                InitializeConverter();
            }
            catch (Exception E)
            {
                // Any initialization failure is rethrown as InvalidOperationException with the
                // original exception as its inner exception.
                throw new InvalidOperationException(SR.ErrorConvertInitialize(E.Message), E);
            }
        }

        protected virtual void InitializeConverter()
        {
            // Checked before CurrentStack is read.
            IsStackInitialized();

            TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializeConverter(CurrentStack.PrintStream));
            // The context is created before the converter so that handlers fired during
            // StartConvert have a context to fill.
            fConvertContext = new OdinConvertContext();
            if (!File.Exists(CurrentStack.PrintStream))
                throw new FileNotFoundException(SR.TraceErrorStreamFileNotExist, CurrentStack.PrintStream);

            // Stored so that OutputFileName reports the file actually being written.
            fOutputFileName = CreateOutputFileName();
            // Passing true subscribes this component's handlers, which the scripts depend on.
            fConverter      = InternalCreateConverter(fOutputFileName, true);

            TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoInitializedConvert(fOutputFormat));
            fConverter.StartConvert(CurrentStack.PrintStream);
            TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoXcpInitialized);
        }

        protected virtual string CreateOutputFileName()
        {
            // For example, print stream "C:\in\s17.prn" with format "pdf" and output path "D:\out"
            // gives "D:\out\s17.pdf"; a format with a leading dot would give two dots.
            string lFileName = String.Format("{0}.{1}", Path.GetFileNameWithoutExtension(CurrentStack.PrintStream), OutputFormat);
            return Path.Combine(OutputPath, lFileName);
        }

        protected virtual DocBridgeStreamConverter InternalCreateConverter(string outputFileName, bool initializeEvents)
        {
            DocBridgeStreamConverter lConverter = new DocBridgeStreamConverter();
            // LicenceFileName, ProfilePath and TraceFileName are read through their getters, so
            // they arrive resolved and the trace name arrives made unique; options go in
            // unresolved.
            lConverter.Initialize(outputFileName, LicenceFileName, ProfilePath, TraceFileName, fOptions, fTraceFlags);
            lConverter.MasterPath = MasterPath;
            lConverter.ImagePath = ImagePath;

            // Passing false gives a converter with no handlers, so no scripts run for it.
            if (initializeEvents)
            {

                lConverter.ConvertStart     += Converter_ConvertStart;
                lConverter.StackStart       += Converter_StackStart;
                lConverter.StackEnd         += Converter_StackEnd;
                lConverter.EnvelopeStart    += Converter_EnvelopeStart;
                lConverter.EnvelopeEnd      += Converter_EnvelopeEnd;
                lConverter.JobStart         += Converter_JobStart;
                lConverter.DocumentConvert  += Converter_ConvertDocument;
            }
            return lConverter;
        }

        protected virtual string CreateUniqueTraceFileName()
        {
            // Each empty part gets a default: name "trace", extension ".txt", and the directory
            // from CalvetroUserDirectory.
            string lTraceFileName = ResolveVariable(fTraceFileName);

            if (String.IsNullOrEmpty(lTraceFileName))
                lTraceFileName = "trace.txt";

            string lTraceDir = Path.GetDirectoryName(lTraceFileName);

            if (String.IsNullOrEmpty(lTraceDir))
                lTraceDir = CalvetroUserDirectory.GetCalvetroUserProfileDirectory;

            string lFilename = Path.GetFileNameWithoutExtension(lTraceFileName);
            if (String.IsNullOrEmpty(lFilename))
                lFilename = "trace";

            string lExtension = Path.GetExtension(lTraceFileName);
            if (String.IsNullOrEmpty(lExtension))
                lExtension = ".txt";
            
            // For example, "logs\conv.log" with ProcessId 7, ComponentName "Conv" and OS process
            // id 1234 gives "logs\conv_7_Conv_1234.log"; an empty setting gives
            // "trace_7_Conv_1234.txt" in the profile directory.
            return Path.Combine(lTraceDir, String.Format("{0}_{1}_{2}_{3}{4}", lFilename, ProcessId, ComponentName, Process.GetCurrentProcess().Id, lExtension));
        }

        protected override void InternalEnd()
        {
            try
            {
                // The base end runs before the converter is finished.
                base.InternalEnd();

                IsConverterInitialized();
                try
                {
                    // If EndConvert throws, the finally block still closes and releases the
                    // converter, and the convert-end script is skipped.
                    fConverter.EndConvert();
                }
                finally
                {
                    if (HasError)
                        fConverter.PostProcessFile = false;
                    fConverter.Close();
                    fConverter = null;
                }

                // Runs only after a successful close, with the context cleared down to stack
                // level.
                Converter_ConvertEnd(this, new OdinConvertEventArgs());
            }
            catch (Exception E)
            {
                // Every failure in ending the conversion, including the guard, is wrapped with the
                // "Convert" key.
                throw RaiseRuntimeException("Convert", SR.ErrorConvertEnd(E.Message), true, E);
            }
        }

        public IEnumerator GetDocumentEnumerator()
        {
            try
            {
                TraceSource.TraceEvent(TraceEventType.Information, 10, SR.TraceInfoCreateDocumentEnumerator);

                IsStackInitialized();
                IsConverterInitialized();
                // The enumerator comes from the live converter, and an error handler is attached
                // to it on every call.
                OdinStreamDocumentEnumerator lResult = fConverter.DocumentEnumerator;
                lResult.Error += Enumerator_ErrorHandler;
                return lResult;
            }
            catch (Exception E)
            {
                throw RaiseRuntimeException("DocumentEnumerator", SR.ErrorDocumentEnumerator(E.Message), true, E);
            }
        }

        public void ConvertDocument(IOdinDocument document)
        {
            // Stays empty if the document has the wrong type, so that error message carries no id.
            string lId = String.Empty;
            try
            {
                IsConverterInitialized();

                // Only OdinXmlStreamDocument is accepted; any other type, null included, is logged
                // as an error and thrown.
                OdinXmlStreamDocument lDocument = document as OdinXmlStreamDocument;
                if (lDocument != null)
                {
                    lId = String.Format("{0} - {1}", lDocument.Id, lDocument.FileName);
                    TraceSource.TraceEvent(TraceEventType.Information, 10, SR.ConvertDocument(lDocument.Id, lDocument.FileName));

                    // A false result is only traced as ignored and raises no exception.
                    if (fConverter.ConvertDocument(lDocument))
                        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.ConvertedDocument(lDocument.Id));
                    else
                        TraceSource.TraceEvent(TraceEventType.Information, 10, SR.ConvertDocumentIgnored(lDocument.Id));
                }
                else
                {
                    TraceSource.TraceEvent(TraceEventType.Error, 10, SR.ErrorWrongDocumentType);
                    throw new InvalidOperationException(SR.ErrorWrongDocumentType);
                }
            }
            catch (Exception E)
            {
                throw RaiseRuntimeException("Convert", SR.ErrorConvertDocument(lId, E.Message), true, E);
            }
        }

        public string LicenceFileName
        {
            // Resolved on every read; the setter stores the raw value and pushes the resolved
            // value into a live converter.
            get { return ResolveVariable(fLicenceFileName); }
            set
            {
                fLicenceFileName = value;
                if (fConverter != null)
                    fConverter.LicenceFile = LicenceFileName;
            }
        }

        public string ProfilePath
        {
            get { return ResolveVariable(fProfilePath); }
            set
            {
                fProfilePath = value;
                if (fConverter != null)
                    fConverter.ProfilePath = ProfilePath;
            }
        }

        public string TraceFileName
        {
            // Returns the unique generated name, not the stored raw setting, so the setter also
            // passes the unique name to the converter.
            get { return CreateUniqueTraceFileName(); }
            set
            {
                fTraceFileName = value;
                if (fConverter != null)
                    fConverter.TraceFileName = TraceFileName;
            }
        }

        public string OutputFormat
        {
            get { return fOutputFormat; }
            set
            {
                fOutputFormat = value;
                if (fConverter != null)
                {
                    // A live converter gets a recomputed output file name; otherwise the next
                    // InitializeConverter computes it.
                    fOutputFileName               = CreateOutputFileName();
                    fConverter.OutputFileName     = fOutputFileName;
                }
            }
        }

        public string OutputPath
        {
            // Changing this on a live converter rebuilds the output file name in the same way as
            // OutputFormat does.
            get { return ResolveVariable(fOutputPath); }
            set 
            {
                fOutputPath = value;
                if (fConverter != null)
                {
                    fOutputFileName               = CreateOutputFileName();
                    fConverter.OutputFileName     = fOutputFileName;
                }
            }
        }

        public string MasterPath
        {
            get { return ResolveVariable(fMasterPath); }
            set
            {
                fMasterPath = value;
                if (fConverter != null)
                    fConverter.MasterPath = MasterPath;
            }
        }

        public string ImagePath
        {
            get { return ResolveVariable(fImagePath); }
            set
            {
                fImagePath = value;
                if (fConverter != null)
                    fConverter.ImagePath = ImagePath;
            }
        }

        public string OutputFileName
        {
            // Empty until InitializeConverter runs; the OutputPath and OutputFormat setters update
            // it only while a converter is live.
            get { return fOutputFileName; }
        }

        public string ConvertOptions
        {
            get { return fOptions; }
            set
            {
                fOptions = value;
                if (fConverter != null)
                    fConverter.Options = value;
            }
        }

        public OdinTraceLevel TraceFlags
        {
            get { return fTraceFlags; }
            set
            {
                fTraceFlags = value;
                if (fConverter != null)
                    fConverter.TraceLevel = value;
            }
        }
    }
}
