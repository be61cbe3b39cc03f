/*
 * Validates print jobs, given as DataRows, against printers held in a repository, and lets the
 * user pick a printer in a PrinterSelectDialog. Both selection methods first collect the jobs'
 * distinct form names and merge the printers found for each form into one table, which fills the
 * dialog. SelectAndCheckPrinterFormsOfJobs then sorts jobs by whether the chosen printer carries
 * their form. SelectPrinterHavingAllFormsOfJobs instead narrows the list to printers carrying
 * every form and also returns hold time and priority. CheckPrinterOfJobsForCreateStack checks each
 * job's own printer without any UI, and every repository call uses the system OId given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;

using IxleRen.Common.Types;
using IxleRen.Repository.Types;
using IxleRen.Repository.Types.DataSetFolderContent;

namespace IxleRen.Odin.OdinViews
{
	public class PrinterUtil
	{
		#region Class: Members

        /// <summary>
        /// Passed as the first argument to every repository call made by this class.
        /// </summary>
        private string fSystemOId;
        private IRepository fRepositoryService;
        private INavigator fNavigatorService;
		/// <summary>
		/// Receives errors that are logged here instead of being thrown to the caller.
		/// </summary>
		private ITraceSource fTraceSource;

        #endregion Class: Members

        #region Class: Constructor

        public PrinterUtil(string systemOId,
                           IRepository repositoryService,
                           INavigator navigatorService,
                           ITraceSource traceSource)
        {
            fSystemOId = systemOId;
            fRepositoryService = repositoryService;
            fNavigatorService = navigatorService;
            fTraceSource = traceSource;
        }

        #endregion Class: Constructor

        #region Class: Methods

        /// <summary>
        /// Returns the chosen printer reference, or null when there are no rows, no printer fits
        /// any form, the dialog is cancelled or GetForms returns null. Both out collections are
        /// created before any return, so callers never get null for them; only when a printer is
        /// chosen and its forms load is every row placed in errors or rowsToUpdate.
        /// </summary>
        public RepositoryReference SelectAndCheckPrinterFormsOfJobs(DataRow[] rows,
                                                                    out Dictionary<DataRow, string> errors,
                                                                    out List<DataRow> rowsToUpdate)
        {
            RepositoryReference selectedReference = null;
            MrFolderContentDataTable printerForms = null;
            errors = new Dictionary<DataRow, string>();
            rowsToUpdate = new List<DataRow>();

            // An empty input returns null with both out collections empty.
            if (rows.Length == 0)
            {
                return null;
            }

            List<string> requiredFormNames = new List<string>();
            // Builds the distinct form names; Convert.ToString turns DBNull into an empty string,
            // so rows with forms A, B and A give [A, B].
            foreach (DataRow row in rows)
            {
                if (!requiredFormNames.Contains(Convert.ToString(row["ODJ_FORM_NAME"])))
                {
                    requiredFormNames.Add(Convert.ToString(row["ODJ_FORM_NAME"]));
                }
            }
                
            printerForms = new MrFolderContentDataTable();

            try
            {
                foreach (string formName in requiredFormNames)
                {
                    MrFolderContentDataTable continuesPrinters = fRepositoryService.GetPrinters(fSystemOId,
                                                                                                string.Empty, formName,
                                                                                                RepositoryPrinterLoadOption.IncludeContinuesPrinters);

                    // The merge makes a union across forms, so the dialog lists printers holding
                    // at least one required form, not necessarily all of them.
                    printerForms.Merge(continuesPrinters, false, System.Data.MissingSchemaAction.Add);
                }
                // The singular or plural message is chosen by how many distinct forms were asked
                // for.
                if (printerForms.Rows.Count == 0)
                {
                    MessageBox.Show(requiredFormNames.Count == 1 ? SR.ErrorPrinterNotFoundForFormular
                                                                 : SR.ErrorPrinterNotFoundForFormulars,
                                    SR.TitleSelectPrinter,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Repository failures are rethrown as InvalidOperationException, with the forms
                // joined by commas (for example "A,B") and the original exception kept as the
                // inner exception.
                string names = string.Join(",", requiredFormNames.ToArray());
                throw new InvalidOperationException(requiredFormNames.Count == 1 ? SR.ErrorGetPrinterForFormular(names, ex.Message)
                                                                                 : SR.ErrorGetPrinterForFormulars(names, ex.Message), ex);
            }


            using (PrinterSelectDialog dlgSelectPrinter = new PrinterSelectDialog())
            {
                dlgSelectPrinter.Text = SR.TitleSelectPrinter;
                dlgSelectPrinter.NavigatorService = fNavigatorService;
                dlgSelectPrinter.InitializeListView(printerForms);
                // Hold time and priority are not read back from this dialog, and -1 is passed for
                // both.
                dlgSelectPrinter.InitializeInput(-1, -1);

                if (dlgSelectPrinter.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                selectedReference = dlgSelectPrinter.SelectedReference;

                // printerForms is reused and from here on holds the forms of the chosen printer. A
                // load failure is traced, not thrown.
                try
                {
                    printerForms = fRepositoryService.GetForms(fSystemOId,
                                                               string.Empty,
                                                               selectedReference.ItemLabel,
                                                               selectedReference.ItemType);
                }
                catch (Exception ex)
                {
                    fTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadPrinter, SR.ErrorLoadPrinter(selectedReference.ItemLabel, ex.Message));
                }

                // A null result from GetForms ends the call with null and drops the selection.
                if (printerForms == null)
                {
                    return null;
                }

                foreach (DataRow row in rows)
                {
                    // Convert.ToString turns DBNull into an empty string, as when collecting
                    // names.
                    string formName = Convert.ToString(row["ODJ_FORM_NAME"]);

                    if (!PrinterHasForm(printerForms, formName))
                    {
                        // Each row is a dictionary key, so passing the same DataRow twice makes
                        // Add throw ArgumentException.
                        errors.Add(row, SR.ErrorFormNotAssignedToPrinter(dlgSelectPrinter.SelectedReference.ItemLabel, formName));
                    }
                    else
                    {
                        rowsToUpdate.Add(row);
                    }
                }

                return selectedReference;
            }
        }

        /// <summary>
        /// Filters on ItemLabel with DataTable.Select and doubles single quotes, so O'Neil becomes
        /// 'O''Neil'. A null name is matched as the empty string, and case sensitivity follows the
        /// table's CaseSensitive setting.
        /// </summary>
        public static bool PrinterHasForm(MrFolderContentDataTable printerForms, string formName)
        {
            DataRow[] rows = printerForms.Select(string.Format("ItemLabel = '{0}'", (formName ?? string.Empty).Replace("'", "''")));

            return rows.Length > 0;
        }

        /// <summary>
        /// Перевірка драйверів для передачі в стек
        /// </summary>
        /// <param name="state">статус стека в якому будуть обробляться задачі</param>
        public bool CheckPrinterOfJobsForCreateStack(DataRow[] rows,
                                                     OdinStackState state,
                                                     out Dictionary<DataRow, string> errorList)
        {
            // Returns true only when no row got an error; an empty input returns false. Each row
            // gets at most one error, because every failed check either continues or is the last
            // step for that row.
            errorList = new Dictionary<DataRow, string>();

            if (rows.Length == 0)
            {
                return false;
            }

            // Both caches last for a single call. Item info is keyed by printer OId, and forms are
            // keyed by printer name and object type.
            var printerFormsCache = new Dictionary<string, MrFolderContentDataTable>();
            var printerItemInfoCache = new Dictionary<string, RepositoryItemInfo>();

            foreach (DataRow row in rows)
            {
                Convert.ToString(row["ODJ_ID"]);
                string jobStackID = Convert.ToString(row["ODJ_STACK_ID"]);
                string jobEnvID = Convert.ToString(row["ODJ_ENV_ID"]);                

                string printerOId = Convert.ToString(row["ODJ_PRINTER_OID"]);
                string printerName = Convert.ToString(row["ODJ_PRINTER_NAME"]);
                string formName = Convert.ToString(row["ODJ_FORM_NAME"]);
                // A DBNull state makes Convert.ToInt16 throw InvalidCastException, which is not
                // caught here.
                OdinJobState jobState = (OdinJobState)Convert.ToInt16(row["ODJ_STATE"]);

                //перевірка що задача не привязана до стека
                if (!string.IsNullOrEmpty(jobStackID))
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackAlreadyAssigned);
                    continue;
                }

                //перевірка що задача не привязана до конверта
                if (!string.IsNullOrEmpty(jobEnvID))
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackAlreadyAssignedEnvelope);
                    continue;
                }

                //перевірка якщо стек в статусі Close
                if (state == OdinStackState.Close)
                {
                    // For a Close stack only the stack and envelope checks apply, so an unassigned
                    // row passes without its printer or form being checked.
                    continue;
                }

                if (string.IsNullOrEmpty(printerOId))
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackPrinterOIdMissing);
                    continue;
                }

                if (string.IsNullOrEmpty(printerName))
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackPrinterNameMissing);
                    continue;
                }
                    
                RepositoryItemInfo itemInfo = null;
                // Only non-null results are cached, so a missing printer is queried again for each
                // row that names it. Exceptions from ReadItemInfoByOId are not caught and leave
                // the method.
                if (!printerItemInfoCache.TryGetValue(printerOId, out itemInfo))
                {
                    itemInfo = fRepositoryService.ReadItemInfoByOId(fSystemOId, printerOId, false);

                    if (itemInfo != null)
                    {
                        printerItemInfoCache.Add(printerOId, itemInfo);
                    }
                }

                if (itemInfo == null)
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackPrinterMissing(printerName, printerOId));
                    continue;
                }

                // For a printer named P1 whose type converts to 3, the key is "P1_3".
                string formKey = string.Format("{0}_{1}", printerName, (int)itemInfo.ObjectType);
                if (itemInfo.ObjectType == IxleRenObjectType.OutsourcingPrinter)
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackOutsourcingPrinterNotAllowed);
                    continue;
                }        

                // The job state is checked after the printer checks, so a job that is not New and
                // also has a missing printer reports the printer error.
                if (jobState != OdinJobState.New)
                {
                    errorList.Add(row, SR.ErrorProcessCreateStackIncorrectJobState);
                    continue;
                }

                try
                {                    
                    MrFolderContentDataTable printerForms = null;
                    // When GetForms throws, nothing is cached, so the next row using the same key
                    // tries again.
                    if (!printerFormsCache.TryGetValue(formKey, out printerForms))
                    {
                        printerForms = fRepositoryService.GetForms(fSystemOId, string.Empty, itemInfo.ObjectName, itemInfo.ObjectType);
                        printerFormsCache.Add(formKey, printerForms);
                    }

                    if (!PrinterHasForm(printerForms, formName))
                    {
                        errorList.Add(row, SR.ErrorFormNotAssignedToPrinter(printerName, formName));
                    }
                }
                catch (Exception ex)
                {
                    // Failures while loading or filtering forms become that row's error, and
                    // checking goes on with the next row.
                    errorList.Add(row, SR.ErrorLoadPrinter(printerName, ex.Message));
                }
            }

            return errorList.Count == 0;
        }

        /// <summary>
        /// Виклик діалогу з вибором драйверу розсилки
        /// </summary>
        /// <param name="holdTime">"час перебування або 12/24"</param>
        /// <param name="priority">"пріоритет 0-9"</param>
        public RepositoryReference SelectPrinterHavingAllFormsOfJobs(DataRow[] rows,
                                                         out int holdTime,
                                                         out int priority)
        {
            RepositoryReference selectedReference = null;

            holdTime = 12;
            priority = 0;
            if (rows.Length == 0)
            {
                return null;
            }

            List<string> requiredFormNames = new List<string>();
            foreach (DataRow row in rows)
            {
                if (!requiredFormNames.Contains(Convert.ToString(row["ODJ_FORM_NAME"])))
                {
                    requiredFormNames.Add(Convert.ToString(row["ODJ_FORM_NAME"]));
                }
            }

            MrFolderContentDataTable printerForms = new MrFolderContentDataTable();

            try
            {
                foreach (string formName in requiredFormNames)
                {
                    MrFolderContentDataTable continuesPrinters = fRepositoryService.GetPrinters(fSystemOId,
                                                                                                string.Empty, formName,
                                                                                                RepositoryPrinterLoadOption.IncludeContinuesPrinters);

                    printerForms.Merge(continuesPrinters, false, System.Data.MissingSchemaAction.Add);
                }
                // With a single form, every merged printer already carries it. With more forms,
                // GetForms is called once per listed printer, and printers missing any form are
                // deleted.
                if (requiredFormNames.Count > 1)
                {
                    foreach (MrFolderContentRow printerRow in printerForms.Rows)
                    {
                        if (!PrinterHasForms(printerRow.ItemLabel, (IxleRenObjectType)printerRow.ItemTypeDbId, requiredFormNames))
                        {
                            printerRow.Delete();
                        }                        
                    }
                    // AcceptChanges removes the rows marked as deleted, so the count below sees
                    // only printers that passed.
                    printerForms.AcceptChanges();
                }
                if (printerForms.Rows.Count == 0)
                {
                    MessageBox.Show(requiredFormNames.Count == 1 ? SR.ErrorPrinterNotFoundForFormular
                                                                 : SR.ErrorPrinterNotFoundForFormulars,
                                    SR.TitleSelectPrinter,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return null;
                }
            }
            catch (Exception ex)
            {
                string names = string.Join(",", requiredFormNames.ToArray());
                throw new InvalidOperationException(requiredFormNames.Count == 1 ? SR.ErrorGetPrinterForFormular(names, ex.Message)
                                                                    : SR.ErrorGetPrinterForFormulars(names, ex.Message), ex);
            }


            using (PrinterSelectDialog dlgSelectPrinter = new PrinterSelectDialog())
            {
                dlgSelectPrinter.Text = SR.TitleSelectPrinter;
                dlgSelectPrinter.NavigatorService = fNavigatorService;
                dlgSelectPrinter.InitializeListView(printerForms);
                dlgSelectPrinter.InitializeInput(holdTime, priority);

                if (dlgSelectPrinter.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                selectedReference = dlgSelectPrinter.SelectedReference;
                // The user's input is read back only when the dialog returns OK.
                holdTime = dlgSelectPrinter.HoldTime;
                priority = dlgSelectPrinter.Priority;
                return selectedReference;
            }
        }

        /// <summary>
        /// Returns true when every form in the list is found, stopping at the first missing one; an
        /// empty list gives true. Any failure is traced and counted as false, so a printer that
        /// cannot be read is dropped from the list instead of stopping the selection.
        /// </summary>
        private bool PrinterHasForms(string itemLabel, IxleRenObjectType itemType, List<string> formList)
        {
            bool result = true;
            try
            {
                MrFolderContentDataTable printerForms = fRepositoryService.GetForms(fSystemOId, string.Empty, itemLabel, itemType);
                foreach (string formName in formList)
                {
                    if (!PrinterHasForm(printerForms, formName))
                    {
                        result = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                fTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.LoadPrinter, SR.ErrorLoadPrinter(itemLabel, ex.Message));
                result = false;
            }
            return result;
        }

        #endregion Class: Methods
    }
}
