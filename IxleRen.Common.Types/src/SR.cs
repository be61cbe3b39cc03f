/*
 * Exposes localized texts from an embedded resource set through static members of SR, one member
 * per resource name. Each property or method passes a string constant from the nested Keys class
 * to Keys.GetString, which asks one shared ResourceManager for that name in the culture held by
 * Keys. Methods with parameters also feed their arguments into String.Format. SR.Culture and
 * SR.Keys.Culture read and write the same static field, shared by all callers. Nothing is cached
 * in this class: every access does a fresh lookup, so a culture change affects the very next read.
 */
namespace IxleRen.Common.Types {
    using System;
    using System.Globalization;

    /// <summary>
    /// Property members return the resource text unchanged. Method members return it with their
    /// arguments put in place of {0}, {1} and so on, in parameter order. Each member pairs with the
    /// Keys constant of the same identifier. The name actually looked up is that constant's value,
    /// which may differ in case from the identifier.
    /// </summary>
    internal class SR {
        /// <summary>
        /// Forwards to Keys.Culture, so both names share one static field. Setting it changes the
        /// language for every later lookup on every thread, not just the caller's. Null, the
        /// initial value, lets ResourceManager fall back to the calling thread's CurrentUICulture
        /// at each call.
        /// </summary>
        internal static CultureInfo Culture {
            get { return Keys.Culture; }
            set { Keys.Culture = value; }
        }

        /// <summary>
        /// The argument is written as SR.Keys.AbstractNotAllowed because a bare AbstractNotAllowed
        /// inside SR resolves to this very property, which would then call itself without end. With
        /// no extra arguments the call binds to the single-parameter GetString, so the text is
        /// returned unformatted and any braces in it stay literal.
        /// </summary>
        internal static string AbstractNotAllowed {
            get { return Keys.GetString(SR.Keys.AbstractNotAllowed); }
        }

        /// <summary>
        /// The params call wraps alias in a one-element array. A null alias therefore yields an
        /// array holding null, which String.Format prints as an empty string. For a resource text
        /// such as "Attribute {0} missing" and alias 42, the result is "Attribute 42 missing".
        /// </summary>
        internal static string AttributDoesntExist(object alias) {
            return Keys.GetString(SR.Keys.AttributDoesntExist, alias);
        }

        /// <summary>
        /// The looked-up name is the lowercase "aftercreatedocumentsevent", not the property
        /// identifier. ResourceManager matches names case-sensitively by default, so the resource
        /// entry must use exactly that spelling.
        /// </summary>
        internal static string Aftercreatedocumentsevent {
            get { return Keys.GetString(SR.Keys.Aftercreatedocumentsevent); }
        }

        internal static string Afterdataselectionevent {
            get { return Keys.GetString(SR.Keys.Afterdataselectionevent); }
        }

        internal static string Afterinsertevent {
            get { return Keys.GetString(SR.Keys.Afterinsertevent); }
        }

        /// <summary>
        /// Arguments fill placeholders by position: attr becomes {0} and value becomes {1}. A
        /// translated text may put {1} before {0} to swap their order. A text that refers to {2}
        /// makes String.Format throw FormatException, because only two arguments are supplied.
        /// </summary>
        internal static string AttributeNewValue(object attr, object value) {
            return Keys.GetString(SR.Keys.AttributeNewValue, attr, value);
        }

        internal static string Arrangement {
            get { return Keys.GetString(SR.Keys.Arrangement); }
        }

        internal static string Attributename {
            get { return Keys.GetString(SR.Keys.Attributename); }
        }

        internal static string Backgroundcolor {
            get { return Keys.GetString(SR.Keys.Backgroundcolor); }
        }

        /// <summary>
        /// Beforecreatedocumentsevent and the label properties around it pass no arguments, so a
        /// text containing {0} is returned with the placeholder untouched.
        /// </summary>
        internal static string Beforecreatedocumentsevent {
            get { return Keys.GetString(SR.Keys.Beforecreatedocumentsevent); }
        }

        internal static string Beforeinsertevent {
            get { return Keys.GetString(SR.Keys.Beforeinsertevent); }
        }

        internal static string Beforeprintandarchiveevent {
            get { return Keys.GetString(SR.Keys.Beforeprintandarchiveevent); }
        }

        internal static string Beforeprintdocumentevent {
            get { return Keys.GetString(SR.Keys.Beforeprintdocumentevent); }
        }

        internal static string Beforesavexmlscript {
            get { return Keys.GetString(SR.Keys.Beforesavexmlscript); }
        }

        internal static string Binfilename {
            get { return Keys.GetString(SR.Keys.Binfilename); }
        }

