/*
 * Bundles claimed print communications into envelope records. The configuration methods each set
 * one part of the configuration, and most of them may be called only once until ClearConfiguration
 * resets them. Run first checks that an outsourcing printer, a postage definition and a channel
 * are configured. It then claims matching process records in one transaction, measures their
 * documents, groups them into bundles by XPath values, and sorts each bundle. After that it
 * optionally composes cover letters, assigns porto classes and stores each bundle in its own
 * transaction. If any step fails, the claimed communications that have no EnvelopeId yet are
 * marked as erroneous in the database, and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.XPath;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Security.Types;
using IxleRen.Common.Utils;
using System.Diagnostics;

namespace IxleRen.CCM
{
    /// <summary>
    /// Central component in the CCM workflow. Given a database filter, the component reads all
    /// PrintCommunication records that match this filter, produces envelopes of similar printed
    /// documents (i.e., for each individual job in a print communication, the pagecount, used
    /// paper, duplexing setting and target printers are similar) and sorts then in some
    /// reasonable (configurable) way. The result of this - in case of success - is a number of
    /// PrintEnvelope database records and the job records of all print communications sorted into
    /// the PrintEnvelopes. Created envelopes may also contain a cover letter, if required by the
    /// selected channel settings. A container object with methods to set all required
    /// configuration settings is provided.
    /// </summary>
    public class BundlingComponent : ComponentWithContext, IBundling
    {
        /// <summary>
        /// Every exception raised by this component carries this category, so callers can tell
        /// bundling failures apart from others.
        /// </summary>
        private const string CcmBundlingCategory = "Bundling";

        /// <summary>
        /// Each token names the step that failed: configuration, user lookup, selection, measuring,
        /// sorting, porto assignment or the database write.
        /// </summary>
        private const string ErrorTokenInvalidConfiguration = "InvalidConfiguration";
        private const string ErrorTokenMissingUser = "MissingUser";
        private const string ErrorTokenInputSelection = "InputSelectionFailed";
        private const string ErrorTokenMeasureCommunication = "MeasureCommunicationFailed";
        private const string ErrorTokenSortBundle = "SortBundleFailed";
        private const string ErrorTokenPortoAssignment = "PortoAssignmentFailed";
        private const string ErrorTokenDatabaseUpdate = "UpdatingDatabaseFailed";

        /// <summary>
        /// A PrintCommunicationId of -1 and null strings mean "not configured". The SelectBy
        /// methods test these values to reject a second configuration of the same criterion.
        /// Because this is a mutable struct held in a field, assigning to its properties changes
        /// the stored filter directly.
        /// </summary>
        private BundlingSelectBy _selectBy =
            new BundlingSelectBy
            {
                PrintCommunicationId = -1,
                RequestReference = null,
                CorrespondenceReference = null,
                CommunicationLabel = null,
                ChannelOId = null,
                OrganisationalMetadataKey = null,
                OrganisationalMetadataValue = null
            };

        /// <summary>
        /// Keeps the resolved channel, not just its ObjectId. AddChannelCoverLetter reads its cover
        /// letter settings, and each Bundle receives it.
        /// </summary>
        private Channel _selectByChannel;

        /// <summary>
        /// -1 means no limit was configured. That value is passed unchanged to the selection query.
        /// </summary>
        private int _selectAtMost = -1;
        /// <summary>
        /// Compiled once at configuration time. The values they yield for a communication form its
        /// grouping key.
        /// </summary>
        private readonly List<XPathExpression> _groupBy = new List<XPathExpression>();
        /// <summary>
        /// Criteria are kept in the order the SortBy methods were called and are handed to each
        /// bundle as one list.
        /// </summary>
        private readonly List<SortingCriterion> _sortBy = new List<SortingCriterion>();

        /// <summary>
        /// Holds the ObjectId as resolved by the repository. Run checks this value to decide
        /// whether a printer is configured.
        /// </summary>
        private string _outsourcingPrinterOId;
        private PrinterManager _printerManager;

        /// <summary>
        /// Holds the resolved postage definition ObjectId. Run checks this value to decide whether
        /// a postage definition is configured.
        /// </summary>
        private string _postageDefinitionOId;
        private PostageDefinitionManager _postageDefinitionManager;
        /// <summary>
        /// Cover letter flag for groups of more than one communication. It is set to true only by
        /// AddChannelCoverLetter.
        /// </summary>
        private bool _addCoverLetterForMore;
        /// <summary>
        /// Cover letter flag for single-communication groups. It copies the alsoForSingletons
        /// argument.
        /// </summary>
        private bool _addCoverLetterForOne;
        private int _coverLetterPageCount = -1;
        /// <summary>
        /// Built by Run from the channel's cover letter form when cover letters are enabled, and
        /// reset to null by ClearConfiguration.
        /// </summary>
        private PrintMetrics _reservedForCoverLetter;

        /// <summary>
        /// The UserId attribute of the calling principal. It is written with each envelope in
        /// UpdateDatabase.
        /// </summary>
        private string _user;

        /// <summary>
        /// Reads the user from the thread principal. It must run before Run, because UpdateDatabase
        /// stores _user with every envelope.
        /// </summary>
        protected override void LoadPrivate()
        {
            // Any principal that is not an ICalvetroPrincipal is treated as no user at all.
            ICalvetroPrincipal calvetroPrincipal = System.Threading.Thread.CurrentPrincipal as ICalvetroPrincipal;
            if (calvetroPrincipal == null)
            {
                throw new IxleRenException(CcmBundlingCategory, ErrorTokenMissingUser, "Unable to determine current user.");
            }
            // The "UserId" attribute is the identity recorded for the envelopes this instance
            // creates.
            _user = calvetroPrincipal.User.GetAttribute("UserId");
        }

        protected override void CleanupPrivate(bool disposing) { }

        #region Static configuration methods

        /// <summary>
        /// Forward constructor of ComponentWithContext to the outside.
        /// </summary>
        public BundlingComponent() : base(false) { }

        /// <summary>
        /// Builds an instance around a given context and calls LoadPrivate directly, so the
        /// principal is read at construction time.
        /// </summary>
        public static BundlingComponent CreateTestInstance(CcmContext context)
        {
            BundlingComponent instance = new BundlingComponent(context);
            instance.LoadPrivate();
            return instance;
        }

        private BundlingComponent(CcmContext context) : base(context) { }

        /// <summary>
        /// Reset all configurable settings to their default value.
        /// </summary>
        public void ClearConfiguration()
        {
            // Replaces the whole filter struct, so every selection criterion is back at its unset
            // value and each SelectBy method can be used again. _user is not reset.
            _selectBy =
                new BundlingSelectBy
                {
                    PrintCommunicationId = -1,
                    RequestReference = null,
                    CorrespondenceReference = null,
                    CommunicationLabel = null,
                    ChannelOId = null,
                    OrganisationalMetadataKey = null,
                    OrganisationalMetadataValue = null
                };
            _selectByChannel = null;

            _selectAtMost = -1;
            _groupBy.Clear();
            _sortBy.Clear();

            _outsourcingPrinterOId = null;
            _printerManager = null;

            _postageDefinitionOId = null;
            _postageDefinitionManager = null;

            _addCoverLetterForMore = false;
            _addCoverLetterForOne = false;
            _coverLetterPageCount = -1;
            _reservedForCoverLetter = null;
        }

        /// <summary>
        /// Select print communications to create bundles for by their database ID.
        /// </summary>
        public void SelectByPrintCommunicationId(long printCommunicationId)
        {
            // -1 is the unset value, so any other stored ID means this criterion was already
            // configured.
            if (_selectBy.PrintCommunicationId != -1)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByPrintCommunicationId may only be configured once. Use ClearConfiguration first.");
            }
            // Only positive IDs are accepted. This also keeps -1 from being stored and silently
            // read back as "unset".
            if (printCommunicationId <= 0)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Printcommunication identifier to select by may not be less or equal than 0.");
            }

            _selectBy.PrintCommunicationId = printCommunicationId;
        }

        /// <summary>
        /// Select print communications to create bundles for by their request reference.
        /// </summary>
        public void SelectByRequestReference(string reference)
        {
            // A non-empty stored reference counts as configured, so the empty string can never be
            // set here.
            if (!string.IsNullOrEmpty(_selectBy.RequestReference))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByRequestReference may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(reference))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Request reference to select by may not be null or empty.");
            }

            _selectBy.RequestReference = reference;
        }

        /// <summary>
        /// Select print communications to create bundles for by their correspondence reference.
        /// </summary>
        public void SelectByCorrespondenceReference(string reference)
        {
            // Same once-only rule as the request reference: a non-empty stored value means it is
            // already configured.
            if (!string.IsNullOrEmpty(_selectBy.CorrespondenceReference))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByCorrespondenceReference may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(reference))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Correspondence reference to select by may not be null or empty.");
            }

            _selectBy.CorrespondenceReference = reference;
        }

        /// <summary>
        /// Select print communications to create bundles for by their communication label.
        /// </summary>
        public void SelectByCommunicationLabel(string label)
        {
            // Same once-only rule: a non-empty stored label means it is already configured.
            if (!string.IsNullOrEmpty(_selectBy.CommunicationLabel))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByCommunicationLabel may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(label))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Communication label to select by may not be null or empty.");
            }

            _selectBy.CommunicationLabel = label;
        }

        /// <summary>
        /// Select print communications to create bundles for by their channel name.
        /// </summary>
        public void SelectByChannelName(string channelName)
        {
            // The check uses the channel object rather than _selectBy.ChannelOId. Both are set
            // together in the try block below.
            if (_selectByChannel != null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByChannelName may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(channelName))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Channel name to select by may not be null or empty.");
            }

            try
            {
                // The name is resolved through the cached configuration. Any lookup failure is
                // rethrown as an InvalidConfiguration error that wraps the cause.
                _selectByChannel = Context.Config.Cache.Channel.MustGetByName(channelName);
                // This ObjectId becomes the channel filter, and Run refuses to start while it is
                // null.
                _selectBy.ChannelOId = _selectByChannel.ObjectId;
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid channel.",
                                              e);
            }
        }

        /// <summary>
        /// Select print communications to create bundles for by their organisational metdata.
        /// </summary>
        public void SelectByOrganisationalMetadata(string key, string value)
        {
            // Key and value form one criterion, so either being set blocks a second call.
            if (!string.IsNullOrEmpty(_selectBy.OrganisationalMetadataKey) ||
                !string.IsNullOrEmpty(_selectBy.OrganisationalMetadataValue))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectByOrganisationalMetadata may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Organisational metadata key to select by may not be null or empty.");
            }
            if (string.IsNullOrEmpty(value))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Organisational metadata value to select by may not be null or empty.");
            }

            // Key and value are stored together, only after both have passed the empty checks.
            _selectBy.OrganisationalMetadataKey = key;
            _selectBy.OrganisationalMetadataValue = value;
        }

        /// <summary>
        /// Select at most a given number of print communications to create bundles for.
        /// </summary>
        public void SelectAtMost(int limit)
        {
            // A configured limit is always at least 1, because of the check below, so any value of
            // 0 or more means a limit is already set.
            if (_selectAtMost >= 0)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SelectAtMost may only be configured once. Use ClearConfiguration first.");
            }
            if (limit <= 0)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Upper limit for the number of selected printcommunications may not be less or equal than 0.");
            }

            _selectAtMost = limit;
        }

        /// <summary>
        /// Define XPath expressions -- evaluated on the XML submission of the print
        /// communications -- that must have the same value for similar document communications.
        /// </summary>
        public void GroupByXPath(string xpath)
        {
            try
            {
                // Compiling here makes a malformed expression fail when it is configured rather
                // than during Run. Repeated calls add more expressions, and there is no once-only
                // guard.
                _groupBy.Add(CcmNamespaces.XPathCompile(xpath));
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid XPath.",
                                              e);
            }
        }

        /// <summary>
        /// Define XPath expressions -- evaluated on the XML submission of the print
        /// communications -- of the fields by which the print communications shall be sorted
        /// (in ascending order) within the created envelopes.
        /// </summary>
        public void SortByXPath(string xpath)
        {
            try
            {
                // Any exception from the SortingCriterion constructor is reported as an invalid
                // XPath. Ascending and descending criteria share one list in call order.
                _sortBy.Add(new SortingCriterion(xpath, SortingOrder.Ascending));
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid XPath.",
                                              e);
            }
        }

        /// <summary>
        /// Define XPath expressions -- evaluated on the XML submission of the print
        /// communications -- of the fields by which the print communications shall be sorted
        /// (in descending order) within the created envelopes.
        /// </summary>
        public void SortByXPathDesc(string xpath)
        {
            try
            {
                _sortBy.Add(new SortingCriterion(xpath, SortingOrder.Descending));
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid XPath.",
                                              e);
            }
        }

        /// <summary>
        /// Set printer that provides access to all PostageDefinitions contained within the process.
        /// </summary>
        public void SetOutsourcingPrinterOId(string printerOId)
        {
            // The once-only rule is tied to the printer manager, which is assigned only after the
            // repository lookup and type check have passed.
            if (_printerManager != null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SetOutsourcingPrinterOId may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(printerOId))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Outsourcing printer may not be null or empty.");
            }

            try
            {
                // Refers to the published item with this OId in the current process's system.
                RepositoryReference repositoryReference =
                    new RepositoryReference(printerOId,
                                            fProcessManager.Process.SystemOId,
                                            RepositoryReferenceType.Published);

                ItemInfo objectInfo = fProcessManager.Runtime.RepositoryService.GetItemInfo(repositoryReference);
                // Only a server printer object is accepted. The CcmException raised here is caught
                // below and rethrown as an invalid configuration.
                if (objectInfo.ObjectType != IxleRenObjectType.OdinServerPrinter)
                {
                    throw new CcmException("Object '{0}' must be a {1}, but is a {2} instead.",
                                           objectInfo.ObjectId, IxleRenObjectType.OdinServerPrinter, objectInfo.ObjectType);
                }

                // The ObjectId returned by the repository is stored, not the caller's string.
                _outsourcingPrinterOId = objectInfo.ObjectId;

                // The manager is initialised with the process manager before the printer is loaded
                // into it. Later steps use it to read duplex settings.
                _printerManager = new PrinterManager();
                _printerManager.InitializeComponent(fProcessManager);
                _printerManager.LoadObjectByObjectId(_outsourcingPrinterOId);
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid outsourcing printer.",
                                              e);
            }
        }

        /// <summary>
        /// Select the postage definition the provides the available PortoClasses on which the
        /// assignment of created envelopes to outsourcer PortoClasses shall be based.
        /// </summary>
        public void SetPostageDefinitionOId(string postageOId)
        {
            // As for the printer, the once-only rule is tied to the manager, which is assigned
            // only after validation.
            if (_postageDefinitionManager != null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "SetPostageDefinitionOId may only be configured once. Use ClearConfiguration first.");
            }
            if (string.IsNullOrEmpty(postageOId))
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Postage definition may not be null or empty.");
            }

            try
            {
                RepositoryReference repositoryReference =
                    new RepositoryReference(postageOId,
                                            fProcessManager.Process.SystemOId,
                                            RepositoryReferenceType.Published);

                ItemInfo objectInfo = fProcessManager.Runtime.RepositoryService.GetItemInfo(repositoryReference);
                // Only a postage definition object is accepted. The type mismatch is reported
                // through the same wrapping catch.
                if (objectInfo.ObjectType != IxleRenObjectType.OdinPostageDefinition)
                {
                    throw new CcmException("Object '{0}' must be a {1}, but is a {2} instead.",
                                           objectInfo.ObjectId, IxleRenObjectType.OdinPostageDefinition, objectInfo.ObjectType);
                }

                _postageDefinitionOId = objectInfo.ObjectId;

                // The definition must be loaded before its envelope list can be inspected below.
                _postageDefinitionManager = new PostageDefinitionManager();
                _postageDefinitionManager.InitializeComponent(fProcessManager);
                _postageDefinitionManager.LoadObjectByObjectId(_postageDefinitionOId);

                // Definitions whose envelope list contains an annex are rejected, so
                // SetPortoClasses only ever works with definitions that have none.
                if (_postageDefinitionManager.GetEnvelopeList().ContainsAnnex())
                {
                    throw new CcmException(
                        "Usage of postage definitions with an enclosure specified is not supported.");
                }
            }
            catch (Exception e)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Invalid postage definition.",
                                              e);
            }
        }

        /// <summary>
        /// Condigure bundling cover letter creation: create a cover letter for envelopes which 
        /// contain multiple print communications (if alsoForSingletons is false) or for all
        /// envelopes (if alsoForSingletons is passed true) if the selected channel has a cover
        /// letter template set.
        /// </summary>
        public void AddChannelCoverLetter(bool alsoForSingletons)
        {
            if (_reservedForCoverLetter != null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                          ErrorTokenInvalidConfiguration,
                                          "AddChannelCoverLetter may only be configured once. Use ClearConfiguration first.");
            }
            // Order matters: SelectByChannelName must be called first, because the checks below
            // read the channel's cover letter settings.
            if (_selectByChannel == null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Cannot configure bundling cover letter without configuring a SelectByChannelOId first.");
            }
            if (!_selectByChannel.EnableCoverLetterCreation)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Cannot configure bundling cover letter when no cover letter template has been set on the channel.");
            }
            // Run later takes the first document of this template as the cover letter form.
            // Requiring exactly one document makes that choice unambiguous.
            if (_selectByChannel.CoverLetterCorrespondenceType.Documents.Count != 1)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "Cannot configure bundling cover letter when the cover letter template of the channel does not consist of exactly one slot.");
            }

            // Groups of two or more communications always get a cover letter once this is
            // configured. Whether single communications get one depends on the argument. Example:
            // with alsoForSingletons false, a bundle of 3 gets a cover letter and a bundle of 1
            // does not.
            _addCoverLetterForMore = true;
            _addCoverLetterForOne = alsoForSingletons;
        }

        #endregion

        /// <summary>
        /// Runs the internal workflow of the BundlingComponent with the configured settings.
        /// </summary>
        /// <returns>
        /// The number of created PrintEnvelopes in case of success.
        /// </returns>
        public int Run()
        {
            // These three settings have no defaults, so Run stops before touching the database if
            // any of them is missing.
            if (_outsourcingPrinterOId == null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "No outsourcing printer configured.");
            }
            if (_postageDefinitionOId == null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "No postage definition configured.");
            }
            if (_selectBy.ChannelOId == null)
            {
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInvalidConfiguration,
                                              "No channel selection configured.");
            }

            //  Select print communications and claim them for bundling

            var selectedCommunications = new List<BundleCommunication>();
            // The inner try turns every failure into a ComponentException. The outer catch then
            // handles all failures in one place by marking the claimed processes.
            try
            {
                try
                {
                    // The cover letter's metrics are computed from the channel's cover letter form
                    // before any records are claimed.
                    if (_addCoverLetterForMore)
                    {
                        // AddChannelCoverLetter has already required exactly one document, so
                        // First returns that single slot's form.
                        string sourceDocumentOId =
                            System.Linq.Enumerable.First(_selectByChannel.CoverLetterCorrespondenceType.Documents.Values).SlotType.FormObjectId;
                        OdinForm sourceDocument =
                            OdinForm.LoadByOId(fProcessManager, sourceDocumentOId);
                        // The duplex setting comes from the outsourcing printer's configuration
                        // for this form, and it determines how many sheets the pages need.
                        OdinDuplexSetting duplex = _printerManager.GetDuplexSettingFromFormOId(sourceDocumentOId);

                        _reservedForCoverLetter = new PrintMetrics(_coverLetterPageCount, sourceDocument.Weight, duplex);
                    }

                    // Select
                    selectedCommunications = SelectCommunicationsAndClaimProcesses();
                    // The count covers only the communications this run actually claimed. Records
                    // taken by a concurrent run are excluded.
                    Context.Logger.ForceTraceInformation("Selected {0} print communication(s) for bundling.",
                                                         selectedCommunications.Count);

                    // Read and measure
                    ReadAndMeasureDocuments(selectedCommunications);
                    Context.Logger.ForceTraceInformation("Measured size and weight of the selected print communication(s).");

                    // Assign to bundles and sort
                    var bundles = GroupCommunicationsIntoBundles(selectedCommunications);
                    // Sorting happens after grouping, so it orders communications within each
                    // bundle and never moves them between bundles.
                    SortBundles(bundles);
                    Context.Logger.ForceTraceInformation(
                        "Grouped and sorted {0} print communication(s) into {1} envelope(s).",
                        selectedCommunications.Count, bundles.Count);

                    // Create cover letters if requested
                    if (ComposeNewCoverLetters(bundles))
                    {
                        Context.Logger.ForceTraceInformation("Composed new envelope cover letters.");
                    }

                    // Set porto classes
                    SetPortoClasses(bundles);
                    Context.Logger.ForceTraceInformation("Assigned porto classes to envelopes.");

                    // Store in database
                    UpdateDatabase(bundles);
                    Context.Logger.ForceTraceInformation("Finished bundling step by updating the database.");

                    // The return value is the number of bundles, which is the number of envelopes
                    // stored.
                    return bundles.Count;
                }
                catch (Exception e)
                {
                    // Component exceptions pass through unchanged. Anything else is wrapped, so
                    // the outer catch handles every failure.
                    if (e is ComponentException) { throw; }
                    throw new ComponentException(CcmBundlingCategory, ErrorTokenUnhandledError, e,
                                                     "An unhandled exception occurred during Bundling.");
                }
            }
            catch (ComponentException e)
            {
                // Set only when marking the processes as erroneous fails itself. In that case it
                // replaces the original exception.
                ComponentException failureMessageException = null;
                // If the failure happened during selection, the list is still empty and no records
                // are touched.
                if (selectedCommunications.Count > 0)
                {
                    // Only communications without an EnvelopeId are marked. Those already stored
                    // in an envelope keep their state. Example: if 5 are claimed and the first
                    // bundle of 3 was stored before the next one failed, only the remaining 2 are
                    // marked. The query is lazy and is evaluated inside SetProcessesInError.
                    if (SetProcessesInError(
                        selectedCommunications.Where(comm => !comm.EnvelopeId.HasValue).Select(comm => comm.ProcessId),
                        e.AggregateMessages(),
                        out failureMessageException))
                    {
                        // The exception is marked as handled once the records carry the error, but
                        // it is still rethrown below.
                        e.SetHandled();
                    }
                }

                // The original error is always traced, whether or not the records could be marked.
                Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(e));
                if (failureMessageException != null)
                {
                    Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(failureMessageException));
                    // The thrown exception carries the original error message inside its own text.
                    throw failureMessageException;
                }
                else
                {
                    // Rethrows the original exception and keeps its stack trace.
                    throw;
                }
            }
        }

        /// <summary>
        /// Select all process record to bundle and claim them for bundling in one transaction.
        /// </summary>
        private List<BundleCommunication> SelectCommunicationsAndClaimProcesses()
        {
            // Filled inside the transaction with only those communications whose claim update hit
            // exactly one row.
            List<BundleCommunication> claimedCommunications = new List<BundleCommunication>();

            try
            {
                // Selection and claiming happen in one transaction, so the selected set and the
                // status changes are committed together.
                Context.Database.WrapInTransaction(
                    () =>
                    {
                        // Core selection query for print communications
                        var result = Context.Database.SelectPrintCommunicationsForBundling(_selectAtMost,
                                                                                           _selectBy,
                                                                                           Context);

                        // Assign selected communications to this bundling process
                        List<DbColumnInfo> updateColumns = new List<DbColumnInfo>
                        {
                            new DbColumnInfo("ODP_STATUS", 1)
                        };

                        // This condition object stays in the update condition list. Changing its
                        // ColumnValue in the loop retargets the same conditions at each
                        // communication in turn.
                        DbColumnInfoAndOperator processIdCondition =
                            new DbColumnInfoAndOperator("ODP_ID", 0, DbColumnInfoAndOperator.EqOp.opEqual);
                        // Requiring the old ODP_STATUS value of 0 makes the update conditional. A
                        // record whose status has already changed is not updated again.
                        DbColumnInfoAndOperator statusCondition =
                            new DbColumnInfoAndOperator("ODP_STATUS", 0, DbColumnInfoAndOperator.EqOp.opEqual);
                        var updateConditions = new List<DbColumnInfoAndOperator> { processIdCondition, statusCondition };

                        // Counts selected records whose claim update did not change exactly one
                        // row. These are left out of this run.
                        int collisions = 0;
                        foreach (BundleCommunication comm in result)
                        {
                            processIdCondition.ColumnValue = comm.ProcessId;
                            if (Context.Database.UpdateOdinProcess(updateColumns, updateConditions) == 1)
                            {
                                // The update only modified one record, as we expected. This means
                                // that no concurrent bundling process claimed this very example for
                                // itself in the mean time.
                                claimedCommunications.Add(comm);
                            }
                            else
                            {
                                ++collisions;
                            }
                        }

                        // Skipped records are only traced, not treated as errors. The run
                        // continues with the communications it did claim.
                        if (collisions > 0)
                        {
                            Trace.TraceData(TraceEventType.Information, 17,
                                String.Format("Bundling skipped {0} selected communications, as they were claimed by a concurrent bundling process in the mean time.",
                                              collisions));
                        }
                    });
            }
            catch (Exception e)
            {
                // Any failure, including one raised by the transaction, is reported as a selection
                // error. No list of claimed communications is returned in that case.
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenInputSelection,
                                              "Error selecting print communications for bundling.",
                                              e);
            }

            return claimedCommunications;
        }

        /// <summary>
        /// Read the jobs of all available print communications and measure the printing metrics.
        /// </summary>
        private void ReadAndMeasureDocuments(IEnumerable<BundleCommunication> communications)
        {
            foreach (BundleCommunication comm in communications)
            {
                // Each communication reads its own jobs. The first failure aborts the whole step,
                // and the message names that communication's Id.
                try
                {
                    comm.ReadDocumentsFromDatabase(_printerManager, Context);
                }
                catch (Exception e)
                {
                    throw new IxleRenException(CcmBundlingCategory,
                                                  ErrorTokenMeasureCommunication,
                                                  "Error reading and measuring the jobs of print communication with ID " + comm.Id + ".",
                                                  e);
                }
            }
        }

        /// <summary>
        /// Groups the print communications into bundles. Without grouping XPaths every print
        /// communication gets its own bundle; otherwise all print communications with equal
        /// grouping values share one bundle.
        /// </summary>
        private List<Bundle> GroupCommunicationsIntoBundles(IEnumerable<BundleCommunication> communications)
        {
            IEnumerable<List<BundleCommunication>> communicationGroups;

            // Without grouping expressions no grouping values are computed, and every
            // communication becomes a bundle of one.
            if (_groupBy.Count == 0)
            {
                communicationGroups = communications.Select(comm => new List<BundleCommunication> { comm });
            }
            else
            {
                // The custom comparer makes two lists with the same strings in the same order
                // count as one key, even though they are different list instances.
                var communicationGroupsDict = new Dictionary<IReadOnlyList<string>, List<BundleCommunication>>(
                        new GroupingValuesComparer());
                foreach (BundleCommunication comm in communications)
                {
                    // Evaluates every grouping XPath on this communication. The result in
                    // GroupingValues is its dictionary key.
                    comm.ComputeGroupingValues(_groupBy);

                    List<BundleCommunication> comms;
                    // TryGetValue leaves comms null when the key is new. The null check then
                    // starts a new group.
                    communicationGroupsDict.TryGetValue(comm.GroupingValues, out comms);
                    if (comms == null)
                    {
                        communicationGroupsDict.Add(comm.GroupingValues, new List<BundleCommunication> { comm });
                    }
                    else
                    {
                        comms.Add(comm);
                    }
                }

                communicationGroups = communicationGroupsDict.Values;
            }

            // Each group becomes one Bundle. Its cover letter flag is chosen by group size: more
            // than one communication uses _addCoverLetterForMore, exactly one uses
            // _addCoverLetterForOne.
            return new List<Bundle>(
                        communicationGroups.Select(
                            group =>
                            new Bundle(
                                _selectByChannel,
                                _printerManager,
                                group.Count > 1 ? _addCoverLetterForMore : _addCoverLetterForOne, group)));
        }

        /// <summary>
        /// Sort documents in envelopes, iff sorting is configured.
        /// </summary>
        private void SortBundles(IEnumerable<Bundle> bundles)
        {
            try
            {
                // With no sort criteria the bundles keep the order in which their communications
                // were grouped.
                if (_sortBy.Any())
                {
                    foreach (Bundle bundle in bundles)
                    {
                        bundle.Sort(_sortBy);
                    }
                }
            }
            catch (Exception e)
            {
                // A sorting failure in any bundle aborts the step.
                throw new ComponentException(CcmBundlingCategory,
                                                 ErrorTokenSortBundle,
                                                 e,
                                                 "Error sorting the communications of the bundles according to the configured sorting criteria.");
            }
        }

        /// <summary>
        /// Composes new cover letters, iff new cover letters should be created during bundling.
        /// </summary>
        private bool ComposeNewCoverLetters(IEnumerable<Bundle> bundles)
        {
            bool composedNewCoverLetter = false;
            try
            {
                // Uses the same size rule as GroupCommunicationsIntoBundles, so only bundles
                // created with the cover letter flag set are composed here.
                foreach (Bundle bundle in bundles.Where(
                    bundle => bundle.Communications.Count > 1 ? _addCoverLetterForMore : _addCoverLetterForOne))
                {
                    composedNewCoverLetter = true;

                    bundle.ComposeNewCoverLetter(Context);
                }

                // Returns true only if at least one bundle matched the filter. Run uses this to
                // decide whether to log the step.
                return composedNewCoverLetter;
            }
            catch (Exception e)
            {
                // The first failing bundle stops composition. Its exception is wrapped with the
                // message about creating cover letters.
                throw new CcmException(e, "Error creating cover letters for bundled envelopes.");
            }
        }

        /// <summary>
        /// Set the post class for the bundles according to the _postageDefinitionManager instance.
        /// </summary>
        private void SetPortoClasses(IEnumerable<Bundle> bundles)
        {
            foreach (Bundle bundle in bundles)
            {
                try
                {
                    // Each bundle's porto class is taken from the loaded postage definition. The
                    // error message below reports the bundle's weight.
                    bundle.SetPortoClass(_postageDefinitionManager);
                }
                catch (Exception e)
                {
                    throw new IxleRenException(CcmBundlingCategory,
                                                  ErrorTokenPortoAssignment,
                                                  "Error assigning postage definition to bundle with weight " + bundle.PrintMetrics.Weight + ".",
                                                  e);
                }
            }
        }

        /// <summary>
        /// Creates database records for all jobs, and update print communication
        /// record assigned to bundle these jobs belong to.
        /// </summary>
        private void UpdateDatabase(IEnumerable<Bundle> bundles)
        {
            try
            {
                // Each bundle is written in its own transaction. A failure leaves earlier bundles
                // stored, and their communications keep their EnvelopeId.
                foreach (Bundle bundle in bundles)
                {
                    // The loop variable is copied into a local that the lambda captures.
                    Bundle bundle1 = bundle;
                    Context.Database.WrapInTransaction(() =>
                    {
                        // The returned envelope ID is written back to the communications. Run's
                        // error handling uses it to tell stored communications apart from unstored
                        // ones.
                        long envelopeId = bundle1.StoreInDatabase(_user, Context);
                        foreach (BundleCommunication comm in bundle1.Communications)
                        {
                            comm.EnvelopeId = envelopeId;
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // The message does not say which bundle failed. Bundles stored before the failure
                // stay in the database.
                throw new IxleRenException(CcmBundlingCategory,
                                              ErrorTokenDatabaseUpdate,
                                              "Error writing created envelopes to database.",
                                              e);
            }
        }

        /// <summary>
        /// Mark all specified OdinProcess records as erroneous in the database, with given error
        /// message. This can be used to mark claimed (and possibly already split) process records
        /// as erroneous in case of task cancellation or exception.
        /// </summary>
        private bool SetProcessesInError(IEnumerable<string> processIds,
                                         string errorMessage,
                                         out ComponentException setInErrorException)
        {
            setInErrorException = null;

            try
            {
                // Example: a 450-character message is replaced by the generic text with the
                // current UTC time, and a 399-character message is stored as given.
                string failureMessage =
                    errorMessage.Length >= 400 ? // I.e., longer or equal to message size in database
                        string.Format(
                            "[{0}] Unable to bundle process into an envelope, and error message too long. See the log file for full error message.",
                            DateTime.UtcNow) :
                        errorMessage;

                // Every process gets the same two values: ODP_STATUS 3 and the failure message.
                var columns = new List<DbColumnInfo>
                {
                    new DbColumnInfo("ODP_STATUS", 3),
                    new DbColumnInfo("ODP_MESSAGETEXT", failureMessage)
                };

                // All records are updated in one transaction, so either all of the given processes
                // are marked or the marking fails as a whole.
                Context.Database.WrapInTransaction(
                    () =>
                    {
                        // processIds may be a lazy query. It is enumerated here, inside the
                        // transaction.
                        foreach (string processId in processIds)
                        {
                            var processIdCondition = new DbColumnInfoAndOperator("ODP_ID", processId, DbColumnInfoAndOperator.EqOp.opEqual);
                            var conditions = new List<DbColumnInfoAndOperator> { processIdCondition };
                            Context.Database.UpdateOdinProcess(columns, conditions);
                        }
                    });
                // True tells Run that the records now carry the error, so the original exception
                // can be flagged as handled.
                return true;
            }
            catch (Exception e)
            {
                // The original message is embedded in this exception, which Run throws in place of
                // the original one.
                setInErrorException =
                    new ComponentException(CcmBundlingCategory, ErrorTokenDatabaseUpdate, string.Empty, e,
                                               "Unable to mark process records for bundling as erroneous in the database. Original error was: {0}",
                                               errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Selection filter for the print communications to bundle.
        /// </summary>
        private struct BundlingSelectBy : IBundlingSelectBy
        {
            public long PrintCommunicationId { get; set; }
            public string RequestReference { get; set; }
            public string CorrespondenceReference { get; set; }
            public string CommunicationLabel { get; set; }
            public string ChannelOId { get; set; }
            public string OrganisationalMetadataKey { get; set; }
            public string OrganisationalMetadataValue { get; set; }
        }

        /// <summary>
        /// Compare grouping value lists in terms of contents.
        /// </summary>
        private class GroupingValuesComparer : IEqualityComparer<IReadOnlyList<string>>
        {
            /// <summary>
            /// Two null lists are equal and a null list never equals a non-null one. Otherwise both
            /// lists must have the same length and hold equal strings at every index.
            /// </summary>
            public bool Equals(IReadOnlyList<string> x, IReadOnlyList<string> y)
            {
                if ((x == null) != (y == null)) { return false; }
                if (x == null) { return true; }
                if (x.Count != y.Count) { return false; }
                // String inequality compares values, so two null entries at the same index count
                // as equal.
                return !x.Where((value, i) => value != y[i]).Any();
            }

            public int GetHashCode(IReadOnlyList<string> obj)
            {
                // Concatenation hashes the joined text, so ["ab","c"] and ["a","bc"] share a hash.
                // Equals still tells them apart, so they remain separate groups.
                return string.Concat(obj).GetHashCode();
            }
        }
    }
}
