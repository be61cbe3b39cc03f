/*
 * Lists the kinds of script and condition context, each member tagged with attributes that
 * describe it: a ContextDefinition naming a context interface and its assembly, a SupportedPools
 * list, and, on Process and MwsProcess alone, the components and simple or complex activities they
 * offer. Attributes are metadata, so these descriptions take effect only where other code reads
 * them from the enum's fields through reflection. Every member carries SupportedPools; None and
 * Undefined are the only ones without ContextDefinition.
 */
using System.Windows.Forms;

namespace IxleRen.Common.Types
{
  public enum ScriptAndConditionContext
  {
    /// <summary>
    /// Values are explicit and leave gaps at 1 and at 9 to 28, so casting such an integer yields an
    /// unnamed value that has no field and therefore no attributes to read. Renumbering a member
    /// changes which member an integer maps to.
    /// </summary>
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    None = 0,

    /// <summary>
    /// The context interface is named by two strings, full type name then assembly name, rather
    /// than by a typeof reference, so this enum needs no compile-time reference to the assembly
    /// that defines the interface; a typo in either string is not caught by the compiler.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.ITextVariableContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL,BAUSTEIN,BLOCKPOOL,DOKUMENT,DOCUMENTPOOL")]
    TextVariable = 2,

    [ContextDefinition("IxleRen.Common.Types.ITextComponentContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL,BAUSTEIN,BLOCKPOOL,DOKUMENT,DOCUMENTPOOL")]
    TextComponent = 3,

    [ContextDefinition("IxleRen.Common.Types.ITextDocumentContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL,BAUSTEIN,BLOCKPOOL,DOKUMENT,DOCUMENTPOOL")]
    TextDocument = 4,

    /// <summary>
    /// The same pool list as TextVariable, TextComponent and TextDocument minus BAUSTEIN and
    /// BLOCKPOOL.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.IDocumentReferenceContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL,DOKUMENT,DOCUMENTPOOL")]
    TextDocumentReference = 5,

    /// <summary>
    /// From here to CalvetroBatch the pool list narrows to ZUSATZVARIABLEN, SYSTEM and SYSTEMPOOL.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.IDocumentCollectionContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL")]
    TextDocumentCollection = 6,

    [ContextDefinition("IxleRen.Common.Types.ITextSystemNavigationContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL")]
    OnNavigateObject = 7,

    [ContextDefinition("IxleRen.Common.Types.ICalvetroBatchContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL")]
    CalvetroBatch = 8,

    /// <summary>
    /// The only pool list whose first entry is the literal *, written into the same comma-separated
    /// string as the named pools.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.ISelectionQueryScriptContext", "IxleRen.Common.Types")]
    [SupportedPools("*,SYSTEM,SYSTEMPOOL")]
    SelectionQueryScript = 29,

