/*
 * Specializes the Odin runtime host with stack support for the CCM component. It refuses any
 * configured object-to-modify select queries and supplies one fixed ordering entry instead. It
 * marks every loaded stack as not created for a legacy component. When a stack is updated, it
 * records either an error or the move to the next stack type.
 */
using System;
using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeComponent;

namespace IxleRen.CCM {

    public abstract class CcmComponentWithStack : AbstractOdinRuntimeHostWithStack {

        protected CcmComponentWithStack(RepositoryReference dbAlias, string stackSelect, int nextStackType)
          : base(dbAlias, stackSelect, nextStackType) {}

        #region AbstractOdinRuntimeHost Members overridden

        /// <summary>
        /// Built once and cached in fStackObjectSqlDictionary. If the base host returns any
        /// dictionary for the lookup table, the call fails. Otherwise the cache holds the single
        /// key "Default.Job_OrderBy" mapped to "ODJ_SEQUENCE".
        /// </summary>
        protected override Dictionary<string,string> GetStackObjectSqlDictionary(string lookupTableName) {
            if (fStackObjectSqlDictionary == null) {
                if (base.GetStackObjectSqlDictionary(lookupTableName) != null) {
                    // The cache is left null before throwing, so a later call repeats the base
                    // check instead of returning a dictionary.
                    fStackObjectSqlDictionary = null;
                    throw new CcmException("The '{0}' object to modify select queries is no longer supported.", lookupTableName);
                }
                fStackObjectSqlDictionary = new Dictionary<string, string>();
                fStackObjectSqlDictionary[string.Format("{0}.{1}_OrderBy", "Default", "Job")] = "ODJ_SEQUENCE";
            }
            return fStackObjectSqlDictionary;
        }

        protected override OdinStack LoadStack(string stackId, bool updateWhileLoading) {
            OdinStack lResult = base.LoadStack(stackId, updateWhileLoading);
            lResult.CreatedForLegacyComponent = false;
            return lResult;
        }

        /// <summary>
        /// Null or empty errorMessage means success. On success, status is Inactive if the next
        /// stack type is Finished and Active otherwise, and the stack type advances. On error,
        /// status is Error and the message is appended to the stack's messages. Any exception from
        /// the update is rethrown wrapped by RaiseRuntimeException.
        /// </summary>
        protected override void UpdateStack(string errorMessage, Action<DBAccess> additionalDatabaseAction=null) {
            try {
                bool hasError =  !string.IsNullOrEmpty(errorMessage);
                if (hasError) {
                    TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 10, SRTraceInfoStackUpdate(fStack.StackId, SRStackWorkFailed(errorMessage)));
                    fStack.ItemStatus = ItemStatus.Error;
                    fStack.MessageText = fStack.AddStackMessage(errorMessage);
                } else {
                    fStack.ItemStatus = fNextStackType == (int)OdinStackType.Finished ? ItemStatus.Inactive : ItemStatus.Active;
                    fStack.StackType = fNextStackType;
                    fStack.PrintEnd = DateTime.Now;
                }
                // InternalUpdateStack runs before the stack is persisted, so any changes it makes
                // to fStack are saved by Update.
                InternalUpdateStack(fStack, hasError);
                fStack.Update(false, null, additionalDatabaseAction);
            } catch (Exception e) {
                throw RaiseRuntimeException("StackUpdate", SRErrorUpdateStack(fCurrentStackId, e.Message), false, e);
            }
        }

        #endregion
    }
}
