/*
 * Supplies the library's localized texts as static members. Each String property looks up one
 * resource by name, and each method that takes arguments looks up a composite format string and
 * fills it with String.Format. Every lookup goes through the nested Keys class, which holds the
 * resource names as constants, one ResourceManager and one shared culture. Each String member and
 * the key constant it passes share one name, and each constant's value spells that same name.
 * While the stored culture is null, lookups follow the calling thread's current UI culture; once
 * it is set, every later lookup uses it.
 */
using System;
using System.Resources;
using System.Globalization;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Every member is static and internal, so callers use it as SR.Name without creating an
    /// instance.
    /// </summary>
    internal class SR
    {
        /// <summary>
        /// Forwards to Keys.Culture, so this property and Keys.Culture are one shared value. The
        /// backing field is a plain static with no per-thread copy, so a culture set on any thread
        /// applies to lookups on all threads.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return SR.Keys.Culture;
            }
            set
            {
                SR.Keys.Culture = value;
            }
        }

        /// <summary>
        /// Like every text property here, it runs the lookup again on each get, so a change to
        /// Culture takes effect on the next read. If no entry with this name exists in the chosen
        /// culture or its fallbacks, the result is null rather than an exception.
        /// </summary>
        internal static System.String AccessDenied
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.AccessDenied);
            }
        }

        internal static System.String AccountRestriction
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.AccountRestriction);
            }
        }

        internal static System.String AlreadyAssigned
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.AlreadyAssigned);
            }
        }

        internal static System.String BadDevice
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.BadDevice);
            }
        }

        internal static System.String BadDevType
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.BadDevType);
            }
        }

        internal static System.String BadNetName
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.BadNetName);
            }
        }

        internal static System.String BadNetpath
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.BadNetpath);
            }
        }

        internal static System.String Certificate
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.Certificate);
            }
        }

        internal static System.String CertificateNotFound
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.CertificateNotFound);
            }
        }

        internal static System.String DefaultPrinterTrayName
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.DefaultPrinterTrayName);
            }
        }

        internal static System.String DisabledRemovingNamespaces
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.DisabledRemovingNamespaces);
            }
        }

        internal static System.String ErrorNoLocalPrinterAvailable
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.ErrorNoLocalPrinterAvailable);
            }
        }

        internal static System.String FileNotFound
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.FileNotFound);
            }
        }

        internal static System.String IncompatibleType
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.IncompatibleType);
            }
        }

        internal static System.String LogonFailure
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.LogonFailure);
            }
        }

        internal static System.String NoError
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.NoError);
            }
        }

        internal static System.String PathNotFound
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.PathNotFound);
            }
        }

        internal static System.String RemovedNamespacePrefixesFromAttributes
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.RemovedNamespacePrefixesFromAttributes);
            }
        }

        internal static System.String RemovedNamespacePrefixesFromNodes
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.RemovedNamespacePrefixesFromNodes);
            }
        }

        internal static System.String RemovedNamespaceReferences
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.RemovedNamespaceReferences);
            }
        }

        internal static System.String SelectCertificate
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.SelectCertificate);
            }
        }

        internal static System.String SessionCredentialConflict
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.SessionCredentialConflict);
            }
        }

        internal static System.String StartOfProcessFailed
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.StartOfProcessFailed);
            }
        }

        internal static System.String StringIsNullOrEmpty
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.StringIsNullOrEmpty);
            }
        }

        internal static System.String SyntaxError
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.SyntaxError);
            }
        }

        internal static System.String TooManyOpenFiles
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.TooManyOpenFiles);
            }
        }

        /// <summary>
        /// Unlike the properties, the methods pass their arguments to the two-argument
        /// Keys.GetString. That overload formats the looked-up text, so locale becomes format
        /// argument 0.
        /// </summary>
        internal static System.String CurrentUICulture(System.String locale)
        {
            return SR.Keys.GetString(SR.Keys.CurrentUICulture, new System.Object[] { locale });
        }
        internal static System.String DirectoryNotFound(System.String path)
        {
            return SR.Keys.GetString(SR.Keys.DirectoryNotFound, new System.Object[] { path });
        }
        internal static System.String DllNotExists(System.String filename)
        {
            return SR.Keys.GetString(SR.Keys.DllNotExists, new System.Object[] { filename });
        }
        internal static System.String EnumIntNotFound(System.String seaerchVal)
        {
            return SR.Keys.GetString(SR.Keys.EnumIntNotFound, new System.Object[] { seaerchVal });
        }
        internal static System.String EnvVariableNotResolved(System.String variableMatchValue)
        {
            return SR.Keys.GetString(SR.Keys.EnvVariableNotResolved, new System.Object[] { variableMatchValue });
        }
        internal static System.String ErrorColumnNotExist(System.String column)
        {
            return SR.Keys.GetString(SR.Keys.ErrorColumnNotExist, new System.Object[] { column });
        }
        /// <summary>
        /// Arguments fill the format slots in parameter order: pwdType is argument 0 and errorMsg
        /// is argument 1.
        /// </summary>
        internal static System.String ErrorDecryptPassword(System.String pwdType, System.String errorMsg)
        {
            return SR.Keys.GetString(SR.Keys.ErrorDecryptPassword, new System.Object[] { pwdType, errorMsg });
        }
        internal static System.String ErrorDontFoundSpecificPrinter(System.String printerName)
        {
            return SR.Keys.GetString(SR.Keys.ErrorDontFoundSpecificPrinter, new System.Object[] { printerName });
        }
        internal static System.String ErrorGetEncoding(System.String encoding, System.String errorMsg)
        {
            return SR.Keys.GetString(SR.Keys.ErrorGetEncoding, new System.Object[] { encoding, errorMsg });
        }
        internal static System.String ErrorInvalidEncoding(System.String encoding)
        {
            return SR.Keys.GetString(SR.Keys.ErrorInvalidEncoding, new System.Object[] { encoding });
        }
        internal static System.String ErrorKeyEntryAlreadyExists(System.String key)
        {
            return SR.Keys.GetString(SR.Keys.ErrorKeyEntryAlreadyExists, new System.Object[] { key });
        }
        internal static System.String ErrorNetUseAdd(System.String localName, System.String paramName)
        {
            return SR.Keys.GetString(SR.Keys.ErrorNetUseAdd, new System.Object[] { localName, paramName });
        }
        /// <summary>
        /// Three arguments in parameter order: oldFileName is argument 0, newFileName is argument 1
        /// and errorMsg is argument 2.
        /// </summary>
        internal static System.String ErrorRenameFile(System.String oldFileName, System.String newFileName, System.String errorMsg)
        {
            return SR.Keys.GetString(SR.Keys.ErrorRenameFile, new System.Object[] { oldFileName, newFileName, errorMsg });
        }
        internal static System.String ErrorWordCommunication(System.String errorMsg)
        {
            return SR.Keys.GetString(SR.Keys.ErrorWordCommunication, new System.Object[] { errorMsg});
        }
        internal static System.String ErrorWordRPCServerNotAvailable(System.String errorMsg)
        {
            return SR.Keys.GetString(SR.Keys.ErrorWordRPCServerNotAvailable, new System.Object[] { errorMsg});
        }
        /// <summary>
        /// The Int32 is boxed into the argument array. String.Format is called without a format
        /// provider, so a numeric specifier in the text, such as {1:N0}, is formatted with the
        /// thread's current culture and not with Culture.
        /// </summary>
        internal static System.String FileSizeMax(System.String filename, System.Int32 MaxValue)
        {
            return SR.Keys.GetString(SR.Keys.FileSizeMax, new System.Object[] { filename, MaxValue });
        }
        /// <summary>
        /// The error code is formatted the same way as any other boxed number, using the thread's
        /// current culture.
        /// </summary>
        internal static System.String FindFirstFileError(System.Int32 errorCode)
        {
            return SR.Keys.GetString(SR.Keys.FindFirstFileError, new System.Object[] { errorCode });
        }
        internal static System.String HelpNotFound(System.String filePath)
        {
            return SR.Keys.GetString(SR.Keys.HelpNotFound, new System.Object[] { filePath});
        }
        internal static System.String HelpPathNotFound(System.String path)
        {
            return SR.Keys.GetString(SR.Keys.HelpPathNotFound, new System.Object[] { path});
        }
        internal static System.String SearchPath(System.String pfath)
        {
            return SR.Keys.GetString(SR.Keys.SearchPath, new System.Object[] { pfath });
        }
        internal static System.String StorageNotFound(System.String name)
        {
            return SR.Keys.GetString(SR.Keys.StorageNotFound, new System.Object[] { name});
        }
        internal static System.String StoredDataTypeIsWrong(System.String typename, System.Int32 idx)
        {
            return SR.Keys.GetString(SR.Keys.StoredDataTypeIsWrong, new System.Object[] { typename, idx});
        }
        /// <summary>
        /// Although it sits among the formatting methods, this is a property. It uses the
        /// one-argument lookup, so no String.Format runs and any braces in its text are returned
        /// unchanged.
        /// </summary>
        internal static System.String StoredIndexIsWrong
        {
            get
            {
                return SR.Keys.GetString(SR.Keys.StoredIndexIsWrong);
            }
        }
        internal static System.String TableNotFound(System.String tableName)
        {
            return SR.Keys.GetString(SR.Keys.TableNotFound, new System.Object[] { tableName});
        }
        internal static System.String UnexpectedFileEnd(System.String filename)
        {
            return SR.Keys.GetString(SR.Keys.UnexpectedFileEnd, new System.Object[] { filename });
        }
        internal static System.String UnknownError(System.String code)
        {
            return SR.Keys.GetString(SR.Keys.UnknownError, new System.Object[] { code});
        }
        internal static System.String ParamIsNullOrEmpty(System.String paramName)
        {
            return SR.Keys.GetString(SR.Keys.ParamIsNullOrEmpty, new System.Object[] { paramName});
        }
        /// <summary>
        /// declaringTypeName goes in as format argument 0 and methodBaseName as argument 1. The
        /// local copy does not change the value passed.
        /// </summary>
        internal static string MethodNotAProperty(string declaringTypeName, string methodBaseName)
        {
            System.String renamed = declaringTypeName;
            return SR.Keys.GetString(SR.Keys.MethodNotAProperty, new System.Object[] { renamed, methodBaseName});
        }
        internal static string FormattingRuleNotFound(string content)
        {
            return SR.Keys.GetString(SR.Keys.FormattingRuleNotFound, new System.Object[] { content});
        }
        internal static string FormattingRuleNeedsFiveParameters(string fmt)
        {
            return SR.Keys.GetString(SR.Keys.FormattingRuleNeedsFiveParameters, new System.Object[] { fmt });
        }
        /// <summary>
        /// The outer members reach the key names, the ResourceManager and the culture only through
        /// this class.
        /// </summary>
        internal class Keys
        {
            /// <summary>
            /// Each value doubles as the resource entry name. If a value no longer matches an
            /// entry, the property lookups return null and the formatting lookups throw, because
            /// String.Format rejects a null format.
            /// </summary>
            internal const string AccessDenied = "AccessDenied";
            internal const string AccountRestriction = "AccountRestriction";
            internal const string AlreadyAssigned = "AlreadyAssigned";
            internal const string BadDevice = "BadDevice";
            internal const string BadDevType = "BadDevType";
            internal const string BadNetName = "BadNetName";
            internal const string BadNetpath = "BadNetpath";
            internal const string Certificate = "Certificate";
            internal const string CertificateNotFound = "CertificateNotFound";
            internal const string CurrentUICulture = "CurrentUICulture";
            internal const string DefaultPrinterTrayName = "DefaultPrinterTrayName";
            internal const string DirectoryNotFound = "DirectoryNotFound";
            internal const string DisabledRemovingNamespaces = "DisabledRemovingNamespaces";
            internal const string DllNotExists = "DllNotExists";
            internal const string EnumIntNotFound = "EnumIntNotFound";
            internal const string EnvVariableNotResolved = "EnvVariableNotResolved";
            internal const string ErrorColumnNotExist = "ErrorColumnNotExist";
            internal const string ErrorDecryptPassword = "ErrorDecryptPassword";
            internal const string ErrorDontFoundSpecificPrinter = "ErrorDontFoundSpecificPrinter";
            internal const string ErrorGetEncoding = "ErrorGetEncoding";
            internal const string ErrorInvalidEncoding = "ErrorInvalidEncoding";
            internal const string ErrorKeyEntryAlreadyExists = "ErrorKeyEntryAlreadyExists";
            internal const string ErrorNetUseAdd = "ErrorNetUseAdd";
            internal const string ErrorNoLocalPrinterAvailable = "ErrorNoLocalPrinterAvailable";
            internal const string ErrorRenameFile = "ErrorRenameFile";
            internal const string ErrorWordCommunication = "ErrorWordCommunication";
            internal const string ErrorWordRPCServerNotAvailable = "ErrorWordRPCServerNotAvailable";
            internal const string FileNotFound = "FileNotFound";
            internal const string FileSizeMax = "FileSizeMax";
            internal const string FindFirstFileError = "FindFirstFileError";
            internal const string FormattingRuleNeedsFiveParameters = "FormattingRuleNeedsFiveParameters";
            internal const string FormattingRuleNotFound = "FormattingRuleNotFound";
            internal const string HelpNotFound = "HelpNotFound";
            internal const string HelpPathNotFound = "HelpPathNotFound";
            internal const string IncompatibleType = "IncompatibleType";
            internal const string LogonFailure = "LogonFailure";
            internal const string MethodNotAProperty = "MethodNotAProperty";
            internal const string NoError = "NoError";
            internal const string ParamIsNullOrEmpty = "ParamIsNullOrEmpty";
            internal const string PathNotFound = "PathNotFound";
            internal const string RemovedNamespacePrefixesFromAttributes = "RemovedNamespacePrefixesFromAttributes";
            internal const string RemovedNamespacePrefixesFromNodes = "RemovedNamespacePrefixesFromNodes";
            internal const string RemovedNamespaceReferences = "RemovedNamespaceReferences";
            internal const string SearchPath = "SearchPath";
            internal const string SelectCertificate = "SelectCertificate";
            internal const string SessionCredentialConflict = "SessionCredentialConflict";
            internal const string StartOfProcessFailed = "StartOfProcessFailed";
            internal const string StorageNotFound = "StorageNotFound";
            internal const string StoredDataTypeIsWrong = "StoredDataTypeIsWrong";
            internal const string StoredIndexIsWrong = "StoredIndexIsWrong";
            internal const string StringIsNullOrEmpty = "StringIsNullOrEmpty";
            internal const string SyntaxError = "SyntaxError";
            internal const string TableNotFound = "TableNotFound";
            internal const string TooManyOpenFiles = "TooManyOpenFiles";
            internal const string UnexpectedFileEnd = "UnexpectedFileEnd";
            internal const string UnknownError = "UnknownError";
            /// <summary>
            /// Created once, when Keys is first used. Built from typeof(SR), it reads resources
            /// whose base name is the full type name IxleRen.Common.Utils.SR, from SR's assembly
            /// and its satellite assemblies. A lookup throws MissingManifestResourceException if
            /// neither the requested culture nor the neutral resources can be found.
            /// </summary>
            static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));
            /// <summary>
            /// Starts as null. A null culture makes ResourceManager.GetString use the current
            /// thread's CurrentUICulture, so the default follows whichever thread asks.
            /// </summary>
            static System.Globalization.CultureInfo _culture = null;
            /// <summary>
            /// There is no locking. Each GetString call reads the field once, so a concurrent set
            /// affects only lookups that start after it.
            /// </summary>
            internal static System.Globalization.CultureInfo Culture
            {
                get { return _culture; }

                set { _culture = value; }
            }
            /// <summary>
            /// Returns the entry for key in _culture, falling back through parent cultures to the
            /// neutral resources. Returns null for a name found nowhere.
            /// </summary>
            internal static string GetString(string key)
            {
                return resourceManager.GetString(key, _culture);
            }

            /// <summary>
            /// Looks up the entry the same way, then formats it. Example: an entry "Missing {0}"
            /// with args { "x" } gives "Missing x". A missing entry passes null to String.Format,
            /// which throws ArgumentNullException. A placeholder index of args.Length or more
            /// throws FormatException.
            /// </summary>
            internal static string GetString(string key, object[] args)
            {
                return String.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
