/*
 * Converts files for a process runtime that hosts this component. It turns input files into a
 * configured output format through a DocBridge converter, converts XDoc files to XPS, text, a
 * string or HTML, converts DOC files to DOCX, and creates PDF signers. Multi-file conversion runs
 * as a session: Start opens one shared converter in fConverter, AddFile, LoadDocument and
 * AddDocument feed it and count the files, and End closes it. The DOC-to-DOCX path keeps its own
 * session in fDocConverter through StartDocConvert, ConvertDocToDocX and EndDocConvert. Licence,
 * profile and trace paths are resolved against the repository each time they are read, and Cleanup
 * closes whatever is still open.
 */
using System;
using System.IO;
using IxleRen.Odin.Rendition;
using IxleRen.Odin.Types;
using IxleRen.Runtime;
using IxleRen.Runtime.Types;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.SystemFramework;
using IxleRen.Odin.Convert.DocBridge;
using IxleRen.Security.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.Convert.Doc;
using IxleRen.Odin.Email;
using IxleRen.XDoc.DocXConverter;
using IxleRen.Odin.Pdf;

namespace IxleRen.Odin.RuntimeComponent
{
  public class OdinFileConvertComponent : IxleRenRuntimeHostObject
  {
    /// <summary>
    /// Created on first use by ProducerFactory, used only for XDoc to XPS rendering, and disposed
    /// in Cleanup.
    /// </summary>
    OdinRenditionProducerFactory fProducerFactory;
    /// <summary>
    /// The open multi-file session. It is non-null from a successful Start until End or Cleanup,
    /// and IsConverterInitialized and the second-Start check both test it.
    /// </summary>
    DocBridgeFileConverter fConverter;      
    private ITraceSource fTraceSource;
    /// <summary>
    /// This field and the next three hold raw configured values. The licence, profile and trace
    /// names may contain repository variables, which the public properties resolve only when read.
    /// </summary>
    string fLicenceFileName;
    string fProfilePath;
    string fTraceFileName;
    string fOutputFormat;
    OdinTraceLevel fTraceLevel;
    /// <summary>
    /// Separate DOC-to-DOCX session, independent of fConverter, so both kinds of session can be
    /// open at once.
    /// </summary>
    DocToDocXConverter fDocConverter;
    /// <summary>
    /// Reset to zero by Start and incremented only after a file or document is added successfully.
    /// End uses a zero count to delete the empty output.
    /// </summary>
    int fFilesConverted;

    /// <summary>
    /// Same lookup as RepositoryService. It needs fProcessManager to be set, so it works only once
    /// the component is attached to a process.
    /// </summary>
    private IRepositoryService _repositoryService
    {
      get
      { return fProcessManager.Runtime.RepositoryService; }
    }

    /// <summary>
    /// Only stores the settings; nothing is resolved, opened or validated until a conversion method
    /// runs.
    /// </summary>
    public OdinFileConvertComponent(string licenceFileName, string profilePath, string traceFileName, string outputFormat,
      OdinTraceLevel traceLevel)
      : base()
    {
      fLicenceFileName = licenceFileName;
      fProfilePath = profilePath;
      fTraceFileName = traceFileName;
      fOutputFormat = outputFormat;
      fTraceLevel = traceLevel;
    }

    protected override void Load()
    {
      Initialize();
    }

    /// <summary>
    /// Creates the "odin" trace source on the first read and reuses it afterwards.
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

    /// <summary>
    /// Closes the session converter, disposes the producer factory and closes the DOC converter,
    /// nulling each one so a repeated call skips it. The finally block makes base.Cleanup run even
    /// if one of the closes throws.
    /// </summary>
    protected override void Cleanup(bool disposing)
    {
      try
      {
        if (fConverter != null)
        {
          fConverter.Close();
          fConverter = null;
        }
        if (fProducerFactory != null)
        {
          fProducerFactory.Dispose();
          fProducerFactory = null;
        }
        if (fDocConverter != null)
        {
          fDocConverter.Close();
          fDocConverter = null;
        }
      }
      finally
      {
        base.Cleanup(disposing);
      }
    }

    protected IRepositoryService RepositoryService
    {
      get
      { return fProcessManager.Runtime.RepositoryService; }
    }

