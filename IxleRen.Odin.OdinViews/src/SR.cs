/*
 * Gives the UI named members for localized text kept in embedded resources. Each parameterless
 * property passes a key constant from the nested Keys class to Keys.GetString. That method asks
 * one shared ResourceManager for the key in the culture held in Keys._culture. Each method with
 * parameters does the same lookup and then fills the template's numbered placeholders through
 * string.Format. The culture field is the only mutable state and is read on every lookup. No text
 * is cached in this class, so each property read or method call goes back to the ResourceManager.
 */
namespace IxleRen.Odin.OdinViews {
    using System.Globalization;

    /// <summary>
    /// Every member is static and forwards to Keys, so callers never handle raw key strings. A
    /// mistyped member name is a compile error. A const value that doesn't match any resource entry
    /// is only discovered when the lookup runs.
    /// </summary>
    internal class SR {
        /// <summary>
        /// Forwards to Keys.Culture, so SR.Culture and SR.Keys.Culture read and write the same
        /// static field. Reading it returns null until something assigns a culture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return Keys.Culture;
            }
            // The backing field is static, so an assignment changes the language of every later
            // lookup in the application, not just on the calling thread. Assigning a culture such
            // as fr-FR makes lookups try fr-FR, then fr, then the neutral resources, following
            // ResourceManager's fallback chain. Assigning null returns to lookup by the calling
            // thread's CurrentUICulture.
            set {
                Keys.Culture = value;
            }
        }

        /// <summary>
        /// Parameterless members return the stored text verbatim with no string.Format pass. A
        /// single { or } in such a resource value is shown as written and needs no doubling.
        /// </summary>
        internal static string About {
            get {
                return Keys.GetString(Keys.About);
            }
        }
        
        /// <summary>
        /// The getter performs a fresh lookup on every access. Text already handed out keeps the
        /// language it was fetched in, so a screen built before a culture change shows the old
        /// language until it reads the property again.
        /// </summary>
        internal static string ChangeFilter {
            get {
                return Keys.GetString(Keys.ChangeFilter);
            }
        }
        
        /// <summary>
        /// Communication, Correspondence and Request each have their own AbandonLog, ActionReason,
        /// ResetLog and ResubmitLog keys. Changing one group's wording in the resource file leaves
        /// the parallel entries of the other two groups untouched.
        /// </summary>
        internal static string CommunicationAbandonLog {
            get {
                return Keys.GetString(Keys.CommunicationAbandonLog);
            }
        }
        
        internal static string CommunicationActionReason {
            get {
                return Keys.GetString(Keys.CommunicationActionReason);
            }
        }
        
        internal static string CommunicationResetLog {
            get {
                return Keys.GetString(Keys.CommunicationResetLog);
            }
        }
        
        internal static string CommunicationResubmitLog {
            get {
                return Keys.GetString(Keys.CommunicationResubmitLog);
            }
        }

        internal static string ConditionParameterDialogTitle {
            get {
                return Keys.GetString(Keys.ConditionParameterDialogTitle);
            }
        }
        
        /// <summary>
        /// ContextMenuRemoveJob and ContextMenuRemoveJobs are two independent keys. Nothing here
        /// picks between them, so the caller decides which text it gets by which member it reads.
        /// </summary>
        internal static string ContextMenuRemoveJob {
            get {
                return Keys.GetString(Keys.ContextMenuRemoveJob);
            }
        }
        
        internal static string ContextMenuRemoveJobs {
            get {
                return Keys.GetString(Keys.ContextMenuRemoveJobs);
            }
        }
        
        internal static string ContextOdin {
            get {
                return Keys.GetString(Keys.ContextOdin);
            }
        }
        
        internal static string CorrespondenceAbandonLog {
            get {
                return Keys.GetString(Keys.CorrespondenceAbandonLog);
            }
        }
        
        /// <summary>
        /// Same shape as CommunicationActionReason but backed by its own entry. A translation
        /// missing only here yields null for this member while the Communication counterpart still
        /// returns text.
        /// </summary>
        internal static string CorrespondenceActionReason {
            get {
                return Keys.GetString(Keys.CorrespondenceActionReason);
            }
        }
        
        internal static string CorrespondenceResetLog {
            get {
                return Keys.GetString(Keys.CorrespondenceResetLog);
            }
        }
        
        internal static string CorrespondenceResubmitLog {
            get {
                return Keys.GetString(Keys.CorrespondenceResubmitLog);
            }
        }
        
        /// <summary>
        /// Parameterless, so the returned title contains no alias value. Any alias shown with it
        /// has to be appended by the caller.
        /// </summary>
        internal static string DbAliasTitle {
            get {
                return Keys.GetString(Keys.DbAliasTitle);
            }
        }
        
        internal static string DPSNotAvailable {
            get {
                return Keys.GetString(Keys.DPSNotAvailable);
            }
        }
        
        /// <summary>
        /// Fixed message without placeholders. ErrorLoadData further down is a separate key that
        /// takes the error text as an argument, so the two can be worded differently per culture.
        /// </summary>
        internal static string ErrorCannotLoadData {
            get {
                return Keys.GetString(Keys.ErrorCannotLoadData);
            }
        }
        
        /// <summary>
        /// Fixed text under its own key. The formatted variant ErrorLoadDataRequestInfo takes three
        /// arguments and is looked up independently.
        /// </summary>
        internal static string ErrorCannotLoadDataRequestInfo {
            get {
                return Keys.GetString(Keys.ErrorCannotLoadDataRequestInfo);
            }
        }
        
        internal static string ErrorConditionItemNotFound {
            get {
                return Keys.GetString(Keys.ErrorConditionItemNotFound);
            }
        }
        
        internal static string ErrorCreateStackFromOpenJobsUpdate {
            get {
                return Keys.GetString(Keys.ErrorCreateStackFromOpenJobsUpdate);
            }
        }
        
        internal static string ErrorCreateStackNoOpenJobsInProcess {
            get {
                return Keys.GetString(Keys.ErrorCreateStackNoOpenJobsInProcess);
            }
        }
        
        internal static string ErrorEnvelopeNotFound {
            get {
                return Keys.GetString(Keys.ErrorEnvelopeNotFound);
            }
        }
        
        internal static string ErrorInvalidJobState {
            get {
                return Keys.GetString(Keys.ErrorInvalidJobState);
            }
        }
        
        internal static string ErrorInvalidSmallInt {
            get {
                return Keys.GetString(Keys.ErrorInvalidSmallInt);
            }
        }
        
        internal static string ErrorInvalidStackType {
            get {
                return Keys.GetString(Keys.ErrorInvalidStackType);
            }
        }
        
        internal static string ErrorJobHasNoRendition {
            get {
                return Keys.GetString(Keys.ErrorJobHasNoRendition);
            }
        }
        
        internal static string ErrorJobIdNotFound {
            get {
                return Keys.GetString(Keys.ErrorJobIdNotFound);
            }
        }
        
        internal static string ErrorJobIsLocked {
            get {
                return Keys.GetString(Keys.ErrorJobIsLocked);
            }
        }
        
        /// <summary>
        /// ErrorLastEnvelopeDelete, ErrorLastEnvelopeJobDelete and ErrorLastStackJobDelete each
        /// need their own resource entry. Adding a culture means translating all three.
        /// </summary>
        internal static string ErrorLastEnvelopeDelete {
            get {
                return Keys.GetString(Keys.ErrorLastEnvelopeDelete);
            }
        }
        
        internal static string ErrorLastEnvelopeJobDelete {
            get {
                return Keys.GetString(Keys.ErrorLastEnvelopeJobDelete);
            }
        }
        
        internal static string ErrorLastStackJobDelete {
            get {
                return Keys.GetString(Keys.ErrorLastStackJobDelete);
            }
        }
        
        /// <summary>
        /// The member name and the key value are spelled identically, so the resource entry must
        /// use exactly this spelling, "ErrorLoadRendtionDocImage", to be found.
        /// </summary>
        internal static string ErrorLoadRendtionDocImage {
            get {
                return Keys.GetString(Keys.ErrorLoadRendtionDocImage);
            }
        }
        
        internal static string ErrorMsg {
            get {
                return Keys.GetString(Keys.ErrorMsg);
            }
        }
        
        /// <summary>
        /// The singular and plural forms here are parameterless. ErrorGetPrinterForFormular and
        /// ErrorGetPrinterForFormulars further down are the formatted variants that carry a name
        /// and an error message.
        /// </summary>
        internal static string ErrorPrinterNotFoundForFormular {
            get {
                return Keys.GetString(Keys.ErrorPrinterNotFoundForFormular);
            }
        }
        
        internal static string ErrorPrinterNotFoundForFormulars {
            get {
                return Keys.GetString(Keys.ErrorPrinterNotFoundForFormulars);
            }
        }
        
        /// <summary>
        /// The ErrorProcessCreateStack* family splits into fixed messages like this one and the
        /// formatted ErrorProcessCreateStack and ErrorProcessCreateStackPrinterMissing methods.
        /// Only the latter two accept runtime values.
        /// </summary>
        internal static string ErrorProcessCreateStackAlreadyAssigned {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackAlreadyAssigned);
            }
        }

        internal static string ErrorProcessCreateStackAlreadyAssignedEnvelope {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackAlreadyAssignedEnvelope);
            }
        }
        
        internal static string ErrorProcessCreateStackIncorrectJobState {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackIncorrectJobState);
            }
        }
        
        internal static string ErrorProcessCreateStackOutsourcingPrinterNotAllowed {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackOutsourcingPrinterNotAllowed);
            }
        }

        /// <summary>
        /// The name-missing and OId-missing cases are separate fixed texts.
        /// ErrorProcessCreateStackPrinterMissing is a third key that embeds both the printer name
        /// and the OId.
        /// </summary>
        internal static string ErrorProcessCreateStackPrinterNameMissing {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackPrinterNameMissing);
            }
        }
        
        internal static string ErrorProcessCreateStackPrinterOIdMissing {
            get {
                return Keys.GetString(Keys.ErrorProcessCreateStackPrinterOIdMissing);
            }
        }
        
        internal static string ErrorSQLColumns {
            get {
                return Keys.GetString(Keys.ErrorSQLColumns);
            }
        }
        
        internal static string ErrorStackIdNotFound {
            get {
                return Keys.GetString(Keys.ErrorStackIdNotFound);
            }
        }
        
        /// <summary>
        /// ErrorStackIsLocked, ErrorStackIsNotLocked and ErrorStackIsNotLockedOrSuspended are three
        /// separate entries. None of them takes the stack id, so any identifying detail must come
        /// from surrounding text.
        /// </summary>
        internal static string ErrorStackIsLocked {
            get {
                return Keys.GetString(Keys.ErrorStackIsLocked);
            }
        }
        
        internal static string ErrorStackIsNotLocked {
            get {
                return Keys.GetString(Keys.ErrorStackIsNotLocked);
            }
        }
        
        internal static string ErrorStackIsNotLockedOrSuspended {
            get {
                return Keys.GetString(Keys.ErrorStackIsNotLockedOrSuspended);
            }
        }
        
        internal static string ErrorUnknownWorkItemType {
            get {
                return Keys.GetString(Keys.ErrorUnknownWorkItemType);
            }
        }
        
        internal static string ErrorValueHasWrongType {
            get {
                return Keys.GetString(Keys.ErrorValueHasWrongType);
            }
        }
        
        internal static string FilterCombo {
            get {
                return Keys.GetString(Keys.FilterCombo);
            }
        }
        
        /// <summary>
        /// The Info* members are plain labels with no arguments. InfoStatementParam is the
        /// exception in that family and is a method because its template takes a number.
        /// </summary>
        internal static string InfoAdditionalDocuments {
            get {
                return Keys.GetString(Keys.InfoAdditionalDocuments);
            }
        }
        
        internal static string InfoAdditionalImages {
            get {
                return Keys.GetString(Keys.InfoAdditionalImages);
            }
        }
        
        internal static string InfoColumns {
            get {
                return Keys.GetString(Keys.InfoColumns);
            }
        }
        
        internal static string InfoConditionGroupBy {
            get {
                return Keys.GetString(Keys.InfoConditionGroupBy);
            }
        }
        
        internal static string InfoConditionName {
            get {
                return Keys.GetString(Keys.InfoConditionName);
            }
        }
        
        internal static string InfoConditionOrderBy {
            get {
                return Keys.GetString(Keys.InfoConditionOrderBy);
            }
        }
        
        internal static string InfoConditionWhere {
            get {
                return Keys.GetString(Keys.InfoConditionWhere);
            }
        }
        
        internal static string InfoDataProviderDefinition {
            get {
                return Keys.GetString(Keys.InfoDataProviderDefinition);
            }
        }
        
        internal static string InfoDBAlias {
            get {
                return Keys.GetString(Keys.InfoDBAlias);
            }
        }
        
        internal static string InfoEdge {
            get {
                return Keys.GetString(Keys.InfoEdge);
            }
        }
        
        /// <summary>
        /// Returns the label only; no time value is formatted here. Any duration or timestamp shown
        /// next to it is formatted by the caller under whatever culture the caller uses.
        /// </summary>
        internal static string InfoElapsedTime {
            get {
                return Keys.GetString(Keys.InfoElapsedTime);
            }
        }
        
        internal static string InfoForms {
            get {
                return Keys.GetString(Keys.InfoForms);
            }
        }
        
        internal static string InfoGap {
            get {
                return Keys.GetString(Keys.InfoGap);
            }
        }
        
        internal static string InfoLineCount {
            get {
                return Keys.GetString(Keys.InfoLineCount);
            }
        }
        
        internal static string InfoLineHeight {
            get {
                return Keys.GetString(Keys.InfoLineHeight);
            }
        }
        
        internal static string InfoLineLength {
            get {
                return Keys.GetString(Keys.InfoLineLength);
            }
        }
        
        internal static string InfoOmr {
            get {
                return Keys.GetString(Keys.InfoOmr);
            }
        }
        
        internal static string InfoPrinter {
            get {
                return Keys.GetString(Keys.InfoPrinter);
            }
        }
        
        internal static string InfoRowsPerPage {
            get {
                return Keys.GetString(Keys.InfoRowsPerPage);
            }
        }
        
        internal static string InfoStackId {
            get {
                return Keys.GetString(Keys.InfoStackId);
            }
        }
        
        internal static string InfoTable {
            get {
                return Keys.GetString(Keys.InfoTable);
            }
        }
        
        internal static string InfoTimeEnd {
            get {
                return Keys.GetString(Keys.InfoTimeEnd);
            }
        }
        
        internal static string InfoTimeStart {
            get {
                return Keys.GetString(Keys.InfoTimeStart);
            }
        }
        
        internal static string InfoTotalAdditionalDocuments {
            get {
                return Keys.GetString(Keys.InfoTotalAdditionalDocuments);
            }
        }
        
        internal static string InfoTotalAdditionalPages {
            get {
                return Keys.GetString(Keys.InfoTotalAdditionalPages);
            }
        }
        
        /// <summary>
        /// The InfoTotalStack* labels are parameterless. The totals themselves are not passed in,
        /// so counts appear only where the caller places them.
        /// </summary>
        internal static string InfoTotalStackEnvelopes {
            get {
                return Keys.GetString(Keys.InfoTotalStackEnvelopes);
            }
        }
        
        internal static string InfoTotalStackJobs {
            get {
                return Keys.GetString(Keys.InfoTotalStackJobs);
            }
        }
        
        internal static string InfoTotalStackPages {
            get {
                return Keys.GetString(Keys.InfoTotalStackPages);
            }
        }

        internal static string InfoTotalStackPapers {
            get {
                return Keys.GetString(Keys.InfoTotalStackPapers);
            }
        }
        
        internal static string InfoTrays {
            get {
                return Keys.GetString(Keys.InfoTrays);
            }
        }
        
        internal static string InfoXPos {
            get {
                return Keys.GetString(Keys.InfoXPos);
            }
        }
        
        internal static string InfoYPos {
            get {
                return Keys.GetString(Keys.InfoYPos);
            }
        }
        
        /// <summary>
        /// MenuItemGoToDocId, MenuItemGoToDocNum and MenuItemGoToPage are three independent texts
        /// under different keys.
        /// </summary>
        internal static string MenuItemGoToDocId {
            get {
                return Keys.GetString(Keys.MenuItemGoToDocId);
            }
        }
        
        internal static string MenuItemGoToDocNum {
            get {
                return Keys.GetString(Keys.MenuItemGoToDocNum);
            }
        }
        
        internal static string MenuItemGoToPage {
            get {
                return Keys.GetString(Keys.MenuItemGoToPage);
            }
        }
        
        internal static string MenuTitleCommunicationView {
            get {
                return Keys.GetString(Keys.MenuTitleCommunicationView);
            }
        }
        
        internal static string MenuTitleCorrespondenceView {
            get {
                return Keys.GetString(Keys.MenuTitleCorrespondenceView);
            }
        }
        
        internal static string MenuTitleEnvelopeView {
            get {
                return Keys.GetString(Keys.MenuTitleEnvelopeView);
            }
        }
        
        internal static string MenuTitleOpenJobView {
            get {
                return Keys.GetString(Keys.MenuTitleOpenJobView);
            }
        }
        
        /// <summary>
        /// StackView and ProcessView carry no MenuTitle prefix. MenuTitleStackView and
        /// MenuTitleProcessView are distinct keys further down, so each pair can hold different
        /// text.
        /// </summary>
        internal static string StackView {
            get {
                return Keys.GetString(Keys.StackView);
            }
        }
        
        internal static string ProcessView {
            get {
                return Keys.GetString(Keys.ProcessView);
            }
        }
        
        /// <summary>
        /// The *ViewPrefix values come back unformatted. Anything appended to a prefix is joined by
        /// the caller, not through a placeholder here.
        /// </summary>
        internal static string JobViewPrefix {
            get {
                return Keys.GetString(Keys.JobViewPrefix);
            }
        }
        
        internal static string EnvelopeViewPrefix {
            get {
                return Keys.GetString(Keys.EnvelopeViewPrefix);
            }
        }
        
        internal static string CorrespondenceViewPrefix {
            get {
                return Keys.GetString(Keys.CorrespondenceViewPrefix);
            }
        }
        
        internal static string CommunicationViewPrefix {
            get {
                return Keys.GetString(Keys.CommunicationViewPrefix);
            }
        }
        
        internal static string RequestViewPrefix {
            get {
                return Keys.GetString(Keys.RequestViewPrefix);
            }
        }
        
        internal static string RequestSummaryViewPrefix {
            get {
                return Keys.GetString(Keys.RequestSummaryViewPrefix);
            }
        }
        
        internal static string MenuTitleProcessView {
            get {
                return Keys.GetString(Keys.MenuTitleProcessView);
            }
        }

        internal static string MenuTitleRequestSummaryView {
            get {
                return Keys.GetString(Keys.MenuTitleRequestSummaryView);
            }
        }
        
        internal static string MenuTitleRequestView {
            get {
                return Keys.GetString(Keys.MenuTitleRequestView);
            }
        }
        
        internal static string MenuTitleStackView {
            get {
                return Keys.GetString(Keys.MenuTitleStackView);
            }
        }
        
        internal static string ModuleDescription {
            get {
                return Keys.GetString(Keys.ModuleDescription);
            }
        }
        
        /// <summary>
        /// Short keys such as Name, Next, No and Yes share one namespace with every other key in
        /// the resource file. Each key string must be unique there, because two constants with the
        /// same value would read the same entry.
        /// </summary>
        internal static string Name {
            get {
                return Keys.GetString(Keys.Name);
            }
        }
        
        internal static string Next {
            get {
                return Keys.GetString(Keys.Next);
            }
        }
        
        internal static string No {
            get {
                return Keys.GetString(Keys.No);
            }
        }
        
        internal static string NoDataReturned {
            get {
                return Keys.GetString(Keys.NoDataReturned);
            }
        }
        
        internal static string NoViewInformationAvailable {
            get {
                return Keys.GetString(Keys.NoViewInformationAvailable);
            }
        }
        
        /// <summary>
        /// Fixed text with no count placeholder, so the actual row numbers are not part of this
        /// message.
        /// </summary>
        internal static string NumberOfRowsUneven {
            get {
                return Keys.GetString(Keys.NumberOfRowsUneven);
            }
        }
        
        /// <summary>
        /// OdinViewDBAliasNotConfigured and OdinViewSystemOIdNotConfigured are separate
        /// parameterless messages. Neither can include the missing value itself.
        /// </summary>
        internal static string OdinViewDBAliasNotConfigured {
            get {
                return Keys.GetString(Keys.OdinViewDBAliasNotConfigured);
            }
        }
        
        internal static string OdinViewSystemOIdNotConfigured {
            get {
                return Keys.GetString(Keys.OdinViewSystemOIdNotConfigured);
            }
        }
        
        internal static string OdinViewTitle {
            get {
                return Keys.GetString(Keys.OdinViewTitle);
            }
        }
        
        /// <summary>
        /// The member name is used as the key unchanged. The resource entry must be named exactly
        /// "OWSNotAvailable", because ResourceManager key lookup is case-sensitive by default.
        /// </summary>
        internal static string OWSNotAvailable {
            get {
                return Keys.GetString(Keys.OWSNotAvailable);
            }
        }
        
        internal static string Previous {
            get {
                return Keys.GetString(Keys.Previous);
            }
        }

        /// <summary>
        /// Singular and plural variants are separate keys here too. The formatted
        /// QuestionSetStackBackTo/QuestionSetStacksBackTo pair follows the same split but with an
        /// argument.
        /// </summary>
        internal static string QuestionEnvelopeFree {
            get {
                return Keys.GetString(Keys.QuestionEnvelopeFree);
            }
        }
        
        internal static string QuestionEnvelopesFree {
            get {
                return Keys.GetString(Keys.QuestionEnvelopesFree);
            }
        }
        
        internal static string QuestionRemoveSelectedJobsFromEnvelopeStack {
            get {
                return Keys.GetString(Keys.QuestionRemoveSelectedJobsFromEnvelopeStack);
            }
        }
        
        internal static string QuestionRemoveSelectedJobsFromStack {
            get {
                return Keys.GetString(Keys.QuestionRemoveSelectedJobsFromStack);
            }
        }
        
        /// <summary>
        /// Parameterless, so the question contains no job count. The caller gets the same text
        /// whether one job or many are involved.
        /// </summary>
        internal static string QuestionRePrintAllJobs {
            get {
                return Keys.GetString(Keys.QuestionRePrintAllJobs);
            }
        }
        
        internal static string QuestionStackFree {
            get {
                return Keys.GetString(Keys.QuestionStackFree);
            }
        }
        
        internal static string QuestionStacksFree {
            get {
                return Keys.GetString(Keys.QuestionStacksFree);
            }
        }
        
        internal static string RequestAbandonLog {
            get {
                return Keys.GetString(Keys.RequestAbandonLog);
            }
        }
        
        internal static string RequestActionReason {
            get {
                return Keys.GetString(Keys.RequestActionReason);
            }
        }
        
        internal static string RequestResetLog {
            get {
                return Keys.GetString(Keys.RequestResetLog);
            }
        }
        
        internal static string RequestResubmitLog {
            get {
                return Keys.GetString(Keys.RequestResubmitLog);
            }
        }
        
        /// <summary>
        /// The RibbonChunkTitle* members each map to their own entry. Renaming one key means
        /// renaming both the constant value and the resource entry together.
        /// </summary>
        internal static string RibbonChunkTitleEdit {
            get {
                return Keys.GetString(Keys.RibbonChunkTitleEdit);
            }
        }
        
        internal static string RibbonChunkTitleView {
            get {
                return Keys.GetString(Keys.RibbonChunkTitleView);
            }
        }
        
        internal static string RibbonChunkTitleViewerDocument {
            get {
                return Keys.GetString(Keys.RibbonChunkTitleViewerDocument);
            }
        }
        
        internal static string RibbonChunkTitleViewerInfo {
            get {
                return Keys.GetString(Keys.RibbonChunkTitleViewerInfo);
            }
        }
        
        internal static string RibbonChunkTitleViewerStream {
            get {
                return Keys.GetString(Keys.RibbonChunkTitleViewerStream);
            }
        }
        
        internal static string RibbonTabName {
            get {
                return Keys.GetString(Keys.RibbonTabName);
            }
        }
        
        /// <summary>
        /// Save, SaveChanges and the formatted SaveError are three independent keys. Only SaveError
        /// can carry the failing item and message.
        /// </summary>
        internal static string Save {
            get {
                return Keys.GetString(Keys.Save);
            }
        }
        
        internal static string SaveChanges {
            get {
                return Keys.GetString(Keys.SaveChanges);
            }
        }
        
        internal static string Size {
            get {
                return Keys.GetString(Keys.Size);
            }
        }
        
        /// <summary>
        /// SortAscending, SortDescending and SortNone are separate entries. Sorting is a fourth
        /// key, so a culture lacking any one of them returns null for that member only.
        /// </summary>
        internal static string SortAscending {
            get {
                return Keys.GetString(Keys.SortAscending);
            }
        }
        
        internal static string SortDescending {
            get {
                return Keys.GetString(Keys.SortDescending);
            }
        }
        
        internal static string Sorting {
            get {
                return Keys.GetString(Keys.Sorting);
            }
        }
        
        internal static string SortNone {
            get {
                return Keys.GetString(Keys.SortNone);
            }
        }
        
        internal static string StackId {
            get {
                return Keys.GetString(Keys.StackId);
            }
        }
        
        internal static string StreamButtonGoTo {
            get {
                return Keys.GetString(Keys.StreamButtonGoTo);
            }
        }
        
        internal static string SysOIDNotFound {
            get {
                return Keys.GetString(Keys.SysOIDNotFound);
            }
        }
        
        /// <summary>
        /// TitelError and TitleError are separate keys with separate resource entries. Reading one
        /// never falls back to the other, so each needs its own translation.
        /// </summary>
        internal static string TitelError {
            get {
                return Keys.GetString(Keys.TitelError);
            }
        }
        
        internal static string TitleCreateStack {
            get {
                return Keys.GetString(Keys.TitleCreateStack);
            }
        }
        
        internal static string TitleEnvelopeFree {
            get {
                return Keys.GetString(Keys.TitleEnvelopeFree);
            }
        }
        
        internal static string TitleEnvelopeSelect {
            get {
                return Keys.GetString(Keys.TitleEnvelopeSelect);
            }
        }
        
        internal static string TitleError {
            get {
                return Keys.GetString(Keys.TitleError);
            }
        }
        
        internal static string TitleGoTo {
            get {
                return Keys.GetString(Keys.TitleGoTo);
            }
        }
        
        internal static string TitleJobSelect {
            get {
                return Keys.GetString(Keys.TitleJobSelect);
            }
        }
        
        internal static string TitleProcessCreateStack {
            get {
                return Keys.GetString(Keys.TitleProcessCreateStack);
            }
        }
        
        internal static string TitleProcessJobSelect {
            get {
                return Keys.GetString(Keys.TitleProcessJobSelect);
            }
        }
        
        internal static string TitleProcessSelect {
            get {
                return Keys.GetString(Keys.TitleProcessSelect);
            }
        }
        
        internal static string TitleRemoveEnvelopeFromStack {
            get {
                return Keys.GetString(Keys.TitleRemoveEnvelopeFromStack);
            }
        }
        
        internal static string TitleRemoveJob {
            get {
                return Keys.GetString(Keys.TitleRemoveJob);
            }
        }
        
        internal static string TitleSelectPrinter {
            get {
                return Keys.GetString(Keys.TitleSelectPrinter);
            }
        }
        
        internal static string TitleStackFree {
            get {
                return Keys.GetString(Keys.TitleStackFree);
            }
        }
        
        internal static string TitleStackSelect {
            get {
                return Keys.GetString(Keys.TitleStackSelect);
            }
        }
        
        internal static string TitleUpdate {
            get {
                return Keys.GetString(Keys.TitleUpdate);
            }
        }
        
        internal static string TitleXpsViewer {
            get {
                return Keys.GetString(Keys.TitleXpsViewer);
            }
        }
        
        /// <summary>
        /// The First/Previous/Next/Last tooltips for documents and pages are fixed texts.
        /// ToolTipNextPages and ToolTipPreviousPages are the methods that take a page count.
        /// </summary>
        internal static string ToolTipFirstDoc {
            get {
                return Keys.GetString(Keys.ToolTipFirstDoc);
            }
        }
        
        internal static string ToolTipFirstPage {
            get {
                return Keys.GetString(Keys.ToolTipFirstPage);
            }
        }
        
        internal static string ToolTipGoTo {
            get {
                return Keys.GetString(Keys.ToolTipGoTo);
            }
        }
        
        internal static string ToolTipGoToDescription {
            get {
                return Keys.GetString(Keys.ToolTipGoToDescription);
            }
        }
        
        internal static string ToolTipLastDoc {
            get {
                return Keys.GetString(Keys.ToolTipLastDoc);
            }
        }
        
        internal static string ToolTipLastPage {
            get {
                return Keys.GetString(Keys.ToolTipLastPage);
            }
        }
        
        internal static string ToolTipNextDoc {
            get {
                return Keys.GetString(Keys.ToolTipNextDoc);
            }
        }
        
        internal static string ToolTipNextPage {
            get {
                return Keys.GetString(Keys.ToolTipNextPage);
            }
        }
        
        internal static string ToolTipPreviousDoc {
            get {
                return Keys.GetString(Keys.ToolTipPreviousDoc);
            }
        }
        
        internal static string ToolTipPreviousPage {
            get {
                return Keys.GetString(Keys.ToolTipPreviousPage);
            }
        }
        
        internal static string ToolTipStreamInfo {
            get {
                return Keys.GetString(Keys.ToolTipStreamInfo);
            }
        }
        
        /// <summary>
        /// Update and TitleUpdate are separate entries, so button text and title text can differ.
        /// </summary>
        internal static string Update {
            get {
                return Keys.GetString(Keys.Update);
            }
        }
        
        internal static string UsernameNotFound {
            get {
                return Keys.GetString(Keys.UsernameNotFound);
            }
        }
        
        internal static string Value {
            get {
                return Keys.GetString(Keys.Value);
            }
        }
        
        internal static string VariableName {
            get {
                return Keys.GetString(Keys.VariableName);
            }
        }
        
        internal static string View {
            get {
                return Keys.GetString(Keys.View);
            }
        }
        
        internal static string Visible {
            get {
                return Keys.GetString(Keys.Visible);
            }
        }
        
        internal static string Yes {
            get {
                return Keys.GetString(Keys.Yes);
            }
        }
        
        /// <summary>
        /// The template is fetched in the chosen culture and {0} receives communicationIDs exactly
        /// as passed. Joining several ids into one string, for example "12, 15, 19", is the
        /// caller's job. A null argument is rendered as an empty string rather than raising an
        /// error.
        /// </summary>
        internal static string CommunicationActionWarning(string communicationIDs) {
            return Keys.GetString(Keys.CommunicationActionWarning, new object[] { communicationIDs });
        }
        
        /// <summary>
        /// Both counts arrive as strings and are inserted without numeric formatting. With
        /// originalCount "10" and leftoutCount "3", a template "{1} of {0} left out" would read "3
        /// of 10 left out". The template's indices, not the call order, decide where each appears.
        /// </summary>
        internal static string CommunicationActionWarningPopUp(string originalCount, string leftoutCount) {
            return Keys.GetString(Keys.CommunicationActionWarningPopUp, new object[] { originalCount, leftoutCount });
        }
        
        /// <summary>
        /// A single placeholder {0} for ID. A template that references {1} would make string.Format
        /// throw FormatException here, since only one argument is supplied.
        /// </summary>
        internal static string CommunicationUpdateFail(string ID) {
            return Keys.GetString(Keys.CommunicationUpdateFail, new object[] { ID });
        }
        
        internal static string CorrespondenceActionWarning(string correspondenceIDs) {
            return Keys.GetString(Keys.CorrespondenceActionWarning, new object[] { correspondenceIDs });
        }
        
        internal static string CorrespondenceActionWarningPopUp(string originalCount, string leftoutCount) {
            return Keys.GetString(Keys.CorrespondenceActionWarningPopUp, new object[] { originalCount, leftoutCount });
        }
        
        internal static string CorrespondenceUpdateFail(string ID) {
            return Keys.GetString(Keys.CorrespondenceUpdateFail, new object[] { ID });
        }
        
        /// <summary>
        /// Both ints are boxed into the argument array and formatted by string.Format under the
        /// thread's current culture, not Keys.Culture. Plain {0} prints 1234 as "1234". A specifier
        /// such as {0:N0} would group digits per the current culture, e.g. "1,234" or "1.234".
        /// </summary>
        internal static string DocLabel(int docNum, int count) {
            return Keys.GetString(Keys.DocLabel, new object[] { docNum, count });
        }
        
        /// <summary>
        /// Mixes a string and an int. stackId goes in as text, while envelopeCount follows numeric
        /// formatting rules if the template gives it a format specifier.
        /// </summary>
        internal static string EnvelopesOfStack(string stackId, int envelopeCount) {
            return Keys.GetString(Keys.EnvelopesOfStack, new object[] { stackId, envelopeCount });
        }
        
        /// <summary>
        /// Two arguments, so valid template indices are {0} and {1}. Translators may reorder or
        /// repeat them, but any index of 2 or higher throws FormatException when this method runs.
        /// </summary>
        internal static string ErrorAbandonCommunication(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorAbandonCommunication, new object[] { ID, errorMsg });
        }
        
        internal static string ErrorAbandonCorrespondence(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorAbandonCorrespondence, new object[] { ID, errorMsg });
        }
        
        internal static string ErrorAbandonRequest(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorAbandonRequest, new object[] { ID, errorMsg });
        }
        
        /// <summary>
        /// cmd is stored as an object and rendered through IFormattable when it implements it,
        /// otherwise through ToString. The text shown depends on ProcessCommand's own string form,
        /// and a null cmd renders as empty.
        /// </summary>
        internal static string ErrorDispatchProcessCommand(ProcessCommand cmd) {
            return Keys.GetString(Keys.ErrorDispatchProcessCommand, new object[] { cmd });
        }
        
        internal static string ErrorDispatchStackCommand(StackCommand cmd) {
            return Keys.GetString(Keys.ErrorDispatchStackCommand, new object[] { cmd });
        }
        
        /// <summary>
        /// Takes a long, so ids beyond int range such as 5000000000 are passed and printed in full.
        /// WarningEnvelopeNotFound uses the same long parameter under a different key.
        /// </summary>
        internal static string ErrorEnvelopeIdNotFound(long id) {
            return Keys.GetString(Keys.ErrorEnvelopeIdNotFound, new object[] { id });
        }
        
        internal static string ErrorFileNotFound(string fileName) {
            return Keys.GetString(Keys.ErrorFileNotFound, new object[] { fileName });
        }
        
        /// <summary>
        /// printerName fills {0} and formName fills {1}. Swapping the arguments at a call site
        /// swaps them in the message without any error.
        /// </summary>
        internal static string ErrorFormNotAssignedToPrinter(string printerName, string formName) {
            return Keys.GetString(Keys.ErrorFormNotAssignedToPrinter, new object[] { printerName, formName });
        }
        
        internal static string ErrorGetPrinterForFormular(string formularName, string errorMsg) {
            return Keys.GetString(Keys.ErrorGetPrinterForFormular, new object[] { formularName, errorMsg });
        }
        
        /// <summary>
        /// Unlike the singular variant, formularNames is one string, so multiple names must already
        /// be combined by the caller before they reach {0}.
        /// </summary>
        internal static string ErrorGetPrinterForFormulars(string formularNames, string errorMsg) {
            return Keys.GetString(Keys.ErrorGetPrinterForFormulars, new object[] { formularNames, errorMsg });
        }
        
        internal static string ErrorInvalidParameter(string parameter) {
            return Keys.GetString(Keys.ErrorInvalidParameter, new object[] { parameter });
        }
        
        internal static string ErrorLoadData(string errorMsg) {
            return Keys.GetString(Keys.ErrorLoadData, new object[] { errorMsg });
        }
        
        /// <summary>
        /// Three arguments map to {0} select, {1} condition and {2} errorMsg. Long SQL text is
        /// inserted unchanged, with no trimming or escaping here.
        /// </summary>
        internal static string ErrorLoadDataRequestInfo(string select, string condition, string errorMsg) {
            return Keys.GetString(Keys.ErrorLoadDataRequestInfo, new object[] { select, condition, errorMsg });
        }
        
        internal static string ErrorLoadPrinter(string printerName, string errorMsg) {
            return Keys.GetString(Keys.ErrorLoadPrinter, new object[] { printerName, errorMsg });
        }
        
        /// <summary>
        /// The parameter named system is only message text placed in {1}; it plays no part in the
        /// lookup itself.
        /// </summary>
        internal static string ErrorLookupTableNotFound(string lookupTableName, string system) {
            return Keys.GetString(Keys.ErrorLookupTableNotFound, new object[] { lookupTableName, system });
        }
        
        internal static string ErrorNoRenditionCreated(string procId) {
            return Keys.GetString(Keys.ErrorNoRenditionCreated, new object[] { procId });
        }
        
        /// <summary>
        /// Only formats the value; no range check happens here. Negative or very large priorities
        /// are rendered the same way, e.g. -5 appears as "-5".
        /// </summary>
        internal static string ErrorPriorityOutOfRange(int priority) {
            return Keys.GetString(Keys.ErrorPriorityOutOfRange, new object[] { priority });
        }
        
        internal static string ErrorProcessCreateStack(string errorMsg) {
            return Keys.GetString(Keys.ErrorProcessCreateStack, new object[] { errorMsg });
        }
        
        /// <summary>
        /// Formatted counterpart to the fixed NameMissing and OIdMissing messages: printerName goes
        /// to {0} and printerOId to {1}.
        /// </summary>
        internal static string ErrorProcessCreateStackPrinterMissing(string printerName, string printerOId) {
            return Keys.GetString(Keys.ErrorProcessCreateStackPrinterMissing, new object[] { printerName, printerOId });
        }
        
        internal static string ErrorProcessIsLocked(string procId) {
            return Keys.GetString(Keys.ErrorProcessIsLocked, new object[] { procId });
        }
        
        internal static string ErrorProcessIsNotLocked(string procId) {
            return Keys.GetString(Keys.ErrorProcessIsNotLocked, new object[] { procId });
        }
        
        internal static string ErrorProcessWithAssignedJobs(string procId) {
            return Keys.GetString(Keys.ErrorProcessWithAssignedJobs, new object[] { procId });
        }

        internal static string ErrorProcIdNotFound(string procId) {
            return Keys.GetString(Keys.ErrorProcIdNotFound, new object[] { procId });
        }
        
        internal static string ErrorRenditionNotFound(string errorMsg) {
            return Keys.GetString(Keys.ErrorRenditionNotFound, new object[] { errorMsg });
        }
        
        internal static string ErrorResubmitCommunication(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorResubmitCommunication, new object[] { ID, errorMsg });
        }
        
        internal static string ErrorResubmitCorrespondence(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorResubmitCorrespondence, new object[] { ID, errorMsg });
        }
        
        internal static string ErrorResubmitRequest(string ID, string errorMsg) {
            return Keys.GetString(Keys.ErrorResubmitRequest, new object[] { ID, errorMsg });
        }
        
        internal static string ErrorShowDocument(string errorMsg) {
            return Keys.GetString(Keys.ErrorShowDocument, new object[] { errorMsg });
        }
        
        internal static string ErrorStackSetBackToTypeAlreadySet(string stackType) {
            return Keys.GetString(Keys.ErrorStackSetBackToTypeAlreadySet, new object[] { stackType });
        }
        
        internal static string ErrorStackSetBackToTypeNotAllowed(string stackType) {
            return Keys.GetString(Keys.ErrorStackSetBackToTypeNotAllowed, new object[] { stackType });
        }
        
        /// <summary>
        /// errorId is an int and errorMsg a string. A template can show only the message, only the
        /// id, or both, because unused arguments are simply ignored by string.Format.
        /// </summary>
        internal static string ErrorUnknown(int errorId, string errorMsg) {
            return Keys.GetString(Keys.ErrorUnknown, new object[] { errorId, errorMsg });
        }
        
        internal static string ErrorViewsNotExists(string viewNames) {
            return Keys.GetString(Keys.ErrorViewsNotExists, new object[] { viewNames });
        }
        
        /// <summary>
        /// num fills {0}. A template like "Parameter {0}" would turn 2 into "Parameter 2"; the
        /// numbering base is whatever the caller passes.
        /// </summary>
        internal static string InfoStatementParam(int num) {
            return Keys.GetString(Keys.InfoStatementParam, new object[] { num });
        }
        
        internal static string JobsOfEnvelope(string Id, int jobCount) {
            return Keys.GetString(Keys.JobsOfEnvelope, new object[] { Id, jobCount });
        }
        
        internal static string JobsOfProcess(string processId, int jobCount) {
            return Keys.GetString(Keys.JobsOfProcess, new object[] { processId, jobCount });
        }
        
        internal static string JobsOfStack(string stackId, int jobCount) {
            return Keys.GetString(Keys.JobsOfStack, new object[] { stackId, jobCount });
        }
        
        /// <summary>
        /// Both numbers pass straight through. With a template such as "Page {0} of {1}",
        /// PageLabel(3, 12) gives "Page 3 of 12". Nothing checks that pageNumber is at most
        /// pageCount.
        /// </summary>
        internal static string PageLabel(int pageNumber, int pageCount) {
            return Keys.GetString(Keys.PageLabel, new object[] { pageNumber, pageCount });
        }

        /// <summary>
        /// Three slots: pageFrom {0}, pageTo {1}, pageCount {2}. PageLabelMulti(3, 4, 12) supplies
        /// 3, 4 and 12 in that order.
        /// </summary>
        internal static string PageLabelMulti(int pageFrom, int pageTo, int pageCount) {
            return Keys.GetString(Keys.PageLabelMulti, new object[] { pageFrom, pageTo, pageCount });
        }

        /// <summary>
        /// Four slots, with the view's page pair first and the stream's page pair second. The
        /// template must use {0} to {3}, and nothing relates the two pairs.
        /// </summary>
        internal static string PageLabelStream(int pageNumber, int pageCount, int streamPageNumber, int streamPageCount) {
            return Keys.GetString(Keys.PageLabelStream, new object[] { pageNumber, pageCount, streamPageNumber, streamPageCount });
        }

        /// <summary>
        /// Six slots {0} to {5}. PageLabelStreamMulti(3, 4, 12, 103, 104, 500) puts 3, 4 and 12 in
        /// the first three and 103, 104 and 500 in the last three. A template that swaps indices
        /// reorders them without touching callers.
        /// </summary>
        internal static string PageLabelStreamMulti(int pageFrom, int pageTo, int pageCount, int streamPageFrom, int streamPageTo, int streamPageCount) {
            return Keys.GetString(Keys.PageLabelStreamMulti, new object[] { pageFrom, pageTo, pageCount, streamPageFrom, streamPageTo, streamPageCount });
        }
        
        /// <summary>
        /// docCount fills {0}. The Goto questions for documents and pages are separate keys, each
        /// taking one count.
        /// </summary>
        internal static string QuestionGotoStreamDocument(int docCount) {
            return Keys.GetString(Keys.QuestionGotoStreamDocument, new object[] { docCount });
        }
        
        internal static string QuestionGotoStreamPage(int pageCount) {
            return Keys.GetString(Keys.QuestionGotoStreamPage, new object[] { pageCount });
        }
        
        /// <summary>
        /// envId is inserted as text. QuestionRemoveJobFromEnvelopeStack and
        /// QuestionRemoveJobFromStack also take a parameter named envId, each under its own key.
        /// </summary>
        internal static string QuestionRemoveEnvelopeFromStack(string envId) {
            return Keys.GetString(Keys.QuestionRemoveEnvelopeFromStack, new object[] { envId });
        }
        
        internal static string QuestionRemoveJobFromEnvelopeStack(string envId) {
            return Keys.GetString(Keys.QuestionRemoveJobFromEnvelopeStack, new object[] { envId });
        }
        
        internal static string QuestionRemoveJobFromStack(string envId) {
            return Keys.GetString(Keys.QuestionRemoveJobFromStack, new object[] { envId });
        }
        
        /// <summary>
        /// The singular and plural stack questions each take stackType as {0}. Choosing between
        /// them is left to the caller.
        /// </summary>
        internal static string QuestionSetStackBackTo(string stackType) {
            return Keys.GetString(Keys.QuestionSetStackBackTo, new object[] { stackType });
        }
        
        internal static string QuestionSetStacksBackTo(string stackType) {
            return Keys.GetString(Keys.QuestionSetStacksBackTo, new object[] { stackType });
        }
        
        /// <summary>
        /// Same formatting as CommunicationActionWarning but read from the RequestActionWarning
        /// entry; the parameter keeps the name communicationIDs.
        /// </summary>
        internal static string RequestActionWarning(string communicationIDs) {
            return Keys.GetString(Keys.RequestActionWarning, new object[] { communicationIDs });
        }
        
        internal static string RequestActionWarningPopUp(string originalCount, string leftoutCount) {
            return Keys.GetString(Keys.RequestActionWarningPopUp, new object[] { originalCount, leftoutCount });
        }
        
        internal static string RequestUpdateFail(string ID) {
            return Keys.GetString(Keys.RequestUpdateFail, new object[] { ID });
        }
        
        /// <summary>
        /// what fills {0} and errorMsg fills {1}, both as given. A null errorMsg leaves that slot
        /// empty.
        /// </summary>
        internal static string SaveError(string what, string errorMsg) {
            return Keys.GetString(Keys.SaveError, new object[] { what, errorMsg });
        }
        
        internal static string SelectElementHasNoCondition(string name) {
            return Keys.GetString(Keys.SelectElementHasNoCondition, new object[] { name });
        }
        
        /// <summary>
        /// SetErrorCommunication, SetErrorCorrespondence and SetErrorRequest take the same (ID,
        /// errorMsg) pair but read three distinct templates.
        /// </summary>
        internal static string SetErrorCommunication(string ID, string errorMsg) {
            return Keys.GetString(Keys.SetErrorCommunication, new object[] { ID, errorMsg });
        }
        
        internal static string SetErrorCorrespondence(string ID, string errorMsg) {
            return Keys.GetString(Keys.SetErrorCorrespondence, new object[] { ID, errorMsg });
        }
        
        internal static string SetErrorRequest(string ID, string errorMsg) {
            return Keys.GetString(Keys.SetErrorRequest, new object[] { ID, errorMsg });
        }
        
        /// <summary>
        /// id fills {0}, so the title carries the stack id. TitleStackSetBackTo takes a stack type
        /// instead.
        /// </summary>
        internal static string TitleStackEdit(string id) {
            return Keys.GetString(Keys.TitleStackEdit, new object[] { id });
        }
        
        internal static string TitleStackSetBackTo(string stackType) {
            return Keys.GetString(Keys.TitleStackSetBackTo, new object[] { stackType });
        }
        
        /// <summary>
        /// Separate key from DocLabel even though both take a number and a count, so tooltip and
        /// label wording can differ.
        /// </summary>
        internal static string ToolTipDocumentLabel(int docNum, int docCount) {
            return Keys.GetString(Keys.ToolTipDocumentLabel, new object[] { docNum, docCount });
        }
        
        /// <summary>
        /// numberOfPages fills {0}. With a template like "Next {0} pages", a value of 1 would still
        /// read "Next 1 pages", because no plural selection happens here.
        /// </summary>
        internal static string ToolTipNextPages(int numberOfPages) {
            return Keys.GetString(Keys.ToolTipNextPages, new object[] { numberOfPages });
        }
        
        internal static string ToolTipPageLabel(int pageNum, int pageCount) {
            return Keys.GetString(Keys.ToolTipPageLabel, new object[] { pageNum, pageCount });
        }
        
        internal static string ToolTipPreviousPages(int numberOfPages) {
            return Keys.GetString(Keys.ToolTipPreviousPages, new object[] { numberOfPages });
        }
        
        /// <summary>
        /// Both values are inserted unchanged. msg can be arbitrary text such as SQL or an
        /// exception message, and any braces inside it are safe because only the template is parsed
        /// for placeholders.
        /// </summary>
        internal static string TraceInfoLoadLookupTableStackObjectSql(string lookupTableName, string msg) {
            return Keys.GetString(Keys.TraceInfoLoadLookupTableStackObjectSql, new object[] { lookupTableName, msg });
        }
        
        /// <summary>
        /// The parameter named key is message content placed in {0}; it is not a resource key and
        /// is never passed to ResourceManager.
        /// </summary>
        internal static string TraceInfoStackObjectSQLValueNotFound(string key, string lookupTableName) {
            return Keys.GetString(Keys.TraceInfoStackObjectSQLValueNotFound, new object[] { key, lookupTableName });
        }
        
        /// <summary>
        /// The Warning* members differ in id type: envelope and stack ids are long, while process
        /// and process-job ids are strings. Each value is formatted according to its type.
        /// </summary>
        internal static string WarningEnvelopeNotFound(long id) {
            return Keys.GetString(Keys.WarningEnvelopeNotFound, new object[] { id });
        }
        
        internal static string WarningProcessJobNotFound(string id) {
            return Keys.GetString(Keys.WarningProcessJobNotFound, new object[] { id });
        }
        
        internal static string WarningProcessNotFound(string id) {
            return Keys.GetString(Keys.WarningProcessNotFound, new object[] { id });
        }
        
        internal static string WarningStackNotFound(long id) {
            return Keys.GetString(Keys.WarningStackNotFound, new object[] { id });
        }

        /// <summary>
        /// Holds the key strings, the shared ResourceManager and the culture. Every constant's
        /// value equals its own identifier, so an entry is read under the same name as the SR
        /// member. Changing a value here changes which entry is read, so the resource file must be
        /// renamed to match.
        /// </summary>
        internal class Keys {
            internal const string About = "About";
            internal const string ChangeFilter = "ChangeFilter";
            internal const string CommunicationAbandonLog = "CommunicationAbandonLog";
            internal const string CommunicationActionReason = "CommunicationActionReason";
            internal const string CommunicationActionWarning = "CommunicationActionWarning";
            internal const string CommunicationActionWarningPopUp = "CommunicationActionWarningPopUp";
            internal const string CommunicationResetLog = "CommunicationResetLog";
            internal const string CommunicationResubmitLog = "CommunicationResubmitLog";
            internal const string CommunicationUpdateFail = "CommunicationUpdateFail";
            internal const string ConditionParameterDialogTitle = "ConditionParameterDialogTitle";
            internal const string ContextMenuRemoveJob = "ContextMenuRemoveJob";
            internal const string ContextMenuRemoveJobs = "ContextMenuRemoveJobs";
            internal const string ContextOdin = "ContextOdin";
            internal const string CorrespondenceAbandonLog = "CorrespondenceAbandonLog";
            internal const string CorrespondenceActionReason = "CorrespondenceActionReason";
            internal const string CorrespondenceActionWarning = "CorrespondenceActionWarning";
            internal const string CorrespondenceActionWarningPopUp = "CorrespondenceActionWarningPopUp";
            internal const string CorrespondenceResetLog = "CorrespondenceResetLog";
            internal const string CorrespondenceResubmitLog = "CorrespondenceResubmitLog";
            internal const string CorrespondenceUpdateFail = "CorrespondenceUpdateFail";
            internal const string DbAliasTitle = "DbAliasTitle";
            internal const string DocLabel = "DocLabel";
            internal const string DPSNotAvailable = "DPSNotAvailable";
            internal const string EnvelopesOfStack = "EnvelopesOfStack";
            internal const string ErrorAbandonCommunication = "ErrorAbandonCommunication";
            internal const string ErrorAbandonCorrespondence = "ErrorAbandonCorrespondence";
            internal const string ErrorAbandonRequest = "ErrorAbandonRequest";
            internal const string ErrorCannotLoadData = "ErrorCannotLoadData";
            internal const string ErrorCannotLoadDataRequestInfo = "ErrorCannotLoadDataRequestInfo";
            internal const string ErrorConditionItemNotFound = "ErrorConditionItemNotFound";
            internal const string ErrorCreateStackFromOpenJobsUpdate = "ErrorCreateStackFromOpenJobsUpdate";
            internal const string ErrorCreateStackNoOpenJobsInProcess = "ErrorCreateStackNoOpenJobsInProcess";
            internal const string ErrorDispatchProcessCommand = "ErrorDispatchProcessCommand";
            internal const string ErrorDispatchStackCommand = "ErrorDispatchStackCommand";
            internal const string ErrorEnvelopeIdNotFound = "ErrorEnvelopeIdNotFound";
            internal const string ErrorEnvelopeNotFound = "ErrorEnvelopeNotFound";
            internal const string ErrorFileNotFound = "ErrorFileNotFound";
            internal const string ErrorFormNotAssignedToPrinter = "ErrorFormNotAssignedToPrinter";
            internal const string ErrorGetPrinterForFormular = "ErrorGetPrinterForFormular";
            internal const string ErrorGetPrinterForFormulars = "ErrorGetPrinterForFormulars";
            internal const string ErrorInvalidJobState = "ErrorInvalidJobState";
            internal const string ErrorInvalidParameter = "ErrorInvalidParameter";
            internal const string ErrorInvalidSmallInt = "ErrorInvalidSmallInt";
            internal const string ErrorInvalidStackType = "ErrorInvalidStackType";
            internal const string ErrorJobHasNoRendition = "ErrorJobHasNoRendition";
            internal const string ErrorJobIdNotFound = "ErrorJobIdNotFound";
            internal const string ErrorJobIsLocked = "ErrorJobIsLocked";
            internal const string ErrorLastEnvelopeDelete = "ErrorLastEnvelopeDelete";
            internal const string ErrorLastEnvelopeJobDelete = "ErrorLastEnvelopeJobDelete";
            internal const string ErrorLastStackJobDelete = "ErrorLastStackJobDelete";
            internal const string ErrorLoadData = "ErrorLoadData";
            internal const string ErrorLoadDataRequestInfo = "ErrorLoadDataRequestInfo";
            internal const string ErrorLoadPrinter = "ErrorLoadPrinter";
            internal const string ErrorLoadRendtionDocImage = "ErrorLoadRendtionDocImage";
            internal const string ErrorLookupTableNotFound = "ErrorLookupTableNotFound";
            internal const string ErrorMsg = "ErrorMsg";
            internal const string ErrorNoRenditionCreated = "ErrorNoRenditionCreated";
            internal const string ErrorPrinterNotFoundForFormular = "ErrorPrinterNotFoundForFormular";
            internal const string ErrorPrinterNotFoundForFormulars = "ErrorPrinterNotFoundForFormulars";
            internal const string ErrorPriorityOutOfRange = "ErrorPriorityOutOfRange";
            internal const string ErrorProcessCreateStack = "ErrorProcessCreateStack";
            internal const string ErrorProcessCreateStackAlreadyAssigned = "ErrorProcessCreateStackAlreadyAssigned";
            internal const string ErrorProcessCreateStackAlreadyAssignedEnvelope = "ErrorProcessCreateStackAlreadyAssignedEnvelope";
            internal const string ErrorProcessCreateStackIncorrectJobState = "ErrorProcessCreateStackIncorrectJobState";
            internal const string ErrorProcessCreateStackOutsourcingPrinterNotAllowed = "ErrorProcessCreateStackOutsourcingPrinterNotAllowed";
            internal const string ErrorProcessCreateStackPrinterMissing = "ErrorProcessCreateStackPrinterMissing";
            internal const string ErrorProcessCreateStackPrinterNameMissing = "ErrorProcessCreateStackPrinterNameMissing";
            internal const string ErrorProcessCreateStackPrinterOIdMissing = "ErrorProcessCreateStackPrinterOIdMissing";
            internal const string ErrorProcessIsLocked = "ErrorProcessIsLocked";
            internal const string ErrorProcessIsNotLocked = "ErrorProcessIsNotLocked";
            internal const string ErrorProcessWithAssignedJobs = "ErrorProcessWithAssignedJobs";
            internal const string ErrorProcIdNotFound = "ErrorProcIdNotFound";
            internal const string ErrorRenditionNotFound = "ErrorRenditionNotFound";
            internal const string ErrorResubmitCommunication = "ErrorResubmitCommunication";
            internal const string ErrorResubmitCorrespondence = "ErrorResubmitCorrespondence";
            internal const string ErrorResubmitRequest = "ErrorResubmitRequest";
            internal const string ErrorShowDocument = "ErrorShowDocument";
            internal const string ErrorSQLColumns = "ErrorSQLColumns";
            internal const string ErrorStackIdNotFound = "ErrorStackIdNotFound";
            internal const string ErrorStackIsLocked = "ErrorStackIsLocked";
            internal const string ErrorStackIsNotLocked = "ErrorStackIsNotLocked";
            internal const string ErrorStackIsNotLockedOrSuspended = "ErrorStackIsNotLockedOrSuspended";
            internal const string ErrorStackSetBackToTypeAlreadySet = "ErrorStackSetBackToTypeAlreadySet";
            internal const string ErrorStackSetBackToTypeNotAllowed = "ErrorStackSetBackToTypeNotAllowed";
            internal const string ErrorUnknown = "ErrorUnknown";
            internal const string ErrorUnknownWorkItemType = "ErrorUnknownWorkItemType";
            internal const string ErrorValueHasWrongType = "ErrorValueHasWrongType";
            internal const string ErrorViewsNotExists = "ErrorViewsNotExists";
            internal const string FilterCombo = "FilterCombo";
            internal const string InfoAdditionalDocuments = "InfoAdditionalDocuments";
            internal const string InfoAdditionalImages = "InfoAdditionalImages";
            internal const string InfoColumns = "InfoColumns";
            internal const string InfoConditionGroupBy = "InfoConditionGroupBy";
            internal const string InfoConditionName = "InfoConditionName";
            internal const string InfoConditionOrderBy = "InfoConditionOrderBy";
            internal const string InfoConditionWhere = "InfoConditionWhere";
            internal const string InfoDataProviderDefinition = "InfoDataProviderDefinition";
            internal const string InfoDBAlias = "InfoDBAlias";
            internal const string InfoEdge = "InfoEdge";
            internal const string InfoElapsedTime = "InfoElapsedTime";
            internal const string InfoForms = "InfoForms";
            internal const string InfoGap = "InfoGap";
            internal const string InfoLineCount = "InfoLineCount";
            internal const string InfoLineHeight = "InfoLineHeight";
            internal const string InfoLineLength = "InfoLineLength";
            internal const string InfoOmr = "InfoOmr";
            internal const string InfoPrinter = "InfoPrinter";
            internal const string InfoRowsPerPage = "InfoRowsPerPage";
            internal const string InfoStackId = "InfoStackId";
            internal const string InfoStatementParam = "InfoStatementParam";
            internal const string InfoTable = "InfoTable";
            internal const string InfoTimeEnd = "InfoTimeEnd";
            internal const string InfoTimeStart = "InfoTimeStart";
            internal const string InfoTotalAdditionalDocuments = "InfoTotalAdditionalDocuments";
            internal const string InfoTotalAdditionalPages = "InfoTotalAdditionalPages";
            internal const string InfoTotalStackEnvelopes = "InfoTotalStackEnvelopes";
            internal const string InfoTotalStackJobs = "InfoTotalStackJobs";
            internal const string InfoTotalStackPages = "InfoTotalStackPages";
            internal const string InfoTotalStackPapers = "InfoTotalStackPapers";
            internal const string InfoTrays = "InfoTrays";
            internal const string InfoXPos = "InfoXPos";
            internal const string InfoYPos = "InfoYPos";
            internal const string JobsOfEnvelope = "JobsOfEnvelope";
            internal const string JobsOfProcess = "JobsOfProcess";
            internal const string JobsOfStack = "JobsOfStack";
            internal const string MenuItemGoToDocId = "MenuItemGoToDocId";
            internal const string MenuItemGoToDocNum = "MenuItemGoToDocNum";
            internal const string MenuItemGoToPage = "MenuItemGoToPage";
            internal const string MenuTitleCommunicationView = "MenuTitleCommunicationView";
            internal const string MenuTitleCorrespondenceView = "MenuTitleCorrespondenceView";
            internal const string MenuTitleEnvelopeView = "MenuTitleEnvelopeView";
            internal const string MenuTitleOpenJobView = "MenuTitleOpenJobView";
            /// <summary>
            /// The order of the constants has no effect. Lookups are by string value only, so keys
            /// can be inserted anywhere in the list.
            /// </summary>
            internal const string StackView = "StackView";
            internal const string ProcessView = "ProcessView";
            internal const string JobViewPrefix = "JobViewPrefix";
            internal const string EnvelopeViewPrefix = "EnvelopeViewPrefix";
            internal const string CorrespondenceViewPrefix = "CorrespondenceViewPrefix";
            internal const string CommunicationViewPrefix = "CommunicationViewPrefix";
            internal const string RequestViewPrefix = "RequestViewPrefix";
            internal const string RequestSummaryViewPrefix = "RequestSummaryViewPrefix";
            internal const string MenuTitleProcessView = "MenuTitleProcessView";
            internal const string MenuTitleRequestSummaryView = "MenuTitleRequestSummaryView";
            internal const string MenuTitleRequestView = "MenuTitleRequestView";
            internal const string MenuTitleStackView = "MenuTitleStackView";
            internal const string ModuleDescription = "ModuleDescription";
            internal const string Name = "Name";
            internal const string Next = "Next";
            internal const string No = "No";
            internal const string NoDataReturned = "NoDataReturned";
            internal const string NoViewInformationAvailable = "NoViewInformationAvailable";
            internal const string NumberOfRowsUneven = "NumberOfRowsUneven";
            internal const string OdinViewDBAliasNotConfigured = "OdinViewDBAliasNotConfigured";
            internal const string OdinViewSystemOIdNotConfigured = "OdinViewSystemOIdNotConfigured";
            internal const string OdinViewTitle = "OdinViewTitle";
            internal const string OWSNotAvailable = "OWSNotAvailable";
            internal const string PageLabel = "PageLabel";
            internal const string PageLabelMulti = "PageLabelMulti";
            internal const string PageLabelStream = "PageLabelStream";
            internal const string PageLabelStreamMulti = "PageLabelStreamMulti";
            internal const string Previous = "Previous";
            internal const string QuestionEnvelopeFree = "QuestionEnvelopeFree";
            internal const string QuestionEnvelopesFree = "QuestionEnvelopesFree";
            internal const string QuestionGotoStreamDocument = "QuestionGotoStreamDocument";
            internal const string QuestionGotoStreamPage = "QuestionGotoStreamPage";
            internal const string QuestionRemoveEnvelopeFromStack = "QuestionRemoveEnvelopeFromStack";
            internal const string QuestionRemoveJobFromEnvelopeStack = "QuestionRemoveJobFromEnvelopeStack";
            internal const string QuestionRemoveJobFromStack = "QuestionRemoveJobFromStack";
            internal const string QuestionRemoveSelectedJobsFromEnvelopeStack = "QuestionRemoveSelectedJobsFromEnvelopeStack";
            internal const string QuestionRemoveSelectedJobsFromStack = "QuestionRemoveSelectedJobsFromStack";
            internal const string QuestionRePrintAllJobs = "QuestionRePrintAllJobs";
            internal const string QuestionSetStackBackTo = "QuestionSetStackBackTo";
            internal const string QuestionSetStacksBackTo = "QuestionSetStacksBackTo";
            internal const string QuestionStackFree = "QuestionStackFree";
            internal const string QuestionStacksFree = "QuestionStacksFree";
            internal const string RequestAbandonLog = "RequestAbandonLog";
            internal const string RequestActionReason = "RequestActionReason";
            internal const string RequestActionWarning = "RequestActionWarning";
            internal const string RequestActionWarningPopUp = "RequestActionWarningPopUp";
            internal const string RequestResetLog = "RequestResetLog";
            internal const string RequestResubmitLog = "RequestResubmitLog";
            internal const string RequestUpdateFail = "RequestUpdateFail";
            internal const string RibbonChunkTitleEdit = "RibbonChunkTitleEdit";
            internal const string RibbonChunkTitleView = "RibbonChunkTitleView";
            internal const string RibbonChunkTitleViewerDocument = "RibbonChunkTitleViewerDocument";
            internal const string RibbonChunkTitleViewerInfo = "RibbonChunkTitleViewerInfo";
            internal const string RibbonChunkTitleViewerStream = "RibbonChunkTitleViewerStream";
            internal const string RibbonTabName = "RibbonTabName";
            internal const string Save = "Save";
            internal const string SaveChanges = "SaveChanges";
            internal const string SaveError = "SaveError";
            internal const string SelectElementHasNoCondition = "SelectElementHasNoCondition";
            internal const string SetErrorCommunication = "SetErrorCommunication";
            internal const string SetErrorCorrespondence = "SetErrorCorrespondence";
            internal const string SetErrorRequest = "SetErrorRequest";
            internal const string Size = "Size";
            internal const string SortAscending = "SortAscending";
            internal const string SortDescending = "SortDescending";
            internal const string Sorting = "Sorting";
            internal const string SortNone = "SortNone";
            internal const string StackId = "StackId";
            internal const string StreamButtonGoTo = "StreamButtonGoTo";
            internal const string SysOIDNotFound = "SysOIDNotFound";
            internal const string TitelError = "TitelError";
            internal const string TitleCreateStack = "TitleCreateStack";
            internal const string TitleEnvelopeFree = "TitleEnvelopeFree";
            internal const string TitleEnvelopeSelect = "TitleEnvelopeSelect";
            internal const string TitleError = "TitleError";
            internal const string TitleGoTo = "TitleGoTo";
            internal const string TitleJobSelect = "TitleJobSelect";
            internal const string TitleProcessCreateStack = "TitleProcessCreateStack";
            internal const string TitleProcessJobSelect = "TitleProcessJobSelect";
            internal const string TitleProcessSelect = "TitleProcessSelect";
            internal const string TitleRemoveEnvelopeFromStack = "TitleRemoveEnvelopeFromStack";
            internal const string TitleRemoveJob = "TitleRemoveJob";
            internal const string TitleSelectPrinter = "TitleSelectPrinter";
            internal const string TitleStackEdit = "TitleStackEdit";
            internal const string TitleStackFree = "TitleStackFree";
            internal const string TitleStackSelect = "TitleStackSelect";
            internal const string TitleStackSetBackTo = "TitleStackSetBackTo";
            internal const string TitleUpdate = "TitleUpdate";
            internal const string TitleXpsViewer = "TitleXpsViewer";
            internal const string ToolTipDocumentLabel = "ToolTipDocumentLabel";
            internal const string ToolTipFirstDoc = "ToolTipFirstDoc";
            internal const string ToolTipFirstPage = "ToolTipFirstPage";
            internal const string ToolTipGoTo = "ToolTipGoTo";
            internal const string ToolTipGoToDescription = "ToolTipGoToDescription";
            internal const string ToolTipLastDoc = "ToolTipLastDoc";
            internal const string ToolTipLastPage = "ToolTipLastPage";
            internal const string ToolTipNextDoc = "ToolTipNextDoc";
            internal const string ToolTipNextPage = "ToolTipNextPage";
            internal const string ToolTipNextPages = "ToolTipNextPages";
            internal const string ToolTipPageLabel = "ToolTipPageLabel";
            internal const string ToolTipPreviousDoc = "ToolTipPreviousDoc";
            internal const string ToolTipPreviousPage = "ToolTipPreviousPage";
            internal const string ToolTipPreviousPages = "ToolTipPreviousPages";
            internal const string ToolTipStreamInfo = "ToolTipStreamInfo";
            internal const string TraceInfoLoadLookupTableStackObjectSql = "TraceInfoLoadLookupTableStackObjectSql";
            internal const string TraceInfoStackObjectSQLValueNotFound = "TraceInfoStackObjectSQLValueNotFound";
            internal const string Update = "Update";
            internal const string UsernameNotFound = "UsernameNotFound";
            internal const string Value = "Value";
            internal const string VariableName = "VariableName";
            internal const string View = "View";
            internal const string Visible = "Visible";
            internal const string WarningEnvelopeNotFound = "WarningEnvelopeNotFound";
            internal const string WarningProcessJobNotFound = "WarningProcessJobNotFound";
            internal const string WarningProcessNotFound = "WarningProcessNotFound";
            internal const string WarningStackNotFound = "WarningStackNotFound";
            internal const string Yes = "Yes";

            /// <summary>
            /// The resource base name comes from SR's full type name, so this looks for
            /// "IxleRen.Odin.OdinViews.SR" resources in SR's own assembly. Renaming or moving SR
            /// without renaming the embedded resource file breaks every lookup at runtime, not at
            /// compile time.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager(typeof(SR));
            /// <summary>
            /// Starts null, which ResourceManager treats as "use the calling thread's
            /// CurrentUICulture at lookup time". Until it is set, two threads with different UI
            /// cultures can get different text from the same property.
            /// </summary>
            private static global::System.Globalization.CultureInfo _culture = null;

            /// <summary>
            /// The only accessor for _culture. SR.Culture forwards here, so both entry points stay
            /// in step.
            /// </summary>
            internal static global::System.Globalization.CultureInfo Culture {
                get {
                    return _culture;
                }
                set {
                    _culture = value;
                }
            }

            /// <summary>
            /// Returns null when the key has no entry in the chosen culture or any fallback. Throws
            /// MissingManifestResourceException when the assembly has no neutral resources for this
            /// base name at all.
            /// </summary>
            internal static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            /// <summary>
            /// Looks up the template first, then formats it. A missing key hands string.Format a
            /// null format, which throws ArgumentNullException, so formatted members fail on a
            /// missing entry where parameterless ones return null. Arguments are formatted with the
            /// thread's CurrentCulture, not _culture, and literal braces in templates used here
            /// must be doubled as {{ and }}.
            /// </summary>
            internal static string GetString(string key, object[] args) {
                return string.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
