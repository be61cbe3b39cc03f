using IxleRen.Common.Utils;
using System;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Stored as short, so values must fit in 16 bits.
    /// </summary>
    public enum IxleRenObjectType : short
    {
        Abstract = 0,

        /// <summary>
        ///     Definition des Aliastables.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = false)]
        CalvetroSystem = 1,

        /// <summary>
        /// Marked obsolete but kept so that stored value 2 still maps to a member.
        /// </summary>
        [Obsolete]
        OdinSystem = 2,

        /// <summary>
        /// Kept so that stored value 3 still maps to a member.
        /// </summary>
        [Obsolete]
        XdataSystem = 3,

        /// <summary>
        ///     Textbausteine.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextComponent = 4,

        /// <summary>
        ///     Variable eines Textbausteins.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextComponentVariable = 5,

        /// <summary>
        ///     Textdokumente.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextDocument = 6,

        /// <summary>
        ///     Variable eines Textdokuments.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextDocumentVariable = 7,

        /// <summary>
        ///     Textdokument-Sammlungen/Basistextdokumente.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextDocumentCollection = 8,

        /// <summary>
        ///     Skripte.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Script = 9,

        /// <summary>
        ///     Bedingungen.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Condition = 10,

        /// <summary>
        ///     Lookup-Table.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        LookupTable = 11,

        /// <summary>
        ///     Prozesse.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Process = 12,

        /// <summary>
        ///     Lokale Ordner.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Folder = 13,

        /// <summary>
        /// Process element types 14 to 21 have no license or type info attributes.
        /// </summary>
        ProcessCheck = 14,

        ProcessCondition = 15,

        ProcessInvokeScript = 16,

        ProcessEvent = 17,

        ProcessComment = 18,

        ProcessLoop = 19,

        ProcessComponent = 20,

        ProcessUniTimer = 21,

        /// <summary>
        ///     Konkretes DataObject eines DataObjectDevelopers.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        DataObject = 22,

        /// <summary>
        ///     Konkrete Variable eines DataObjects.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        DataObjectVariable = 23,

        /// <summary>
        ///     Konkrete Selektion mit ihren Ausgabenvariablen für eine IDPP-DS.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        Selection = 24,

        /// <summary>
        ///     Alias für eine Datenbank.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = false)]
        DbAlias = 25,

        /// <summary>
        ///     Entwicklungszeitobjekt für beliebige Daten.
        /// </summary>
        DesignTimeObject = 26,

        /// <summary>
        ///     Skripte des Process Monitors.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        [CalvetroTypeInfo(IsDependant = true, HasObjectRights = true)]
        DataObjectScript = 27,

        /// <summary>
        /// Dependent on a parent object, like DataObjectScript.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        [CalvetroTypeInfo(IsDependant = true, HasObjectRights = true)]
        DataObjectQuery = 28,

        /// <summary>
        /// Placeholder value 29 without attributes.
        /// </summary>
        Dummy = 29,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        TransferJob = 30,

        /// <summary>
        /// Value 32 is unused; the next member is 33.
        /// </summary>
        SystemAdministration = 31,

        /// <summary>
        ///     Ein DocumentElement nach Anwendung der Definition.
        /// </summary>
        DocumentElement = 33,

        /// <summary>
        ///     Anlage.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Annex = 34,

        /// <summary>
        ///     Papier.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = false)]
        Paper = 35,

        /// <summary>
        ///     Briefhülle.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Envelope = 36,

        /// <summary>
        ///     Frankierung.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = true)]
        Postage = 37,

        /// <summary>
        ///     Frankierungsdefinition.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        PostageDefinition = 38,

        /// <summary>
        ///     Selektion für Selektionskanäle (Migration von MWS).
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        XsdSelection = 39,

        /// <summary>
        /// Druckerdefinition/Ausgabeweg für ODIN.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Printer = 40,

        /// <summary>
        ///     Druckereigenschaften/Sobin im Drucker.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        InputBin = 41,

        /// <summary>
        ///     Aliastabelle.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        AliasTable = 42,

        /// <summary>
        ///     Key einer Aliastabelle.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        AliasTableKey = 43,

        /// <summary>
        ///     Value einer Aliastabelle.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        AliasTableValue = 44,

        /// <summary>
        ///     Textdokumentenzitat.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextDocumentReference = 45,

        /// <summary>
        ///     Textbausteinzitat.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextCopyReference = 46,

        /// <summary>
        ///     Datenzitat.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextDataReference = 47,

        /// <summary>
        /// Has no license or type info attributes.
        /// </summary>
        TestCompileableObject = 48,

        /// <summary>
        ///     Formulardefinition (Migration von MWS).
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Form = 49,

        /// <summary>
        /// Licensed but without CalvetroTypeInfo.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        ActivationDefinition = 50,

        /// <summary>
        /// Licensed but without CalvetroTypeInfo.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        GroupDefinition = 51,

        /// <summary>
        ///     Wertehilfen.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        ValueHelp = 52,

        /// <summary>
        ///     Datenprovider.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        DataProviderDefinition = 53,

        /// <summary>
        /// SQL members 54 to 57 are dependent child objects.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        SQLCondition = 54,

        /// <summary>
        /// Dependent parameter of an SQL condition.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        SQLConditionParameter = 55,

        /// <summary>
        /// The only SQL member without a license attribute.
        /// </summary>
        [CalvetroTypeInfo(IsDependant = true)]
        SQLColumns = 56,

        /// <summary>
        /// Single column inside SQLColumns.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        SQLColumn = 57,

        /// <summary>
        ///     Textbausteinvariablen.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        TextWorkVariable = 58,

        /// <summary>
        /// Value 60 is unused after this member.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        MwsProcess = 59,

        // Nur noch für die Zuweisung von Objekt-Permissions-
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true)]
        StandardProcess = 61,

        /// <summary>
        ///     EMail-Ausgabeweg für ODIN.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        EMailPrinter = 62,

        /// <summary>
        ///     Outsourcing-Ausgabeweg für ODIN.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        OutsourcingPrinter = 63,

        /// <summary>
        /// Values 65 and 66 are unused after this member.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        CustomUI = 64,

        /// <summary>
        ///     Permissions on object basis.
        /// </summary>
        ObjectPermissions = 67,

        /// <summary>
        ///     Permissions of profiles/roles/objecttypes on one specific object.
        /// </summary>
        ObjectPermission = 68,

        // Oberflächenprofile des MWS
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Profile = 69,

        /// <summary>
        ///     Attribute eines Oberflächenprofils des MWS.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = true)]
        ProfileAttribute = 70,

        /// <summary>
        ///     Rollen des MWS.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        Role = 71,

        /// <summary>
        ///     Nicht autocompilierender Editor.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        SimpleTextContainer = 72,

        /// <summary>
        ///     Rollenzuordnungen des MWS.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        RoleMapping = 73,

        /// <summary>
        ///     Word-Dokument-Vorlagen.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        WordTemplate = 74,

        /// <summary>
        ///     BOM Konfiguration.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomConfiguration = 75,

        /// <summary>
        ///     BOM Vertriebsweg.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomChannel = 76,

        /// <summary>
        ///     BOM Briefbogen.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomOverlay = 78,

        /// <summary>
        ///     BOM Briefbogentyp.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomSlotType = 79,

        /// <summary>
        ///     BOM Korrespondenztyp.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomCorrespondenceType = 80,
        // The names the mappers of IxleRen.Common.Foundation use for the types above.
        None = Abstract,
        NotDefined = Abstract,
        ItemBase = Abstract,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        RuntimeProcess = Process,
        CheckActivity = ProcessCheck,
        ProcessCheckCondition = ProcessCondition,
        ConditionActivity = ProcessCondition,
        InvokeScriptActivity = ProcessInvokeScript,
        Comment = ProcessComment,
        Loop = ProcessLoop,
        Component = ProcessComponent,
        ProcessUniversalTimer = ProcessUniTimer,
        UniversalTimerEvent = ProcessUniTimer,
        TextWorkingVar = TextWorkVariable,
        DataObjectVar = DataObjectVariable,
        XDataVariable = DataObjectVariable,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        AliasTablePersistent = AliasTable,
        [CalvetroTypeInfo(IsDependant = true)]
        AliasTableKeyPersistent = AliasTableKey,
        [CalvetroTypeInfo(IsDependant = true)]
        AliasTableValuePersistent = AliasTableValue,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = false)]
        System = CalvetroSystem,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = false)]
        DatabaseAlias = DbAlias,
        [CalvetroTypeInfo(IsDependant = true, HasObjectRights = true)]
        XDataScript = DataObjectScript,
        [CalvetroTypeInfo(IsDependant = true, HasObjectRights = true)]
        XDataQuery = DataObjectQuery,
        SystemAdmin = SystemAdministration,
        ObjectxsdselectionObject = XsdSelection,
        ActivationDefinitionPersistent = ActivationDefinition,
        [CalvetroTypeInfo(IsDependant = true)]
        SqlCondition = SQLCondition,
        [CalvetroTypeInfo(IsDependant = true)]
        SqlConditionParameter = SQLConditionParameter,
        [CalvetroTypeInfo(IsDependant = true)]
        SqlColumns = SQLColumns,
        [CalvetroTypeInfo(IsDependant = true)]
        SqlColumn = SQLColumn,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        EmailPrinter = EMailPrinter,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        ObjectvaluehelpObject = ValueHelp,
        ObjectwordtemplateObject = WordTemplate,
        [CalvetroTypeInfo(IsDependant = false, HasObjectRights = true, CreateByUser = true)]
        BomChannelPersistent = BomChannel,
        ObjectRepositoryDatabaseAlias = DbAlias,
        // The names 026 uses: a script, an annex, and the OMR definition that is read as a lookup table.
        ObtScript = Script,
        typeOdinAnnex = Annex,
        OmrDefinition = LookupTable,
        // The names 023 gives the form lookup table and the form.
        OdinToCspLookupTable = LookupTable,
        OdinForm = Form,
        // The names 019 gives the printer and the postage definition of its bundling.
        OdinServerPrinter = Printer,
        OdinPostageDefinition = PostageDefinition,
        Channel = BomChannel,
        // The name 025 gives a view definition (select, columns, conditions).
        OdinView = DataProviderDefinition
    }
}
