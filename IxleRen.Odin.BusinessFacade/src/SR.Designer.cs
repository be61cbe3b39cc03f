namespace IxleRen.Odin.BusinessFacade {
	internal class SR {
		
		internal static System.Globalization.CultureInfo Culture {
			get {
				return SR.Keys.Culture;
			}
			set {
				SR.Keys.Culture = value;
			}
		}
		
		internal static string ErrorLoadEnvelopeJobs {
			get {
				return SR.Keys.GetString("ErrorLoadEnvelopeJobs");
			}
		}
		
		internal static string ErrorProcessFileImporterNotInitialized {
			get {
				return SR.Keys.GetString("ErrorProcessFileImporterNotInitialized");
			}
		}
		
		internal static string ErrorStackNoJobsLoaded {
			get {
				return SR.Keys.GetString("ErrorStackNoJobsLoaded");
			}
		}
		
		internal static string ErrorUnknown {
			get {
				return SR.Keys.GetString("ErrorUnknown");
			}
		}
		
		internal static string NoBaseDirectory {
			get {
				return SR.Keys.GetString("NoBaseDirectory");
			}
		}
		
		internal static string NoDatabaseAlias {
			get {
				return SR.Keys.GetString("NoDatabaseAlias");
			}
		}
		
		internal static string NoFormSpecifiedForDocument {
			get {
				return SR.Keys.GetString("NoFormSpecifiedForDocument");
			}
		}
		
		internal static string NoPrinterSpecifiedForDocument {
			get {
				return SR.Keys.GetString("NoPrinterSpecifiedForDocument");
			}
		}
		
		internal static string NotAllJobIdsFoundInArchive {
			get {
				return SR.Keys.GetString("NotAllJobIdsFoundInArchive");
			}
		}
		
		internal static string PrioOutOfRange {
			get {
				return SR.Keys.GetString("PrioOutOfRange");
			}
		}

        // Methods
		
		internal static string ChannelOidNotFoundInRepository(string oid) {
			return SR.Keys.GetString("ChannelOidNotFoundInRepository", new object[] {
                    oid});
		}
		
		internal static string DirNotFound(string dir) {
			return SR.Keys.GetString("DirNotFound", new object[] {
                    dir});
		}
		
		internal static string EnvelopeRecordNotFound(long envelopeId) {
			return SR.Keys.GetString("EnvelopeRecordNotFound", new object[] {
                    envelopeId});
		}
		
		internal static string ErrorEnumerationEnded(string @enum) {
			return SR.Keys.GetString("ErrorEnumerationEnded", new object[] {
                    @enum});
		}
		
		internal static string ErrorEnumerationNotStarted(string @enum) {
			return SR.Keys.GetString("ErrorEnumerationNotStarted", new object[] {
                    @enum});
		}
		
		internal static string ErrorInvalidEnvelopeId(string id) {
			return SR.Keys.GetString("ErrorInvalidEnvelopeId", new object[] {
                    id});
		}
		
		internal static string ErrorJobHasNoPrinterName(long id) {
			return SR.Keys.GetString("ErrorJobHasNoPrinterName", new object[] {
                    id});
		}
		
		internal static string ErrorJobHasNoPrinterOId(long id) {
			return SR.Keys.GetString("ErrorJobHasNoPrinterOId", new object[] {
                    id});
		}
		
		internal static string ErrorJobNotFound(string id) {
			return SR.Keys.GetString("ErrorJobNotFound", new object[] {
                    id});
		}
		
		internal static string ErrorProcess(string file, string error) {
			return SR.Keys.GetString("ErrorProcess", new object[] {
                    file,
                    error});
		}
		
		internal static string ErrorStackEnvelopeNotFound(string envId, long stackId) {
			return SR.Keys.GetString("ErrorStackEnvelopeNotFound", new object[] {
                    envId,
                    stackId});
		}
		
		internal static string ErrorStackHasNoEnvelopes(long stackId) {
			return SR.Keys.GetString("ErrorStackHasNoEnvelopes", new object[] {
                    stackId});
		}
		
		internal static string ErrorStackNotLocked(long id) {
			return SR.Keys.GetString("ErrorStackNotLocked", new object[] {
                    id});
		}
		
		internal static string FileNotFound(string file) {
			return SR.Keys.GetString("FileNotFound", new object[] {
                    file});
		}
		
		internal static string FormNameNotFoundInRepository(string Name) {
			return SR.Keys.GetString("FormNameNotFoundInRepository", new object[] {
                    Name});
		}
		
		internal static string FormOIdNotFoundInRepository(string oid) {
			return SR.Keys.GetString("FormOIdNotFoundInRepository", new object[] {
                    oid});
		}
		
		internal static string ImportTicketAlreadyExists(string processFileName) {
			return SR.Keys.GetString("ImportTicketAlreadyExists", new object[] {
                    processFileName});
		}
		
		internal static string JobAlreadyLocked(long jobId) {
			return SR.Keys.GetString("JobAlreadyLocked", new object[] {
                    jobId});
		}
		
		internal static string JobRecordNotFound(long jobId) {
			return SR.Keys.GetString("JobRecordNotFound", new object[] {
                    jobId});
		}
		
		internal static string OutputDeviceOidNotFoundInRepository(string oid) {
			return SR.Keys.GetString("OutputDeviceOidNotFoundInRepository", new object[] {
                    oid});
		}
		
		internal static string ParamIsNull(string paramName) {
			return SR.Keys.GetString("ParamIsNull", new object[] {
                    paramName});
		}
		
		internal static string ParamIsNullOrEmpty(string paramName) {
			return SR.Keys.GetString("ParamIsNullOrEmpty", new object[] {
                    paramName});
		}
		
		internal static string PrinterNameNotFoundInRepository(string printerName, string printerType) {
			return SR.Keys.GetString("PrinterNameNotFoundInRepository", new object[] {
                    printerName,
                    printerType});
		}
		
		internal static string PrinterOIdNotFoundInRepository(string printerOId) {
			return SR.Keys.GetString("PrinterOIdNotFoundInRepository", new object[] {
                    printerOId});
		}
		
		internal static string ProcessAlreadyBlocked(string processId) {
			return SR.Keys.GetString("ProcessAlreadyBlocked", new object[] {
                    processId});
		}
		
		internal static string ProcessAlreadyLocked(string processId) {
			return SR.Keys.GetString("ProcessAlreadyLocked", new object[] {
                    processId});
		}
		
		internal static string ProcessDocumentNotFound(string documentFile, string process) {
			return SR.Keys.GetString("ProcessDocumentNotFound", new object[] {
                    documentFile,
                    process});
		}
		
		internal static string ProcessHasNoDocument(string processId) {
			return SR.Keys.GetString("ProcessHasNoDocument", new object[] {
                    processId});
		}
		
		internal static string ProcessRecordNotFound(string processId) {
			return SR.Keys.GetString("ProcessRecordNotFound", new object[] {
                    processId});
		}
		
		internal static string SlotTypeOidNotFoundInRepository(string oid) {
			return SR.Keys.GetString("SlotTypeOidNotFoundInRepository", new object[] {
                    oid});
		}
		
		internal static string StackAlreadyLocked(long stackId) {
			return SR.Keys.GetString("StackAlreadyLocked", new object[] {
                    stackId});
		}
		
		internal static string StackRecordNotFound(long stackId) {
			return SR.Keys.GetString("StackRecordNotFound", new object[] {
                    stackId});
		}
		
		internal static string StoredProcFailed(string name, int errorCode) {
			return SR.Keys.GetString("StoredProcFailed", new object[] {
                    name,
                    errorCode});
		}
		
		internal static string TraceInfoStackObjectSQLIgnore(string lookupTableName) {
			return SR.Keys.GetString("TraceInfoStackObjectSQLIgnore", new object[] {
                    lookupTableName});
		}
		
		internal static string TraceInfoStackObjectSQLValueNotFound(string key, string lookupTableName) {
			return SR.Keys.GetString("TraceInfoStackObjectSQLValueNotFound", new object[] {
                    key,
                    lookupTableName});
		}
		
		internal static string TraceInfoStackObjectSQLValueNotFoundDefault(string key, string lookupTableName) {
			return SR.Keys.GetString("TraceInfoStackObjectSQLValueNotFoundDefault", new object[] {
                    key,
                    lookupTableName});
		}
        
        internal class Keys {
			
            internal const string ChannelOidNotFoundInRepository = "ChannelOidNotFoundInRepository";
			
			internal const string DirNotFound = "DirNotFound";
			
			internal const string EnvelopeRecordNotFound = "EnvelopeRecordNotFound";
			
			internal const string ErrorEnumerationEnded = "ErrorEnumerationEnded";
			
			internal const string ErrorEnumerationNotStarted = "ErrorEnumerationNotStarted";
			
			internal const string ErrorInvalidEnvelopeId = "ErrorInvalidEnvelopeId";
			
			internal const string ErrorJobHasNoPrinterName = "ErrorJobHasNoPrinterName";
			
			internal const string ErrorJobHasNoPrinterOId = "ErrorJobHasNoPrinterOId";
			
			internal const string ErrorJobNotFound = "ErrorJobNotFound";
			
			internal const string ErrorLoadEnvelopeJobs = "ErrorLoadEnvelopeJobs";
			
			internal const string ErrorProcess = "ErrorProcess";
			
			internal const string ErrorProcessFileImporterNotInitialized = "ErrorProcessFileImporterNotInitialized";
			
			internal const string ErrorStackEnvelopeNotFound = "ErrorStackEnvelopeNotFound";
			
			internal const string ErrorStackHasNoEnvelopes = "ErrorStackHasNoEnvelopes";
			
			internal const string ErrorStackNoJobsLoaded = "ErrorStackNoJobsLoaded";
			
			internal const string ErrorStackNotLocked = "ErrorStackNotLocked";
			
			internal const string ErrorUnknown = "ErrorUnknown";
			
			internal const string FileNotFound = "FileNotFound";
			
            internal const string FormNameNotFoundInRepository = "FormNameNotFoundInRepository";
			
			internal const string FormOIdNotFoundInRepository = "FormOIdNotFoundInRepository";
			
			internal const string ImportTicketAlreadyExists = "ImportTicketAlreadyExists";
			
			internal const string JobAlreadyLocked = "JobAlreadyLocked";
			
			internal const string JobRecordNotFound = "JobRecordNotFound";
			
			internal const string NoBaseDirectory = "NoBaseDirectory";
			
			internal const string NoDatabaseAlias = "NoDatabaseAlias";
			
			internal const string NoFormSpecifiedForDocument = "NoFormSpecifiedForDocument";
			
			internal const string NoPrinterSpecifiedForDocument = "NoPrinterSpecifiedForDocument";
			
			internal const string NotAllJobIdsFoundInArchive = "NotAllJobIdsFoundInArchive";
			
			internal const string OutputDeviceOidNotFoundInRepository = "OutputDeviceOidNotFoundInRepository";
			
			internal const string ParamIsNull = "ParamIsNull";
			
			internal const string ParamIsNullOrEmpty = "ParamIsNullOrEmpty";
			
			internal const string PrinterNameNotFoundInRepository = "PrinterNameNotFoundInRepository";
			
			internal const string PrinterOIdNotFoundInRepository = "PrinterOIdNotFoundInRepository";
			
			internal const string PrioOutOfRange = "PrioOutOfRange";
			
			internal const string ProcessAlreadyBlocked = "ProcessAlreadyBlocked";
			
			internal const string ProcessAlreadyLocked = "ProcessAlreadyLocked";
			
			internal const string ProcessDocumentNotFound = "ProcessDocumentNotFound";
			
			internal const string ProcessHasNoDocument = "ProcessHasNoDocument";
			
			internal const string ProcessRecordNotFound = "ProcessRecordNotFound";
			
			internal const string SlotTypeOidNotFoundInRepository = "SlotTypeOidNotFoundInRepository";
			
			internal const string StackAlreadyLocked = "StackAlreadyLocked";
			
			internal const string StackRecordNotFound = "StackRecordNotFound";
			
			internal const string StoredProcFailed = "StoredProcFailed";
			
			internal const string TraceInfoStackObjectSQLIgnore = "TraceInfoStackObjectSQLIgnore";
			
			internal const string TraceInfoStackObjectSQLValueNotFound = "TraceInfoStackObjectSQLValueNotFound";
			
			internal const string TraceInfoStackObjectSQLValueNotFoundDefault = "TraceInfoStackObjectSQLValueNotFoundDefault";
            
            private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));
            
            internal static System.Globalization.CultureInfo Culture {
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
            private static System.Globalization.CultureInfo _culture = null;
        }
	}
}
