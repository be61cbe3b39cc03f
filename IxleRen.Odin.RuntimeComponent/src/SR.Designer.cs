namespace IxleRen.Odin.RuntimeComponent {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // erneut aus, oder erstellen Sie Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.Culture;
            }
            set {
                global::IxleRen.Odin.RuntimeComponent.SR.Keys.Culture = value;
            }
        }

        internal static string ConverterNotInitializedError {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ConverterNotInitializedError");
            }
        }

        internal static string DONotCreated {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("DONotCreated");
            }
        }

        internal static string EofTrue {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("EofTrue");
            }
        }

        internal static string ErrorColumnStackIdDoesNotExist {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorColumnStackIdDoesNotExist");
            }
        }

        internal static string ErrorDataRowTypeEnvelope {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDataRowTypeEnvelope");
            }
        }

        internal static string ErrorDataRowTypeJob {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDataRowTypeJob");
            }
        }

        internal static string ErrorDBTaskStackIdMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDBTaskStackIdMissing");
            }
        }

        internal static string ErrorEnvCreatorEnvelopeAlreadyInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorEnvelopeAlreadyInitialized");
            }
        }

        internal static string ErrorEnvCreatorEnvelopeNotInitilaized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorEnvelopeNotInitilaized");
            }
        }

        internal static string ErrorEnvCreatorJobSQLHasNoFrom {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorJobSQLHasNoFrom");
            }
        }

        internal static string ErrorEnvCreatorJobSQLHasNoWhere {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorJobSQLHasNoWhere");
            }
        }

        internal static string ErrorEnvCreatorTakeOverFieldsValuesDifferent {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorTakeOverFieldsValuesDifferent");
            }
        }

        internal static string ErrorEnvCreatorTimerNotStarted {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorTimerNotStarted");
            }
        }

        internal static string ErrorFileConvertAlreadyInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileConvertAlreadyInitialized");
            }
        }

        internal static string ErrorFileConvertNoOutputFormat {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileConvertNoOutputFormat");
            }
        }

        internal static string ErrorFileConvertNotInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileConvertNotInitialized");
            }
        }

        internal static string ErrorFileConvertOutputFileNameMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileConvertOutputFileNameMissing");
            }
        }

        internal static string ErrorFileNotExists {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileNotExists");
            }
        }

        internal static string ErrorFilterLoadPrinter {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFilterLoadPrinter");
            }
        }

        internal static string ErrorFirstBinMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFirstBinMissing");
            }
        }

        internal static string ErrorGetUserName {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorGetUserName");
            }
        }

        internal static string ErrorInvalidDocumentClass {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorInvalidDocumentClass");
            }
        }

        internal static string ErrorMailEnumeratorOnlyForEmailPrinter {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorMailEnumeratorOnlyForEmailPrinter");
            }
        }

        internal static string ErrorMailJobEnumeratorOnlyForEmailPrinter {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorMailJobEnumeratorOnlyForEmailPrinter");
            }
        }

        internal static string ErrorNextBinMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorNextBinMissing");
            }
        }

        internal static string ErrorNoPrintJobsForBatchPrint {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorNoPrintJobsForBatchPrint");
            }
        }

        internal static string ErrorPrinterTypeIsUnknown {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrinterTypeIsUnknown");
            }
        }

        internal static string ErrorPrintJobEnumeratorOnlyForOnlinePrinter {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintJobEnumeratorOnlyForOnlinePrinter");
            }
        }

        internal static string ErrorPrintJobMethod {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintJobMethod");
            }
        }

        internal static string ErrorPrintNotAllStackJobsPrinted {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintNotAllStackJobsPrinted");
            }
        }

        internal static string ErrorPrintOutsourcingPrinterNotSupported {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintOutsourcingPrinterNotSupported");
            }
        }

        internal static string ErrorProcessManagerIsNull {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorProcessManagerIsNull");
            }
        }

        internal static string ErrorSplitting {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorSplitting");
            }
        }

        internal static string ErrorStackHasEnvelopesMethod {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackHasEnvelopesMethod");
            }
        }

        internal static string ErrorStackHasNoEnvelopes {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackHasNoEnvelopes");
            }
        }

        internal static string ErrorStackWork {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackWork");
            }
        }

        internal static string ErrorStreamingDifferentPrinter {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamingDifferentPrinter");
            }
        }

        internal static string ErrorStreamNotInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamNotInitialized");
            }
        }

        internal static string ErrorStreamPrintNoPrinterLoaded {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamPrintNoPrinterLoaded");
            }
        }

        internal static string ErrorWrongDocumentType {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorWrongDocumentType");
            }
        }

        internal static string FirstInputBin {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("FirstInputBin");
            }
        }

        internal static string InternalEof {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("InternalEof");
            }
        }

        internal static string JobTableNotExisting {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("JobTableNotExisting");
            }
        }

        internal static string MessageTextArchive {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("MessageTextArchive");
            }
        }

        internal static string MessageTextOnlinePrint {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("MessageTextOnlinePrint");
            }
        }

        internal static string MessageTextStream {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("MessageTextStream");
            }
        }

        internal static string NextInputBin {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("NextInputBin");
            }
        }

        internal static string NoControlBreakFields {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("NoControlBreakFields");
            }
        }

        internal static string PostageDefinitionNotDefined {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PostageDefinitionNotDefined");
            }
        }

        internal static string PrinterNameParameterIsMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterNameParameterIsMissing");
            }
        }

        internal static string PrinterNotDefined {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterNotDefined");
            }
        }

        internal static string PrinterTypeParameterIsMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterTypeParameterIsMissing");
            }
        }

        internal static string ProcessSelectIsMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ProcessSelectIsMissing");
            }
        }

        internal static string SetBackStackMessage {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("SetBackStackMessage");
            }
        }

        internal static string StackAlreadyInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackAlreadyInitialized");
            }
        }

        internal static string StackWorkOk {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackWorkOk");
            }
        }

        internal static string StartTransactionMissing {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StartTransactionMissing");
            }
        }

        internal static string StreamNoDocumentAvailable {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamNoDocumentAvailable");
            }
        }

        internal static string StreamNotInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamNotInitialized");
            }
        }

        internal static string StreamPrinterNotInitializedError {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamPrinterNotInitializedError");
            }
        }

        internal static string TimerAlreadyStarted {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TimerAlreadyStarted");
            }
        }

        internal static string TraceErrorStreamFileNotExist {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceErrorStreamFileNotExist");
            }
        }

        internal static string TraceErrorStreamPrintGetPrinterName {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceErrorStreamPrintGetPrinterName");
            }
        }

        internal static string TraceInfoCreateDocumentEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateDocumentEnumerator");
            }
        }

        internal static string TraceInfoCreateEnvelopeEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateEnvelopeEnumerator");
            }
        }

        internal static string TraceInfoCreateJobEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateJobEnumerator");
            }
        }

        internal static string TraceInfoCreateMailEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateMailEnumerator");
            }
        }

        internal static string TraceInfoCreateMailJobEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateMailJobEnumerator");
            }
        }

        internal static string TraceInfoCreatePrinterEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreatePrinterEnumerator");
            }
        }

        internal static string TraceInfoCreatePrintJobEnumerator {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreatePrintJobEnumerator");
            }
        }

        internal static string TraceInfoDbTaskDeleteProcessStart {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteProcessStart");
            }
        }

        internal static string TraceInfoDbTaskDeleteStackSelectStandard {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteStackSelectStandard");
            }
        }

        internal static string TraceInfoDbTaskDeleteStackStart {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteStackStart");
            }
        }

        internal static string TraceInfoDbTaskNoRecordFound {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskNoRecordFound");
            }
        }

        internal static string TraceInfoDbTaskSetBackStackStart {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskSetBackStackStart");
            }
        }

        internal static string TraceInfoDeactivateAllPrintManagerEx {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDeactivateAllPrintManagerEx");
            }
        }

        internal static string TraceInfoDocFileConvertEnd {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDocFileConvertEnd");
            }
        }

        internal static string TraceInfoFinalizeStream {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFinalizeStream");
            }
        }

        internal static string TraceInfoGetNextStack {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoGetNextStack");
            }
        }

        internal static string TraceInfoInitializeExtendedText {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeExtendedText");
            }
        }

        internal static string TraceInfoInitializeStream {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeStream");
            }
        }

        internal static string TraceInfoInitializeStreming {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeStreming");
            }
        }

        internal static string TraceInfoInitializeVirtualDatabase {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeVirtualDatabase");
            }
        }

        internal static string TraceInfoNoStackFound {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoNoStackFound");
            }
        }

        internal static string TraceInfoXcpInitialized {
            get {
                return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoXcpInitialized");
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AnnexAlreadyAdded ähnelt.
        /// </summary>
        internal static string AnnexAlreadyAdded(string name, int bin, string FoundAnnexName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("AnnexAlreadyAdded", new object[] {
                        name,
                        bin,
                        FoundAnnexName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AnnexNotExisting ähnelt.
        /// </summary>
        internal static string AnnexNotExisting(string annex, long jobid) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("AnnexNotExisting", new object[] {
                        annex,
                        jobid});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BinNotFound ähnelt.
        /// </summary>
        internal static string BinNotFound(int bin) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("BinNotFound", new object[] {
                        bin});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ConvertDocument ähnelt.
        /// </summary>
        internal static string ConvertDocument(string id, string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ConvertDocument", new object[] {
                        id,
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ConvertDocumentIgnored ähnelt.
        /// </summary>
        internal static string ConvertDocumentIgnored(string id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ConvertDocumentIgnored", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ConvertedDocument ähnelt.
        /// </summary>
        internal static string ConvertedDocument(string id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ConvertedDocument", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CouldNotResolveVariable ähnelt.
        /// </summary>
        internal static string CouldNotResolveVariable(string varName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("CouldNotResolveVariable", new object[] {
                        varName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorAddBatchPrintJob ähnelt.
        /// </summary>
        internal static string ErrorAddBatchPrintJob(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorAddBatchPrintJob", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorArchiveJob ähnelt.
        /// </summary>
        internal static string ErrorArchiveJob(string id, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorArchiveJob", new object[] {
                        id,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorArchiveJobs ähnelt.
        /// </summary>
        internal static string ErrorArchiveJobs(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorArchiveJobs", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorConvertDocument ähnelt.
        /// </summary>
        internal static string ErrorConvertDocument(string docInfo, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorConvertDocument", new object[] {
                        docInfo,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorConvertDocumentDoc ähnelt.
        /// </summary>
        internal static string ErrorConvertDocumentDoc(string docInfo, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorConvertDocumentDoc", new object[] {
                        docInfo,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorConvertDocumentXDoc ähnelt.
        /// </summary>
        internal static string ErrorConvertDocumentXDoc(string docInfo, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorConvertDocumentXDoc", new object[] {
                        docInfo,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorConvertEnd ähnelt.
        /// </summary>
        internal static string ErrorConvertEnd(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorConvertEnd", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorConvertInitialize ähnelt.
        /// </summary>
        internal static string ErrorConvertInitialize(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorConvertInitialize", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorCreateDirectory ähnelt.
        /// </summary>
        internal static string ErrorCreateDirectory(string dir, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorCreateDirectory", new object[] {
                        dir,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorCreateRenditionForProcess ähnelt.
        /// </summary>
        internal static string ErrorCreateRenditionForProcess(string processId, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorCreateRenditionForProcess", new object[] {
                        processId,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorCustomProcessJob ähnelt.
        /// </summary>
        internal static string ErrorCustomProcessJob(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorCustomProcessJob", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorCustomProcessJobs ähnelt.
        /// </summary>
        internal static string ErrorCustomProcessJobs(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorCustomProcessJobs", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskDeleteProcess ähnelt.
        /// </summary>
        internal static string ErrorDbTaskDeleteProcess(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskDeleteProcess", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskDeleteStack ähnelt.
        /// </summary>
        internal static string ErrorDbTaskDeleteStack(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskDeleteStack", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskSetBackStack ähnelt.
        /// </summary>
        internal static string ErrorDbTaskSetBackStack(string text, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskSetBackStack", new object[] {
                        text,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskSetBackStackException ähnelt.
        /// </summary>
        internal static string ErrorDbTaskSetBackStackException(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskSetBackStackException", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskSetBackStackUnlock ähnelt.
        /// </summary>
        internal static string ErrorDbTaskSetBackStackUnlock(string text, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskSetBackStackUnlock", new object[] {
                        text,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDbTaskStackUnlock ähnelt.
        /// </summary>
        internal static string ErrorDbTaskStackUnlock(string text, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDbTaskStackUnlock", new object[] {
                        text,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDeleteStack ähnelt.
        /// </summary>
        internal static string ErrorDeleteStack(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDeleteStack", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorDocumentEnumerator ähnelt.
        /// </summary>
        internal static string ErrorDocumentEnumerator(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorDocumentEnumerator", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEmailLoadCertificate ähnelt.
        /// </summary>
        internal static string ErrorEmailLoadCertificate(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEmailLoadCertificate", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEmailSend ähnelt.
        /// </summary>
        internal static string ErrorEmailSend(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEmailSend", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEmailSettings ähnelt.
        /// </summary>
        internal static string ErrorEmailSettings(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEmailSettings", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorAnnexNotFound ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorAnnexNotFound(string annexName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorAnnexNotFound", new object[] {
                        annexName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorCalculateEnvDesc ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorCalculateEnvDesc(decimal weight) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorCalculateEnvDesc", new object[] {
                        weight});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorFieldNotFound ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorFieldNotFound(string fieldName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorFieldNotFound", new object[] {
                        fieldName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorJobColumnNotExist ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorJobColumnNotExist(string columnName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorJobColumnNotExist", new object[] {
                        columnName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorPostageDefinitionNotFound ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorPostageDefinitionNotFound(string name) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorPostageDefinitionNotFound", new object[] {
                        name});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvCreatorTakeOverField ähnelt.
        /// </summary>
        internal static string ErrorEnvCreatorTakeOverField(string fieldName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvCreatorTakeOverField", new object[] {
                        fieldName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorEnvelopesCount ähnelt.
        /// </summary>
        internal static string ErrorEnvelopesCount(int count, long stackId, string fieldName, int envCount) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorEnvelopesCount", new object[] {
                        count,
                        stackId,
                        fieldName,
                        envCount});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorExecuteBatchPrint ähnelt.
        /// </summary>
        internal static string ErrorExecuteBatchPrint(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorExecuteBatchPrint", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorExecuteScript ähnelt.
        /// </summary>
        internal static string ErrorExecuteScript(string label, string @event, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorExecuteScript", new object[] {
                        label,
                        @event,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorFileNotExist ähnelt.
        /// </summary>
        internal static string ErrorFileNotExist(string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFileNotExist", new object[] {
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorFinalize ähnelt.
        /// </summary>
        internal static string ErrorFinalize(string name, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorFinalize", new object[] {
                        name,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorGetEnumerator ähnelt.
        /// </summary>
        internal static string ErrorGetEnumerator(string enumerator, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorGetEnumerator", new object[] {
                        enumerator,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorGetPageCountRendition ähnelt.
        /// </summary>
        internal static string ErrorGetPageCountRendition(long jobId, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorGetPageCountRendition", new object[] {
                        jobId,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorInitializeBatchPrint ähnelt.
        /// </summary>
        internal static string ErrorInitializeBatchPrint(string printerName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorInitializeBatchPrint", new object[] {
                        printerName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorInitializeStack ähnelt.
        /// </summary>
        internal static string ErrorInitializeStack(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorInitializeStack", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorInitializeStream ähnelt.
        /// </summary>
        internal static string ErrorInitializeStream(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorInitializeStream", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorInitializeVirtualDatabase ähnelt.
        /// </summary>
        internal static string ErrorInitializeVirtualDatabase(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorInitializeVirtualDatabase", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorJobPrinterNameMissing ähnelt.
        /// </summary>
        internal static string ErrorJobPrinterNameMissing(string jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorJobPrinterNameMissing", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorJobsCount ähnelt.
        /// </summary>
        internal static string ErrorJobsCount(int count, long stackId, string fieldName, int envCount) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorJobsCount", new object[] {
                        count,
                        stackId,
                        fieldName,
                        envCount});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorLoadAnnex ähnelt.
        /// </summary>
        internal static string ErrorLoadAnnex(string annex, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorLoadAnnex", new object[] {
                        annex,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorLoadDocument ähnelt.
        /// </summary>
        internal static string ErrorLoadDocument(string document, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorLoadDocument", new object[] {
                        document,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorLoadXpsFile ähnelt.
        /// </summary>
        internal static string ErrorLoadXpsFile(string fileName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorLoadXpsFile", new object[] {
                        fileName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPageCountDifferent ähnelt.
        /// </summary>
        internal static string ErrorPageCountDifferent(string jobId, string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPageCountDifferent", new object[] {
                        jobId,
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintBatchPrint ähnelt.
        /// </summary>
        internal static string ErrorPrintBatchPrint(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintBatchPrint", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintBatchPrintAlreadyInitialized ähnelt.
        /// </summary>
        internal static string ErrorPrintBatchPrintAlreadyInitialized(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintBatchPrintAlreadyInitialized", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintBatchPrintNotExecuted ähnelt.
        /// </summary>
        internal static string ErrorPrintBatchPrintNotExecuted(string printers) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintBatchPrintNotExecuted", new object[] {
                        printers});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintBatchPrintNotInitialized ähnelt.
        /// </summary>
        internal static string ErrorPrintBatchPrintNotInitialized(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintBatchPrintNotInitialized", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintDocuments ähnelt.
        /// </summary>
        internal static string ErrorPrintDocuments(string printerName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintDocuments", new object[] {
                        printerName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorPrintJobAlreadyAdded ähnelt.
        /// </summary>
        internal static string ErrorPrintJobAlreadyAdded(string id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorPrintJobAlreadyAdded", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorRenditionNextProcess ähnelt.
        /// </summary>
        internal static string ErrorRenditionNextProcess(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorRenditionNextProcess", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorRenditionNextProcessEx ähnelt.
        /// </summary>
        internal static string ErrorRenditionNextProcessEx(string processId, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorRenditionNextProcessEx", new object[] {
                        processId,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorRenditionSetDirectPrintStackType ähnelt.
        /// </summary>
        internal static string ErrorRenditionSetDirectPrintStackType(string stackType, int stackTypeId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorRenditionSetDirectPrintStackType", new object[] {
                        stackType,
                        stackTypeId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStackHasNoJobsOrEnvelopes ähnelt.
        /// </summary>
        internal static string ErrorStackHasNoJobsOrEnvelopes(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackHasNoJobsOrEnvelopes", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStackIsNotInitialized ähnelt.
        /// </summary>
        internal static string ErrorStackIsNotInitialized(string name) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackIsNotInitialized", new object[] {
                        name});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStackLoadError ähnelt.
        /// </summary>
        internal static string ErrorStackLoadError(string id, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackLoadError", new object[] {
                        id,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStackStateIsNotDeleteOrHolded ähnelt.
        /// </summary>
        internal static string ErrorStackStateIsNotDeleteOrHolded(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStackStateIsNotDeleteOrHolded", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamAddAdditionalDocument ähnelt.
        /// </summary>
        internal static string ErrorStreamAddAdditionalDocument(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamAddAdditionalDocument", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamAddDocument ähnelt.
        /// </summary>
        internal static string ErrorStreamAddDocument(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamAddDocument", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamCreateDescriptionFile ähnelt.
        /// </summary>
        internal static string ErrorStreamCreateDescriptionFile(string fileName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamCreateDescriptionFile", new object[] {
                        fileName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamCreateOutputfile ähnelt.
        /// </summary>
        internal static string ErrorStreamCreateOutputfile(string fileName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamCreateOutputfile", new object[] {
                        fileName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamCreateVirtualDatabase ähnelt.
        /// </summary>
        internal static string ErrorStreamCreateVirtualDatabase(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamCreateVirtualDatabase", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamEnd ähnelt.
        /// </summary>
        internal static string ErrorStreamEnd(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamEnd", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamingCreateDocument ähnelt.
        /// </summary>
        internal static string ErrorStreamingCreateDocument(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamingCreateDocument", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamingGetVirtualBinList ähnelt.
        /// </summary>
        internal static string ErrorStreamingGetVirtualBinList(string printerName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamingGetVirtualBinList", new object[] {
                        printerName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamInitializeExtendedText ähnelt.
        /// </summary>
        internal static string ErrorStreamInitializeExtendedText(string objName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamInitializeExtendedText", new object[] {
                        objName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamInitializeOmr ähnelt.
        /// </summary>
        internal static string ErrorStreamInitializeOmr(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamInitializeOmr", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamInitializeOmrEx ähnelt.
        /// </summary>
        internal static string ErrorStreamInitializeOmrEx(string omr, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamInitializeOmrEx", new object[] {
                        omr,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamPrintDocument ähnelt.
        /// </summary>
        internal static string ErrorStreamPrintDocument(string id, string fileName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamPrintDocument", new object[] {
                        id,
                        fileName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamPrintInitializePrintManager ähnelt.
        /// </summary>
        internal static string ErrorStreamPrintInitializePrintManager(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamPrintInitializePrintManager", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorStreamPrintNotAOutsourcingPrinter ähnelt.
        /// </summary>
        internal static string ErrorStreamPrintNotAOutsourcingPrinter(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorStreamPrintNotAOutsourcingPrinter", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorUpdateJobs ähnelt.
        /// </summary>
        internal static string ErrorUpdateJobs(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorUpdateJobs", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorUpdateStack ähnelt.
        /// </summary>
        internal static string ErrorUpdateStack(string Id, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorUpdateStack", new object[] {
                        Id,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ErrorWriteAdditionalInformation ähnelt.
        /// </summary>
        internal static string ErrorWriteAdditionalInformation(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ErrorWriteAdditionalInformation", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FilterParameterIsMissing ähnelt.
        /// </summary>
        internal static string FilterParameterIsMissing(string paramName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("FilterParameterIsMissing", new object[] {
                        paramName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die InitializePrintManagerError ähnelt.
        /// </summary>
        internal static string InitializePrintManagerError(string printerName, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("InitializePrintManagerError", new object[] {
                        printerName,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die InvalidParameterType ähnelt.
        /// </summary>
        internal static string InvalidParameterType(string parameterName, string correctTypeName, string wrongTypeName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("InvalidParameterType", new object[] {
                        parameterName,
                        correctTypeName,
                        wrongTypeName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JobHasNoDocumentFile ähnelt.
        /// </summary>
        internal static string JobHasNoDocumentFile(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("JobHasNoDocumentFile", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JobHasNoDocumentType ähnelt.
        /// </summary>
        internal static string JobHasNoDocumentType(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("JobHasNoDocumentType", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die JobHasNoFormOId ähnelt.
        /// </summary>
        internal static string JobHasNoFormOId(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("JobHasNoFormOId", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MessageTextCustomProcess ähnelt.
        /// </summary>
        internal static string MessageTextCustomProcess(int customProcessId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("MessageTextCustomProcess", new object[] {
                        customProcessId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NoDatabaseAlias ähnelt.
        /// </summary>
        internal static string NoDatabaseAlias(string componentName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("NoDatabaseAlias", new object[] {
                        componentName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NoEnvelopeFoundForWeight ähnelt.
        /// </summary>
        internal static string NoEnvelopeFoundForWeight(decimal weight) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("NoEnvelopeFoundForWeight", new object[] {
                        weight});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotInJobTable ähnelt.
        /// </summary>
        internal static string NotInJobTable(string GroupFieldName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("NotInJobTable", new object[] {
                        GroupFieldName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ObsoleteParameter ähnelt.
        /// </summary>
        internal static string ObsoleteParameter(string parameterName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ObsoleteParameter", new object[] {
                        parameterName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OdjFormIsEmpty ähnelt.
        /// </summary>
        internal static string OdjFormIsEmpty(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("OdjFormIsEmpty", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OdjPageCountIsInvalid ähnelt.
        /// </summary>
        internal static string OdjPageCountIsInvalid(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("OdjPageCountIsInvalid", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ParameterReplacedByMethod ähnelt.
        /// </summary>
        internal static string ParameterReplacedByMethod(string parameterName, string methodName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ParameterReplacedByMethod", new object[] {
                        parameterName,
                        methodName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ParamIsNullOrEmpty ähnelt.
        /// </summary>
        internal static string ParamIsNullOrEmpty(string paramName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ParamIsNullOrEmpty", new object[] {
                        paramName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PrinterNameNotFound ähnelt.
        /// </summary>
        internal static string PrinterNameNotFound(string name, string typeName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterNameNotFound", new object[] {
                        name,
                        typeName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PrinterNotAvailableError ähnelt.
        /// </summary>
        internal static string PrinterNotAvailableError(string printer) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterNotAvailableError", new object[] {
                        printer});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PrinterOIdNotFound ähnelt.
        /// </summary>
        internal static string PrinterOIdNotFound(string oid) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("PrinterOIdNotFound", new object[] {
                        oid});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProcessHasNoJobs ähnelt.
        /// </summary>
        internal static string ProcessHasNoJobs(string processId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ProcessHasNoJobs", new object[] {
                        processId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ProcessIsLocked ähnelt.
        /// </summary>
        internal static string ProcessIsLocked(string processId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("ProcessIsLocked", new object[] {
                        processId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackHasNoJobs ähnelt.
        /// </summary>
        internal static string StackHasNoJobs(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackHasNoJobs", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackHasWrongStatus ähnelt.
        /// </summary>
        internal static string StackHasWrongStatus(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackHasWrongStatus", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackHasWrongType ähnelt.
        /// </summary>
        internal static string StackHasWrongType(long stackId, int stackType) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackHasWrongType", new object[] {
                        stackId,
                        stackType});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackId ähnelt.
        /// </summary>
        internal static string StackId(string id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackId", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackInitializeError ähnelt.
        /// </summary>
        internal static string StackInitializeError(string id, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackInitializeError", new object[] {
                        id,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackUpdateError ähnelt.
        /// </summary>
        internal static string StackUpdateError(string id, string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackUpdateError", new object[] {
                        id,
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StackWorkFailed ähnelt.
        /// </summary>
        internal static string StackWorkFailed(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StackWorkFailed", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StatementParameterIsMissing ähnelt.
        /// </summary>
        internal static string StatementParameterIsMissing(string paramName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StatementParameterIsMissing", new object[] {
                        paramName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamErrorInputBins ähnelt.
        /// </summary>
        internal static string StreamErrorInputBins(string bin) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamErrorInputBins", new object[] {
                        bin});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamErrorRenditionNotFound ähnelt.
        /// </summary>
        internal static string StreamErrorRenditionNotFound(string fileName, long id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamErrorRenditionNotFound", new object[] {
                        fileName,
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamErrorStreamDocument ähnelt.
        /// </summary>
        internal static string StreamErrorStreamDocument(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamErrorStreamDocument", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamErrorStreamDocuments ähnelt.
        /// </summary>
        internal static string StreamErrorStreamDocuments(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamErrorStreamDocuments", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamJobHasNoPrinterName ähnelt.
        /// </summary>
        internal static string StreamJobHasNoPrinterName(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamJobHasNoPrinterName", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StreamStackHasNoEnvelope ähnelt.
        /// </summary>
        internal static string StreamStackHasNoEnvelope(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("StreamStackHasNoEnvelope", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceErrorNoPrinterDefined ähnelt.
        /// </summary>
        internal static string TraceErrorNoPrinterDefined(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceErrorNoPrinterDefined", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceExceptionGetNextStackEx ähnelt.
        /// </summary>
        internal static string TraceExceptionGetNextStackEx(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceExceptionGetNextStackEx", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceExceptionInitializeStreamingFailed ähnelt.
        /// </summary>
        internal static string TraceExceptionInitializeStreamingFailed(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceExceptionInitializeStreamingFailed", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceExceptionInitilaizePrinter ähnelt.
        /// </summary>
        internal static string TraceExceptionInitilaizePrinter(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceExceptionInitilaizePrinter", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoAddBatchPrintJob ähnelt.
        /// </summary>
        internal static string TraceInfoAddBatchPrintJob(string jobId, string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoAddBatchPrintJob", new object[] {
                        jobId,
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoCreateDirectory ähnelt.
        /// </summary>
        internal static string TraceInfoCreateDirectory(string dir) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateDirectory", new object[] {
                        dir});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoCreateJobEnvEnumerator ähnelt.
        /// </summary>
        internal static string TraceInfoCreateJobEnvEnumerator(string envId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoCreateJobEnvEnumerator", new object[] {
                        envId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskDeleteProcess ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskDeleteProcess(string processId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteProcess", new object[] {
                        processId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskDeleteProcessStatement ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskDeleteProcessStatement(string sql) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteProcessStatement", new object[] {
                        sql});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskDeleteProcessSummary ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskDeleteProcessSummary(int count, long ms) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteProcessSummary", new object[] {
                        count,
                        ms});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskDeleteStackCustomSelect ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskDeleteStackCustomSelect(string sql) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteStackCustomSelect", new object[] {
                        sql});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskDeleteStackSummary ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskDeleteStackSummary(long ms) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskDeleteStackSummary", new object[] {
                        ms});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskProcessingStack ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskProcessingStack(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskProcessingStack", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskSetBackStack ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskSetBackStack(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskSetBackStack", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDbTaskSetBackStackSummary ähnelt.
        /// </summary>
        internal static string TraceInfoDbTaskSetBackStackSummary(long ms) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDbTaskSetBackStackSummary", new object[] {
                        ms});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDeactivateAllPrintManager ähnelt.
        /// </summary>
        internal static string TraceInfoDeactivateAllPrintManager(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDeactivateAllPrintManager", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoDeactivatePrintManager ähnelt.
        /// </summary>
        internal static string TraceInfoDeactivatePrintManager(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoDeactivatePrintManager", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoErrorDbTaskDeleteProcess ähnelt.
        /// </summary>
        internal static string TraceInfoErrorDbTaskDeleteProcess(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoErrorDbTaskDeleteProcess", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoErrorInitializePrintManager ähnelt.
        /// </summary>
        internal static string TraceInfoErrorInitializePrintManager(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoErrorInitializePrintManager", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoErrorPrint ähnelt.
        /// </summary>
        internal static string TraceInfoErrorPrint(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoErrorPrint", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoExecuteBatchPrint ähnelt.
        /// </summary>
        internal static string TraceInfoExecuteBatchPrint(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoExecuteBatchPrint", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertCreateDirectory ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertCreateDirectory(string dirName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertCreateDirectory", new object[] {
                        dirName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertDocStart ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertDocStart(int wordRestart, bool showWord) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertDocStart", new object[] {
                        wordRestart,
                        showWord});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertDokument ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertDokument(string docName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertDokument", new object[] {
                        docName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertDokumentDone ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertDokumentDone(string docName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertDokumentDone", new object[] {
                        docName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertEnd ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertEnd(int count) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertEnd", new object[] {
                        count});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertLoadDokument ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertLoadDokument(string filename) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertLoadDokument", new object[] {
                        filename});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertSingleDokument ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertSingleDokument(string docName, string outputFileName, string outputFormat, bool singlePage) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertSingleDokument", new object[] {
                        docName,
                        outputFileName,
                        outputFormat,
                        singlePage});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertSingleDokumentDone ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertSingleDokumentDone(string docName, string outputFileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertSingleDokumentDone", new object[] {
                        docName,
                        outputFileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFileConvertStart ähnelt.
        /// </summary>
        internal static string TraceInfoFileConvertStart(string outputFile, string outputFormat, bool singlePage) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFileConvertStart", new object[] {
                        outputFile,
                        outputFormat,
                        singlePage});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFinalizeStackPrint ähnelt.
        /// </summary>
        internal static string TraceInfoFinalizeStackPrint(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFinalizeStackPrint", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoFoundStack ähnelt.
        /// </summary>
        internal static string TraceInfoFoundStack(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoFoundStack", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializeBatchPrint ähnelt.
        /// </summary>
        internal static string TraceInfoInitializeBatchPrint(string printerName, bool useOneSpoolFile) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeBatchPrint", new object[] {
                        printerName,
                        useOneSpoolFile});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializeConverter ähnelt.
        /// </summary>
        internal static string TraceInfoInitializeConverter(string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeConverter", new object[] {
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializedConvert ähnelt.
        /// </summary>
        internal static string TraceInfoInitializedConvert(string outputFormat) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializedConvert", new object[] {
                        outputFormat});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializePrintManager ähnelt.
        /// </summary>
        internal static string TraceInfoInitializePrintManager(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializePrintManager", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializeStack ähnelt.
        /// </summary>
        internal static string TraceInfoInitializeStack(string name, string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeStack", new object[] {
                        name,
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInitializeStreamPrint ähnelt.
        /// </summary>
        internal static string TraceInfoInitializeStreamPrint(string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInitializeStreamPrint", new object[] {
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoInvokeScript ähnelt.
        /// </summary>
        internal static string TraceInfoInvokeScript(string @event, string scriptName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoInvokeScript", new object[] {
                        @event,
                        scriptName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoLoadEnvelopeJobs ähnelt.
        /// </summary>
        internal static string TraceInfoLoadEnvelopeJobs(long envelopeId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoLoadEnvelopeJobs", new object[] {
                        envelopeId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoLoadStack ähnelt.
        /// </summary>
        internal static string TraceInfoLoadStack(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoLoadStack", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoLoadStackEnvelopes ähnelt.
        /// </summary>
        internal static string TraceInfoLoadStackEnvelopes(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoLoadStackEnvelopes", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoLoadStackJobs ähnelt.
        /// </summary>
        internal static string TraceInfoLoadStackJobs(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoLoadStackJobs", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoPrinterDeactivated ähnelt.
        /// </summary>
        internal static string TraceInfoPrinterDeactivated(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoPrinterDeactivated", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoPrintJobOnPrinter ähnelt.
        /// </summary>
        internal static string TraceInfoPrintJobOnPrinter(string jobId, string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoPrintJobOnPrinter", new object[] {
                        jobId,
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoPrintNextJob ähnelt.
        /// </summary>
        internal static string TraceInfoPrintNextJob(string printerName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoPrintNextJob", new object[] {
                        printerName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoProcessEnvelope ähnelt.
        /// </summary>
        internal static string TraceInfoProcessEnvelope(string envId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoProcessEnvelope", new object[] {
                        envId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoProcessEnvelopeJob ähnelt.
        /// </summary>
        internal static string TraceInfoProcessEnvelopeJob(string envId, string jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoProcessEnvelopeJob", new object[] {
                        envId,
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoProcessFileImported ähnelt.
        /// </summary>
        internal static string TraceInfoProcessFileImported(string processFile) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoProcessFileImported", new object[] {
                        processFile});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoProcessJob ähnelt.
        /// </summary>
        internal static string TraceInfoProcessJob(string jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoProcessJob", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStackObjectSqlLookupTableLoadError ähnelt.
        /// </summary>
        internal static string TraceInfoStackObjectSqlLookupTableLoadError(string lookupTableName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStackObjectSqlLookupTableLoadError", new object[] {
                        lookupTableName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStackObjectSqlLookupTableNotFound ähnelt.
        /// </summary>
        internal static string TraceInfoStackObjectSqlLookupTableNotFound(string lookupTableName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStackObjectSqlLookupTableNotFound", new object[] {
                        lookupTableName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStackUpdate ähnelt.
        /// </summary>
        internal static string TraceInfoStackUpdate(long id, string state) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStackUpdate", new object[] {
                        id,
                        state});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStartPrint ähnelt.
        /// </summary>
        internal static string TraceInfoStartPrint(string printerName, int jobCount) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStartPrint", new object[] {
                        printerName,
                        jobCount});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamDocument ähnelt.
        /// </summary>
        internal static string TraceInfoStreamDocument(long id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamDocument", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamEnvelopeOk ähnelt.
        /// </summary>
        internal static string TraceInfoStreamEnvelopeOk(long id) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamEnvelopeOk", new object[] {
                        id});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingCreateDocument ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingCreateDocument(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingCreateDocument", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingEnd ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingEnd(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingEnd", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingEndEnvelope ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingEndEnvelope(string envId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingEndEnvelope", new object[] {
                        envId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingEndJob ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingEndJob(string jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingEndJob", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingStart ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingStart(long stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingStart", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingStartEnvelope ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingStartEnvelope(long envId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingStartEnvelope", new object[] {
                        envId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamingStartJob ähnelt.
        /// </summary>
        internal static string TraceInfoStreamingStartJob(long jobId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamingStartJob", new object[] {
                        jobId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamInitializeOmr ähnelt.
        /// </summary>
        internal static string TraceInfoStreamInitializeOmr(string omr) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamInitializeOmr", new object[] {
                        omr});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoStreamPrintDocument ähnelt.
        /// </summary>
        internal static string TraceInfoStreamPrintDocument(string id, string fileName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoStreamPrintDocument", new object[] {
                        id,
                        fileName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoUpdateJobs ähnelt.
        /// </summary>
        internal static string TraceInfoUpdateJobs(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoUpdateJobs", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceInfoUpdateStack ähnelt.
        /// </summary>
        internal static string TraceInfoUpdateStack(string stackId) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceInfoUpdateStack", new object[] {
                        stackId});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceWarningOmrLookuptableMissing ähnelt.
        /// </summary>
        internal static string TraceWarningOmrLookuptableMissing(string omr) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceWarningOmrLookuptableMissing", new object[] {
                        omr});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceWarningOmrNoSettingsInLookuptable ähnelt.
        /// </summary>
        internal static string TraceWarningOmrNoSettingsInLookuptable(string omr, string lookup) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceWarningOmrNoSettingsInLookuptable", new object[] {
                        omr,
                        lookup});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TraceWarningOmrSettingsIncomplete ähnelt.
        /// </summary>
        internal static string TraceWarningOmrSettingsIncomplete(string omr, string missing) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("TraceWarningOmrSettingsIncomplete", new object[] {
                        omr,
                        missing});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UnknownColumnName ähnelt.
        /// </summary>
        internal static string UnknownColumnName(string columnName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("UnknownColumnName", new object[] {
                        columnName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UnknownParamterName ähnelt.
        /// </summary>
        internal static string UnknownParamterName(string unknownParameterName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("UnknownParamterName", new object[] {
                        unknownParameterName});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UpdateParameterHasWrongFormat ähnelt.
        /// </summary>
        internal static string UpdateParameterHasWrongFormat(string param) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("UpdateParameterHasWrongFormat", new object[] {
                        param});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UpdateParameterIsMissingInStatement ähnelt.
        /// </summary>
        internal static string UpdateParameterIsMissingInStatement(string param) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("UpdateParameterIsMissingInStatement", new object[] {
                        param});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die UpdateStackWithError ähnelt.
        /// </summary>
        internal static string UpdateStackWithError(string errorMsg) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("UpdateStackWithError", new object[] {
                        errorMsg});
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WarningProcessStoppedWithoutEnd ähnelt.
        /// </summary>
        internal static string WarningProcessStoppedWithoutEnd(string componentName) {
            return global::IxleRen.Odin.RuntimeComponent.SR.Keys.GetString("WarningProcessStoppedWithoutEnd", new object[] {
                        componentName});
        }

        internal class Keys {
            
            internal const string AnnexAlreadyAdded = "AnnexAlreadyAdded";
            
            internal const string AnnexNotExisting = "AnnexNotExisting";
            
            internal const string BinNotFound = "BinNotFound";
            
            internal const string ConvertDocument = "ConvertDocument";
            
            internal const string ConvertDocumentIgnored = "ConvertDocumentIgnored";
            
            internal const string ConvertedDocument = "ConvertedDocument";
            
            internal const string ConverterNotInitializedError = "ConverterNotInitializedError";
            
            internal const string CouldNotResolveVariable = "CouldNotResolveVariable";
            
            internal const string DONotCreated = "DONotCreated";
            
            internal const string EofTrue = "EofTrue";
            
            internal const string ErrorAddBatchPrintJob = "ErrorAddBatchPrintJob";
            
            internal const string ErrorArchiveJob = "ErrorArchiveJob";
            
            internal const string ErrorArchiveJobs = "ErrorArchiveJobs";
            
            internal const string ErrorColumnStackIdDoesNotExist = "ErrorColumnStackIdDoesNotExist";
            
            internal const string ErrorConvertDocument = "ErrorConvertDocument";
            
            internal const string ErrorConvertDocumentDoc = "ErrorConvertDocumentDoc";
            
            internal const string ErrorConvertDocumentXDoc = "ErrorConvertDocumentXDoc";
            
            internal const string ErrorConvertEnd = "ErrorConvertEnd";
            
            internal const string ErrorConvertInitialize = "ErrorConvertInitialize";
            
            internal const string ErrorCreateDirectory = "ErrorCreateDirectory";
            
            internal const string ErrorCreateRenditionForProcess = "ErrorCreateRenditionForProcess";
            
            internal const string ErrorCustomProcessJob = "ErrorCustomProcessJob";
            
            internal const string ErrorCustomProcessJobs = "ErrorCustomProcessJobs";
            
            internal const string ErrorDataRowTypeEnvelope = "ErrorDataRowTypeEnvelope";
            
            internal const string ErrorDataRowTypeJob = "ErrorDataRowTypeJob";
            
            internal const string ErrorDbTaskDeleteProcess = "ErrorDbTaskDeleteProcess";
            
            internal const string ErrorDbTaskDeleteStack = "ErrorDbTaskDeleteStack";
            
            internal const string ErrorDbTaskSetBackStack = "ErrorDbTaskSetBackStack";
            
            internal const string ErrorDbTaskSetBackStackException = "ErrorDbTaskSetBackStackException";
            
            internal const string ErrorDbTaskSetBackStackUnlock = "ErrorDbTaskSetBackStackUnlock";
            
            internal const string ErrorDBTaskStackIdMissing = "ErrorDBTaskStackIdMissing";
            
            internal const string ErrorDbTaskStackUnlock = "ErrorDbTaskStackUnlock";
            
            internal const string ErrorDeleteStack = "ErrorDeleteStack";
            
            internal const string ErrorDocumentEnumerator = "ErrorDocumentEnumerator";
            
            internal const string ErrorEmailLoadCertificate = "ErrorEmailLoadCertificate";
            
            internal const string ErrorEmailSend = "ErrorEmailSend";
            
            internal const string ErrorEmailSettings = "ErrorEmailSettings";
            
            internal const string ErrorEnvCreatorAnnexNotFound = "ErrorEnvCreatorAnnexNotFound";
            
            internal const string ErrorEnvCreatorCalculateEnvDesc = "ErrorEnvCreatorCalculateEnvDesc";
            
            internal const string ErrorEnvCreatorEnvelopeAlreadyInitialized = "ErrorEnvCreatorEnvelopeAlreadyInitialized";
            
            internal const string ErrorEnvCreatorEnvelopeNotInitilaized = "ErrorEnvCreatorEnvelopeNotInitilaized";
            
            internal const string ErrorEnvCreatorFieldNotFound = "ErrorEnvCreatorFieldNotFound";
            
            internal const string ErrorEnvCreatorJobColumnNotExist = "ErrorEnvCreatorJobColumnNotExist";
            
            internal const string ErrorEnvCreatorJobSQLHasNoFrom = "ErrorEnvCreatorJobSQLHasNoFrom";
            
            internal const string ErrorEnvCreatorJobSQLHasNoWhere = "ErrorEnvCreatorJobSQLHasNoWhere";
            
            internal const string ErrorEnvCreatorPostageDefinitionNotFound = "ErrorEnvCreatorPostageDefinitionNotFound";
            
            internal const string ErrorEnvCreatorTakeOverField = "ErrorEnvCreatorTakeOverField";
            
            internal const string ErrorEnvCreatorTakeOverFieldsValuesDifferent = "ErrorEnvCreatorTakeOverFieldsValuesDifferent";
            
            internal const string ErrorEnvCreatorTimerNotStarted = "ErrorEnvCreatorTimerNotStarted";
            
            internal const string ErrorEnvelopesCount = "ErrorEnvelopesCount";
            
            internal const string ErrorExecuteBatchPrint = "ErrorExecuteBatchPrint";
            
            internal const string ErrorExecuteScript = "ErrorExecuteScript";
            
            internal const string ErrorFileConvertAlreadyInitialized = "ErrorFileConvertAlreadyInitialized";
            
            internal const string ErrorFileConvertNoOutputFormat = "ErrorFileConvertNoOutputFormat";
            
            internal const string ErrorFileConvertNotInitialized = "ErrorFileConvertNotInitialized";
            
            internal const string ErrorFileConvertOutputFileNameMissing = "ErrorFileConvertOutputFileNameMissing";
            
            internal const string ErrorFileNotExist = "ErrorFileNotExist";
            
            internal const string ErrorFileNotExists = "ErrorFileNotExists";
            
            internal const string ErrorFilterLoadPrinter = "ErrorFilterLoadPrinter";
            
            internal const string ErrorFinalize = "ErrorFinalize";
            
            internal const string ErrorFirstBinMissing = "ErrorFirstBinMissing";
            
            internal const string ErrorGetEnumerator = "ErrorGetEnumerator";
            
            internal const string ErrorGetPageCountRendition = "ErrorGetPageCountRendition";
            
            internal const string ErrorGetUserName = "ErrorGetUserName";
            
            internal const string ErrorInitializeBatchPrint = "ErrorInitializeBatchPrint";
            
            internal const string ErrorInitializeStack = "ErrorInitializeStack";
            
            internal const string ErrorInitializeStream = "ErrorInitializeStream";
            
            internal const string ErrorInitializeVirtualDatabase = "ErrorInitializeVirtualDatabase";
            
            internal const string ErrorInvalidDocumentClass = "ErrorInvalidDocumentClass";
            
            internal const string ErrorJobPrinterNameMissing = "ErrorJobPrinterNameMissing";
            
            internal const string ErrorJobsCount = "ErrorJobsCount";
            
            internal const string ErrorLoadAnnex = "ErrorLoadAnnex";
            
            internal const string ErrorLoadDocument = "ErrorLoadDocument";
            
            internal const string ErrorLoadXpsFile = "ErrorLoadXpsFile";
            
            internal const string ErrorMailEnumeratorOnlyForEmailPrinter = "ErrorMailEnumeratorOnlyForEmailPrinter";
            
            internal const string ErrorMailJobEnumeratorOnlyForEmailPrinter = "ErrorMailJobEnumeratorOnlyForEmailPrinter";
            
            internal const string ErrorNextBinMissing = "ErrorNextBinMissing";
            
            internal const string ErrorNoPrintJobsForBatchPrint = "ErrorNoPrintJobsForBatchPrint";
            
            internal const string ErrorPageCountDifferent = "ErrorPageCountDifferent";
            
            internal const string ErrorPrintBatchPrint = "ErrorPrintBatchPrint";
            
            internal const string ErrorPrintBatchPrintAlreadyInitialized = "ErrorPrintBatchPrintAlreadyInitialized";
            
            internal const string ErrorPrintBatchPrintNotExecuted = "ErrorPrintBatchPrintNotExecuted";
            
            internal const string ErrorPrintBatchPrintNotInitialized = "ErrorPrintBatchPrintNotInitialized";
            
            internal const string ErrorPrintDocuments = "ErrorPrintDocuments";
            
            internal const string ErrorPrinterTypeIsUnknown = "ErrorPrinterTypeIsUnknown";
            
            internal const string ErrorPrintJobAlreadyAdded = "ErrorPrintJobAlreadyAdded";
            
            internal const string ErrorPrintJobEnumeratorOnlyForOnlinePrinter = "ErrorPrintJobEnumeratorOnlyForOnlinePrinter";
            
            internal const string ErrorPrintJobMethod = "ErrorPrintJobMethod";
            
            internal const string ErrorPrintNotAllStackJobsPrinted = "ErrorPrintNotAllStackJobsPrinted";
            
            internal const string ErrorPrintOutsourcingPrinterNotSupported = "ErrorPrintOutsourcingPrinterNotSupported";
            
            internal const string ErrorProcessManagerIsNull = "ErrorProcessManagerIsNull";
            
            internal const string ErrorRenditionNextProcess = "ErrorRenditionNextProcess";
            
            internal const string ErrorRenditionNextProcessEx = "ErrorRenditionNextProcessEx";
            
            internal const string ErrorRenditionSetDirectPrintStackType = "ErrorRenditionSetDirectPrintStackType";
            
            internal const string ErrorSplitting = "ErrorSplitting";
            
            internal const string ErrorStackHasEnvelopesMethod = "ErrorStackHasEnvelopesMethod";
            
            internal const string ErrorStackHasNoEnvelopes = "ErrorStackHasNoEnvelopes";
            
            internal const string ErrorStackHasNoJobsOrEnvelopes = "ErrorStackHasNoJobsOrEnvelopes";
            
            internal const string ErrorStackIsNotInitialized = "ErrorStackIsNotInitialized";
            
            internal const string ErrorStackLoadError = "ErrorStackLoadError";
            
            internal const string ErrorStackStateIsNotDeleteOrHolded = "ErrorStackStateIsNotDeleteOrHolded";
            
            internal const string ErrorStackWork = "ErrorStackWork";
            
            internal const string ErrorStreamAddAdditionalDocument = "ErrorStreamAddAdditionalDocument";
            
            internal const string ErrorStreamAddDocument = "ErrorStreamAddDocument";
            
            internal const string ErrorStreamCreateDescriptionFile = "ErrorStreamCreateDescriptionFile";
            
            internal const string ErrorStreamCreateOutputfile = "ErrorStreamCreateOutputfile";
            
            internal const string ErrorStreamCreateVirtualDatabase = "ErrorStreamCreateVirtualDatabase";
            
            internal const string ErrorStreamEnd = "ErrorStreamEnd";
            
            internal const string ErrorStreamingCreateDocument = "ErrorStreamingCreateDocument";
            
            internal const string ErrorStreamingDifferentPrinter = "ErrorStreamingDifferentPrinter";
            
            internal const string ErrorStreamingGetVirtualBinList = "ErrorStreamingGetVirtualBinList";
            
            internal const string ErrorStreamInitializeExtendedText = "ErrorStreamInitializeExtendedText";
            
            internal const string ErrorStreamInitializeOmr = "ErrorStreamInitializeOmr";
            
            internal const string ErrorStreamInitializeOmrEx = "ErrorStreamInitializeOmrEx";
            
            internal const string ErrorStreamNotInitialized = "ErrorStreamNotInitialized";
            
            internal const string ErrorStreamPrintDocument = "ErrorStreamPrintDocument";
            
            internal const string ErrorStreamPrintInitializePrintManager = "ErrorStreamPrintInitializePrintManager";
            
            internal const string ErrorStreamPrintNoPrinterLoaded = "ErrorStreamPrintNoPrinterLoaded";
            
            internal const string ErrorStreamPrintNotAOutsourcingPrinter = "ErrorStreamPrintNotAOutsourcingPrinter";
            
            internal const string ErrorUpdateJobs = "ErrorUpdateJobs";
            
            internal const string ErrorUpdateStack = "ErrorUpdateStack";
            
            internal const string ErrorWriteAdditionalInformation = "ErrorWriteAdditionalInformation";
            
            internal const string ErrorWrongDocumentType = "ErrorWrongDocumentType";
            
            internal const string FilterParameterIsMissing = "FilterParameterIsMissing";
            
            internal const string FirstInputBin = "FirstInputBin";
            
            internal const string InitializePrintManagerError = "InitializePrintManagerError";
            
            internal const string InternalEof = "InternalEof";
            
            internal const string InvalidParameterType = "InvalidParameterType";
            
            internal const string JobHasNoDocumentFile = "JobHasNoDocumentFile";
            
            internal const string JobHasNoDocumentType = "JobHasNoDocumentType";
            
            internal const string JobHasNoFormOId = "JobHasNoFormOId";
            
            internal const string JobTableNotExisting = "JobTableNotExisting";
            
            internal const string MessageTextArchive = "MessageTextArchive";
            
            internal const string MessageTextCustomProcess = "MessageTextCustomProcess";
            
            internal const string MessageTextOnlinePrint = "MessageTextOnlinePrint";
            
            internal const string MessageTextStream = "MessageTextStream";
            
            internal const string NextInputBin = "NextInputBin";
            
            internal const string NoControlBreakFields = "NoControlBreakFields";
            
            internal const string NoDatabaseAlias = "NoDatabaseAlias";
            
            internal const string NoEnvelopeFoundForWeight = "NoEnvelopeFoundForWeight";
            
            internal const string NotInJobTable = "NotInJobTable";
            
            internal const string ObsoleteParameter = "ObsoleteParameter";
            
            internal const string OdjFormIsEmpty = "OdjFormIsEmpty";
            
            internal const string OdjPageCountIsInvalid = "OdjPageCountIsInvalid";
            
            internal const string ParameterReplacedByMethod = "ParameterReplacedByMethod";
            
            internal const string ParamIsNullOrEmpty = "ParamIsNullOrEmpty";
            
            internal const string PostageDefinitionNotDefined = "PostageDefinitionNotDefined";
            
            internal const string PrinterNameNotFound = "PrinterNameNotFound";
            
            internal const string PrinterNameParameterIsMissing = "PrinterNameParameterIsMissing";
            
            internal const string PrinterNotAvailableError = "PrinterNotAvailableError";
            
            internal const string PrinterNotDefined = "PrinterNotDefined";
            
            internal const string PrinterOIdNotFound = "PrinterOIdNotFound";
            
            internal const string PrinterTypeParameterIsMissing = "PrinterTypeParameterIsMissing";
            
            internal const string ProcessHasNoJobs = "ProcessHasNoJobs";
            
            internal const string ProcessIsLocked = "ProcessIsLocked";
            
            internal const string ProcessSelectIsMissing = "ProcessSelectIsMissing";
            
            internal const string SetBackStackMessage = "SetBackStackMessage";
            
            internal const string StackAlreadyInitialized = "StackAlreadyInitialized";
            
            internal const string StackHasNoJobs = "StackHasNoJobs";
            
            internal const string StackHasWrongStatus = "StackHasWrongStatus";
            
            internal const string StackHasWrongType = "StackHasWrongType";
            
            internal const string StackId = "StackId";
            
            internal const string StackInitializeError = "StackInitializeError";
            
            internal const string StackUpdateError = "StackUpdateError";
            
            internal const string StackWorkFailed = "StackWorkFailed";
            
            internal const string StackWorkOk = "StackWorkOk";
            
            internal const string StartTransactionMissing = "StartTransactionMissing";
            
            internal const string StatementParameterIsMissing = "StatementParameterIsMissing";
            
            internal const string StreamErrorInputBins = "StreamErrorInputBins";
            
            internal const string StreamErrorRenditionNotFound = "StreamErrorRenditionNotFound";
            
            internal const string StreamErrorStreamDocument = "StreamErrorStreamDocument";
            
            internal const string StreamErrorStreamDocuments = "StreamErrorStreamDocuments";
            
            internal const string StreamJobHasNoPrinterName = "StreamJobHasNoPrinterName";
            
            internal const string StreamNoDocumentAvailable = "StreamNoDocumentAvailable";
            
            internal const string StreamNotInitialized = "StreamNotInitialized";
            
            internal const string StreamPrinterNotInitializedError = "StreamPrinterNotInitializedError";
            
            internal const string StreamStackHasNoEnvelope = "StreamStackHasNoEnvelope";
            
            internal const string TimerAlreadyStarted = "TimerAlreadyStarted";
            
            internal const string TraceErrorNoPrinterDefined = "TraceErrorNoPrinterDefined";
            
            internal const string TraceErrorStreamFileNotExist = "TraceErrorStreamFileNotExist";
            
            internal const string TraceErrorStreamPrintGetPrinterName = "TraceErrorStreamPrintGetPrinterName";
            
            internal const string TraceExceptionGetNextStackEx = "TraceExceptionGetNextStackEx";
            
            internal const string TraceExceptionInitializeStreamingFailed = "TraceExceptionInitializeStreamingFailed";
            
            internal const string TraceExceptionInitilaizePrinter = "TraceExceptionInitilaizePrinter";
            
            internal const string TraceInfoAddBatchPrintJob = "TraceInfoAddBatchPrintJob";
            
            internal const string TraceInfoCreateDirectory = "TraceInfoCreateDirectory";
            
            internal const string TraceInfoCreateDocumentEnumerator = "TraceInfoCreateDocumentEnumerator";
            
            internal const string TraceInfoCreateEnvelopeEnumerator = "TraceInfoCreateEnvelopeEnumerator";
            
            internal const string TraceInfoCreateJobEnumerator = "TraceInfoCreateJobEnumerator";
            
            internal const string TraceInfoCreateJobEnvEnumerator = "TraceInfoCreateJobEnvEnumerator";
            
            internal const string TraceInfoCreateMailEnumerator = "TraceInfoCreateMailEnumerator";
            
            internal const string TraceInfoCreateMailJobEnumerator = "TraceInfoCreateMailJobEnumerator";
            
            internal const string TraceInfoCreatePrinterEnumerator = "TraceInfoCreatePrinterEnumerator";
            
            internal const string TraceInfoCreatePrintJobEnumerator = "TraceInfoCreatePrintJobEnumerator";
            
            internal const string TraceInfoDbTaskDeleteProcess = "TraceInfoDbTaskDeleteProcess";
            
            internal const string TraceInfoDbTaskDeleteProcessStart = "TraceInfoDbTaskDeleteProcessStart";
            
            internal const string TraceInfoDbTaskDeleteProcessStatement = "TraceInfoDbTaskDeleteProcessStatement";
            
            internal const string TraceInfoDbTaskDeleteProcessSummary = "TraceInfoDbTaskDeleteProcessSummary";
            
            internal const string TraceInfoDbTaskDeleteStackCustomSelect = "TraceInfoDbTaskDeleteStackCustomSelect";
            
            internal const string TraceInfoDbTaskDeleteStackSelectStandard = "TraceInfoDbTaskDeleteStackSelectStandard";
            
            internal const string TraceInfoDbTaskDeleteStackStart = "TraceInfoDbTaskDeleteStackStart";
            
            internal const string TraceInfoDbTaskDeleteStackSummary = "TraceInfoDbTaskDeleteStackSummary";
            
            internal const string TraceInfoDbTaskNoRecordFound = "TraceInfoDbTaskNoRecordFound";
            
            internal const string TraceInfoDbTaskProcessingStack = "TraceInfoDbTaskProcessingStack";
            
            internal const string TraceInfoDbTaskSetBackStack = "TraceInfoDbTaskSetBackStack";
            
            internal const string TraceInfoDbTaskSetBackStackStart = "TraceInfoDbTaskSetBackStackStart";
            
            internal const string TraceInfoDbTaskSetBackStackSummary = "TraceInfoDbTaskSetBackStackSummary";
            
            internal const string TraceInfoDeactivateAllPrintManager = "TraceInfoDeactivateAllPrintManager";
            
            internal const string TraceInfoDeactivateAllPrintManagerEx = "TraceInfoDeactivateAllPrintManagerEx";
            
            internal const string TraceInfoDeactivatePrintManager = "TraceInfoDeactivatePrintManager";
            
            internal const string TraceInfoDocFileConvertEnd = "TraceInfoDocFileConvertEnd";
            
            internal const string TraceInfoErrorDbTaskDeleteProcess = "TraceInfoErrorDbTaskDeleteProcess";
            
            internal const string TraceInfoErrorInitializePrintManager = "TraceInfoErrorInitializePrintManager";
            
            internal const string TraceInfoErrorPrint = "TraceInfoErrorPrint";
            
            internal const string TraceInfoExecuteBatchPrint = "TraceInfoExecuteBatchPrint";
            
            internal const string TraceInfoFileConvertCreateDirectory = "TraceInfoFileConvertCreateDirectory";
            
            internal const string TraceInfoFileConvertDocStart = "TraceInfoFileConvertDocStart";
            
            internal const string TraceInfoFileConvertDokument = "TraceInfoFileConvertDokument";
            
            internal const string TraceInfoFileConvertDokumentDone = "TraceInfoFileConvertDokumentDone";
            
            internal const string TraceInfoFileConvertEnd = "TraceInfoFileConvertEnd";
            
            internal const string TraceInfoFileConvertLoadDokument = "TraceInfoFileConvertLoadDokument";
            
            internal const string TraceInfoFileConvertSingleDokument = "TraceInfoFileConvertSingleDokument";
            
            internal const string TraceInfoFileConvertSingleDokumentDone = "TraceInfoFileConvertSingleDokumentDone";
            
            internal const string TraceInfoFileConvertStart = "TraceInfoFileConvertStart";
            
            internal const string TraceInfoFinalizeStackPrint = "TraceInfoFinalizeStackPrint";
            
            internal const string TraceInfoFinalizeStream = "TraceInfoFinalizeStream";
            
            internal const string TraceInfoFoundStack = "TraceInfoFoundStack";
            
            internal const string TraceInfoGetNextStack = "TraceInfoGetNextStack";
            
            internal const string TraceInfoInitializeBatchPrint = "TraceInfoInitializeBatchPrint";
            
            internal const string TraceInfoInitializeConverter = "TraceInfoInitializeConverter";
            
            internal const string TraceInfoInitializedConvert = "TraceInfoInitializedConvert";
            
            internal const string TraceInfoInitializeExtendedText = "TraceInfoInitializeExtendedText";
            
            internal const string TraceInfoInitializePrintManager = "TraceInfoInitializePrintManager";
            
            internal const string TraceInfoInitializeStack = "TraceInfoInitializeStack";
            
            internal const string TraceInfoInitializeStream = "TraceInfoInitializeStream";
            
            internal const string TraceInfoInitializeStreamPrint = "TraceInfoInitializeStreamPrint";
            
            internal const string TraceInfoInitializeStreming = "TraceInfoInitializeStreming";
            
            internal const string TraceInfoInitializeVirtualDatabase = "TraceInfoInitializeVirtualDatabase";
            
            internal const string TraceInfoInvokeScript = "TraceInfoInvokeScript";
            
            internal const string TraceInfoLoadEnvelopeJobs = "TraceInfoLoadEnvelopeJobs";
            
            internal const string TraceInfoLoadStack = "TraceInfoLoadStack";
            
            internal const string TraceInfoLoadStackEnvelopes = "TraceInfoLoadStackEnvelopes";
            
            internal const string TraceInfoLoadStackJobs = "TraceInfoLoadStackJobs";
            
            internal const string TraceInfoNoStackFound = "TraceInfoNoStackFound";
            
            internal const string TraceInfoPrinterDeactivated = "TraceInfoPrinterDeactivated";
            
            internal const string TraceInfoPrintJobOnPrinter = "TraceInfoPrintJobOnPrinter";
            
            internal const string TraceInfoPrintNextJob = "TraceInfoPrintNextJob";
            
            internal const string TraceInfoProcessEnvelope = "TraceInfoProcessEnvelope";
            
            internal const string TraceInfoProcessEnvelopeJob = "TraceInfoProcessEnvelopeJob";
            
            internal const string TraceInfoProcessFileImported = "TraceInfoProcessFileImported";
            
            internal const string TraceInfoProcessJob = "TraceInfoProcessJob";
            
            internal const string TraceInfoStackObjectSqlLookupTableLoadError = "TraceInfoStackObjectSqlLookupTableLoadError";
            
            internal const string TraceInfoStackObjectSqlLookupTableNotFound = "TraceInfoStackObjectSqlLookupTableNotFound";
            
            internal const string TraceInfoStackUpdate = "TraceInfoStackUpdate";
            
            internal const string TraceInfoStartPrint = "TraceInfoStartPrint";
            
            internal const string TraceInfoStreamDocument = "TraceInfoStreamDocument";
            
            internal const string TraceInfoStreamEnvelopeOk = "TraceInfoStreamEnvelopeOk";
            
            internal const string TraceInfoStreamingCreateDocument = "TraceInfoStreamingCreateDocument";
            
            internal const string TraceInfoStreamingEnd = "TraceInfoStreamingEnd";
            
            internal const string TraceInfoStreamingEndEnvelope = "TraceInfoStreamingEndEnvelope";
            
            internal const string TraceInfoStreamingEndJob = "TraceInfoStreamingEndJob";
            
            internal const string TraceInfoStreamingStart = "TraceInfoStreamingStart";
            
            internal const string TraceInfoStreamingStartEnvelope = "TraceInfoStreamingStartEnvelope";
            
            internal const string TraceInfoStreamingStartJob = "TraceInfoStreamingStartJob";
            
            internal const string TraceInfoStreamInitializeOmr = "TraceInfoStreamInitializeOmr";
            
            internal const string TraceInfoStreamPrintDocument = "TraceInfoStreamPrintDocument";
            
            internal const string TraceInfoUpdateJobs = "TraceInfoUpdateJobs";
            
            internal const string TraceInfoUpdateStack = "TraceInfoUpdateStack";
            
            internal const string TraceInfoXcpInitialized = "TraceInfoXcpInitialized";
            
            internal const string TraceWarningOmrLookuptableMissing = "TraceWarningOmrLookuptableMissing";
            
            internal const string TraceWarningOmrNoSettingsInLookuptable = "TraceWarningOmrNoSettingsInLookuptable";
            
            internal const string TraceWarningOmrSettingsIncomplete = "TraceWarningOmrSettingsIncomplete";
            
            internal const string UnknownColumnName = "UnknownColumnName";
            
            internal const string UnknownParamterName = "UnknownParamterName";
            
            internal const string UpdateParameterHasWrongFormat = "UpdateParameterHasWrongFormat";
            
            internal const string UpdateParameterIsMissingInStatement = "UpdateParameterIsMissingInStatement";
            
            internal const string UpdateStackWithError = "UpdateStackWithError";
            
            internal const string WarningProcessStoppedWithoutEnd = "WarningProcessStoppedWithoutEnd";
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager(typeof(SR));
            
            private static global::System.Globalization.CultureInfo _culture = null;
            
            internal static global::System.Globalization.CultureInfo Culture {
                get {
                    return _culture;
                }
                set {
                    _culture = value;
                }
            }

            internal static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            internal static string GetString(string key, object[] args) {
                return string.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
