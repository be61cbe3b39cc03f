/*
 * Converts between an in-memory form tree of forms, groups, questions and text blocks and its XML
 * format, renders form XML to HTML, and builds a text-block selection tree. Writing is static:
 * FormObject2XMLByteArray walks the tree through writeChild and the write* helpers, and works out
 * a version minor from the features each element uses. Reading is instance-based: an entry method
 * parses the bytes and stores the supplied field sets and views in fields. It then descends
 * through readFormNode, readElementNode and the read* helpers, and clears that state in its
 * finally block. A missing field or view opens a SelectDialog, and any substitution marks the
 * loaded form as changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using FormObjectClass;
using View = FormObjectClass.View;

namespace FormObjectConverter
{
    /// <summary>
    /// Converts form elements (forms, groups, questions and textblocks) to and from their XML representation.
    /// </summary>
    public class XMLConverter : IDisposable
    {
        //When a new version number is added increment the following static variables, if necessary
        private const string VERSION_NUMBER = "1.11";
        /// <summary>
        /// Baseline minor used when no newer feature is found. determineVersionNumber starts from
        /// it, and writeElementVersion passes it to determineElementVersionNumber, so a form that
        /// uses no newer feature is saved as major.3, that is 1.3.
        /// </summary>
        private static int lowestVersionMinor = 3;
        /// <summary>
        /// Highest minor accepted per element kind when reading. isElementVersionSupported compares
        /// an element's minor with the limit for its kind. With the major equal, a text block
        /// marked 1.6 is rejected because 5 &lt; 6, while a question marked 1.11 is accepted.
        /// </summary>
        private static int currentSupportedEditorVersionMinor_ElementText = 5;
        /// <summary>
        /// Question limit. It equals the minor of VERSION_NUMBER and the top value
        /// determineElementVersionNumber can give a question, which is 11 for an image text-block
        /// question.
        /// </summary>
        private static int currentSupportedEditorVersionMinor_ElementQuestion = 11;
        /// <summary>
        /// Group limit. determineElementVersionNumber raises a group to at most 10, for show
        /// conditions or for more than one toggle condition.
        /// </summary>
        private static int currentSupportedEditorVersionMinor_ElementGroup = 10;
        /// <summary>
        /// Major part of VERSION_NUMBER. Each constructor sets it, to 1 for the current constant
        /// and to 1 as the fallback. An element whose major is lower than this is accepted whatever
        /// its minor, and one whose major is higher never is.
        /// </summary>
        private static int currentSupportedEditorVersionMajor;

        //XML-namespace-names definitions
        private const string ANSWER_TYPE = "answertype";
        /// <summary>
        /// Values of the answertype attribute on a question element. writeQuestion writes exactly
        /// one of them per question, and getAnswerType returns the text value when the attribute is
        /// absent.
        /// </summary>
        private const string ANSWER_TYPE_BOOLEAN = "bool";
        private const string ANSWER_TYPE_DATE = "date";
        private const string ANSWER_TYPE_NUMBER = "number";
        private const string ANSWER_TYPE_TEXT = "text";
        private const string ANSWER_TYPE_TIME = "time";
        private const string ATTRIBUTE = "attribute";
        private const string ATTRIBUTE_TYPE = "type";
        private const string ATTRIBUTE_TYPE_ANSWER = "answer";
        private const string ATTRIBUTE_TYPE_AUTOINSERT = "autoinsert";
        private const string ATTRIBUTE_TYPE_DECIMALDIGITS = "decimaldigits";
        private const string ATTRIBUTE_TYPE_DEFAULT = "default";
        private const string ATTRIBUTE_TYPE_ERRORMESSAGE = "errormessage";
        private const string ATTRIBUTE_TYPE_EXPANDABLE = "expandable";
        private const string ATTRIBUTE_TYPE_EXPANDED = "expanded";
        private const string ATTRIBUTE_TYPE_FEEDBACK = "feedback";
        private const string ATTRIBUTE_TYPE_GENERATEDID = "generatedid";
        private const string ATTRIBUTE_TYPE_HELPTEXT = "helptext";
        private const string ATTRIBUTE_TYPE_HIDE = "hide";
        private const string ATTRIBUTE_TYPE_HIDENOT = "hidenot";
        private const string ATTRIBUTE_TYPE_ID = "id";
        private const string ATTRIBUTE_TYPE_INTEGRALDIGITS = "integraldigits";
        private const string ATTRIBUTE_TYPE_LABEL = "label";
        private const string ATTRIBUTE_TYPE_LOWERBOUND_INCLUSIVE = "lowerboundinclusive";
        private const string ATTRIBUTE_TYPE_LOWERBOUND_OPERAND = "lowerboundoperand";
        private const string ATTRIBUTE_TYPE_MAXLENGTH = "maxlength";
        private const string ATTRIBUTE_TYPE_MULTISELECT = "multiselect";
        private const string ATTRIBUTE_TYPE_ORDER = "order";
        private const string ATTRIBUTE_TYPE_RADIOBUTTONS = "radiobuttons";
        private const string ATTRIBUTE_TYPE_READONLY = "readonly";
        private const string ATTRIBUTE_TYPE_REQUIRED = "required";
        private const string ATTRIBUTE_TYPE_SELECTALL = "selectall";
        private const string ATTRIBUTE_TYPE_SHOW = "show";
        private const string ATTRIBUTE_TYPE_SHOWNOT = "shownot";
        private const string ATTRIBUTE_TYPE_TEXT_BLOCK = "text_block";
        private const string ATTRIBUTE_TYPE_TEXTUALREPRESENTATION = "textualrepresentation";
        private const string ATTRIBUTE_TYPE_TOGGLE = "toggle";
        private const string ATTRIBUTE_TYPE_UPPERBOUND_INCLUSIVE = "upperboundinclusive";
        private const string ATTRIBUTE_TYPE_UPPERBOUND_OPERAND = "upperboundoperand";
        private const string ATTRIBUTE_TYPE_VALUES = "values";
        private const string ATTRIBUTE_TYPE_VALUES_FIELD = "valuesfromfield";
        private const string ATTRIBUTE_TYPE_VIEW = "view";
        /// <summary>
        /// Attribute holding a base64 copy of a text expression's UTF-16 bytes, written by
        /// writeExpressionTextWithBase64. The readers in this class take the element's InnerText
        /// and never look at this attribute.
        /// </summary>
        private const string BASE64VALUE = "base64value";

        //Clipboard format
        private const string CLIPBOARDFORMAT_SWF_FIELD = "field";
        /// <summary>
        /// Node names of the standalone textwithfields format written by
        /// StringWithFields2XMLByteArray and read by XMLByteArray2StringWithFields. The field
        /// element name and the field-name attribute share one string.
        /// </summary>
        private const string CLIPBOARDFORMAT_SWF_FIELDSET = "fieldset";
        private const string CLIPBOARDFORMAT_SWF_LITERAL = "literal";
        private const string CLIPBOARDFORMAT_SWF_VERSION = "version";

        /// <summary>
        /// Element node name shared by questions, groups and text blocks, with its type
        /// discriminator values. The numeric id attribute of questions and groups is also named id,
        /// which is separate from the textual id kept in an attribute child.
        /// </summary>
        private const string ELEMENT = "element";
        private const string ELEMENT_ID_GROUP = "id";
        private const string ELEMENT_ID_QUESTION = "id";
        private const string ELEMENT_LEVEL_GROUP = "level";
        private const string ELEMENT_TYPE = "type";
        private const string ELEMENT_TYPE_GROUP = "group";
        private const string ELEMENT_TYPE_QUESTION = "question";
        private const string ELEMENT_TYPE_TEXTBLOCK = "textblock";
        /// <summary>
        /// Names for expression nodes and their payloads. The type attribute decides which
        /// readExpressionAs* method can decode a node, and each of those returns null, false or
        /// zero for any other type.
        /// </summary>
        private const string EXPRESSION = "expression";
        private const string EXPRESSION_CONDITIONTYPE = "conditiontype";
        private const string EXPRESSION_FIELD_NAME = "name";
        private const string EXPRESSION_FIELD_PROJECT = "project";
        private const string EXPRESSION_FIELD_SET = "set";
        private const string EXPRESSION_OPERATOR_LHS = "lhs";
        private const string EXPRESSION_OPERATOR_OPERAND = "operand";
        private const string EXPRESSION_OPERATOR_RHS = "rhs";
        private const string EXPRESSION_OPERATOR_TYPE = "type";
        private const string EXPRESSION_TB_ID = "id";
        private const string EXPRESSION_TB_NAME = "name";
        private const string EXPRESSION_TB_PATH = "path";
        private const string EXPRESSION_TYPE = "type";
        private const string EXPRESSION_TYPE_BOOL = "bool";
        private const string EXPRESSION_TYPE_DATE = "date";
        private const string EXPRESSION_TYPE_EXTERNAL = "external";
        private const string EXPRESSION_TYPE_FIELD = "field";
        private const string EXPRESSION_TYPE_LIST = "list";
        private const string EXPRESSION_TYPE_LOGICAL = "logical";
        private const string EXPRESSION_TYPE_LOGICAL_AND = "AND";
        private const string EXPRESSION_TYPE_LOGICAL_OR = "OR";
        private const string EXPRESSION_TYPE_NUMBER = "number";
        private const string EXPRESSION_TYPE_OPERATION = "operation";
        private const string EXPRESSION_TYPE_REFERENCE = "reference";
        private const string EXPRESSION_TYPE_TB = "text_block";
        private const string EXPRESSION_TYPE_TEXT = "text";
        private const string EXPRESSION_TYPE_TEXTWITHFIELDS = "textwithfields";
        private const string EXPRESSION_TYPE_TIME = "time";
        private const string EXPRESSION_VALUE = "value";
        /// <summary>
        /// Root form node and its attributes. The version attribute must pass validateVersion
        /// before any element is read.
        /// </summary>
        private const string FORM = "form";
        private const string FORM_GROUPSTATE = "groupstate";
        private const string FORM_VALID = "valid";
        private const string FORM_VERSION = "version";
        private const string ITEM = "item";
        private const string OPERATION_EQUAL = "=";
        /// <summary>
        /// Names of the text-block selection list read by ReadTextblockSelection. Only the root
        /// name is referenced; readFolderNode and readObjectNode use literal attribute and node
        /// names.
        /// </summary>
        private const string TBLIST_ID = "id";
        private const string TBLIST_NAME = "name";
        private const string TBLIST_PATH = "path";
        private const string TBLIST_RICH = "rich";
        private const string TBLIST_TEXTBLOCK = "textblock";
        private const string TBLIST_TEXTBLOCKS = "textblocks";

        /// <summary>
        /// Caption for every message box this class shows. It is read from the resources once, when
        /// the type is initialised, so a later SetLanguage call does not change it unless the field
        /// is reassigned.
        /// </summary>
        public static string MessageBoxTitle = global::FormObjectConverter.Properties.Resources.MessageBoxTitle;

        // StringWithFields definition
        private const string STRINGWITHFIELDSVERSION = "1.0";

        // Date and Time formatting strings
        private const string C_DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// 24-hour hours and minutes, so half past two in the afternoon is written and read as
        /// 14:30. Seconds are not written, and text with seconds fails the exact parse on reading.
        /// Dates use the zero-padded year-month-day pattern above in both directions.
        /// </summary>
        private const string C_TIME_FORMAT = @"HH:mm";
        /// <summary>
        /// Product name placed in the XML comment that FormObject2XMLByteArray writes before the
        /// root node.
        /// </summary>
        private const string C_FORM_EDITOR = "Form Editor";

        /// <summary>
        /// Views and field sets of the read in progress. The public entry methods assign them and
        /// their finally blocks clear them. readExpressionAsViewObject and getField look names up
        /// here and offer the contents in their replacement dialogs.
        /// </summary>
        private Dictionary<string, View> myViews;
        private Dictionary<string, FieldSet> myFieldSets;
        /// <summary>
        /// Version string of the form being read, set by validateVersion. It enables the 1.3
        /// server.view name fallback and the QForm rule that makes old unvalidated questions
        /// required. It stays null on read paths that never call validateVersion.
        /// </summary>
        private string myCurrentXMLVersion;

        //This is set to true when list selections are changed during loading
        private bool changedDuringLoad = false;

        //Delegate for log function
        public delegate void LoggerDelegate(string line);
        /// <summary>
        /// Optional sink for diagnostic lines. Log does nothing while it is null, which is the case
        /// after the parameterless constructor.
        /// </summary>
        LoggerDelegate myLogger;

        /// <summary>
        /// Counters used while writing a form.
        /// </summary>
        private class conversionInfo
        {
            /// <summary>
            /// Running counts shared by one write pass. Each question or group writes the current
            /// count as its numeric id and then increments it, so the first question gets 0 and the
            /// second 1. Question and group counts are independent, so a group can also get 0.
            /// </summary>
            public int questionCounter;
            public int groupCounter;
        }

        /// <summary>
        /// Invokes logger.
        /// </summary>
        /// <param name="line">Line to log.</param>
        private void Log(string line)
        {
            if (myLogger != null)
            {
                myLogger(line);
            }
        }

        // Constructors
        public XMLConverter()
        {
            try
            {
                // Major of VERSION_NUMBER: splitting 1.11 on the dot gives 1 and 11, so the major
                // is 1. The field is static, so every instance stores the same value.
                currentSupportedEditorVersionMajor = System.Convert.ToInt32(VERSION_NUMBER.Split('.')[0]);
            }
            catch(Exception)
            {
                currentSupportedEditorVersionMajor = 1;
            }
        }

        /// <summary>
        /// Sets the logger before SetLanguage so that later messages can be logged. The language
        /// changes the UI culture of the calling thread, which decides the language of resource
        /// messages shown later on that thread. The major version is then set as in the
        /// parameterless constructor.
        /// </summary>
        public XMLConverter(string language, LoggerDelegate logger)
        {
            myLogger = logger;
            SetLanguage(language);
            try
            {
                currentSupportedEditorVersionMajor = System.Convert.ToInt32(VERSION_NUMBER.Split('.')[0]);
            }
            catch(Exception)
            {
                currentSupportedEditorVersionMajor = 1;
            }
        }

        /// <summary>
        /// Set the system language and culture. Set to 'en' if invalid pLanguageId
        /// </summary>
        /// <param name="pLanguageId">Language id</param>
        static void SetLanguage(string pLanguageId)
        {
            try
            {
                // CultureInfo throws for a null or unrecognised name. The catch then falls back to
                // English, so the thread always ends with a usable UI culture.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(pLanguageId);
            }
            catch
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            }
        }

        /// <summary>
        /// Using XslCompiledTransform
        /// </summary>
        /// <param name="pByteArray">XML as a byte array</param>
        /// <param name="pResourcesFolder">A folder for images</param>
        /// <param name="pOutput">The XML will be transformed to HTML represention and written to pOutput stream</param>
        public void TransformXMLtoHTML(byte[] pByteArray, string pResourcesFolder, Stream pOutput)
        {
            XmlDocument doc;
            try
            {
                // Parses the bytes with XmlResolver set to null, so DTDs and external entities are
                // not fetched. A parse error is logged and leaves doc null. The Transform call
                // then throws into the outer catch, and nothing is written to pOutput.
                MemoryStream pXML = new MemoryStream(pByteArray);
                pXML.Position = 0;

                // Use MemoryStream to read XML form
                try
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(pXML);
                }
                catch (XmlException e)
                {
                    pXML.Close();
                    string logMessage = global::FormObjectConverter.Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + e.Message;
                    Log(logMessage);
                    doc = null;
                }
                pXML.Close();

                // The stylesheet comes from the embedded XMLtoHTML resource. It receives readonly
                // set to y and the resources folder with backslashes turned into slashes, so
                // C:\res\img is passed as C:/res/img.
                MemoryStream xsl = new MemoryStream(global::FormObjectConverter.Properties.Resources.XMLtoHTML);
                XslCompiledTransform transform = new XslCompiledTransform();
                XsltArgumentList args = new XsltArgumentList();
                args.AddParam(ATTRIBUTE_TYPE_READONLY, "", "y");
                args.AddParam("resources", "", pResourcesFolder.Replace("\\", "/"));
                XmlReader xslreader = XmlReader.Create(xsl);
                // XmlUrlResolver lets xsl:include and xsl:import in the stylesheet be resolved,
                // and null settings keep the XslCompiledTransform defaults. Any exception from
                // loading or transforming ends in the catch below, which returns without reporting
                // anything.
                transform.Load(xslreader, null, new XmlUrlResolver());
                transform.Transform(doc, args, pOutput);
                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                doc = null;
            }

        }

        /// <summary>
        /// Parses the TextblockSelection-file and returns a TreeView collection Representing the TB tree
        /// </summary>
        /// <param name="pByteArray">XML representing the TB tree</param>
        public System.Windows.Forms.TreeNodeCollection ReadTextblockSelection(byte[] pByteArray)
        {
            XmlDocument doc;
            try
            {
                // A null input yields null without logging. A parse error is logged, shown in a
                // message box, and also yields null.
                if (pByteArray == null)
                {
                    return null;
                }

                // Use MemoryStream to read XML form
                MemoryStream pXML = new MemoryStream(pByteArray);
                pXML.Position = 0;

                try
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(pXML);
                }
                catch (XmlException e)
                {
                    pXML.Close();
                    string logMessage = global::FormObjectConverter.Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + e.Message;
                    Log(logMessage);
                    MessageBox.Show(logMessage, MessageBoxTitle);
                    return null;
                }
                pXML.Close();

                // The parsed nodes hang under a synthetic root TreeNode named textblocks, and that
                // root's Nodes collection is returned. The caller therefore receives a collection
                // owned by a node it never sees.
                TreeNode tbcolllist = new TreeNode(XMLConverter.TBLIST_TEXTBLOCKS);
                TreeNodeCollection pcollection = tbcolllist.Nodes;

                // Only a document whose root is textblocks is accepted. Top-level folders are read
                // with the library image index and the stringTag selection type, and top-level
                // objects are read as plain text blocks.
                XmlNode item = doc.SelectSingleNode(XMLConverter.TBLIST_TEXTBLOCKS);
                if (item == null)
                {
                    return null;
                }
                XmlNodeList folderlist = item.SelectNodes("folder");
                if (folderlist != null)
                {
                    foreach (XmlNode folder_item in folderlist)
                    {
                        readFolderNode(folder_item, pcollection, SelectionObject.SelectionTypes.library, SelectionObject.SelectionTypes.stringTag);
                    }
                }
                XmlNodeList objectlist = item.SelectNodes("object");
                if (objectlist != null)
                {
                    foreach (XmlNode object_item in objectlist)
                    {
                        readObjectNode(object_item, pcollection, SelectionObject.SelectionTypes.textblock, SelectionObject.SelectionTypes.textblock);
                    }
                }
                return pcollection;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Resetting the shared version here keeps the next read from seeing a stale value.
                myCurrentXMLVersion = null;
                doc = null;
            }
        }

        /// <summary>
        /// Parses the byte array containing the XML representing the form and creates a ElementForm object.
        /// </summary>
        /// <param name="pByteArray">XML</param>
        /// <returns></returns>
        public ElementForm XMLByteArray2FormObject(byte[] pByteArray, Dictionary<string,FieldSet> pFieldSets, Dictionary<string,View> pViews, bool isQForm)
        {
            XmlDocument doc;
            try
            {
                // The view and field-set dictionaries live in fields only for this call. Nested
                // readers reach them through getField and readExpressionAsViewObject, and the
                // finally block sets both back to null.
                if (pViews != null)
                {
                    myViews = pViews;
                }
                else
                {
                    myViews = null; // Views are needed only for TB questions
                }
                if (pFieldSets != null)
                {
                    myFieldSets = pFieldSets;
                }
                else
                {
                    myFieldSets = null; // FieldSets are needed only on some questions, e.g. country lists
                }

                // Use MemoryStream to read XML form
                MemoryStream pXML = new MemoryStream(pByteArray);
                pXML.Position = 0;

                // Use XmlDocument
                try
                {
                    // A parse error is logged and shown in a message box, and the call returns
                    // null before any element exists.
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(pXML);
                }
                catch (XmlException e)
                {
                    pXML.Close();
                    string logMessage = global::FormObjectConverter.Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + e.Message;
                    Log(logMessage);
                    MessageBox.Show(logMessage, MessageBoxTitle);
                    return null;
                }
                pXML.Close(); // No longer needed. Form is loaded in 'doc'.

                // readFormNode fills in the group state, title, id and children of this empty
                // form.
                ElementForm element = new ElementForm(0, new StringWithFields());

                XmlNode formNode = doc.SelectSingleNode(XMLConverter.FORM);
                if (formNode == null)
                {
                    return null;
                }
                // The version attribute is mandatory and must be one of the strings
                // validateVersion lists. A successful check also stores the string in
                // myCurrentXMLVersion for the readers below.
                XmlAttribute versionAttribute = formNode.Attributes["version"];
                if (versionAttribute == null || !validateVersion(versionAttribute.Value)) // Check if version is supported
                {
                    string logMessage = global::FormObjectConverter.Properties.Resources.MSG_UNSUPPORTED_VERSION;
                    Log(logMessage);
                    MessageBox.Show(logMessage, MessageBoxTitle);
                    return null;
                }
                else if (readFormNode(formNode, element, isQForm))
                {
                    // After parsing, toggle conditions hold only question ids.
                    // RetrieveNamedQuestions fills a dictionary keyed by those ids, and
                    // resolveReferences uses it to replace each id with its question. One
                    // unresolved id makes the whole load return null.
                    Dictionary<string, ElementQuestion> questionsList = new Dictionary<string, ElementQuestion>();
                    element.RetrieveNamedQuestions(ref questionsList, null);

                    if (!resolveReferences(element, ref questionsList))
                    {
                        return null;
                    }                   

                    // changedDuringLoad is set when a dialog replaced a missing field or view, so
                    // the returned form is marked as modified.
                    if (changedDuringLoad)
                    {
                        element.AmChanged = true;
                    }

                    return element;
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception)
            {
                // Any unexpected exception yields null. The finally block clears the per-call
                // state however the method exits.
                return null;
            }
            finally
            {
                myFieldSets = null;
                myViews = null;
                myCurrentXMLVersion = null;
                doc = null;
            }
        }

        /// <summary>
        /// Parses the byte array containing the XML representing form elements and creates the element objects.
        /// </summary>
        /// <param name="pByteArray">XML</param>
        /// <returns></returns>
        public List<ElementBase> XMLByteArray2Object(byte[] pByteArray, Dictionary<string, FieldSet> pFieldSets, Dictionary<string, View> pViews, bool isQForm, ElementBase mainElement, Dictionary<ElementBase, ErrorData> invalidElements)
        {
            XmlDocument doc;
            try
            {
                // Same per-call state as XMLByteArray2FormObject, but no version check runs.
                // myCurrentXMLVersion therefore stays null, and the version-dependent fallbacks in
                // the readers do not apply.
                if (pViews != null)
                {
                    myViews = pViews;
                }
                else
                {
                    myViews = null; // Views are needed only for TB questions
                }
                if (pFieldSets != null)
                {
                    myFieldSets = pFieldSets;
                }
                else
                {
                    myFieldSets = null; // FieldSets are needed only on some questions, e.g. country lists
                }
                // Use MemoryStream to read XML form
                MemoryStream pXML = new MemoryStream(pByteArray);
                pXML.Position = 0;

                // Use XmlDocument
                try
                {
                    doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(pXML);
                }
                catch (XmlException e)
                {
                    pXML.Close();
                    string logMessage = global::FormObjectConverter.Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + e.Message;
                    Log(logMessage);
                    MessageBox.Show(logMessage, MessageBoxTitle);
                    return null;
                }
                pXML.Close(); // No longer needed. Form is loaded in 'doc'.

                // The selection is relative to the document node, so it matches only the root
                // itself, and only when the root is named element. Each match is read through the
                // public readElementNode, which does not attach the result anywhere. Toggle
                // references are not resolved on this path.
                XmlNodeList elementList = doc.SelectNodes(XMLConverter.ELEMENT);

                List<ElementBase> resultList = new List<ElementBase>();

                foreach(XmlNode elementNode in elementList)
                {
                    ElementBase newElement = readElementNode(elementNode, isQForm, invalidElements);

                    if (newElement != null)
                    {
                        // If the element is invalid due to errors, but they are not
                        // severe enough to prevent loading, then we add it to the resultlist.
                        bool addToList = true;
                        // invalidElements must not be null: the readers receive it and it is
                        // queried here, so a null dictionary makes ContainsKey throw and the
                        // method return null. Elements whose recorded error is not severe are
                        // kept. Severe ones are left out of the result but stay in the dictionary.
                        if (invalidElements.ContainsKey(newElement))
                        {
                            addToList = !invalidElements[newElement].isSevereError();
                        }

                        if (addToList)
                        {
                            resultList.Add(newElement);
                        }
                    }
                }

                return resultList;
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                myFieldSets = null;
                myViews = null;
                myCurrentXMLVersion = null;
                doc = null;
            }
        }

        /// <summary>
        /// Parses a form element node and attempts to create an ElementBase object.
        /// The element node in a form consists of a full element definition (question, group or textblock).
        /// </summary>
        /// <param name="pNode">An XMLNode that contains a full element definition.</param>
        /// <param name="isQForm">indicates if the form was opened by QForm</param>
        /// <returns>ElementBase corresponding to the XML node, null if an error occured.</returns>
        public ElementBase readElementNode(XmlNode pNode, bool isQForm, Dictionary<ElementBase, ErrorData> invalidElements)
        {
            // Unlike the private overload, this one attaches the new element to no parent. It
            // returns null for a missing type attribute, an unknown type value, or a reader that
            // reports failure.
            if (pNode != null)
            {
                // Get 'type'
                XmlAttribute type = pNode.Attributes[XMLConverter.ELEMENT_TYPE];
                if (type == null)
                {
                    return null;
                }
                string typestring = type.Value;

                if (typestring == XMLConverter.ELEMENT_TYPE_QUESTION)
                {
                    ElementQuestion question = new ElementQuestion(new StringWithFields());
                    if (!readQuestionNode(pNode, question, isQForm, invalidElements))
                    {
                        return null;
                    }
                    return question;
                }
                else if (typestring == XMLConverter.ELEMENT_TYPE_GROUP)
                {
                    // readGroupNode reads and attaches the group's own children, so the returned
                    // group carries its whole subtree.
                    ElementGroup group = new ElementGroup(new StringWithFields());
                    if (!readGroupNode(pNode, group, isQForm, invalidElements))
                    {
                        return null;
                    }

                    return group;
                }
                else if (typestring == XMLConverter.ELEMENT_TYPE_TEXTBLOCK)
                {
                    ElementText text = new ElementText(new StringWithFields());

                    if (!readTextBlockNode(pNode, text, invalidElements))
                    {
                        return null;
                    }

                    return text;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the byte array containing the XML representing a StringWithFields object and creates a StringWithFields object.
        /// </summary>
        /// <param name="pByteArray">XML</param>
        /// <returns></returns>
        public StringWithFields XMLByteArray2StringWithFields(byte[] pByteArray, Dictionary<string, FieldSet> pFieldSets)
        {
            // Stored for getField, which resolves each field node and can ask the user for a
            // replacement using the paste variant of its messages.
            myFieldSets = pFieldSets;
            try
            {
                //Convert XML to stringwithfields
                StringWithFields pSwf;
                MemoryStream pXML = new MemoryStream(pByteArray);
                pXML.Position = 0;
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(pXML);
                    // The root must be textwithfields with a version equal to
                    // STRINGWITHFIELDSVERSION. A missing root or version attribute throws, and the
                    // outer catch returns null.
                    XmlNode swf = doc.SelectSingleNode(XMLConverter.EXPRESSION_TYPE_TEXTWITHFIELDS);
                    if (swf.Attributes.GetNamedItem(XMLConverter.CLIPBOARDFORMAT_SWF_VERSION).Value != XMLConverter.STRINGWITHFIELDSVERSION)
                    {
                        return null;
                    }

                    pSwf = new StringWithFields();
                    // Segments are appended in document order, literals as strings and fields as
                    // Field objects, so they keep the order StringWithFields2XMLByteArray wrote
                    // them in. A field that can neither be found nor replaced is left out, and the
                    // rest of the string is still returned.
                    foreach (XmlNode n in swf.ChildNodes)
                    {
                        if (n.Name == XMLConverter.CLIPBOARDFORMAT_SWF_FIELD)
                        {
                            string fieldsetname = n.Attributes.GetNamedItem(XMLConverter.CLIPBOARDFORMAT_SWF_FIELDSET).Value;
                            string fieldname = n.Attributes.GetNamedItem(XMLConverter.CLIPBOARDFORMAT_SWF_FIELD).Value;
                            Field field = null;
                            if (getField(fieldname, fieldsetname, ref field, false, true))
                            {
                                pSwf.AddField(field);
                            }
                        }
                        else if (n.Name == XMLConverter.CLIPBOARDFORMAT_SWF_LITERAL)
                        {
                            // The literal text comes from the literal's first child, the CDATA
                            // section the writer produces. A literal element with no child node
                            // makes this line throw, and the outer catch returns null.
                            string literal = n.FirstChild.Value;
                            if (literal != null)
                            {
                                pSwf.AddString(literal);
                            }
                        }
                    }
                }
                catch (XmlException)
                {
                    return null;
                }
                pXML.Close();
                return pSwf;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Used for resolving the actual references in group toggle conditions. 
        /// The reference id is replaced with an actual ElementQuestion object.
        /// </summary>
        private static bool resolveReferences(ElementBase pElement, ref Dictionary<string, ElementQuestion> pQuestionsList)
        {
            try
            {
                // Only ElementGroup children are examined and descended into, since toggle
                // conditions live on groups. Each non-empty ToggleId must be a key of
                // pQuestionsList, or the walk returns false at once. Empty or null ids are
                // skipped.
                if (pElement.Children == null)
                {
                    return true;
                }
                foreach (ElementBase child in pElement.Children)
                {
                    if (child is ElementGroup)
                    {
                        ElementGroup childAsGroup = child as ElementGroup;
                        if (childAsGroup != null && childAsGroup.ToggleConditions.Count > 0)
                        {
                            foreach (Condition cond in childAsGroup.ToggleConditions)
                            {
                                if (cond.ToggleId != null && cond.ToggleId != string.Empty)
                                {
                                    if (pQuestionsList.ContainsKey(cond.ToggleId))
                                    {
                                        // The id was only a lookup key. From here on the condition
                                        // holds the question object itself, and
                                        // writeToggleCondtion later writes that question's ID back
                                        // out.
                                        cond.QuestionValue = pQuestionsList[cond.ToggleId];
                                        cond.addQuestionReference();
                                    }
                                    else
                                    {
                                        // Something went wrong: the question wasnt found. Abort.
                                        return false;
                                    }

                                }
                            }
                        }
                        resolveReferences(childAsGroup, ref pQuestionsList);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Create a ByteArray version from 'pFormElement'
        /// </summary>
        /// <param name="pFormElement">Input</param>
        /// <param name="usePostProcessing">If true list values with fields are written as strings with fields and fields are written without their textual representation. If this is true, the form MUST be opened by FormEditor or QForm.</param>
        /// <param name="isSmartForm">indicates if the form was saved as smart form</param>
        /// <returns>XML represention of the form element</returns>
        public static byte[] FormObject2XMLByteArray(ElementBase pFormElement, bool usePostProcessing, bool isSmartForm)
        {
            try
            {
                if (pFormElement != null)
                {
                    // Indented output with each attribute on its own line. Encoding.UTF8 makes the
                    // writer emit the three-byte UTF-8 byte-order mark at the start of the stream.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.NewLineOnAttributes = true;
                    settings.Encoding = Encoding.UTF8;

                    MemoryStream pMemoryStream = new MemoryStream();
                    // Disposing the writer at the end of the using block flushes all buffered
                    // output into the memory stream before its length is read below.
                    using (XmlWriter pWriter = XmlWriter.Create(pMemoryStream, settings))
                    {
                        // One conversionInfo per save, so question and group numeric ids count
                        // from 0 across the whole tree.
                        conversionInfo pInfo = new conversionInfo();
                        pWriter.WriteStartDocument();
                        // The header comment carries the file version of the assembly that
                        // contains this class.
                        System.Diagnostics.FileVersionInfo v = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        pWriter.WriteComment(" Created by " + C_FORM_EDITOR + " version " + v.FileVersion + " ");
                        // The element does not have to be a form. writeChild writes whatever kind
                        // it is given, so a single question yields a document whose root is an
                        // element node.
                        writeChild(pFormElement, pWriter, pInfo, usePostProcessing, isSmartForm);
                    }

                    // Copies everything after the three mark bytes: a 100-byte stream gives a
                    // 97-byte array that starts directly with the XML declaration. The mark is
                    // always present because of the UTF8 encoding setting.
                    byte[] pByteArray = new byte[pMemoryStream.Length - 3];
                    pMemoryStream.Position = 3; // Also remove byte-order mark.
                    pMemoryStream.Read(pByteArray, 0, (int)pMemoryStream.Length - 3);
                    pMemoryStream.Close();
                    return pByteArray;
                }
                return null;
            }
            catch (Exception)
            {
                // Exceptions from writeChild arrive here after its message box, so callers get
                // null on any write failure.
                return null;
            }
        }

        /// <summary>
        /// Serialises a StringWithFields in the standalone textwithfields format that
        /// XMLByteArray2StringWithFields reads back. The root carries version 1.0 and holds one
        /// node per segment, in segment order: a literal node with the text in CDATA, or a field
        /// node with only the set and field names. Writer settings and byte-order-mark removal are
        /// the same as in FormObject2XMLByteArray, and a null input yields null.
        /// </summary>
        public static byte[] StringWithFields2XMLByteArray(StringWithFields pSwf)
        {
            try
            {
                if (pSwf != null)
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.NewLineOnAttributes = true;
                    settings.Encoding = Encoding.UTF8;

                    MemoryStream pMemoryStream = new MemoryStream();
                    using (XmlWriter writer = XmlWriter.Create(pMemoryStream, settings))
                    {
                        conversionInfo pInfo = new conversionInfo();
                        writer.WriteStartDocument();
                        writer.WriteStartElement(XMLConverter.EXPRESSION_TYPE_TEXTWITHFIELDS);
                        writer.WriteAttributeString(XMLConverter.CLIPBOARDFORMAT_SWF_VERSION, XMLConverter.STRINGWITHFIELDSVERSION);

                        foreach (Object o in pSwf.Elements)
                        {
                            string swfString = o as string;
                            if (swfString != null)
                            {
                                writer.WriteStartElement(XMLConverter.CLIPBOARDFORMAT_SWF_LITERAL);
                                writer.WriteAttributeString(XMLConverter.ANSWER_TYPE, XMLConverter.EXPRESSION_TYPE_TEXT);
                                writer.WriteCData(swfString);
                                writer.WriteEndElement();
                            }
                            else
                            {
                                Field field = o as Field;
                                if (field != null)
                                {
                                    writer.WriteStartElement(XMLConverter.CLIPBOARDFORMAT_SWF_FIELD);
                                    writer.WriteAttributeString(XMLConverter.CLIPBOARDFORMAT_SWF_FIELDSET, field.SetName);
                                    writer.WriteAttributeString(XMLConverter.CLIPBOARDFORMAT_SWF_FIELD, field.Name);
                                    writer.WriteEndElement();
                                }
                            }
                        }
                    }

                    byte[] pByteArray = new byte[pMemoryStream.Length - 3];
                    pMemoryStream.Position = 3; // Also remove byte-order mark.
                    pMemoryStream.Read(pByteArray, 0, (int)pMemoryStream.Length - 3);
                    pMemoryStream.Close();
                    return pByteArray;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes each child in array order through writeChild, and a null array writes nothing.
        /// The shared pInfo carries the id counters across siblings and into subtrees.
        /// </summary>
        private static void writeChildren(ElementBase[] pChilderen, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing, bool isSmartForm)
        {
            if (pChilderen != null)
            {
                foreach (ElementBase child in pChilderen)
                {
                    writeChild(child, pWriter, pInfo, usePostProcessing, isSmartForm);
                }
            }
        }

        /// <summary>
        /// Dispatches on the element's runtime type, testing form, question, text block and group
        /// in that order so the first matching test wins. A null element or any other type writes
        /// nothing. Exceptions are rethrown after the root-level message box, so the partial
        /// document is abandoned and FormObject2XMLByteArray returns null.
        /// </summary>
        private static void writeChild(ElementBase pChild, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing, bool isSmartForm)
        {
            if (pChild != null)
            {
                try
                {
                    if (pChild is ElementForm)
                    {
                        writeForm(pChild as ElementForm, pWriter, pInfo, usePostProcessing, isSmartForm);
                    }
                    else if (pChild is ElementQuestion)
                    {
                        writeQuestion(pChild as ElementQuestion, pWriter, pInfo, usePostProcessing, isSmartForm);
                    }
                    else if (pChild is ElementText)
                    {
                        writeTextBlock(pChild as ElementText, pWriter, pInfo, usePostProcessing);
                    }
                    else if (pChild is ElementGroup)
                    {
                        writeGroup(pChild as ElementGroup, pWriter, pInfo, usePostProcessing, isSmartForm);
                    }
                }
                catch (Exception e)
                {
                    // Nested calls only pass the error on, so the message is shown once, for the
                    // element at the top.
                    if (pChild.Parent == null)
                        MessageBox.Show(e.Message, MessageBoxTitle);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes a flag: an attribute node with only a type and no expression. hasAttribute is the
        /// matching reader and tests presence only.
        /// </summary>
        private static void writeAttribute(XmlWriter pWriter, string pAttributeType)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Wraps a bool expression in an attribute node. readExpressionAsBool reads it back from
        /// the value attribute and treats anything unparsable as false.
        /// </summary>
        private static void writeAttributeWithBoolExpression(XmlWriter pWriter, string pAttributeType, bool pBool)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionBool(pWriter, pBool);
            pWriter.WriteEndElement(); 
        }

        /// <summary>
        /// The text goes into a CDATA section, so markup characters in labels and ids need no
        /// escaping. readExpressionAsText returns it through InnerText.
        /// </summary>
        private static void writeAttributeWithTextExpression(XmlWriter pWriter, string pAttributeType, string pText)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionText(pWriter, pText);
            pWriter.WriteEndElement();
        }

        //Same as the above but writes a base64 encoded attribute value
        private static void writeAttributeWithTextExpressionAndBase64(XmlWriter pWriter, string pAttributeType, string pText)
        {
            // Used for plain-text default answers, where the base64 copy is written next to the
            // escaped plain text.
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionTextWithBase64(pWriter, pText);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// The external value is written as escaped element text and read back unchanged by
        /// readExpressionAsExternal.
        /// </summary>
        private static void writeAttributeWithExternalExpression(XmlWriter pWriter, string pAttributeType, string pText)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionExternal(pWriter, pText);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// The date is formatted with C_DATE_FORMAT, so the reader can parse it with the same exact
        /// pattern.
        /// </summary>
        private static void writeAttributeWithDateExpression(XmlWriter pWriter, string pAttributeType, DateTime pDate)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionDate(pWriter, pDate);
            pWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Only hours and minutes are written, so the seconds and the date part of the DateTime do
        /// not survive a save and reload.
        /// </summary>
        private static void writeAttributeWithTimeExpression(XmlWriter pWriter, string pAttributeType, DateTime time)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionTime(pWriter, time);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// The decimal goes into the value attribute through XmlWriter.WriteValue, which formats it
        /// culture-independently, for example 2.5. That matches the decimal-point-only parse in
        /// readExpressionAsNumber.
        /// </summary>
        private static void writeAttributeWithNumberExpression(XmlWriter pWriter, string pAttributeType, decimal pDecimal)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionNumber(pWriter, pDecimal);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the field's name and set, plus its textual representation unless post-processing
        /// is on. readExpressionAsField resolves the name and set against the field sets when
        /// reading.
        /// </summary>
        private static void writeAttributeWithFieldExpression(XmlWriter pWriter, string pAttributeType, Field pField, bool usePostProcessing)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionField(pWriter, pField.Name, pField.SetName, pField.Project, pField.TextualRepresentation, usePostProcessing);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the selection's name, path and id. readExpressionAsTB needs name and path, and
        /// turns a missing id into an empty string.
        /// </summary>
        private static void writeAttributeWithTBExpression(XmlWriter pWriter, string pAttributeType, SelectionObject pSelObj, bool usePostProcessing)
        {
            pWriter.WriteStartElement(ATTRIBUTE);

            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionTB(pWriter, pSelObj.Name, pSelObj.Path, pSelObj.Id);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a list expression with one item per value. With post-processing, a value
        /// containing fields is kept as a textwithfields expression. Every other value is flattened
        /// by ToString into text with a base64 copy. readExpressionAsValuesList accepts both item
        /// forms.
        /// </summary>
        private static void writeAttributeWithExpressionsList(XmlWriter pWriter, string pAttributeType, StringWithFields[] pValues, bool usePostProcessing)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_LIST);
            foreach (StringWithFields c in pValues)
            {
                pWriter.WriteStartElement(ITEM);
                if (usePostProcessing && c.ContainsFields())
                {
                    writeExpressionStringWithFields(pWriter, c, usePostProcessing);
                }
                else
                {
                    writeExpressionTextWithBase64(pWriter, c.ToString());
                }
                pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one item per segment: a field expression for each Field and a CDATA text
        /// expression for each string, in segment order. Field items include their textual
        /// representation only without post-processing. readExpressionAsStringWithFields rebuilds
        /// the segments in the same order.
        /// </summary>
        private static void writeExpressionStringWithFields(XmlWriter pWriter, StringWithFields pStrWF, bool usePostProcessing)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_TEXTWITHFIELDS);
            foreach (Object o in pStrWF.Elements)
            {
                pWriter.WriteStartElement(XMLConverter.ITEM);
                if (o is Field)
                {
                    Field f = o as Field;
                    if (f != null)
                    {
                        writeExpressionField(pWriter, f.Name, f.SetName, "", f.TextualRepresentation ,usePostProcessing);
                    }
                }
                else if (o is string) //even for post-processing fields should be saved as text.
                {
                    if (o is string)
                    {
                        writeExpressionText(pWriter, (String)o);                    
                    }
                }
                pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();        
        }

        /// <summary>
        /// Attribute wrapper used for labels, help texts, error messages and text defaults that
        /// contain fields.
        /// </summary>
        private static void writeAttributeWithStringWithFieldsExpression(XmlWriter pWriter, string pAttributeType, StringWithFields pStrWF, bool usePostProcessing)
        {
            pWriter.WriteStartElement(ATTRIBUTE);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, pAttributeType);
            writeExpressionStringWithFields(pWriter, pStrWF,usePostProcessing);        
            pWriter.WriteEndElement();
        }

        private static void writeExpressionText(XmlWriter pWriter, string pText)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_TEXT);
            pWriter.WriteCData(pText);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the text twice: as base64 of its UTF-16 little-endian bytes in base64value, and
        /// as escaped element content. For the text A the bytes are 41 00, so the attribute holds
        /// QQA=. The readers in this class use only the element content.
        /// </summary>
        private static void writeExpressionTextWithBase64(XmlWriter pWriter, string pText)
        {   
            UnicodeEncoding encoding = new UnicodeEncoding();
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_TEXT);
            pWriter.WriteStartAttribute(XMLConverter.BASE64VALUE);
            pWriter.WriteBase64(encoding.GetBytes(pText), 0, encoding.GetBytes(pText).Length);
            pWriter.WriteEndAttribute();
            pWriter.WriteValue(pText);
            pWriter.WriteEndElement();
        }


        private static void writeExpressionExternal(XmlWriter pWriter, string pText)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_EXTERNAL);
            pWriter.WriteValue(pText);
            pWriter.WriteEndElement();
        }

        private static void writeExpressionDate(XmlWriter pWriter, DateTime pDate)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_DATE);
            pWriter.WriteValue(pDate.ToString(C_DATE_FORMAT));
            pWriter.WriteEndElement();
        }
        private static void writeExpressionTime(XmlWriter pWriter, DateTime time)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_TIME);
            pWriter.WriteValue(time.ToString(C_TIME_FORMAT));
            pWriter.WriteEndElement();
        }

        private static void writeExpressionNumber(XmlWriter pWriter, decimal pDecimal)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_NUMBER);
            pWriter.WriteStartAttribute(EXPRESSION_VALUE);
            pWriter.WriteValue(pDecimal);
            pWriter.WriteEndAttribute();
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// XmlWriter.WriteValue writes the bool as lowercase true or false, which bool.Parse in
        /// readExpressionAsBool accepts.
        /// </summary>
        private static void writeExpressionBool(XmlWriter pWriter, bool pBool)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_BOOL);
            pWriter.WriteStartAttribute(EXPRESSION_VALUE);
            pWriter.WriteValue(pBool);
            pWriter.WriteEndAttribute();
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// With post-processing the textual representation attribute is left out, so the node
        /// carries only type, name and set.
        /// </summary>
        private static void writeExpressionField(XmlWriter pWriter, string pFieldName, string pSetName, string pProjectName, string pTextualRepresentation, bool usePostProcessing)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_FIELD);
            pWriter.WriteAttributeString(EXPRESSION_FIELD_NAME, pFieldName);
            pWriter.WriteAttributeString(EXPRESSION_FIELD_SET, pSetName);
            if (!usePostProcessing)
            {
                pWriter.WriteAttributeString(ATTRIBUTE_TYPE_TEXTUALREPRESENTATION, pTextualRepresentation);
            }
            pWriter.WriteEndElement();
        }

        private static void writeExpressionTB(XmlWriter pWriter, string pTBName, string pTBPath, string pTBID)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_TB);
            pWriter.WriteAttributeString(EXPRESSION_TB_NAME, pTBName);
            pWriter.WriteAttributeString(EXPRESSION_TB_PATH, pTBPath);
            pWriter.WriteAttributeString(EXPRESSION_TB_ID, pTBID);            
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// The reference value is the id of the question a toggle condition depends on.
        /// readToggleCondition reads it into ToggleId, and resolveReferences turns it back into the
        /// question.
        /// </summary>
        private static void writeExpressionReference(XmlWriter pWriter, string pReferenceId)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_REFERENCE);
            pWriter.WriteStartAttribute(EXPRESSION_VALUE);
            pWriter.WriteValue(pReferenceId);
            pWriter.WriteEndAttribute();
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the version attribute of a question, group or text block: the major of
        /// VERSION_NUMBER, a dot, and the minor that the element's own features need, starting from
        /// lowestVersionMinor. A time question gets 1.6 this way. Children are not considered, and
        /// a VERSION_NUMBER without a dot would give major 1.
        /// </summary>
        private static void writeElementVersion(ElementBase element, XmlWriter pWriter, bool isSmartForm)
        {            
            string[] versions = VERSION_NUMBER.Split('.');
            string version;
            if (versions.Length > 1)
            {
                version = versions[0] + ".";
            }
            else
            {
                version = "1."; //handle weird versions
            }
            version = version + determineElementVersionNumber(element, XMLConverter.lowestVersionMinor, isSmartForm);
            pWriter.WriteStartAttribute(FORM_VERSION);
            pWriter.WriteValue(version);
        }

        /// <summary>
        /// Writes the form root: the version computed by determineVersionNumber over the whole
        /// tree, valid as the negation of InValid, the global groupstate flag, then label, id and
        /// children. A missing FormID is generated and stored on the form, so saving changes the
        /// object it is given.
        /// </summary>
        private static void writeForm(ElementForm form, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing, bool isSmartForm)
        {   
            pWriter.WriteStartElement(XMLConverter.FORM);

            pWriter.WriteStartAttribute(FORM_VERSION);
            pWriter.WriteValue(determineVersionNumber(form, isSmartForm));
            pWriter.WriteEndAttribute();

            pWriter.WriteStartAttribute(FORM_VALID);
            pWriter.WriteValue(!form.InValid);
            pWriter.WriteEndAttribute();

            // This is the global setting for groupstate. 
            pWriter.WriteStartAttribute(FORM_GROUPSTATE);
            pWriter.WriteValue(form.GroupState);
            pWriter.WriteEndAttribute();            

            if (form.FormTitle.ContainsFields())
            {
                writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_LABEL, form.FormTitle, usePostProcessing);
            }
            else
            {
                writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_LABEL, form.FormTitle.ToString());
            }
            if (form.FormID == null || form.FormID == String.Empty)
            {
                form.FormID = form.generateNewID();
            }
            writeAttributeWithTextExpression(pWriter, XMLConverter.ATTRIBUTE_TYPE_ID, form.FormID);            
            writeChildren(form.Children, pWriter, pInfo, usePostProcessing,isSmartForm);
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one question element. readQuestionNode finds each attribute child by its type,
        /// not by its position. The answertype attribute reflects the Date, Time and Text_Block
        /// flags before QuestionType, and a text-block question is written as text plus a
        /// text_block flag.
        /// </summary>
        private static void writeQuestion(ElementQuestion question, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing, bool isSmartForm)
        {
            pWriter.WriteStartElement(XMLConverter.ELEMENT);

            pWriter.WriteAttributeString(XMLConverter.ELEMENT_TYPE, XMLConverter.ELEMENT_TYPE_QUESTION);

            writeElementVersion(question, pWriter, isSmartForm);

            // The numeric id attribute is the running question counter, which is separate from the
            // textual id written later as an attribute child. The counter is incremented once the
            // answer type has been written.
            pWriter.WriteAttributeString(XMLConverter.ELEMENT_ID_QUESTION, pInfo.questionCounter.ToString());

            // The Date, Time and Text_Block flags take precedence over QuestionType. Question
            // types other than boolean and number, including list and TB, fall to the default and
            // are written as text.
            if (question.Date)
            {
                pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_DATE);
            }
            else if (question.Time)
            {
                pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_TIME);
            }
            else if (question.Text_Block)
            {
                pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_TEXT);
                writeAttribute(pWriter, ATTRIBUTE_TYPE_TEXT_BLOCK);
            }
            else
            {
                switch (question.QuestionType)
                {
                    case ElementQuestion.QuestionTypes.BooleanQuestion:
                        pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_BOOLEAN);
                        break;
                    case ElementQuestion.QuestionTypes.NumberQuestion:
                        pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_NUMBER);
                        break;
                    default:
                        pWriter.WriteAttributeString(ANSWER_TYPE, ANSWER_TYPE_TEXT);
                        break;
                }
            }
            pInfo.questionCounter++;

            if (question.QuestionText.ContainsFields())
            {
                writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_LABEL, question.QuestionText, usePostProcessing);
            }
            else
            {
                writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_LABEL, question.QuestionText.ToString());
            }

            // Help text is left out when it is null or empty, and is then read back as absent.
            if (question.Helptext != null && question.Helptext.ToString() != String.Empty)
            {
                if (question.Helptext.ContainsFields())
                {
                    writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_HELPTEXT, question.Helptext, usePostProcessing);
                }
                else
                {
                    writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_HELPTEXT, question.Helptext.ToString());
                }
            }

            // Validation output. Required is a bare flag. Any other validation type writes, for
            // each bound present, an inclusive flag plus a typed operand. On reading, either the
            // operand or the inclusive flag switches the question to Bounds.
            if (question.ValidationType != ElementQuestion.AnswerValidationTypes.NoValidation)
            {
                if (question.ValidationType == ElementQuestion.AnswerValidationTypes.RequiredAnswer)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_REQUIRED);
                }                
                else
                {
                    if (question.LowerBoundPresent)
                    {
                        writeAttributeWithBoolExpression(pWriter, ATTRIBUTE_TYPE_LOWERBOUND_INCLUSIVE, question.LowerBoundInclusive);
                        // An operand type other than field, number, date or time writes only the
                        // inclusive flag. On reading that flag alone still gives Bounds
                        // validation, with no operand.
                        switch (question.LowerBoundOperandType)
                        {
                            case ElementQuestion.DefaultAnswerTypes.Field:
                                writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_LOWERBOUND_OPERAND, question.LowerBoundOperandField, usePostProcessing);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Number:
                                writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_LOWERBOUND_OPERAND, question.LowerBoundOperandNumber);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Date:
                                writeAttributeWithDateExpression(pWriter, ATTRIBUTE_TYPE_LOWERBOUND_OPERAND, question.LowerBoundOperandDate);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Time:
                                writeAttributeWithTimeExpression(pWriter, ATTRIBUTE_TYPE_LOWERBOUND_OPERAND, question.LowerBoundOperandTime);
                                break;
                            default:
                                break;
                        }
                    }

                    if (question.UpperBoundPresent)
                    {
                        writeAttributeWithBoolExpression(pWriter, ATTRIBUTE_TYPE_UPPERBOUND_INCLUSIVE, question.UpperBoundInclusive);
                        switch (question.UpperBoundOperandType)
                        {
                            case ElementQuestion.DefaultAnswerTypes.Field:
                                writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_UPPERBOUND_OPERAND, question.UpperBoundOperandField, usePostProcessing);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Number:
                                writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_UPPERBOUND_OPERAND, question.UpperBoundOperandNumber);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Date:
                                writeAttributeWithDateExpression(pWriter, ATTRIBUTE_TYPE_UPPERBOUND_OPERAND, question.UpperBoundOperandDate);
                                break;
                            case ElementQuestion.DefaultAnswerTypes.Time:
                                writeAttributeWithTimeExpression(pWriter, ATTRIBUTE_TYPE_UPPERBOUND_OPERAND, question.UpperBoundOperandTime);
                                break;
                            default:
                                break;
                        }
                    }
                }


                // An error message is written only for a question with some validation, and only
                // when it has non-whitespace text.
                if (question.ErrorMessage != null && !String.IsNullOrEmpty(question.ErrorMessage.ToString().Trim()))
                {
                    if (question.ErrorMessage.ContainsFields())
                    {
                        writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_ERRORMESSAGE, question.ErrorMessage, usePostProcessing);
                    }
                    else
                    {
                        writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_ERRORMESSAGE, question.ErrorMessage.ToString());
                    }
                }
            }


            // Only a true value is written. A missing readonly attribute reads back as not
            // read-only.
            if (question.ReadOnly)
            {
                writeAttributeWithBoolExpression(pWriter, ATTRIBUTE_TYPE_READONLY, true);
            }

            // TB questions carry a view, answer field, id and selection flags, but no defaults,
            // value lists or digit limits. readQuestionNode recognises them by the view attribute,
            // so a TB question whose View is null is read back through the non-TB branch.
            if (question.QuestionType == ElementQuestion.QuestionTypes.TBQuestion)
            {
                if (question.View != null)
                {
                    writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_VIEW, question.View.Name);
                }
                if (question.Answer != null)
                {
                    writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_ANSWER, question.Answer, usePostProcessing);
                }
                if (question.Autoinsert)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_AUTOINSERT);
                }
                // An empty id is generated and stored on the question, so the same object keeps
                // that id on later saves.
                if (question.QuestionID == null || question.QuestionID == String.Empty)
                {
                    question.QuestionID = question.generateNewID();
                }
                writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_ID, question.QuestionID);
                if (question.GeneratedID)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_GENERATEDID);
                }
                if (question.Multiselect)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_MULTISELECT);
                }
                if (question.Order)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_ORDER);
                }

                if (question.SelectAll)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_SELECTALL);
                }
            }
            else
            {
                // Feedback text is written only together with an answer field, and only when the
                // question reports an error.
                if (question.Answer != null)
                {
                    writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_ANSWER, question.Answer, usePostProcessing);
                    if (question.HasError)
                    {
                        writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_FEEDBACK, question.HasErrorMessage);
                    }
                }
               
                if (question.QuestionID == null || question.QuestionID == String.Empty)
                {
                    question.QuestionID = question.generateNewID();
                }
                writeAttributeWithTextExpression(pWriter, XMLConverter.ATTRIBUTE_TYPE_ID, question.QuestionID);

                if (question.GeneratedID)
                {
                    writeAttribute(pWriter, ATTRIBUTE_TYPE_GENERATEDID);
                }


                // Number questions always write both digit limits. Other questions write maxlength
                // only when it is non-zero, so a zero length is not written at all.
                if (question.QuestionType == ElementQuestion.QuestionTypes.NumberQuestion)
                {
                    writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_INTEGRALDIGITS, question.IntegralDigits);
                    writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_DECIMALDIGITS, question.DecimalDigits);
                }
                else if(question.MaxTextLength != 0)
                {
                    writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_MAXLENGTH, question.MaxTextLength);
                }
                
                // A boolean question with no default is given a false default on the object
                // itself. Every saved boolean question therefore has a bool default, and saving
                // changes the form object.
                if (question.QuestionType == ElementQuestion.QuestionTypes.BooleanQuestion && question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.NoAnswer)
                {
                    question.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Boolean;
                    question.DefaultAnswerBoolean = false;
                }

                // Each default kind maps to one expression type, and readQuestionNode maps them
                // back; text and textwithfields both come back as Text. A Field default whose
                // field is null writes nothing and reads back as no default.
                if (question.DefaultAnswerType != ElementQuestion.DefaultAnswerTypes.NoAnswer)
                {
                    if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Text)
                    {
                        StringWithFields t = question.DefaultAnswerText;
                        // Only post-processing keeps fields inside a text default. Otherwise
                        // ToString flattens the default into plain text with a base64 copy.
                        if (usePostProcessing && t.ContainsFields())
                        {
                            writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, t, usePostProcessing);
                        }
                        else
                        {
                            writeAttributeWithTextExpressionAndBase64(pWriter, ATTRIBUTE_TYPE_DEFAULT, t.ToString() );
                        }
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Field && question.DefaultAnswerField != null)
                    {
                        writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerField, usePostProcessing);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.External)
                    {
                        writeAttributeWithExternalExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerExternal);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Date)
                    {
                        writeAttributeWithDateExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerDate);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Time)
                    {
                        writeAttributeWithTimeExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerTime);
                    }                    
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Boolean)
                    {
                        writeAttributeWithBoolExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerBoolean);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Number)
                    {
                        writeAttributeWithNumberExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerNumber);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.List)
                    {
                        writeAttributeWithExpressionsList(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.DefaultAnswerList, usePostProcessing);
                    }
                    else if (question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Textblock)
                    {
                        writeAttributeWithTBExpression(pWriter, ATTRIBUTE_TYPE_DEFAULT, question.SelObj, usePostProcessing);
                    }
                }

                // Fixed answer values take precedence over a values field. The radiobuttons,
                // multiselect and order flags are written only when one of the two exists, which
                // matches readQuestionNode: it reads those flags only after finding values.
                bool hasValues = false;
                if (question.Answers != null && question.Answers.Length > 0)
                {
                    writeAttributeWithExpressionsList(pWriter, ATTRIBUTE_TYPE_VALUES, question.Answers, usePostProcessing);
                    hasValues = true;
                }
                else if (question.AnswersField != null)
                {
                    writeAttributeWithFieldExpression(pWriter, ATTRIBUTE_TYPE_VALUES_FIELD, question.AnswersField, usePostProcessing);
                    hasValues = true;
                }
                if (hasValues)
                {
                    if (question.Radiobuttons)
                    {
                        writeAttribute(pWriter, ATTRIBUTE_TYPE_RADIOBUTTONS);
                    }
                    if (question.Multiselect)
                    {
                        writeAttribute(pWriter, ATTRIBUTE_TYPE_MULTISELECT);
                    }
                    if (question.Order)
                    {
                        writeAttribute(pWriter, ATTRIBUTE_TYPE_ORDER);
                    }
                }
            }
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a text block: version, label (a textwithfields expression when it has fields), id
        /// and the generatedid flag. An empty TextID is generated and marked as generated on the
        /// object, so the flag is written for it in the same pass.
        /// </summary>
        private static void writeTextBlock(ElementText text, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing)
        {
            pWriter.WriteStartElement(XMLConverter.ELEMENT);
            
            pWriter.WriteAttributeString(XMLConverter.ELEMENT_TYPE, XMLConverter.ELEMENT_TYPE_TEXTBLOCK);

            writeElementVersion(text, pWriter, false); //False, because a form can never be invalid because of textblocks.

            if (text.Text.ContainsFields())
            {
                writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_LABEL, text.Text, usePostProcessing);
            }
            else
            {
                writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_LABEL, text.Text.ToString() );
            }

            if(text.TextID == null || text.TextID == String.Empty)
            {
                text.TextID = text.generateNewID();
                text.GeneratedID = true;
            }
            writeAttributeWithTextExpression(pWriter, XMLConverter.ATTRIBUTE_TYPE_ID, text.TextID);

            // Include generated ID.
            if (text.GeneratedID)
            {
                writeAttribute(pWriter, ATTRIBUTE_TYPE_GENERATEDID);
            }

            pWriter.WriteEndElement();
        }


        /// <summary>
        /// Writes one toggle condition as an operation: the operator's XmlRepresentation as value,
        /// a reference to the question's ID on the left, and a right side chosen by the referenced
        /// question. Boolean questions get a bool, true only when TextValue is the string true, and
        /// number questions get a number. List operators get a list of base64 text items, and
        /// anything else gets text. readToggleCondition expects this layout.
        /// </summary>
        private static void writeToggleCondtion(XmlWriter pWriter, Condition tcond) 
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_OPERATION);
            pWriter.WriteAttributeString(EXPRESSION_VALUE, tcond.GroupToggleOperator.XmlRepresentation);
            pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
            pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_LHS);
            // A condition whose question was never resolved writes an empty reference.
            // resolveReferences ignores empty ids on the next load.
            if(tcond.QuestionValue != null)
            {
                writeExpressionReference(pWriter, tcond.QuestionValue.ID);
            }
            else
            {
                writeExpressionReference(pWriter, String.Empty);
            }
            
            pWriter.WriteEndElement();
            pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
            pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_RHS);
            
            ElementQuestion q = tcond.QuestionValue as ElementQuestion;

            if (q != null && q.QuestionType == ElementQuestion.QuestionTypes.BooleanQuestion)
            {
                if (tcond.TextValue == "true")
                {
                    writeExpressionBool(pWriter, true);
                }
                else
                {
                    writeExpressionBool(pWriter, false);
                }

            }
            else if (q != null && q.QuestionType == ElementQuestion.QuestionTypes.NumberQuestion)
            {
                writeExpressionNumber(pWriter, tcond.NumberValue);
            }
            else if (tcond.GroupToggleOperator.OpType == GroupToggleOperatorTypes.list)
            {
                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_LIST);
                if (tcond.ListValue != null)
                {
                    // A null ListValue writes an empty list, which readExpressionAsValuesList
                    // reads back as null.
                    foreach (StringWithFields swf in tcond.ListValue)
                    {
                        pWriter.WriteStartElement(ITEM);
                        writeExpressionTextWithBase64(pWriter, swf.ToString());
                        pWriter.WriteEndElement();
                    }
                }

                pWriter.WriteEndElement();
            }
            else
            {
                writeExpressionText(pWriter, tcond.TextValue);
            }

            
            pWriter.WriteEndElement();
            pWriter.WriteEndElement();
           
        }
        

        /// <summary>
        /// Writes a group: version, numeric id from the group counter, level, label and textual id,
        /// then show conditions, expansion flags and toggle conditions, and finally its children
        /// nested inside the same element.
        /// </summary>
        private static void writeGroup(ElementGroup group, XmlWriter pWriter, conversionInfo pInfo, bool usePostProcessing, bool isSmartForm)
        {            
            pWriter.WriteStartElement(XMLConverter.ELEMENT);

            pWriter.WriteAttributeString(XMLConverter.ELEMENT_TYPE, XMLConverter.ELEMENT_TYPE_GROUP);
            
            writeElementVersion(group, pWriter, isSmartForm);
            
            // Groups have their own counter, so the first group and the first question both get
            // numeric id 0.
            pWriter.WriteAttributeString(ELEMENT_ID_GROUP, pInfo.groupCounter.ToString());

            pWriter.WriteAttributeString(ELEMENT_LEVEL_GROUP, group.Level.ToString());

            pInfo.groupCounter++;

            if (group.GroupTitle.ContainsFields())
            {
                writeAttributeWithStringWithFieldsExpression(pWriter, ATTRIBUTE_TYPE_LABEL, group.GroupTitle, usePostProcessing);
            }
            else
            {
                writeAttributeWithTextExpression(pWriter, ATTRIBUTE_TYPE_LABEL, group.GroupTitle.ToString());
            }

            // As with text blocks, an empty id is generated and flagged on the group object
            // itself.
            if (group.GroupID == null || group.GroupID == String.Empty)
            {
                group.GroupID = group.generateNewID();
                group.GeneratedID = true;
            }
            writeAttributeWithTextExpression(pWriter, XMLConverter.ATTRIBUTE_TYPE_ID, group.GroupID);

            // Include generated ID.
            if (group.GeneratedID)
            {
                writeAttribute(pWriter, ATTRIBUTE_TYPE_GENERATEDID);
            }


            // Show conditions go inside a hide or hidenot attribute, and GroupDynamicCondShow
            // selects hide. They are always wrapped in one logical AND or OR expression with an
            // operand per condition, even for a single condition. Each condition is an operation
            // with its conditiontype, and its left side is a field written without textual
            // representation.
            if (group.GroupShowConditional) // cond_show
            {
                pWriter.WriteStartElement(ATTRIBUTE);
                if (group.GroupDynamicCondShow)
                {
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_HIDE);
                }
                else
                {
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_HIDENOT);
                }
                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_LOGICAL);
                if (group.GroupDynamicCondAnd)
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_LOGICAL_AND);
                }
                else
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_LOGICAL_OR);
                }

                foreach (Condition cond in group.ShowConditions)
                {
                    pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                    pWriter.WriteStartElement(EXPRESSION);
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_OPERATION);
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, cond.GroupToggleOperator.XmlRepresentation);
                    pWriter.WriteAttributeString(EXPRESSION_CONDITIONTYPE, cond.ConditionType);

                    pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                    pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_LHS);
                    writeExpressionField(pWriter, cond.Operand1.Name, cond.Operand1.SetName, cond.Operand1.Project, cond.Operand1.TextualRepresentation, true);
                    pWriter.WriteEndElement();
                    pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                    pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_RHS);
                    // A ValueField equal to field selects a field right side. Otherwise
                    // ConditionType picks number, date or time, and any other type falls back to
                    // text. readGroupNode sets ValueField and the typed value from the right
                    // side's expression type, so reading and writing stay consistent.
                    if (cond.ValueField == EXPRESSION_TYPE_FIELD)
                    {
                        writeExpressionField(pWriter, cond.Operand2.Name, cond.Operand2.SetName, cond.Operand2.Project, cond.Operand2.TextualRepresentation, true);
                    }
                    else if(cond.ConditionType.Equals(EXPRESSION_TYPE_NUMBER))
                    {
                        writeExpressionNumber(pWriter, cond.NumberValue);
                    }
                    else if(cond.ConditionType.Equals(EXPRESSION_TYPE_DATE))
                    {
                        writeExpressionDate(pWriter, cond.DateValue);
                    }
                    else if (cond.ConditionType.Equals(EXPRESSION_TYPE_TIME))
                    {
                        writeExpressionTime(pWriter, cond.TimeValue);
                    }
                    else
                    {
                        writeExpressionText(pWriter, cond.TextValue);
                    }
                    pWriter.WriteEndElement(); //operator value
                    pWriter.WriteEndElement(); //operation expression
                    pWriter.WriteEndElement(); //operator operand
                } // foreach cond
                pWriter.WriteEndElement();
                pWriter.WriteEndElement();

            } // cond_show

            
            // Both expansion flags are always written, even when false.
            writeAttributeWithBoolExpression(pWriter, ATTRIBUTE_TYPE_EXPANDABLE, group.GroupExpandable);

            writeAttributeWithBoolExpression(pWriter,ATTRIBUTE_TYPE_EXPANDED, group.GroupExpanded);

            // Toggle conditions go into a show or shownot attribute. A single condition is written
            // as a bare operation; any other count is wrapped in a logical AND or OR, so zero
            // conditions give an empty logical node. readGroupNode accepts both shapes.
            if (group.GroupDynamicShow || group.GroupDynamicHide)
            {
                pWriter.WriteStartElement(ATTRIBUTE);
                if (group.GroupDynamicShow)
                {
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_SHOW);
                }
                if (group.GroupDynamicHide)
                {
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_SHOWNOT);
                }

                if (group.ToggleConditions.Count == 1)
                {
                    Condition cond = group.ToggleConditions[0];                    
                    writeToggleCondtion(pWriter, cond);
                }
                else
                {
                    pWriter.WriteStartElement(EXPRESSION);
                    pWriter.WriteAttributeString(ATTRIBUTE_TYPE, EXPRESSION_TYPE_LOGICAL);
                    if (group.GroupDynamicToggleAnd)
                    {
                        pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_LOGICAL_AND);
                    }
                    else
                    {
                        pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_LOGICAL_OR);
                    }
                    foreach (Condition cond in group.ToggleConditions)
                    {
                        pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                        writeToggleCondtion(pWriter, cond);
                        pWriter.WriteEndElement();
                    }
                    pWriter.WriteEndElement();
                }

                pWriter.WriteEndElement();
            }

            // Write child elements.
            writeChildren(group.Children, pWriter, pInfo, usePostProcessing, isSmartForm);

            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the element's version attribute, and treats its absence as supported. An
        /// unsupported version is recorded as UnsupportedVersion when invalidElements is given, and
        /// false is returned either way. Callers treat false differently: a question is still kept,
        /// while a text block or group fails.
        /// </summary>
        private static bool checkElementVersion(ElementBase element, XmlNode elementNode,  Dictionary<ElementBase, ErrorData> invalidElements)
        {
            XmlAttribute version = elementNode.Attributes["version"];
            if (version != null)
            {
                if (!isElementVersionSupported(element, version.Value))
                {
                    if (invalidElements != null)
                    {
                        invalidElements.Add(element, new ErrorData(ErrorData.ErrorCodeType.UnsupportedVersion, version.Value));
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Helper for read*Node methods. Reads a single folder-node from the XML and form corresponding objects.
        /// </summary>
        /// <param name="pNode">Folder-node XMLNode</param>
        /// <param name="tbcollection">TreeNodeCollection where the nodes will be added</param>
        /// <param name="folderindex">Selection object index id for a folder-type</param>
        /// <param name="foldertag">Selection object type for a folder-type</param>
        /// <returns></returns>
        private bool readFolderNode(XmlNode pNode, TreeNodeCollection tbcollection, SelectionObject.SelectionTypes folderindex, SelectionObject.SelectionTypes foldertag)
        {
            // A folder with a name becomes a TreeNode using folderindex for both image indexes,
            // tagged with a SelectionObject of type foldertag, and its subfolders and objects go
            // under it. A folder without a name adds no node, so its contents land directly in
            // tbcollection.
            XmlAttribute nodename = pNode.Attributes["name"];
            XmlAttribute nodeid = pNode.Attributes["id"];
            XmlAttribute nodepath = pNode.Attributes["path"];
            TreeNodeCollection childcollection = tbcollection;
            if (nodename != null)
            {
                string id = "";
                string path = "";
                if (nodeid != null)
                {
                    id = nodeid.Value;
                }
                if (nodepath != null)
                {
                    path = nodepath.Value;
                }
                TreeNode folder = new TreeNode(nodename.Value, (int)folderindex, (int)folderindex);
                XmlAttribute folderdesc = pNode.Attributes["desc"];
                if (folderdesc != null)
                {
                    folder.ToolTipText = folderdesc.Value;
                }
                SelectionObject temp = new SelectionObject(foldertag, id, nodename.Value, path);
                folder.Tag = temp;
                tbcollection.Add(folder);
                childcollection = folder.Nodes;
            }

            XmlNodeList folderlist = pNode.SelectNodes("folder");
            if (folderlist != null)
            {
                foreach (XmlNode subfolder_item in folderlist)
                {
                    // Subfolders receive folderindex as their tag type as well, so only a
                    // top-level folder can carry a different foldertag. ReadTextblockSelection's
                    // stringTag therefore applies only to folders directly under the root.
                    if (!readFolderNode(subfolder_item, childcollection, folderindex, folderindex))
                    {
                        return false;
                    }
                }
            }
            XmlNodeList objectlist = pNode.SelectNodes("object");
            if (objectlist != null)
            {
                foreach (XmlNode object_item in objectlist)
                {
                    // Objects inside a folder use the SelectionTypes value after folderindex for
                    // both image index and tag type, while objects at the root get textblock from
                    // ReadTextblockSelection.
                    if (!readObjectNode(object_item, childcollection, (SelectionObject.SelectionTypes)((int)folderindex + 1), (SelectionObject.SelectionTypes)((int)folderindex + 1)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Helper for read*Node methods. Reads a single object-node from the XML and form corresponding objects. Currently this equals to a TB node
        /// </summary>
        /// <param name="pNode">Object-node XMLNode</param>
        /// <param name="tbcollection">TreeNodeCollection where the nodes will be added</param>
        /// <param name="objectindex">Selection object index id for a TB-type</param>
        /// <param name="objecttag">Selection object type for a TB-type</param>
        /// <returns></returns>
        private bool readObjectNode(XmlNode pNode, TreeNodeCollection tbcollection, SelectionObject.SelectionTypes objectindex, SelectionObject.SelectionTypes objecttag)
        {
            // Objects without a name attribute add no node. A missing id or path becomes an empty
            // string in the SelectionObject.
            XmlAttribute nodename = pNode.Attributes["name"];
            XmlAttribute nodeid = pNode.Attributes["id"];
            XmlAttribute nodepath = pNode.Attributes["path"];
            XmlAttribute noderich = pNode.Attributes["rich"];
            if (nodename != null)
            {
                string id = "";
                string path = "";
                if (nodeid != null)
                {
                    id = nodeid.Value;
                }
                if (nodepath != null)
                {
                    path = nodepath.Value;
                }
                // Old xmls didnt have the "Rich" property at all.
                if ((objecttag == SelectionObject.SelectionTypes.textblock) && (noderich != null) && noderich.Value.Equals("true"))
                {
                    // A rich text block switches both the image index and the tag to
                    // textblock_image. Only the exact value true counts, so True or 1 leave a
                    // plain text block.
                    objectindex = SelectionObject.SelectionTypes.textblock_image;
                    objecttag = SelectionObject.SelectionTypes.textblock_image;
                }
                // The selected-state image is objectindex + 1, one past the normal image, while
                // folders use the same index for both states.
                TreeNode textblock = new TreeNode(nodename.Value, (int)objectindex, (int)objectindex + 1);
                XmlAttribute blockdesc = pNode.Attributes["desc"];
                if (blockdesc != null)
                {
                    textblock.ToolTipText = blockdesc.Value;
                }
                SelectionObject temp = new SelectionObject(objecttag, id, nodename.Value, path);
                textblock.Tag = temp;
                tbcollection.Add(textblock);
            }
            return true;
        }

        /// <summary>
        /// Accepts 1.2 through 1.10 and the current VERSION_NUMBER after trimming, so a value
        /// padded with spaces, such as 1.9, still passes. Anything else, including 1.1 or a future
        /// 1.12, is rejected. The accepted string is kept in myCurrentXMLVersion for the readers.
        /// </summary>
        private bool validateVersion(string pVersion)
        {
            bool versionOk = false;
            string version = pVersion.Trim().ToUpper();            

            switch (version)
            {                        
                case "1.10":
                case "1.9":
                case "1.8":
                case "1.7":
                case "1.6":
                case "1.5":
                case "1.4":
                case "1.3":
                case "1.2":
                case VERSION_NUMBER:
                    versionOk = true;
                    break;
                default:
                    versionOk = false;
                    break;
            }

            // On valid string, set current XML format variable for compatibility-sake.
            if (versionOk)
            {
                myCurrentXMLVersion = version;
            }

            return versionOk;
        }

        /// <summary>
        /// A question node without answertype is treated as text.
        /// </summary>
        private static string getAnswerType(XmlNode pNode)
        {
            XmlAttribute attribute = pNode.Attributes[ANSWER_TYPE];
            if (attribute == null)
                return ANSWER_TYPE_TEXT;
            return attribute.Value;
        }

        /// <summary>
        /// Get the first expression in attribute node with attributevalue pattribuName
        /// </summary>
        /// <param name="pNode">A panel node</param>
        /// <param name="pAttributeName">The attributeValue for 'active' label</param>
        /// <returns></returns>
        private static XmlNode getAttributeExpression(XmlNode pNode, string pAttributeName)
        {
            // Takes the first attribute child with a matching type and returns its first
            // expression child. A flag attribute with no expression returns null just like a
            // missing attribute, so flags need hasAttribute. The name goes into an XPath string
            // literal, so it must not contain a single quote; all callers pass constants.
            string filter = "attribute[@type='" + pAttributeName + "']";
            XmlNode pAttribute = pNode.SelectSingleNode(filter);
            if (pAttribute == null)
            {
                return null;
            }
            return pAttribute.SelectSingleNode(EXPRESSION);
        }

        /// <summary>
        /// Check if node has attribute
        /// </summary>
        /// <param name="pNode">A panel node</param>
        /// <param name="pAttributeName">The attributeValue for 'active' label</param>
        /// <returns></returns>
        private static bool hasAttribute(XmlNode pNode, string pAttributeName)
        {
            // Presence test only. The attribute's content is ignored, so a bare flag and an
            // attribute holding an expression count the same.
            string filter = "attribute[@type='" + pAttributeName + "']";
            XmlNode pAttribute = pNode.SelectSingleNode(filter);
            return pAttribute != null;
        }

        /// <summary>
        /// Returns InnerText only for text expressions, which covers both the CDATA form and the
        /// escaped-content form and ignores any base64value attribute. Any other type, or no type,
        /// gives null, and callers that wrap the result in new StringWithFields pass that null on.
        /// </summary>
        private static string readExpressionAsText(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_TEXT)
            {
                return pExpressionNode.InnerText;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves a view name in three steps: the trimmed name as a key of pViews; then, for 1.3
        /// files, the part after the dot of a server.view name, so srv.Orders tries Orders; then a
        /// dialog listing myViews. A choice sets changedDuringLoad. Cancel, or OK with no views,
        /// returns null and makes readQuestionNode fail. A null or empty name returns null without
        /// a dialog.
        /// </summary>
        private View readExpressionAsViewObject(XmlNode pExpressionNode, Dictionary<string, View> pViews)
        {
            string viewName = readExpressionAsText(pExpressionNode);
            if (viewName != null && viewName != string.Empty)
            {
               
                viewName = viewName.Trim();

                // Check if list contains a View with name 'viewName'
                if (pViews.ContainsKey(viewName))
                {
                    return pViews[viewName];
                }

                // Check for deprecated 'server.viewname' naming style
                if (myCurrentXMLVersion == "1.3")
                {
                    if (viewName.Contains("."))
                    {
                        string[] viewNameSplit = viewName.Split('.');
                        if (viewNameSplit.Length == 2)
                        {
                            if(pViews.ContainsKey(viewNameSplit[1]))
                            {
                                return pViews[viewNameSplit[1]];
                            }
                        }
                    }
                }

                string msgTitle = " " + FormObjectConverter.Properties.Resources.MSG_VIEW_NOT_FOUND_TITLE;
                string msgLbl1 = FormObjectConverter.Properties.Resources.MSG_VIEW_NOT_FOUND_LABEL1.Replace("$1", viewName);
                Log(msgLbl1);
                string msgLbl2;
                if (myViews.Count == 0)
                {
                    msgLbl2 = FormObjectConverter.Properties.Resources.MSG_VIEW_NOT_FOUND_LABEL2_NO_VIEWS;
                }
                else
                {
                    msgLbl2 = FormObjectConverter.Properties.Resources.MSG_VIEW_NOT_FOUND_LABEL2_WITH_VIEWS;                
                }

                SelectDialog<View> dialog = new SelectDialog<View>(msgTitle, msgLbl1, msgLbl2, myViews);

                if (dialog.ShowDialog() == DialogResult.OK && myViews.Count > 0) 
                {
                    if (dialog.selectedItem != null)
                    {
                        View chosenView = dialog.selectedItem;
                        changedDuringLoad = true;
                        Log("User choose to replace view '" + viewName + "' with '" + chosenView.AsKey + "'.");
                        return chosenView;
                    }
                    else
                    {
                        throw new Exception("Selected view is not of type FormObjectClass.View");
                    }

                }
                else
                {
                    Log("Loading form was aborted by user");
                    return null;
                }

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Helper method to get the expression type string
        /// </summary>
        /// <param name="pExpressionNode">Expression node pointer</param>
        /// <returns>expression type string or null</returns>
        private static string getExpressionType(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }
            return type.Value;
        }

        /// <summary>
        /// Returns the text of an external expression, or null for a missing node, a missing type
        /// or any other type.
        /// </summary>
        private static string readExpressionAsExternal(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_EXTERNAL)
            {
                return pExpressionNode.InnerText;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// resultDate starts at the DateTime default, so callers can ignore it when false comes
        /// back. The trimmed text must match yyyy-MM-dd exactly under the current culture, and a
        /// mismatch or a different expression type returns false.
        /// </summary>
        private static bool readExpressionAsDate(XmlNode pExpressionNode, out DateTime resultDate)
        {
            resultDate = new DateTime();

            if (pExpressionNode == null || pExpressionNode.InnerText == null)
            {
                return false;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return false;
            }

            if (type.Value == EXPRESSION_TYPE_DATE)
            {
                try
                {
                    return DateTime.TryParseExact(pExpressionNode.InnerText.Trim(), XMLConverter.C_DATE_FORMAT, CultureInfo.CurrentCulture, DateTimeStyles.None, out resultDate);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same scheme as readExpressionAsDate, with the HH:mm pattern. Only the hour and minute
        /// come from the XML.
        /// </summary>
        private static bool readExpressionAsTime(XmlNode pExpressionNode, out DateTime resultTime)
        {
            resultTime = new DateTime();

            if (pExpressionNode == null || pExpressionNode.InnerText == null)
            {
                return false;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return false;
            }

            if (type.Value == EXPRESSION_TYPE_TIME)
            {
                try
                {
                    return DateTime.TryParseExact(pExpressionNode.InnerText.Trim(), XMLConverter.C_TIME_FORMAT, CultureInfo.CurrentCulture, DateTimeStyles.None, out resultTime);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Three outcomes: a missing node, type or value attribute, or a different type, gives 0; a
        /// value that fails to parse gives null; otherwise the parsed decimal. Parsing uses en-GB
        /// and allows only a leading sign and a decimal point, so -2.5 parses while 1,000 or 1e3
        /// give null. Callers test HasValue, so a 0 result is still applied.
        /// </summary>
        private static decimal? readExpressionAsNumber(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return 0;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return 0;
            }

            if (type.Value == EXPRESSION_TYPE_NUMBER)
            {
                XmlAttribute value = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (value == null)
                {
                    return 0;
                }

                try
                {
                    decimal parsedDecimalValue;

                    if (decimal.TryParse(value.Value,
                        System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint,
                        System.Globalization.CultureInfo.GetCultureInfo("en-GB"), out parsedDecimalValue))
                    {
                        return parsedDecimalValue;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        ///  Reads an expression to bool
        /// </summary>
        /// <param name="pExpressionNode">XML Expression node</param>
        /// <returns>Bool</returns>
        private static bool readExpressionAsBool(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return false;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return false;
            }

            // Only a bool expression whose value bool.Parse accepts (true or false, in any letter
            // case) can give true. Every missing or malformed piece gives false, so an error
            // cannot be told apart from a stored false.
            if (type.Value == EXPRESSION_TYPE_BOOL)
            {
                XmlAttribute value = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (value == null)
                {
                    return false;
                }

                try
                {
                    return bool.Parse(value.Value);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// For an operation expression, returns the operator text from its value attribute. It also
        /// fills the two ref nodes with the expressions inside the lhs and rhs operand children, or
        /// null where an operand is missing. Other types return null and leave the refs untouched.
        /// </summary>
        private static string readExpressionAsOperation(XmlNode pExpressionNode, ref XmlNode pLeftHandSide, ref XmlNode pRightHandSide)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_OPERATION)
            {
                XmlAttribute attrOperator = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (attrOperator == null)
                {
                    return null;
                }

                pLeftHandSide = pExpressionNode.SelectSingleNode("operand[@ type='lhs']" + "/" + EXPRESSION);
                pRightHandSide = pExpressionNode.SelectSingleNode("operand[@ type='rhs']" + "/" + EXPRESSION);
                return attrOperator.Value;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// For a logical expression, returns its AND or OR value and sets pOperands to the operand
        /// children. Anything else returns null and leaves pOperands as it was; readGroupNode uses
        /// that to tell a logical wrapper from a bare operation.
        /// </summary>
        private static string readExpressionAsLogical(XmlNode pExpressionNode, ref XmlNodeList pOperands)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_LOGICAL)
            {
                XmlAttribute attrOperator = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (attrOperator == null)
                {
                    return null;
                }

                pOperands = pExpressionNode.SelectNodes(EXPRESSION_OPERATOR_OPERAND);
                return attrOperator.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the value attribute of a reference expression, the question id that toggle
        /// conditions use.
        /// </summary>
        private static string readExpressionAsReference(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_REFERENCE)
            {
                XmlAttribute attrId = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (attrId == null)
                {
                    return null;
                }

                return attrId.Value;
            }
            else
            {
                return null;
            }
        }

        private Field readExpressionAsField(XmlNode pExpressionNode)
        {
            return readExpressionAsField(pExpressionNode, false);
        }

        /// <summary>
        /// Resolves a field expression through getField using its name and set attributes, and
        /// getField can show a replacement dialog. With getStringOnlyIfFieldsExist true, a missing
        /// field returns null without a dialog. Any other expression type is logged and returns
        /// null, which most callers in readQuestionNode treat as a failed question.
        /// </summary>
        private Field readExpressionAsField(XmlNode pExpressionNode, bool getStringOnlyIfFieldsExist)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_FIELD)
            {
                XmlAttribute nameAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_NAME];
                XmlAttribute setAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_SET];
                if (nameAttribute == null || setAttribute == null)
                {
                    return null;
                }
                Field resultField = null;
                if(getField(nameAttribute.Value, setAttribute.Value, ref resultField, getStringOnlyIfFieldsExist, false))
                {
                    return resultField;
                }                
                return null;
            }
            else
            {
                Log("Fatal error loading form: Unknown type for field: '" + type.Value + "'");
                return null;
            }
        }

        /// <summary>
        /// Builds a SelectionObject of type textblock from name, path and an optional id. The
        /// stored type is always textblock, whatever the expression describes.
        /// </summary>
        private SelectionObject readExpressionAsTB(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_TB)
            {
                XmlAttribute nameAttribute = pExpressionNode.Attributes[EXPRESSION_TB_NAME];
                XmlAttribute pathAttribute = pExpressionNode.Attributes[EXPRESSION_TB_PATH];
                XmlAttribute idAttribute = pExpressionNode.Attributes[EXPRESSION_TB_ID];
                if (nameAttribute == null || pathAttribute == null)
                {
                    return null;
                }
                string id = "";
                if (idAttribute != null)
                {
                    id = idAttribute.Value;
                }

                return new SelectionObject(SelectionObject.SelectionTypes.textblock, id, nameAttribute.Value, pathAttribute.Value);
            }
            else
            {
                Log("Fatal error loading form: Unknown type for field: '" + type.Value + "'");
                return null;
            }
        }


        private StringWithFields readExpressionAsStringWithFields(XmlNode pExpressionNode)
        {
            return readExpressionAsStringWithFields(pExpressionNode, false);
        }

        /// <summary>
        /// A null node gives an empty StringWithFields, and a node without a type gives null.
        /// Otherwise items are appended in order, but only for a textwithfields node and only items
        /// whose first child is a text or field expression. With getStringOnlyIfFieldsExist, one
        /// unresolved field discards the whole string and returns null, instead of just dropping
        /// that field.
        /// </summary>
        private StringWithFields readExpressionAsStringWithFields(XmlNode pExpressionNode, bool getStringOnlyIfFieldsExist)
        {
            StringWithFields pSwf = new StringWithFields();

            if (pExpressionNode == null)
            {
                return pSwf;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
            {
                foreach (XmlNode item in pExpressionNode)
                {
                    if (item.Name == ITEM && item.HasChildNodes)
                    {
                        XmlNode resultNode = item.FirstChild;
                        XmlAttribute typeAttribute = resultNode.Attributes[ATTRIBUTE_TYPE];
                        if (typeAttribute.Value == EXPRESSION_TYPE_TEXT)
                        {
                            string read_result = readExpressionAsText(resultNode);
                            if (read_result != null)
                            {
                                pSwf.AddString(read_result);
                            }
                        }
                        else if (typeAttribute.Value == EXPRESSION_TYPE_FIELD)
                        {
                            Field read_result = readExpressionAsField(resultNode, getStringOnlyIfFieldsExist);
                            if (read_result != null)
                            {
                                pSwf.AddField(read_result);
                            }
                            else if (getStringOnlyIfFieldsExist)
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            return pSwf;
        }

        /// <summary>
        /// Collects the list items whose first child is a text or textwithfields expression, each
        /// as a StringWithFields, and skips items of other types. An empty result gives null rather
        /// than an empty array.
        /// </summary>
        private StringWithFields[] readExpressionAsValuesList(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }

            XmlAttribute type = pExpressionNode.Attributes[ATTRIBUTE_TYPE];
            if (type == null)
            {
                return null;
            }

            if (type.Value == EXPRESSION_TYPE_LIST)
            {
                List<StringWithFields> itemlist = new List<StringWithFields>();
                foreach (XmlNode item in pExpressionNode)
                {
                    if (item.Name == ITEM)
                    {                        
                        StringWithFields resultItem = null;

                        // Answertype attribute should be 'text' for lists but find it to be sure
                        XmlAttribute typeAttribute = item.FirstChild.Attributes[ATTRIBUTE_TYPE];
                        if (typeAttribute != null)
                        {
                            if (typeAttribute.Value == EXPRESSION_TYPE_TEXT)
                            {
                                resultItem = new StringWithFields(readExpressionAsText(item.FirstChild));
                            }
                            else if (typeAttribute.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                            {
                                resultItem = readExpressionAsStringWithFields(item.FirstChild);
                            }                           
                        }
                        if (resultItem != null)
                        {                            
                            itemlist.Add(resultItem);
                        }                         
                    }                    
                }

                // Return null if no valid list-items was found
                if (itemlist.Count > 0)
                {
                    return itemlist.ToArray(); 
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Trims the set name, not the field name, and returns the field when the set exists and
        /// has it. Otherwise, unless getStringOnlyIfFieldsExist asks for a silent miss, it lists
        /// every field of every set by AsKey and asks the user to pick one. A pick sets
        /// changedDuringLoad, and cancelling gives false. Exceptions, such as Dictionary.Add
        /// meeting two fields with the same AsKey, are shown and give false.
        /// </summary>
        private bool getField(string fieldName, string fieldSet, ref Field resultfield, bool getStringOnlyIfFieldsExist, bool isStringWithFieldsPasteAction)
        {
            try
            {
                // Remove any whitespace characters
                fieldSet = fieldSet.Trim();

                if ((myFieldSets != null) && myFieldSets.ContainsKey(fieldSet) && myFieldSets[fieldSet].hasField(fieldName))
                {
                    resultfield = myFieldSets[fieldSet].getField(fieldName);
                    return true;
                }
                else
                {
                    if (getStringOnlyIfFieldsExist)
                    {
                        return false;
                    }

                    // The field was not found and has to be replaced.
                    // Produce a list of all the Fields in the whole database to be displayed
                    // for user to choose replacement from

                    Dictionary<string, Field> allFields = new Dictionary<string, Field>();
                    if (myFieldSets != null)
                    {
                        foreach (FieldSet currentFieldSet in myFieldSets.Values)
                        {
                            foreach (Field currentField in currentFieldSet.Fields)
                            {
                                allFields.Add(currentField.AsKey, currentField);
                            }
                        }
                    }

                    string askSelectTitle;
                    string askSelectLabel;
                    // The dialog text tells a missing field set apart from a missing field in an
                    // existing set, and a paste apart from a form load when no fields exist at
                    // all.
                    if ((myFieldSets == null) || !myFieldSets.ContainsKey(fieldSet))
                    {
                        askSelectTitle = " " + FormObjectConverter.Properties.Resources.MSG_FIELDSET_NOT_FOUND_TITLE;
                        askSelectLabel = FormObjectConverter.Properties.Resources.MSG_FIELDSET_NOT_FOUND_LABEL1.Replace("$1", fieldSet + "." + fieldName).Replace("$2", fieldSet);
                    }
                    else
                    {
                        askSelectTitle = " " + FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_TITLE;
                        askSelectLabel = FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_LABEL1.Replace("$1", fieldName).Replace("$2", fieldSet);
                    }

                    string pasteWarning;
                    if (allFields.Count == 0)
                    {
                        if (isStringWithFieldsPasteAction)
                        {
                            pasteWarning = global::FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_LABEL2_NO_FIELDS_SWFPASTE;
                        }
                        else
                        {
                            pasteWarning = FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_LABEL2_NO_FIELDS;
                        }
                    }
                    else
                    {
                        if (isStringWithFieldsPasteAction) 
                        {
                            pasteWarning = global::FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_LABEL2_WITH_FIELDS_SWFPASTE;
                        }
                        else
                        {
                            pasteWarning = FormObjectConverter.Properties.Resources.MSG_FIELD_NOT_FOUND_LABEL2_WITH_FIELDS;
                        }
                    }

                    Log(askSelectLabel);
                    SelectDialog<Field> dialog = new SelectDialog<Field>(askSelectTitle, askSelectLabel, pasteWarning, allFields);
                    // OK with an empty list is handled like cancel, since there is nothing to
                    // pick.
                    if (dialog.ShowDialog() == DialogResult.OK && allFields.Count > 0)
                    {
                        if (dialog.selectedItem != null)
                        {
                            Field chosenField = dialog.selectedItem;
                            changedDuringLoad = true;
                            Log("User chose to replace field '" + fieldSet + "." + fieldName + "' with '" + chosenField.AsKey + "'.");
                            resultfield = chosenField;
                            return true;
                        }
                        else
                        {
                            throw new Exception("Selected field is not of type FormObjectClass.Field");
                        }
                    }
                    else
                    {
                        Log("Loading form was aborted by user");
                        return false;
                    }             
                }
            }
            catch (System.Exception e)
            {
                string exception = global::FormObjectConverter.Properties.Resources.MSG_ERROR_PARSING_FIELD + e.Message;
                Log(exception);
                MessageBox.Show(exception, MessageBoxTitle);
                return false;
            }
        }


        /// <summary>
        /// Parses a form node that is found within a single form element node.
        /// </summary>
        /// <param name="pNode">XMLNode containing a form</param>
        /// <param name="pElement">ElementForm-object that is filled in</param>
        /// <returns></returns>
        private bool readFormNode(XmlNode pNode, ElementForm pElement, bool isQForm)
        {
            // groupstate is true only for the exact string true, and a missing attribute means
            // false.
            XmlAttribute groupstate = pNode.Attributes[XMLConverter.FORM_GROUPSTATE];
            if (groupstate == null)
            {
                pElement.GroupState = false;
            }
            else
            {
                pElement.GroupState = groupstate.Value == "true";
            }

            // A title of any other expression type, or no title, leaves the initial empty title.
            XmlNode formTitleNode = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LABEL);
            if (formTitleNode != null)
            {
                XmlAttribute formTitleType = formTitleNode.Attributes[ATTRIBUTE_TYPE];
                if (formTitleType != null)
                {
                    if (formTitleType.Value == EXPRESSION_TYPE_TEXT)
                    {
                        pElement.FormTitle = new StringWithFields(formTitleNode.InnerText);
                    }
                    else if (formTitleType.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                    {
                        pElement.FormTitle = readExpressionAsStringWithFields(formTitleNode);
                    }
                }
            }


            XmlNode pFormIdNode = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ID);
            if (pFormIdNode != null)
            {
                pElement.FormID = readExpressionAsText(pFormIdNode);
            }
            
            // Children are read with a null invalidElements, so nothing is recorded. A question
            // with an unsupported version is still attached, with just its label. A group or text
            // block that fails stops the whole load.
            XmlNodeList elementList = pNode.SelectNodes(ELEMENT);
            foreach (XmlNode elementNode in elementList)
            {
                if (!readElementNode(elementNode, pElement, isQForm, null))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary> 
        /// This method is used for parsing child elements of both a Form node and a Group node.
        /// </summary>
        /// <param name="pNode">Containing an element node (Question, group or textblock)</param>
        /// <param name="pElement">The parent form element of the current</param>
        /// <returns></returns>
        private bool readElementNode(XmlNode pNode, ElementBase pElement, bool isQForm, Dictionary<ElementBase, ErrorData> invalidElements)
        {
            // Attaches the parsed element to pElement. It returns false for a missing node or
            // type, or a failing reader, and returns true for an unknown type value without adding
            // anything. Questions are attached after a successful read, and only if not recorded
            // with a severe error. Groups and text blocks are attached before reading and stay
            // attached even when their read fails.
            if (pNode != null)
            {
                // Get 'type'
                XmlAttribute type = pNode.Attributes[XMLConverter.ELEMENT_TYPE];
                if (type == null)
                {
                    return false;
                }
                string typestring = type.Value;

                if (typestring == XMLConverter.ELEMENT_TYPE_QUESTION)
                {
                    ElementQuestion question = new ElementQuestion(new StringWithFields());
                    if (!readQuestionNode(pNode, question, isQForm, invalidElements))
                    {
                        return false;
                    }
                    // Attach new question to its parent unless it has a severe error.
                    if(invalidElements == null || !invalidElements.ContainsKey(question) || !invalidElements[question].isSevereError())
                        pElement.appendChild(question);
                    return true;
                }
                else if (typestring == XMLConverter.ELEMENT_TYPE_GROUP)
                {
                    ElementGroup group = new ElementGroup(new StringWithFields());

                    // Attach new group to its parent. It needs to be attached before creating children to
                    // allow proper .count methods

                    pElement.appendChild(group);

                    if (!readGroupNode(pNode, group, isQForm, invalidElements))
                    {
                        return false;
                    }
                    return true;
                }
                else if (typestring == XMLConverter.ELEMENT_TYPE_TEXTBLOCK)
                {

                    ElementText text = new ElementText(new StringWithFields());
                    // Attach new text-block to its parent.
                    pElement.appendChild(text);

                    if (!readTextBlockNode(pNode, text, invalidElements))
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a question node and converts it to an ElementQuestion object.
        /// </summary>
        /// <param name="pNode">Represents a question</param>
        /// <param name="pElement">Not modified if returnvalue==false</param>
        /// <returns></returns>
        private bool readQuestionNode(XmlNode pNode, ElementQuestion pElement, bool isQForm, Dictionary<ElementBase, ErrorData> invalidElements)
        {
            try
            {
                if (pElement == null || pNode == null)
                {
                    return false;
                }

                // When reading for QForm, a question with a view attribute (typed as text) or a
                // text_block flag (typed as a text-block question) keeps only its id and label.
                // The label keeps its fields only when all of them resolve. The question is
                // recorded as UnsupportedQFormData and reported as read, so it is still attached.
                if (isQForm)
                {
                    bool specialConversion = false;

                    if (!hasAttribute(pNode, ATTRIBUTE_TYPE_VIEW))
                    {
                        if (hasAttribute(pNode, ATTRIBUTE_TYPE_TEXT_BLOCK))
                        {
                            pElement.QuestionType = ElementQuestion.QuestionTypes.TextBlockQuestion;
                            specialConversion = true;
                        }
                    }
                    else
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.TextQuestion;
                        specialConversion = true;
                    }

                    if (specialConversion)
                    {
                        // Set id
                        XmlNode idnode = getAttributeExpression(pNode, XMLConverter.ATTRIBUTE_TYPE_ID);
                        if (idnode != null)
                        {
                            pElement.QuestionID = readExpressionAsText(idnode);
                        }

                        // Set label
                        {
                            XmlNode node = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LABEL);
                            if (node != null)
                            {
                                XmlAttribute type = node.Attributes[ATTRIBUTE_TYPE];
                                if (type != null)
                                {
                                    if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                                    {
                                        pElement.QuestionText = readExpressionAsStringWithFields(node, true);
                                    }
                                    else
                                    {
                                        pElement.QuestionText = new StringWithFields(readExpressionAsText(node));
                                    }
                                }
                            }
                        }

                        // Populate invalid elements list
                        if (invalidElements != null)
                        {
                            invalidElements.Add(pElement, new ErrorData(ErrorData.ErrorCodeType.UnsupportedQFormData, null));
                        }

                        return true;
                    }

                }


                // The label is read before the version check, so a question with an unsupported
                // version still shows its text. The check then returns true with nothing else
                // read.
                XmlNode element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LABEL);
                if (element != null)
                {
                    XmlAttribute type = element.Attributes[ATTRIBUTE_TYPE];
                    if (type != null)
                    {
                        if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                        {
                            pElement.QuestionText = readExpressionAsStringWithFields(element);
                        }
                        else
                        {
                            pElement.QuestionText = new StringWithFields(readExpressionAsText(element));
                        }
                    }
                }

                // In exceptional cases the element version will determine that the question should not be saved.
                if (!checkElementVersion(pElement, pNode, invalidElements))
                {
                    return true;
                }

                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_HELPTEXT);
                if (element != null)
                {
                    XmlAttribute type = element.Attributes[ATTRIBUTE_TYPE];
                    if (type != null)
                    {
                        if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                        {
                            pElement.Helptext = readExpressionAsStringWithFields(element);
                        }
                        else
                        {
                            pElement.Helptext = new StringWithFields(readExpressionAsText(element));
                        }
                    }
                }               

                // errormessage
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ERRORMESSAGE);
                if (element != null)
                {
                    XmlAttribute type = element.Attributes[ATTRIBUTE_TYPE];
                    if (type != null)
                    {
                        if (type.Value == XMLConverter.EXPRESSION_TYPE_TEXT)
                        {
                            pElement.ErrorMessage = new StringWithFields(readExpressionAsText(element));
                        }
                        else if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                        {
                            pElement.ErrorMessage = readExpressionAsStringWithFields(element);
                        }
                    }
                }

                // required/validation
                if (hasAttribute(pNode, ATTRIBUTE_TYPE_REQUIRED))
                {
                    // Required is set first, and any bound attribute below overwrites it with
                    // Bounds, so a node with both ends up with Bounds validation.
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.RequiredAnswer;
                }

                // lowerboundoperand
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LOWERBOUND_OPERAND);
                // An operand attribute marks the bound present even when its value cannot be read.
                // An unresolvable field fails the whole question, while an unreadable number, date
                // or time keeps the previous operand type and value.
                if (element != null)
                {
                    pElement.LowerBoundPresent = true;
                    XmlAttribute elementType = element.Attributes[ATTRIBUTE_TYPE];
                    if (elementType != null)
                    {
                        if (elementType.Value == EXPRESSION_TYPE_FIELD)
                        {
                            Field field = readExpressionAsField(element);
                            if (field == null)
                            {
                                return false;
                            }
                            pElement.LowerBoundOperandField = field;
                            pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Field;
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_NUMBER)
                        {
                            decimal? number = readExpressionAsNumber(element);
                            if (number.HasValue)
                            {
                                pElement.LowerBoundOperandNumber = number.Value;
                                pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Number;
                            }
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_DATE)
                        {
                            DateTime date;
                            
                            if (readExpressionAsDate(element, out date))
                            {
                                pElement.LowerBoundOperandDate = date;
                                pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Date;
                            }
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_TIME)
                        {
                            DateTime time;

                            if (readExpressionAsTime(element, out time))
                            {
                                pElement.LowerBoundOperandTime = time;
                                pElement.LowerBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                            }
                        }
                    }
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Bounds;
                }

                // lowerboundinclusive
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LOWERBOUND_INCLUSIVE);
                if (element != null)
                {
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Bounds;
                    pElement.LowerBoundInclusive = readExpressionAsBool(element);
                }

                // upperboundoperand
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_UPPERBOUND_OPERAND);
                if (element != null)
                {
                    pElement.UpperBoundPresent = true;
                    XmlAttribute elementType = element.Attributes[ATTRIBUTE_TYPE];
                    if (elementType != null)
                    {
                        if (elementType.Value == EXPRESSION_TYPE_FIELD)
                        {
                            Field field = readExpressionAsField(element);
                            if (field == null)
                            {
                                return false;
                            }
                            pElement.UpperBoundOperandField = field;
                            pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Field;
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_NUMBER)
                        {
                            decimal? number = readExpressionAsNumber(element);
                            if (number.HasValue)
                            {
                                pElement.UpperBoundOperandNumber = number.Value;
                                pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Number;
                            }
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_DATE)
                        {
                            DateTime date;

                            if (readExpressionAsDate(element, out date))
                            {
                                pElement.UpperBoundOperandDate = date;
                                pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Date;
                            }
                        }
                        else if (elementType.Value == EXPRESSION_TYPE_TIME)
                        {
                            DateTime time;

                            if (readExpressionAsTime(element, out time))
                            {
                                pElement.UpperBoundOperandTime = time;
                                pElement.UpperBoundOperandType = ElementQuestion.DefaultAnswerTypes.Time;
                            }
                        }
                    }
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Bounds;
                }

                //upperboundinclusive
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_UPPERBOUND_INCLUSIVE);
                if (element != null)
                {
                    pElement.ValidationType = ElementQuestion.AnswerValidationTypes.Bounds;
                    pElement.UpperBoundInclusive = readExpressionAsBool(element);
                }

                // For QForm reads of files versioned 1.2 to 1.7, a non-boolean question with no
                // validation becomes RequiredAnswer. Other versions, and the null version left by
                // XMLByteArray2Object, leave the question unvalidated.
                if(isQForm && pElement.ValidationType ==  ElementQuestion.AnswerValidationTypes.NoValidation && getAnswerType(pNode) != ANSWER_TYPE_BOOLEAN)
                {
                    string version = myCurrentXMLVersion;
                    switch(version)
                    {
                        case "1.7":
                        case "1.6":
                        case "1.5":
                        case "1.4":
                        case "1.3":
                        case "1.2":
                            pElement.ValidationType = ElementQuestion.AnswerValidationTypes.RequiredAnswer;
                            break;
                    }
                }

                // readonly

                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_READONLY);
                if (element != null)
                {
                    // QForm reads drop read-only and record RemovedReadOnly. Otherwise the flag
                    // follows the stored bool, so an attribute holding false does not make the
                    // question read-only.
                    pElement.ReadOnly = !isQForm && readExpressionAsBool(element);       
                    if (isQForm && invalidElements != null)
                    {
                        invalidElements.Add(pElement, new ErrorData(ErrorData.ErrorCodeType.RemovedReadOnly, null));
                    }
                }

                // Check for TB questions before general 'view' encounter
                if (!hasAttribute(pNode, ATTRIBUTE_TYPE_VIEW))
                {
                    // Type selection order: values or valuesfromfield make a list whatever
                    // answertype says, then bool, date, time and number, then the text_block flag,
                    // with text as the fallback. Date and time also set their flags, which
                    // writeQuestion checks first on saving.
                    if (hasAttribute(pNode, ATTRIBUTE_TYPE_VALUES) || hasAttribute(pNode, ATTRIBUTE_TYPE_VALUES_FIELD))
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.ListQuestion;
                    }
                    else if (getAnswerType(pNode) == ANSWER_TYPE_BOOLEAN)
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.BooleanQuestion;
                    }
                    else if (getAnswerType(pNode) == ANSWER_TYPE_DATE)
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.DateQuestion;
                        pElement.Date = true;
                    }
                    else if (getAnswerType(pNode) == ANSWER_TYPE_TIME)
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.TimeQuestion;
                        pElement.Time = true;
                    }
                    else if (getAnswerType(pNode) == ANSWER_TYPE_NUMBER)
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.NumberQuestion;
                    }
                    else if (hasAttribute(pNode, ATTRIBUTE_TYPE_TEXT_BLOCK))
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.TextBlockQuestion;
                        pElement.Text_Block = true;
                    }
                    else
                    {
                        pElement.QuestionType = ElementQuestion.QuestionTypes.TextQuestion;
                    }                    

                    // answer (not mandatory)
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ANSWER);
                    if (element != null)
                    {
                        // An answer field that cannot be resolved, including when the user cancels
                        // the replacement dialog, fails the question and with it the load.
                        Field field = readExpressionAsField(element);
                        if (field == null)
                        {
                            return false;
                        }
                        pElement.Answer = field;
                    }

                    // Always candidate to save and read id
                    element = getAttributeExpression(pNode, XMLConverter.ATTRIBUTE_TYPE_ID);
                    if (element != null)
                    {
                        pElement.QuestionID = readExpressionAsText(element);
                    }
                    

                    // generatedid is a bare flag, and its absence sets GeneratedID to false.
                    pElement.GeneratedID = hasAttribute(pNode, ATTRIBUTE_TYPE_GENERATEDID);

                    // maxlength (not mandatory)
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_MAXLENGTH);
                    if (element != null)
                    {
                        // The number is read twice, and the int cast truncates a fraction, so 7.9
                        // becomes 7.
                        if (readExpressionAsNumber(element).HasValue)
                        {
                            pElement.MaxTextLength = (int)readExpressionAsNumber(element).Value;
                        }
                    }

                    // integraldigits (not mandatory)
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_INTEGRALDIGITS);
                    if (element != null)
                    {
                        if (readExpressionAsNumber(element).HasValue)
                        {
                            pElement.IntegralDigits = (int)readExpressionAsNumber(element).Value;
                        }
                    }

                    // decimaldigits (not mandatory)
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_DECIMALDIGITS);
                    if (element != null)
                    {
                        if (readExpressionAsNumber(element).HasValue)
                        {
                            pElement.DecimalDigits = (int)readExpressionAsNumber(element).Value;
                        }
                    }

                    // Default/Preset (not mandatory)

                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_DEFAULT);
                    if (element != null)
                    {
                        // Each expression type maps to one default kind, and textwithfields also
                        // becomes Text. An unresolvable field default fails the question. An
                        // unreadable date, time or number leaves the default type unchanged, and
                        // an unknown type clears it to NoAnswer.
                        XmlAttribute elementType = element.Attributes[ATTRIBUTE_TYPE];
                        if (elementType != null)
                        {
                            if (elementType.Value == EXPRESSION_TYPE_FIELD)
                            {
                                Field field = readExpressionAsField(element);
                                if (field == null)
                                {
                                    return false;
                                }
                                pElement.DefaultAnswerField = field;
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Field;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_TEXT)
                            {
                                pElement.DefaultAnswerText = new StringWithFields(readExpressionAsText(element));
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Text;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_DATE)
                            {
                                DateTime date;

                                if (readExpressionAsDate(element, out date))
                                {
                                    pElement.DefaultAnswerDate = date;
                                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Date;
                                }
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_TIME)
                            {
                                DateTime time;

                                if (readExpressionAsTime(element, out time))
                                {
                                    pElement.DefaultAnswerTime = time;
                                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Time;
                                }
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_EXTERNAL)
                            {
                                pElement.DefaultAnswerExternal = readExpressionAsExternal(element);
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.External;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_BOOL)
                            {
                                pElement.DefaultAnswerBoolean = readExpressionAsBool(element);
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Boolean;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_LIST)
                            {
                                pElement.DefaultAnswerList = readExpressionAsValuesList(element);
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.List;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                            {
                                pElement.DefaultAnswerText = readExpressionAsStringWithFields(element);
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Text;
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_NUMBER)
                            {
                                if (readExpressionAsNumber(element).HasValue)
                                {
                                    pElement.DefaultAnswerNumber = readExpressionAsNumber(element).Value;
                                    pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Number;
                                }
                            }
                            else if (elementType.Value == EXPRESSION_TYPE_TB)
                            {
                                // The TB default is null when name or path is missing, and the
                                // type is set to Textblock either way.
                                pElement.SelObj =  readExpressionAsTB(element);
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.Textblock;
                            }
                            else // Any other type defaults to NoAnswer.
                            {
                                pElement.DefaultAnswerType = ElementQuestion.DefaultAnswerTypes.NoAnswer;
                            }
                        }
                    }

                    // values or valuefromfield (not mandatory)
                    bool encounteredValue = false;

                    // Both values and valuesfromfield are read when present, though writeQuestion
                    // writes only one of them. An unresolvable values field is stored as null and
                    // does not fail the question, unlike the answer and default fields.
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_VALUES);
                    if (element != null)
                    {
                        pElement.Answers = readExpressionAsValuesList(element);
                        encounteredValue = true;
                    }

                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_VALUES_FIELD);
                    if (element != null)
                    {
                        pElement.AnswersField = readExpressionAsField(element);
                        encounteredValue = true;
                    }

                    // Value-lists can have the properties set. Read them if encountered a value-node                
                    if (encounteredValue)
                    {
                        pElement.Radiobuttons = hasAttribute(pNode, ATTRIBUTE_TYPE_RADIOBUTTONS);
                        pElement.Multiselect = hasAttribute(pNode, ATTRIBUTE_TYPE_MULTISELECT);
                        pElement.Order = hasAttribute(pNode, ATTRIBUTE_TYPE_ORDER);
                    }                

                } 
                else // is TB-question
                {
                    // TB branch. A view expression that cannot be resolved or replaced fails the
                    // question. Autoinsert, multiselect, order and selectall are flags read by
                    // presence, so each becomes false when its attribute is absent.
                    pElement.QuestionType = ElementQuestion.QuestionTypes.TBQuestion;

                    // view
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_VIEW);
                    if (element != null)
                    {
                        pElement.View = readExpressionAsViewObject(element, myViews);
                        if (pElement.View == null)
                        {
                            return false;
                        }
                    }

                    // answer
                    element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ANSWER);
                    if (element != null)
                    {
                        Field field = readExpressionAsField(element);
                        if (field == null)
                        {
                            return false;
                        }
                        pElement.Answer = field;
                    }

                    // Always candidate to save and read id
                    element = getAttributeExpression(pNode, XMLConverter.ATTRIBUTE_TYPE_ID);
                    if (element != null)
                    {
                        pElement.QuestionID = readExpressionAsText(element);
                    }

                    pElement.GeneratedID = hasAttribute(pNode, ATTRIBUTE_TYPE_GENERATEDID);

                    // autoinsert
                    pElement.Autoinsert = hasAttribute(pNode, ATTRIBUTE_TYPE_AUTOINSERT);

                    // multiselect
                    pElement.Multiselect = hasAttribute(pNode, ATTRIBUTE_TYPE_MULTISELECT);

                    // order
                    pElement.Order = hasAttribute(pNode, ATTRIBUTE_TYPE_ORDER);

                    // selectall
                    pElement.SelectAll = hasAttribute(pNode, ATTRIBUTE_TYPE_SELECTALL);
                    
                } // end else TB
            }
            catch(Exception e)
            {
                // Any exception while reading the question, such as a textwithfields item whose
                // first child has no type attribute, is logged and shown, and the question is
                // reported as failed.
                string exception = global::FormObjectConverter.Properties.Resources.MSG_ERROR_PARSING_QUESTION + e.Message;
                Log(exception);
                MessageBox.Show(exception, MessageBoxTitle);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads a text block's label and id, generating and flagging an id when none is stored.
        /// Unlike groups and questions, the version check comes last, so an unsupported text block
        /// is fully read and still returns false.
        /// </summary>
        private bool readTextBlockNode(XmlNode pNode, ElementText pElement, Dictionary<ElementBase, ErrorData> invalidElements)
        {            
            if(pNode == null || pElement == null)
            {
                return false;
            }

            // text            
            XmlNode element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LABEL);
            if (element != null)
            {
                XmlAttribute type = element.Attributes[ATTRIBUTE_TYPE];
                if (type != null)
                {
                    if (type.Value ==  EXPRESSION_TYPE_TEXT)
                    {
                        pElement.Text = new StringWithFields(readExpressionAsText(element));
                    }
                    else if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                    {
                        pElement.Text = readExpressionAsStringWithFields(element);
                    }
                }
            }

            // id
            element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ID);
            if (element != null)
            {
                pElement.TextID = readExpressionAsText(element);
                pElement.GeneratedID = hasAttribute(pNode, ATTRIBUTE_TYPE_GENERATEDID);
            }
            else
            {
                pElement.TextID = pElement.generateNewID();
                pElement.GeneratedID = true;
            }

            if (!checkElementVersion(pElement, pNode, invalidElements))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Parses one operation into tcond: the operator, the question id from the left reference,
        /// and the right value by its type. It returns false only when there is no left side,
        /// including when expressionNode is null or not an operation. A right number that fails to
        /// parse throws through .Value, and readGroupNode's catch reports it. Any right side other
        /// than number, bool or list is read as text.
        /// </summary>
        private bool readToggleCondition(XmlNode expressionNode, Condition tcond)
        {
            XmlNode pLeftHandSide = null;
            XmlNode pRightHandSide = null;
            string e = readExpressionAsOperation(expressionNode, ref pLeftHandSide, ref pRightHandSide);

            tcond.GroupToggleOperator = new GroupToggleOperator(e);
            if (pLeftHandSide != null)
            {
                tcond.ToggleId = readExpressionAsReference(pLeftHandSide);
            }
            else
            {
                return false;
            }
            if (pRightHandSide != null)
            {
                string rhs_type;
                rhs_type = getExpressionType(pRightHandSide);
                if (rhs_type == EXPRESSION_TYPE_NUMBER)
                {
                    tcond.NumberValue = readExpressionAsNumber(pRightHandSide).Value;
                }
                else if (rhs_type == EXPRESSION_TYPE_BOOL)
                {
                    if (readExpressionAsBool(pRightHandSide))
                    {
                        tcond.TextValue = "true";
                    }
                    else
                    {
                        tcond.TextValue = "false";
                    }
                }
                else if (rhs_type == EXPRESSION_TYPE_LIST)
                {
                    tcond.ListValue = readExpressionAsValuesList(pRightHandSide);
                }
                else
                {
                    tcond.TextValue = readExpressionAsText(pRightHandSide);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a group node and converts it to an ElementGroupObject
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pElement">Not modified if returnvalue==false</param>
        /// <returns></returns>
        private bool readGroupNode(XmlNode pNode, ElementGroup pElement, bool isQForm, Dictionary<ElementBase, ErrorData> invalidElements)
        {
            try
            {
                if (pNode == null || pElement == null)
                {
                    return false;
                }

                // The label is read first, so it is present even if the version check then rejects
                // the group. Unlike a question, a rejected group returns false and stops its
                // parent's read.
                XmlNode element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_LABEL);
                if (element != null)
                {
                    XmlAttribute type = element.Attributes[ATTRIBUTE_TYPE];
                    if (type != null)
                    {
                        if (type.Value == EXPRESSION_TYPE_TEXT)
                        {
                            pElement.GroupTitle = new StringWithFields(element.InnerText);
                        }
                        else if (type.Value == EXPRESSION_TYPE_TEXTWITHFIELDS)
                        {
                            pElement.GroupTitle = readExpressionAsStringWithFields(element);
                        }
                    }
                }

                // In exceptional cases the element version will determine that the group should not be saved.
                if (!checkElementVersion(pElement, pNode, invalidElements))
                {
                    return false;
                }

                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_ID);
                if (element != null)
                {
                    pElement.GroupID = readExpressionAsText(element);
                    pElement.GeneratedID = hasAttribute(pNode, ATTRIBUTE_TYPE_GENERATEDID);
                }
                else
                {
                    pElement.GroupID = pElement.generateNewID();
                    pElement.GeneratedID = true;
                }

                // Show conditions: hide sets GroupDynamicCondShow to true and hidenot sets it to
                // false. If both are present, hidenot is read last, so its flag wins and its
                // operands replace those of hide. QForm reads skip both, so no show conditions are
                // loaded.
                pElement.GroupShowConditional = false;
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_HIDE); // cond_show true
                XmlNodeList pOperands = null;
                string eval = "";

                if (element != null && !isQForm)
                {
                    pElement.GroupShowConditional = true;
                    pElement.GroupDynamicCondShow = true;
                    eval = readExpressionAsLogical(element, ref pOperands);
                    // A hide expression that is not logical, or has no value, makes eval null.
                    // Equals then throws into the catch, and the group fails.
                    pElement.GroupDynamicCondAnd = eval.Equals(EXPRESSION_TYPE_LOGICAL_AND);
                }

                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_HIDENOT);                
                if (element != null && !isQForm)
                {
                    pElement.GroupShowConditional = true;
                    pElement.GroupDynamicCondShow = false;
                    eval = readExpressionAsLogical(element, ref pOperands);
                    pElement.GroupDynamicCondAnd = eval.Equals(EXPRESSION_TYPE_LOGICAL_AND);
                }

                if (pOperands != null)
                {
                    foreach (XmlNode operand in pOperands)
                    {
                        if (operand != null)
                        {
                            Condition cond = new Condition();

                            XmlNode pLeftHandSide = null;
                            XmlNode pRightHandSide = null;
                            // Each operand holds one operation, and its conditiontype is copied
                            // when present so the writer picks the same right-hand output on save.
                            // An operand without an operation still produces a condition, with a
                            // null operator and no operands, and that condition is added.
                            XmlNode pExpression = operand.SelectSingleNode(EXPRESSION);
                            eval = readExpressionAsOperation(pExpression, ref pLeftHandSide, ref pRightHandSide);
                            if (eval != null)
                            {
                                XmlAttribute condType = pExpression.Attributes[XMLConverter.EXPRESSION_CONDITIONTYPE];
                                if (condType != null)
                                {
                                    cond.ConditionType = condType.Value;
                                }
                            }
                            
                            cond.GroupToggleOperator = new GroupToggleOperator(eval);
                            if (pLeftHandSide != null)
                            {
                                // The left side is always read as a field, so a missing field
                                // opens getField's replacement dialog. A failure leaves Operand1
                                // null without failing the group.
                                cond.Operand1 = readExpressionAsField(pLeftHandSide);
                            }
                            if (pRightHandSide != null)
                            {
                                // numbers, strings, fields
                                string rhs_type;
                                rhs_type = getExpressionType(pRightHandSide);
                                if (rhs_type == EXPRESSION_TYPE_FIELD)
                                {
                                    cond.ValueField = EXPRESSION_TYPE_FIELD;
                                    cond.Operand2 = readExpressionAsField(pRightHandSide);
                                }
                                else if (rhs_type == EXPRESSION_TYPE_NUMBER)
                                {
                                    cond.ValueField = EXPRESSION_VALUE;
                                    // A number that cannot be parsed makes readExpressionAsNumber
                                    // return null, and .Value then throws, which fails the group.
                                    cond.NumberValue = readExpressionAsNumber(pRightHandSide).Value;
                                }
                                else if (rhs_type == EXPRESSION_TYPE_DATE)
                                {
                                    cond.ValueField = EXPRESSION_VALUE;
                                    DateTime read;
                                    if (readExpressionAsDate(pRightHandSide, out read))
                                    {
                                        cond.DateValue = read;
                                    }
                                }
                                else if (rhs_type == XMLConverter.EXPRESSION_TYPE_TIME)
                                {
                                    cond.ValueField = EXPRESSION_VALUE;
                                    DateTime read;

                                    if (readExpressionAsTime(pRightHandSide, out read))
                                    {
                                        cond.TimeValue = read;
                                    }
                                }
                                else
                                {
                                    cond.ValueField = EXPRESSION_VALUE;
                                    cond.TextValue = readExpressionAsText(pRightHandSide);
                                }
                            }
                            pElement.ShowConditions.Add(cond);
                        }
                    }
                }

                // Missing expansion attributes leave the group's initial values.
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_EXPANDABLE);
                if (element != null)
                {
                    pElement.GroupExpandable = readExpressionAsBool(element);
                }

                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_EXPANDED);
                if (element != null)
                {
                    pElement.GroupExpanded = readExpressionAsBool(element);
                }

                // Dynamic toggle
                bool useToggleFromReadOnly = false;
                // Toggle conditions: a show attribute yields operand nodes when it holds a logical
                // wrapper, and it is not read this way for QForm. Without operands, the same
                // attribute node, possibly null, is tried as one bare operation, which matches
                // writeGroup's single-condition form.
                pOperands = null;
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_SHOW);
                // For QForm, the presence of show or shownot is only remembered, so that
                // RemovedCondition can be recorded below.
                useToggleFromReadOnly = element != null && isQForm;
                if (element != null && !isQForm)
                {
                    pElement.GroupDynamicShow = true;
                    pElement.GroupDynamicHide = false;

                    //Reads only operators for the Group.
                    eval = readExpressionAsLogical(element, ref pOperands);                    
                    if (eval != null)
                    {
                        pElement.GroupDynamicToggleAnd = eval.Equals(EXPRESSION_TYPE_LOGICAL_AND);
                    }
                }

                //Reads from pOperands and converts into conditions
                if (pOperands != null)
                {
                    // Operands whose operation has no left side are dropped. The rest are passed
                    // the group through setGroup before being added.
                    foreach (XmlNode operand in pOperands) // Every operator on one level.
                    {
                        XmlNode expressionNode = operand.SelectSingleNode(EXPRESSION);
                        Condition tcond = new Condition();
                       
                        if(readToggleCondition(expressionNode, tcond))
                        {                            
                            tcond.setGroup(ref pElement);
                            pElement.ToggleConditions.Add(tcond);
                        }
                        
                    }
                }
                else
                {
                    Condition firstCondition = new Condition();
                   
                    if(readToggleCondition(element, firstCondition))
                    {                        
                       firstCondition.setGroup(ref pElement);
                       pElement.ToggleConditions.Add(firstCondition);
                    }
                }

                // shownot is handled like show but sets GroupDynamicHide. Its conditions are
                // appended to any already read from show, not put in their place.
                pOperands = null;
                element = getAttributeExpression(pNode, ATTRIBUTE_TYPE_SHOWNOT);

                if (!useToggleFromReadOnly)
                {
                    useToggleFromReadOnly = element != null && isQForm;
                }

                if (element != null && !isQForm)
                {

                    pElement.GroupDynamicShow = false;
                    pElement.GroupDynamicHide = true;

                    eval = readExpressionAsLogical(element, ref pOperands);
                    if (eval != null)
                    {
                        pElement.GroupDynamicToggleAnd = eval.Equals(EXPRESSION_TYPE_LOGICAL_AND);
                    }
                }

                if (pOperands != null)
                {
                    foreach (XmlNode operand in pOperands)
                    {
                        XmlNode expressionNode = operand.SelectSingleNode(EXPRESSION);
                        Condition tcond = new Condition();
                        
                        if(readToggleCondition(expressionNode, tcond))
                        {
                            tcond.setGroup(ref pElement);
                            pElement.ToggleConditions.Add(tcond);
                        }
                    }
                }
                else
                {
                    Condition firstCondition = new Condition();

                    if(readToggleCondition(element, firstCondition))
                    {
                        firstCondition.setGroup(ref pElement);
                        pElement.ToggleConditions.Add(firstCondition);
                    }
                }

                // QForm reads never keep dynamic toggling. Conditions read from a bare operation
                // stay in ToggleConditions, with both flags off.
                if (isQForm)
                {
                    pElement.GroupDynamicShow = false;
                    pElement.GroupDynamicHide = false;
                }

                if (useToggleFromReadOnly && invalidElements != null)
                {
                    invalidElements.Add(pElement, new ErrorData(ErrorData.ErrorCodeType.RemovedCondition, null));
                }

                // Read children of the group.
                XmlNodeList elementList = pNode.SelectNodes(ELEMENT);
                foreach (XmlNode elementNode in elementList)
                {
                    if (!readElementNode(elementNode, pElement, isQForm, invalidElements))
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception e)
            {
                string exception = global::FormObjectConverter.Properties.Resources.MSG_ERROR_PARSING_GROUP + e.Message;
                Log(exception);
                MessageBox.Show(exception, MessageBoxTitle);
                return false;
            }

            return true;
            
        }


        /// <summary>
        /// Method for comparing the 'last-version-number'
        /// with the 'highestversionnumber'. The bigger of the two
        /// numers will represent the 'last-version-number' for
        /// the ElementForm/-Group/-Question/-TextBlock to create a compatibility number.
        /// -> re-saving the form will create the 'highest-version-number' , and therefore
        /// loosing some of the dynamic features if older version (non supporting these features) 
        /// of the Formeditor is used in load.
        /// 
        /// </summary>
        /// <param name="hvnumber">hvnumber will be compared to new_hvnumber by comparing.</param>
        /// <param name="new_hvnumber">higher number represents lower compatibility.</param>
        /// <returns></returns>
        private static int setmaxhvnumber(int hvnumber, int new_hvnumber)
        {
            // Returns the larger of the two values: (7, 5) gives 7 and (3, 10) gives 10, so a
            // version minor only rises as features are found.
            if (hvnumber > new_hvnumber)
            {
                new_hvnumber = hvnumber;
            }

            return new_hvnumber;
        }

        /// <summary>
        /// Parses the version as major.minor, with minor 0 when there is no dot, and compares it
        /// with the editor's limit for the element kind. An equal major needs a minor at or below
        /// that limit; a lower major always passes and a higher one never does. For a question,
        /// whose limit is 11, 1.11 passes, 1.12 fails, 0.99 passes and 2.0 fails. Unparsable parts
        /// count as unsupported, and a null version passes.
        /// </summary>
        private static bool isElementVersionSupported(ElementBase element, string elementVersionNumber)
        {
            if (elementVersionNumber == null)
            {
                return true; // Earliest supported version does not have a version number...
            }

            // Check if higher version
            // new format e.g., 1.4
            int lastvnumber = 0;
            int maj;
            int min = 0;
            string[] leftOrRight = elementVersionNumber.Split('.');
            try
            {
                if (leftOrRight.Length > 0)
                {
                    maj = System.Convert.ToInt32(leftOrRight[0]);
                }
                else
                {
                    maj = System.Convert.ToInt32(elementVersionNumber);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            if (leftOrRight.Length > 1)
            {
                try
                {
                    min = System.Convert.ToInt32(leftOrRight[1]);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }

            //Check element correlation and use correct values
            if (element is ElementGroup)
            {
                // A kind without its own limit keeps 0, so with an equal major only minor 0 passes
                // for it.
                lastvnumber = XMLConverter.currentSupportedEditorVersionMinor_ElementGroup;
            }
            if (element is ElementText)
            {
                lastvnumber = XMLConverter.currentSupportedEditorVersionMinor_ElementText;
            }
            if (element is ElementQuestion)
            {
                lastvnumber = XMLConverter.currentSupportedEditorVersionMinor_ElementQuestion;
            }

            if (XMLConverter.currentSupportedEditorVersionMajor == maj)
            {
                return lastvnumber >= min;
            }
            else
            {
                return XMLConverter.currentSupportedEditorVersionMajor > maj;
            }
        }

        /// <summary>
        /// Raises lastvnumber to the minor the element's own features need. The question tests form
        /// an else-if chain, so only the first matching feature counts: a question with a values
        /// field gives 8 even if it is also a number question, and a plain number question gives 5.
        /// Exceptions are shown in a message box, and the minor reached so far is returned.
        /// </summary>
        private static int determineElementVersionNumber(ElementBase element, int lastvnumber, bool isSmartForm)
        {
            int current_vnumber = lastvnumber;

            try
            {
                if (element is ElementGroup)
                {                    
                    ElementGroup group = (ElementGroup)element;
                
                    // Has toggle
                    if (group.ShowConditions.Count > 0 || group.ToggleConditions.Count > 1)
                    {
                        // Show conditions, or more than one toggle condition, need 10. A single
                        // toggle condition stays at the baseline.
                        current_vnumber = setmaxhvnumber(current_vnumber,10);
                    }  
                }
                else if (element is ElementText)
                {
                    if ((element as ElementText).Text.ContainsFields())
                    {
                        current_vnumber = setmaxhvnumber(current_vnumber, 5); // 1.5
                    }             
                }
                else if (element is ElementQuestion)
                {
                    ElementQuestion question = element as ElementQuestion;
                    if (question.AnswersField != null)
                    {
                        current_vnumber = setmaxhvnumber(current_vnumber, 8);
                    }
                    else if(isSmartForm && question.ValidationType == ElementQuestion.AnswerValidationTypes.NoValidation)
                    {
                        // In a smart form, a question with no validation needs 8.
                        current_vnumber = setmaxhvnumber(current_vnumber, 8);
                    }
                    else if (question.QuestionType == ElementQuestion.QuestionTypes.TextBlockQuestion)
                    {                        
                        // Text-block questions need 7, and 11 when their selection is an image
                        // text block; 11 is also the question limit that isElementVersionSupported
                        // accepts.
                        current_vnumber = setmaxhvnumber(current_vnumber,7);
                        if (question.SelObj != null && question.SelObj.SelectionType == SelectionObject.SelectionTypes.textblock_image)
                        {
                            current_vnumber = setmaxhvnumber(current_vnumber, 11);
                        }
                    }
                    else if (question.QuestionType == ElementQuestion.QuestionTypes.TimeQuestion)
                    {
                        current_vnumber = setmaxhvnumber(current_vnumber, 6);                        
                    }
                    else if (question.QuestionText.ContainsFields() || (question.Helptext != null && question.Helptext.ContainsFields()) || question.QuestionType == ElementQuestion.QuestionTypes.NumberQuestion)
                    {                      
                        current_vnumber = setmaxhvnumber(current_vnumber, 5); // 1.5
                    }
                    else if(question.ValidationType != ElementQuestion.AnswerValidationTypes.NoValidation && (!(question.ValidationType == ElementQuestion.AnswerValidationTypes.RequiredAnswer && isSmartForm) || (question.ErrorMessage != null && !String.IsNullOrEmpty(question.ErrorMessage.ToString().Trim()))))
                    {
                        // Validation needs 5, except a required answer in a smart form, which
                        // needs it only when it also has an error message. A required question
                        // without a message thus gives 5 in a normal form, and in a smart form
                        // falls through to the list branch.
                        current_vnumber = setmaxhvnumber(current_vnumber, 5);
                    }
                    else if (question.QuestionType == ElementQuestion.QuestionTypes.ListQuestion)
                    {
                        // multiselect
                        if (question.Multiselect)
                        {
                            // Multiselect lists need 4, and any value that contains fields raises
                            // that to 5.
                            current_vnumber = setmaxhvnumber(current_vnumber,4);
                        }


                        foreach (StringWithFields list_item in question.Answers)
                        {
                            if (list_item.ContainsFields())
                            {
                                current_vnumber = setmaxhvnumber(current_vnumber, 5); // 1.5
                                break;
                            }
                        } // End 'Value loop'
                    }
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, MessageBoxTitle);
            }

            return current_vnumber;
        }

        /// <summary>
        /// Walks all descendants depth-first, applying each element's own needs and then its
        /// children's, so the result is the highest minor anywhere below the element. Exceptions
        /// are shown, and the minor reached so far is returned.
        /// </summary>
        private static int determineChildrenVersionNumber(ElementBase element, int lastvnumber, bool isSmartForm)
        {
            int current_vnumber = lastvnumber;
            
            try
            {
                if (element.Children != null)
                {
                    foreach (ElementBase child in element.Children)
                    {
                        current_vnumber = determineElementVersionNumber(child, current_vnumber, isSmartForm);
                        current_vnumber = determineChildrenVersionNumber(child, current_vnumber, isSmartForm);
                    }
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, MessageBoxTitle);
            }

            return current_vnumber;
        }

        /// <summary> Method for determining the XML compatibility version number,
        /// by iterating all elements to see if a newer version
        /// feature is encountered. A form without any newer
        /// feature gets the lowest version minor number.
        /// </summary>
        /// <param name="element">Form whose version is determined</param>
        /// <returns>The version number</returns>
        public static string determineVersionNumber(ElementForm element, bool isSmartForm)
        {
            string version;

            try
            {
                string[] versions = VERSION_NUMBER.Split('.');
                // Starts at 3, takes the maximum over all descendants, then applies the form's own
                // features: a title with fields needs 5 and group state needs 9. A form whose only
                // newer feature is group state is saved as 1.9, and adding a group with two toggle
                // conditions makes it 1.10.
                int current_vnumber = XMLConverter.lowestVersionMinor;

                current_vnumber = determineChildrenVersionNumber(element, current_vnumber, isSmartForm);

                // The element with the highest version number
                // will determine the form XML version.
                                
                if (element.FormTitle.ContainsFields() && current_vnumber < 5)
                {
                    current_vnumber = 5; // 1.5 feature
                }

                if(element.GroupState && current_vnumber < 9)
                {
                    current_vnumber = 9; // 1.9 feature
                }

                // VERSION_NUMBER has two parts, so its own major is used. A constant of any other
                // shape would fall back to major 1.
                if (versions.Length == 2)
                {
                    version = (versions[0] + "." + current_vnumber.ToString());
                }
                else
                {
                    version = ("1." + current_vnumber.ToString()); //handle weird versions
                }
            }
            catch (System.Exception)
            {
                // On any failure the baseline 1.3 is written.
                version = "1.3";
            }

            return version;
        }     

        // IDisposable Members
        public void Dispose()
        {
            // Dispose only references, as no other action is required for this class.
            myViews = null;
            // Clears the view dictionary reference and the stored version; the class holds nothing
            // unmanaged.
            myCurrentXMLVersion = null;
        }
	}
}