    /// <summary>
    /// Expands variables in the given text through the repository service, scoped to the system OId
    /// of this process's repository reference.
    /// </summary>
    protected string ResolveVariable(string variable)
    {
      return RepositoryService.ResolveVariables(fProcessManager.RepositoryReference.SystemOId, variable);
    }

    /// <summary>
    /// Acts as a guard, not a query: it returns nothing and throws when Start has not run or End
    /// has already closed the session.
    /// </summary>
    protected void IsConverterInitialized()
    {
      if (fConverter == null)
      {
        throw new InvalidOperationException(SR.ErrorFileConvertNotInitialized);
      }
    }
    
    protected OdinRenditionProducerFactory ProducerFactory
    {
      get
      {
        if (fProducerFactory == null)
        {
          fProducerFactory = new OdinRenditionProducerFactory(false, _repositoryService);
        }
        return fProducerFactory;
      }
    }

    #region ComponentHandling
    
    /// <summary>
    /// Opens the multi-file session. It derives the output path, creates its directory if needed
    /// and creates the converter. Any failure, including a validation failure, is traced and
    /// rethrown as a FileConvertInitialize OdinRuntimeException.
    /// </summary>
    protected virtual void InternalStart(string outputFileName, bool singlePage, string options)
    {
      string convertOutputFileName = string.Empty;
      try
      {
        if (string.IsNullOrEmpty(fOutputFormat))
        {
          throw new InvalidOperationException(SR.ErrorFileConvertNoOutputFormat);
        }
        if (string.IsNullOrEmpty(outputFileName))
        {
          throw new InvalidOperationException(SR.ErrorFileConvertOutputFileNameMissing);
        }
        // Keeps the directory and base name but replaces the extension with fOutputFormat. For
        // example, "C:\out\report.tmp" with format "pdf" becomes "C:\out\report.pdf".
        string fileName = string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(outputFileName), fOutputFormat);
        convertOutputFileName = Path.Combine(Path.GetDirectoryName(outputFileName), fileName);
        string directory = Path.GetDirectoryName(convertOutputFileName);
        // A bare file name gives an empty directory, and nothing is created for it.
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
          TraceSource.TraceInformation(SR.TraceInfoFileConvertCreateDirectory(directory));
          Directory.CreateDirectory(directory);
        }
        TraceSource.TraceInformation(SR.TraceInfoFileConvertStart(convertOutputFileName, fOutputFormat, singlePage));

