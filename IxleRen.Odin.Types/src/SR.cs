/*
 * Supplies localized error messages for this assembly. Each message has a key constant in Keys,
 * and SR exposes it either as a property, for messages without placeholders, or as a method whose
 * arguments fill the message's placeholders. Every lookup goes through Keys.GetString, which reads
 * the text through one shared ResourceManager using the culture held in Keys. No message text is
 * cached, so setting SR.Culture changes the language of every later message.
 */
using System.Text;

namespace IxleRen.Odin.Types {
	internal class SR {
        /// <summary>
        /// Built from typeof(SR), so resources are looked up under SR's full type name in SR's own
        /// assembly.
        /// </summary>
        private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));

        /// <summary>
        /// Forwards to Keys.Culture, so both properties read and write the same static field.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture {
            get {
                return Keys.Culture;
            }
            set {
                Keys.Culture = value;
            }
        }

        /// <summary>
        /// Verfügbare Resources-Schlüssel
        /// </summary>
        internal class Keys {
            /// <summary>
            /// Each key string equals its constant's name and is the resource name passed to the
            /// resource manager. Changing a constant's value therefore requires renaming the
            /// matching resource entry as well.
            /// </summary>
            internal const string ContextErrorNoDocumentAvailable = "ContextErrorNoDocumentAvailable";
            internal const string ErrorBaseDestinationDirectory = "ErrorBaseDestinationDirectory";
            internal const string ErrorConditionNotFoundInSelect = "ErrorConditionNotFoundInSelect";
            internal const string ErrorCreateImportDirectory = "ErrorCreateImportDirectory";
            internal const string ErrorDatabaseIdInJobMissing = "ErrorDatabaseIdInJobMissing";
            internal const string ErrorDocumentAttributeIsEmpty = "ErrorDocumentAttributeIsEmpty";
            internal const string ErrorEnumerationEnded = "ErrorEnumerationEnded";
            internal const string ErrorEnumerationNotStarted = "ErrorEnumerationNotStarted";
            internal const string ErrorEnumeratorIsInvalid = "ErrorEnumeratorIsInvalid";
            internal const string ErrorFullSourceFilePathIsEmpty = "ErrorFullSourceFilePathIsEmpty";
            internal const string ErrorLookupTableNotFound = "ErrorLookupTableNotFound";
            internal const string ErrorParamHasWrongType = "ErrorParamHasWrongType";
            internal const string ErrorSelectElementNotFound = "ErrorSelectElementNotFound";
            internal const string ErrorSetColumn = "ErrorSetColumn";
            internal const string ErrorTiffLayoutParamInvalid = "ErrorTiffLayoutParamInvalid";
            internal const string ErrorTiffLayoutParamsMissing = "ErrorTiffLayoutParamsMissing";
            internal const string ErrorVariableNotFoundInCondition = "ErrorVariableNotFoundInCondition";
            internal const string FileNotExists = "FileNotExists";
            internal const string GuidHasWrongLength = "GuidHasWrongLength";
            internal const string NoDataRowObject = "NoDataRowObject";
            internal const string ParamIsNullOrEmpty = "ParamIsNullOrEmpty";
            internal const string UnknownColumnName = "UnknownColumnName";

            /// <summary>
            /// Starts as null. A null culture makes ResourceManager use the current thread's UI
            /// culture, so messages follow the user interface language until a culture is set.
            /// </summary>
            private static System.Globalization.CultureInfo _culture = null;

            internal static System.Globalization.CultureInfo Culture {
                get {
                    return _culture;
                }
                set {
                    _culture = value;
                }
            }

            /// <summary>
            /// Returns null when the key has no entry in the resources for the culture or its
            /// fallback cultures.
            /// </summary>
            internal static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            internal static string GetString(string key, object[] args) {
                // The looked-up text is the format string, and args fill {0}, {1} and so on in
                // array order. If the key has no entry, the format string is null and
                // string.Format throws ArgumentNullException. A text with more placeholders than
                // args throws FormatException.
                return string.Format(resourceManager.GetString(key, _culture), args);
            }

        }

        #region / *** ErrorMsgs *** /

        /// <summary>
        /// Read on every access rather than stored, so a change of Culture affects the next read.
        /// </summary>
        internal static string ContextErrorNoDocumentAvailable {
            get {
                return Keys.GetString(Keys.ContextErrorNoDocumentAvailable);
            }
        }

        internal static string ErrorBaseDestinationDirectory {
            get {
                return Keys.GetString(Keys.ErrorBaseDestinationDirectory);
            }
        }

        internal static string ErrorDatabaseIdInJobMissing {
            get {
                return Keys.GetString(Keys.ErrorDatabaseIdInJobMissing);
            }
        }

        internal static string ErrorEnumeratorIsInvalid {
            get {
                return Keys.GetString(Keys.ErrorEnumeratorIsInvalid);
            }
        }

        internal static string ErrorFullSourceFilePathIsEmpty {
            get {
                return Keys.GetString(Keys.ErrorFullSourceFilePathIsEmpty);
            }
        }

        internal static string ErrorTiffLayoutParamsMissing {
            get {
                return Keys.GetString(Keys.ErrorTiffLayoutParamsMissing);
            }
        }

        internal static string NoDataRowObject {
            get {
                return Keys.GetString(Keys.NoDataRowObject);
            }
        }

        /// <summary>
        /// Argument order fixes placeholder order: selectName fills {0} and condtionName fills {1}.
        /// The other two- and three-argument methods follow the same pattern.
        /// </summary>
        internal static string ErrorConditionNotFoundInSelect(string selectName, string condtionName) {
            return Keys.GetString(Keys.ErrorConditionNotFoundInSelect, new object[] { selectName, condtionName});
        }

        /// <summary>
        /// ProcessImportDirectory wraps any failure while creating a job directory with this
        /// message, passing the original exception's Message as errorMsg.
        /// </summary>
        internal static string ErrorCreateImportDirectory(string errorMsg) {
            return Keys.GetString(Keys.ErrorCreateImportDirectory, new object[] { errorMsg});
        }

        internal static string ErrorDocumentAttributeIsEmpty(string key) {
            return Keys.GetString(Keys.ErrorDocumentAttributeIsEmpty, new object[] { key});
        }

        internal static string ErrorEnumerationEnded(string @enum) {
            return Keys.GetString(Keys.ErrorEnumerationEnded, new object[] { @enum});
        }

        internal static string ErrorEnumerationNotStarted(string @enum) {
            return Keys.GetString(Keys.ErrorEnumerationNotStarted, new object[] { @enum});
        }

        internal static string ErrorLookupTableNotFound(string name) {
            return Keys.GetString(Keys.ErrorLookupTableNotFound, new object[] { name});
        }

        internal static string ErrorParamHasWrongType(string paramName, string expectedTypeName) {
            return Keys.GetString(Keys.ErrorParamHasWrongType, new object[] { paramName, expectedTypeName});
        }

        internal static string ErrorSelectElementNotFound(string name) {
            return Keys.GetString(Keys.ErrorSelectElementNotFound, new object[] { name});
        }

        internal static string ErrorSetColumn(string columnName, string errorMsg) {
            return Keys.GetString(Keys.ErrorSetColumn, new object[] { columnName, errorMsg});
        }

        /// <summary>
        /// numParam is boxed into the array and formatted by string.Format itself, which uses the
        /// current culture's number formatting because no format provider is given.
        /// </summary>
        internal static string ErrorTiffLayoutParamInvalid(int numParam, string @params, string errorMsg) {
            return Keys.GetString(Keys.ErrorTiffLayoutParamInvalid, new object[] { numParam, @params, errorMsg});
        }

        internal static string ErrorVariableNotFoundInCondition(string condtionName, string varName) {
            return Keys.GetString(Keys.ErrorVariableNotFoundInCondition, new object[] { condtionName, varName});
        }
        
        internal static string FileNotExists(string fileName) {
            return Keys.GetString(Keys.FileNotExists, new object[] { fileName});
        }

        internal static string GuidHasWrongLength(string guid) {
            return Keys.GetString(Keys.GuidHasWrongLength, new object[] { guid});
        }

        /// <summary>
        /// ProcessData and ProcessDocument use this to build ArgumentException messages. For
        /// example, ParamIsNullOrEmpty("processXml") puts "processXml" into the single placeholder.
        /// </summary>
        internal static string ParamIsNullOrEmpty(string paramName) {
            return Keys.GetString(Keys.ParamIsNullOrEmpty, new object[] { paramName});
        }

        internal static string UnknownColumnName(string columnName) {
            return Keys.GetString(Keys.UnknownColumnName, new object[] { columnName});
        }

        #endregion / *** ErrorMsgs *** /
    }    // End internal class SR
}
