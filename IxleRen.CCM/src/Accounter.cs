/*
 * Runs the optional request and communication accounting scripts named on the runtime's system
 * item. The constructor reads three repository references once; a missing script reference turns
 * off that kind of accounting, as reported by AccountRequests and AccountCommunications, and a
 * missing database reference gives an empty alias. Each public method builds a script context
 * carrying the alias and the accounted item, then invokes the script through the runtime host.
 * Script failures are traced as warnings and not rethrown.
 */
namespace IxleRen.CCM
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Common.Types;
    using Common.Types.CcmDbAccess;
    using Runtime;

    public class Accounter
    {
        private readonly ITraceSource _trace;
        private readonly IxleRenRuntimeHostObject _runtimeHost;
        private readonly string _accountingDatabaseAliasName;
        private readonly RepositoryReference _requestAccountingScript;
        private readonly RepositoryReference _communicationAccountingScript;

        public bool AccountCommunications => _communicationAccountingScript != null;
        public bool AccountRequests => _requestAccountingScript != null;

        public Accounter(IxleRenRuntimeHostObject runtimeHost, ITraceSource trace)
        {
            if (runtimeHost == null)
            {
                throw new ArgumentNullException(nameof(runtimeHost));
            }
            if (trace == null)
            {
                throw new ArgumentNullException(nameof(trace));
            }

            _trace = trace;
            _runtimeHost = runtimeHost;

            var systemItem = _runtimeHost.SystemItem;
            _requestAccountingScript = systemItem.GetAttribute<RepositoryReference>("requestaccounting");
            _communicationAccountingScript = systemItem.GetAttribute<RepositoryReference>("communicationaccounting");
            var accountingDatabase = systemItem.GetAttribute<RepositoryReference>("accountingdatabase");
            // Scripts receive this label as AccountingDatabase, or an empty string when no
            // accounting database is configured.
            _accountingDatabaseAliasName = accountingDatabase == null ? string.Empty : accountingDatabase.ItemLabel;
        }

        public void AccountRequestCompletion(IEnumerable<DbRequest> requests)
        {
            if (_requestAccountingScript != null)
            {
                // One timestamp for the whole batch, so every request in it gets the same
                // CompletionTime.
                var now = DateTime.UtcNow;
                var context = new RequestAccountingContext
                {
                    AccountingDatabase = _accountingDatabaseAliasName
                };

                // A single context object is reused and its Request replaced on each pass, so a
                // script that kept the context would see later requests.
                foreach (var request in requests)
                {
                    context.Request = new AccountedRequest(request, now);
                    AccountRequestCompletion(request.Id, context);
                }
            }
        }

        public void AccountRequestCompletion(DbRequest request)
        {
            if (_requestAccountingScript != null)
            {
                var context = new RequestAccountingContext
                {
                    AccountingDatabase = _accountingDatabaseAliasName,
                    Request = new AccountedRequest(request, DateTime.UtcNow)
                };

                AccountRequestCompletion(request.Id, context);
            }
        }

        /// <summary>
        /// The catch is per request, so one failing invocation does not stop the batch; only the
        /// exception message is traced, under event id 1.
        /// </summary>
        private void AccountRequestCompletion(long requestId, IRequestAccountingScriptContext context)
        {
            try
            {
                _runtimeHost.InvokeScript(_requestAccountingScript, context);
            }
            catch (Exception ex)
            {
                _trace.TraceEvent(TraceEventType.Warning, 1,
                    "Error accounting the completion of request with ID '{0}' due to: {1}", new object[] { requestId, ex.Message });
            }
        }

        public void AccountDistributedCommunications(IEnumerable<AccountedCommunication> communications)
        {
            if (_communicationAccountingScript != null)
            {
                var context = new CommunicationAccountingContext
                {
                    AccountingDatabase = _accountingDatabaseAliasName
                };

                // As with requests, the context is shared and its Communication replaced for each
                // item.
                foreach (var communication in communications)
                {
                    context.Communication = communication;
                    AccountCommunicationDistribution(communication.Id, context);
                }
            }
        }

        public void AccountDistributedCommunication(AccountedCommunication communication)
        {
            if (_communicationAccountingScript != null)
            {
                var context = new CommunicationAccountingContext
                {
                    AccountingDatabase = _accountingDatabaseAliasName,
                    Communication = communication
                };

                AccountCommunicationDistribution(communication.Id, context);
            }
        }

        /// <summary>
        /// Like the request variant, this swallows the exception after tracing its message with the
        /// communication id, so a batch continues past a failing item.
        /// </summary>
        private void AccountCommunicationDistribution(long communicationId, ICommunicationAccountingScriptContext context)
        {
            try
            {
                _runtimeHost.InvokeScript(_communicationAccountingScript, context);
            }
            catch (Exception ex)
            {
                _trace.TraceEvent(System.Diagnostics.TraceEventType.Warning, 1,
                    "Error accounting the distribution of communication with ID '{0}' due to: {1}", new object[] { communicationId, ex.Message });
            }
        }
    }
}