        internal static string Borderpencolor {
            get { return Keys.GetString(SR.Keys.Borderpencolor); }
        }

        /// <summary>
        /// The parameter name does not match the method name; the argument simply fills {0} of the
        /// CannotConvertToIxleRenObjectType text.
        /// </summary>
        internal static string CannotConvertToIxleRenObjectType(object odinPrinterType) {
            return Keys.GetString(SR.Keys.CannotConvertToIxleRenObjectType, odinPrinterType);
        }

        /// <summary>
        /// Works like the method above but reads its own key; the argument is only the {0} value of
        /// the CannotConvertToOdinPrinterType text. Whatever object is passed appears as its
        /// ToString result.
        /// </summary>
        internal static string CannotConvertToOdinPrinterType(object ixleRenObjectType) {
            return Keys.GetString(SR.Keys.CannotConvertToOdinPrinterType, ixleRenObjectType);
        }

        internal static string Changingenabled {
            get { return Keys.GetString(SR.Keys.Changingenabled); }
        }

        internal static string Chartdef {
            get { return Keys.GetString(SR.Keys.Chartdef); }
        }

        internal static string Checktype {
            get { return Keys.GetString(SR.Keys.Checktype); }
        }

        /// <summary>
        /// Looks up "childId", whose first letter is lowercase while the property starts with an
        /// uppercase C. A resource entry spelled like the identifier would not match, and this
        /// property would return null.
        /// </summary>
        internal static string ChildId {
            get { return Keys.GetString(SR.Keys.ChildId); }
        }

        /// <summary>
        /// typeName is typed object, so any value is accepted. A System.Type argument, for example,
        /// is rendered through its ToString, which puts its full name into the text.
        /// </summary>
        internal static string ChildrenNotSupported(object typeName) {
            return Keys.GetString(SR.Keys.ChildrenNotSupported, typeName);
        }

        internal static string Component {
            get { return Keys.GetString(SR.Keys.Component); }
        }

        internal static string Condition {
            get { return Keys.GetString(SR.Keys.Condition); }
        }

        internal static string Conditiontype {
            get { return Keys.GetString(SR.Keys.Conditiontype); }
        }

        internal static string Configuration {
            get { return Keys.GetString(SR.Keys.Configuration); }
        }

        internal static string Configurationname {
            get { return Keys.GetString(SR.Keys.Configurationname); }
        }

        internal static string Context {
            get { return Keys.GetString(SR.Keys.Context); }
        }

        /// <summary>
        /// The four ConversionTo... properties take no arguments, so their messages cannot name the
        /// value that failed to convert; callers wanting that detail must add it themselves.
        /// </summary>
        internal static string ConversionToBoolNotPossible {
            get { return Keys.GetString(SR.Keys.ConversionToBoolNotPossible); }
        }

        internal static string ConversionToComplexTypeNotPossible {
            get { return Keys.GetString(SR.Keys.ConversionToComplexTypeNotPossible); }
        }

        internal static string ConversionToDoubleNotPossible {
            get { return Keys.GetString(SR.Keys.ConversionToDoubleNotPossible); }
        }

        internal static string ConversionToIntNotPossible {
            get { return Keys.GetString(SR.Keys.ConversionToIntNotPossible); }
        }

        internal static string Copylabel {
            get { return Keys.GetString(SR.Keys.Copylabel); }
        }

        internal static string Customindex {
            get { return Keys.GetString(SR.Keys.Customindex); }
        }

        internal static string Customuireference {
            get { return Keys.GetString(SR.Keys.Customuireference); }
        }

        internal static string Dataid {
            get { return Keys.GetString(SR.Keys.Dataid); }
        }

        internal static string Datalink {
            get { return Keys.GetString(SR.Keys.Datalink); }
        }

        internal static string Datasource {
            get { return Keys.GetString(SR.Keys.Datasource); }
        }

        internal static string Dbalias {
            get { return Keys.GetString(SR.Keys.Dbalias); }
        }

        internal static string Dbconnection {
            get { return Keys.GetString(SR.Keys.Dbconnection); }
        }

        /// <summary>
        /// Its key is the camel-cased "dbConnectionStringNullOrEmpty". SystemConnectionInfo uses
        /// this text as the ArgumentException message when given a null or empty connection string.
        /// </summary>
        internal static string DbConnectionStringNullOrEmpty {
            get { return Keys.GetString(SR.Keys.DbConnectionStringNullOrEmpty); }
        }

        internal static string Debugflag {
            get { return Keys.GetString(SR.Keys.Debugflag); }
        }

        internal static string Defaultinheritance {
            get { return Keys.GetString(SR.Keys.Defaultinheritance); }
        }