    /// <summary>
    /// Of all members only Process and MwsProcess carry SupportedComponent and activity attributes;
    /// Process lists 34 components and six simple activities, each simple or complex activity
    /// paired with a bitmap file name. The repeated SupportedComponent attribute compiles only
    /// because its attribute class permits multiple uses.
    /// </summary>
    [ContextDefinition("IxleRen.Runtime.Types.IProcessContext", "IxleRen.Runtime.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    [SupportedComponent(IxleRenComponentType.DocumentCollectionManager)]
    [SupportedComponent(IxleRenComponentType.XmlProcessingManager)]
    [SupportedComponent(IxleRenComponentType.DataSelectionManager)]
    [SupportedComponent(IxleRenComponentType.OdinFilterManager)]
    [SupportedComponent(IxleRenComponentType.OdinDbTasks)]
    [SupportedComponent(IxleRenComponentType.OdinProcessImport)]
    [SupportedComponent(IxleRenComponentType.OdinRendition)]
    [SupportedComponent(IxleRenComponentType.XwsDataSelectionManager)]
    [SupportedComponent(IxleRenComponentType.CalvetroBatchManager)]
    [SupportedComponent(IxleRenComponentType.MwsAssistantManager)]
    [SupportedComponent(IxleRenComponentType.OdinPrint)]
    [SupportedComponent(IxleRenComponentType.OdinConvert)]
    [SupportedComponent(IxleRenComponentType.OdinFileConvert)]
    [SupportedComponent(IxleRenComponentType.OdinStream)]
    [SupportedComponent(IxleRenComponentType.OdinStreamPrint)]
    [SupportedComponent(IxleRenComponentType.OdinArchive)]
    [SupportedComponent(IxleRenComponentType.OdinCustomProcess)]
    [SupportedComponent(IxleRenComponentType.OdinEmail)]
    [SupportedComponent(IxleRenComponentType.Transfer)]
    [SupportedComponent(IxleRenComponentType.FlatFileConverter)]
    [SupportedComponent(IxleRenComponentType.CsvConverter)]
    [SupportedComponent(IxleRenComponentType.CCMCore)]
    [SupportedComponent(IxleRenComponentType.Registration)]
    [SupportedComponent(IxleRenComponentType.Communication)]
    [SupportedComponent(IxleRenComponentType.PrintDelivery)]
    [SupportedComponent(IxleRenComponentType.Bundling)]
    [SupportedComponent(IxleRenComponentType.Stacking)]
    [SupportedComponent(IxleRenComponentType.Streaming)]
    [SupportedComponent(IxleRenComponentType.Conversion)]
    [SupportedComponent(IxleRenComponentType.XpsConversion)]
    [SupportedComponent(IxleRenComponentType.ElectronicDelivery)]
    [SupportedComponent(IxleRenComponentType.GarbageCollection)]
    [SupportedComponent(IxleRenComponentType.Application)]
    [SupportedComponent(IxleRenComponentType.Distribution)]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessComment, "notebook.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessCheck, "node.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessCondition, "branch_element.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessInvokeScript, "scroll.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessLoop, "recycle.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessUniTimer, "clock.bmp")]
    [SupportedComplexActivity(ProcessComplexObjectType.IfElseCheck, "branch.bmp")]
    [SupportedComplexActivity(ProcessComplexObjectType.IfOnlyCheck, "branch.bmp")]
    Process = 30,

    /// <summary>
    /// OnError and OnProcessError differ in the interface named and in its assembly,
    /// IxleRen.Common.Types versus IxleRen.Runtime.Types.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.IOnErrorContext", "IxleRen.Common.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OnError = 31,

    [ContextDefinition("IxleRen.Runtime.Types.IOnProcessErrorContext", "IxleRen.Runtime.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OnProcessError = 32,

    [ContextDefinition("IxleRen.Runtime.Types.ITimerContext", "IxleRen.Runtime.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    ProcessTimer = 33,

    /// <summary>
    /// From here through OdinDbTask the type name lies in the IxleRen.Common.Types namespace while
    /// the assembly string is IxleRen.Odin.Interfaces, so namespace and assembly cannot be derived
    /// from each other and both strings must be kept in step with where the interface lives.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.IOdinFilterComponentContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinFilter = 34,
    
    [ContextDefinition("IxleRen.Common.Types.IOdinRenditionComponentContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinRendition = 35,

    /// <summary>
    /// Unlike Process, MwsProcess offers only SYSTEMPOOL, adds MwsActivityStatus, lacks
    /// ProcessUniTimer among its five simple activities, and gives XwsDataSelectionManager a second
    /// argument of 1, the only SupportedComponent here with one.
    /// </summary>
    [ContextDefinition("IxleRen.MWS.Types.IMwsProcessContext", "IxleRen.MWS.Types")]
    [SupportedPools("SYSTEMPOOL")]
    [SupportedComponent(IxleRenComponentType.DataSelectionManager)]
    [SupportedComponent(IxleRenComponentType.OdinProcessImport)]
    [SupportedComponent(IxleRenComponentType.OdinFileConvert)]
    [SupportedComponent(IxleRenComponentType.XwsDataSelectionManager, 1)]
    [SupportedComponent(IxleRenComponentType.DocumentCollectionManager)]
    [SupportedComponent(IxleRenComponentType.MwsActivityStatus)]
    [SupportedComponent(IxleRenComponentType.OdinEmail)]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessComment, "notebook.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessCheck, "node.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessCondition, "branch_element.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessInvokeScript, "scroll.bmp")]
    [SupportedSimpleActivity(IxleRenObjectType.ProcessLoop, "recycle.bmp")]
    [SupportedComplexActivity(ProcessComplexObjectType.IfElseCheck, "branch.bmp")]
    [SupportedComplexActivity(ProcessComplexObjectType.IfOnlyCheck, "branch.bmp")]
    MwsProcess = 36,

    [ContextDefinition("IxleRen.Common.Types.IOdinPrintContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinPrint = 37,

    [ContextDefinition("IxleRen.Common.Types.IOdinStreamContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinStream = 38,

    [ContextDefinition("IxleRen.Common.Types.IOdinStreamDocumentContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinStreamDocument = 39,

    [ContextDefinition("IxleRen.Common.Types.IOdinConvertContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinConvert = 40,

    [ContextDefinition("IxleRen.Common.Types.IOdinStreamPrintContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinStreamPrint = 41,

    [ContextDefinition("IxleRen.Common.Types.IOdinArchiveContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinArchive = 42,

    [ContextDefinition("IxleRen.Common.Types.IOdinCustomProcessContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinCustomProcess = 43,

    [ContextDefinition("IxleRen.Common.Types.IOdinEmailContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinEmail = 44,

    [ContextDefinition("IxleRen.Common.Types.IOdinEmailConvertContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinEmailConvert = 45,

    [ContextDefinition("IxleRen.Common.Types.IOdinStackErrorContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinStackError = 46,

    [ContextDefinition("IxleRen.Common.Types.IOdinDbTaskContext", "IxleRen.Odin.Interfaces")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    OdinDbTask = 47,

    /// <summary>
    /// Back to the seven-entry text pool list of TextVariable, for a context that is not one of the
    /// Text members.
    /// </summary>
    [ContextDefinition("IxleRen.Common.Types.IManualVariableContext", "IxleRen.Common.Types")]
    [SupportedPools("ZUSATZVARIABLEN,SYSTEM,SYSTEMPOOL,BAUSTEIN,BLOCKPOOL,DOKUMENT,DOCUMENTPOOL")]
    ManualVariable = 48,

    [ContextDefinition("IxleRen.Common.Types.IXsdSetXmlDataContext", "IxleRen.Common.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    XsdSetXmlData = 49,
    
    [ContextDefinition("IxleRen.Common.Types.IFlatFileConverterContext", "IxleRen.Common.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    FlatFileConverter = 50,
    
    [ContextDefinition("IxleRen.Common.Types.IRequestAccountingScriptContext", "IxleRen.Common.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    RequestAccounting = 51,
    
    [ContextDefinition("IxleRen.Common.Types.ICommunicationAccountingScriptContext", "IxleRen.Common.Types")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    CommunicationAccounting = 52,

    /// <summary>
    /// From here the type and assembly strings both point into IxleRen.CCM.
    /// </summary>
    [ContextDefinition("IxleRen.CCM.ICcmStreamContext", "IxleRen.CCM")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    StreamingUnit = 53,

    [ContextDefinition("IxleRen.CCM.ICcmPageContext", "IxleRen.CCM")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    StreamingPage = 54,

    [ContextDefinition("IxleRen.CCM.ICcmDistributionContext", "IxleRen.CCM")]
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    StackDistribution = 55,
    /// <summary>
    /// Undefined aliases None at 0 and repeats its SYSTEM,SYSTEMPOOL list, so reflection yields the
    /// same pools whichever of the two names Enum.GetName returns for 0; a pool change on one
    /// should be mirrored on the other to keep that true.
    /// </summary>
    [SupportedPools("SYSTEM,SYSTEMPOOL")]
    Undefined = None
  }
}
