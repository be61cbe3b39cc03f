/*
 * Groups waiting envelopes into stacks. Before Run, callers set filters with the SelectBy methods,
 * an upper limit with SelectAtMost and ordered sort criteria with SortByXPath or SortByXPathDesc;
 * LoadPrivate must also have stored the current user. Run claims matching envelopes by moving them
 * from Waiting to Stacking, puts each into the first stack that accepts it, sorts every stack and
 * stores all stacks in one transaction, then returns how many stacks were created. If a step fails
 * after claiming, the claimed envelopes are set to Error with the aggregated exception messages
 * before the exception is rethrown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Security.Types;

namespace IxleRen.CCM 
{
    public class StackingComponent: ComponentWithContext, IStacking
    {
        private const string CcmStackingCategory = "Stacking";

        private const string ErrorTokenInvalidConfiguration = "InvalidConfiguration";
        private const string ErrorTokenMissingUser = "MissingUser";
        private const string ErrorTokenInputSelection = "InputSelectionFailed";
        private const string ErrorTokenStackAssignment = "StackAssignmentFailed";
        private const string ErrorTokenSortStack = "SortStackFailed";
        private const string ErrorTokenDatabaseUpdate = "UpdatingDatabaseFailed";

        /// <summary>
        /// Passed unchanged to Stack.StoreInDatabase for every stack.
        /// </summary>
        private const int HoldTime = 0;

        /// <summary>
        /// User id taken from the thread principal and written with each stored stack; set by
        /// LoadPrivate and null until then.
        /// </summary>
        private string _user;

        protected override void LoadPrivate()
        {
            // The thread's principal must be an ICalvetroPrincipal; any other principal, or none,
            // stops loading with a MissingUser error.
            var principal = Thread.CurrentPrincipal as ICalvetroPrincipal;
            if (principal == null)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenMissingUser, "Unable to determine current user.");
            }
            _user = principal.User.GetAttribute("UserId");
        }

        protected override void CleanupPrivate(bool disposing) { }

        /// <summary>
        /// The defaults are -1 and null, values the validated setters never produce, so a member
        /// still at its default has not been configured. Because this is a mutable struct held in a
        /// non-readonly field, each setter changes it in place.
        /// </summary>
        private StackingSelectBy _selectBy = new StackingSelectBy
        {
            EnvelopeId = -1,
            PrinterOId = null,
            PostageName = null,
            ChannelOId = null,
            OrganisationalMetadataKey = null,
            OrganisationalMetadataValue = null
        };
        /// <summary>
        /// Stays -1 until SelectAtMost stores a positive limit.
        /// </summary>
        private int _selectAtMost = -1;
        /// <summary>
        /// Criteria are kept in the order added and handed as a whole to each stack's Sort.
        /// </summary>
        private readonly List<SortingCriterion> _sortBy = new List<SortingCriterion>();

        public StackingComponent()
            : base(false)
        { }

        /// <summary>
        /// Uses the context-taking constructor and runs LoadPrivate at once, so _user is set from
        /// the current thread principal before the instance is returned.
        /// </summary>
        public static StackingComponent CreateTestInstance(CcmContext context)
        {
            var component = new StackingComponent(context);
            component.LoadPrivate();
            return component;
        }

        private StackingComponent(CcmContext context)
            : base(context) { }

        public void SelectByEnvelopeId(long envelopeId)
        {
            if (envelopeId <= 0)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Envelope identifier to select by may not be less or equal than 0.");
            }

            _selectBy.EnvelopeId = envelopeId;
        }
        
        public void SelectByPostageName(string postageName)
        {
            if (string.IsNullOrEmpty(postageName))
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Postage name to select by may not be null or empty.");
            }
            _selectBy.PostageName = postageName;
        }

        public void SelectByOutsourcingPrinterOId(string printerOId)
        {
            if (string.IsNullOrEmpty(printerOId))
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Outsourcing printer identifier to select by may not be null or empty.");
            }

            try
            {
                // The id is resolved in the repository of the current process's system and must
                // refer to an outsourcing printer; the resolved item's ObjectId is stored, not the
                // input string. The type-mismatch error is thrown inside the try, so it also
                // surfaces as "Invalid outsourcing printer", with the detail kept as the inner
                // exception.
                var printerRef = new RepositoryReference(printerOId, fProcessManager.Process.SystemOId);
                ItemInfo itemInfo = fProcessManager.Runtime.RepositoryService.GetItemInfo(printerRef);
                if (itemInfo.ObjectType != IxleRenObjectType.OutsourcingPrinter)
                {
                    throw new CcmException("Object '{0}' must be a {1}, but is a {2} instead.", itemInfo.ObjectId, IxleRenObjectType.OutsourcingPrinter, itemInfo.ObjectType);
                }
                
                _selectBy.PrinterOId = itemInfo.ObjectId;
            }
            catch (System.Exception ex)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Invalid outsourcing printer.", ex);
            }
        }

        public void SelectByChannelName(string channelName)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Channel name to select by may not be null or empty.");
            }

            try
            {
                // The channel is looked up by name in the configuration cache and stored by its
                // object id. A failed lookup is wrapped as an invalid-configuration error.
                var channel = Context.Config.Cache.Channel.MustGetByName(channelName);
                _selectBy.ChannelOId = channel.ObjectId;
            }
            catch (System.Exception ex)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Invalid channel.", ex);
            }
        }

        public void SelectByOrganisationalMetadata(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Organisational metadata key to select by may not be null or empty.");
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Organisational metadata value to select by may not be null or empty.");
            }

            // Key and value are stored only together, after both have passed their checks.
            _selectBy.OrganisationalMetadataKey = key;
            _selectBy.OrganisationalMetadataValue = value;
        }

        public void SelectAtMost(int limit)
        {
            if (limit <= 0)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Upper limit for the number of selected envelopes may not be less or equal than 0.");
            }
            _selectAtMost = limit;
        }

        /// <summary>
        ///   Sorting criteria will be applied IN THE ORDER in which they are added to the stacking step's
        ///   configuration.
        /// </summary>
        public void SortByXPath(string xpath)
        {
            try
            {
                // Any exception raised while building the criterion is reported as an
                // invalid-configuration error, and the list is left unchanged.
                _sortBy.Add(new SortingCriterion(xpath, SortingOrder.Ascending));
            }
            catch (System.Exception ex)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Invalid XPath.", ex);
            }
        }

        /// <summary>
        ///   Sorting criteria will be applied IN THE ORDER in which they are added to the stacking step's
        ///   configuration.
        /// </summary>
        public void SortByXPathDesc(string xpath)
        {
            try
            {
                // Mirrors SortByXPath with descending order and the same error handling.
                _sortBy.Add(new SortingCriterion(xpath, SortingOrder.Descending));
            }
            catch (System.Exception ex)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenInvalidConfiguration, "Invalid XPath.", ex);
            }
        }

        /// <summary>
        /// This method is only public for use in the unit tests. It should never be
        /// called from outside of the component logic.
        /// </summary>
        public int Run()
        {
            // Starts as an empty list rather than null so the outer catch can test Count even when
            // claiming itself failed. In that case no envelope is marked as Error.
            var selectedEnvelopes = new List<StackingEnvelope>();
            try
            {
                try
                {
                    selectedEnvelopes = SelectAndClaimEnvelopes();
                    Context.Logger.ForceTraceInformation("Selected {0} envelope(s) for stacking .", selectedEnvelopes.Count); //$NON-NLS-1$

                    var stacks = GroupEnvelopes(selectedEnvelopes);
                    SortStacks(stacks);
                    Context.Logger.ForceTraceInformation("Grouped and sorted {0} envelope(s) into {1} stack(s).", selectedEnvelopes.Count, stacks.Count); //$NON-NLS-1$

                    UpdateDatabase(stacks);
                    Context.Logger.ForceTraceInformation("Finished stacking step by updating the database."); //$NON-NLS-1$

                    return stacks.Count;
                }
                catch (System.Exception ex)
                {
                    // Exceptions that are already ComponentException pass through unchanged;
                    // anything else is wrapped with the unhandled-error token so the outer handler
                    // catches it.
                    if (ex is ComponentException)
                    {
                        throw;
                    }
                    throw new ComponentException(CcmStackingCategory, ErrorTokenUnhandledError, ex, "An unhandled exception occurred during Stacking."); //$NON-NLS-1$
                }
            }
            catch (ComponentException ex)
            {
                ComponentException setInErrorException = null;
                // Only claimed envelopes are set to Error. If that succeeds, the exception is
                // marked handled but still rethrown. If it fails, the failure exception, whose
                // message contains the original error text, is thrown in place of the original.
                if (selectedEnvelopes.Count > 0
                    && SetEnvelopesInError(selectedEnvelopes.Select(comm => comm.Id), ExceptionUtils.AggregateMessages(ex), out setInErrorException))
                {
                    ex.SetHandled();
                }

                // raise an additional event in trace in case bubbling up is interrupted by a relevant global exception handler
                Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(ex));

                if (setInErrorException != null)
                {
                    Trace.TraceEvent(TraceEventType.Error, 100, ExceptionUtils.CreateErrorMessage(setInErrorException));
                    throw setInErrorException;
                }

                throw;
            }
        }

        private List<StackingEnvelope> SelectAndClaimEnvelopes()
        {
            try
            {
                var claimedEnvelopes = new List<StackingEnvelope>();
                
                // Selection and claiming run inside one WrapInTransaction call. Each envelope is
                // claimed with a conditional update that sets status Stacking only where the id
                // matches and the status is still Waiting. Exactly one affected row means this run
                // owns the envelope; any other count means a concurrent stacking process took it
                // first, so it is left out and counted as skipped.
                Context.Database.WrapInTransaction(() =>
                {
                    List<StackingEnvelope> selectedEnvelopes = Context.Database.SelectOdinEnvelopesForStacking(_selectAtMost, _selectBy, Context);

                    var colValuesSetInput = new List<DbColumnInfo> { new DbColumnInfo("ODE_STATUS", (int)OdinEnvelopeStatus.Stacking) };

                    // The 0 is a placeholder: the same criterion object is reused, and its value
                    // is overwritten with each envelope id before every update.
                    var andCriterium1 = new DbColumnInfoAndOperator("ODE_ID", 0, DbColumnInfoAndOperator.EqOp.EQUAL);
                    var andCriterium2 = new DbColumnInfoAndOperator("ODE_STATUS", (int)OdinEnvelopeStatus.Waiting, DbColumnInfoAndOperator.EqOp.EQUAL);
                    var andCriteria = new List<DbColumnInfoAndOperator> { andCriterium1, andCriterium2 };

                    int skipped = 0;
                    foreach (StackingEnvelope selectedEnvelope in selectedEnvelopes)
                    {
                        andCriterium1.ColumnValue = selectedEnvelope.Id;
                        if (Context.Database.UpdateOdinEnvelope(colValuesSetInput, andCriteria) == 1)
                        {
                            claimedEnvelopes.Add(selectedEnvelope);
                        }
                        else
                        {
                            skipped++;
                        }
                    }

                    if (skipped > 0)
                    {
                        Trace.TraceData(TraceEventType.Information, 17, 
                            $"Stacking skipped {skipped} selected envelopes, as they were claimed by a concurrent stacking process in the mean time.");
                    }
                });
                return claimedEnvelopes;
            }
            catch (System.Exception ex)
            {
                // Any failure during selection or claiming, including inside the transaction, is
                // reported with the InputSelectionFailed token, and no list is returned.
                throw new IxleRenException(CcmStackingCategory, "InputSelectionFailed", "Error claiming envelopes for stacking.", ex);
            }
        }

        private List<Stack> GroupEnvelopes(IEnumerable<StackingEnvelope> envelopes)
        {
            var createdStacks = new List<Stack>();
            // First-fit assignment: each envelope goes to the earliest-created stack whose TryAdd
            // accepts it, and once it is assigned the remaining stacks are passed over without
            // calling TryAdd. An envelope that no stack accepts starts a new stack, and that
            // TryAdd result is not checked. Example: if A's stack rejects B but accepts C, then A
            // and C share the first stack and B alone forms the second.
            foreach (StackingEnvelope communication in envelopes)
            {
                try
                {
                    bool assigned = false;

                    foreach (Stack assignedStack in createdStacks)
                    {
                        if (!assigned)
                        {
                            assigned = assignedStack.TryAdd(communication);
                        }
                    }

                    if (!assigned)
                    {
                        var newStack = new Stack();
                        newStack.TryAdd(communication);
                        createdStacks.Add(newStack);
                    }
                }
                catch (System.Exception ex)
                {
                    throw new IxleRenException(CcmStackingCategory, ErrorTokenStackAssignment, "Error assigning selected envelope with ID " + communication.Id + " to a stack.", ex); //$NON-NLS-1$ //$NON-NLS-2$
                }
            }
            return createdStacks;
        }

        private void SortStacks(IEnumerable<Stack> stacks)
        {
            try
            {
                // With no criteria configured, the stacks are left as grouping produced them.
                if (_sortBy.Any())
                {
                    foreach (Stack stack in stacks)
                    {
                        stack.Sort(_sortBy);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new ComponentException(CcmStackingCategory, ErrorTokenSortStack, ex, "Error sorting the envelopes of the stacks according to the configured sorting criteria."); //$NON-NLS-1$
            }
        }

        private void UpdateDatabase(IEnumerable<Stack> stacks)
        {
            try
            {
                // All stacks are written inside one WrapInTransaction call, each with the
                // component's user and HoldTime.
                Context.Database.WrapInTransaction(() =>
                {
                    foreach (Stack stack in stacks)
                    {
                        stack.StoreInDatabase(Context, _user, HoldTime);
                    }
                });
            }
            catch (System.Exception ex)
            {
                throw new IxleRenException(CcmStackingCategory, ErrorTokenDatabaseUpdate, "Error writing created stacks to database.", ex); //$NON-NLS-1$
            }
        }

        /// <summary>
        /// Never throws. Returns true when the updates completed; otherwise returns false and puts
        /// a ComponentException carrying the original error message in setInErrorException. The
        /// same status and message columns are applied to each id, one update per envelope, all in
        /// one transaction.
        /// </summary>
        private bool SetEnvelopesInError(IEnumerable<long> envelopeIds, string errorMessage, out ComponentException setInErrorException)
        {
            setInErrorException = null;
            
            try
            {
                var columns = new List<DbColumnInfo>
                {
                    new DbColumnInfo("ODE_STATUS", (int)OdinEnvelopeStatus.Error),
                    new DbColumnInfo("ODE_ERROR_MESSAGE", errorMessage)
                };

                Context.Database.WrapInTransaction(() =>
                {
                    foreach (long envelopeId in envelopeIds)
                    {
                        var andCriterium = new DbColumnInfoAndOperator("ODE_ID", envelopeId, DbColumnInfoAndOperator.EqOp.EQUAL);
                        var andCriteria = new List<DbColumnInfoAndOperator> { andCriterium };

                        Context.Database.UpdateOdinEnvelope(columns, andCriteria);
                    }
                });

                return true;
            }
            catch (System.Exception ex)
            {
                setInErrorException = new ComponentException(CcmStackingCategory, ErrorTokenDatabaseUpdate, string.Empty, ex,
                    "Unable to mark process envelope for stacking as erroneous in the database. Original error was: {0}", errorMessage); //$NON-NLS-1$
                return false;
            }
        }

        /// <summary>
        /// Holds the mutable filter values passed to SelectOdinEnvelopesForStacking through
        /// IStackingSelectBy.
        /// </summary>
        private struct StackingSelectBy : IStackingSelectBy
        {
            public long EnvelopeId { get; set; }

            public string PrinterOId { get; set; }

            public string PostageName { get; set; }

            public string ChannelOId { get; set; }

            public string OrganisationalMetadataKey { get; set; }

            public string OrganisationalMetadataValue { get; set; }
        }
    }
}
