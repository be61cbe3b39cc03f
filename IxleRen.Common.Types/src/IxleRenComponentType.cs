/*
 * Numbers each runtime component kind and, for most kinds, names through AssignedLicenseFeature
 * the license feature that kind needs. Members after Distribution are aliases set equal to a
 * primary member, so an alias and its primary are the same value. Enum.ToString or Enum.GetName on
 * such a value may return any of the names that share it. The license attribute sits only on
 * primary declarations, so reflection that looks up a field by one of these names finds the
 * attribute only when that name is the primary.
 */
namespace IxleRen.Common.Types
{
    public enum IxleRenComponentType
    {
        Unknown = 0,

        /// <summary>
        /// Four components need the Xdata feature: DataSelectionManager, XwsDataSelectionManager,
        /// FlatFileConverter and CsvConverter.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        DataSelectionManager = 1,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        XmlProcessingManager = 2,

        /// <summary>
        /// No license attribute here; the same holds for DocumentManager, CalvetroBatchManager,
        /// MwsAssistantManager and Unknown.
        /// </summary>
        DocumentCollectionManager = 3,

        /// <summary>
        /// Values 4 and 6 are skipped: DocumentCollectionManager is 3, Unitimer is 5 and
        /// OdinFilterManager is 7.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Unitimer = 5,

        /// <summary>
        /// Only four Odin-named components need the Odin feature: OdinFilterManager, OdinStream,
        /// OdinStreamPrint and OdinCustomProcess. The other Odin-named components need only Basic.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.Odin)]
        OdinFilterManager = 7,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        VariableObjectDefinition = 8,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        PrintDefinition = 9,

        DocumentManager = 10,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinProcessImport = 11,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinRendition = 12,

        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        XwsDataSelectionManager = 13,

        CalvetroBatchManager = 14,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinPrint = 15,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        MwsActivityStatus = 16,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinDbTasks = 17,

        [AssignedLicenseFeature(LicenseFeature.Odin)]
        OdinStream = 18,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinConvert = 19,

        MwsAssistantManager = 20,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinFileConvert = 21,

        [AssignedLicenseFeature(LicenseFeature.Odin)]
        OdinStreamPrint = 22,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinArchive = 23,

        [AssignedLicenseFeature(LicenseFeature.Odin)]
        OdinCustomProcess = 24,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        OdinEmail = 25,

        /// <summary>
        /// Transfer is the only component tied to ObjectVersioning.
        /// </summary>
        [AssignedLicenseFeature(LicenseFeature.ObjectVersioning)]
        Transfer = 26,

        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        FlatFileConverter = 27,

        [AssignedLicenseFeature(LicenseFeature.Xdata)]
        CsvConverter = 28,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        CCMCore = 29,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Registration = 30,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Communication = 31,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        PrintDelivery = 32,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Bundling = 33,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Stacking = 34,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Streaming = 35,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Conversion = 36,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        XpsConversion = 37,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        ElectronicDelivery = 38,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        GarbageCollection = 39,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Application = 40,

        [AssignedLicenseFeature(LicenseFeature.Basic)]
        Distribution = 41,
        // The names the component mappers of IxleRen.Common.Foundation use for the types above.
        None = Unknown,
        /// <summary>
        /// UnitimerComponent and UniT both equal Unitimer (5), so a switch can use only one of
        /// these three names as a case label; a second one would be a duplicate case.
        /// </summary>
        UnitimerComponent = Unitimer,
        UniT = Unitimer,
        /// <summary>
        /// Two aliases map to 3, so TextDocumentCollectionManager == DocumentCollectionManager is
        /// true.
        /// </summary>
        DocumentCollectionComponent = DocumentCollectionManager,
        TextDocumentCollectionManager = DocumentCollectionManager,
        VariableObjectDefinitionComponent = VariableObjectDefinition,
        XmlProcessorComponent = XmlProcessingManager,
        XmlFileProcessor = XmlProcessingManager,
        SelectionExecuterComponent = DataSelectionManager,
        DataSelection = DataSelectionManager,
        OdinFilterComponent = OdinFilterManager,
        PrintDefinitionComponent = PrintDefinition,
        OdinProcessImportComponent = OdinProcessImport,
        OdinProcessImporter = OdinProcessImport,
        OdinRenditionComponent = OdinRendition,
        CalvetroBatchComponent = CalvetroBatchManager,
        OdinPrintComponent = OdinPrint,
        OdinConvertComponent = OdinConvert,
        OdinStreamComponent = OdinStream,
        MwsActivityStatusComponent = MwsActivityStatus,
        OdinDbTaskComponent = OdinDbTasks,
        /// <summary>
        /// OdinDBTasks and OdinDbTasks differ only in case. They are separate C# names with the
        /// same value 17, and Enum.Parse with ignoreCase yields 17 for either.
        /// </summary>
        OdinDBTasks = OdinDbTasks,
        MwsAssistantComponent = MwsAssistantManager,
        XwsSelectionExecuterComponent = XwsDataSelectionManager,
        OdinFileConvertComponent = OdinFileConvert,
        OdinStreamPrintComponent = OdinStreamPrint,
        OdinArchiveComponent = OdinArchive,
        OdinCustomProcessComponent = OdinCustomProcess,
        OdinEmailComponent = OdinEmail,
        TransferComponent = Transfer,
        FlatFileConverterComponent = FlatFileConverter,
        CsvConverterComponent = CsvConverter,
        CcmComponent = CCMCore,
        /// <summary>
        /// As with OdinDBTasks, this differs from CCMCore only in case and shares its value 29.
        /// </summary>
        CcmCore = CCMCore,
        RegistrationComponent = Registration,
        CommunicationComponent = Communication,
        CCMCommunication = Communication,
        PrintDeliveryComponent = PrintDelivery,
        BundlingComponent = Bundling,
        StackingComponent = Stacking,
        StreamingComponent = Streaming,
        ConversionComponent = Conversion,
        XpsConversionComponent = XpsConversion,
        ElectronicDeliveryComponent = ElectronicDelivery,
        GarbageCollectionComponent = GarbageCollection,
        ApplicationComponent = Application,
        DistributionComponent = Distribution,
        /// <summary>
        /// StandardMSC is the only member in the alias section with a new value. It is 42, one past
        /// Distribution (41), and it has no license attribute.
        /// </summary>
        StandardMSC = 42,
    }
}