        internal static string Defaultvalue {
            get { return Keys.GetString(SR.Keys.Defaultvalue); }
        }

        internal static string Defaultwordtemplate {
            get { return Keys.GetString(SR.Keys.Defaultwordtemplate); }
        }

        internal static string Definearchiveevent {
            get { return Keys.GetString(SR.Keys.Definearchiveevent); }
        }

        internal static string Definegroupevent {
            get { return Keys.GetString(SR.Keys.Definegroupevent); }
        }

        internal static string Definesortevent {
            get { return Keys.GetString(SR.Keys.Definesortevent); }
        }

        internal static string Description {
            get { return Keys.GetString(SR.Keys.Description); }
        }

        /// <summary>
        /// DescriptorNotFound has no argument, so the message itself cannot say which descriptor
        /// was missing.
        /// </summary>
        internal static string DescriptorNotFound {
            get { return Keys.GetString(SR.Keys.DescriptorNotFound); }
        }

        internal static string Doarchive {
            get { return Keys.GetString(SR.Keys.Doarchive); }
        }

        internal static string Documentreference {
            get { return Keys.GetString(SR.Keys.Documentreference); }
        }

        internal static string Documenttype {
            get { return Keys.GetString(SR.Keys.Documenttype); }
        }

        /// <summary>
        /// The three arguments map to {0}, {1} and {2} in that order. errorMsg is inserted as
        /// given, so passing an exception object instead of its Message inserts that object's
        /// ToString text.
        /// </summary>
        internal static string ErrorCastComplexType(object varMethodName, object contextMethodProperty, object errorMsg) {
            return Keys.GetString(SR.Keys.ErrorCastComplexType, varMethodName, contextMethodProperty, errorMsg);
        }

        /// <summary>
        /// Separate from ErrorCompareComplexTypeUnknownEx below. This is the argument-free text,
        /// while the Ex method reads a different resource entry that takes the two operands.
        /// </summary>
        internal static string ErrorCompareComplexTypeUnknown {
            get { return Keys.GetString(SR.Keys.ErrorCompareComplexTypeUnknown); }
        }

        /// <summary>
        /// left fills {0} and right fills {1}; a null operand shows up as an empty string in the
        /// message.
        /// </summary>
        internal static string ErrorCompareComplexTypeUnknownEx(object left, object right) {
            return Keys.GetString(SR.Keys.ErrorCompareComplexTypeUnknownEx, left, right);
        }

        internal static string ErrorCreateComplexType(object className) {
            return Keys.GetString(SR.Keys.ErrorCreateComplexType, className);
        }

        internal static string ErrorCreateConnectionStringBuilder {
            get { return Keys.GetString(SR.Keys.ErrorCreateConnectionStringBuilder); }
        }

        internal static string Errordirectory {
            get { return Keys.GetString(SR.Keys.Errordirectory); }
        }

        /// <summary>
        /// method fills {0} and errorMsg fills {1}; the resource text alone decides where each one
        /// appears.
        /// </summary>
        internal static string ErrorModifyConnectionString(object method, object errorMsg) {
            return Keys.GetString(SR.Keys.ErrorModifyConnectionString, method, errorMsg);
        }

        internal static string Form {
            get { return Keys.GetString(SR.Keys.Form); }
        }

        internal static string Height {
            get { return Keys.GetString(SR.Keys.Height); }
        }

        internal static string Hint {
            get { return Keys.GetString(SR.Keys.Hint); }
        }

        internal static string Host {
            get { return Keys.GetString(SR.Keys.Host); }
        }

        internal static string IfElseCheck {
            get { return Keys.GetString(SR.Keys.IfElseCheck); }
        }

        internal static string IfOnlyCheck {
            get { return Keys.GetString(SR.Keys.IfOnlyCheck); }
        }

        internal static string Importworkversions {
            get { return Keys.GetString(SR.Keys.Importworkversions); }
        }

        /// <summary>
        /// op fills {0} and typeName fills {1}. Swapping the call arguments would swap them in the
        /// message without any error.
        /// </summary>
        internal static string IncompatibleMVTypeForOperator(object op, object typeName) {
            return Keys.GetString(SR.Keys.IncompatibleMVTypeForOperator, op, typeName);
        }

        internal static string IncompatibleType {
            get { return Keys.GetString(SR.Keys.IncompatibleType); }
        }

        internal static string Inheritattributes {
            get { return Keys.GetString(SR.Keys.Inheritattributes); }
        }

        internal static string Inputkind {
            get { return Keys.GetString(SR.Keys.Inputkind); }
        }

