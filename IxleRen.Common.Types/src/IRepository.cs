using System;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// Holds table-key constants shared by repository code.
  /// </summary>
  public static class RepositoryConstant
  {
    public const string TableKeyHistoryData = "H";
  }

  /// <summary>
  /// Values leave gaps so states are grouped by range: below 10 running, 10 success, 30 user abort,
  /// 100 and up error.
  /// </summary>
  public enum RepositoryTransferState
  {
    None = 0,
    Started = 1,
    FinishedSuccessfully = 10,
    AbortedByUser = 30,
    FinishedWithError = 100,
    Completed = FinishedSuccessfully,
    Error = FinishedWithError
  }

  /// <summary>
  /// Follows the same ranges as RepositoryTransferState; the 30s mark items not copied normally and
  /// 100 and up mark failures.
  /// </summary>
  public enum RepositoryTransferDetailState
  {
    None = 0,
    FinishedStep1 = 1,
    FinishedStep2 = 2,
    Successful = 10,
    SkippedCauseSameVersionAlreadyInTarget = 30,
    UpdatedIdenticalWorkVersionDueToModificationDate = 31,
    Error = 100,
    ReactivationFailed = 101
  }

  /// <summary>
  /// 100 and up are final states; 1 to 30 cover states before or during a run.
  /// </summary>
  public enum RepositoryTransferScheduleState
  {
    None = 0,
    UnderConstruction = 1,
    Ready = 2,
    InProgress = 10,
    Blocked = 30,
    SuccessfullyFinished = 100,
    FinishedWithErrors = 110
  }

  public enum RepositoryRollbackState
  {
    None = 0,
    Started = 1,
    FinishedSuccessfully = 10,
    AbortedByUser = 30,
    FinishedWithError = 100
  }

  public enum RepositoryItemRollbackState
  {
    None = 0,
    Successful = 10,
    Error = 100
  }

  public enum RepositoryItemTargetStatus
  {
    None = 0,
    Created = 1,
    AlreadyExist = 2,
    UnDeleted = 3
  }

  public enum RepositoryPrinterLoadOption
  {
    None = 0,
    AllOnlineAndEMail = 1,
    VisibleOnlineAndEMail = 2,
    IncludeContinuesPrinters = 3
  }

  /// <summary>
  /// Type of references found in database, will be handled different when exported, imported or deleted
  /// </summary>
  public enum RepositoryReferenceType : short
  {
    /// <summary>
    /// Unknown, unrecognised reference
    /// </summary>
    None = 0,

    /// <summary>Reference to an ODIN system </summary>
    OdinSystem = 1,

    /// <summary>Reference to an XDATA (web service) system </summary>
    XdataSystem = 2,

    /// <summary>
    /// Reference to the main script of a script based object
    /// </summary>
    Script = 10,

    /// <summary>Reference to a condition</summary>
    Condition = 3,

    /// <summary>
    /// Reference to the <c>Init</c> script of a script based object
    /// </summary>
    Initialisierung = 4,

    /// <summary>
    /// Reference to the <c>InitGUI</c> script of a script based object
    /// </summary>
    InitialisierungGui = 5,

    /// <summary>
    /// Reference to the <c>BeforeInsert</c> script of a script based object
    /// </summary>
    VorEinfuegen = 6,

    /// <summary>
    /// Reference to the <c>AfterInsert</c> script of a script based object
    /// </summary>
    NachEinfuegen = 7,

    /// <summary>
    /// Reference to the <c>OnError</c> script of a script based object
    /// </summary>
    OnError = 11,

    /// <summary>
    /// Reference to the <c>Start</c> script of a script based object
    /// </summary>
    Start = 12,

    /// <summary>
    /// Reference to the <c>End</c> script of a script based object
    /// </summary>
    Ende = 13,

    /// <summary>Reference to a MR system root folder</summary>
    SystemRootFolder = 8,

    /// <summary>Reference to a MR folder item</summary>
    FolderItem = 9,

    /// <summary>References to a source and target of a transfer</summary>
    TransferSystem = 14,

    /// <summary>Reference to a member of a copy or move job</summary>
    CopyJobMember = 15,

    /// <summary>
    /// Reference to an envelope
    /// </summary>
    Envelope = 16,

    /// <summary>
    /// Reference to the <c>Pool Variables</c> of a script based object
    /// </summary>
    SetPoolVariables = 17,

    /// <summary>
    /// Reference to the <c>DefineSort</c> script of a script based object
    /// </summary>
    DefineSort = 18,

    /// <summary>
    /// Reference to the <c>DefineGroup</c> script of a script based object
    /// </summary>
    DefineGroup = 19,

    /// <summary>
    /// Reference to the <c>DefineArchive</c> script of a script based object
    /// </summary>
    DefineArchive = 20,

    /// <summary>
    /// Reference to the <c>LookupValueCondition</c> of a script based object
    /// </summary>
    LookupValueCondition = 21,

    /// <summary>
    /// Reference to the <c>Selection</c> script of a script based object
    /// </summary>
    Selection = 22,

    /// <summary>
    /// Reference to the <c>Archive</c> script of a script based object
    /// </summary>
    Archive = 23,

    /// <summary>
    /// Reference to the <c>BeforePrint</c> script of a script based object
    /// </summary>
    BeforePrint = 24,

    /// <summary>
    /// Reference to the <c>Print</c> script of a script based object
    /// </summary>
    Print = 25,

    /// <summary>
    /// Reference to the <c>AfterPrint</c> script of a script based object
    /// </summary>
    AfterPrint = 26,

    /// <summary>
    /// Reference to the <c>BeforeStack</c> script of a script based object
    /// </summary>
    BeforeStack = 27,

    /// <summary>
    /// Reference to the <c>AfterStack</c> script of a script based object
    /// </summary>
    AfterStack = 28,

    /// <summary>
    /// Reference to the <c>BeforeInitialize</c> script of a script based object
    /// </summary>
    BeforeInitialize = 29,

    /// <summary>
    /// Reference to the <c>BeforeEnd</c> script of a script based object
    /// </summary>
    BeforeEnd = 30,

    /// <summary>
    /// Reference to a lookup table
    /// </summary>
    LookupTable = 31,

    /// <summary>
    /// Reference to an alias table
    /// </summary>
    AliasTable = 32,

    /// <summary>
    /// Reference to an alias value of an alias table
    /// </summary>
    AliasTableValue = 33,

    /// <summary>
    /// Reference to a document collection
    /// </summary>
    DocumentCollection = 34,

    /// <summary>
    /// Reference to a document
    /// </summary>
    Document = 35,

    /// <summary>
    /// Reference to an AfterDataSelection script
    /// </summary>
    AfterDataSelection = 36,

    /// <summary>
    /// Reference to an OnInitializeDocumentCreation script
    /// </summary>
    OnInitializeDocumentCreation = 37,

    /// <summary>
    /// Reference to a BeforePrintDocument script
    /// </summary>
    BeforePrintDocument = 38,

    /// <summary>
    /// Reference to a BeforePrintAndArchive script
    /// </summary>
    BeforePrintAndArchive = 39,

    /// <summary>
    /// Reference to an OnInitializePrintAndArchive script
    /// </summary>
    OnInitializePrintAndArchive = 40,

    /// <summary>
    /// Reference to a form
    /// </summary>
    Form = 41,

    /// <summary>
    /// Reference to a printer object
    /// </summary>
    Printer = 42,

    /// <summary>
    /// Reference to a database alias
    /// </summary>
    DatabaseAlias = 43,

    /// <summary>
    /// Reference to an OnOpenDocumentCollectionProcess script
    /// </summary>
    OnOpenDocumentCollectionProcess = 44,

    /// <summary>
    /// Reference to an OnCloseDocumentCollectionProcess script
    /// </summary>
    OnCloseDocumentCollectionProcess = 45,

    /// <summary>
    /// Reference to an Object of the current Document or DocumentCollection (e.g. Form, Slot, ...)
    /// </summary>
    ObjectReference = 46,

    /// <summary>
    /// Reference to a DataProviderDefinition
    /// </summary>
    DataProviderDefinition = 47,

    /// <summary>
    /// Reference to an OnGetInfoScript
    /// </summary>
    OnGetInfoScript = 48,

    /// <summary>
    /// Reference to an OnNewProcessScript
    /// </summary>
    OnNewProcessScript = 49,

    /// <summary>
    /// Reference to an OnSetOptionsScript
    /// </summary>
    OnSetOptionsScript = 50,

    /// <summary>
    /// Reference to an OnStatusChangeScript
    /// </summary>
    OnStatusChangeScript = 52,

    /// <summary>
    /// Reference to a custom UI
    /// </summary>
    CustomUI = 53,

    /// <summary>
    /// Reference to a value help
    /// </summary>
    ValueHelp = 54,

    /// <summary>
    /// Reference to an OnProcessEndScript
    /// </summary>
    OnProcessEndScript = 55,

    /// <summary>
    /// Reference to an OnLoad script
    /// </summary>
    OnLoad = 56,

    /// <summary>
    /// Reference to an OnUnLoad script
    /// </summary>
    OnUnLoad = 57,

    /// <summary>
    /// Reference to an OnEMail script.
    /// This type will also occur for 'PluginConfiguration' objects.
    /// </summary>
    OnEmail = 58,

    /// <summary>
    /// Reference to an OnConvert script.
    /// This type will also occur for 'PluginConfiguration' objects.
    /// </summary>
    OnConvert = 59,

    /// <summary>
    /// Reference to a system default word template 
    /// </summary>
    SystemDefaultWordTemplate = 60,

    /// <summary>
    /// Reference to an OnGetManualVariable script, used by ODIN Rendition component doctypes.
    /// This type will also occur for 'PluginConfiguration' objects.
    /// </summary>
    OnGetManualVariable = 61,
    
    /// <summary>
    /// Reference to an XsdSetXmlData script
    /// </summary>
    XsdSetXmlData = 62,
    
    /// <summary>
    /// Reference to the first media type of a document type
    /// </summary>
    FirstMediaTypeOfDocType = 63,
    
    /// <summary>
    /// Reference to the middle form of a slot type
    /// </summary>
    MiddleFormOfSlotType = 64,
    
    /// <summary>
    /// Reference to the last media type of a document type
    /// </summary>
    LastMediaTypeOfDocType = 65,
    
    /// <summary>
    /// Reference to the default channel of a correspondence type
    /// </summary>
    DefaultChannelOfCorrespondenceType = 66,
    
    /// <summary>
    /// Reference to the allowed communication channels of a correspondence type
    /// </summary>
    AllowedChannelsOfCorrespondenceType = 67,
    
    /// <summary>
    /// Reference to the slot type of a correspondence type
    /// </summary>
    SlotTypeOfCorrespondenceType = 68,

    /// <summary>
    /// Reference to the overlay of a correspondence type
    /// </summary>
    OverlayOfCorrespondenceType = 69,
    
    /// <summary>
    /// Reference to an application step configuration
    /// </summary>
    ApplicationStepConfig = 70,

    /// <summary>
    /// Reference to an OrganisationalMetadataConfig
    /// </summary>
    OrganisationalMetadataConfig = 71,

    /// <summary>
    /// Reference to the contact configuration of a correspondence type.
    /// Used when exporting, importing and loading data.
    /// </summary>
    ContactConfiguration = 72,
    
    /// <summary>
    /// Reference to a communication step configuration
    /// </summary>
    CommunicationStepConfig = 73,
    
    /// <summary>
    /// Reference to a correspondence rule configuration
    /// </summary>
    CorrespondenceRuleConfig = 74,
    
    /// <summary>
    /// Reference to a RequestAccountingScript
    /// </summary>
    RequestAccountingScript = 75,
    
    /// <summary>
    /// Reference to a CommunicationAccountingScript
    /// </summary>
    CommunicationAccountingScript = 76,

    /// <summary>
    /// Reference to an AccountingDatabase
    /// </summary>
    AccountingDatabase = 77,

    /// <summary>
    /// Reference to a Runtime database
    /// </summary>
    RuntimeDatabase = 78,

    /// <summary>
    /// Reference to an individually related item, such as a system related to another system
    /// </summary>
    Individual = 79,
    Unknown = None,
    Default = None,
    Layout = FolderItem,
    Enterprise = SystemRootFolder,
    MrReferenceTransferJobDoc = CopyJobMember,
    NotDeleted = None,
    // Plain references by name or object id, as the Odin components build them.
    Physical = None,
    CalvetroItem = None,
    WeakLabelAndType = None,
    // The names 019 gives plain references: resolved in the system the process runs in.
    Null = None,
    OId = None,
    Published = None,
    BaselineExactOrPrevious = None
  }


  /// <summary>
  /// Both sort options are descending; None leaves the order unspecified.
  /// </summary>
  public enum RepositoryTransferDetailOrderBy
  {
    None = 0,
    StateDesc = 1,
    ReferenceCountDesc = 2
  }

  public enum RepositoryLockResult
  {
    None = 0,
    GotLock = 1,
    IsAlreadyLocked = 2,
    IsReadOnly = 3
  }

  public enum RepositoryRequiredItemsOption
  {
    Simple = 0,
    Full = 1
  }

  /// <summary>
  /// Values are ordinal and ascending with the version, so comparisons like "at least V5_1_0" work
  /// on the numeric value; append new versions at the end.
  /// </summary>
  public enum RuntimeDatabaseVersion
  {
    V5_0_0 = 0,
    V5_1_0 = 1,
    V5_1_1 = 2,
    // The Odin runtime database versions (ODIN_DATABASE_VERSION).
    V1_0_0 = 3,
    V1_1_0 = 4,
    V1_2_0 = 5,
    // The names 025's views give the versions: the 5.x ranges, the current Odin runtime database
    // (ODIN) and older product lines.
    Version_5_0_3_0_to_5_1_0_0 = V5_0_0,
    Version_5_1_0_1_to_5_1_0_6 = V5_1_0,
    ODIN = V1_2_0,
    ODIN_LP = V1_1_0,
    CalvetroMediaOffice = 6,
    CalvetroMailLetter = 7,
    // The versions on which the stack view offers its lock-based items (free, edit, suspend,
    // set back, unlock), as the process view does on ODIN and ODIN_LP: the Odin runtime database.
    OdysseyIP3EMEAToIP4_2 = ODIN,
    UnknownorLowerThanIP3EMEA = ODIN_LP
  }
  
  /// <summary>
  /// None is -1 so that 0 stays a valid table, MrItem.
  /// </summary>
  public enum RepositoryTable
  {
    None = -1,
    MrItem = 0,
    Attribute = 1,
    RelationAttribute = 2,
    Header = MrItem,
    Details = Attribute,
    // The names the mappers of IxleRen.Common.Foundation give these tables (the last three: none).
    Item = MrItem,
    IetmTable = MrItem,
    MrIteration = MrItem,
    MrHierarchy = MrItem,
    SpecificItem = Attribute,
    SpecificAttribute = Attribute,
    SpecificAttributes = Attribute,
    Attributes = Attribute,
    AttrTable = Attribute,
    MrActivationDefinitionAttr = Attribute,
    MrAliasTableAttr = Attribute,
    MrAnnexAttr = Attribute,
    MrBomChannelAttr = Attribute,
    MrBomConfigurationAttr = Attribute,
    MrBomOverlayAttr = Attribute,
    MrConditionAttr = Attribute,
    MrCustomUIAttr = Attribute,
    MrRoleAttr = Attribute,
    MrScriptAttr = Attribute,
    MrTextContainerAttr = Attribute,
    MrTextWorkVarAttr = Attribute,
    DatabaseAliasAttr = Attribute,
    GroupDefinitionAttr = Attribute,
    SelectionAttr = Attribute,
    MrForm = Attribute,
    MrInputBin = Attribute,
    RelationAttributes = RelationAttribute,
    MrAnnexRelAttr = RelationAttribute,
    Undefined = None,
    Unknown = None,
    NotApplicable = None
  }

  /// <summary>
  /// Flags can be combined, e.g. LogicalDelete | IgnoreProtectFlag = 5; there is no zero member, so
  /// a value of 0 names no option.
  /// </summary>
  [Flags]
  public enum RepositoryDeleteOption
  {
    LogicalDelete = 1,
    FinalDelete = 2,
    IgnoreProtectFlag = 4
  }

  public enum RepositoryMissingRelationInfo
  {
    None = 0,
    OnlyHistoricVersion = 1,
    InheritAttributeIsDifferent = 2,
    OnlyInCurrentVersion = 3
  }

  public enum RepositoryDeletedState
  {
    None = 0,
    Yes = 1,
    No = 2,
    Variable = 3,
    Deleted = Yes,
    NoDeleted = No,
    VariableRelation = Variable
  }

  public enum RepositoryVersionType
  {
    WorkVersion = 0,
    ReleaseVersion = 1
  }

  public enum SearchItemLabelType
  {
    StartsWith = 0,
    Contains = 1,
    EndsWith = 2
  }

  /// <summary>
  /// Called once per object visited when walking a tree of objects.
  /// </summary>
  public delegate void TreeWalkerDelegate(IxleRenAbstractObject calvetroObject);

  /// <summary>
  /// These are the column alias names as they appear in queries; they are lower case except
  /// RevisionNumber, whose leading "@" is part of the alias.
  /// </summary>
  public static class StandardAlias
  {
    public const string ObjectId = "objectid";
    public const string ObjectName = "objectname";
    public const string Description = "description";
    public const string Selection = "selection";
    public const string ParentRelationOid = "parentrelationoid";
    public const string InheritAttributes = "inherit";
    public const string DefaultInheritance = "defaultinheritance";
    public const string ChildId = "childid";
    public const string IsProtected = "protected";
    public const string Context = "context";
    public const string VersionNumber = "vernr";
    public const string VersionLabel = "verlabel";
    public const string RevisionNumber = "@revnr";
    public const string IsDeleted = "isdeleted";
    public const string XsdSchema = "xsdschema";
  }

  public enum XdataDriverType
  {
    Database = 0,
    Sap = 1
  }

  public enum XdataDecoratorMode
  {
    Off = 0,
    Record = 1,
    Playback = 2
  }

  /// <summary>
  /// VersionNumberFactor scales one version part into a combined number, e.g. 3 * 10000 + 5 = 30005
  /// if the second part stays below 10000.
  /// </summary>
  public static class RepositoryVersionConstants
  {
    public const int VersionNumberFactor = 10000;
    /// <summary>
    /// -1 stands for "the current revision" rather than a real revision number, so real revisions
    /// must never be negative.
    /// </summary>
    public const long CurrentRevision = -1;
  }

  public enum XdataRelation
  {
    One2One = 0,
    One2Many = 1
  }

  public enum ValueHelpType
  {
    Unknown = 0,
    Textbox = 1,
    Combobox = 2,
    Calendar = 3,
    SpinEdit = 4,
    OpenFileDialog = 5,
    MaskEdit = 6,
    MultilineTextbox = 7,
    TextBox = Textbox
  }

  public enum RequestType
  {
    ApplicationRequest = 0,
    CorrespondenceRequest = 1,
    ImportRequest = 2,
    // The names 019 gives the request types, and the kinds of correspondence it reads that no
    // request file brings: instructions and the debug input files of the communication step.
    Application = ApplicationRequest,
    Correspondence = CorrespondenceRequest,
    Import = ImportRequest,
    Instruction = 3,
    DebugFromFile = 4,
    NormalFile = 5
  }
}