        // Only one session can be open at a time, so End must run before the next Start.
        if (fConverter != null)
        {
          throw new InvalidOperationException(SR.ErrorFileConvertAlreadyInitialized);
        }
        // Reading LicenceFileName and ProfilePath resolves their variables here, and reading
        // TraceFileName builds a new per-component trace file name.
        fConverter = DocBridgeFileConverter.Create(convertOutputFileName,
          LicenceFileName,
          ProfilePath,
          TraceFileName,
          singlePage, 
          options, 
          TraceLevel);
        fConverter.WriteTrace(string.Format("ConvertStart: {0} (singlePage: {1})", convertOutputFileName, singlePage));
        // The counter is reset only after the converter was created. A failed Start leaves the
        // previous count in place.
        fFilesConverted = 0;
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertInitialize(ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvertInitialize",
          SR.ErrorConvertInitialize(ex.Message), ex);
      }
    }

    /// <summary>
    /// Builds a trace file path that contains the ProcessId, the component name and the OS process
    /// id. For example, a resolved value of "conv" with no directory or extension gives
    /// "conv_&lt;ProcessId&gt;_&lt;ComponentName&gt;_&lt;pid&gt;.txt" in the user profile
    /// directory.
    /// </summary>
    protected virtual string CreateUniqueTraceFileName()
    {
      string fileName = ResolveVariable(fTraceFileName);
      // An unset or unresolvable name falls back to "trace.txt".
      if (string.IsNullOrEmpty(fileName))
      {
        fileName = "trace.txt";
      }
      string directory = Path.GetDirectoryName(fileName);
      // A name without a directory part is placed in the user profile directory.
      if (string.IsNullOrEmpty(directory))
      {
        directory = CalvetroUserDirectory.GetCalvetroUserProfileDirectory;
      }
      string currentFileName = Path.GetFileNameWithoutExtension(fileName);
      if (string.IsNullOrEmpty(currentFileName))
      {
        currentFileName = "trace";
      }
      string currentExtension = Path.GetExtension(fileName);
      if (string.IsNullOrEmpty(currentExtension))
      {
        currentExtension = ".txt";
      }
      return Path.Combine(directory, string.Format("{0}_{1}_{2}_{3}{4}",
        currentFileName, ProcessId, ComponentName, System.Diagnostics.Process.GetCurrentProcess().Id, currentExtension));
    }

    /// <summary>
    /// Name of the wrapper the owning process keeps for this component. It appears in trace file
    /// names and finalize errors, and it throws when the component is not attached to a process
    /// manager.
    /// </summary>
    protected string ComponentName
    {
      get
      {
        if (fProcessManager == null)
        {
          throw new InvalidOperationException(SR.ErrorProcessManagerIsNull);
        }
        return fProcessManager.Process.GetComponentWrapper(this).ObjectName;
      }
    }

    /// <summary>
    /// Converts one file without touching the session state, so it can run while a session is open.
    /// It creates its own converter, adds the single file, and disposes the converter at the end of
    /// the using block even if AddFile throws.
    /// </summary>
    protected virtual void InternalConvertSingleFile(string inputFileName, string outputFileName, bool singlePage, string options)
    {
      string convertOutputFileName = string.Empty;
      try
      {
        // Empty strings are also reported as ArgumentNullException.
        if (string.IsNullOrEmpty(inputFileName))
        {
          throw new ArgumentNullException("inputFileName");
        }
        if (string.IsNullOrEmpty(outputFileName))
        {
          throw new ArgumentNullException("outputFileName");
        }
        if (!File.Exists(inputFileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExists, inputFileName);
        }

        if (string.IsNullOrEmpty(fOutputFormat))
        {
          throw new InvalidOperationException(SR.ErrorFileConvertNoOutputFormat);
        }
        // The output path is derived the same way as in InternalStart: the extension of
        // outputFileName is replaced by fOutputFormat.
        string fileName = string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(outputFileName), fOutputFormat);
        convertOutputFileName = Path.Combine(Path.GetDirectoryName(outputFileName), fileName);
        TraceSource.TraceInformation(SR.TraceInfoFileConvertSingleDokument(inputFileName, convertOutputFileName, fOutputFormat, singlePage));
       
        string directory = Path.GetDirectoryName(convertOutputFileName);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
          TraceSource.TraceInformation(SR.TraceInfoFileConvertCreateDirectory(directory));
          Directory.CreateDirectory(directory);
        }
        // A fresh unique trace file name is generated for each single-file conversion.
        using (DocBridgeFileConverter converter = DocBridgeFileConverter.Create(convertOutputFileName,
          LicenceFileName,
          ProfilePath,
          TraceFileName,
          singlePage,
          options, 
          TraceLevel))
        {
          converter.AddFile(inputFileName);
        }
        TraceSource.TraceInformation(SR.TraceInfoFileConvertSingleDokumentDone(inputFileName, convertOutputFileName));
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocument(inputFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvert",
          SR.ErrorConvertDocument(inputFileName, ex.Message), ex);
      }
    }
    #endregion

    #region SmartObject

    /// <summary>
    /// Starts a session with one file per output (singlePage false) and no converter options.
    /// </summary>
    public void Start(string outputFileName)
    {
      Start(outputFileName, false, string.Empty);
    }

    /// <summary>
    /// Same as the three-argument overload, with empty converter options.
    /// </summary>
    public void Start(string outputFileName, bool singlePage)
    {
      Start(outputFileName, singlePage, string.Empty);
    }

    public void Start(string outputFileName, bool singlePage, string convertOptions)
    {
      InternalStart(outputFileName, singlePage, convertOptions);
    }

    /// <summary>
    /// Adds a file to the open session. The trace entry is written before the guard, so it appears
    /// even when no session is open.
    /// </summary>
    public void AddFile(string fileName)
    {
      try
      {
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDokument(fileName));
        IsConverterInitialized();
        if (string.IsNullOrEmpty(fileName))
        {
          throw new ArgumentNullException("fileName");
        }
        if (!File.Exists(fileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExists, fileName);
        }
        fConverter.AddFile(fileName);
        // Counted only after the converter accepted the file, so a failed file does not count.
        fFilesConverted++;
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDokumentDone(fileName));
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocument(fileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvert",
          SR.ErrorConvertDocument(fileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Creates a document object from the session converter without adding or counting it. The
    /// caller passes the result to AddDocument.
    /// </summary>
    public IOdinStreamDocument LoadDocument(string fileName)
    {
      try
      {
        TraceSource.TraceInformation(SR.TraceInfoFileConvertLoadDokument(fileName));
        IsConverterInitialized();
        if (string.IsNullOrEmpty(fileName))
        {
          throw new ArgumentNullException("fileName");
        }
        if (!File.Exists(fileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExists, fileName);
        }
        return fConverter.CreateDocument(fileName);
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorLoadDocument(fileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvert",
          SR.ErrorLoadDocument(fileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Accepts only the DocBridgeDocument type that LoadDocument returns. Null or any other
    /// implementation is traced and rejected before the try block.
    /// </summary>
    public void AddDocument(IOdinStreamDocument document)
    {
      DocBridgeDocument doc = document as DocBridgeDocument;
      if (doc == null)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorInvalidDocumentClass);
        throw new OdinRuntimeException("OdinFileConvert", "FileConvert",
          SR.ErrorInvalidDocumentClass);
      }
      try
      {
        if (doc == null)
        {
          throw new InvalidOperationException(SR.ErrorInvalidDocumentClass);
        }
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDokument(doc.FileName));
        IsConverterInitialized();
        fConverter.AddDocument(doc);
        fFilesConverted++;
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDokumentDone(doc.FileName));
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocument(doc.FileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvert",
          SR.ErrorConvertDocument(doc.FileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Closes the session and leaves fFilesConverted unchanged, so NumberOfFilesConverted keeps
    /// reporting this session's count until the next Start.
    /// </summary>
    public void End()
    {
      try
      {
        TraceSource.TraceInformation(SR.TraceInfoFileConvertEnd(fFilesConverted));
        if (fConverter == null)
        {
          throw new InvalidOperationException(SR.ErrorFileConvertNotInitialized);
        }
        // The output name is read before the converter is closed and released, because it is
        // needed for the delete below.
        string fileName = fConverter.OutputFileName;
        fConverter.WriteTrace(string.Format("ConvertEnd, {0} file/s.", fFilesConverted));
        fConverter.Close();
        fConverter = null;
        // A session that received no files leaves no output file behind.
        if ((fFilesConverted == 0) && (File.Exists(fileName)))
        {
          File.Delete(fileName);
        }
      }
      catch (Exception ex)
      {
        // Building this message calls ComponentName, which throws again if no process manager is
        // attached.
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocument(string.Empty, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvertFinalize",
          SR.ErrorFinalize(ComponentName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Converts one file with singlePage false and no converter options.
    /// </summary>
    public void ConvertSingleFile(string inputFileName, string outputFileName)
    {
      ConvertSingleFile(inputFileName, outputFileName, false, string.Empty);
    }

    public void ConvertSingleFile(string inputFileName, string outputFileName, bool singlePage)
    {
      ConvertSingleFile(inputFileName, outputFileName, singlePage, string.Empty);
    }

    public void ConvertSingleFile(string inputFileName, string outputFileName, bool singlePage, string convertOptions)
    {
      InternalConvertSingleFile(inputFileName, outputFileName, singlePage, convertOptions);
    }

    /// <summary>
    /// Renders an XDoc file to XPS through the rendition producer for the XDocDocument type. The
    /// producer factory is created on the first call.
    /// </summary>
    public void ConvertXDocToXps(string xDocFileName, string xpsOutputFileName)
    {
      try
      {
        if (string.IsNullOrEmpty(xDocFileName))
        {
          throw new ArgumentNullException("xDocFileName");
        }
        if (string.IsNullOrEmpty(xpsOutputFileName))
        {
          throw new ArgumentNullException("xpsOutputFileName");
        }
        if (!File.Exists(xDocFileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExist(xDocFileName), xDocFileName);
        }

        OdinRenditionProducer producer = ProducerFactory.GetRenditionProducer(DocumentType.XDocDocument);
        producer.CreateRendition(xDocFileName, xpsOutputFileName);
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "xDocConvertError",
          SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Uses an empty encoding string and the platform newline; how the empty encoding is treated is
    /// decided by DocXConverter.ConvertToText.
    /// </summary>
    public void ConvertXDocToText(string xDocFileName, string txtOutputFileName)
    {  
      ConvertXDocToText(xDocFileName, txtOutputFileName, "", Environment.NewLine);
    }

    public void ConvertXDocToText(string xDocFileName, string txtOutputFileName, string encoding)
    {  
      ConvertXDocToText(xDocFileName, txtOutputFileName, encoding, Environment.NewLine);
    }

    /// <summary>
    /// Writes the extracted text to txtOutputFileName after checking both names and that the input
    /// exists.
    /// </summary>
    public void ConvertXDocToText(string xDocFileName, string txtOutputFileName, string encoding, string newLine)
    {
      try
      {
        if (string.IsNullOrEmpty(xDocFileName))
        {
          throw new ArgumentNullException("xDocFileName");
        }
        if (string.IsNullOrEmpty(txtOutputFileName))
        {
          throw new ArgumentNullException("txtOutputFileName");
        }
        if (!File.Exists(xDocFileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExist(xDocFileName), xDocFileName);
        }
 
        DocXConverter.ConvertToText(xDocFileName, txtOutputFileName, encoding, newLine);
       }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "xDocConvertError",
          SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message), ex);
      }
    }

    public string ConvertXDocToString(string xDocFileName)
    {
      return ConvertXDocToString(xDocFileName, Environment.NewLine);
    }

    /// <summary>
    /// Returns the text instead of writing a file. The same newLine value is passed as both
    /// DocXToTextOptions arguments.
    /// </summary>
    public string ConvertXDocToString(string xDocFileName, string newLine)
    {
      try
      {
        if (string.IsNullOrEmpty(xDocFileName))
        {
          throw new ArgumentNullException("xDocFileName");
        }
        if (!File.Exists(xDocFileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExist(xDocFileName), xDocFileName);
        }

        DocXToTextOptions options = new DocXToTextOptions(newLine, newLine);

        return DocXConverter.ConvertToText(xDocFileName, options);
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "xDocConvertError",
          SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Plain HTML conversion, not the mail variant.
    /// </summary>
    public void ConvertXDocToHtml(string xDocFileName, string htmlOutputFileName, bool saveImages)
    {
      ConvertXDocToHtml(xDocFileName, htmlOutputFileName, saveImages, false);
    }

    public void ConvertXDocToHtml(string xDocFileName, string htmlOutputFileName, bool saveImages, bool isHtmlMail)
    {
      try
      {
        if (string.IsNullOrEmpty(xDocFileName))
        {
          throw new ArgumentNullException("xDocFileName");
        }
        if (string.IsNullOrEmpty(htmlOutputFileName))
        {
          throw new ArgumentNullException("htmlOutputFileName");
        }
        if (!File.Exists(xDocFileName))
        {
          throw new FileNotFoundException(SR.ErrorFileNotExist(xDocFileName), xDocFileName);
        }
        // The mail path ignores saveImages.
        if (isHtmlMail)
        {
          DocXConverter.ConvertToHtmlMail(xDocFileName, htmlOutputFileName);  
        }
        else
        {
          DocXConverter.ConvertToHtmlAndSaveToFile(xDocFileName, htmlOutputFileName, saveImages);
        }
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "xDocConvertError",
          SR.ErrorConvertDocumentXDoc(xDocFileName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Pass-through with no tracing or wrapping, so exceptions from the signer factory reach the
    /// caller unchanged. The same holds for the certificate-store overload below.
    /// </summary>
    public IOdinPdfSigner CreatePdfSigner(string pfxFileName, string password)
    {
      return OdinPdfSigner.CreatePdfSigner(pfxFileName, password);
    }

    public IOdinPdfSigner CreatePdfSigner(OdinStoreName storeName, OdinStoreLocation storeLocation, OdinX509FindType findType, object findValue, bool validOnly)
    {
      return OdinPdfSigner.CreatePdfSigner(storeName, storeLocation, findType, findValue, validOnly);
    }

    /// <summary>
    /// Opens a DOC session with empty converter options.
    /// </summary>
    public void StartDocConvert(int wordRestart, bool showWord)
    {
      StartDocConvert(wordRestart, showWord, string.Empty);
    }

    /// <summary>
    /// Opens the DOC-to-DOCX session and hands wordRestart, showWord and options unchanged to
    /// DocToDocXConverter.Initialize.
    /// </summary>
    public void StartDocConvert(int wordRestart, bool showWord, string options)
    {
      try
      {
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDocStart(wordRestart, showWord));
        // Only one DOC session can be open at a time, so EndDocConvert must run before another
        // start.
        if (fDocConverter != null)
        {
          throw new InvalidOperationException(SR.ErrorFileConvertAlreadyInitialized);
        }
        fDocConverter = new DocToDocXConverter();
        fDocConverter.Initialize(wordRestart, showWord, options);
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertInitialize(ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvertInitialize",
          SR.ErrorConvertInitialize(ex.Message), ex);
      }
    }

    /// <summary>
    /// Closes the DOC session and clears it so StartDocConvert can run again. Calling it with no
    /// open session throws.
    /// </summary>
    public void EndDocConvert()
    {
      try
      {
        TraceSource.TraceInformation(SR.TraceInfoDocFileConvertEnd);
        if (fDocConverter == null)
        {
          throw new InvalidOperationException(SR.ErrorFileConvertNotInitialized);
        }
        fDocConverter.Close();
        fDocConverter = null;
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorFinalize(ComponentName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "FileConvertFinalize",
          SR.ErrorFinalize(ComponentName, ex.Message), ex);
      }
    }

    /// <summary>
    /// Converts one file within the open DOC session, passing both names straight to the converter
    /// without checking them first.
    /// </summary>
    public void ConvertDocToDocX(string docFileName, string docXFileName)
    {
      try
      {
        if (fDocConverter == null)
        {
          throw new InvalidOperationException(SR.ErrorFileConvertNotInitialized);
        }
        TraceSource.TraceInformation(SR.TraceInfoFileConvertDokument(docFileName));
        fDocConverter.ConvertDocument(docFileName, docXFileName);
      }
      catch (Exception ex)
      {
        TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 10, SR.ErrorConvertDocumentXDoc(docFileName, ex.Message));
        throw new OdinRuntimeException("OdinFileConvert", "xDocConvertError",
          SR.ErrorConvertDocumentDoc(docFileName, ex.Message), ex);
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each read resolves repository variables in the stored value, while the setter stores the raw
    /// value. The getter therefore needs the component to be attached to a process.
    /// </summary>
    public string LicenceFileName
    {
      get
      { return ResolveVariable(fLicenceFileName); }
      set
      { fLicenceFileName = value; }
    }

    /// <summary>
    /// Resolved on each read in the same way as LicenceFileName.
    /// </summary>
    public string ProfilePath
    {
      get
      { return ResolveVariable(fProfilePath); }
      set
      { fProfilePath = value; }
    }

    /// <summary>
    /// Reading returns a newly built unique name, not the stored value. For example, setting
    /// "x.log" and then reading gives "x_&lt;ProcessId&gt;_&lt;ComponentName&gt;_&lt;pid&gt;.log".
    /// </summary>
    public string TraceFileName
    {
      get
      { return CreateUniqueTraceFileName(); }
      set
      { fTraceFileName = value; }
    }

    public OdinTraceLevel TraceLevel
    {
      get
      { return fTraceLevel; }
      set
      { fTraceLevel = value; }
    }

    /// <summary>
    /// Used as the file extension without a leading dot. A change affects the next Start or single
    /// conversion, not an already open session.
    /// </summary>
    public string OutputFormat
    {
      get
      { return fOutputFormat; }
      set
      { fOutputFormat = value; }
    }

    /// <summary>
    /// Number of files added in the current or most recent session.
    /// </summary>
    public int NumberOfFilesConverted
    {
      get { return fFilesConverted; }
    } 
    #endregion
  }

}