        internal static string Inputmask {
            get { return Keys.GetString(SR.Keys.Inputmask); }
        }

        internal static string Isexpandable {
            get { return Keys.GetString(SR.Keys.Isexpandable); }
        }

        internal static string Isfreeinput {
            get { return Keys.GetString(SR.Keys.Isfreeinput); }
        }

        internal static string Ismanual {
            get { return Keys.GetString(SR.Keys.Ismanual); }
        }

        internal static string Isreleasesystem {
            get { return Keys.GetString(SR.Keys.Isreleasesystem); }
        }

        internal static string Isvisible {
            get { return Keys.GetString(SR.Keys.Isvisible); }
        }

        internal static string IteratorMustSupportChildren {
            get { return Keys.GetString(SR.Keys.IteratorMustSupportChildren); }
        }

        internal static string Left {
            get { return Keys.GetString(SR.Keys.Left); }
        }

        /// <summary>
        /// vname is passed through unchanged, so an empty string or null leaves the {0} position
        /// blank in the resulting message.
        /// </summary>
        internal static string LocalVariableNotExists(object vname) {
            return Keys.GetString(SR.Keys.LocalVariableNotExists, vname);
        }

        internal static string Lookuparrangement {
            get { return Keys.GetString(SR.Keys.Lookuparrangement); }
        }

        internal static string Lookupdefault {
            get { return Keys.GetString(SR.Keys.Lookupdefault); }
        }

        internal static string Lookupkey {
            get { return Keys.GetString(SR.Keys.Lookupkey); }
        }

        internal static string Lookupsource {
            get { return Keys.GetString(SR.Keys.Lookupsource); }
        }

        internal static string Lookupvaluecondition {
            get { return Keys.GetString(SR.Keys.Lookupvaluecondition); }
        }

        internal static string Minimized {
            get { return Keys.GetString(SR.Keys.Minimized); }
        }

        internal static string Modusbitmappath {
            get { return Keys.GetString(SR.Keys.Modusbitmappath); }
        }

        internal static string MonalisaVariableNullRefError {
            get { return Keys.GetString(SR.Keys.MonalisaVariableNullRefError); }
        }

        internal static string Multiple {
            get { return Keys.GetString(SR.Keys.Multiple); }
        }

        /// <summary>
        /// The parameter named type is an object, not necessarily a System.Type; its ToString text
        /// is what appears in place of {0}.
        /// </summary>
        internal static string NoDefinition(object type) {
            return Keys.GetString(SR.Keys.NoDefinition, type);
        }

        internal static string Notset {
            get { return Keys.GetString(SR.Keys.Notset); }
        }

        internal static string Numberofcopies {
            get { return Keys.GetString(SR.Keys.Numberofcopies); }
        }

        internal static string Objectid {
            get { return Keys.GetString(SR.Keys.Objectid); }
        }

        /// <summary>
        /// ObjectIsNull, ObjectNotSpecified and ObjectWithoutParentMustBeRoot are fixed texts; this
        /// code fills no placeholders in them.
        /// </summary>
        internal static string ObjectIsNull {
            get { return Keys.GetString(SR.Keys.ObjectIsNull); }
        }

        internal static string Objectname {
            get { return Keys.GetString(SR.Keys.Objectname); }
        }

        internal static string ObjectNotSpecified {
            get { return Keys.GetString(SR.Keys.ObjectNotSpecified); }
        }

        internal static string ObjectWithoutParentMustBeRoot {
            get { return Keys.GetString(SR.Keys.ObjectWithoutParentMustBeRoot); }
        }

        internal static string OleObjectNotFound {
            get { return Keys.GetString(SR.Keys.OleObjectNotFound); }
        }

        /// <summary>
        /// The On... properties look up lowercase names such as "onerrorscript". They only return
        /// text and do not raise or handle any event.
        /// </summary>
        internal static string Onerrorscript {
            get { return Keys.GetString(SR.Keys.Onerrorscript); }
        }

        internal static string Onexchangedata {
            get { return Keys.GetString(SR.Keys.Onexchangedata); }
        }

        internal static string Onfiledownload {
            get { return Keys.GetString(SR.Keys.Onfiledownload); }
        }

        internal static string Onfileupload {
            get { return Keys.GetString(SR.Keys.Onfileupload); }
        }

        internal static string Ongetmanualvariable {
            get { return Keys.GetString(SR.Keys.Ongetmanualvariable); }
        }

        internal static string Oninitializedocumentcreationevent {
            get { return Keys.GetString(SR.Keys.Oninitializedocumentcreationevent); }
        }

        internal static string Oninitializeprintandarchiveevent {
            get { return Keys.GetString(SR.Keys.Oninitializeprintandarchiveevent); }
        }

