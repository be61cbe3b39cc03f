/*
 * Implements a WCF service contract that lets remote clients act on processes, stacks, envelopes,
 * jobs and correspondence records stored in a database reached through a repository-defined alias.
 * Most operations take a system OID and an alias name and resolve a DatabaseAlias through the
 * RepositoryService property. They then build a business-facade object (ProcessSystem,
 * StackSystem, OdinStack, OdinJob or BomSystem) for that alias and user id, and forward one call
 * to it. The repository service is found as an extension of the current WCF host, and the client
 * user stored by SetClientUser is handed to it each time it is fetched. Caught exceptions become
 * an integer return code plus the exception message in an out string, and full details go to the
 * "odin" trace source.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.PeerResolvers;
using System.Xml;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Foundation;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;

namespace IxleRen.OWS
{
    /// <summary>
    /// Int-returning action operations use 0 for success and leave their out result empty. When an
    /// exception is caught, result carries its message, and the return value is the facade's error
    /// code or UnexpectedError. The only instance state is the client user passed to SetClientUser.
    /// </summary>
    public class OWSService : IOWSService
    {
        #region constants

        /// <summary>
        /// Returned for any caught exception outside the facade exception type a method handles
        /// specifically. This includes ArgumentException from alias validation, FormatException or
        /// OverflowException from Convert.ToInt64, and a missing repository provider.
        /// </summary>
        const int UnexpectedError = -100;

        #endregion

        /// <summary>
        /// Client identity received through SetClientUser and pushed into the repository service
        /// whenever RepositoryService is read. It stays null until SetClientUser is called, and in
        /// that case null is what gets passed on.
        /// </summary>
        private CalvetroUserInfo _clientCalvetroUserInfo = null;

        /// <summary>
        /// Looks the provider up on each read from the host of the current WCF operation rather
        /// than caching it. It can therefore only be used while a call is in progress, because
        /// OperationContext.Current is null outside one.
        /// </summary>
        private IRepositoryService RepositoryService
        {
            get
            {
                IRuntimeRepositoryServiceProvider repServiceProvider =
                    OperationContext.Current.Host.Extensions.Find<IRuntimeRepositoryServiceProvider>();

                // Without the provider extension registered on the host there is no repository to
                // resolve aliases. An alias-based operation then fails here, and its generic catch
                // reports UnexpectedError with this message.
                if (repServiceProvider == null)
                {
                    throw new InvalidOperationException("repServiceProvider is null");
                }

                // The stored client user is applied to the repository service before it is
                // returned. The alias lookup that follows therefore runs with whatever user this
                // service instance last received, or with null.
                repServiceProvider.RepositoryService.SetClientUser(_clientCalvetroUserInfo);
                return repServiceProvider.RepositoryService;
            }
        }

        /// <summary>
        /// Writes the full exception, converted to XML, to the "odin" trace source at Error level
        /// with event id -1. It hands back only the message, which the calling operations place
        /// into their out result for the client.
        /// </summary>
        private static string LogException(Exception ex)
        {
            string result = IxleRen.Common.SystemFramework.Env.ConvertExceptionToXml(ex);

            IxleRen.Common.SystemFramework.CalvetroTraceSourceFactory.GetTraceSource("odin").TraceData(System.Diagnostics.TraceEventType.Error, -1, result);

            return ex.Message;
        }
        
        /// <summary>
        /// Resolves a named database alias within one system by asking the repository for a
        /// not-deleted ObjectRepositoryDatabaseAlias reference. The reference carries the alias
        /// name and the system OID; the -1, empty string and false arguments are passed as they
        /// stand.
        /// </summary>
        private DatabaseAlias LoadDbAliasFromRepository(string systemOid, string dbAliasName)
        {
            // Both checks run before the repository is touched. A null or empty argument raises
            // ArgumentException, which the calling operations catch and report as UnexpectedError
            // with the message in result.
            if (string.IsNullOrEmpty(systemOid))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("systemOID"));
            }

            if (string.IsNullOrEmpty(dbAliasName))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("dbAliasName"));
            }

            // Reading RepositoryService here is what triggers the host extension lookup and
            // applies the client user, so an alias lookup always runs with the current stored
            // user.
            return RepositoryService.GetDatabaseAlias(new RepositoryReference(dbAliasName, -1, string.Empty,
                                                                              IxleRenObjectType.ObjectRepositoryDatabaseAlias,
                                                                              RepositoryReferenceType.NotDeleted,
                                                                              systemOid), false);
        }

        #region IOWSService Members
        
        /// <summary>
        /// Touches neither the repository nor the client user and returns a fixed string. It
        /// answers even when the host has no repository provider extension.
        /// </summary>
        public string Ping()
        {
            return "Odin .NET Webservice";
        }

        /// <summary>
        /// Runs the configuration tester, then writes a fixed test exception through LogException
        /// so the log output can be checked. It returns the tester's XML report with a Notice
        /// element pointing the reader at that log entry.
        /// </summary>
        public string CheckInstallation()
        {
            string result;

            try
            {
                XmlDocument tempResult;
                // Check fills tempResult through its out parameter; the report document comes from
                // there, not from a return value.
                new IxleRen.Odin.BusinessFacade.ConfigurationTester().Check(out tempResult);

                // Logged before the report is serialized, so the test entry reaches the trace
                // source even if a later step in this method fails.
                LogException(new Exception("This is a 'Test'-Exception for testing... - please ignore"));

                // The Notice is appended under the report's root element, and only when Check
                // produced a document.
                if (tempResult != null)
                {
                    XmlNode notice = tempResult.CreateElement("Notice");
                    notice.InnerText =
                        "An Exception was written to the log - please check the trace-file or/and event-log for successful logging";
                    tempResult.DocumentElement.AppendChild(notice);
                }

                // XmlDocument.Save to a StringWriter yields the report as a string, and the XML
                // declaration names the writer's encoding, which for StringWriter is UTF-16.
                using (StringWriter writer = new StringWriter())
                {
                    tempResult.Save(writer);
                    result = writer.ToString();
                }

                return result;
            }
            catch (Exception ex)
            {
                // On failure the caller gets only the exception message in place of the XML
                // report, so the returned string alone does not mark an error. The full details
                // are in the trace source.
                return LogException(ex);
            }
        }

        #region ProcessSystem

        /// <summary>
        /// Alias lookup, facade construction and the call share one try block, so a failure at any
        /// of those steps comes back through the same codes. An OdinException gives its ErrorCode,
        /// and anything else gives UnexpectedError, with the message in result. procIndex is
        /// forwarded as a string without parsing.
        /// </summary>
        public int SuspendDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            int executionResult = 0;
            result = string.Empty;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.SuspendDirectPrintStackOfProcess(procIndex);
            }
            catch (OdinException ex)
            {

                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Unlike the direct-print variant, this catches OdinBusinessFacadeException and returns
        /// its StoredProcedureErrorCode. Any other exception, including an OdinException that is
        /// not an OdinBusinessFacadeException, yields UnexpectedError.
        /// </summary>
        public int SuspendProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            int executionResult = 0;
            result = string.Empty;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                // The first argument is passed as null, as in the other ProcessSystem state
                // changes that take it.
                procSystem.SuspendProcess(null, procIndex);
            }
            catch (OdinBusinessFacadeException ex)
            {
                result = LogException(ex);
                executionResult = ex.StoredProcedureErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Counterpart of SuspendDirectPrintStackOfProcess with the same error mapping:
        /// OdinException.ErrorCode, or UnexpectedError for anything else.
        /// </summary>
        public int ResumeDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            int executionResult = 0;
            result = string.Empty;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.ResumeDirectPrintStackOfProcess(procIndex);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// newState is forwarded unchanged to ProcessSystem.ResumeProcess, with no range check at
        /// this level. Errors come back as OdinBusinessFacadeException.StoredProcedureErrorCode or
        /// as UnexpectedError.
        /// </summary>
        public int ResumeProcess(string systemOId, string dbAlias, string userId, string procIndex, int newState, out string result)
        {
            int executionResult = 0;
            result = string.Empty;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.ResumeProcess(null, procIndex, newState);
            }
            catch (OdinBusinessFacadeException ex)
            {
                result = LogException(ex);
                executionResult = ex.StoredProcedureErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// Removes the direct print stack of the given process through ProcessSystem. Failures map
        /// through OdinException.ErrorCode, and all others map to UnexpectedError.
        /// </summary>
        public int DeleteDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;
            
            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.DeleteDirectPrintStackOfProcess(procIndex);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// Reports OdinBusinessFacadeException through its stored-procedure error code, so when the
        /// facade raises that type the caller receives the database's own code.
        /// </summary>
        public int DeleteProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.DeleteProcess(null, procIndex);
            }
            catch (OdinBusinessFacadeException ex)
            {
                result = LogException(ex);
                executionResult = ex.StoredProcedureErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Maps OdinException to its ErrorCode. DeleteProcess catches a different exception type,
        /// so codes from the two methods come from different properties.
        /// </summary>
        public int MoveProcessToError(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.MoveProcessToError(null, procIndex);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// Abandons the process through ProcessSystem with a null first argument. An OdinException
        /// yields its ErrorCode; any other exception yields UnexpectedError.
        /// </summary>
        public int AbandonProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.AbandonProcess(null, procIndex);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Resubmits the process identified by the unparsed procIndex string. The error mapping is
        /// the OdinException.ErrorCode one, with the message in result.
        /// </summary>
        public int ResubmitProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.ResubmitProcess(null, procIndex);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// Like UnlockStack, reports OdinBusinessFacadeException by its stored-procedure code
        /// rather than by OdinException.ErrorCode.
        /// </summary>
        public int UnlockProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                procSystem.UnlockProcess(null, procIndex);
            }
            catch (OdinBusinessFacadeException ex)
            {
                result = LogException(ex);
                executionResult = ex.StoredProcedureErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            
            return executionResult;
        }

        /// <summary>
        /// Takes the process attributes as serialized XML and deserializes them into
        /// ProcessAttributes inside the try. Malformed XML is therefore reported like any other
        /// failure: UnexpectedError, unless the deserializer raises an OdinException.
        /// </summary>
        public int SetProcessPrinter(string systemOId, string dbAlias, string userId, string xmlInput, out string result)
        {
            int executionResult = 0;
            result = string.Empty;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                // Deserialization runs after the alias has been loaded, so an alias error is
                // reported before any problem in the XML input.
                ProcessAttributes procAttributes = XmlSerializerUtils.DeserializeFromString<ProcessAttributes>(xmlInput);
                procSystem.SetProcessPrinter(procAttributes);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        #endregion

        #region OdinJob

        /// <summary>
        /// Returns the document as Base64 text in result and its type in docType. result needs no
        /// default, because both the out argument of GetDocumentAsBase64String and each catch block
        /// assign it.
        /// </summary>
        public int DownloadDocument(string systemOId, string dbAlias, string userId, string jobIndex, out string result, out int docType)
        {
            // -1 marks that no document type was determined. It is what the caller sees when the
            // call fails before docType has been set.
            docType = -1;// no document type
            int executionResult = 0;

            try
            {
                ProcessSystem procSystem = new ProcessSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                // jobIndex is parsed with Convert.ToInt64: "17" becomes 17 and a null string
                // becomes 0. Text such as "abc" throws FormatException, which is returned as
                // UnexpectedError.
                procSystem.GetDocumentAsBase64String(Convert.ToInt64(jobIndex), out result, out docType);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            return executionResult;
        }


        /// <summary>
        /// Fetches the job's rendition through OdinJob and returns it Base64-encoded in result. On
        /// failure result holds the error message instead, so only the return code tells the two
        /// apart.
        /// </summary>
        public int DownloadJobRenditionFile(string systemOId, string dbAlias, string userId, string jobIndex, out string result)
        {
            int executionResult = 0;

            try
            {
                OdinJob job = new OdinJob(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                result = job.GetRenditionAsBase64String(Convert.ToInt64(jobIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        #endregion

        #region StackSystem

        /// <summary>
        /// Returns one file belonging to a stack as Base64 text, selected by fileType. id is used
        /// only for image and additional-document files, where it is the 1-based position in the
        /// stream's list.
        /// </summary>
        public int DownloadStackStreamFile(string systemOId, string dbAlias, string userId, string stackIndex, int fileType, int id, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            // Valid fileType values are 0 through 3 inclusive; after this check they are cast
            // straight to OdinStreamFileType.
            const int firstFileTypeIndex = 0;
            const int lastFileTypeIndex = 3;

            try
            {
                // The non-short-circuit | evaluates both comparisons and gives the same outcome as
                // ||. Values such as -1 or 4 throw ArgumentOutOfRangeException, which is returned
                // as UnexpectedError with its message.
                if (fileType < firstFileTypeIndex | fileType > lastFileTypeIndex)
                {
                    throw new ArgumentOutOfRangeException("fileType", fileType, SR.ErrorFileType);
                }
                OdinStreamFileType type = (OdinStreamFileType)fileType;
                
                // The stack object is created only after fileType has passed the range check, so
                // an invalid type fails before any alias lookup.
                OdinStack stack = new OdinStack(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                switch (type)
                {
                    // Stream files and print files differ only in the boolean passed to
                    // GetStreamAsBase64String: false for StreamFile, true for PrintFile.
                    case OdinStreamFileType.StreamFile:
                        result = stack.GetStreamAsBase64String(Convert.ToInt64(stackIndex), false);
                        break;
                    case OdinStreamFileType.PrintFile:
                        result = stack.GetStreamAsBase64String(Convert.ToInt64(stackIndex), true);
                        break;
                    case OdinStreamFileType.ImageFile:
                    // Images and additional documents are resolved in three steps. The stack's
                    // stream file name is fetched with the same false flag used for StreamFile,
                    // the stream is opened to pick the path at position id, and that path is
                    // loaded as Base64.
                    case OdinStreamFileType.AdditionalDocument:
                            //load stream first
                            string streamFile = stack.GetStreamFileName(Convert.ToInt64(stackIndex), false);

                            //get index from id
                            string additionalStreamFilePath = GetAdditionalStreamFileById(streamFile, id, type);

                            //get string fromFile
                            result = stack.LoadFileAsBase64String(additionalStreamFilePath);
                        break;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Opens the stream file read-only and returns the stored path of the id-th image or
        /// additional document, counting from 1. With three images, id 3 maps to index 2 and is
        /// returned, while id 0 (index -1) and id 4 (index 3) both throw.
        /// </summary>
        private string GetAdditionalStreamFileById(string streamFileName, int id, OdinStreamFileType fileType)
        {
            // The stream and its info object are both disposed when the lookup returns or throws.
            using (OdinXmlStream stream = new OdinXmlStream())
            {
                stream.Open(streamFileName, OdinStreamMode.ReadOnly);

                using (OdinStreamInfo info = stream.GetStreamInfos())
                {
                    // Any file type other than AdditionalDocument reads the image list;
                    // DownloadStackStreamFile passes only ImageFile or AdditionalDocument.
                    ReadOnlyCollection<string> collection = (fileType == OdinStreamFileType.AdditionalDocument)
                                                                ? info.AdditionalDocuments
                                                                : info.Images;
                    //this list starts with 0
                    int index = id - 1;

                    // An empty list makes every id fail this check. The message names the file
                    // type and the 1-based id the client sent.
                    if (index < 0 | index >= collection.Count)
                    {
                        throw
                            new ArgumentOutOfRangeException("id",
                                                            SR.ErrorLoadStreamRessource(fileType.ToString(), id));
                    }

                    // The returned value is a file path taken from the stream's metadata, which
                    // the caller then loads through OdinStack.LoadFileAsBase64String.
                    return collection[index];
                }
            }
        }

        /// <summary>
        /// Parses stackIndex into a long and suspends the stack through StackSystem. Errors map via
        /// OdinException.ErrorCode, and parse failures map to UnexpectedError.
        /// </summary>
        public int SuspendStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.SuspendStack(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Resumes a stack by its parsed index. A null stackIndex becomes 0 through Convert.ToInt64
        /// instead of failing, while an empty string throws FormatException.
        /// </summary>
        public int ResumeStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.ResumeStack(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Resubmits the stack through StackSystem with the same parse-then-call pattern and
        /// OdinException error mapping as the other stack operations.
        /// </summary>
        public int ResubmitStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.ResubmitStack(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Calls StackSystem.ResumeStackForStreaming rather than ResumeStack; the index parsing and
        /// error mapping are the same.
        /// </summary>
        public int ResumeStackForStreaming(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.ResumeStackForStreaming(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Deletes the stack identified by the parsed index. A value beyond the range of long
        /// throws OverflowException, which is reported as UnexpectedError.
        /// </summary>
        public int DeleteStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.DeleteStack(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// jobState is forwarded as an int without validation at this level, together with the
        /// parsed stack index.
        /// </summary>
        public int FreeStack(string systemOId, string dbAlias, string userId, string stackIndex, int jobState, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.FreeStack(Convert.ToInt64(stackIndex), jobState);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Moves the stack to the error state through StackSystem, reporting
        /// OdinException.ErrorCode on failure.
        /// </summary>
        public int MoveStackToError(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.MoveStackToError(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Abandons the stack by parsed index, with errors mapped as in the other StackSystem
        /// calls.
        /// </summary>
        public int AbandonStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.AbandonStack(Convert.ToInt64(stackIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Passes null as the first argument and maps OdinBusinessFacadeException to its
        /// stored-procedure code. The surrounding stack operations use OdinException.ErrorCode
        /// instead.
        /// </summary>
        public int UnlockStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.UnlockStack(null, Convert.ToInt64(stackIndex));
            }
            catch (OdinBusinessFacadeException ex)
            {
                result = LogException(ex);
                executionResult = ex.StoredProcedureErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Envelope operations take an envelope index instead of a stack index, but follow the same
        /// parse-then-call pattern on StackSystem.
        /// </summary>
        public int FreeEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.FreeEnvelope(Convert.ToInt64(envIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Moves the envelope identified by the parsed envIndex to error; failures map through
        /// OdinException.ErrorCode or to UnexpectedError.
        /// </summary>
        public int MoveEnvelopeToError(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.MoveEnvelopeToError(Convert.ToInt64(envIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Abandons a single envelope through StackSystem, with the same envIndex parsing rules as
        /// FreeEnvelope.
        /// </summary>
        public int AbandonEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.AbandonEnvelope(Convert.ToInt64(envIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Resubmits the envelope by parsed index; the message of any caught exception is placed in
        /// result.
        /// </summary>
        public int ResubmitEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.ResubmitEnvelope(Convert.ToInt64(envIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }
            return executionResult;
        }

        /// <summary>
        /// holdTime is handed to StackSystem unchanged, with no range check at this level.
        /// </summary>
        public int SetStackHoldtime(string systemOId, string dbAlias, string userId, string stackIndex, int holdTime, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.SetStackHoldtime(Convert.ToInt64(stackIndex), holdTime);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// priority is passed through as an int alongside the parsed stack index, without
        /// validation here.
        /// </summary>
        public int SetStackPriority(string systemOId, string dbAlias, string userId, string stackIndex, int priority, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.SetStackPriority(Convert.ToInt64(stackIndex), priority);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Builds a new stack from open jobs using the given filter, state, hold time, priority and
        /// printer data. jobIndizes is forwarded as the raw string, and no stack index is parsed
        /// here.
        /// </summary>
        public int CreateStackFromOpenJobs(string systemOId, string dbAlias, string userId, int state, string filterName, int holdtime,
                               int priority, string printerName, string printerOId, int printerType, bool directPrint, string jobIndizes, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                // printerType is cast to OdinPrinterType without checking that it names a defined
                // member, since a C# enum cast accepts any int.
                stackSystem.CreateStackFromOpenJobs(state, filterName, holdtime, priority, printerName, printerOId, (OdinPrinterType)printerType, directPrint, jobIndizes);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Both integers are cast directly to OdinStackType and OdinRetryOptions, so undefined
        /// values reach the facade as they are.
        /// </summary>
        public int SetStackType(string systemOId, string dbAlias, string userId, string stackIndex, int stackType, int retryOptions, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.SetStackType(Convert.ToInt64(stackIndex), (OdinStackType)stackType, (OdinRetryOptions)retryOptions);
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        #endregion

        #region OdinJob

        /// <summary>
        /// OdinJob is created in a using block, so it is disposed whether SetJobState succeeds or
        /// throws, before the catch blocks run. jobState is cast to OdinJobState unchecked.
        /// </summary>
        public int SetJobState(string systemOId, string dbAlias, string userId, string jobIndex, int jobState, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                using (OdinJob job = new OdinJob(LoadDbAliasFromRepository(systemOId, dbAlias), userId))
                {
                    job.SetJobState(Convert.ToInt64(jobIndex), (OdinJobState)jobState);
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// printerType is cast to OdinPrinterType as in CreateStackFromOpenJobs, and the job is
        /// disposed when the using block ends.
        /// </summary>
        public int SetJobPrinter(string systemOId, string dbAlias, string userId, string jobIndex, string printerName, string printerOId, int printerType, bool directPrint, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {                
                using (OdinJob job = new OdinJob(LoadDbAliasFromRepository(systemOId, dbAlias), userId))
                {
                    job.SetJobPrinter(Convert.ToInt64(jobIndex), printerName, printerOId, (OdinPrinterType)printerType,
                                      directPrint);
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        #endregion

        #region remove methods

        /// <summary>
        /// Both indexes are parsed with Convert.ToInt64, so a null index becomes 0 rather than
        /// failing. An empty string throws FormatException and gives UnexpectedError.
        /// </summary>
        public int RemoveEnvelope(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                stackSystem.RemoveEnvelope(Convert.ToInt64(stackIndex), Convert.ToInt64(envIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }

        /// <summary>
        /// Unlike RemoveEnvelope, a null or empty stack or envelope index is allowed here and
        /// mapped to -1. For example, stackIndex "" and envIndex "5" become (-1, 5). jobIndex still
        /// has to parse.
        /// </summary>
        public int RemoveJob(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, string jobIndex, out string result)
        {
            result = string.Empty;
            int executionResult = 0;

            try
            {
                StackSystem stackSystem = new StackSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                // string.IsNullOrEmpty is checked first so that an empty string never reaches
                // Convert.ToInt64, which would otherwise throw FormatException.
                long stackId = string.IsNullOrEmpty(stackIndex) ? -1 : Convert.ToInt64(stackIndex);
                long envId = string.IsNullOrEmpty(envIndex) ? -1 : Convert.ToInt64(envIndex);
                stackSystem.RemoveJob(stackId, envId, Convert.ToInt64(jobIndex));
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                executionResult = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                executionResult = UnexpectedError;
            }

            return executionResult;
        }
        #endregion

        #region client user info

        /// <summary>
        /// Stores the user for later repository access. The value is applied only when
        /// RepositoryService is next read, so it affects alias lookups made after this call on the
        /// same service instance.
        /// </summary>
        public void SetClientUser(CalvetroUserInfo userInfo)
        {
            _clientCalvetroUserInfo = userInfo;
        }

        #endregion

        #region BomSystem

        /// <summary>
        /// BomSystem operations report the number of affected records: more than zero returns 0,
        /// and zero or fewer returns -1. Exceptions map to OdinException.ErrorCode or to
        /// UnexpectedError.
        /// </summary>
        public int ResubmitCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId,  out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.ResubmitCorrespondence(Convert.ToInt64(correspondenceId));
                // For example, 1 affected record returns 0 and 0 records returns -1.
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    // This -1 carries no message in result, which sets it apart from the exception
                    // paths, where result holds the message.
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Sets a started correspondence into the error state and applies the same affected-records
        /// rule: 0 if any row changed, -1 if none.
        /// </summary>
        public int SetStartedCorrespondenceIntoErrorState(string systemOId, string dbAlias, string userId, string correspondenceId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.SetStartedCorrespondenceIntoErrorState(Convert.ToInt64(correspondenceId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Needs both the correspondence id and the request id, and parses each with
        /// Convert.ToInt64. A failure on either is reported as UnexpectedError before BomSystem is
        /// called.
        /// </summary>
        public int AbandonCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.AbandonCorrespondence(Convert.ToInt64(correspondenceId), Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Resubmits a print communication by parsed id; zero affected records returns -1 with an
        /// empty result.
        /// </summary>
        public int ResubmitPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.ResubmitPrintCommunication(Convert.ToInt64(communicationId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Moves a started print communication into the error state, returning 0 when at least one
        /// record changed.
        /// </summary>
        public int SetStartedPrintCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.SetStartedPrintCommunicationIntoErrorState(Convert.ToInt64(communicationId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Like AbandonCorrespondence, takes a second request id that is parsed alongside the
        /// communication id before the call.
        /// </summary>
        public int AbandonPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.AbandonPrintCommunication(Convert.ToInt64(communicationId), Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Resubmits an electronic communication; the return code follows the affected-records
        /// rule, and exceptions follow the usual mapping.
        /// </summary>
        public int ResubmitElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.ResubmitElectronicCommunication(Convert.ToInt64(communicationId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Puts a started electronic communication into the error state. -1 signals that no record
        /// matched, as opposed to -100 for an unexpected exception.
        /// </summary>
        public int SetStartedElectronicCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.SetStartedElectronicCommunicationIntoErrorState(Convert.ToInt64(communicationId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Abandons an electronic communication identified by communication and request ids, both
        /// parsed to long.
        /// </summary>
        public int AbandonElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.AbandonElectronicCommunication(Convert.ToInt64(communicationId), Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Resubmits a request by its parsed id through BomSystem, reporting 0 or -1 from the
        /// affected-record count.
        /// </summary>
        public int ResubmitRequest(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.ResubmitRequest(Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Moves a started request into the error state, returning -1 when the facade reports no
        /// affected records.
        /// </summary>
        public int SetStartedRequestIntoErrorState(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.SetStartedRequestIntoErrorState(Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        /// <summary>
        /// Abandons a request by parsed id. Unlike the correspondence and communication variants,
        /// it takes only the request id.
        /// </summary>
        public int AbandonRequest(string systemOId, string dbAlias, string userId, string requestId, out string result)
        {
            result = string.Empty;

            try
            {
                BomSystem stackSystem = new BomSystem(LoadDbAliasFromRepository(systemOId, dbAlias), userId);
                int noOfAffectedRecords = stackSystem.AbandonRequest(Convert.ToInt64(requestId));
                if (noOfAffectedRecords > 0)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (OdinException ex)
            {
                result = LogException(ex);
                return ex.ErrorCode;
            }
            catch (Exception ex)
            {
                result = LogException(ex);
                return UnexpectedError;
            }
        }

        #endregion
        #endregion
    }
}
