/*
 * Serves localized texts from the assembly's embedded resources through static members. Each
 * parameterless property passes a key constant from the nested Keys class to Keys.GetString. Each
 * method with parameters passes its key and an argument array to the overload that also runs
 * String.Format. Keys owns the one ResourceManager and the one culture field that every lookup
 * reads, so SR.Culture and Keys.Culture are a single setting. Nothing is cached in either class,
 * so a culture change shows on the next read. Resource names compare case-sensitively, so the
 * string value of each key, not the property name, decides which entry is read.
 */
namespace IxleRen.Common.Foundation {
    using System;
    using System.Globalization;
    using System.Resources;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    internal class SR {
        
        /// <summary>
        /// Forwards both ways to Keys.Culture, so reading or writing this property touches the same
        /// static field that every lookup below passes to the ResourceManager. SR keeps no copy of
        /// its own, and setting it does not change the thread's CurrentCulture or CurrentUICulture.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            set {
                // Assigning null brings back the default: ResourceManager.GetString with a null
                // culture uses the calling thread's CurrentUICulture. The field is static and not
                // per thread, so a value set on one thread changes the texts every other thread
                // gets from then on. Two reads of the same property can therefore return different
                // texts if another thread assigns a culture between them.
                Keys.Culture = value;
            }
            get {
                // Returns the last assigned value, or null while nothing has been set. In that
                // null state it does not report the culture a lookup actually ends up using, which
                // is the reading thread's CurrentUICulture.
                return Keys.Culture;
            }
        }
        
        /// <summary>
        /// Keys.Action holds 'action' in lower case. ResourceManager matches names case-sensitively
        /// by default, so an entry spelled 'Action' in the resources would not satisfy this getter,
        /// and it would return null. The property exposes no setter, like every text property in
        /// SR.
        /// </summary>
        internal static string Action {
            get {
                return Keys.GetString(Keys.Action);
            }
        }
        
        /// <summary>
        /// Every read performs a fresh lookup through Keys.GetString. The result is not stored in
        /// SR, so the text follows whatever Culture holds at the moment of the call. The
        /// ResourceManager keeps the resource sets it has already loaded, so repeated reads do not
        /// reload the resources.
        /// </summary>
        internal static string AfterCreateDocumentsEvent {
            get {
                return Keys.GetString(Keys.AfterCreateDocumentsEvent);
            }
        }
        
        /// <summary>
        /// If the requested culture's resources lack this key, the ResourceManager walks the
        /// fallback chain: for example de-DE, then de, then the neutral resources in the main
        /// assembly. It returns null only after all of them miss.
        /// </summary>
        internal static string AfterDataSelectionEvent {
            get {
                return Keys.GetString(Keys.AfterDataSelectionEvent);
            }
        }
        
        /// <summary>
        /// Only the value of Keys.AfterInsert reaches the ResourceManager. Renaming this property
        /// changes nothing about which entry is read, while editing the constant's string does.
        /// </summary>
        internal static string AfterInsert {
            get {
                return Keys.GetString(Keys.AfterInsert);
            }
        }
        
        /// <summary>
        /// Worked case: with Culture null and a thread UI culture of fr-CA, reading this property
        /// asks for 'AfterPrint' in fr-CA, then fr, then the neutral resources. It returns the
        /// first text found.
        /// </summary>
        internal static string AfterPrint {
            get {
                return Keys.GetString(Keys.AfterPrint);
            }
        }
        
        /// <summary>
        /// This getter can throw as well as return null. When no resource set for SR's base name
        /// can be located for the culture or any fallback, ResourceManager.GetString raises
        /// MissingManifestResourceException instead of returning a value.
        /// </summary>
        internal static string AppStepCfg {
            get {
                return Keys.GetString(Keys.AppStepCfg);
            }
        }
        
        /// <summary>
        /// Returns the stored text as is, with no fallback text in code. A caller that builds an
        /// exception message from it receives null when the entry is missing.
        /// </summary>
        internal static string ArgumentRefItemOIdNotSet {
            get {
                return Keys.GetString(Keys.ArgumentRefItemOIdNotSet);
            }
        }
        
        /// <summary>
        /// The key string is compared character for character, case included, so this long name
        /// must appear in the resources exactly as written in Keys.
        /// </summary>
        internal static string ArgumentSystemOIdOfReferencedItemNotSet {
            get {
                return Keys.GetString(Keys.ArgumentSystemOIdOfReferencedItemNotSet);
            }
        }
        
        /// <summary>
        /// Arrangement and LookupArrangement read two different entries, 'Arrangement' and
        /// 'LookupArrangement'. Neither falls back to the other when missing.
        /// </summary>
        internal static string Arrangement {
            get {
                return Keys.GetString(Keys.Arrangement);
            }
        }
        
        /// <summary>
        /// AttributeName and VOD_AttributeName are separate keys. Each getter reads its own entry,
        /// so changing one resource text leaves the other unchanged.
        /// </summary>
        internal static string AttributeName {
            get {
                return Keys.GetString(Keys.AttributeName);
            }
        }
        
        /// <summary>
        /// AttributeNotFound returns its text unformatted. AttributeNotFoundParam near the end
        /// formats its own key with an alias. The two read different resource entries.
        /// </summary>
        internal static string AttributeNotFound {
            get {
                return Keys.GetString(Keys.AttributeNotFound);
            }
        }
        
        /// <summary>
        /// Before/After pairs such as BeforeCreateDocumentsEvent and AfterCreateDocumentsEvent are
        /// independent lookups, and nothing here ties one text to the other. A missing Before entry
        /// gives null even when its After partner exists.
        /// </summary>
        internal static string BeforeCreateDocumentsEvent {
            get {
                return Keys.GetString(Keys.BeforeCreateDocumentsEvent);
            }
        }
        
        internal static string BeforeInsert {
            get {
                return Keys.GetString(Keys.BeforeInsert);
            }
        }
        
        internal static string BeforePrint {
            get {
                return Keys.GetString(Keys.BeforePrint);
            }
        }
        
        /// <summary>
        /// Reads 'BeforePrintAndArchiveEvent'. OnInitializePrintAndArchiveEvent further down uses
        /// its own key and resource entry, so the two can be localized separately.
        /// </summary>
        internal static string BeforePrintAndArchiveEvent {
            get {
                return Keys.GetString(Keys.BeforePrintAndArchiveEvent);
            }
        }
        
        internal static string BeforePrintDocumentEvent {
            get {
                return Keys.GetString(Keys.BeforePrintDocumentEvent);
            }
        }
        
        /// <summary>
        /// Property and key share the spelling 'Beilagen'. The getter returns the localized text
        /// for that key, not the key itself, and null when the entry is missing everywhere in the
        /// fallback chain.
        /// </summary>
        internal static string Beilagen {
            get {
                return Keys.GetString(Keys.Beilagen);
            }
        }
        
        /// <summary>
        /// The three Bin getters read 'BinFilename', 'BinId' and 'BinType', each spelled exactly
        /// like its property.
        /// </summary>
        internal static string BinFilename {
            get {
                return Keys.GetString(Keys.BinFilename);
            }
        }
        
        internal static string BinId {
            get {
                return Keys.GetString(Keys.BinId);
            }
        }
        
        internal static string BinType {
            get {
                return Keys.GetString(Keys.BinType);
            }
        }
        
        /// <summary>
        /// BodyHtml, BodyHtmlImages and BodyText are three separate resource names. IsBodyHtml
        /// further down is a fourth and is not derived from these.
        /// </summary>
        internal static string BodyHtml {
            get {
                return Keys.GetString(Keys.BodyHtml);
            }
        }
        
        internal static string BodyHtmlImages {
            get {
                return Keys.GetString(Keys.BodyHtmlImages);
            }
        }
        
        internal static string BodyText {
            get {
                return Keys.GetString(Keys.BodyText);
            }
        }
        
        /// <summary>
        /// BomConfig, BomConfigurationType and BomOutputType read keys identical to their names. A
        /// missing BomConfigurationType entry does not fall back to BomConfig, since each lookup
        /// asks for one exact name.
        /// </summary>
        internal static string BomConfig {
            get {
                return Keys.GetString(Keys.BomConfig);
            }
        }
        
        internal static string BomConfigurationType {
            get {
                return Keys.GetString(Keys.BomConfigurationType);
            }
        }
        
        internal static string BomOutputType {
            get {
                return Keys.GetString(Keys.BomOutputType);
            }
        }
        
        /// <summary>
        /// The text is returned without formatting, so any brace placeholders stored in this
        /// resource would reach the caller literally. Only the methods with parameters near the end
        /// of SR pass their text through String.Format.
        /// </summary>
        internal static string CannotGoBeyondBoundaries {
            get {
                return Keys.GetString(Keys.CannotGoBeyondBoundaries);
            }
        }
        
        internal static string Category {
            get {
                return Keys.GetString(Keys.Category);
            }
        }
        
        /// <summary>
        /// The underscore belongs to the key. 'Category_Database' is a separate resource from
        /// 'Category' and 'CategoryDesc', and a miss on it does not fall back to either.
        /// </summary>
        internal static string Category_Database {
            get {
                return Keys.GetString(Keys.Category_Database);
            }
        }
        
        internal static string CategoryDesc {
            get {
                return Keys.GetString(Keys.CategoryDesc);
            }
        }
        
        /// <summary>
        /// CCMCore and CCMRepository, with their host and port validation texts, use keys spelled
        /// exactly as the properties. Their resource entries must therefore carry the upper-case
        /// CCM prefix.
        /// </summary>
        internal static string CCMCore {
            get {
                return Keys.GetString(Keys.CCMCore);
            }
        }
        
        /// <summary>
        /// Returned unformatted like the other validation texts. If the rejected host value belongs
        /// in the message, the caller has to add it.
        /// </summary>
        internal static string CCMCoreHostValidationError {
            get {
                return Keys.GetString(Keys.CCMCoreHostValidationError);
            }
        }
        
        internal static string CCMCorePortValidationError {
            get {
                return Keys.GetString(Keys.CCMCorePortValidationError);
            }
        }
        
        internal static string CCMRepository {
            get {
                return Keys.GetString(Keys.CCMRepository);
            }
        }
        
        internal static string CCMRepositoryHostValidationError {
            get {
                return Keys.GetString(Keys.CCMRepositoryHostValidationError);
            }
        }
        
        internal static string CCMRepositoryPortValidationError {
            get {
                return Keys.GetString(Keys.CCMRepositoryPortValidationError);
            }
        }
        
        internal static string ChartDef {
            get {
                return Keys.GetString(Keys.ChartDef);
            }
        }
        
        /// <summary>
        /// ColumnSize and ColumnSizeDesc follow the pattern used throughout SR, where a Desc suffix
        /// names a second, separate entry. The getter does not combine the two.
        /// </summary>
        internal static string ColumnSize {
            get {
                return Keys.GetString(Keys.ColumnSize);
            }
        }
        
        internal static string ColumnSizeDesc {
            get {
                return Keys.GetString(Keys.ColumnSizeDesc);
            }
        }
        
        internal static string ColumnTitle {
            get {
                return Keys.GetString(Keys.ColumnTitle);
            }
        }
        
        /// <summary>
        /// Keys.Comment holds 'comment' in lower case. The keys for Common, Connection, Database,
        /// Error and a few other single words are also lower case, so their resource names differ
        /// from the property names at the first letter.
        /// </summary>
        internal static string Comment {
            get {
                return Keys.GetString(Keys.Comment);
            }
        }
        
        /// <summary>
        /// Reads 'common'. An entry named 'Common' in the resources would be a different name and
        /// would not be found.
        /// </summary>
        internal static string Common {
            get {
                return Keys.GetString(Keys.Common);
            }
        }
        
        internal static string CommStepCfg {
            get {
                return Keys.GetString(Keys.CommStepCfg);
            }
        }
        
        internal static string ComplexAttributesNotSupported {
            get {
                return Keys.GetString(Keys.ComplexAttributesNotSupported);
            }
        }
        
        internal static string ComponentNotAIxleRenComponent {
            get {
                return Keys.GetString(Keys.ComponentNotAIxleRenComponent);
            }
        }
        
        internal static string Condition {
            get {
                return Keys.GetString(Keys.Condition);
            }
        }
        
        internal static string Conditions {
            get {
                return Keys.GetString(Keys.Conditions);
            }
        }
        
        /// <summary>
        /// Reads 'connection' in lower case, while ConnectionString below reads 'ConnectionString'
        /// with a capital C. The shared prefix means nothing to the lookup.
        /// </summary>
        internal static string Connection {
            get {
                return Keys.GetString(Keys.Connection);
            }
        }
        
        internal static string ConnectionString {
            get {
                return Keys.GetString(Keys.ConnectionString);
            }
        }
        
        internal static string ContactCfg {
            get {
                return Keys.GetString(Keys.ContactCfg);
            }
        }
        
        internal static string Content {
            get {
                return Keys.GetString(Keys.Content);
            }
        }
        
        internal static string ContentType {
            get {
                return Keys.GetString(Keys.ContentType);
            }
        }
        
        internal static string ContextDesc {
            get {
                return Keys.GetString(Keys.ContextDesc);
            }
        }
        
        internal static string ConvertSettings {
            get {
                return Keys.GetString(Keys.ConvertSettings);
            }
        }
        
        /// <summary>
        /// Reads 'CopyLabel'. NumberOfCopies further down is a separate entry with no link to this
        /// one.
        /// </summary>
        internal static string CopyLabel {
            get {
                return Keys.GetString(Keys.CopyLabel);
            }
        }
        
        internal static string CorrespondenceRuleCfg {
            get {
                return Keys.GetString(Keys.CorrespondenceRuleCfg);
            }
        }
        
        internal static string CouldNotGetReference {
            get {
                return Keys.GetString(Keys.CouldNotGetReference);
            }
        }
        
        internal static string CoverletterCreation {
            get {
                return Keys.GetString(Keys.CoverletterCreation);
            }
        }
        
        internal static string CurrentPositionDoesNotMatch {
            get {
                return Keys.GetString(Keys.CurrentPositionDoesNotMatch);
            }
        }
        
        internal static string CustomIndex {
            get {
                return Keys.GetString(Keys.CustomIndex);
            }
        }
        
        internal static string CustomUIReference {
            get {
                return Keys.GetString(Keys.CustomUIReference);
            }
        }
        
        /// <summary>
        /// Reads 'database' in lower case, while DatabaseType on the next getter reads
        /// 'DatabaseType'. Both entries must be spelled exactly that way in the resources.
        /// </summary>
        internal static string Database {
            get {
                return Keys.GetString(Keys.Database);
            }
        }
        
        internal static string DatabaseType {
            get {
                return Keys.GetString(Keys.DatabaseType);
            }
        }
        
        internal static string DataId {
            get {
                return Keys.GetString(Keys.DataId);
            }
        }
        
        /// <summary>
        /// DataId and DataIdDoc are separate keys. DataIdDoc is not built by appending anything to
        /// DataId's text.
        /// </summary>
        internal static string DataIdDoc {
            get {
                return Keys.GetString(Keys.DataIdDoc);
            }
        }
        
        /// <summary>
        /// This getter reads 'DataLink'. VOD_DataLink, XDataDOVar_DataLink and XDataObj_DataLink
        /// further down each read their own prefixed entries.
        /// </summary>
        internal static string DataLink {
            get {
                return Keys.GetString(Keys.DataLink);
            }
        }
        
        internal static string Datamodel {
            get {
                return Keys.GetString(Keys.Datamodel);
            }
        }
        
        internal static string DataSource {
            get {
                return Keys.GetString(Keys.DataSource);
            }
        }
        
        internal static string DataTableCouldNotBeDetected {
            get {
                return Keys.GetString(Keys.DataTableCouldNotBeDetected);
            }
        }
        
        /// <summary>
        /// DbAlias reads 'DbAlias'. Desc_DbAlias, Descr_DbAlias and Descrdbalias are three more
        /// entries, with the differently cased keys 'Desc_DbAlias', 'descr_DbAlias' and
        /// 'descrdbalias'.
        /// </summary>
        internal static string DbAlias {
            get {
                return Keys.GetString(Keys.DbAlias);
            }
        }
        
        internal static string DBColumnName {
            get {
                return Keys.GetString(Keys.DBColumnName);
            }
        }
        
        internal static string DBColumnNameDesc {
            get {
                return Keys.GetString(Keys.DBColumnNameDesc);
            }
        }
        
        internal static string DefaultAlias {
            get {
                return Keys.GetString(Keys.DefaultAlias);
            }
        }
        
        internal static string DefaultChannel {
            get {
                return Keys.GetString(Keys.DefaultChannel);
            }
        }
        
        internal static string DefaultInheritance {
            get {
                return Keys.GetString(Keys.DefaultInheritance);
            }
        }
        
        /// <summary>
        /// DefaultLookup, DefLookup and LookupDefault read three distinct keys, and the similar
        /// names do not share an entry.
        /// </summary>
        internal static string DefaultLookup {
            get {
                return Keys.GetString(Keys.DefaultLookup);
            }
        }
        
        internal static string DefaultValue {
            get {
                return Keys.GetString(Keys.DefaultValue);
            }
        }
        
        internal static string DefineArchiveEvent {
            get {
                return Keys.GetString(Keys.DefineArchiveEvent);
            }
        }
        
        internal static string DefineGroupEvent {
            get {
                return Keys.GetString(Keys.DefineGroupEvent);
            }
        }
        
        internal static string DefineSortEvent {
            get {
                return Keys.GetString(Keys.DefineSortEvent);
            }
        }
        
        internal static string Definition {
            get {
                return Keys.GetString(Keys.Definition);
            }
        }
        
        internal static string DefLookup {
            get {
                return Keys.GetString(Keys.DefLookup);
            }
        }
        
        internal static string DeliveryInterval {
            get {
                return Keys.GetString(Keys.DeliveryInterval);
            }
        }
        
        internal static string DeliveryNotificationOptions {
            get {
                return Keys.GetString(Keys.DeliveryNotificationOptions);
            }
        }
        
        /// <summary>
        /// From here to Desc_Weight, the Desc_ getters use keys identical to their names, capital D
        /// and underscore included.
        /// </summary>
        internal static string Desc_BeforeSaveXmlScript {
            get {
                return Keys.GetString(Keys.Desc_BeforeSaveXmlScript);
            }
        }
        
        /// <summary>
        /// The CCM host and port descriptions are separate entries from the
        /// CCMCoreHostValidationError texts above. Editing one resource text changes only the
        /// getter that names it.
        /// </summary>
        internal static string Desc_CCMCoreHost {
            get {
                return Keys.GetString(Keys.Desc_CCMCoreHost);
            }
        }
        
        internal static string Desc_CCMCorePort {
            get {
                return Keys.GetString(Keys.Desc_CCMCorePort);
            }
        }
        
        internal static string Desc_CCMRepositoryHost {
            get {
                return Keys.GetString(Keys.Desc_CCMRepositoryHost);
            }
        }
        
        internal static string Desc_CCMRepositoryObjectStatus {
            get {
                return Keys.GetString(Keys.Desc_CCMRepositoryObjectStatus);
            }
        }
        
        internal static string Desc_CCMRepositoryPort {
            get {
                return Keys.GetString(Keys.Desc_CCMRepositoryPort);
            }
        }
        
        internal static string Desc_CCMWorkDirectory {
            get {
                return Keys.GetString(Keys.Desc_CCMWorkDirectory);
            }
        }
        
        internal static string Desc_Configuration {
            get {
                return Keys.GetString(Keys.Desc_Configuration);
            }
        }
        
        internal static string Desc_ConfigurationName {
            get {
                return Keys.GetString(Keys.Desc_ConfigurationName);
            }
        }
        
        internal static string Desc_ConversionOutputPath {
            get {
                return Keys.GetString(Keys.Desc_ConversionOutputPath);
            }
        }
        
        internal static string Desc_DbAlias {
            get {
                return Keys.GetString(Keys.Desc_DbAlias);
            }
        }
        
        internal static string Desc_ErrorDir {
            get {
                return Keys.GetString(Keys.Desc_ErrorDir);
            }
        }
        
        internal static string Desc_InputFile {
            get {
                return Keys.GetString(Keys.Desc_InputFile);
            }
        }
        
        /// <summary>
        /// Desc_MaxWeight is a third weight-related key beside MaxWeight and MaxWeightDesc further
        /// down. Each getter reads its own name.
        /// </summary>
        internal static string Desc_MaxWeight {
            get {
                return Keys.GetString(Keys.Desc_MaxWeight);
            }
        }
        
        internal static string Desc_OutputDirectory {
            get {
                return Keys.GetString(Keys.Desc_OutputDirectory);
            }
        }
        
        internal static string Desc_RequestDir {
            get {
                return Keys.GetString(Keys.Desc_RequestDir);
            }
        }
        
        /// <summary>
        /// Reads 'Desc_RuntimeDbAlias'. RuntimeDbAlias further down reads the unprefixed name.
        /// </summary>
        internal static string Desc_RuntimeDbAlias {
            get {
                return Keys.GetString(Keys.Desc_RuntimeDbAlias);
            }
        }
        
        internal static string Desc_Weight {
            get {
                return Keys.GetString(Keys.Desc_Weight);
            }
        }
        
        /// <summary>
        /// DescDefaultWordTemplate has no underscore after Desc, so its key stays
        /// 'DescDefaultWordTemplate', unlike the Desc_ group just above.
        /// </summary>
        internal static string DescDefaultWordTemplate {
            get {
                return Keys.GetString(Keys.DescDefaultWordTemplate);
            }
        }
        
        /// <summary>
        /// Most Descr_ getters from here read keys that start with a lower-case 'descr_', here
        /// 'descr_BeginJobScript'. The resource prefix therefore differs in case from the property
        /// prefix.
        /// </summary>
        internal static string Descr_BeginJobScript {
            get {
                return Keys.GetString(Keys.Descr_BeginJobScript);
            }
        }
        
        internal static string Descr_CustomUI {
            get {
                return Keys.GetString(Keys.Descr_CustomUI);
            }
        }
        
        /// <summary>
        /// This key keeps the capital D: 'Descr_CustomUIReference'. Descr_CustomUI just above reads
        /// 'descr_CustomUI'. Making the two match in case would point one of them at a different
        /// resource name.
        /// </summary>
        internal static string Descr_CustomUIReference {
            get {
                return Keys.GetString(Keys.Descr_CustomUIReference);
            }
        }
        
        internal static string Descr_DbAlias {
            get {
                return Keys.GetString(Keys.Descr_DbAlias);
            }
        }
        
        internal static string Descr_DocumentCollection {
            get {
                return Keys.GetString(Keys.Descr_DocumentCollection);
            }
        }
        
        internal static string Descr_EndJobScript {
            get {
                return Keys.GetString(Keys.Descr_EndJobScript);
            }
        }
        
        internal static string Descr_Indicators {
            get {
                return Keys.GetString(Keys.Descr_Indicators);
            }
        }
        
        internal static string Descr_JobElementPath {
            get {
                return Keys.GetString(Keys.Descr_JobElementPath);
            }
        }
        
        /// <summary>
        /// Reads 'descr_MWS_ProcessRootDirectory'. MWS_ProcessRootDirectory and
        /// Descr_ProcessRootDirectory are two further entries with their own keys.
        /// </summary>
        internal static string Descr_MWS_ProcessRootDirectory {
            get {
                return Keys.GetString(Keys.Descr_MWS_ProcessRootDirectory);
            }
        }
        
        /// <summary>
        /// The four Descr_OdinImport_ getters keep the capital D in their keys, for example
        /// 'Descr_OdinImport_BaseDir'. The Descr_On getters after them return to 'descr_'.
        /// </summary>
        internal static string Descr_OdinImport_BaseDir {
            get {
                return Keys.GetString(Keys.Descr_OdinImport_BaseDir);
            }
        }
        
        internal static string Descr_OdinImport_DbAlias {
            get {
                return Keys.GetString(Keys.Descr_OdinImport_DbAlias);
            }
        }
        
        internal static string Descr_OdinImport_OdinSystemOID {
            get {
                return Keys.GetString(Keys.Descr_OdinImport_OdinSystemOID);
            }
        }
        
        internal static string Descr_OdinImport_Synchronize {
            get {
                return Keys.GetString(Keys.Descr_OdinImport_Synchronize);
            }
        }
        
        /// <summary>
        /// From Descr_OnGetInfo to Descr_WebserviceUrl, the keys start with lower-case 'descr_'
        /// again.
        /// </summary>
        internal static string Descr_OnGetInfo {
            get {
                return Keys.GetString(Keys.Descr_OnGetInfo);
            }
        }
        
        internal static string Descr_OnNewProcess {
            get {
                return Keys.GetString(Keys.Descr_OnNewProcess);
            }
        }
        
        internal static string Descr_OnProcessEnd {
            get {
                return Keys.GetString(Keys.Descr_OnProcessEnd);
            }
        }
        
        internal static string Descr_OnSetOptions {
            get {
                return Keys.GetString(Keys.Descr_OnSetOptions);
            }
        }
        
        internal static string Descr_OnStatusChange {
            get {
                return Keys.GetString(Keys.Descr_OnStatusChange);
            }
        }
        
        internal static string Descr_ProcessRootDirectory {
            get {
                return Keys.GetString(Keys.Descr_ProcessRootDirectory);
            }
        }
        
        internal static string Descr_SearchDirectory {
            get {
                return Keys.GetString(Keys.Descr_SearchDirectory);
            }
        }
        
        internal static string Descr_SelectionReference {
            get {
                return Keys.GetString(Keys.Descr_SelectionReference);
            }
        }
        
        internal static string Descr_WebserviceUrl {
            get {
                return Keys.GetString(Keys.Descr_WebserviceUrl);
            }
        }
        
        /// <summary>
        /// Another capital-D key: 'Descr_XsdSelSetXMLData'. XsdSel_SetXMLData further down reads a
        /// separate entry.
        /// </summary>
        internal static string Descr_XsdSelSetXMLData {
            get {
                return Keys.GetString(Keys.Descr_XsdSelSetXMLData);
            }
        }
        
        /// <summary>
        /// Descr getters without an underscore, starting here, mostly read all-lower-case keys.
        /// This one looks up 'descrbgcolor', and Descrbordercolor looks up 'descrbordercolor'.
        /// </summary>
        internal static string Descrbgcolor {
            get {
                return Keys.GetString(Keys.Descrbgcolor);
            }
        }
        
        internal static string Descrbordercolor {
            get {
                return Keys.GetString(Keys.Descrbordercolor);
            }
        }
        
        internal static string Descrchecktype {
            get {
                return Keys.GetString(Keys.Descrchecktype);
            }
        }
        
        internal static string Descrcomment {
            get {
                return Keys.GetString(Keys.Descrcomment);
            }
        }
        
        internal static string Descrcondid {
            get {
                return Keys.GetString(Keys.Descrcondid);
            }
        }
        
        internal static string Descrcondtype {
            get {
                return Keys.GetString(Keys.Descrcondtype);
            }
        }
        
        /// <summary>
        /// Reads 'descrdbalias', which differs from Descr_DbAlias's 'descr_DbAlias' by the
        /// underscore and the capital A. The two are distinct entries.
        /// </summary>
        internal static string Descrdbalias {
            get {
                return Keys.GetString(Keys.Descrdbalias);
            }
        }
        
        internal static string Descrenabled {
            get {
                return Keys.GetString(Keys.Descrenabled);
            }
        }
        
        internal static string Descrheight {
            get {
                return Keys.GetString(Keys.Descrheight);
            }
        }
        
        internal static string Descrhint {
            get {
                return Keys.GetString(Keys.Descrhint);
            }
        }
        
        internal static string Descrid {
            get {
                return Keys.GetString(Keys.Descrid);
            }
        }
        
        internal static string Descrimage {
            get {
                return Keys.GetString(Keys.Descrimage);
            }
        }
        
        /// <summary>
        /// Breaks the lower-case run: the key is 'Descrimportworkversions' with a capital D,
        /// exactly the property name. Descrinterval next reads 'descrinterval'.
        /// </summary>
        internal static string Descrimportworkversions {
            get {
                return Keys.GetString(Keys.Descrimportworkversions);
            }
        }
        
        internal static string Descrinterval {
            get {
                return Keys.GetString(Keys.Descrinterval);
            }
        }
        
        /// <summary>
        /// Description, DescriptionChildId and DescriptionValueReference read keys identical to
        /// their names, unlike the lower-case descr keys on both sides of them.
        /// </summary>
        internal static string Description {
            get {
                return Keys.GetString(Keys.Description);
            }
        }
        
        internal static string DescriptionChildId {
            get {
                return Keys.GetString(Keys.DescriptionChildId);
            }
        }
        
        internal static string DescriptionValueReference {
            get {
                return Keys.GetString(Keys.DescriptionValueReference);
            }
        }
        
        /// <summary>
        /// Lower case again from here: 'descrlastmodified', 'descrminimized' and 'descrobjname'.
        /// </summary>
        internal static string Descrlastmodified {
            get {
                return Keys.GetString(Keys.Descrlastmodified);
            }
        }
        
        internal static string Descrminimized {
            get {
                return Keys.GetString(Keys.Descrminimized);
            }
        }
        
        internal static string Descrobjname {
            get {
                return Keys.GetString(Keys.Descrobjname);
            }
        }
        
        /// <summary>
        /// DescRollbackOnFailure keeps its exact name as its key, in the middle of the lower-case
        /// descr run.
        /// </summary>
        internal static string DescRollbackOnFailure {
            get {
                return Keys.GetString(Keys.DescRollbackOnFailure);
            }
        }
        
        /// <summary>
        /// Reads 'descronerror'. Errorhandling further down reads 'errorhandling', a separate
        /// entry.
        /// </summary>
        internal static string Descronerror {
            get {
                return Keys.GetString(Keys.Descronerror);
            }
        }
        
        internal static string Descropacity {
            get {
                return Keys.GetString(Keys.Descropacity);
            }
        }
        
        internal static string Descrreadonlytransfer {
            get {
                return Keys.GetString(Keys.Descrreadonlytransfer);
            }
        }
        
        internal static string Descrscript {
            get {
                return Keys.GetString(Keys.Descrscript);
            }
        }
        
        internal static string Descrshadow {
            get {
                return Keys.GetString(Keys.Descrshadow);
            }
        }
        
        internal static string Descrsynchronous {
            get {
                return Keys.GetString(Keys.Descrsynchronous);
            }
        }
        
        internal static string Descrsysobjid {
            get {
                return Keys.GetString(Keys.Descrsysobjid);
            }
        }
        
        /// <summary>
        /// Reads 'descrtimer'. Timer further down reads 'timer', and the UniT_ getters read their
        /// own keys.
        /// </summary>
        internal static string Descrtimer {
            get {
                return Keys.GetString(Keys.Descrtimer);
            }
        }
        
        /// <summary>
        /// DescrTrayAnnex, DescrVarObj and DescrWeight keep their mixed-case names as keys.
        /// Descrwidth, Descrx and Descry after them read 'descrwidth', 'descrx' and 'descry'.
        /// </summary>
        internal static string DescrTrayAnnex {
            get {
                return Keys.GetString(Keys.DescrTrayAnnex);
            }
        }
        
        internal static string DescrVarObj {
            get {
                return Keys.GetString(Keys.DescrVarObj);
            }
        }
        
        /// <summary>
        /// 'DescrWeight' and 'Desc_Weight' are separate keys. Swapping the two properties would
        /// swap the texts shown for them.
        /// </summary>
        internal static string DescrWeight {
            get {
                return Keys.GetString(Keys.DescrWeight);
            }
        }
        
        internal static string Descrwidth {
            get {
                return Keys.GetString(Keys.Descrwidth);
            }
        }
        
        internal static string Descrx {
            get {
                return Keys.GetString(Keys.Descrx);
            }
        }
        
        internal static string Descry {
            get {
                return Keys.GetString(Keys.Descry);
            }
        }
        
        internal static string DescSystemTag {
            get {
                return Keys.GetString(Keys.DescSystemTag);
            }
        }
        
        internal static string DetailDataProviderDefinition {
            get {
                return Keys.GetString(Keys.DetailDataProviderDefinition);
            }
        }
        
        internal static string DetailDataProviderDefinitionDesc {
            get {
                return Keys.GetString(Keys.DetailDataProviderDefinitionDesc);
            }
        }
        
        /// <summary>
        /// The DO getters read keys spelled like their names. XDataObj_ActiveScript,
        /// XDataObj_DriverAlias and the other XDataObj_ getters near the end read separate entries.
        /// </summary>
        internal static string DOActiveScript {
            get {
                return Keys.GetString(Keys.DOActiveScript);
            }
        }
        
        internal static string DoArchive {
            get {
                return Keys.GetString(Keys.DoArchive);
            }
        }
        
        internal static string DocumentReference {
            get {
                return Keys.GetString(Keys.DocumentReference);
            }
        }
        
        internal static string DocumentType {
            get {
                return Keys.GetString(Keys.DocumentType);
            }
        }
        
        internal static string DODriverAlias {
            get {
                return Keys.GetString(Keys.DODriverAlias);
            }
        }
        
        internal static string DODriverType {
            get {
                return Keys.GetString(Keys.DODriverType);
            }
        }
        
        internal static string DOKey {
            get {
                return Keys.GetString(Keys.DOKey);
            }
        }
        
        internal static string DOMasterKey {
            get {
                return Keys.GetString(Keys.DOMasterKey);
            }
        }
        
        internal static string DpName {
            get {
                return Keys.GetString(Keys.DpName);
            }
        }
        
        internal static string DpProject {
            get {
                return Keys.GetString(Keys.DpProject);
            }
        }
        
        /// <summary>
        /// Duplex and DuplexDesc read two entries. FirstMediaDuplex, MiddleMediaDuplex and
        /// LastMediaDuplex are three more, each with its own key.
        /// </summary>
        internal static string Duplex {
            get {
                return Keys.GetString(Keys.Duplex);
            }
        }
        
        internal static string DuplexDesc {
            get {
                return Keys.GetString(Keys.DuplexDesc);
            }
        }
        
        /// <summary>
        /// Reads 'EMailPrinterUseSslPropertyName'. UseSsl further down reads 'UseSsl', so the two
        /// texts can differ.
        /// </summary>
        internal static string EMailPrinterUseSslPropertyName {
            get {
                return Keys.GetString(Keys.EMailPrinterUseSslPropertyName);
            }
        }
        
        internal static string Encoding {
            get {
                return Keys.GetString(Keys.Encoding);
            }
        }
        
        /// <summary>
        /// Returns the localized text stored under 'EncryptedPassword'. The getter performs no
        /// decryption or other transformation of it.
        /// </summary>
        internal static string EncryptedPassword {
            get {
                return Keys.GetString(Keys.EncryptedPassword);
            }
        }
        
        internal static string Envelope {
            get {
                return Keys.GetString(Keys.Envelope);
            }
        }
        
        internal static string EnvelopeDesc {
            get {
                return Keys.GetString(Keys.EnvelopeDesc);
            }
        }
        
        /// <summary>
        /// Reads 'error' in lower case. GenericValidationError and the other error texts use
        /// capitalised keys.
        /// </summary>
        internal static string Error {
            get {
                return Keys.GetString(Keys.Error);
            }
        }
        
        internal static string ErrorDir {
            get {
                return Keys.GetString(Keys.ErrorDir);
            }
        }
        
        /// <summary>
        /// Reads 'errorhandling', all lower case, so a resource named 'ErrorHandling' would not
        /// match.
        /// </summary>
        internal static string Errorhandling {
            get {
                return Keys.GetString(Keys.Errorhandling);
            }
        }
        
        internal static string Events {
            get {
                return Keys.GetString(Keys.Events);
            }
        }
        
        /// <summary>
        /// Reads 'extension' in lower case, while FileName next to it keeps 'FileName'.
        /// </summary>
        internal static string Extension {
            get {
                return Keys.GetString(Keys.Extension);
            }
        }
        
        internal static string FileName {
            get {
                return Keys.GetString(Keys.FileName);
            }
        }
        
        /// <summary>
        /// FirstMediaDuplex and FirstMediaType open a first/middle/last set. Each of the six
        /// getters in that set reads its own key.
        /// </summary>
        internal static string FirstMediaDuplex {
            get {
                return Keys.GetString(Keys.FirstMediaDuplex);
            }
        }
        
        internal static string FirstMediaType {
            get {
                return Keys.GetString(Keys.FirstMediaType);
            }
        }
        
        /// <summary>
        /// FixedAnnex, NeutralAnnex and TrayAnnex each read their own entry, and their Desc
        /// partners read further separate ones.
        /// </summary>
        internal static string FixedAnnex {
            get {
                return Keys.GetString(Keys.FixedAnnex);
            }
        }
        
        internal static string FixedAnnexDesc {
            get {
                return Keys.GetString(Keys.FixedAnnexDesc);
            }
        }
        
        internal static string Forms {
            get {
                return Keys.GetString(Keys.Forms);
            }
        }
        
        internal static string FormsDesc {
            get {
                return Keys.GetString(Keys.FormsDesc);
            }
        }
        
        internal static string GenericValidationError {
            get {
                return Keys.GetString(Keys.GenericValidationError);
            }
        }
        
        /// <summary>
        /// GROUPBY reads an upper-case key, as ORDERBY and WHERE do. Whatever text the resources
        /// hold for them comes back as is; this code assembles no SQL.
        /// </summary>
        internal static string GROUPBY {
            get {
                return Keys.GetString(Keys.GROUPBY);
            }
        }
        
        internal static string Identification {
            get {
                return Keys.GetString(Keys.Identification);
            }
        }
        
        internal static string InheritAttributes {
            get {
                return Keys.GetString(Keys.InheritAttributes);
            }
        }
        
        internal static string InputKind {
            get {
                return Keys.GetString(Keys.InputKind);
            }
        }
        
        internal static string InputMask {
            get {
                return Keys.GetString(Keys.InputMask);
            }
        }
        
        /// <summary>
        /// Reads 'insertcommenthere' in all lower case, just as Identification above reads
        /// 'identification'.
        /// </summary>
        internal static string Insertcommenthere {
            get {
                return Keys.GetString(Keys.Insertcommenthere);
            }
        }
        
        /// <summary>
        /// InvalidMapper returns a fixed text. MapperNotFound, MapperNotRegistered and
        /// MapperHasNoAttribute further down take names and format them into their own entries.
        /// </summary>
        internal static string InvalidMapper {
            get {
                return Keys.GetString(Keys.InvalidMapper);
            }
        }
        
        internal static string InvalidTray {
            get {
                return Keys.GetString(Keys.InvalidTray);
            }
        }
        
        internal static string InvalidWeight {
            get {
                return Keys.GetString(Keys.InvalidWeight);
            }
        }
        
        /// <summary>
        /// IsBodyHtml and the other Is getters return texts, not booleans. The string is whatever
        /// the resources hold under that key.
        /// </summary>
        internal static string IsBodyHtml {
            get {
                return Keys.GetString(Keys.IsBodyHtml);
            }
        }
        
        internal static string IsExpandableObj {
            get {
                return Keys.GetString(Keys.IsExpandableObj);
            }
        }
        
        internal static string IsFreeInput {
            get {
                return Keys.GetString(Keys.IsFreeInput);
            }
        }
        
        internal static string IsManual {
            get {
                return Keys.GetString(Keys.IsManual);
            }
        }
        
        internal static string IsPrinterVisible {
            get {
                return Keys.GetString(Keys.IsPrinterVisible);
            }
        }
        
        internal static string IsPrinterVisibleDesc {
            get {
                return Keys.GetString(Keys.IsPrinterVisibleDesc);
            }
        }
        
        internal static string IsProtected {
            get {
                return Keys.GetString(Keys.IsProtected);
            }
        }
        
        internal static string IsTopLevel {
            get {
                return Keys.GetString(Keys.IsTopLevel);
            }
        }
        
        internal static string IsVisible {
            get {
                return Keys.GetString(Keys.IsVisible);
            }
        }
        
        internal static string IsVisibleObj {
            get {
                return Keys.GetString(Keys.IsVisibleObj);
            }
        }
        
        internal static string LastMediaDuplex {
            get {
                return Keys.GetString(Keys.LastMediaDuplex);
            }
        }
        
        internal static string LastMediaType {
            get {
                return Keys.GetString(Keys.LastMediaType);
            }
        }
        
        internal static string LastUsedSelection {
            get {
                return Keys.GetString(Keys.LastUsedSelection);
            }
        }
        
        /// <summary>
        /// Reads 'LicenceFilenameGUI'. The GUI suffix is part of the key, as with the other GUI
        /// getters.
        /// </summary>
        internal static string LicenceFilenameGUI {
            get {
                return Keys.GetString(Keys.LicenceFilenameGUI);
            }
        }
        
        /// <summary>
        /// Reads 'lookup' in lower case, while LookupArrangement and the other Lookup getters that
        /// follow keep a capital L.
        /// </summary>
        internal static string Lookup {
            get {
                return Keys.GetString(Keys.Lookup);
            }
        }
        
        internal static string LookupArrangement {
            get {
                return Keys.GetString(Keys.LookupArrangement);
            }
        }
        
        internal static string LookupDefault {
            get {
                return Keys.GetString(Keys.LookupDefault);
            }
        }
        
        internal static string LookupKey {
            get {
                return Keys.GetString(Keys.LookupKey);
            }
        }
        
        internal static string LookupSource {
            get {
                return Keys.GetString(Keys.LookupSource);
            }
        }
        
        internal static string LookupValueCondition {
            get {
                return Keys.GetString(Keys.LookupValueCondition);
            }
        }
        
        /// <summary>
        /// The Mail getters read keys spelled like their names. MailCC and MailBCC keep their
        /// upper-case CC in the key.
        /// </summary>
        internal static string MailBCC {
            get {
                return Keys.GetString(Keys.MailBCC);
            }
        }
        
        internal static string MailCC {
            get {
                return Keys.GetString(Keys.MailCC);
            }
        }
        
        internal static string MailFrom {
            get {
                return Keys.GetString(Keys.MailFrom);
            }
        }
        
        internal static string MailPriority {
            get {
                return Keys.GetString(Keys.MailPriority);
            }
        }
        
        internal static string MailReplyTo {
            get {
                return Keys.GetString(Keys.MailReplyTo);
            }
        }
        
        internal static string MailTo {
            get {
                return Keys.GetString(Keys.MailTo);
            }
        }
        
        /// <summary>
        /// Fixed text for a missing mapper. MapperNotFound near the end takes a mapper name instead
        /// and reads a different key.
        /// </summary>
        internal static string MapperNotAvailable {
            get {
                return Keys.GetString(Keys.MapperNotAvailable);
            }
        }
        
        internal static string Mapping {
            get {
                return Keys.GetString(Keys.Mapping);
            }
        }
        
        /// <summary>
        /// MaxWeight, MaxWeightDesc and Desc_MaxWeight are three separate keys, and InvalidWeight
        /// and Weight read two more.
        /// </summary>
        internal static string MaxWeight {
            get {
                return Keys.GetString(Keys.MaxWeight);
            }
        }
        
        internal static string MaxWeightDesc {
            get {
                return Keys.GetString(Keys.MaxWeightDesc);
            }
        }
        
        internal static string MediaTypes {
            get {
                return Keys.GetString(Keys.MediaTypes);
            }
        }
        
        internal static string MiddleMediaDuplex {
            get {
                return Keys.GetString(Keys.MiddleMediaDuplex);
            }
        }
        
        internal static string MiddleMediaType {
            get {
                return Keys.GetString(Keys.MiddleMediaType);
            }
        }
        
        /// <summary>
        /// The CalvetroTD_ getters read keys that begin with 'calvetroTD_' and a lower-case c, as
        /// in 'calvetroTD_DocumentType' here.
        /// </summary>
        internal static string CalvetroTD_DocumentType {
            get {
                return Keys.GetString(Keys.CalvetroTD_DocumentType);
            }
        }
        
        internal static string CalvetroTD_Expandable {
            get {
                return Keys.GetString(Keys.CalvetroTD_Expandable);
            }
        }
        
        internal static string CalvetroTD_FilenameInternal {
            get {
                return Keys.GetString(Keys.CalvetroTD_FilenameInternal);
            }
        }
        
        /// <summary>
        /// Reads 'CalvetroTD_OnLoad' with a capital C, while CalvetroTD_OnLoadEvent on the next
        /// getter reads 'calvetroTD_OnLoadEvent'. The two names differ in more than the Event
        /// suffix.
        /// </summary>
        internal static string CalvetroTD_OnLoad {
            get {
                return Keys.GetString(Keys.CalvetroTD_OnLoad);
            }
        }
        
        internal static string CalvetroTD_OnLoadEvent {
            get {
                return Keys.GetString(Keys.CalvetroTD_OnLoadEvent);
            }
        }
        
        /// <summary>
        /// Same split as OnLoad: 'CalvetroTD_OnUnLoad' here, and 'calvetroTD_OnUnLoadEvent' on the
        /// next getter.
        /// </summary>
        internal static string CalvetroTD_OnUnLoad {
            get {
                return Keys.GetString(Keys.CalvetroTD_OnUnLoad);
            }
        }
        
        internal static string CalvetroTD_OnUnLoadEvent {
            get {
                return Keys.GetString(Keys.CalvetroTD_OnUnLoadEvent);
            }
        }
        
        internal static string CalvetroTD_TypeOfInsertion {
            get {
                return Keys.GetString(Keys.CalvetroTD_TypeOfInsertion);
            }
        }
        
        internal static string Multiple {
            get {
                return Keys.GetString(Keys.Multiple);
            }
        }
        
        /// <summary>
        /// Multiple and MultipleValues read separate entries, and MultipleValuesDesc is a third.
        /// </summary>
        internal static string MultipleValues {
            get {
                return Keys.GetString(Keys.MultipleValues);
            }
        }
        
        internal static string MultipleValuesDesc {
            get {
                return Keys.GetString(Keys.MultipleValuesDesc);
            }
        }
        
        internal static string MWS_ProcessRootDirectory {
            get {
                return Keys.GetString(Keys.MWS_ProcessRootDirectory);
            }
        }
        
        /// <summary>
        /// The MWSAss_ getters read keys identical to their names, underscore included.
        /// </summary>
        internal static string MWSAss_Condition {
            get {
                return Keys.GetString(Keys.MWSAss_Condition);
            }
        }
        
        internal static string MWSAss_DatabaseAlias {
            get {
                return Keys.GetString(Keys.MWSAss_DatabaseAlias);
            }
        }
        
        internal static string NameImDokument {
            get {
                return Keys.GetString(Keys.NameImDokument);
            }
        }
        
        internal static string NeutralAnnex {
            get {
                return Keys.GetString(Keys.NeutralAnnex);
            }
        }
        
        internal static string NeutralAnnexDesc {
            get {
                return Keys.GetString(Keys.NeutralAnnexDesc);
            }
        }
        
        internal static string NextInputBin {
            get {
                return Keys.GetString(Keys.NextInputBin);
            }
        }
        
        internal static string NextInputBinDesc {
            get {
                return Keys.GetString(Keys.NextInputBinDesc);
            }
        }
        
        internal static string NoObjectToSelect {
            get {
                return Keys.GetString(Keys.NoObjectToSelect);
            }
        }
        
        internal static string NoReferenceForThisType {
            get {
                return Keys.GetString(Keys.NoReferenceForThisType);
            }
        }
        
        internal static string NumberOfCopies {
            get {
                return Keys.GetString(Keys.NumberOfCopies);
            }
        }
        
        /// <summary>
        /// The Odin_ getters read keys that start with a lower-case 'odin_', for example
        /// 'odin_ChangingEnabled'.
        /// </summary>
        internal static string Odin_ChangingEnabled {
            get {
                return Keys.GetString(Keys.Odin_ChangingEnabled);
            }
        }
        
        internal static string Odin_Form {
            get {
                return Keys.GetString(Keys.Odin_Form);
            }
        }
        
        internal static string Odin_Printer {
            get {
                return Keys.GetString(Keys.Odin_Printer);
            }
        }
        
        internal static string Odin_PrintTime {
            get {
                return Keys.GetString(Keys.Odin_PrintTime);
            }
        }
        
        /// <summary>
        /// Most OdinObj_ getters from here read keys beginning 'odinObj_' with a lower-case o. A
        /// few further down keep the capital O.
        /// </summary>
        internal static string OdinObj_CreateDescriptionFile {
            get {
                return Keys.GetString(Keys.OdinObj_CreateDescriptionFile);
            }
        }
        
        internal static string OdinObj_DescLicFile {
            get {
                return Keys.GetString(Keys.OdinObj_DescLicFile);
            }
        }
        
        internal static string OdinObj_DescPrinter {
            get {
                return Keys.GetString(Keys.OdinObj_DescPrinter);
            }
        }
        
        internal static string OdinObj_DescriptionAlias {
            get {
                return Keys.GetString(Keys.OdinObj_DescriptionAlias);
            }
        }
        
        internal static string OdinObj_ExtendedText {
            get {
                return Keys.GetString(Keys.OdinObj_ExtendedText);
            }
        }
        
        internal static string OdinObj_FilterScript {
            get {
                return Keys.GetString(Keys.OdinObj_FilterScript);
            }
        }
        
        internal static string OdinObj_ImagePath {
            get {
                return Keys.GetString(Keys.OdinObj_ImagePath);
            }
        }
        
        internal static string OdinObj_IsRetryAble {
            get {
                return Keys.GetString(Keys.OdinObj_IsRetryAble);
            }
        }
        
        internal static string OdinObj_MasterPath {
            get {
                return Keys.GetString(Keys.OdinObj_MasterPath);
            }
        }
        
        internal static string OdinObj_MaxRetryCount {
            get {
                return Keys.GetString(Keys.OdinObj_MaxRetryCount);
            }
        }
        
        internal static string OdinObj_NextStackType {
            get {
                return Keys.GetString(Keys.OdinObj_NextStackType);
            }
        }
        
        internal static string OdinObj_OMR {
            get {
                return Keys.GetString(Keys.OdinObj_OMR);
            }
        }
        
        /// <summary>
        /// OnAfterJobScript and OnBeforeJobScript read 'odinObj_OnAfterJobScript' and
        /// 'odinObj_OnBeforeJobScript'. Descr_BeginJobScript and Descr_EndJobScript are separate
        /// entries.
        /// </summary>
        internal static string OdinObj_OnAfterJobScript {
            get {
                return Keys.GetString(Keys.OdinObj_OnAfterJobScript);
            }
        }
        
        internal static string OdinObj_OnAfterStack {
            get {
                return Keys.GetString(Keys.OdinObj_OnAfterStack);
            }
        }
        
        internal static string OdinObj_OnArchive {
            get {
                return Keys.GetString(Keys.OdinObj_OnArchive);
            }
        }
        
        internal static string OdinObj_OnBeforeJobScript {
            get {
                return Keys.GetString(Keys.OdinObj_OnBeforeJobScript);
            }
        }
        
        internal static string OdinObj_OnBeforeStack {
            get {
                return Keys.GetString(Keys.OdinObj_OnBeforeStack);
            }
        }
        
        internal static string OdinObj_OnConvertEnd {
            get {
                return Keys.GetString(Keys.OdinObj_OnConvertEnd);
            }
        }
        
        internal static string OdinObj_OnConvertStart {
            get {
                return Keys.GetString(Keys.OdinObj_OnConvertStart);
            }
        }
        
        internal static string OdinObj_OnDeleteJob {
            get {
                return Keys.GetString(Keys.OdinObj_OnDeleteJob);
            }
        }
        
        internal static string OdinObj_OnDeleteStack {
            get {
                return Keys.GetString(Keys.OdinObj_OnDeleteStack);
            }
        }
        
        internal static string OdinObj_OnDocumentConvert {
            get {
                return Keys.GetString(Keys.OdinObj_OnDocumentConvert);
            }
        }
        
        internal static string OdinObj_OnDocumentStream {
            get {
                return Keys.GetString(Keys.OdinObj_OnDocumentStream);
            }
        }
        
        internal static string OdinObj_OnEnvelopeCoverPage {
            get {
                return Keys.GetString(Keys.OdinObj_OnEnvelopeCoverPage);
            }
        }
        
        internal static string OdinObj_OnEnvelopeEnd {
            get {
                return Keys.GetString(Keys.OdinObj_OnEnvelopeEnd);
            }
        }
        
        internal static string OdinObj_OnEnvelopeStart {
            get {
                return Keys.GetString(Keys.OdinObj_OnEnvelopeStart);
            }
        }
        
        internal static string OdinObj_OnProcessData {
            get {
                return Keys.GetString(Keys.OdinObj_OnProcessData);
            }
        }
        
        internal static string OdinObj_OnProcessEnd {
            get {
                return Keys.GetString(Keys.OdinObj_OnProcessEnd);
            }
        }
        
        internal static string OdinObj_OnProcessStart {
            get {
                return Keys.GetString(Keys.OdinObj_OnProcessStart);
            }
        }
        
        internal static string OdinObj_OnStackCoverPage {
            get {
                return Keys.GetString(Keys.OdinObj_OnStackCoverPage);
            }
        }
        
        internal static string OdinObj_OnStackEnd {
            get {
                return Keys.GetString(Keys.OdinObj_OnStackEnd);
            }
        }
        
        internal static string OdinObj_OnStackStart {
            get {
                return Keys.GetString(Keys.OdinObj_OnStackStart);
            }
        }
        
        /// <summary>
        /// Capital-O key: 'OdinObj_Options'. The neighbouring OdinObj_ getters read 'odinObj_'
        /// names, so this entry must keep the capital O in the resources.
        /// </summary>
        internal static string OdinObj_Options {
            get {
                return Keys.GetString(Keys.OdinObj_Options);
            }
        }
        
        internal static string OdinObj_OutputFormat {
            get {
                return Keys.GetString(Keys.OdinObj_OutputFormat);
            }
        }
        
        internal static string OdinObj_OutputPath {
            get {
                return Keys.GetString(Keys.OdinObj_OutputPath);
            }
        }
        
        /// <summary>
        /// OdinObj_PrintOptions and OdinObj_PrintOptionsDesc both keep the capital O, while
        /// OdinObj_PrintStackSelect after them reads 'odinObj_PrintStackSelect'.
        /// </summary>
        internal static string OdinObj_PrintOptions {
            get {
                return Keys.GetString(Keys.OdinObj_PrintOptions);
            }
        }
        
        internal static string OdinObj_PrintOptionsDesc {
            get {
                return Keys.GetString(Keys.OdinObj_PrintOptionsDesc);
            }
        }
        
        internal static string OdinObj_PrintStackSelect {
            get {
                return Keys.GetString(Keys.OdinObj_PrintStackSelect);
            }
        }
        
        internal static string OdinObj_ProcessSelect {
            get {
                return Keys.GetString(Keys.OdinObj_ProcessSelect);
            }
        }
        
        internal static string OdinObj_ProfilePath {
            get {
                return Keys.GetString(Keys.OdinObj_ProfilePath);
            }
        }
        
        /// <summary>
        /// Another capital-O key, 'OdinObj_RenditionStackType', between the lower-case
        /// 'odinObj_ProfilePath' and 'odinObj_RetryPause'.
        /// </summary>
        internal static string OdinObj_RenditionStackType {
            get {
                return Keys.GetString(Keys.OdinObj_RenditionStackType);
            }
        }
        
        internal static string OdinObj_RetryPause {
            get {
                return Keys.GetString(Keys.OdinObj_RetryPause);
            }
        }
        
        internal static string OdinObj_StackSelect {
            get {
                return Keys.GetString(Keys.OdinObj_StackSelect);
            }
        }
        
        internal static string OdinObj_StackType {
            get {
                return Keys.GetString(Keys.OdinObj_StackType);
            }
        }
        
        /// <summary>
        /// The three Stream getters read 'odinObj_StreamNextStackType', 'odinObj_StreamOutputPath'
        /// and 'odinObj_StreamStackSelect', separate from their non-Stream counterparts above.
        /// </summary>
        internal static string OdinObj_StreamNextStackType {
            get {
                return Keys.GetString(Keys.OdinObj_StreamNextStackType);
            }
        }
        
        internal static string OdinObj_StreamOutputPath {
            get {
                return Keys.GetString(Keys.OdinObj_StreamOutputPath);
            }
        }
        
        internal static string OdinObj_StreamStackSelect {
            get {
                return Keys.GetString(Keys.OdinObj_StreamStackSelect);
            }
        }
        
        /// <summary>
        /// Reads 'odinObj_TraceFileName'. OdinObj_TraceFlags next reads 'OdinObj_TraceFlags' with a
        /// capital O, and TraceFileNameGUI further down reads its own key.
        /// </summary>
        internal static string OdinObj_TraceFileName {
            get {
                return Keys.GetString(Keys.OdinObj_TraceFileName);
            }
        }
        
        internal static string OdinObj_TraceFlags {
            get {
                return Keys.GetString(Keys.OdinObj_TraceFlags);
            }
        }
        
        /// <summary>
        /// OnConvert reads 'OnConvert'. OdinObj_OnConvertStart and OdinObj_OnConvertEnd are
        /// separate entries with their own keys.
        /// </summary>
        internal static string OnConvert {
            get {
                return Keys.GetString(Keys.OnConvert);
            }
        }
        
        internal static string OnEmail {
            get {
                return Keys.GetString(Keys.OnEmail);
            }
        }
        
        internal static string OnGetManVar {
            get {
                return Keys.GetString(Keys.OnGetManVar);
            }
        }
        
        internal static string OnInitializeDocumentCreationEvent {
            get {
                return Keys.GetString(Keys.OnInitializeDocumentCreationEvent);
            }
        }
        
        internal static string OnInitializePrintAndArchiveEvent {
            get {
                return Keys.GetString(Keys.OnInitializePrintAndArchiveEvent);
            }
        }
        
        /// <summary>
        /// An upper-case key like GROUPBY; the returned text is the resource content stored for
        /// 'ORDERBY'.
        /// </summary>
        internal static string ORDERBY {
            get {
                return Keys.GetString(Keys.ORDERBY);
            }
        }
        
        internal static string OrgMetadataCfg {
            get {
                return Keys.GetString(Keys.OrgMetadataCfg);
            }
        }
        
        internal static string OriginalId {
            get {
                return Keys.GetString(Keys.OriginalId);
            }
        }
        
        /// <summary>
        /// OutputFormat reads 'OutputFormat', while OdinObj_OutputFormat reads
        /// 'odinObj_OutputFormat', so the two texts come from different entries.
        /// </summary>
        internal static string OutputFormat {
            get {
                return Keys.GetString(Keys.OutputFormat);
            }
        }
        
        internal static string OverlayFilePath {
            get {
                return Keys.GetString(Keys.OverlayFilePath);
            }
        }
        
        internal static string OverlayMode {
            get {
                return Keys.GetString(Keys.OverlayMode);
            }
        }
        
        internal static string OWS_DbProvider {
            get {
                return Keys.GetString(Keys.OWS_DbProvider);
            }
        }
        
        internal static string OWS_OwsWsdl {
            get {
                return Keys.GetString(Keys.OWS_OwsWsdl);
            }
        }
        
        /// <summary>
        /// ParameterNotSet returns a fixed text. A parameter name does not go into it, since this
        /// getter takes no arguments.
        /// </summary>
        internal static string ParameterNotSet {
            get {
                return Keys.GetString(Keys.ParameterNotSet);
            }
        }
        
        internal static string ParameterTitle {
            get {
                return Keys.GetString(Keys.ParameterTitle);
            }
        }
        
        /// <summary>
        /// Returns the localized text stored under 'Password'. SmtpPassword and SmtpPasswordGUI
        /// read their own entries.
        /// </summary>
        internal static string Password {
            get {
                return Keys.GetString(Keys.Password);
            }
        }
        
        internal static string PhysicalInputBin {
            get {
                return Keys.GetString(Keys.PhysicalInputBin);
            }
        }
        
        internal static string PhysicalInputBinDesc {
            get {
                return Keys.GetString(Keys.PhysicalInputBinDesc);
            }
        }
        
        internal static string PhysicalName {
            get {
                return Keys.GetString(Keys.PhysicalName);
            }
        }
        
        internal static string PhysicalNameDesc {
            get {
                return Keys.GetString(Keys.PhysicalNameDesc);
            }
        }
        
        /// <summary>
        /// Reads 'position' in lower case. CurrentPositionDoesNotMatch reads a capitalised key of
        /// its own.
        /// </summary>
        internal static string Position {
            get {
                return Keys.GetString(Keys.Position);
            }
        }
        
        /// <summary>
        /// Reads 'presentation' in lower case, one of the single-word keys stored without a capital
        /// letter.
        /// </summary>
        internal static string Presentation {
            get {
                return Keys.GetString(Keys.Presentation);
            }
        }
        
        internal static string Print {
            get {
                return Keys.GetString(Keys.Print);
            }
        }
        
        internal static string PrintDefinition {
            get {
                return Keys.GetString(Keys.PrintDefinition);
            }
        }
        
        internal static string PrinterPriority {
            get {
                return Keys.GetString(Keys.PrinterPriority);
            }
        }
        
        internal static string PrinterPriorityDesc {
            get {
                return Keys.GetString(Keys.PrinterPriorityDesc);
            }
        }
        
        /// <summary>
        /// The GUI suffix is part of the key: PrinterPriority, PrinterPriorityDesc and
        /// PrinterPriorityGUI are three resource names. PrintErrorAction follows the same three-way
        /// pattern.
        /// </summary>
        internal static string PrinterPriorityGUI {
            get {
                return Keys.GetString(Keys.PrinterPriorityGUI);
            }
        }
        
        internal static string PrintErrorAction {
            get {
                return Keys.GetString(Keys.PrintErrorAction);
            }
        }
        
        internal static string PrintErrorActionDesc {
            get {
                return Keys.GetString(Keys.PrintErrorActionDesc);
            }
        }
        
        internal static string PrintErrorActionGUI {
            get {
                return Keys.GetString(Keys.PrintErrorActionGUI);
            }
        }
        
        internal static string Priority {
            get {
                return Keys.GetString(Keys.Priority);
            }
        }
        
        internal static string ProfilePathGUI {
            get {
                return Keys.GetString(Keys.ProfilePathGUI);
            }
        }
        
        internal static string Prompt {
            get {
                return Keys.GetString(Keys.Prompt);
            }
        }
        
        internal static string PropertyNameNotAvailable {
            get {
                return Keys.GetString(Keys.PropertyNameNotAvailable);
            }
        }
        
        internal static string Query {
            get {
                return Keys.GetString(Keys.Query);
            }
        }
        
        /// <summary>
        /// ReferenceChangeTypeNoneNotAllowed and RepositoryReferenceTypeNoneNotAllowed are fixed
        /// texts with different keys, and neither is formatted.
        /// </summary>
        internal static string ReferenceChangeTypeNoneNotAllowed {
            get {
                return Keys.GetString(Keys.ReferenceChangeTypeNoneNotAllowed);
            }
        }
        
        internal static string RepositoryItemNotAvailable {
            get {
                return Keys.GetString(Keys.RepositoryItemNotAvailable);
            }
        }
        
        internal static string RepositoryReferenceTypeNoneNotAllowed {
            get {
                return Keys.GetString(Keys.RepositoryReferenceTypeNoneNotAllowed);
            }
        }
        
        internal static string RequestDir {
            get {
                return Keys.GetString(Keys.RequestDir);
            }
        }
        
        internal static string RolePriorityDesc {
            get {
                return Keys.GetString(Keys.RolePriorityDesc);
            }
        }
        
        internal static string RowsPerPage {
            get {
                return Keys.GetString(Keys.RowsPerPage);
            }
        }
        
        internal static string RowsPerPageDesc {
            get {
                return Keys.GetString(Keys.RowsPerPageDesc);
            }
        }
        
        internal static string RuntimeDbAlias {
            get {
                return Keys.GetString(Keys.RuntimeDbAlias);
            }
        }
        
        /// <summary>
        /// Script and ScriptCode read 'Script' and 'ScriptCode', while Descrscript reads
        /// 'descrscript'.
        /// </summary>
        internal static string Script {
            get {
                return Keys.GetString(Keys.Script);
            }
        }
        
        internal static string ScriptCode {
            get {
                return Keys.GetString(Keys.ScriptCode);
            }
        }
        
        /// <summary>
        /// Selection, SelectionInterface and SelectionInterfaceXsd read three entries.
        /// LastUsedSelection and Descr_SelectionReference are separate too.
        /// </summary>
        internal static string Selection {
            get {
                return Keys.GetString(Keys.Selection);
            }
        }
        
        internal static string SelectionInterface {
            get {
                return Keys.GetString(Keys.SelectionInterface);
            }
        }
        
        internal static string SelectionInterfaceXsd {
            get {
                return Keys.GetString(Keys.SelectionInterfaceXsd);
            }
        }
        
        /// <summary>
        /// Reads 'settings' in lower case, while SMTPSettings and ConvertSettings keep their
        /// capitals.
        /// </summary>
        internal static string Settings {
            get {
                return Keys.GetString(Keys.Settings);
            }
        }
        
        /// <summary>
        /// Each Smtp getter from here has a GUI twin that reads the same name plus 'GUI'. The two
        /// are independent entries and may hold different texts.
        /// </summary>
        internal static string SmtpDeliveryMethod {
            get {
                return Keys.GetString(Keys.SmtpDeliveryMethod);
            }
        }
        
        internal static string SmtpDeliveryMethodGUI {
            get {
                return Keys.GetString(Keys.SmtpDeliveryMethodGUI);
            }
        }
        
        internal static string SmtpDomain {
            get {
                return Keys.GetString(Keys.SmtpDomain);
            }
        }
        
        internal static string SmtpDomainGUI {
            get {
                return Keys.GetString(Keys.SmtpDomainGUI);
            }
        }
        
        internal static string SmtpHost {
            get {
                return Keys.GetString(Keys.SmtpHost);
            }
        }
        
        internal static string SmtpHostGUI {
            get {
                return Keys.GetString(Keys.SmtpHostGUI);
            }
        }
        
        internal static string SmtpPassword {
            get {
                return Keys.GetString(Keys.SmtpPassword);
            }
        }
        
        internal static string SmtpPasswordGUI {
            get {
                return Keys.GetString(Keys.SmtpPasswordGUI);
            }
        }
        
        internal static string SmtpPickupDirectory {
            get {
                return Keys.GetString(Keys.SmtpPickupDirectory);
            }
        }
        
        internal static string SmtpPickupDirectoryGUI {
            get {
                return Keys.GetString(Keys.SmtpPickupDirectoryGUI);
            }
        }
        
        internal static string SmtpPort {
            get {
                return Keys.GetString(Keys.SmtpPort);
            }
        }
        
        internal static string SmtpPortGUI {
            get {
                return Keys.GetString(Keys.SmtpPortGUI);
            }
        }
        
        /// <summary>
        /// Reads 'SMTPSettings' with SMTP in capitals, unlike the 'Smtp' prefix of the keys around
        /// it. Both spellings must match the resources exactly.
        /// </summary>
        internal static string SMTPSettings {
            get {
                return Keys.GetString(Keys.SMTPSettings);
            }
        }
        
        internal static string SmtpUserName {
            get {
                return Keys.GetString(Keys.SmtpUserName);
            }
        }
        
        internal static string SmtpUserNameGUI {
            get {
                return Keys.GetString(Keys.SmtpUserNameGUI);
            }
        }
        
        /// <summary>
        /// SqlConditionPrompt, SqlFieldTemplate and SqlTemplate return their texts unformatted. Any
        /// placeholders in those templates are left for the caller to fill.
        /// </summary>
        internal static string SqlConditionPrompt {
            get {
                return Keys.GetString(Keys.SqlConditionPrompt);
            }
        }
        
        internal static string SqlFieldTemplate {
            get {
                return Keys.GetString(Keys.SqlFieldTemplate);
            }
        }
        
        internal static string SqlTemplate {
            get {
                return Keys.GetString(Keys.SqlTemplate);
            }
        }
        
        internal static string Subject {
            get {
                return Keys.GetString(Keys.Subject);
            }
        }
        
        internal static string Tables {
            get {
                return Keys.GetString(Keys.Tables);
            }
        }
        
        internal static string TablesDesc {
            get {
                return Keys.GetString(Keys.TablesDesc);
            }
        }
        
        internal static string TextBlockProtection {
            get {
                return Keys.GetString(Keys.TextBlockProtection);
            }
        }
        
        internal static string TextInsertionRule {
            get {
                return Keys.GetString(Keys.TextInsertionRule);
            }
        }
        
        /// <summary>
        /// A fixed text under 'ThisShouldNotHappen'. Like every getter, it returns null when the
        /// entry is missing.
        /// </summary>
        internal static string ThisShouldNotHappen {
            get {
                return Keys.GetString(Keys.ThisShouldNotHappen);
            }
        }
        
        /// <summary>
        /// Reads 'timer' in lower case, while the UniT_ getters below use capitalised keys.
        /// </summary>
        internal static string Timer {
            get {
                return Keys.GetString(Keys.Timer);
            }
        }
        
        internal static string Title {
            get {
                return Keys.GetString(Keys.Title);
            }
        }
        
        internal static string TraceFileNameGUI {
            get {
                return Keys.GetString(Keys.TraceFileNameGUI);
            }
        }
        
        internal static string TrayAnnex {
            get {
                return Keys.GetString(Keys.TrayAnnex);
            }
        }
        
        internal static string TypeName {
            get {
                return Keys.GetString(Keys.TypeName);
            }
        }
        
        /// <summary>
        /// The UniT_ getters read keys identical to their names, for example 'UniT_DayInterval'.
        /// The underscore and capital T are part of each name.
        /// </summary>
        internal static string UniT_DayInterval {
            get {
                return Keys.GetString(Keys.UniT_DayInterval);
            }
        }
        
        internal static string UniT_DurationDays {
            get {
                return Keys.GetString(Keys.UniT_DurationDays);
            }
        }
        
        internal static string UniT_DurationHours {
            get {
                return Keys.GetString(Keys.UniT_DurationHours);
            }
        }
        
        internal static string UniT_DurationMinutes {
            get {
                return Keys.GetString(Keys.UniT_DurationMinutes);
            }
        }
        
        internal static string UniT_MillisecondsInterval {
            get {
                return Keys.GetString(Keys.UniT_MillisecondsInterval);
            }
        }
        
        internal static string UniT_MonthActivityPattern {
            get {
                return Keys.GetString(Keys.UniT_MonthActivityPattern);
            }
        }
        
        internal static string UniT_MonthDetails {
            get {
                return Keys.GetString(Keys.UniT_MonthDetails);
            }
        }
        
        internal static string UniT_MonthInterval {
            get {
                return Keys.GetString(Keys.UniT_MonthInterval);
            }
        }
        
        internal static string UniT_Operation {
            get {
                return Keys.GetString(Keys.UniT_Operation);
            }
        }
        
        internal static string UniT_StartDate {
            get {
                return Keys.GetString(Keys.UniT_StartDate);
            }
        }
        
        internal static string UniT_StartTime {
            get {
                return Keys.GetString(Keys.UniT_StartTime);
            }
        }
        
        internal static string UniT_WeekActivityPattern {
            get {
                return Keys.GetString(Keys.UniT_WeekActivityPattern);
            }
        }
        
        internal static string UniT_WeekDetails {
            get {
                return Keys.GetString(Keys.UniT_WeekDetails);
            }
        }
        
        internal static string UniT_WeekInterval {
            get {
                return Keys.GetString(Keys.UniT_WeekInterval);
            }
        }
        
        internal static string UniT_YearActivityPattern {
            get {
                return Keys.GetString(Keys.UniT_YearActivityPattern);
            }
        }
        
        /// <summary>
        /// The UniTimer message getters return fixed texts. A count or month value does not go into
        /// them here, since they take no arguments.
        /// </summary>
        internal static string UniTimerIncorrectMonthValue {
            get {
                return Keys.GetString(Keys.UniTimerIncorrectMonthValue);
            }
        }
        
        internal static string UniTimerIncorrectValueCount {
            get {
                return Keys.GetString(Keys.UniTimerIncorrectValueCount);
            }
        }
        
        internal static string UniTimerNoDateFound {
            get {
                return Keys.GetString(Keys.UniTimerNoDateFound);
            }
        }
        
        internal static string UniTimerUselessPattern {
            get {
                return Keys.GetString(Keys.UniTimerUselessPattern);
            }
        }
        
        /// <summary>
        /// UseDefaultCredentials and UseDefaultCredentialsGUI are two entries, the same GUI pairing
        /// as the Smtp getters.
        /// </summary>
        internal static string UseDefaultCredentials {
            get {
                return Keys.GetString(Keys.UseDefaultCredentials);
            }
        }
        
        internal static string UseDefaultCredentialsGUI {
            get {
                return Keys.GetString(Keys.UseDefaultCredentialsGUI);
            }
        }
        
        internal static string UseSsl {
            get {
                return Keys.GetString(Keys.UseSsl);
            }
        }
        
        /// <summary>
        /// Value, ValueHelp and ValueHelpType read three separate keys. DescriptionValueReference
        /// is another, unrelated entry.
        /// </summary>
        internal static string Value {
            get {
                return Keys.GetString(Keys.Value);
            }
        }
        
        internal static string ValueHelp {
            get {
                return Keys.GetString(Keys.ValueHelp);
            }
        }
        
        internal static string ValueHelpType {
            get {
                return Keys.GetString(Keys.ValueHelpType);
            }
        }
        
        /// <summary>
        /// VariableObject and VariableType read keys identical to their names, while DescrVarObj
        /// reads 'DescrVarObj'.
        /// </summary>
        internal static string VariableObject {
            get {
                return Keys.GetString(Keys.VariableObject);
            }
        }
        
        internal static string VariableType {
            get {
                return Keys.GetString(Keys.VariableType);
            }
        }
        
        internal static string VersionLabel {
            get {
                return Keys.GetString(Keys.VersionLabel);
            }
        }
        
        internal static string VersionNumber {
            get {
                return Keys.GetString(Keys.VersionNumber);
            }
        }
        
        /// <summary>
        /// The VOD_ getters read prefixed keys such as 'VOD_AttributeName'. These are distinct from
        /// the unprefixed AttributeName, DataLink, DataSource, LookupKey, LookupSource and
        /// XPathExpression entries.
        /// </summary>
        internal static string VOD_AttributeName {
            get {
                return Keys.GetString(Keys.VOD_AttributeName);
            }
        }
        
        internal static string VOD_DataLink {
            get {
                return Keys.GetString(Keys.VOD_DataLink);
            }
        }
        
        internal static string VOD_DataSource {
            get {
                return Keys.GetString(Keys.VOD_DataSource);
            }
        }
        
        internal static string VOD_LookupKey {
            get {
                return Keys.GetString(Keys.VOD_LookupKey);
            }
        }
        
        internal static string VOD_LookupSource {
            get {
                return Keys.GetString(Keys.VOD_LookupSource);
            }
        }
        
        internal static string VOD_XPathExpression {
            get {
                return Keys.GetString(Keys.VOD_XPathExpression);
            }
        }
        
        internal static string Weight {
            get {
                return Keys.GetString(Keys.Weight);
            }
        }
        
        /// <summary>
        /// An upper-case key like GROUPBY and ORDERBY; the result is returned unformatted.
        /// </summary>
        internal static string WHERE {
            get {
                return Keys.GetString(Keys.WHERE);
            }
        }
        
        /// <summary>
        /// The XDataDOVar_ getters read keys identical to their names. XDataDOVar_DataLink and
        /// XDataObj_DataLink are separate entries.
        /// </summary>
        internal static string XDataDOVar_DataLink {
            get {
                return Keys.GetString(Keys.XDataDOVar_DataLink);
            }
        }
        
        internal static string XDataDOVar_FieldLength {
            get {
                return Keys.GetString(Keys.XDataDOVar_FieldLength);
            }
        }
        
        internal static string XDataDOVar_IsContainerColumn {
            get {
                return Keys.GetString(Keys.XDataDOVar_IsContainerColumn);
            }
        }
        
        /// <summary>
        /// The XDataObj_ getters read keys identical to their names. They parallel the DO getters
        /// near the top, whose keys lack the prefix.
        /// </summary>
        internal static string XDataObj_ActiveScript {
            get {
                return Keys.GetString(Keys.XDataObj_ActiveScript);
            }
        }
        
        internal static string XDataObj_DataLink {
            get {
                return Keys.GetString(Keys.XDataObj_DataLink);
            }
        }
        
        internal static string XDataObj_DriverAlias {
            get {
                return Keys.GetString(Keys.XDataObj_DriverAlias);
            }
        }
        
        internal static string XDataObj_DriverType {
            get {
                return Keys.GetString(Keys.XDataObj_DriverType);
            }
        }
        
        internal static string XDataObj_FieldRange {
            get {
                return Keys.GetString(Keys.XDataObj_FieldRange);
            }
        }
        
        internal static string XDataObj_IsActive {
            get {
                return Keys.GetString(Keys.XDataObj_IsActive);
            }
        }
        
        internal static string XDataObj_Key {
            get {
                return Keys.GetString(Keys.XDataObj_Key);
            }
        }
        
        internal static string XDataObj_MasterKey {
            get {
                return Keys.GetString(Keys.XDataObj_MasterKey);
            }
        }
        
        internal static string XDataObj_RelationType {
            get {
                return Keys.GetString(Keys.XDataObj_RelationType);
            }
        }
        
        /// <summary>
        /// XDataSel_SelInterface and XsdSel_SelInterface read two different keys despite sharing
        /// the SelInterface suffix.
        /// </summary>
        internal static string XDataSel_SelInterface {
            get {
                return Keys.GetString(Keys.XDataSel_SelInterface);
            }
        }
        
        /// <summary>
        /// Reads 'Xml'. The XSD and XPath getters after it read their own keys.
        /// </summary>
        internal static string Xml {
            get {
                return Keys.GetString(Keys.Xml);
            }
        }
        
        internal static string XPathExpression {
            get {
                return Keys.GetString(Keys.XPathExpression);
            }
        }
        
        internal static string XSDFileName {
            get {
                return Keys.GetString(Keys.XSDFileName);
            }
        }
        
        internal static string XsdSel_SelInterface {
            get {
                return Keys.GetString(Keys.XsdSel_SelInterface);
            }
        }
        
        /// <summary>
        /// Reads 'XsdSel_SetXMLData', the last of the parameterless getters. Descr_XsdSelSetXMLData
        /// reads a separate, differently shaped key.
        /// </summary>
        internal static string XsdSel_SetXMLData {
            get {
                return Keys.GetString(Keys.XsdSel_SetXMLData);
            }
        }
        
        /// <summary>
        /// First of the formatting methods. The resource text under 'ArgumentInvalidValue' is used
        /// as a composite format string, and value fills {0}. Example: if that text were 'Invalid:
        /// {0}', calling with "7" returns 'Invalid: 7'. A null value renders as empty text. A
        /// missing entry makes String.Format throw ArgumentNullException.
        /// </summary>
        internal static string ArgumentInvalidValue(string value) {
            return Keys.GetString(Keys.ArgumentInvalidValue, new object[] {
                        value});
        }
        
        /// <summary>
        /// Formats the 'AttributeNotFoundParam' entry with alias as {0}. AttributeNotFound near the
        /// top reads its own key and inserts nothing. A resource text that refers to {1} would
        /// throw FormatException, since the array holds one element.
        /// </summary>
        internal static string AttributeNotFoundParam(string alias) {
            return Keys.GetString(Keys.AttributeNotFoundParam, new object[] {
                        alias});
        }
        
        /// <summary>
        /// Places mapperTypeName at {0} of the 'ComponentMapperNotRegistered' text.
        /// MapperNotRegistered further down formats a different entry with the same kind of
        /// argument.
        /// </summary>
        internal static string ComponentMapperNotRegistered(string mapperTypeName) {
            return Keys.GetString(Keys.ComponentMapperNotRegistered, new object[] {
                        mapperTypeName});
        }
        
        /// <summary>
        /// Array order fixes the placeholders: propertyName is {0} and componentTypeName is {1}. If
        /// the text were '{1}.{0}', the call ("Name", "Grid") would return 'Grid.Name'. Swapping
        /// the arguments at a call site silently swaps the names in the message.
        /// </summary>
        internal static string ComponentPropertyNotFound(string propertyName, string componentTypeName) {
            return Keys.GetString(Keys.ComponentPropertyNotFound, new object[] {
                        propertyName,
                        componentTypeName});
        }
        
        /// <summary>
        /// DescAlias fills {0} of the 'DescAlreadyExists' text. The parameter's capitalised name
        /// has no effect on the lookup.
        /// </summary>
        internal static string DescAlreadyExists(string DescAlias) {
            return Keys.GetString(Keys.DescAlreadyExists, new object[] {
                        DescAlias});
        }
        
        /// <summary>
        /// index arrives as a string, so the caller decides how the number is written. The method
        /// inserts it at {0} of 'IndexNegativ' without checking its sign.
        /// </summary>
        internal static string IndexNegativ(string index) {
            return Keys.GetString(Keys.IndexNegativ, new object[] {
                        index});
        }
        
        /// <summary>
        /// objectTypeName fills {0} and refTypeName fills {1} of the 'InvalidReferenceType' text.
        /// Both are plain strings, so a null type name shows as empty text rather than throwing.
        /// </summary>
        internal static string InvalidReferenceType(string objectTypeName, string refTypeName) {
            return Keys.GetString(Keys.InvalidReferenceType, new object[] {
                        objectTypeName,
                        refTypeName});
        }
        
        /// <summary>
        /// name is {0} and alias is {1} of the 'MapperHasNoAttribute' text. A text that uses only
        /// {0} still formats without error; the alias is simply left out.
        /// </summary>
        internal static string MapperHasNoAttribute(string name, string alias) {
            return Keys.GetString(Keys.MapperHasNoAttribute, new object[] {
                        name,
                        alias});
        }
        
        /// <summary>
        /// mapperName fills {0} of 'MapperNotFound'. The parameterless MapperNotAvailable and
        /// InvalidMapper read other keys.
        /// </summary>
        internal static string MapperNotFound(string mapperName) {
            return Keys.GetString(Keys.MapperNotFound, new object[] {
                        mapperName});
        }
        
        /// <summary>
        /// Formats 'MapperNotRegistered' with mapperTypeName at {0}. Called on a thread with a
        /// different UI culture while Culture is null, it uses that culture's format text.
        /// </summary>
        internal static string MapperNotRegistered(string mapperTypeName) {
            return Keys.GetString(Keys.MapperNotRegistered, new object[] {
                        mapperTypeName});
        }
        
        /// <summary>
        /// length is {0} and type is {1}. Both are strings, so a count such as 3 must already be
        /// text when passed, and it prints as given, '3'.
        /// </summary>
        internal static string ReferencesAlreadyExist(string length, string type) {
            return Keys.GetString(Keys.ReferencesAlreadyExist, new object[] {
                        length,
                        type});
        }
        
        /// <summary>
        /// type fills {0} of 'ReferenceSameType'. Braces in the stored text that are not
        /// placeholders must be doubled, '{{' and '}}', or String.Format throws FormatException.
        /// </summary>
        internal static string ReferenceSameType(string type) {
            return Keys.GetString(Keys.ReferenceSameType, new object[] {
                        type});
        }
        
        /// <summary>
        /// details fills {0} of 'RepCreateItemFailed'. The string is inserted whole, so a
        /// multi-line details value keeps its line breaks in the message.
        /// </summary>
        internal static string RepCreateItemFailed(string details) {
            return Keys.GetString(Keys.RepCreateItemFailed, new object[] {
                        details});
        }
        
        /// <summary>
        /// attribut fills {0} of 'SameRepositoryReference'. The key and the method name match here,
        /// as they do for every formatting method in SR.
        /// </summary>
        internal static string SameRepositoryReference(string attribut) {
            return Keys.GetString(Keys.SameRepositoryReference, new object[] {
                        attribut});
        }
        
        /// <summary>
        /// size is the one argument among these methods that is not a string. It is boxed into the
        /// object array and rendered by String.Format with the thread's CurrentCulture. A plain {1}
        /// turns 1500 into '1500' in any culture; only a format item such as {1:N0} in the resource
        /// text would bring in culture-specific grouping.
        /// </summary>
        internal static string StringIsLongerThanConfiguredSize(string parameterName, int size) {
            return Keys.GetString(Keys.StringIsLongerThanConfiguredSize, new object[] {
                        parameterName,
                        size});
        }
        
        /// <summary>
        /// objectTypeName is {0} and expectedTypeName is {1} of the 'TypeMismatch' text. Both reach
        /// String.Format unchanged.
        /// </summary>
        internal static string TypeMismatch(string objectTypeName, string expectedTypeName) {
            return Keys.GetString(Keys.TypeMismatch, new object[] {
                        objectTypeName,
                        expectedTypeName});
        }
        
        /// <summary>
        /// alias fills {0} of 'UnknownAlias', the last formatting method. Like the rest, it looks
        /// the text up with Keys.Culture and formats it with the thread's CurrentCulture.
        /// </summary>
        internal static string UnknownAlias(string alias) {
            return Keys.GetString(Keys.UnknownAlias, new object[] {
                        alias});
        }
        
        /// <summary>
        /// Holds the resource names as constants, together with the ResourceManager and the culture
        /// setting that SR depends on. Because each key is const, the compiler replaces it with its
        /// literal wherever it is used. Editing a value therefore changes lookups only in code
        /// compiled after the edit.
        /// </summary>
        internal class Keys {
            
            /// <summary>
            /// Lower-case 'action' is the resource name SR.Action asks for. The constant's name and
            /// its value are independent, and only the value has to match the resources.
            /// </summary>
            internal const string Action = "action";
            internal const string AfterCreateDocumentsEvent = "AfterCreateDocumentsEvent";
            internal const string AfterDataSelectionEvent = "AfterDataSelectionEvent";
            internal const string AfterInsert = "AfterInsert";
            internal const string AfterPrint = "AfterPrint";
            internal const string AppStepCfg = "AppStepCfg";
            /// <summary>
            /// Read by SR.ArgumentInvalidValue through the formatting overload, so the entry behind
            /// it is treated as a composite format string with placeholders.
            /// </summary>
            internal const string ArgumentInvalidValue = "ArgumentInvalidValue";
            internal const string ArgumentRefItemOIdNotSet = "ArgumentRefItemOIdNotSet";
            internal const string ArgumentSystemOIdOfReferencedItemNotSet = "ArgumentSystemOIdOfReferencedItemNotSet";
            internal const string Arrangement = "Arrangement";
            internal const string AttributeName = "AttributeName";
            internal const string AttributeNotFound = "AttributeNotFound";
            /// <summary>
            /// Sits next to AttributeNotFound in name but is a separate entry, read by the
            /// formatting method SR.AttributeNotFoundParam.
            /// </summary>
            internal const string AttributeNotFoundParam = "AttributeNotFoundParam";
            internal const string BeforeCreateDocumentsEvent = "BeforeCreateDocumentsEvent";
            internal const string BeforeInsert = "BeforeInsert";
            internal const string BeforePrint = "BeforePrint";
            internal const string BeforePrintAndArchiveEvent = "BeforePrintAndArchiveEvent";
            internal const string BeforePrintDocumentEvent = "BeforePrintDocumentEvent";
            internal const string Beilagen = "Beilagen";
            internal const string BinFilename = "BinFilename";
            internal const string BinId = "BinId";
            internal const string BinType = "BinType";
            internal const string BodyHtml = "BodyHtml";
            internal const string BodyHtmlImages = "BodyHtmlImages";
            internal const string BodyText = "BodyText";
            internal const string BomConfig = "BomConfig";
            internal const string BomConfigurationType = "BomConfigurationType";
            internal const string BomOutputType = "BomOutputType";
            internal const string CannotGoBeyondBoundaries = "CannotGoBeyondBoundaries";
            internal const string Category = "Category";
            internal const string Category_Database = "Category_Database";
            internal const string CategoryDesc = "CategoryDesc";
            internal const string CCMCore = "CCMCore";
            internal const string CCMCoreHostValidationError = "CCMCoreHostValidationError";
            internal const string CCMCorePortValidationError = "CCMCorePortValidationError";
            internal const string CCMRepository = "CCMRepository";
            internal const string CCMRepositoryHostValidationError = "CCMRepositoryHostValidationError";
            internal const string CCMRepositoryPortValidationError = "CCMRepositoryPortValidationError";
            internal const string ChartDef = "ChartDef";
            internal const string ColumnSize = "ColumnSize";
            internal const string ColumnSizeDesc = "ColumnSizeDesc";
            internal const string ColumnTitle = "ColumnTitle";
            /// <summary>
            /// Lower-case 'comment'. Descrcomment and Insertcommenthere have their own keys.
            /// </summary>
            internal const string Comment = "comment";
            internal const string Common = "common";
            internal const string CommStepCfg = "CommStepCfg";
            internal const string ComplexAttributesNotSupported = "ComplexAttributesNotSupported";
            /// <summary>
            /// ComponentMapperNotRegistered and ComponentPropertyNotFound name format entries, read
            /// by the SR methods of the same names rather than by properties.
            /// </summary>
            internal const string ComponentMapperNotRegistered = "ComponentMapperNotRegistered";
            internal const string ComponentNotAIxleRenComponent = "ComponentNotAIxleRenComponent";
            internal const string ComponentPropertyNotFound = "ComponentPropertyNotFound";
            internal const string Condition = "Condition";
            internal const string Conditions = "Conditions";
            internal const string Connection = "connection";
            internal const string ConnectionString = "ConnectionString";
            internal const string ContactCfg = "ContactCfg";
            internal const string Content = "Content";
            internal const string ContentType = "ContentType";
            internal const string ContextDesc = "ContextDesc";
            internal const string ConvertSettings = "ConvertSettings";
            internal const string CopyLabel = "CopyLabel";
            internal const string CorrespondenceRuleCfg = "CorrespondenceRuleCfg";
            internal const string CouldNotGetReference = "CouldNotGetReference";
            internal const string CoverletterCreation = "CoverletterCreation";
            internal const string CurrentPositionDoesNotMatch = "CurrentPositionDoesNotMatch";
            internal const string CustomIndex = "CustomIndex";
            internal const string CustomUIReference = "CustomUIReference";
            internal const string Database = "database";
            internal const string DatabaseType = "DatabaseType";
            internal const string DataId = "DataId";
            internal const string DataIdDoc = "DataIdDoc";
            internal const string DataLink = "DataLink";
            internal const string Datamodel = "Datamodel";
            internal const string DataSource = "DataSource";
            internal const string DataTableCouldNotBeDetected = "DataTableCouldNotBeDetected";
            internal const string DbAlias = "DbAlias";
            internal const string DBColumnName = "DBColumnName";
            internal const string DBColumnNameDesc = "DBColumnNameDesc";
            internal const string DefaultAlias = "DefaultAlias";
            internal const string DefaultChannel = "DefaultChannel";
            internal const string DefaultInheritance = "DefaultInheritance";
            internal const string DefaultLookup = "DefaultLookup";
            internal const string DefaultValue = "DefaultValue";
            internal const string DefineArchiveEvent = "DefineArchiveEvent";
            internal const string DefineGroupEvent = "DefineGroupEvent";
            internal const string DefineSortEvent = "DefineSortEvent";
            internal const string Definition = "Definition";
            internal const string DefLookup = "DefLookup";
            internal const string DeliveryInterval = "DeliveryInterval";
            internal const string DeliveryNotificationOptions = "DeliveryNotificationOptions";
            internal const string Desc_BeforeSaveXmlScript = "Desc_BeforeSaveXmlScript";
            internal const string Desc_CCMCoreHost = "Desc_CCMCoreHost";
            internal const string Desc_CCMCorePort = "Desc_CCMCorePort";
            internal const string Desc_CCMRepositoryHost = "Desc_CCMRepositoryHost";
            internal const string Desc_CCMRepositoryObjectStatus = "Desc_CCMRepositoryObjectStatus";
            internal const string Desc_CCMRepositoryPort = "Desc_CCMRepositoryPort";
            internal const string Desc_CCMWorkDirectory = "Desc_CCMWorkDirectory";
            internal const string Desc_Configuration = "Desc_Configuration";
            internal const string Desc_ConfigurationName = "Desc_ConfigurationName";
            internal const string Desc_ConversionOutputPath = "Desc_ConversionOutputPath";
            internal const string Desc_DbAlias = "Desc_DbAlias";
            internal const string Desc_ErrorDir = "Desc_ErrorDir";
            internal const string Desc_InputFile = "Desc_InputFile";
            internal const string Desc_MaxWeight = "Desc_MaxWeight";
            internal const string Desc_OutputDirectory = "Desc_OutputDirectory";
            internal const string Desc_RequestDir = "Desc_RequestDir";
            internal const string Desc_RuntimeDbAlias = "Desc_RuntimeDbAlias";
            internal const string Desc_Weight = "Desc_Weight";
            /// <summary>
            /// Key for the formatting method SR.DescAlreadyExists, not for a property.
            /// </summary>
            internal const string DescAlreadyExists = "DescAlreadyExists";
            internal const string DescDefaultWordTemplate = "DescDefaultWordTemplate";
            /// <summary>
            /// The value starts with lower-case 'descr_', while the constant's name starts with
            /// 'Descr_'. Resource names are matched against the value.
            /// </summary>
            internal const string Descr_BeginJobScript = "descr_BeginJobScript";
            internal const string Descr_CustomUI = "descr_CustomUI";
            internal const string Descr_CustomUIReference = "Descr_CustomUIReference";
            internal const string Descr_DbAlias = "descr_DbAlias";
            internal const string Descr_DocumentCollection = "descr_DocumentCollection";
            internal const string Descr_EndJobScript = "descr_EndJobScript";
            internal const string Descr_Indicators = "descr_Indicators";
            internal const string Descr_JobElementPath = "descr_JobElementPath";
            internal const string Descr_MWS_ProcessRootDirectory = "descr_MWS_ProcessRootDirectory";
            internal const string Descr_OdinImport_BaseDir = "Descr_OdinImport_BaseDir";
            internal const string Descr_OdinImport_DbAlias = "Descr_OdinImport_DbAlias";
            internal const string Descr_OdinImport_OdinSystemOID = "Descr_OdinImport_OdinSystemOID";
            internal const string Descr_OdinImport_Synchronize = "Descr_OdinImport_Synchronize";
            internal const string Descr_OnGetInfo = "descr_OnGetInfo";
            internal const string Descr_OnNewProcess = "descr_OnNewProcess";
            internal const string Descr_OnProcessEnd = "descr_OnProcessEnd";
            internal const string Descr_OnSetOptions = "descr_OnSetOptions";
            internal const string Descr_OnStatusChange = "descr_OnStatusChange";
            internal const string Descr_ProcessRootDirectory = "descr_ProcessRootDirectory";
            internal const string Descr_SearchDirectory = "descr_SearchDirectory";
            internal const string Descr_SelectionReference = "descr_SelectionReference";
            internal const string Descr_WebserviceUrl = "descr_WebserviceUrl";
            internal const string Descr_XsdSelSetXMLData = "Descr_XsdSelSetXMLData";
            internal const string Descrbgcolor = "descrbgcolor";
            internal const string Descrbordercolor = "descrbordercolor";
            internal const string Descrchecktype = "descrchecktype";
            internal const string Descrcomment = "descrcomment";
            internal const string Descrcondid = "descrcondid";
            internal const string Descrcondtype = "descrcondtype";
            internal const string Descrdbalias = "descrdbalias";
            internal const string Descrenabled = "descrenabled";
            internal const string Descrheight = "descrheight";
            internal const string Descrhint = "descrhint";
            internal const string Descrid = "descrid";
            internal const string Descrimage = "descrimage";
            internal const string Descrimportworkversions = "Descrimportworkversions";
            internal const string Descrinterval = "descrinterval";
            internal const string Description = "Description";
            internal const string DescriptionChildId = "DescriptionChildId";
            internal const string DescriptionValueReference = "DescriptionValueReference";
            internal const string Descrlastmodified = "descrlastmodified";
            internal const string Descrminimized = "descrminimized";
            internal const string Descrobjname = "descrobjname";
            internal const string DescRollbackOnFailure = "DescRollbackOnFailure";
            internal const string Descronerror = "descronerror";
            internal const string Descropacity = "descropacity";
            internal const string Descrreadonlytransfer = "descrreadonlytransfer";
            internal const string Descrscript = "descrscript";
            internal const string Descrshadow = "descrshadow";
            internal const string Descrsynchronous = "descrsynchronous";
            internal const string Descrsysobjid = "descrsysobjid";
            internal const string Descrtimer = "descrtimer";
            internal const string DescrTrayAnnex = "DescrTrayAnnex";
            internal const string DescrVarObj = "DescrVarObj";
            internal const string DescrWeight = "DescrWeight";
            internal const string Descrwidth = "descrwidth";
            internal const string Descrx = "descrx";
            internal const string Descry = "descry";
            internal const string DescSystemTag = "DescSystemTag";
            internal const string DetailDataProviderDefinition = "DetailDataProviderDefinition";
            internal const string DetailDataProviderDefinitionDesc = "DetailDataProviderDefinitionDesc";
            internal const string DOActiveScript = "DOActiveScript";
            internal const string DoArchive = "DoArchive";
            internal const string DocumentReference = "DocumentReference";
            internal const string DocumentType = "DocumentType";
            internal const string DODriverAlias = "DODriverAlias";
            internal const string DODriverType = "DODriverType";
            internal const string DOKey = "DOKey";
            internal const string DOMasterKey = "DOMasterKey";
            internal const string DpName = "DpName";
            internal const string DpProject = "DpProject";
            internal const string Duplex = "Duplex";
            internal const string DuplexDesc = "DuplexDesc";
            internal const string EMailPrinterUseSslPropertyName = "EMailPrinterUseSslPropertyName";
            internal const string Encoding = "Encoding";
            internal const string EncryptedPassword = "EncryptedPassword";
            internal const string Envelope = "Envelope";
            internal const string EnvelopeDesc = "EnvelopeDesc";
            internal const string Error = "error";
            internal const string ErrorDir = "ErrorDir";
            internal const string Errorhandling = "errorhandling";
            internal const string Events = "Events";
            internal const string Extension = "extension";
            internal const string FileName = "FileName";
            internal const string FirstMediaDuplex = "FirstMediaDuplex";
            internal const string FirstMediaType = "FirstMediaType";
            internal const string FixedAnnex = "FixedAnnex";
            internal const string FixedAnnexDesc = "FixedAnnexDesc";
            internal const string Forms = "Forms";
            internal const string FormsDesc = "FormsDesc";
            internal const string GenericValidationError = "GenericValidationError";
            internal const string GROUPBY = "GROUPBY";
            internal const string Identification = "identification";
            /// <summary>
            /// Key for SR.IndexNegativ, which formats it with one argument.
            /// </summary>
            internal const string IndexNegativ = "IndexNegativ";
            internal const string InheritAttributes = "InheritAttributes";
            internal const string InputKind = "InputKind";
            internal const string InputMask = "InputMask";
            internal const string Insertcommenthere = "insertcommenthere";
            internal const string InvalidMapper = "InvalidMapper";
            /// <summary>
            /// Key for SR.InvalidReferenceType, which formats it with two arguments.
            /// </summary>
            internal const string InvalidReferenceType = "InvalidReferenceType";
            internal const string InvalidTray = "InvalidTray";
            internal const string InvalidWeight = "InvalidWeight";
            internal const string IsBodyHtml = "IsBodyHtml";
            internal const string IsExpandableObj = "IsExpandableObj";
            internal const string IsFreeInput = "IsFreeInput";
            internal const string IsManual = "IsManual";
            internal const string IsPrinterVisible = "IsPrinterVisible";
            internal const string IsPrinterVisibleDesc = "IsPrinterVisibleDesc";
            internal const string IsProtected = "IsProtected";
            internal const string IsTopLevel = "IsTopLevel";
            internal const string IsVisible = "IsVisible";
            internal const string IsVisibleObj = "IsVisibleObj";
            internal const string LastMediaDuplex = "LastMediaDuplex";
            internal const string LastMediaType = "LastMediaType";
            internal const string LastUsedSelection = "LastUsedSelection";
            internal const string LicenceFilenameGUI = "LicenceFilenameGUI";
            /// <summary>
            /// Lower-case 'lookup', unlike the capitalised Lookup keys after it.
            /// </summary>
            internal const string Lookup = "lookup";
            internal const string LookupArrangement = "LookupArrangement";
            internal const string LookupDefault = "LookupDefault";
            internal const string LookupKey = "LookupKey";
            internal const string LookupSource = "LookupSource";
            internal const string LookupValueCondition = "LookupValueCondition";
            internal const string MailBCC = "MailBCC";
            internal const string MailCC = "MailCC";
            internal const string MailFrom = "MailFrom";
            internal const string MailPriority = "MailPriority";
            internal const string MailReplyTo = "MailReplyTo";
            internal const string MailTo = "MailTo";
            /// <summary>
            /// MapperHasNoAttribute, MapperNotFound and MapperNotRegistered are format keys read by
            /// SR methods. MapperNotAvailable is read by a property.
            /// </summary>
            internal const string MapperHasNoAttribute = "MapperHasNoAttribute";
            internal const string MapperNotAvailable = "MapperNotAvailable";
            internal const string MapperNotFound = "MapperNotFound";
            internal const string MapperNotRegistered = "MapperNotRegistered";
            internal const string Mapping = "Mapping";
            internal const string MaxWeight = "MaxWeight";
            internal const string MaxWeightDesc = "MaxWeightDesc";
            internal const string MediaTypes = "MediaTypes";
            internal const string MiddleMediaDuplex = "MiddleMediaDuplex";
            internal const string MiddleMediaType = "MiddleMediaType";
            /// <summary>
            /// The 'calvetroTD_' values use a lower-case c, although the constant names start with
            /// a capital C.
            /// </summary>
            internal const string CalvetroTD_DocumentType = "calvetroTD_DocumentType";
            internal const string CalvetroTD_Expandable = "calvetroTD_Expandable";
            internal const string CalvetroTD_FilenameInternal = "calvetroTD_FilenameInternal";
            /// <summary>
            /// CalvetroTD_OnLoad and CalvetroTD_OnUnLoad start with an upper-case "M". Their sibling
            /// CalvetroTD_ keys start with "calvetroTD_", so the two groups are separate resource names.
            /// </summary>
            internal const string CalvetroTD_OnLoad = "CalvetroTD_OnLoad";
            /// <summary>
            /// Lower-case 'calvetroTD_OnLoadEvent', as opposed to 'CalvetroTD_OnLoad' just above.
            /// </summary>
            internal const string CalvetroTD_OnLoadEvent = "calvetroTD_OnLoadEvent";
            /// <summary>
            /// Capital-C 'CalvetroTD_OnUnLoad', the same case as the OnLoad key above.
            /// </summary>
            internal const string CalvetroTD_OnUnLoad = "CalvetroTD_OnUnLoad";
            internal const string CalvetroTD_OnUnLoadEvent = "calvetroTD_OnUnLoadEvent";
            internal const string CalvetroTD_TypeOfInsertion = "calvetroTD_TypeOfInsertion";
            internal const string Multiple = "Multiple";
            internal const string MultipleValues = "MultipleValues";
            internal const string MultipleValuesDesc = "MultipleValuesDesc";
            internal const string MWS_ProcessRootDirectory = "MWS_ProcessRootDirectory";
            internal const string MWSAss_Condition = "MWSAss_Condition";
            internal const string MWSAss_DatabaseAlias = "MWSAss_DatabaseAlias";
            internal const string NameImDokument = "NameImDokument";
            internal const string NeutralAnnex = "NeutralAnnex";
            internal const string NeutralAnnexDesc = "NeutralAnnexDesc";
            internal const string NextInputBin = "NextInputBin";
            internal const string NextInputBinDesc = "NextInputBinDesc";
            internal const string NoObjectToSelect = "NoObjectToSelect";
            internal const string NoReferenceForThisType = "NoReferenceForThisType";
            internal const string NumberOfCopies = "NumberOfCopies";
            /// <summary>
            /// The 'odin_' values are lower case at the start, although the constant names begin
            /// with Odin_.
            /// </summary>
            internal const string Odin_ChangingEnabled = "odin_ChangingEnabled";
            internal const string Odin_Form = "odin_Form";
            internal const string Odin_Printer = "odin_Printer";
            internal const string Odin_PrintTime = "odin_PrintTime";
            /// <summary>
            /// The 'odinObj_' run starts here. The exceptions with a capital O are Options,
            /// PrintOptions, PrintOptionsDesc, RenditionStackType and TraceFlags.
            /// </summary>
            internal const string OdinObj_CreateDescriptionFile = "odinObj_CreateDescriptionFile";
            internal const string OdinObj_DescLicFile = "odinObj_DescLicFile";
            internal const string OdinObj_DescPrinter = "odinObj_DescPrinter";
            internal const string OdinObj_DescriptionAlias = "odinObj_DescriptionAlias";
            internal const string OdinObj_ExtendedText = "odinObj_ExtendedText";
            internal const string OdinObj_FilterScript = "odinObj_FilterScript";
            internal const string OdinObj_ImagePath = "odinObj_ImagePath";
            internal const string OdinObj_IsRetryAble = "odinObj_IsRetryAble";
            internal const string OdinObj_MasterPath = "odinObj_MasterPath";
            internal const string OdinObj_MaxRetryCount = "odinObj_MaxRetryCount";
            internal const string OdinObj_NextStackType = "odinObj_NextStackType";
            internal const string OdinObj_OMR = "odinObj_OMR";
            internal const string OdinObj_OnAfterJobScript = "odinObj_OnAfterJobScript";
            internal const string OdinObj_OnAfterStack = "odinObj_OnAfterStack";
            internal const string OdinObj_OnArchive = "odinObj_OnArchive";
            internal const string OdinObj_OnBeforeJobScript = "odinObj_OnBeforeJobScript";
            internal const string OdinObj_OnBeforeStack = "odinObj_OnBeforeStack";
            internal const string OdinObj_OnConvertEnd = "odinObj_OnConvertEnd";
            internal const string OdinObj_OnConvertStart = "odinObj_OnConvertStart";
            internal const string OdinObj_OnDeleteJob = "odinObj_OnDeleteJob";
            internal const string OdinObj_OnDeleteStack = "odinObj_OnDeleteStack";
            internal const string OdinObj_OnDocumentConvert = "odinObj_OnDocumentConvert";
            internal const string OdinObj_OnDocumentStream = "odinObj_OnDocumentStream";
            internal const string OdinObj_OnEnvelopeCoverPage = "odinObj_OnEnvelopeCoverPage";
            internal const string OdinObj_OnEnvelopeEnd = "odinObj_OnEnvelopeEnd";
            internal const string OdinObj_OnEnvelopeStart = "odinObj_OnEnvelopeStart";
            internal const string OdinObj_OnProcessData = "odinObj_OnProcessData";
            internal const string OdinObj_OnProcessEnd = "odinObj_OnProcessEnd";
            internal const string OdinObj_OnProcessStart = "odinObj_OnProcessStart";
            internal const string OdinObj_OnStackCoverPage = "odinObj_OnStackCoverPage";
            internal const string OdinObj_OnStackEnd = "odinObj_OnStackEnd";
            internal const string OdinObj_OnStackStart = "odinObj_OnStackStart";
            /// <summary>
            /// Capital O: 'OdinObj_Options'. Changing it to match the lower-case run would make
            /// SR.OdinObj_Options read a different resource name.
            /// </summary>
            internal const string OdinObj_Options = "OdinObj_Options";
            internal const string OdinObj_OutputFormat = "odinObj_OutputFormat";
            internal const string OdinObj_OutputPath = "odinObj_OutputPath";
            internal const string OdinObj_PrintOptions = "OdinObj_PrintOptions";
            internal const string OdinObj_PrintOptionsDesc = "OdinObj_PrintOptionsDesc";
            internal const string OdinObj_PrintStackSelect = "odinObj_PrintStackSelect";
            internal const string OdinObj_ProcessSelect = "odinObj_ProcessSelect";
            internal const string OdinObj_ProfilePath = "odinObj_ProfilePath";
            internal const string OdinObj_RenditionStackType = "OdinObj_RenditionStackType";
            internal const string OdinObj_RetryPause = "odinObj_RetryPause";
            internal const string OdinObj_StackSelect = "odinObj_StackSelect";
            internal const string OdinObj_StackType = "odinObj_StackType";
            internal const string OdinObj_StreamNextStackType = "odinObj_StreamNextStackType";
            internal const string OdinObj_StreamOutputPath = "odinObj_StreamOutputPath";
            internal const string OdinObj_StreamStackSelect = "odinObj_StreamStackSelect";
            internal const string OdinObj_TraceFileName = "odinObj_TraceFileName";
            /// <summary>
            /// Capital-O 'OdinObj_TraceFlags', directly after the lower-case
            /// 'odinObj_TraceFileName'.
            /// </summary>
            internal const string OdinObj_TraceFlags = "OdinObj_TraceFlags";
            internal const string OnConvert = "OnConvert";
            internal const string OnEmail = "OnEmail";
            internal const string OnGetManVar = "OnGetManVar";
            internal const string OnInitializeDocumentCreationEvent = "OnInitializeDocumentCreationEvent";
            internal const string OnInitializePrintAndArchiveEvent = "OnInitializePrintAndArchiveEvent";
            internal const string ORDERBY = "ORDERBY";
            internal const string OrgMetadataCfg = "OrgMetadataCfg";
            internal const string OriginalId = "OriginalId";
            internal const string OutputFormat = "OutputFormat";
            internal const string OverlayFilePath = "OverlayFilePath";
            internal const string OverlayMode = "OverlayMode";
            internal const string OWS_DbProvider = "OWS_DbProvider";
            internal const string OWS_OwsWsdl = "OWS_OwsWsdl";
            internal const string ParameterNotSet = "ParameterNotSet";
            internal const string ParameterTitle = "ParameterTitle";
            internal const string Password = "Password";
            internal const string PhysicalInputBin = "PhysicalInputBin";
            internal const string PhysicalInputBinDesc = "PhysicalInputBinDesc";
            internal const string PhysicalName = "PhysicalName";
            internal const string PhysicalNameDesc = "PhysicalNameDesc";
            /// <summary>
            /// 'position' and 'presentation' are both lower case.
            /// </summary>
            internal const string Position = "position";
            internal const string Presentation = "presentation";
            internal const string Print = "Print";
            internal const string PrintDefinition = "PrintDefinition";
            internal const string PrinterPriority = "PrinterPriority";
            internal const string PrinterPriorityDesc = "PrinterPriorityDesc";
            internal const string PrinterPriorityGUI = "PrinterPriorityGUI";
            internal const string PrintErrorAction = "PrintErrorAction";
            internal const string PrintErrorActionDesc = "PrintErrorActionDesc";
            internal const string PrintErrorActionGUI = "PrintErrorActionGUI";
            internal const string Priority = "Priority";
            internal const string ProfilePathGUI = "ProfilePathGUI";
            internal const string Prompt = "Prompt";
            internal const string PropertyNameNotAvailable = "PropertyNameNotAvailable";
            internal const string Query = "Query";
            internal const string ReferenceChangeTypeNoneNotAllowed = "ReferenceChangeTypeNoneNotAllowed";
            /// <summary>
            /// ReferencesAlreadyExist and ReferenceSameType are format keys read by SR methods, and
            /// RepCreateItemFailed two lines down is another.
            /// </summary>
            internal const string ReferencesAlreadyExist = "ReferencesAlreadyExist";
            internal const string ReferenceSameType = "ReferenceSameType";
            internal const string RepCreateItemFailed = "RepCreateItemFailed";
            internal const string RepositoryItemNotAvailable = "RepositoryItemNotAvailable";
            internal const string RepositoryReferenceTypeNoneNotAllowed = "RepositoryReferenceTypeNoneNotAllowed";
            internal const string RequestDir = "RequestDir";
            internal const string RolePriorityDesc = "RolePriorityDesc";
            internal const string RowsPerPage = "RowsPerPage";
            internal const string RowsPerPageDesc = "RowsPerPageDesc";
            internal const string RuntimeDbAlias = "RuntimeDbAlias";
            internal const string SameRepositoryReference = "SameRepositoryReference";
            internal const string Script = "Script";
            internal const string ScriptCode = "ScriptCode";
            internal const string Selection = "Selection";
            internal const string SelectionInterface = "SelectionInterface";
            internal const string SelectionInterfaceXsd = "SelectionInterfaceXsd";
            /// <summary>
            /// Lower-case 'settings'; SMTPSettings keeps its own upper-case key.
            /// </summary>
            internal const string Settings = "settings";
            internal const string SmtpDeliveryMethod = "SmtpDeliveryMethod";
            internal const string SmtpDeliveryMethodGUI = "SmtpDeliveryMethodGUI";
            internal const string SmtpDomain = "SmtpDomain";
            internal const string SmtpDomainGUI = "SmtpDomainGUI";
            internal const string SmtpHost = "SmtpHost";
            internal const string SmtpHostGUI = "SmtpHostGUI";
            internal const string SmtpPassword = "SmtpPassword";
            internal const string SmtpPasswordGUI = "SmtpPasswordGUI";
            internal const string SmtpPickupDirectory = "SmtpPickupDirectory";
            internal const string SmtpPickupDirectoryGUI = "SmtpPickupDirectoryGUI";
            internal const string SmtpPort = "SmtpPort";
            internal const string SmtpPortGUI = "SmtpPortGUI";
            internal const string SMTPSettings = "SMTPSettings";
            internal const string SmtpUserName = "SmtpUserName";
            internal const string SmtpUserNameGUI = "SmtpUserNameGUI";
            internal const string SqlConditionPrompt = "SqlConditionPrompt";
            internal const string SqlFieldTemplate = "SqlFieldTemplate";
            internal const string SqlTemplate = "SqlTemplate";
            /// <summary>
            /// Key for SR.StringIsLongerThanConfiguredSize, which formats it with a string and an
            /// int.
            /// </summary>
            internal const string StringIsLongerThanConfiguredSize = "StringIsLongerThanConfiguredSize";
            internal const string Subject = "Subject";
            internal const string Tables = "Tables";
            internal const string TablesDesc = "TablesDesc";
            internal const string TextBlockProtection = "TextBlockProtection";
            internal const string TextInsertionRule = "TextInsertionRule";
            internal const string ThisShouldNotHappen = "ThisShouldNotHappen";
            /// <summary>
            /// Lower-case 'timer', distinct from the UniT_ keys below.
            /// </summary>
            internal const string Timer = "timer";
            internal const string Title = "Title";
            internal const string TraceFileNameGUI = "TraceFileNameGUI";
            internal const string TrayAnnex = "TrayAnnex";
            /// <summary>
            /// Key for SR.TypeMismatch, which formats it with two type names.
            /// </summary>
            internal const string TypeMismatch = "TypeMismatch";
            internal const string TypeName = "TypeName";
            internal const string UniT_DayInterval = "UniT_DayInterval";
            internal const string UniT_DurationDays = "UniT_DurationDays";
            internal const string UniT_DurationHours = "UniT_DurationHours";
            internal const string UniT_DurationMinutes = "UniT_DurationMinutes";
            internal const string UniT_MillisecondsInterval = "UniT_MillisecondsInterval";
            internal const string UniT_MonthActivityPattern = "UniT_MonthActivityPattern";
            internal const string UniT_MonthDetails = "UniT_MonthDetails";
            internal const string UniT_MonthInterval = "UniT_MonthInterval";
            internal const string UniT_Operation = "UniT_Operation";
            internal const string UniT_StartDate = "UniT_StartDate";
            internal const string UniT_StartTime = "UniT_StartTime";
            internal const string UniT_WeekActivityPattern = "UniT_WeekActivityPattern";
            internal const string UniT_WeekDetails = "UniT_WeekDetails";
            internal const string UniT_WeekInterval = "UniT_WeekInterval";
            internal const string UniT_YearActivityPattern = "UniT_YearActivityPattern";
            internal const string UniTimerIncorrectMonthValue = "UniTimerIncorrectMonthValue";
            internal const string UniTimerIncorrectValueCount = "UniTimerIncorrectValueCount";
            internal const string UniTimerNoDateFound = "UniTimerNoDateFound";
            internal const string UniTimerUselessPattern = "UniTimerUselessPattern";
            /// <summary>
            /// Key for SR.UnknownAlias, which formats it with one alias.
            /// </summary>
            internal const string UnknownAlias = "UnknownAlias";
            internal const string UseDefaultCredentials = "UseDefaultCredentials";
            internal const string UseDefaultCredentialsGUI = "UseDefaultCredentialsGUI";
            internal const string UseSsl = "UseSsl";
            internal const string Value = "Value";
            internal const string ValueHelp = "ValueHelp";
            internal const string ValueHelpType = "ValueHelpType";
            internal const string VariableObject = "VariableObject";
            internal const string VariableType = "VariableType";
            internal const string VersionLabel = "VersionLabel";
            internal const string VersionNumber = "VersionNumber";
            internal const string VOD_AttributeName = "VOD_AttributeName";
            internal const string VOD_DataLink = "VOD_DataLink";
            internal const string VOD_DataSource = "VOD_DataSource";
            internal const string VOD_LookupKey = "VOD_LookupKey";
            internal const string VOD_LookupSource = "VOD_LookupSource";
            internal const string VOD_XPathExpression = "VOD_XPathExpression";
            internal const string Weight = "Weight";
            internal const string WHERE = "WHERE";
            internal const string XDataDOVar_DataLink = "XDataDOVar_DataLink";
            internal const string XDataDOVar_FieldLength = "XDataDOVar_FieldLength";
            internal const string XDataDOVar_IsContainerColumn = "XDataDOVar_IsContainerColumn";
            internal const string XDataObj_ActiveScript = "XDataObj_ActiveScript";
            internal const string XDataObj_DataLink = "XDataObj_DataLink";
            internal const string XDataObj_DriverAlias = "XDataObj_DriverAlias";
            internal const string XDataObj_DriverType = "XDataObj_DriverType";
            internal const string XDataObj_FieldRange = "XDataObj_FieldRange";
            internal const string XDataObj_IsActive = "XDataObj_IsActive";
            internal const string XDataObj_Key = "XDataObj_Key";
            internal const string XDataObj_MasterKey = "XDataObj_MasterKey";
            internal const string XDataObj_RelationType = "XDataObj_RelationType";
            internal const string XDataSel_SelInterface = "XDataSel_SelInterface";
            internal const string Xml = "Xml";
            internal const string XPathExpression = "XPathExpression";
            internal const string XSDFileName = "XSDFileName";
            internal const string XsdSel_SelInterface = "XsdSel_SelInterface";
            /// <summary>
            /// The last key. Each constant above is a resource name, not the text shown to users.
            /// </summary>
            internal const string XsdSel_SetXMLData = "XsdSel_SetXMLData";
            
            /// <summary>
            /// Created once when Keys is initialized and shared by every lookup. The
            /// ResourceManager(Type) constructor takes the type's full name,
            /// IxleRen.Common.Foundation.SR, as the base name, and SR's assembly as the place to
            /// search. The embedded resources must therefore carry that base name, and renaming or
            /// moving SR changes where lookups go. Culture-specific texts are found in satellite
            /// assemblies under the same base name, and loaded resource sets are kept for later
            /// reads.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager(typeof(SR));
            
            /// <summary>
            /// Null until Culture is assigned. Null is a valid state here and means the reading
            /// thread's CurrentUICulture. Assigning CultureInfo.InvariantCulture would send lookups
            /// straight to the neutral resources.
            /// </summary>
            private static global::System.Globalization.CultureInfo _culture = null;
            
            /// <summary>
            /// Backs SR.Culture. It is a plain static field with no locking, so when several
            /// threads assign it, whichever assignment comes last stays.
            /// </summary>
            internal static global::System.Globalization.CultureInfo Culture {
                set {
                    _culture = value;
                }
                get {
                    return _culture;
                }
            }
            
            /// <summary>
            /// Returns null when no entry for the key exists anywhere along the culture fallback
            /// chain. Throws MissingManifestResourceException when no usable resources can be found
            /// at all. ResourceManager.IgnoreCase is left at its default, false, so keys compare
            /// case-sensitively.
            /// </summary>
            internal static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }
            
            /// <summary>
            /// Looks the format text up with the same culture, then fills it with String.Format.
            /// This String.Format overload takes no format provider, so placeholders are filled
            /// using the thread's CurrentCulture, not _culture. A missing entry yields a null
            /// format, and String.Format throws ArgumentNullException. A placeholder index at or
            /// above args.Length throws FormatException. Null elements in args render as empty
            /// text. Example: the format text 'A {0} B {1}' with args {"x", 7} gives 'A x B 7'.
            /// </summary>
            internal static string GetString(string key, object[] args) {
                return String.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