        internal static string Onprogressmessage {
            get { return Keys.GetString(SR.Keys.Onprogressmessage); }
        }

        internal static string Opacity {
            get { return Keys.GetString(SR.Keys.Opacity); }
        }

        internal static string Outputdirectory {
            get { return Keys.GetString(SR.Keys.Outputdirectory); }
        }

        /// <summary>
        /// ParamNullOrEmpty takes no argument, so the parameter's name is not part of the text.
        /// </summary>
        internal static string ParamNullOrEmpty {
            get { return Keys.GetString(SR.Keys.ParamNullOrEmpty); }
        }

        internal static string Partid {
            get { return Keys.GetString(SR.Keys.Partid); }
        }

        internal static string Password {
            get { return Keys.GetString(SR.Keys.Password); }
        }

        internal static string Port {
            get { return Keys.GetString(SR.Keys.Port); }
        }

        internal static string Printdefinition {
            get { return Keys.GetString(SR.Keys.Printdefinition); }
        }

        internal static string Printer {
            get { return Keys.GetString(SR.Keys.Printer); }
        }

        internal static string Printtime {
            get { return Keys.GetString(SR.Keys.Printtime); }
        }

        /// <summary>
        /// The six Process... properties read PascalCase keys such as "ProcessCheck", unlike the
        /// lowercase label keys around them.
        /// </summary>
        internal static string ProcessCheck {
            get { return Keys.GetString(SR.Keys.ProcessCheck); }
        }

        internal static string ProcessComment {
            get { return Keys.GetString(SR.Keys.ProcessComment); }
        }

        internal static string ProcessCondition {
            get { return Keys.GetString(SR.Keys.ProcessCondition); }
        }

        internal static string ProcessInvokeScript {
            get { return Keys.GetString(SR.Keys.ProcessInvokeScript); }
        }

        internal static string ProcessLoop {
            get { return Keys.GetString(SR.Keys.ProcessLoop); }
        }

        internal static string ProcessUniTimer {
            get { return Keys.GetString(SR.Keys.ProcessUniTimer); }
        }

        internal static string Prompt {
            get { return Keys.GetString(SR.Keys.Prompt); }
        }

        internal static string Protectdocuments {
            get { return Keys.GetString(SR.Keys.Protectdocuments); }
        }

        internal static string Readonlytransfer {
            get { return Keys.GetString(SR.Keys.Readonlytransfer); }
        }

        internal static string Repositorydbalias {
            get { return Keys.GetString(SR.Keys.Repositorydbalias); }
        }

        internal static string Requestdirectory {
            get { return Keys.GetString(SR.Keys.Requestdirectory); }
        }

        internal static string Rollbackonfailure {
            get { return Keys.GetString(SR.Keys.Rollbackonfailure); }
        }

        /// <summary>
        /// RootMustSupportChildren and IteratorMustSupportChildren read two distinct entries, so
        /// editing one text leaves the other unchanged.
        /// </summary>
        internal static string RootMustSupportChildren {
            get { return Keys.GetString(SR.Keys.RootMustSupportChildren); }
        }

        internal static string Runtimedbalias {
            get { return Keys.GetString(SR.Keys.Runtimedbalias); }
        }

        internal static string Script {
            get { return Keys.GetString(SR.Keys.Script); }
        }

        internal static string Selection {
            get { return Keys.GetString(SR.Keys.Selection); }
        }

        internal static string Service {
            get { return Keys.GetString(SR.Keys.Service); }
        }

        internal static string Set {
            get { return Keys.GetString(SR.Keys.Set); }
        }

        internal static string Shadowed {
            get { return Keys.GetString(SR.Keys.Shadowed); }
        }

        internal static string Showalldocuments {
            get { return Keys.GetString(SR.Keys.Showalldocuments); }
        }

        internal static string Showinvisibleblocks {
            get { return Keys.GetString(SR.Keys.Showinvisibleblocks); }
        }

        internal static string Startdate {
            get { return Keys.GetString(SR.Keys.Startdate); }
        }

        internal static string Starttime {
            get { return Keys.GetString(SR.Keys.Starttime); }
        }

        /// <summary>
        /// size is boxed as object, and String.Format renders it with the thread's CurrentCulture,
        /// not the culture held in Keys. A fractional value could therefore show a decimal
        /// separator that does not fit the language of the surrounding text.
        /// </summary>
        internal static string StringIsLongerThanConfiguredSize(object parameterName, object size) {
            return Keys.GetString(SR.Keys.StringIsLongerThanConfiguredSize, parameterName, size);
        }

        internal static string Sysobjid {
            get { return Keys.GetString(SR.Keys.Sysobjid); }
        }

        internal static string Text {
            get { return Keys.GetString(SR.Keys.Text); }
        }

        internal static string Textblockprotection {
            get { return Keys.GetString(SR.Keys.Textblockprotection); }
        }

        internal static string Textinsertionrule {
            get { return Keys.GetString(SR.Keys.Textinsertionrule); }
        }

        internal static string Title {
            get { return Keys.GetString(SR.Keys.Title); }
        }

        internal static string Top {
            get { return Keys.GetString(SR.Keys.Top); }
        }

        /// <summary>
        /// Its key "Unknown" is PascalCase, unlike the lowercase label keys near it; alias fills
        /// {0}, and a null alias leaves that spot empty.
        /// </summary>
        internal static string Unknown(object alias) {
            return Keys.GetString(SR.Keys.Unknown, alias);
        }

        internal static string UnknownType {
            get { return Keys.GetString(SR.Keys.UnknownType); }
        }

        internal static string UnknownVHType {
            get { return Keys.GetString(SR.Keys.UnknownVHType); }
        }

        internal static string Valuehelp {
            get { return Keys.GetString(SR.Keys.Valuehelp); }
        }

        internal static string Variableobjectdefinition {
            get { return Keys.GetString(SR.Keys.Variableobjectdefinition); }
        }

        internal static string Variabletype {
            get { return Keys.GetString(SR.Keys.Variabletype); }
        }

        internal static string Vernr {
            get { return Keys.GetString(SR.Keys.Vernr); }
        }

        internal static string Versionlabel {
            get { return Keys.GetString(SR.Keys.Versionlabel); }
        }

        internal static string Width {
            get { return Keys.GetString(SR.Keys.Width); }
        }

        internal static string WrongRRSyntaxInXML {
            get { return Keys.GetString(SR.Keys.WrongRRSyntaxInXML); }
        }

        internal static string Xpath {
            get { return Keys.GetString(SR.Keys.Xpath); }
        }

        /// <summary>
        /// The last property. A new text needs three things: a member here, a Keys constant whose
        /// value equals the resource name, and the entry in the resource file. If the entry is
        /// missing, the lookup returns null.
        /// </summary>
        internal static string Xpathexpression {
            get { return Keys.GetString(SR.Keys.Xpathexpression); }
        }

        /// <summary>
        /// Holds the resource names as string constants, together with the shared ResourceManager
        /// and culture. The constants are const, so their values are inlined wherever they are
        /// used.
        /// </summary>
        internal class Keys {
            /// <summary>
            /// Plain static get and set over _culture, with no locking and no per-thread storage;
            /// one value serves every caller in the application domain.
            /// </summary>
            internal static System.Globalization.CultureInfo Culture {
                get { return _culture; }
                set { _culture = value; }
            }

            /// <summary>
            /// The manager is built from typeof(SR), so the base resource name is this class's full
            /// name, IxleRen.Common.Types.SR. Moving or renaming SR changes that name and breaks
            /// every lookup unless the embedded resource is renamed to match.
            /// </summary>
            static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(SR));
            /// <summary>
            /// Null means no explicit culture. ResourceManager.GetString then uses the calling
            /// thread's CurrentUICulture, so threads with different UI cultures may get different
            /// languages until a culture is assigned here.
            /// </summary>
            static System.Globalization.CultureInfo _culture = null;

            /// <summary>
            /// Each value is the exact, case-sensitive resource name. Values mix PascalCase message
            /// names with all-lowercase label names, so check the constant's value, not its
            /// identifier, when editing the resource file.
            /// </summary>
            internal const string AbstractNotAllowed = "AbstractNotAllowed";
            internal const string AttributDoesntExist = "AttributDoesntExist";
            internal const string Aftercreatedocumentsevent = "aftercreatedocumentsevent";
            internal const string Afterdataselectionevent = "afterdataselectionevent";
            internal const string Afterinsertevent = "afterinsertevent";
            internal const string AttributeNewValue = "AttributeNewValue";
            internal const string Arrangement = "arrangement";
            internal const string Attributename = "attributename";
            internal const string Backgroundcolor = "backgroundcolor";
            internal const string Beforecreatedocumentsevent = "beforecreatedocumentsevent";
            internal const string Beforeinsertevent = "beforeinsertevent";
            internal const string Beforeprintandarchiveevent = "beforeprintandarchiveevent";
            internal const string Beforeprintdocumentevent = "beforeprintdocumentevent";
            internal const string Beforesavexmlscript = "beforesavexmlscript";
            internal const string Binfilename = "binfilename";
            internal const string Borderpencolor = "borderpencolor";
            internal const string CannotConvertToIxleRenObjectType = "CannotConvertToIxleRenObjectType";
            internal const string CannotConvertToOdinPrinterType = "CannotConvertToOdinPrinterType";
            internal const string Changingenabled = "changingenabled";
            internal const string Chartdef = "chartdef";
            internal const string Checktype = "checktype";
            /// <summary>
            /// A mixed-case value, "childId", unlike the other label names, which are all
            /// lowercase.
            /// </summary>
            internal const string ChildId = "childId";
            internal const string ChildrenNotSupported = "ChildrenNotSupported";
            internal const string Component = "component";
            internal const string Condition = "condition";
            internal const string Conditiontype = "conditiontype";
            internal const string Configuration = "configuration";
            internal const string Configurationname = "configurationname";
            internal const string Context = "context";
            internal const string ConversionToBoolNotPossible = "ConversionToBoolNotPossible";
            internal const string ConversionToComplexTypeNotPossible = "ConversionToComplexTypeNotPossible";
            internal const string ConversionToDoubleNotPossible = "ConversionToDoubleNotPossible";
            internal const string ConversionToIntNotPossible = "ConversionToIntNotPossible";
            internal const string Copylabel = "copylabel";
            internal const string Customindex = "customindex";
            internal const string Customuireference = "customuireference";
            internal const string Dataid = "dataid";
            internal const string Datalink = "datalink";
            internal const string Datasource = "datasource";
            internal const string Dbalias = "dbalias";
            internal const string Dbconnection = "dbconnection";
            /// <summary>
            /// The camel-cased value "dbConnectionStringNullOrEmpty" differs from its identifier
            /// only in the first letter.
            /// </summary>
            internal const string DbConnectionStringNullOrEmpty = "dbConnectionStringNullOrEmpty";
            internal const string Debugflag = "debugflag";
            internal const string Defaultinheritance = "defaultinheritance";
            internal const string Defaultvalue = "defaultvalue";
            internal const string Defaultwordtemplate = "defaultwordtemplate";
            internal const string Definearchiveevent = "definearchiveevent";
            internal const string Definegroupevent = "definegroupevent";
            internal const string Definesortevent = "definesortevent";
            internal const string Description = "description";
            internal const string DescriptorNotFound = "DescriptorNotFound";
            internal const string Doarchive = "doarchive";
            internal const string Documentreference = "documentreference";
            internal const string Documenttype = "documenttype";
            internal const string ErrorCastComplexType = "ErrorCastComplexType";
            internal const string ErrorCompareComplexTypeUnknown = "ErrorCompareComplexTypeUnknown";
            internal const string ErrorCompareComplexTypeUnknownEx = "ErrorCompareComplexTypeUnknownEx";
            internal const string ErrorCreateComplexType = "ErrorCreateComplexType";
            internal const string ErrorCreateConnectionStringBuilder = "ErrorCreateConnectionStringBuilder";
            internal const string Errordirectory = "errordirectory";
            internal const string ErrorModifyConnectionString = "ErrorModifyConnectionString";
            internal const string Form = "form";
            internal const string Height = "height";
            internal const string Hint = "hint";
            internal const string Host = "host";
            internal const string IfElseCheck = "IfElseCheck";
            internal const string IfOnlyCheck = "IfOnlyCheck";
            internal const string Importworkversions = "importworkversions";
            internal const string IncompatibleMVTypeForOperator = "IncompatibleMVTypeForOperator";
            internal const string IncompatibleType = "IncompatibleType";
            internal const string Inheritattributes = "inheritattributes";
            internal const string Inputkind = "inputkind";
            internal const string Inputmask = "inputmask";
            internal const string Isexpandable = "isexpandable";
            internal const string Isfreeinput = "isfreeinput";
            internal const string Ismanual = "ismanual";
            internal const string Isreleasesystem = "isreleasesystem";
            internal const string Isvisible = "isvisible";
            internal const string IteratorMustSupportChildren = "IteratorMustSupportChildren";
            internal const string Left = "left";
            internal const string LocalVariableNotExists = "LocalVariableNotExists";
            internal const string Lookuparrangement = "lookuparrangement";
            internal const string Lookupdefault = "lookupdefault";
            internal const string Lookupkey = "lookupkey";
            internal const string Lookupsource = "lookupsource";
            internal const string Lookupvaluecondition = "lookupvaluecondition";
            internal const string Minimized = "minimized";
            internal const string Modusbitmappath = "modusbitmappath";
            internal const string MonalisaVariableNullRefError = "MonalisaVariableNullRefError";
            internal const string Multiple = "multiple";
            internal const string NoDefinition = "NoDefinition";
            internal const string Notset = "notset";
            internal const string Numberofcopies = "numberofcopies";
            internal const string Objectid = "objectid";
            internal const string ObjectIsNull = "ObjectIsNull";
            internal const string Objectname = "objectname";
            internal const string ObjectNotSpecified = "ObjectNotSpecified";
            internal const string ObjectWithoutParentMustBeRoot = "ObjectWithoutParentMustBeRoot";
            internal const string OleObjectNotFound = "OleObjectNotFound";
            internal const string Onerrorscript = "onerrorscript";
            internal const string Onexchangedata = "onexchangedata";
            internal const string Onfiledownload = "onfiledownload";
            internal const string Onfileupload = "onfileupload";
            internal const string Ongetmanualvariable = "ongetmanualvariable";
            internal const string Oninitializedocumentcreationevent = "oninitializedocumentcreationevent";
            internal const string Oninitializeprintandarchiveevent = "oninitializeprintandarchiveevent";
            internal const string Onprogressmessage = "onprogressmessage";
            internal const string Opacity = "opacity";
            internal const string Outputdirectory = "outputdirectory";
            internal const string ParamNullOrEmpty = "ParamNullOrEmpty";
            internal const string Partid = "partid";
            internal const string Password = "password";
            internal const string Port = "port";
            internal const string Printdefinition = "printdefinition";
            internal const string Printer = "printer";
            internal const string Printtime = "printtime";
            internal const string ProcessCheck = "ProcessCheck";
            internal const string ProcessComment = "ProcessComment";
            internal const string ProcessCondition = "ProcessCondition";
            internal const string ProcessInvokeScript = "ProcessInvokeScript";
            internal const string ProcessLoop = "ProcessLoop";
            internal const string ProcessUniTimer = "ProcessUniTimer";
            internal const string Prompt = "prompt";
            internal const string Protectdocuments = "protectdocuments";
            internal const string Readonlytransfer = "readonlytransfer";
            internal const string Repositorydbalias = "repositorydbalias";
            internal const string Requestdirectory = "requestdirectory";
            internal const string Rollbackonfailure = "rollbackonfailure";
            internal const string RootMustSupportChildren = "RootMustSupportChildren";
            internal const string Runtimedbalias = "runtimedbalias";
            internal const string Script = "script";
            internal const string Selection = "selection";
            internal const string Service = "service";
            internal const string Set = "set";
            internal const string Shadowed = "shadowed";
            internal const string Showalldocuments = "showalldocuments";
            internal const string Showinvisibleblocks = "showinvisibleblocks";
            internal const string Startdate = "startdate";
            internal const string Starttime = "starttime";
            internal const string StringIsLongerThanConfiguredSize = "StringIsLongerThanConfiguredSize";
            internal const string Sysobjid = "sysobjid";
            internal const string Text = "text";
            internal const string Textblockprotection = "textblockprotection";
            internal const string Textinsertionrule = "textinsertionrule";
            internal const string Title = "title";
            internal const string Top = "top";
            internal const string Unknown = "Unknown";
            internal const string UnknownType = "UnknownType";
            internal const string UnknownVHType = "UnknownVHType";
            internal const string Valuehelp = "valuehelp";
            internal const string Variableobjectdefinition = "variableobjectdefinition";
            internal const string Variabletype = "variabletype";
            internal const string Vernr = "vernr";
            internal const string Versionlabel = "versionlabel";
            internal const string Width = "width";
            internal const string WrongRRSyntaxInXML = "WrongRRSyntaxInXML";
            internal const string Xpath = "xpath";
            internal const string Xpathexpression = "xpathexpression";

            /// <summary>
            /// Returns the raw text for key in _culture, falling back through parent cultures to
            /// the neutral resources. A name found in no culture yields null rather than an
            /// exception. If no usable resource set can be found at all, ResourceManager throws
            /// MissingManifestResourceException.
            /// </summary>
            internal static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            /// <summary>
            /// Formatting overload: the looked-up text is the composite format, and args fill its
            /// placeholders. A missing resource gives a null format, which makes String.Format
            /// throw ArgumentNullException. A placeholder index at or beyond args.Length throws
            /// FormatException. Literal braces in such texts must be doubled.
            /// </summary>
            internal static string GetString(string key, params object[] args) {
                // Only the choice of text uses _culture. String.Format without a format provider
                // formats the arguments with the current thread's CurrentCulture. With the text
                // "{0} of {1}" and arguments 3 and 7, the result is "3 of 7".
                return String.Format(resourceManager.GetString(key, _culture), args);
            }
        }
    }
}
