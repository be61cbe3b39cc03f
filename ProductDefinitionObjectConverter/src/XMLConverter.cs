using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Globalization;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;
using ProductDefinitionObjectConverter;
using ProductDefinitionObjectConverter.Properties;
using RepClientCB;
using ProductDefinitionObjectClass;

namespace ProductDefinitionObjectConverter
{
    # region Class XMLConverter

    /// <summary>
    /// Provides methods for reading to and writing from the repository.
    /// </summary>
    public class XMLConverter : IDisposable
    {
        #region consts

        // operators
        private const string EXPRESSION_OPERATOR_LHS = "lhs";
        /// <summary>
        /// The operand element wraps each side of an operation. WriteCondition gives it type lhs or
        /// rhs, and readExpressionAsOperation finds the sides again with the XPath operand[@
        /// type='lhs']/expression and its rhs counterpart.
        /// </summary>
        private const string EXPRESSION_OPERATOR_OPERAND = "operand";
        private const string EXPRESSION_OPERATOR_RHS = "rhs";
        private const string EXPRESSION_OPERATOR_TYPE = "type";

        // operation types 
        private const string OPERATION_EQUAL = "=";
        private const string OPERATION_NOT_EQUAL = "<>";
        private const string OPERATION_SMALLER = "<";
        private const string OPERATION_SMALLER_EQUAL = "<=";
        private const string OPERATION_LARGER = ">";
        private const string OPERATION_LARGER_EQUAL = ">=";

        // expression types
        private const string EXPRESSION_TYPE_CONDITION = "condition";
        /// <summary>
        /// Values of the type attribute of expression elements. readCondition, readConditions and
        /// the readExpressionAs helpers compare against these with exact, case-sensitive equality,
        /// so a file that writes Condition or TEXT is not recognised.
        /// </summary>
        private const string EXPRESSION_TYPE_DATE = "date";
        private const string EXPRESSION_TYPE_FIELD = "field";
        private const string EXPRESSION_TYPE_LOGICAL = "logical";
        private const string EXPRESSION_TYPE_NUMBER = "number";
        private const string EXPRESSION_TYPE_OPERATION = "operation";
        private const string EXPRESSION_TYPE_TEXT = "text";
        private const string EXPRESSION_TYPE_TIME = "time";

        // XML fields
        private const string ATTRIBUTE = "attribute";
        /// <summary>
        /// Element and attribute names of the product definition XML. The writers and readers share
        /// these constants, so renaming one changes the file format in both directions at once, and
        /// files written before the change no longer read back.
        /// </summary>
        private const string ATTRIBUTE_TYPE = "type";
        /// <summary>
        /// Value of a logical expression. readConditions sets ConditionAnd only when the value
        /// equals AND exactly, so OR, a lower-case and, or a missing value all read back as OR.
        /// </summary>
        private const string ATTRIBUTE_TYPE_AND = "AND";
        /// <summary>
        /// Type values of the attribute element that holds an element's conditions.
        /// getAttributeExpression is asked for show first, so a node that carries both a show and a
        /// hide attribute is read as show.
        /// </summary>
        private const string ATTRIBUTE_TYPE_HIDE = "hide";
        private const string ATTRIBUTE_TYPE_OR = "OR";
        private const string ATTRIBUTE_TYPE_SHOW = "show";
        private const string BACKBONE = "backbone";
        private const string CONTENT_WIZARD = "ContentWizard";
        private const string CONTENT_WIZARD_TITLE = "Content wizard";
        /// <summary>
        /// Written as an XML boolean from !InValid. readProductDefinitionNode treats any value
        /// other than true, compared ignoring case, as invalid.
        /// </summary>
        private const string CONTENT_WIZARD_VALID = "valid";
        /// <summary>
        /// Format version of a product definition. determineVersionNumber computes it on write and
        /// validateVersion checks it on read.
        /// </summary>
        private const string CONTENT_WIZARD_VERSION = "version";
        private const string DISPLAYPROPERTIES = "displayproperties";
        private const string ELEMENT = "element";
        private const string EXPRESSION = "expression";
        private const string EXPRESSION_FIELD_GID = "gid";
        private const string EXPRESSION_FIELD_ID = "id";
        private const string EXPRESSION_FIELD_NAME = "name";
        private const string EXPRESSION_FIELD_SET = "set";
        private const string EXPRESSION_TYPE = "type";
        private const string EXPRESSION_VALUE = "value";
        private const string FIELDSET_TYPE = "fieldset-type";
        private const string GID = "gid";
        private const string GROUP = "group";
        private const string GROUPTYPE = "grouptype";
        private const string ID = "id";
        private const string LIST = "list";
        private const string MEMBER = "member";


        private const string NAME = "name";
        /// <summary>
        /// Display name of a repeating group. It is written from DataInputDisplayName and read back
        /// by readRepeatingGroupNode only when the attribute is present.
        /// </summary>
        private const string NAME_DISPLAY = "rpgname";
        private const string PATH = "path";
        private const string PROPERTIES = "properties";
        private const string PROPERTIES_ANSWERFIELD = "answerfield";
        private const string PROPERTIES_CRITERIUM_DEFAULTSELECT = "DefaultSelect";
        private const string PROPERTIES_CRITERIUM_MANDATORY = "Mandatory";
        private const string PROPERTIES_CRITERIUM_OPTIONAL = "Optional";
        private const string PROPERTIES_ITEMID = "itemid";
        private const string PROPERTY_CRITERIUM = "criterium";
        /// <summary>
        /// Holds the integer value of the ElementRepeatingGrp.ditype enum. readRepeatingGroupNode
        /// parses it with Convert.ToInt32 and uses 0 when the attribute is absent; a non-numeric
        /// value makes that reader fail.
        /// </summary>
        private const string PROPERTY_DATAINPUT_DITYPE = "ditype";
        private const string PROPERTY_DATAINPUT_FIELDSETTYPE = "fieldsettype";
        private const string PROPERTY_DATAINPUT_ID = "datainputid";
        private const string PROPERTY_DATAINPUT_MEMBER = "datainputmember";
        private const string PROPERTY_DATAINPUT_NAME = "datainputname";
        private const string PROPERTY_DATAINPUT_PATH = "datainputpath";
        private const string PROPERTY_DISPLAYDESCRIPTION = "description";
        private const string PROPERTY_DISPLAYNAME = "name";
        private const string PROPERTY_DISPLAYQUESTION = "question";
        private const string PROPERTY_EDITABLE = "editable";
        private const string PROPERTY_GID = "gid";
        private const string PROPERTY_ID = "id";
        private const string PROPERTY_PATH = "path";
        private const string PROPERTY_QFORM = "qform";
        private const string PROPERTY_QFORMGID = "qformgid";
        private const string PROPERTY_QFORMID = "qformid";
        private const string PROPERTY_QFORMPATH = "qformpath";
        /// <summary>
        /// writePropertyCriterium writes this as y when a textblock reference is rich, and readRich
        /// compares the value with y exactly. Textblock selection lists carry their own rich
        /// attribute, which readObjectNode compares with true instead.
        /// </summary>
        private const string PROPERTY_RICH = "rich";
        /// <summary>
        /// Selection bounds of groups and of older section lists. getSelectionsMin and
        /// getSelectionsMax produce their text, and readSelection or readSelection_v10 interpret
        /// it.
        /// </summary>
        private const string PROPERTY_SELECTIONMAX = "selectionmax";
        private const string PROPERTY_SELECTIONMIN = "selectionmin";
        private const string PROPERTY_SELECTIONTBMAX = "selectiontbmax";
        private const string PROPERTY_SELECTIONTBMIN = "selectiontb";
        private const string PROPERTY_FILTER = "filter";
        private const string RECORD_ID = "record-id";
        private const string RICH = "rich";
        /// <summary>
        /// Backbone element that names the root structure through its structure-id attribute.
        /// ReadDataInput requires it, and writeBackbone writes it only when the root structure is
        /// marked used.
        /// </summary>
        private const string ROOT_NODE = "root-node";
        private const string SECTION = "section";
        private const string SECTIONS = "sections";
        private const string SELECT = "select";
        private const string STRUCTURE = "structure";
        private const string STRUCTURE_ID = "structure-id";
        private const string TEXTBLOCK = "textblock";
        private const string TEXTBLOCKFOLDER = "tbfolder";
        private const string TEXTBLOCKS = "textblocks";
        private const string TYPE = "elementtype";
        private const string VERSION = "version";
        private const string VIEW = "view";
        private const string XMLNS = "xmlns";

        /// <summary>
        /// Highest format version that validateVersion accepts. determineVersionNumber keeps the
        /// part before the dot and replaces the part after it with the computed feature level, so
        /// level 8 gives 1.8 and level 3 gives 1.3.
        /// </summary>
        private const string VERSION_NUMBER = "1.8";

        // date time formats
        private const string C_DATE_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// Formats shared by the condition writers and by readExpressionAsDate and
        /// readExpressionAsTime, so both sides have to change together. The colon in HH:mm is the
        /// culture's time separator, and both writing and parsing use the current culture, so a
        /// time such as 09:05 round-trips only when both sides run under cultures with the same
        /// separator.
        /// </summary>
        private const string C_TIME_FORMAT = "HH:mm";

        //other
        private const string C_PRODUCTDEFINITION_EDITOR = "Content Wizard Editor";

        #endregion consts

        #region classvariables

        /// <summary>
        /// Version string of the product definition being read, set by validateVersion after
        /// trimming and upper-casing. Every public read method resets it to null in its finally
        /// block, so it only has a meaning during XMLByteArray2ProductDefinitionObject, which
        /// compares it with 1.0 and hands it to readTextblockNode.
        /// </summary>
        private String myCurrentXMLVersion;

        /// <summary>
        /// Once true, it marks the loaded definition as changed, both in
        /// XMLByteArray2ProductDefinitionObject and after every ValidateProductDefinition call. It
        /// is passed by reference through ValidateProductDefinitionChildren and ValidateElement.
        /// </summary>
        private bool changedDuringLoad;

        // logger
        public delegate void LoggerDelegate(string line);
        /// <summary>
        /// Optional sink for log lines; Log does nothing while it is null.
        /// </summary>
        private LoggerDelegate myLogger = null;

        // namespace for Data Input
        private XmlNamespaceManager nsmngr;

        /// <summary>
        /// ReadDataInput uses this to fetch the data structure XML of each imported project by its
        /// import name.
        /// </summary>
        private RepClientCB.Interface myCallBackObject;

        // counter for the titles of groups created when converting old files
        private int cntgrp;

        #endregion classvariables

        #region Helpers

        /// <summary>
        /// Forwards a line to the logger delegate given to the constructor. Without a delegate the
        /// line is dropped; the callers that also show a message box still reach the user that way.
        /// </summary>
        private void Log(String line)
        {
            if (myLogger != null)
            {
                myLogger(line);
            }
        }

        #endregion

        // Needed to find a structure by path in the JavaScript part
        // for validating Text Syntax
        // Added together with the FS feature
        Dictionary<String, XmlNode> hStructures = new Dictionary<string,XmlNode>();

        // New with Feature FieldSet, shows where to find a Field
        Dictionary<String, FieldsetHashtableValue> hFields = new Dictionary<string, FieldsetHashtableValue>();

        // replaces the structures hashtable
        // without using it for the data input tree
        Dictionary<String, StructureHashtableValue> hStructuresWithID = new Dictionary<string, StructureHashtableValue>();
        /// <summary>
        /// Id of the data input root structure, as read from the root-node element. GetIdDsFromRoot
        /// starts every dotted-path walk here, and databackboneIsUsed and writeBackbone look it up
        /// in hStructuresWithID. The keys of that dictionary are a structure id plus an import
        /// postfix: empty for the main data input, and a dot plus the import name for imported
        /// ones.
        /// </summary>
        private String myRootId = String.Empty;

        // constructor
        public XMLConverter(String language, LoggerDelegate logger, RepClientCB.Interface callBackObject)
        {
            // The UI culture of the calling thread is changed here and stays changed after
            // construction; the Properties.Resources messages used below are looked up in that
            // culture.
            myLogger = logger;
            SetLanguage(language);    
            myCallBackObject = callBackObject;
        }

        // helpers
        void SetLanguage(String pLanguageId)
        {
            // An unknown or null language id makes the CultureInfo constructor throw, and the
            // thread then falls back to English.
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(pLanguageId);
            }
            catch
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
        }

        #region properties

        /// <summary>
        /// Empty until ReadDataInput has read a root-node element.
        /// </summary>
        public string GetRootId
        {
          get { return myRootId; }
        }
        #endregion properties

        // Functions implementing the Preview functionality


        public void TransformXMLtoHTML(byte[] pByteArray, String pResourcesFolder, Stream pOutput)
        {
            // Renders a product definition as HTML through the XMLtoHTML stylesheet held in the
            // resources. Every failure, including XML that does not parse, ends in the outer catch
            // and returns silently, so the caller cannot tell an empty output from a finished one.
            XmlDocument lDocument = null;
            try
            {
                MemoryStream lStream = new MemoryStream(pByteArray);
                lStream.Position = 0;
                try
                {
                    lDocument = new XmlDocument();
                    // With no resolver, Load fetches no external resources, such as a DTD named in
                    // the document.
                    lDocument.XmlResolver = null;
                    lDocument.Load(lStream);
                }
                catch (XmlException lException)
                {
                    lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    this.Log(lMessage);                 
                    // After a parse error the document stays null. The Transform call below then
                    // throws, and the outer catch returns without writing anything.
                    lDocument = null;
                }
                lStream.Close();

                MemoryStream lStylesheetMemoryStream = new MemoryStream(ProductDefinitionObjectConverter.Properties.Resources.XMLtoHTML);
                XslCompiledTransform lStylesheet = new XslCompiledTransform();
                XsltArgumentList arg = new XsltArgumentList();
                // readonly=y and the resources folder are passed as stylesheet parameters with an
                // empty namespace. Backslashes in the folder become forward slashes, so a\b\c
                // reaches the stylesheet as a/b/c.
                arg.AddParam("readonly", "", "y");
                arg.AddParam("resources", "", pResourcesFolder.Replace(@"\", "/"));

                XmlReader reader = XmlReader.Create(lStylesheetMemoryStream);
                // Null settings means the default XsltSettings, so the document() function and
                // embedded scripts stay disabled. The XmlUrlResolver lets xsl:import and
                // xsl:include inside the stylesheet be resolved.
                lStylesheet.Load(reader, null, new XmlUrlResolver());

                lStylesheet.Transform(lDocument, arg, pOutput);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                lDocument = null;
            }
        }


        public StructureHashtableValue findDataInputStructureWithID(String pId)
        {
            // Returns the structure entry stored under a key built from an id plus an import
            // postfix, or null for a null or unknown key. The value allocated here is discarded,
            // because TryGetValue overwrites it.
            StructureHashtableValue hv = new StructureHashtableValue();
            if ((pId != null) && hStructuresWithID.TryGetValue(pId, out hv))
            {
                return hv;
            }
            return null;
        }

        private String getDataStructure(String pId, String member, out bool isArray, bool needUsedFlag)
        {
            // Resolves one step of a dotted data input path. The member is looked up in the record
            // member table of structure pId, and its record type id, which already carries the
            // import postfix, is returned together with its array flag. Any miss returns null with
            // isArray false, and a null id passed back in stays null; this is how GetIdDsFromRoot
            // lets a broken path end in null.
            if (pId == null)
            {
                isArray = false;
                return null;
            }

            StructureHashtableValue hv = findDataInputStructureWithID(pId);

            if (hv == null)
            {
                isArray = false;
                return null;
            }

            MemberHashtableValue mv = null;
            if (hv.myMemberTable.ContainsKey(member))
            {
                mv = hv.myMemberTable[member];
            }
            if (mv == null)
            {
                isArray = false;
                return null;
            }

            // Marks both the containing structure and the member as used. writeBackboneStructure
            // and writeMembers write only entries with AmUsed set, so this flag decides what
            // reaches the saved backbone.
            if (needUsedFlag)
            {
                hv.AmUsed=true;
                mv.AmUsed=true;
            }

            isArray = mv.IsArray;
            return mv.TypeOrId;
        }

        private String getFieldsetType(String pId, String member, out bool isArray)
        {
            // Counterpart of getDataStructure for fieldset members. It returns the fieldset type
            // key into hFields, which carries the same import postfix, and never changes AmUsed.
            if (pId == null)
            {
                isArray = false;
                return null;
            }

            StructureHashtableValue hv = findDataInputStructureWithID(pId);

            if (hv == null)
            {
                isArray = false;
                return null;
            }

            MemberHashtableValue mv = null;
            if (hv.myFieldsetTable.ContainsKey(member))
            {
                mv = hv.myFieldsetTable[member];
            }
            if (mv == null)
            {
                isArray = false;
                return null;
            }

            isArray = mv.IsArray;
            return mv.TypeOrId;
        }

        private Boolean isFieldsetStatus(String type)
        {
            FieldsetHashtableValue fhv = new FieldsetHashtableValue();
            // Reports whether a fieldset type was scanned from a status-fieldset element; null or
            // unknown types count as normal fieldsets.
            if (type == null)
            {
                return false;
            }
            if (hFields.TryGetValue(type, out fhv))
            {
                return fhv.AmStatus;
            }
            return false;
        }

        private Dictionary<String, KeyValuePair<String, String>> getXmlFields(String type)
        {
            FieldsetHashtableValue fhv = new FieldsetHashtableValue();
            // Returns the field table of a fieldset type, which maps each field name to its
            // repository id and path, or null for a null or unknown type.
            if (type == null)
            {
                return null;
            }
            if (hFields.TryGetValue(type, out fhv))
            {
              return fhv.myFields;
            }
            return null;
        }

        public Dictionary<String, String> getFields(String type, String fsname, bool isStatus)
        {
            // Builds field paths for one fieldset type, each keyed as fsname, a dot and the field
            // name, with the field id as value. For a type that holds field Street with id 42 and
            // fsname Cust.Addr, the result maps Cust.Addr.Street to 42. The result is empty when
            // the type is unknown or its status flag differs from isStatus.
            Dictionary<String, String> result = new Dictionary<String, String>();

            Boolean fs = isFieldsetStatus(type);
            Dictionary<String, KeyValuePair<String, String>> list = getXmlFields(type);

            // only get fields of correct type into the result; that is, either status fields or
            // normal fields
            if ((isStatus == fs) && (list != null))
            {
              foreach (KeyValuePair<String, KeyValuePair<String, String>> field in list)
              {
                result.Add(fsname + "." + field.Key, field.Value.Key);
              }
            }

            return result;
        }

      public String GetIdDsFromRoot(String fullname, int length, bool needUsedFlag)
      {
        // Walks the dotted path from the root structure through record members, stopping before
        // the last length segments, and returns the structure id it reaches. For
        // Order.Cust.Addr.Street with length 2 it follows Order and then Cust, and returns the
        // structure that holds member Addr. When length is equal to or above the segment count the
        // loop does not run and the root id comes back; a missing member anywhere gives null.
        String id = myRootId;
        bool isArray;
        String[] split = fullname.Split(new char[] { '.' });
        for (int ii = 0; ii < split.Length - length; ii++)
        {
            id = getDataStructure(id, split[ii], out isArray, needUsedFlag);
        }

        return id;
      }

        private Boolean ValidateFieldInStructure(String pId, String fieldsetname, String fieldname)
        {
            // True only when structure pId has a fieldset member named fieldsetname, that member's
            // type is known in hFields, and the type holds a field named fieldname. Any missing
            // link gives false.
            if (pId == null)
            {
                return false;
            }
            bool isArray;
            String type = getFieldsetType(pId, fieldsetname, out isArray);
            if (type == null)
            {
                return false;
            }

            Dictionary<String, KeyValuePair<String, String>> fs = getXmlFields(type);
            if (fs == null)
            {
                return false;
            }
            foreach (KeyValuePair<String, KeyValuePair<String, String>> field in fs)
            {
                if (field.Key == fieldname)
                {
                    return true;
                }
            }
            return false;
        }

        // for XSLT
        // f - a textblock selection
        // returns true if it is a valid selection
        //
        public Boolean ValidateField(String path)
        {
            // Splits a full path such as Cust.Addr.Street into the structure path, the fieldset
            // Addr and the field Street. A path with fewer than two segments is rejected, and a
            // two-segment path such as Addr.Street is looked up in the root structure.
            String[] split = path.Split(new char[] { '.' });
            if (split.Length < 2)
            {
                return false;
            }
            if (!ValidateFieldInStructure(GetIdDsFromRoot(path, 2, false), split[split.Length - 2], split[split.Length - 1]))
            {
                return false;
            }
            return true;
        }

      public String getFieldId(String statusField)
      {
        // Resolves a dotted field path to the repository id of its field, and returns an empty
        // string when the path is empty or any link is missing. For Cust.Addr.Street it finds the
        // structure reached through Cust, the type of that structure's fieldset Addr, and the id
        // stored for Street in hFields. Both hStructuresWithID and hFields must already be filled
        // by ReadDataInput and ReadFieldSelection.
        String result = String.Empty;
        if ((statusField != null) && (statusField != String.Empty))
        {
          String id = GetIdDsFromRoot(statusField, 2, false);
          StructureHashtableValue structureHashTableVal = findDataInputStructureWithID(id);
          if (structureHashTableVal != null)
          {
            if (structureHashTableVal.myFieldsetTable != null)
            {
              String[] split = statusField.Split(new char[] { '.' });
              MemberHashtableValue fsTypeMember = new MemberHashtableValue();


              if (structureHashTableVal.myFieldsetTable.TryGetValue(split[split.Length - 2], out fsTypeMember))
              {
                if (fsTypeMember != null)
                {
                  string fieldsetType = fsTypeMember.TypeOrId;

                  FieldsetHashtableValue fieldsetHashTableVal = new FieldsetHashtableValue();
                  if (hFields.TryGetValue(fieldsetType, out fieldsetHashTableVal))
                  {
                    if (fieldsetHashTableVal != null)
                    {
                      KeyValuePair<String, String> field = new KeyValuePair<String, String>();
                      if (fieldsetHashTableVal.myFields.TryGetValue(split[split.Length - 1], out field))
                      {
                        result = field.Key;
                      }
                    }
                  }
                }
              }
            }
          }
        }
        return result;
      }

      /// <summary>
      /// Collects the fields of every non-array fieldset reachable from structure id through
      /// non-array record members, and prefixes each key with the member path. If the root has
      /// fieldset Addr with field Street, and record member Cust points to a structure with the
      /// same fieldset, the keys are Addr.Street and Cust.Addr.Street. Keys already in the caller's
      /// dictionary are kept, so the first path to reach a key wins. The recursion ends at array
      /// members and at ids that have no structure.
      /// </summary>
      public void getFieldsFromDBNode(String id, String name, ref Dictionary<String, String> fields, bool isStatus)
        {
            // id : data structure id
            // name : the name of all fields in the list for the particular node
            StructureHashtableValue hv = findDataInputStructureWithID(id);
            // if no (valid) data structure exists: return empty list
            if (hv != null)
            {
                // if fieldsets exist, get all fields with the correct type from the current fieldset 
                if (hv.myFieldsetTable != null)
                {
                    foreach (KeyValuePair<String, MemberHashtableValue> entries in (hv.myFieldsetTable))
                    {
                        MemberHashtableValue mv = entries.Value;
                        String type = mv.TypeOrId;
                        // do not consider fieldset arrays
                        if (!mv.IsArray)
                        {
                            Boolean fs = isFieldsetStatus(type);
                            // only take fields of the right type into account: either status
                            // or normal fields
                            if (isStatus == fs)
                            {
                                Dictionary<String, KeyValuePair<String, String>> list = getXmlFields(type);

                                if (list != null)
                                {
                                    foreach (KeyValuePair<String, KeyValuePair<String, String>> field in list)
                                    {
                                        if (!fields.ContainsKey(name + entries.Key.ToString() + "." + field.Key))
                                        {
                                            fields.Add(name + entries.Key.ToString() + "." + field.Key, field.Value.Key);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // if the data structure has members, find structures for all members and call the method for these
                // structures
                if (hv.myMemberTable != null)
                {
                    foreach (KeyValuePair<String, MemberHashtableValue> entries in (hv.myMemberTable))
                    {
                        bool isArray;
                        String newname = name + entries.Key.ToString() + ".";
                        // newid is null when the member's type has no structure; the recursive
                        // call then finds nothing and returns at once.
                        String newid = getDataStructure(id, entries.Key.ToString(), out isArray, false);

                        // recursion stops with fieldset arrays
                        if (!isArray)
                        {
                            getFieldsFromDBNode(newid, newname, ref fields, isStatus);
                        }
                    }
                }
            }
        }

        public void getFieldsFromDBRoot(ref Dictionary<String, String> fields, Boolean isStatus)
        {
            // Starts the collection at the data input root with an empty prefix and adds to
            // whatever the caller's dictionary already holds.
            getFieldsFromDBNode(myRootId, "", ref fields, isStatus);
        }


        // Functions for Reading an XML file from the repository
        // ds is a DataInput

        public TreeNodeCollection ReadDataInput(byte[] pByteArray, String postfix, String impId, out String dataInputId)
        {
            // Stays empty on every return except the successful top-level one.
            dataInputId = "";
            XmlDocument lDocument = null;
            try
            {
                MemoryStream lStream = new MemoryStream(pByteArray);
                lStream.Position = 0;
                

                // instantiate an XmlDocument object
                try
                {
                    // load the contents to the Xml object
                    lDocument = new XmlDocument();
                    lDocument.XmlResolver = null;
                    lDocument.Load(lStream);
                    
                    // add namespaces
                    System.Xml.XmlNameTable nametable = lDocument.NameTable;
                    // nsmngr is a field, and each call replaces it, including each recursive call
                    // for an import. The ds: XPath queries in ScanDataStructuresWithID and
                    // ScanMembers use it, so those scans have to run after this assignment.
                    nsmngr = new XmlNamespaceManager(nametable);
                    nsmngr.AddNamespace("ds", "urn:RecordInterface");
                }
                catch (XmlException lException)
                {
                    lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage); 
                    MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
                    return null;
                }
                lStream.Close();

                // The backbone element has to be the document root, in the urn:RecordInterface
                // namespace. If it is missing, the next line throws and the outer catch returns
                // null.
                XmlNode lContentWizardNode = lDocument.SelectSingleNode("ds:backbone", nsmngr);

                // Structures are scanned before the version check, so a file with an unsupported
                // version still leaves its structures in hStructuresWithID. Dictionary.Add throws
                // on a repeated key, so reading a data input a second time without
                // ClearStructureDictionary makes this call fail and the method return null.
                ScanDataStructuresWithID(lContentWizardNode.SelectNodes("ds:structure", nsmngr), postfix);

                // determine the file version
                XmlAttribute lVersionAttribute = lContentWizardNode.Attributes[VERSION];
                String lVersionAsString = "";
                if (lVersionAttribute != null)
                {
                    lVersionAsString = lVersionAttribute.Value;
                }


                // Only backbone versions 1.0 and 1.1 are read. A missing version attribute gives
                // an empty string, which also returns null.
                if (!lVersionAsString.Equals("1.1") && !lVersionAsString.Equals("1.0"))
                {
                    return null;
                }

                // Keeps the raw structure nodes under the same keys; readDataInputStructure hands
                // them to tree nodes through findDataInputStructure.
                ScanDataStructures(lContentWizardNode.SelectNodes("ds:structure", nsmngr), postfix);

                // Now read the Import attributes
                XmlNodeList importNodelist = lContentWizardNode.SelectNodes("ds:import", nsmngr);
                String resultstring = String.Empty;
                String myImport = String.Empty;
                String myimpId = impId;
                // Each import element that has both a name and an id fetches another project's
                // backbone through the callback. That backbone is read recursively with the
                // postfix dot plus import name, so its structures are stored as id.Name. The
                // postfix is not combined with the current one, so an import inside an imported
                // backbone gets only its own name as postfix. The output id of the recursive call
                // is discarded.
                foreach (XmlNode importNode in importNodelist)
                {
                    if (importNode.Attributes["name"] != null && importNode.Attributes["id"] != null)
                    {
                        myImport = importNode.Attributes["name"].Value;
                        impId = importNode.Attributes["id"].Value;
                        
                        byte[] bytestream = myCallBackObject.getDataStructureXMLForSharedProj(myImport);
                        ReadDataInput(bytestream, "." + myImport, impId, out resultstring);
                        // impId is restored so the root handling below works with the id this call
                        // was given, not with the last import's id.
                        impId = myimpId;
                    }
                }

                // if no postfix is given, this is the overall data input
                // use this to find the data structure root node for imported
                // structure
                XmlAttribute lRootAttribute = lContentWizardNode.SelectSingleNode("ds:root-node", nsmngr).Attributes[STRUCTURE_ID];
                if (lRootAttribute != null)
                {
                    // Recursive import calls set myRootId too, but they run before this line, so
                    // after the main call the field holds the main data input's root id.
                    myRootId = lRootAttribute.Value;
                    // replace the root id for an imported structure with the correct one
                    if ((impId != String.Empty) && !hStructuresWithID.ContainsKey(impId) && (hStructuresWithID[myRootId + postfix] != null))
                    {
                      // For an imported backbone, the root structure is moved from root id plus
                      // postfix to the import id, so record members elsewhere that refer to the
                      // import id find it. With import Lib, id X7 and root R, the entry R.Lib
                      // becomes X7. If the postfixed root key is absent the indexer throws and the
                      // method returns null; an existing entry under the import id is left as it
                      // is.
                      hStructuresWithID.Add(impId, hStructuresWithID[myRootId + postfix]);
                      hStructuresWithID.Remove(myRootId + postfix);
                    }
                    if ((impId != String.Empty) && !hStructures.ContainsKey(impId) && (hStructures[myRootId + postfix] != null))
                    {
                        hStructures.Add(impId, hStructures[myRootId + postfix]);
                        hStructures.Remove(myRootId + postfix);
                    }
                }

                // return the nodes so they can be included into the tree
                if (postfix == String.Empty)
                {
                    // Only the top-level call, with an empty postfix, gets here and builds tree
                    // nodes. Import calls return null, which the loop above ignores.
                    TreeNode tn = new TreeNode("Data Input");
                    TreeNodeCollection pCollection = tn.Nodes;

                    // The fieldset list returned here is dropped; only the record and
                    // fieldset-array nodes added to the collection are used.
                    readDataInputStructure(myRootId+postfix, pCollection, String.Empty);
                    // now the dummy nodes are included into the data input, so the user can find
                    // everything
                    dataInputId = myRootId;
                    // The returned collection is the Nodes collection of the Data Input node built
                    // above, and the root id is reported as the data input id.
                    return tn.Nodes;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any exception, from a missing attribute or element to a duplicate key, returns
                // null. Dictionary entries added before the failure stay in place.
                return null;
            }
            finally
            {
                myCurrentXMLVersion = null;
                lDocument = null;
            }
        }

        public List<ElementRepeatingGrp.FieldSetName> readDataInputStructure(String rootId, TreeNodeCollection dscollection, String path)
        {
            // Builds one level of the data input tree for a structure. Record members and fieldset
            // arrays become tree nodes in dscollection, while plain fieldsets and status fieldset
            // arrays come back as FieldSetName entries. An unknown structure, or one missing any
            // of its three tables, yields an empty list and no nodes.
            List<ElementRepeatingGrp.FieldSetName> result = new List<ElementRepeatingGrp.FieldSetName>();
            StructureHashtableValue structure = findDataInputStructureWithID(rootId);
            if ((structure != null) && (structure.myMemberOrder != null) && (structure.myMemberTable != null) && (structure.myFieldsetTable != null))
            {
              // The member order list keeps XML order. For arrays its value is the element type,
              // RECORD or FIELDSET, and the IsArray flag in the tables tells single members from
              // arrays. An array without an element type keeps ARRAY and is skipped here.
              foreach (KeyValuePair<String, String> order in structure.myMemberOrder)
              {
                String name = order.Key.ToString();

                // handle member nodes
                if (order.Value == "RECORD")
                {
                  MemberHashtableValue mv = new MemberHashtableValue();
                  if (structure.myMemberTable.TryGetValue(order.Key, out mv))
                  {
                    if (mv != null)
                    {
                      String type = mv.TypeOrId;
                      // Null when the record type has no stored structure node; the tree node is
                      // still added, with a null DBBNode.
                      XmlNode substructure = findDataInputStructure(type);

                      if (!mv.IsArray)
                      {
                        TreeNode tn = new TreeNode(name, 7, 7);
                        ElementRepeatingGrp el = new ElementRepeatingGrp(name, "", type, ElementRepeatingGrp.ditype.RECORD);
                        el.DBBNode = substructure;
                        el.DataInputPath = path;
                        tn.Tag = el;
                        // A placeholder child named dummy gives the node an expand box before its
                        // members have been read.
                        tn.Nodes.Add("dummy");

                        // list of members are members only
                        dscollection.Add(tn);
                      }
                      else
                      {
                        TreeNode tn = new TreeNode(name, 10, 10);
                        ElementRepeatingGrp el = new ElementRepeatingGrp(name, "", type, ElementRepeatingGrp.ditype.ARRAY);
                        el.DBBNode = substructure;
                        el.DataInputPath = path;
                        tn.Tag = el;
                        tn.Nodes.Add("dummy");
                        dscollection.Add(tn);

                      }
                    }
                  }
                }
                else if (order.Value == "FIELDSET")
                {
                  MemberHashtableValue mv = new MemberHashtableValue();
                  if (structure.myFieldsetTable.TryGetValue(order.Key, out mv))
                  {
                    if (mv != null)
                    {
                      string fieldsetname = mv.TypeOrId;
                      bool isStatus = isFieldsetStatus(fieldsetname);
                      if (!mv.IsArray)
                      {
                        // A single fieldset is not shown in the tree. It is returned with its full
                        // name, path plus member name, so path Cust. and member Addr give
                        // Cust.Addr.
                        ElementRepeatingGrp.FieldSetName field;
                        field.name = path + name;
                        field.definedAs = mv.TypeOrId;
                        field.amStatusFieldset = isStatus;
                        field.amArray = false;
                        result.Add(field);
                      }
                      else
                      {
                        // Fieldset arrays become tree nodes, except status fieldset arrays, which
                        // are returned in the list instead. Unlike single fieldsets, these entries
                        // carry only the member name, without the path.
                        TreeNode tn = new TreeNode(name, 10, 10);
                        ElementRepeatingGrp el = new ElementRepeatingGrp(name, "", "", ElementRepeatingGrp.ditype.FIELDSET);
                        el.DataInputDefinedAs = mv.TypeOrId;
                        ElementRepeatingGrp.FieldSetName field;
                        field.name = name;
                        field.definedAs = el.DataInputDefinedAs;
                        field.amStatusFieldset = isStatus;
                        field.amArray = true;


                        el.AvailableFieldsetList.Add(field);
                        el.DataInputPath = path;
                        tn.Tag = el;
                        if (!isStatus)
                        {
                          dscollection.Add(tn);
                        }
                        else
                        {
                          result.Add(field);
                        }
                      }
                    }
                  }
                }
              }
            }
            return result;
        }

        public TreeNodeCollection ReadTextblockSelection(byte[] pByteArray)
        {
            // Builds the textblock selection tree from a document whose root element is
            // textblocks. Top-level folders become folder nodes with tag type NONE, and objects
            // directly under the root become Textblock nodes. The result is the Nodes collection
            // of a textblocks node built here, or null when the XML does not parse or the root is
            // missing.
            XmlDocument lDocument = null;
            try
            {
                MemoryStream lStream = new MemoryStream(pByteArray);
                lStream.Position = 0;

                // instantiate an XmlDocument object
                try
                {
                    // load the contents to the Xml object
                    lDocument = new XmlDocument();
                    lDocument.XmlResolver = null;
                    lDocument.Load(lStream);
                }
                catch (XmlException lException)
                {
                    lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage); 
                    MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
                    return null;
                }
                lStream.Close();

           
                
                TreeNode tn = new TreeNode(TEXTBLOCKS);
                TreeNodeCollection pCollection = tn.Nodes;

                XmlNode lTextblockFoldersNode = lDocument.SelectSingleNode(TEXTBLOCKS);
                if (lTextblockFoldersNode == null)
                {
                    return null;
                }

                XmlNodeList lTextblockFolderNodes = lTextblockFoldersNode.SelectNodes("folder");
                if (lTextblockFolderNodes != null)
                {
                    foreach (XmlNode lTextblockFolderNode in lTextblockFolderNodes)
                    {
                        // readFolderNode gives objects inside folders the enum value after the
                        // folder value, not the Textblock value passed for root objects.
                        readFolderNode(lTextblockFolderNode, pCollection, SelectionObject.SelectionTypes.TextblockFolder, SelectionObject.SelectionTypes.NONE);
                    }
                }
                
                XmlNodeList lTextblockNodes = lTextblockFoldersNode.SelectNodes("object");
                if (lTextblockNodes != null)
                {
                    foreach (XmlNode lTextblockNode in lTextblockNodes)
                    {
                        // readObjectNode turns a Textblock into TextblockRich when the object's
                        // rich attribute is true.
                        readObjectNode(lTextblockNode, pCollection, SelectionObject.SelectionTypes.Textblock, SelectionObject.SelectionTypes.Textblock);
                    }
                }
                return pCollection;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                myCurrentXMLVersion = null;
                lDocument = null;
            }
        }

        public TreeNodeCollection ReadQFormSelection(byte[] pByteArray)
        {
	        // Builds the question form selection tree from a qforms root. A (None) entry comes
	        // first so that an empty selection can be chosen.
	        XmlDocument lDocument = null;
	        try
	        {
		        MemoryStream lStream = new MemoryStream(pByteArray);
		        lStream.Position = 0;

		        // instantiate an XmlDocument object
		        try
		        {
			        // load the contents to the Xml object
			        lDocument = new XmlDocument();
			        lDocument.XmlResolver = null;
			        lDocument.Load(lStream);
		        }
		        catch (XmlException lException)
		        {
			        lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage); 
			        MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
			        return null;
		        }
		        lStream.Close();

		        TreeNode tn = new TreeNode("qforms");
		        TreeNodeCollection pCollection = tn.Nodes;

		        // insert "None" node
		        TreeNode noneNode = new TreeNode("(None) ", (int)SelectionObject.SelectionTypes.QForm, (int)SelectionObject.SelectionTypes.QForm);
		        // The (None) node is tagged QForm with empty gid, id, name and path. It is added
		        // before the root check, so a missing qforms root discards it together with the
		        // rest and returns null.
		        noneNode.ToolTipText = "No Selection";
		        SelectionObject selObj = new SelectionObject(SelectionObject.SelectionTypes.QForm, "", "", "", "");
		        noneNode.Tag = selObj;
		        pCollection.Add(noneNode);

		        XmlNode lQFormFoldersNode = lDocument.SelectSingleNode("qforms");
		        if (lQFormFoldersNode == null)
		        {
			        return null;
		        }

		        XmlNodeList lFolderNodes = lQFormFoldersNode.SelectNodes("folder");
		        if (lFolderNodes != null)
		        {
			        foreach (XmlNode lFolderNode in lFolderNodes)
			        {
				        readFolderNode(lFolderNode, pCollection, SelectionObject.SelectionTypes.QFormFolder, SelectionObject.SelectionTypes.NONE);
			        }
		        }
    			
		        XmlNodeList lNodes = lQFormFoldersNode.SelectNodes("object");
		        if (lNodes != null)
		        {
			        foreach (XmlNode lNode in lNodes)
			        {
				        readObjectNode(lNode, pCollection, SelectionObject.SelectionTypes.QForm, SelectionObject.SelectionTypes.QForm);
			        }
		        }
		        return pCollection;
	        }
	        catch (Exception)
	        {
		        return null;
	        }
	        finally
	        {
		        myCurrentXMLVersion = null;
		        lDocument = null;
	        }
        }

        public TreeNodeCollection ReadViewSelection(byte[] pByteArray)
        {
            // Same layout for views under a views root: top-level folders are tagged NONE, and
            // root objects become View nodes.
            XmlDocument lDocument = null;
            try
            {
                MemoryStream lStream = new MemoryStream(pByteArray);
                lStream.Position = 0;

                // instantiate an XmlDocument object
                try
                {
                    // load the contents to the Xml object
                    lDocument = new XmlDocument();
                    lDocument.XmlResolver = null;
                    lDocument.Load(lStream);
                }
                catch (XmlException lException)
                {
                    lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage); 
                    MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
                    return null;
                }
                lStream.Close();

                TreeNode tn = new TreeNode("views");
                TreeNodeCollection pCollection = tn.Nodes;

                XmlNode lViewFoldersNode = lDocument.SelectSingleNode("views");
                if (lViewFoldersNode == null)
                {
                    return null;
                }

                XmlNodeList lFolderNodes = lViewFoldersNode.SelectNodes("folder");
                if (lFolderNodes != null)
                {
                    foreach (XmlNode lFolderNode in lFolderNodes)
                    {
                        readFolderNode(lFolderNode, pCollection, SelectionObject.SelectionTypes.ViewFolder, SelectionObject.SelectionTypes.NONE);
                    }
                }

                XmlNodeList lNodes = lViewFoldersNode.SelectNodes("object");
                if (lNodes != null)
                {
                    foreach (XmlNode lNode in lNodes)
                    {
                        readObjectNode(lNode, pCollection, SelectionObject.SelectionTypes.View, SelectionObject.SelectionTypes.View);
                    }
                }
                return pCollection;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                myCurrentXMLVersion = null;
                lDocument = null;
            }
        }

        public TreeNodeCollection ReadFieldSelection(byte[] pByteArray)
        {
            // Builds the field selection tree from a fields root and, as a side effect, fills
            // hFields with the fields of every fieldset through ScanFieldsetsRoot.
            XmlDocument lDocument = null;
            try
            {
                MemoryStream lStream = new MemoryStream(pByteArray);
                lStream.Position = 0;

                // instantiate an XmlDocument object
                try
                {
                    // load the contents to the Xml object
                    lDocument = new XmlDocument();
                    lDocument.XmlResolver = null;
                    lDocument.Load(lStream);
                }
                catch (XmlException lException)
                {
                    lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage);
                    MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
                    return null;
                }
                lStream.Close();

                TreeNode tn = new TreeNode("Fields");
                TreeNodeCollection pCollection = tn.Nodes;

                XmlNode lFieldFoldersNode = lDocument.SelectSingleNode("fields");
                // The scan runs before the null check, so a document without a fields root throws
                // inside ScanFieldsetsRoot and the outer catch returns null. Fieldsets already in
                // hFields keep their entries, because ScanFields adds only keys not yet present.
                ScanFieldsetsRoot(lFieldFoldersNode);
                if (lFieldFoldersNode == null)
                {
                    return null;
                }

                XmlNodeList lFolderNodes = lFieldFoldersNode.SelectNodes("folder");
                if (lFolderNodes != null)
                {
                    foreach (XmlNode lFolderNode in lFolderNodes)
                    {
                        readFolderNode(lFolderNode, pCollection, SelectionObject.SelectionTypes.FieldsetFolder, SelectionObject.SelectionTypes.NONE);
                    }
                }

                XmlNodeList fieldsetNodes = lFieldFoldersNode.SelectNodes("fieldset");
                if (fieldsetNodes != null)
                {
                    foreach (XmlNode fsNode in fieldsetNodes)
                    {
                        // Top-level fieldset nodes get image index and tag type NONE, so their
                        // objects get the enum value after NONE. Fieldsets inside folders get
                        // FieldsetFolder instead.
                        readFolderNode(fsNode, pCollection, SelectionObject.SelectionTypes.NONE, SelectionObject.SelectionTypes.NONE);
                    }
                }

                XmlNodeList lNodes = lFieldFoldersNode.SelectNodes("object");
                if (lNodes != null)
                {
                    foreach (XmlNode lNode in lNodes)
                    {
                        readObjectNode(lNode, pCollection, SelectionObject.SelectionTypes.Field, SelectionObject.SelectionTypes.Field);
                    }
                }
                return pCollection;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                myCurrentXMLVersion = null;
                lDocument = null;
            }
        }

        public ElementProductDefinition XMLByteArray2ProductDefinitionObject(byte[] pByteArray, String mytitle, Boolean hasDBB)
        {
	        // Parses a product definition and builds the element tree below a new
	        // ElementProductDefinition titled mytitle. Version 1.0 files are converted by
	        // readOldProductDefinitionNode and marked changed. Newer accepted versions go through
	        // readProductDefinitionNode, where hasDBB decides whether a failing repeating group
	        // aborts the load. Any failure returns null.
	        XmlDocument lDocument = null;
	        try
	        {
		        MemoryStream lStream = new MemoryStream(pByteArray);
		        lStream.Position = 0;

		        // instantiate an XmlDocument object
		        try
		        {
			        // load the contents to the Xml object
			        lDocument = new XmlDocument();
			        lDocument.XmlResolver = null;
			        lDocument.Load(lStream);
		        }
		        catch (XmlException lException)
		        {
			        lStream.Close();
                    String lMessage = Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + lException.Message;
                    Log(lMessage); 
			        MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
			        return null;
		        }
		        lStream.Close();

		        ElementProductDefinition lProductDefinition = new ElementProductDefinition(0, mytitle);

		        // The root element has to be ContentWizard.
		        XmlNode lContentWizardNode = lDocument.SelectSingleNode(CONTENT_WIZARD);
		        if (lContentWizardNode == null)
		        {
			        return null;
		        }

		        XmlAttribute lVersionAttribute = lContentWizardNode.Attributes[CONTENT_WIZARD_VERSION];
		        // validateVersion also sets myCurrentXMLVersion, which the 1.0 check below and the
		        // element readers rely on.
		        if (lVersionAttribute == null || !validateVersion(lVersionAttribute.Value))
		        {
                    String lMessage = Properties.Resources.MSG_UNSUPPORTED_VERSION;
                    Log(lMessage); 
			        MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR); 
			        return null;
		        }

                // A 1.0 file is regrouped into generated Selection groups. The user is told, and
                // the result is marked changed so that saving writes it in the newer format.
                // hasDBB plays no part in this path.
                if (myCurrentXMLVersion.Equals("1.0"))
                {
                    String lMessage = Properties.Resources.MSG_CONVERT_CONTENTWIZARD;
                    Log(lMessage);
                    MessageBox.Show(lMessage, C_PRODUCTDEFINITION_EDITOR, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    if (readOldProductDefinitionNode(lContentWizardNode, lProductDefinition) == true)
                    {
                        lProductDefinition.AmChanged = true;
                        return lProductDefinition;
                    }
                    else
                    {
                        return null;
                    }
                }

		        if (readProductDefinitionNode(lContentWizardNode, lProductDefinition, hasDBB) == true)
		        {
                    // changedDuringLoad is not set on this path; it keeps whatever value earlier
                    // validation left in it.
                    if (changedDuringLoad)
                    {
                      lProductDefinition.AmChanged = true;
                    }
			        return lProductDefinition;
		        }
		        else
		        {
			        return null;
		        }
	        }
	        catch (Exception)
	        {
		        return null;
	        }
	        finally
	        {
		        myCurrentXMLVersion = null;
		        lDocument = null;
	        }
        }

        #region semantic validations 
        /// <summary>
        /// Call back function to be used for validating the xml document
        /// in comination with a Xmleditcontrol instance
        /// Iterates through all the nodes and checks the validity of the elements
        /// when elements are invalid,
        /// it creates error entrys for the msg buffer
        /// and 
        /// sets the xfdlvalid attribute of the container -> product definition element to "false", so that this
        /// will affect a export to repository validation message as well.
        /// </summary>
        /// <param name="pProductDefinition"></param>
        /// <returns></returns>
        public bool ValidateProductDefinition(ElementProductDefinition pProductDefinition, TreeNodeCollection QFormCollection, TreeNodeCollection TBCollection, TreeNodeCollection ViewCollection, TreeNodeCollection FieldCollection, bool isDBBProj)
        {
            // changedDuringLoad is passed by reference through the whole recursive validation.
            bool intIsValid = ValidateProductDefinitionChildren(pProductDefinition, QFormCollection, TBCollection, ViewCollection, FieldCollection, isDBBProj, ref changedDuringLoad);

            // When a project was marked as changed during loading,
            // mark it (again) so the changed-message will be displayed
            if (changedDuringLoad)
            {
                pProductDefinition.AmChanged =true;
            }
            // save the current state of the project before validation
            bool intIsProjectValidBevorValidation = !pProductDefinition.InValid;
            // save the state of the project after validation
            pProductDefinition.InValid = !intIsValid;

            // The InValid flag from the file is compared with the new result. A definition that
            // was saved invalid and now validates triggers a notice and is marked changed, so the
            // valid attribute gets rewritten on the next save.
            if (!intIsProjectValidBevorValidation && !pProductDefinition.InValid)
            {
                MessageBox.Show(Properties.Resources.MSG_NO_LONGER_INVALID_CONTENTWIZARD, C_PRODUCTDEFINITION_EDITOR, 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                pProductDefinition.AmChanged = true;
            }

            return intIsValid;
        }


        /// <summary>
        /// Checks integrety of the product definition elements
        /// Must be called whenever the whole project is loaded to check references of elements which might
        /// have been deleted or renamed in the repository
        /// Sets boolean property InValid 
        /// </summary>
        /// <returns></returns>
        public bool ValidateProductDefinitionChildren(ElementBase pElement,
            TreeNodeCollection QFormCollection,
            TreeNodeCollection TBCollection,
            TreeNodeCollection ViewCollection,
            TreeNodeCollection FieldCollection,
            bool isDBBProj,
            ref bool changedDuringLoad)
        {
            // Validates pElement and then every descendant, depth first. A failing element does
            // not stop the walk, so every element gets its ErrorState and repair suggestion
            // updated. The result is false when any element scored below EQUALMATCH; a null
            // element counts as valid.
            bool pValid = true;


            if (pElement != null)
            {
                int result;

                // validate the element itself
                result = ValidateElement(pElement, QFormCollection, TBCollection, ViewCollection, FieldCollection, isDBBProj, ref changedDuringLoad);
                if (result != EQUALMATCH)
                {
					pValid = false;
                }

                // validate the children
                if (pElement.Children != null)
                {
                    foreach (ElementBase childlelement in pElement.Children)
                    {
                        if (!ValidateProductDefinitionChildren(childlelement, 
                            QFormCollection,
                            TBCollection,
                            ViewCollection,
                            FieldCollection,
                            isDBBProj,
                            ref changedDuringLoad))
                            pValid = false;
                    }
                }
            }

            return pValid; 
        }


        public int ValidateElement(ElementBase element,
            TreeNodeCollection QFormCollection,
            TreeNodeCollection TBCollection,
            TreeNodeCollection ViewCollection,
            TreeNodeCollection FieldCollection,
            bool isDBBProj,
            ref bool changedDuringLoad)
        {
            // Match scores from findInCollection, starting at EQUALMATCH. At the end, a condition
            // score that is not EQUALMATCH replaces the reference score, and the second operand's
            // score takes precedence over the first's.
            int ptreecomparevalue = EQUALMATCH;
            int conditioncomparevalue1 = EQUALMATCH;
            int conditioncomparevalue2 = EQUALMATCH;

			// Conditions are checked only when the element uses them and the project is not a DBB
			// project; otherwise both condition scores stay EQUALMATCH.
			if (element.UseCondition && !isDBBProj)
			{
                if (element.ConditionList.Count > 0)
                {
                    foreach (Condition cond in element.ConditionList)
                    {
                        if (cond.Operand1 != null)
                        {
                            // first operand has always a status field name
                            SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
                            // The first operand is looked up among Field nodes. pT receives the
                            // best-scoring node, or stays the blank object when nothing scores.
                            conditioncomparevalue1 = findInCollection(SelectionObject.SelectionTypes.Field, cond.Operand1.Name, cond.Operand1.Id, cond.Operand1.Path, FieldCollection, ref pT, NOMATCH);

                            if (conditioncomparevalue1 != EQUALMATCH)
                            {
                                cond.ErrorField1 = true;
                                switch (conditioncomparevalue1)
                                {
                                    // Name and path match but the id differs: the operand is
                                    // replaced by the repository's object, which carries the
                                    // current id, and the condition counts as valid.
                                    case EQUALNAMEPATH:
                                        cond.Operand1 = pT;
                                        cond.ErrorField1 = false;
                                        conditioncomparevalue1 = EQUALMATCH;
                                        break;
                                    // Partial matches that include the id only record a repair
                                    // suggestion and leave the error flag set. A name-only match
                                    // (4) falls to default and leaves no suggestion for operands.
                                    case EQUALID:
                                    case EQUALPATHID:
                                    case EQUALNAMEID:
                                        cond.RepairSuggestion1 = pT;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // On a full match the operand is replaced by the repository
                                // object. An empty operand name makes findInCollection report
                                // EQUALMATCH without searching, so the operand is then replaced by
                                // the blank object created above.
                                if ((pT != null))
                                {
                                    cond.Operand1 = pT;
                                }
                                cond.ErrorField1 = false;
                                cond.RepairSuggestion1 = null;
                            }
                        }

                        if (cond.Operand2 != null)
                            {
                                // Only a field on the right-hand side needs a lookup; literal
                                // text, number, date and time values are not checked.
                                if (cond.ValueField == 1)
                                {
                                    // syntax for status fields
                                    // @Questionnaire.Fieldset.Field
                                    SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
                                    pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
                                    conditioncomparevalue2 = findInCollection(SelectionObject.SelectionTypes.Field, cond.Operand2.Name,
                                                cond.Operand2.Id, cond.Operand2.Path, FieldCollection, ref pT, NOMATCH);
                                    if (conditioncomparevalue2 != EQUALMATCH)
                                    {
                                        cond.ErrorField2 = true;
                                        switch (conditioncomparevalue2)
                                        {
                                            case EQUALNAMEPATH:
                                                cond.Operand2 = pT;
                                                cond.ErrorField2 = false;
                                                conditioncomparevalue2 = EQUALMATCH;
                                                break;
                                            case EQUALID:
                                            case EQUALPATHID:
                                            case EQUALNAMEID:
                                                cond.RepairSuggestion2 = pT;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if ((pT != null))
                                        {
                                            cond.Operand2 = pT;
                                        }
                                        cond.ErrorField2 = false;
                                        cond.RepairSuggestion2 = null;

                                    }
                                }
                        }
                    }
                }
                else
                {
                    // An element that uses conditions but has none scores NOMATCH, which makes it
                    // invalid.
                    conditioncomparevalue1 = NOMATCH;
                }
            }


            // Validating the form selection of the product definition
			if (element is ElementProductDefinition)
			{
				SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
				ElementProductDefinition lCurrentElement = element as ElementProductDefinition;
				// The question form reference is looked up by name, id and path among QForm nodes.
				ptreecomparevalue = findInCollection(SelectionObject.SelectionTypes.QForm, lCurrentElement.QForm, lCurrentElement.QFormId,
                    lCurrentElement.QFormPath, QFormCollection, ref pT, NOMATCH);

				if (ptreecomparevalue != EQUALMATCH)
				{
					// ErrorState is 7 minus the score, so a name-and-id match (5) gives 2, an
					// id-only match (1) gives 6, and no match gives 7; larger values mean a weaker
					// match.
					lCurrentElement.ErrorState = EQUALMATCH - ptreecomparevalue;
					switch (ptreecomparevalue)
					{
						case EQUALMATCH:
						 	lCurrentElement.QFormId = pT.Id;
							break;
						// Name and path match but the id or gid differs: both are refreshed from
						// the repository and the reference counts as repaired.
						case EQUALNAMEPATH:
							lCurrentElement.QFormGid = pT.Gid;
							lCurrentElement.QFormId = pT.Id;
							lCurrentElement.ErrorState = 0;
							ptreecomparevalue = EQUALMATCH;
							break;
			            // Other partial matches, including a name-only match, store the found form
			            // as a repair suggestion and keep the error state. findInCollection never
			            // reports a path-only score of 2, so the only remaining case is NOMATCH.
			            case EQUALID :
            			case EQUALPATHID :
			            case EQUALNAME :
						case EQUALNAMEID :
							lCurrentElement.RepairSuggestion = pT;
							break;
						default:
							break;
					}
				}
			    else
			    {
				    // On a full match the id is refreshed. The exception is an empty form name,
				    // where findInCollection matched without searching and pT is still the blank
				    // object.
				    if ((!lCurrentElement.QForm.Equals(String.Empty)) && (pT != null))
				    {
					    lCurrentElement.QFormId = pT.Id;
				    }
					lCurrentElement.ErrorState = 0;
					lCurrentElement.RepairSuggestion = null;
                }
			}

			if (element is ElementSection)
			{
				SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
				ElementSection lCurrentElement = element as ElementSection;
				// Sections carry their own question form reference and are checked exactly like
				// the product definition's.
				ptreecomparevalue = findInCollection(SelectionObject.SelectionTypes.QForm, lCurrentElement.QForm, lCurrentElement.QFormId,
                    lCurrentElement.QFormPath, QFormCollection, ref pT, NOMATCH);

				if (ptreecomparevalue != EQUALMATCH)
				{
					lCurrentElement.ErrorState = EQUALMATCH - ptreecomparevalue;
					switch (ptreecomparevalue)
					{
						case EQUALMATCH:
						 	lCurrentElement.QFormId = pT.Id;
							break;
						case EQUALNAMEPATH:
							lCurrentElement.QFormGid = pT.Gid;
							lCurrentElement.QFormId = pT.Id;
							lCurrentElement.ErrorState = 0;
							ptreecomparevalue = EQUALMATCH;
							break;
			            case EQUALID :
            			case EQUALPATHID :
			            case EQUALNAME :
						case EQUALNAMEID :
							lCurrentElement.RepairSuggestion = pT;
							break;
						default:
							break;
					}
				}
			    else
			    {
				    if ((!lCurrentElement.QForm.Equals(String.Empty)) && (pT != null))
				    {
					    lCurrentElement.QFormId = pT.Id;
				    }
					lCurrentElement.ErrorState = 0;
					lCurrentElement.RepairSuggestion = null;
                }
			}

            if (element is ElementView)
            {
                SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
                ElementView lCurrentElement = element as ElementView;
                // Views are matched by title, id and path among View nodes. Besides the shared
                // repairs, a name match gets a path comparison that accepts a stored path missing
                // the found path's prefix.
                ptreecomparevalue = findInCollection(SelectionObject.SelectionTypes.View, lCurrentElement.ViewTitle, lCurrentElement.ViewId,
                    lCurrentElement.ViewPath, ViewCollection, ref pT, NOMATCH);

                if (ptreecomparevalue != EQUALMATCH)
                {
                    lCurrentElement.ErrorState = EQUALMATCH - ptreecomparevalue;
                    switch (ptreecomparevalue)
                    {
                        case EQUALMATCH:
                            lCurrentElement.ViewId = pT.Id;
                            break;
                        case EQUALNAMEPATH:
                            lCurrentElement.ViewGid = pT.Gid;
                            lCurrentElement.ViewId = pT.Id;
                            lCurrentElement.ErrorState = 0;
                            ptreecomparevalue = EQUALMATCH;
                            break;
                        case EQUALID:
                        case EQUALPATHID:
                            lCurrentElement.RepairSuggestion = pT;
                            break;
                        case EQUALNAME:
                        case EQUALNAMEID:
                            string fullview;
                            int len;
                            // When the stored path has no dot but the found one does, the found
                            // path is cut after the first dot plus one more character and compared
                            // ignoring case. For ab.cdef the first four characters are removed,
                            // leaving def. If the stored path is def, it is replaced by ab.cdef
                            // and the view counts as matched, with id and gid left unchanged. A
                            // dot at the very end removes the whole path, leaving an empty string.
                            if (!lCurrentElement.ViewPath.Contains(".") && (pT.Path.Contains(".")))
                            {
                              fullview = pT.Path;
                              int ind = fullview.IndexOf(".");
                              if (ind + 2 <= fullview.Length)
                              {
                                len = ind + 2;
                              }
                              else
                              {
                                len = fullview.Length;
                                ind = len;
                              }
                              ind = len;
                              fullview = fullview.Remove(0, ind);
                              if (fullview.Equals(lCurrentElement.ViewPath, StringComparison.OrdinalIgnoreCase))
                              {
                                lCurrentElement.ViewPath = pT.Path;
                                lCurrentElement.ErrorState = 0;
                                ptreecomparevalue = EQUALMATCH;
                                break;
                              }
                              else
                              {
                                lCurrentElement.RepairSuggestion = pT;
                                break;
                              }
                            }
                            else
                            {
                              lCurrentElement.RepairSuggestion = pT;
                              break;
                            }
                        default:
                            break;
                    }
                }
                else
                {
                    // An empty title means findInCollection did not search, so the id is only
                    // taken when a title exists.
                    if ((!lCurrentElement.ViewTitle.Equals(String.Empty)) && (pT != null))
                    {
                        lCurrentElement.ViewId = pT.Id;
                    }
                    lCurrentElement.ErrorState = 0;
                    lCurrentElement.RepairSuggestion = null;
                }
            }

            if (element is ElementTBReference)
			{
				SelectionObject pT = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
				ElementTBReference lCurrentElement = element as ElementTBReference;
				// Textblock references search with type Textblock. findInCollection treats rich
				// textblocks as the same type, so Rich is set afterwards from the found node's
				// actual type.
				SelectionObject.SelectionTypes ltnodetype = SelectionObject.SelectionTypes.Textblock;
				ptreecomparevalue = findInCollection(ltnodetype, lCurrentElement.TextblockReference, 
                    lCurrentElement.TextblockReferenceId, lCurrentElement.TextblockReferencePath, TBCollection, ref pT, NOMATCH);

				if (ptreecomparevalue != EQUALMATCH)
				{
					lCurrentElement.ErrorState = EQUALMATCH - ptreecomparevalue;
					switch (ptreecomparevalue)
					{
						case EQUALMATCH:
							lCurrentElement.TextblockReferenceId = pT.Id;
                            lCurrentElement.Rich = pT.SelectionType == SelectionObject.SelectionTypes.TextblockRich;

							break;
						case EQUALNAMEPATH:
							lCurrentElement.TextblockReferenceGid = pT.Gid;
							lCurrentElement.TextblockReferenceId = pT.Id;
							lCurrentElement.Rich = pT.SelectionType == SelectionObject.SelectionTypes.TextblockRich;
							lCurrentElement.ErrorState = 0;
							ptreecomparevalue = EQUALMATCH;
							break;
			            case EQUALID :
            			case EQUALPATHID :
							lCurrentElement.RepairSuggestion = pT;
							break;
                        case EQUALNAME:
                        case EQUALNAMEID:
                            string tmp;
                            int len;
                            // Same prefix comparison as for views. For stored path def and found
                            // path ab.cdef, the shortened found path equals the stored one, so the
                            // stored path becomes ab.cdef, Rich follows the found node, and the
                            // reference counts as matched.
                            if ((!lCurrentElement.TextblockReferencePath.Contains(".")) && pT.Path.Contains("."))
                            {
                                tmp = pT.Path;
                                int ind = tmp.IndexOf(".");
                                if (ind + 2 <= tmp.Length)
                                {
                                    len = ind + 2;
                                }
                                else
                                {
                                    len = tmp.Length;
                                    ind = len;
                                }
                                ind = len;
                                tmp = tmp.Remove(0, ind);
                                if (tmp.Equals(lCurrentElement.TextblockReferencePath, System.StringComparison.OrdinalIgnoreCase))
                                {
                                    lCurrentElement.TextblockReferencePath = pT.Path;
                                    lCurrentElement.ErrorState = 0;
                                    lCurrentElement.Rich = pT.SelectionType == SelectionObject.SelectionTypes.TextblockRich;
                                    ptreecomparevalue = EQUALMATCH;
                                    break;

                                }
                                else
                                {
                                    lCurrentElement.RepairSuggestion = pT;
                                    break;
                                }
                            }
                            else
                            {
                                lCurrentElement.RepairSuggestion = pT;
                                break;
                            }
						default:
							break;
					}
				}
			    else
			    {
				    if ((!lCurrentElement.TextblockReference.Equals(String.Empty)) && (pT != null))
				    {
					    lCurrentElement.TextblockReferenceId = pT.Id;
				    }
                    // With an empty reference name, pT is the blank NONE object, so Rich becomes
                    // false.
                    lCurrentElement.Rich = pT.SelectionType == SelectionObject.SelectionTypes.TextblockRich;

					lCurrentElement.ErrorState = 0;
					lCurrentElement.RepairSuggestion = null;
			    }
			}
			

            // Condition scores override the reference score, so an element with a valid reference
            // still fails when one of its condition operands does not match exactly.
            if (conditioncomparevalue1 != EQUALMATCH )
            {
                ptreecomparevalue = conditioncomparevalue1;
            }
			
			if (conditioncomparevalue2 != EQUALMATCH )
			{
                ptreecomparevalue = conditioncomparevalue2;
			}

            return ptreecomparevalue;
        }

        public void ClearUsedStructs()
        {
            // Clears AmUsed on every structure, record member and fieldset member, the root
            // included. Afterwards writeBackbone writes only what is marked used again, for
            // example by UpdateStructureDictionary, and writes no structures at all while the root
            // stays unmarked.
            foreach (KeyValuePair<String, StructureHashtableValue> structs in hStructuresWithID)
            {
              if (structs.Value != null)
              {
                structs.Value.AmUsed = false;
                if (structs.Value.myMemberTable != null)
                {
                  foreach (KeyValuePair<String, MemberHashtableValue> members in (structs.Value.myMemberTable))
                  {
                      members.Value.AmUsed = false;
                  }
                }
                if (structs.Value.myFieldsetTable != null)
                {
                  foreach (KeyValuePair<String, MemberHashtableValue> fieldsets in (structs.Value.myFieldsetTable))
                  {
                      fieldsets.Value.AmUsed = false;
                  }
                }
              }
            }
        }

        public void ClearStructureDictionary()
        {
            // Empties both structure maps so that ReadDataInput can run again without
            // duplicate-key failures. hFields and myRootId are left as they are.
            if (hStructures != null)
            {
                hStructures.Clear();
            }
            if (hStructuresWithID != null)
            {
                hStructuresWithID.Clear();
            }
        }

        // Mark all structures as used for which there is a valid path from the root
        // to isFs fs isFs==false for member field or recursion, else for field
        // fullname - the full path of the field or recursion member
        // isFs - false for member fields or recursion
        // length - offset to the end of the path
        public void UpdateStructureDictionary(String fullname, Boolean isFs, int length)
        {

            // Marks the root structure, the structure reached by the path, and the path's final
            // member as used. For Cust.Addr.Street with isFs true and length 2, the structure
            // reached through Cust is marked and its fieldset member Addr is flagged. For
            // Cust.Orders with isFs false and length 1, the structure of Cust is marked, its
            // record member Orders is flagged, and the structure that Orders points to is marked.
            // Intermediate structures along the path are not marked here.
            if ((myRootId != null) && hStructuresWithID.ContainsKey(myRootId) && (hStructuresWithID[myRootId] != null))
            {
                // root structure is set to used by definition
                // never clear it
                hStructuresWithID[myRootId].AmUsed = true;

                String[] split = fullname.Split(new char[] { '.' });
                String id = GetIdDsFromRoot(fullname, length, false);

                if ((id != null) && hStructuresWithID.ContainsKey(id) && (hStructuresWithID[id] != null))
                {
                    hStructuresWithID[id].AmUsed = true;

                    // When length equals the segment count, the walk stays at the root and the
                    // member is the first segment.
                    if (split.Length >= length)
                    {
                        String member = split[split.Length - length];
                        // we do only mark the field as used here;
                        // fieldsets not used will be cleared when writing the TD; their type structure
                        // is set to used after writing the TD
                        if (isFs)
                        {
                            // mark corresponding field of fieldset as used
                            if ((hStructuresWithID[id].myFieldsetTable != null) && hStructuresWithID[id].myFieldsetTable.ContainsKey(member) && (hStructuresWithID[id].myFieldsetTable[member] != null))
                            {
                                hStructuresWithID[id].myFieldsetTable[member].AmUsed = true;
                                return;
                            }
                        }
                        // keep recursion members; might contain invalid structures and are only set to
                        // used for valid ones
                        else
                        {
                            if ((hStructuresWithID[id].myMemberTable != null) && hStructuresWithID[id].myMemberTable.ContainsKey(member) && (hStructuresWithID[id].myMemberTable[member] != null))
                            {
                                hStructuresWithID[id].myMemberTable[member].AmUsed=true;
                            // type of record member is valid, mark resp. structure as used
                                bool isArray;
                            String type = getDataStructure(id, member, out isArray, false);
                            if (hStructuresWithID.ContainsKey(type) && (hStructuresWithID[type] != null))
                            {
                                hStructuresWithID[type].AmUsed=true;
                            }
                            return;
                        }
                    }
                    }
                }
            }
           
        }

        public Byte[] ProductDefinitionObject2XMLByteArray(ElementProductDefinition pProductDefinitionElement, Byte[] DataInputXml)
        {
	        try
	        {
		        if (pProductDefinitionElement != null)
		        {
			        // create a new Xml writer instance
			        XmlWriterSettings settings = new XmlWriterSettings();
			        // Each element is indented, and each attribute goes on its own line.
			        settings.Indent = true;
			        settings.NewLineOnAttributes = true;
			        settings.Encoding = Encoding.UTF8;

			        MemoryStream lMemoryStream = new MemoryStream();
			        using (XmlWriter lWriter = XmlWriter.Create(lMemoryStream, settings))
			        {
				        // Counts written elements by kind as writeChild goes.
				        conversionInfo lInfo = new conversionInfo();
				        // start with the document
				        lWriter.WriteStartDocument();
				        System.Diagnostics.FileVersionInfo fileInfo = 
					        System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				        // The comment records the file version of the executing assembly.
				        lWriter.WriteComment(" Created by Content Wizard Editor version " + fileInfo.FileVersion + " ");

				        // DataInputXml is only tested for null further down, where it decides
				        // whether the backbone element is written.
				        writeChild(pProductDefinitionElement, lWriter, lInfo, DataInputXml);
			        }
			        // An XmlWriter with Encoding.UTF8 writes the three-byte UTF-8 byte order mark
			        // first, and the copy starts after it. Disposing the writer at the end of the
			        // using block flushes it without closing the MemoryStream, since CloseOutput
			        // defaults to false, so Length and Read still work here.
			        byte[] lXmlArray = new byte[lMemoryStream.Length-3];
			        lMemoryStream.Position = 3; // do not write xml starting BOM
			        lMemoryStream.Read(lXmlArray, 0, (int)lMemoryStream.Length-3);
			        lMemoryStream.Close();
			        return lXmlArray;
		        }
		        else
		        {
			        return null;
		        }
	        }
	        catch (Exception lException)
	        {
                // Exceptions rethrown by writeChild land here. A failing condition first shows its
                // own message in WriteCondition, so the user sees two message boxes before null is
                // returned.
                MessageBox.Show(Properties.Resources.MSG_UNEXPECTED_ERROR_WRITING_XML + ": " + lException.Message, C_PRODUCTDEFINITION_EDITOR);
		        return null;
	        }
        }
        #endregion

        // helpers

        private void writeChildren(ElementBase[] pChilderen, XmlWriter pWriter, conversionInfo pInfo, Byte[] DataInputXml)
        {
            // A null child array writes nothing.
            if (pChilderen != null)
            {
                foreach (ElementBase child in pChilderen)
                {
                    writeChild(child, pWriter, pInfo, DataInputXml);
                }
            }
        }

        /// <summary>
        /// Each element kind bumps its counter in conversionInfo. Any exception while writing a
        /// child is passed on to the caller.
        /// </summary>
        private void writeChild(ElementBase pChild, XmlWriter pWriter, conversionInfo pInfo, Byte[] DataInputXml)
        {
            if (pChild != null)
            {
                try
                {
                    // The product definition itself is not counted, and element kinds not listed
                    // here are skipped without output.
                    if (pChild is ElementProductDefinition)
                    {
    		            writeProductDefinition(pChild as ElementProductDefinition, pWriter, pInfo, DataInputXml);
                    }
                    else if (pChild is ElementSection)
                    {
                        writeSection(pChild as ElementSection, pWriter, pInfo);
                        pInfo.sectionCounter++;
                    }
                    else if (pChild is ElementGroup)
                    {
                        writeGroup(pChild as ElementGroup, pWriter, pInfo);
                        pInfo.groupCounter++;
                    }
                    else if (pChild is ElementRepeatingGrp)
                    {
                        writeRepeatingGroup(pChild as ElementRepeatingGrp, pWriter, pInfo);
                        pInfo.repeatingGroupCounter++;
                    }
                    else if (pChild is ElementView)
                    {
                        writeView(pChild as ElementView, pWriter, pInfo);
                        pInfo.viewCounter++;
                    }
                    else if (pChild is ElementTBReference)
                    {
                        writeTBReference(pChild as ElementTBReference, pWriter, pInfo);
                        pInfo.textblockCounter++;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        private void writePropertyCriterium(XmlWriter pWriter, String pItemID, String pCriterium, String pGid, String pId, String pPath,
            Boolean pRich, String pAnswerField, Boolean isAnswerField, String pFilter)
        {
            // Properties element of textblock references and views. Gid, id and path are always
            // written, possibly empty. The answer field appears only when enabled and non-empty,
            // rich only as y when set, and the filter only when non-empty; this matches the
            // readers' defaults of an empty string or false.
            pWriter.WriteStartElement(PROPERTIES);
            pWriter.WriteAttributeString(PROPERTIES_ITEMID, pItemID);
            pWriter.WriteAttributeString(PROPERTY_CRITERIUM, pCriterium);
            pWriter.WriteAttributeString(PROPERTY_GID, pGid);
            pWriter.WriteAttributeString(PROPERTY_ID, pId);
            pWriter.WriteAttributeString(PROPERTY_PATH, pPath);
            if (isAnswerField && (pAnswerField != String.Empty) && (pAnswerField != null))
            {
                pWriter.WriteAttributeString(PROPERTIES_ANSWERFIELD, pAnswerField);
            }
            if (pRich)
            {
                pWriter.WriteAttributeString(RICH, "y");
            }

            if (!String.IsNullOrEmpty(pFilter))
            {
                pWriter.WriteAttributeString(PROPERTY_FILTER, pFilter);
            }

            pWriter.WriteEndElement();
        }

        private void writePropertyIdPath(XmlWriter pWriter, String pId, String pPath)
        {
            pWriter.WriteStartElement(PROPERTIES);
            pWriter.WriteAttributeString(PROPERTY_ID, pId);
            pWriter.WriteAttributeString(PROPERTY_PATH, pPath);
            pWriter.WriteEndElement();
        }

        private void writeProperties(XmlWriter pWriter, 
            String pItemID, 
            String pCriterium,
            String pQForm, 
            String pQFormGid, 
            String pQFormid, 
            String pQFormPath, 
            String dataInputName, 
            String dataInputId, 
            String pAnswerField,
            Boolean isAnswerField)
        {
            // Properties element of the product definition, sections and groups. An empty
            // criterium is left out, and readCriterium then returns showall. The question form
            // attributes are always written; the data input id and name only when a name is set
            // and the backbone root is marked used.
            pWriter.WriteStartElement(PROPERTIES);
            pWriter.WriteAttributeString(PROPERTIES_ITEMID, pItemID);
            if (pCriterium != "")
            {
                pWriter.WriteAttributeString(PROPERTY_CRITERIUM, pCriterium);
            }
            pWriter.WriteAttributeString(PROPERTY_QFORM, pQForm);
            pWriter.WriteAttributeString(PROPERTY_QFORMGID, pQFormGid);
            pWriter.WriteAttributeString(PROPERTY_QFORMID, pQFormid);
            pWriter.WriteAttributeString(PROPERTY_QFORMPATH, pQFormPath);

            // The data input reference depends on the root's AmUsed flag. A definition whose root
            // was never marked again after ClearUsedStructs is saved without its data input name
            // and id.
            if ((dataInputName != String.Empty) && databackboneIsUsed())
            {
                pWriter.WriteAttributeString(PROPERTY_DATAINPUT_ID, dataInputId);
                pWriter.WriteAttributeString(PROPERTY_DATAINPUT_NAME, dataInputName);
            }
            if (isAnswerField && (pAnswerField != String.Empty) && (pAnswerField != null))
            {
                pWriter.WriteAttributeString(PROPERTIES_ANSWERFIELD, pAnswerField);
            }
            pWriter.WriteEndElement();
        }

        private Boolean databackboneIsUsed()
        {
            // True only when a root id is known, its structure is loaded, and that structure is
            // marked used.
            return ((hStructuresWithID != null) && (myRootId != String.Empty) && hStructuresWithID.ContainsKey(myRootId) && hStructuresWithID[myRootId].AmUsed);
        }

        private void writeDisplayProperties(XmlWriter pWriter, String pDisplayName, String pDisplayDescription)
        {
            // The display name is always written as an attribute, and a non-empty description as
            // CDATA text in a child element; readProductDefinitionNode reads the child's InnerText
            // back.
            pWriter.WriteStartElement(DISPLAYPROPERTIES);
            pWriter.WriteAttributeString(PROPERTY_DISPLAYNAME, pDisplayName);
            if (pDisplayDescription != "")
            {
                pWriter.WriteStartElement(PROPERTY_DISPLAYDESCRIPTION);
                // WriteCData throws when the text contains the CDATA end sequence ]]>. The
                // exception reaches ProductDefinitionObject2XMLByteArray, which shows a message
                // and returns null.
                pWriter.WriteCData(pDisplayDescription);
                pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();
        }

        private void writeQuestionDisplayProperties(XmlWriter pWriter, String pQuestionText)
        {
            // The displayproperties element is written even when the question is empty, and then
            // has no question child; the readers then leave QuestionText at its default.
            pWriter.WriteStartElement(DISPLAYPROPERTIES);
            if (pQuestionText != "")
            {
                pWriter.WriteStartElement(PROPERTY_DISPLAYQUESTION);
                pWriter.WriteCData(pQuestionText);
                pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();
        }

        private void writeSections(XmlWriter pWriter, String pSelectionMin, String pSelectionMax)
        {
            // Writes a sections element with only the bounds that are non-empty.
            pWriter.WriteStartElement(SECTIONS);
            if (pSelectionMin != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMIN, pSelectionMin);
            }
            if (pSelectionMax != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMAX, pSelectionMax);
            }
            pWriter.WriteEndElement();
        }

        private void writeItems(XmlWriter pWriter, String pGroupType, String pSelectionMin, String pSelectionMax)
        {
            // Select element of a group. pGroupType holds the tag sections or textblocks and is
            // written as grouptype, which readGroupType compares with textblocks; empty bounds are
            // omitted.
            pWriter.WriteStartElement(SELECT);
            if (pGroupType != "")
            {
                pWriter.WriteAttributeString(GROUPTYPE, pGroupType);
            }
            if (pSelectionMin != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMIN, pSelectionMin);
            }
            if (pSelectionMax != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMAX, pSelectionMax);
            }
            pWriter.WriteEndElement();

        }

        private void writeTextBlocks(XmlWriter pWriter, String pSelectionMin, String pSelectionMax)
        {
            // Textblocks counterpart of writeSections; empty bounds are omitted.
            pWriter.WriteStartElement(TEXTBLOCKS);
            if (pSelectionMin != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMIN, pSelectionMin);
            }
            if (pSelectionMax != "")
            {
                pWriter.WriteAttributeString(PROPERTY_SELECTIONMAX, pSelectionMax);
            }
            pWriter.WriteEndElement();
        }

        // write the field using all four attributes
        public void writeExpressionField(XmlWriter pWriter, SelectionObject field)
        {
            // Writes a field reference with name, set (the field's path), id and gid. A null field
            // still writes all four attributes empty, so readExpressionAsField, which needs name
            // and set, reads it back as a field with empty values rather than null.
            if (field != null)
            {
                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_FIELD);
                pWriter.WriteAttributeString(EXPRESSION_FIELD_NAME, field.Name);
                pWriter.WriteAttributeString(EXPRESSION_FIELD_SET, field.Path);
                pWriter.WriteAttributeString(EXPRESSION_FIELD_ID, field.Id);
                pWriter.WriteAttributeString(EXPRESSION_FIELD_GID, field.Gid);
                pWriter.WriteEndElement();
            }
            else
            {
                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_FIELD);
                pWriter.WriteAttributeString(EXPRESSION_FIELD_NAME, "");
                pWriter.WriteAttributeString(EXPRESSION_FIELD_SET, "");
                pWriter.WriteAttributeString(EXPRESSION_FIELD_ID, "");
                pWriter.WriteAttributeString(EXPRESSION_FIELD_GID, "");
                pWriter.WriteEndElement();
            }

        }
        private void writeExpressionDate(XmlWriter pWriter, DateTime pDate)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_DATE);
            // The date goes into element text, not into the value attribute, and
            // readExpressionAsDate parses the trimmed InnerText with the same format.
            pWriter.WriteValue(pDate.ToString(C_DATE_FORMAT));
            pWriter.WriteEndElement();
        }

        private void writeExpressionTime(XmlWriter pWriter, DateTime time)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_TIME);
            // The time goes into element text and is parsed back by readExpressionAsTime with the
            // same format.
            pWriter.WriteValue(time.ToString(C_TIME_FORMAT));
            pWriter.WriteEndElement();
        }

        private void writeExpressionNumber(XmlWriter pWriter, decimal pDecimal)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_NUMBER);
            pWriter.WriteStartAttribute(EXPRESSION_VALUE);
            // WriteValue formats the decimal invariantly, for example 1234.5 without grouping.
            // readExpressionAsNumber parses it with the en-GB culture, allowing a leading sign and
            // a decimal point, which accepts that form.
            pWriter.WriteValue(pDecimal);
            pWriter.WriteEndAttribute();
            pWriter.WriteEndElement();
        }

        private void writeExpressionText(XmlWriter pWriter, String pText)
        {
            pWriter.WriteStartElement(EXPRESSION);
            pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_TEXT);
            // Text goes into CDATA and comes back through InnerText in readExpressionAsText.
            pWriter.WriteCData(pText);
            pWriter.WriteEndElement();
        }


        /// <summary>
        /// Layout is condition(value=data type) &gt; operation(value=operator) &gt; operand lhs
        /// (field) and operand rhs (field or literal). readCondition expects the same nesting.
        /// Exceptions are rethrown after the message, and writeChild passes them on.
        /// </summary>
        private void WriteCondition(XmlWriter pWriter, Condition cond)
        {
            try
            {
                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_CONDITION);
                // The condition's data type becomes the value attribute. A ConditionType outside
                // the four known ones writes no value; readExpressionAsCondition then returns null
                // without an operation node, and readCondition flags both fields as errors.
                if (cond.ConditionType == (int)Condition.Type.String)
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_TEXT);
                }
                if (cond.ConditionType == (int)Condition.Type.Numeric)
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_NUMBER);
                }
                if (cond.ConditionType == (int)Condition.Type.Date)
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_DATE);
                }
                if (cond.ConditionType == (int)Condition.Type.Time)
                {
                    pWriter.WriteAttributeString(EXPRESSION_VALUE, EXPRESSION_TYPE_TIME);
                }

                pWriter.WriteStartElement(EXPRESSION);
                pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_OPERATION);
                // The operator's XmlRepresentation is stored as the value, and readCondition
                // rebuilds the operator from that string.
                pWriter.WriteAttributeString(EXPRESSION_VALUE, cond.GroupToggleOperator.XmlRepresentation);

                pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_LHS);
                writeExpressionField(pWriter, cond.Operand1);
                pWriter.WriteEndElement();

                pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                pWriter.WriteAttributeString(EXPRESSION_OPERATOR_TYPE, EXPRESSION_OPERATOR_RHS);
                // A field on the right-hand side wins over any literal. With neither a field nor a
                // known type, the rhs operand element stays empty and the reader finds no
                // right-hand expression.
                if (cond.ValueField == 1)
                {
                    writeExpressionField(pWriter, cond.Operand2);
                }
                else if (cond.ConditionType == (int)Condition.Type.String)
                {
                    writeExpressionText(pWriter, cond.TextValue);
                }
                else if (cond.ConditionType == (int)Condition.Type.Numeric)
                {
                    writeExpressionNumber(pWriter, cond.NumberValue);
                }
                else if (cond.ConditionType == (int)Condition.Type.Date)
                {
                    writeExpressionDate(pWriter, cond.DateValue);
                }
                else if (cond.ConditionType == (int)Condition.Type.Time)
                {
                    writeExpressionTime(pWriter, cond.TimeValue);
                }

                // Closes the rhs operand, the operation and the condition, in that order.
                pWriter.WriteEndElement();

                pWriter.WriteEndElement();

                pWriter.WriteEndElement();
            }
            catch (Exception lException)
            {
                MessageBox.Show(Properties.Resources.MSG_UNEXPECTED_ERROR_WRITING_CONDITION + ": " + lException.Message, C_PRODUCTDEFINITION_EDITOR);
                throw;
            }
        }

        public void WriteConditions(XmlWriter pWriter, ElementBase element)
        {
            if (element.UseCondition == true)
            {
                {
                    // The conditions are wrapped in an attribute element typed show or hide. Any
                    // ShowHide other than 0 or 1 writes no type, and readConditions, which selects
                    // by type, then finds no condition.
                    pWriter.WriteStartElement(ATTRIBUTE);
                    if (element.ShowHide == 0)
                    {
                        pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_SHOW);
                    }
                    else if (element.ShowHide == 1)
                    {
                        pWriter.WriteAttributeString(ATTRIBUTE_TYPE, ATTRIBUTE_TYPE_HIDE);
                    }

                    // One condition is written directly; none or several go inside a logical
                    // expression, each within an operand element. With an empty list the logical
                    // expression is empty; readConditions reads that as UseCondition without
                    // conditions, which ValidateElement scores NOMATCH.
                    if (element.ConditionList.Count == 1)
                    {
                        WriteCondition(pWriter, element.ConditionList[0]);
                    }
                    else
                    {
                        pWriter.WriteStartElement(EXPRESSION);
                        pWriter.WriteAttributeString(EXPRESSION_TYPE, EXPRESSION_TYPE_LOGICAL);
                        if (element.ConditionAnd == true)
                        {
                            pWriter.WriteAttributeString(EXPRESSION_VALUE, ATTRIBUTE_TYPE_AND);
                        }
                        else
                        {
                            pWriter.WriteAttributeString(EXPRESSION_VALUE, ATTRIBUTE_TYPE_OR);
                        }
                        foreach (Condition cond in element.ConditionList)
                        {
                            pWriter.WriteStartElement(EXPRESSION_OPERATOR_OPERAND);
                            WriteCondition(pWriter, cond);
                            pWriter.WriteEndElement();
                        }
                        pWriter.WriteEndElement();
                    }
                    pWriter.WriteEndElement();
                }
            }
        }

        private String getSelectionsMin(int minSections)
        {
            // Negative values give an empty string, and the attribute is omitted. readSelection
            // turns only 1 back into 1 and reads every other value as 0, so a minimum of 2 is
            // written as 2 but read back as 0.
            if (minSections >= 0)
            {
                return minSections.ToString();
            }
            return "";
        }

        private String getSelectionsMax(int maxSections)
        {
            // -1 becomes None and 1 stays 1; any other value gives an empty string and no
            // attribute. readSelection turns None and a missing value into -1 and every other
            // value into 1, so a maximum of 3 is saved without an attribute and reads back as -1.
            if (maxSections == -1)
            {
                return "None";
            }
            if (maxSections == 1)
            {
                return "1";
            }
            return "";
        }

        private String getCriterium(Boolean mandatory, Boolean defaultselect)
        {
            // Mandatory wins over default select, and an element that is neither is Optional. The
            // readers compare these words ignoring case.
            if (mandatory)
            {
                return PROPERTIES_CRITERIUM_MANDATORY;
            }

            if (!mandatory && !defaultselect)
            {
                return PROPERTIES_CRITERIUM_OPTIONAL;
            }

            if (defaultselect)
            {
                return PROPERTIES_CRITERIUM_DEFAULTSELECT;
            }

            return "";
        }

        // by definition first node is ProductDefinition
        private void writeProductDefinition(ElementProductDefinition productdefinition, XmlWriter pWriter, conversionInfo pInfo, Byte[] DataInputXml)
        {
            // write the element
            pWriter.WriteStartElement(CONTENT_WIZARD);
            // The version is computed from the whole tree before any child is written.
            pWriter.WriteStartAttribute(CONTENT_WIZARD_VERSION);
            pWriter.WriteValue(determineVersionNumber(productdefinition));
            pWriter.WriteEndAttribute();
			pWriter.WriteStartAttribute(CONTENT_WIZARD_VALID);
			// Written as an XML boolean, true or false; readProductDefinitionNode compares it with
			// true ignoring case.
			pWriter.WriteValue(!productdefinition.InValid);
			pWriter.WriteEndAttribute();

            // Writing assigns missing item ids to the model itself, so saving can change the
            // element tree; sections, groups, textblock references and views do the same below.
            if (productdefinition.CWID.Equals(""))
            {
                productdefinition.CWID = productdefinition.generateNewID();
            }
            writeProperties(pWriter, productdefinition.CWID, productdefinition.ShowSelectionForm, 
              productdefinition.QForm, productdefinition.QFormGid, productdefinition.QFormId, productdefinition.QFormPath, 
              productdefinition.DataInputName, productdefinition.DataInputId, String.Empty, false);

            writeDisplayProperties(pWriter, productdefinition.DisplayName, productdefinition.DisplayDescription);
            // write necessary data structures
            if (DataInputXml != null)
            {
                // The backbone is written after the display properties and before the children,
                // and only when data input XML was supplied.
                writeBackbone(pWriter);
            }
            writeChildren(productdefinition.Children, pWriter, pInfo, DataInputXml);
            pWriter.WriteEndElement();
        }

        private void writeBackbone(XmlWriter pWriter)
        {
            pWriter.WriteStartElement(BACKBONE);
            pWriter.WriteStartAttribute(VERSION);
            // The backbone is written as version 1.0, one of the two versions ReadDataInput
            // accepts.
            pWriter.WriteValue("1.0");
            pWriter.WriteEndAttribute();
            // Throws when the root id has no entry, for example when no data input was read;
            // ProductDefinitionObject2XMLByteArray then shows a message and returns null. With an
            // unmarked root, the backbone element stays empty.
            if (hStructuresWithID[myRootId].AmUsed)
            {
              writeBackboneStructures(pWriter);
              // write node with root reference
              pWriter.WriteStartElement(ROOT_NODE);
              pWriter.WriteStartAttribute(STRUCTURE_ID);
              pWriter.WriteValue(myRootId);
              pWriter.WriteEndAttribute();
              pWriter.WriteEndElement();
            }
            pWriter.WriteEndElement();
        }

        private void writeBackboneStructures(XmlWriter pWriter)
        {
            // Every stored structure is considered, imported ones included; writeBackboneStructure
            // skips those not marked used.
            foreach (String structuresKey in hStructuresWithID.Keys)
            {
                writeBackboneStructure(structuresKey, pWriter);
            }
        }

        private void writeBackboneStructure(String key, XmlWriter pWriter)
        {
            // Each structure is written with its dictionary key as id, so imported structures keep
            // their postfix, such as S.Lib, or the import id for an imported root. The record
            // member references in writeMembers keep the same postfixed ids, so references within
            // the written backbone stay consistent.
            StructureHashtableValue tabvalue = findDataInputStructureWithID(key);
            
            if ((tabvalue != null) && tabvalue.AmUsed)
            {
                pWriter.WriteStartElement(STRUCTURE);
                pWriter.WriteStartAttribute(NAME);
                pWriter.WriteValue(tabvalue.MyName);
                pWriter.WriteEndAttribute();
                pWriter.WriteStartAttribute(ID);
                pWriter.WriteValue(key);
                pWriter.WriteEndAttribute();
                // members
                writeMembers(tabvalue.myMemberTable, pWriter);

                // field sets
                writeFieldSets(tabvalue.myFieldsetTable, pWriter);
                pWriter.WriteEndElement();
            }
        }

        private void writeMembers(Dictionary<String, MemberHashtableValue> memberTable, XmlWriter pWriter)
        {
            // the dictionary keeps the order of the members;
            // no order attribute in XML needed any more because of this
            foreach (String memberKey in memberTable.Keys)
            {
                // Only members marked used are written. An array member gets type ARRAY and a
                // nested element typed RECORD that holds the record id; a single member gets type
                // RECORD and the record-id attribute directly. The record id keeps its import
                // postfix.
                if (memberTable[memberKey].AmUsed)
                {
                    MemberHashtableValue tuple = memberTable[memberKey];
                    String memberId = tuple.TypeOrId;
                    Boolean isArray = tuple.IsArray;
                    pWriter.WriteStartElement(MEMBER);
                    pWriter.WriteStartAttribute(NAME);
                    pWriter.WriteValue(memberKey);
                    pWriter.WriteEndAttribute();
                    pWriter.WriteStartAttribute("type");
                    if (isArray)
                    {
                        pWriter.WriteValue("ARRAY");
                        pWriter.WriteStartElement(ELEMENT);
                        pWriter.WriteStartAttribute("type");
                        pWriter.WriteValue("RECORD");
                        pWriter.WriteEndAttribute();
                        pWriter.WriteStartAttribute(RECORD_ID);
                        pWriter.WriteValue(memberId);
                        pWriter.WriteEndAttribute();
                        pWriter.WriteEndElement();
                    }
                    else
                    {
                        pWriter.WriteValue("RECORD");
                        pWriter.WriteEndAttribute();
                        pWriter.WriteStartAttribute(RECORD_ID);
                        pWriter.WriteValue(memberId);
                        pWriter.WriteEndAttribute();

                    }
                    pWriter.WriteEndElement();
                }
            }
        }

        private void writeFieldSets(Dictionary<String, MemberHashtableValue> fieldSetTable, XmlWriter pWriter)
        {

                // the dictionary keeps the order of the members;
                // no order attribute in XML needed any more because of this
                foreach (String memberKey in fieldSetTable.Keys)
                {
                  
                    if (fieldSetTable[memberKey].AmUsed)
                    {
                      MemberHashtableValue tuple = fieldSetTable[memberKey];
                            String memberId = tuple.TypeOrId;
                            Boolean isArray = tuple.IsArray;

                            // strip postfix
                            int typelen = memberId.IndexOf(".");
                            // Fieldset types drop everything from the first dot, so Address.Lib is
                            // written as Address, and a type name that itself contains a dot loses
                            // the rest of its name too. ScanMembers adds the postfix back when the
                            // backbone is read with one.
                            if (typelen != (-1))
                            {
                                memberId = memberId.Substring(0, typelen);
                            }

                            pWriter.WriteStartElement(MEMBER);
                            pWriter.WriteStartAttribute(NAME);
                            pWriter.WriteValue(memberKey);
                            pWriter.WriteEndAttribute();
                            pWriter.WriteStartAttribute("type");
                            if (isArray)
                            {
                                pWriter.WriteValue("ARRAY");
                                pWriter.WriteStartElement(ELEMENT);
                                pWriter.WriteStartAttribute("type");
                                pWriter.WriteValue("FIELDSET");
                                pWriter.WriteEndAttribute();
                                pWriter.WriteStartAttribute(FIELDSET_TYPE);
                                pWriter.WriteValue(memberId);
                                pWriter.WriteEndAttribute();
                                pWriter.WriteEndElement();
                            }
                            else
                            {
                                pWriter.WriteValue("FIELDSET");
                                pWriter.WriteEndAttribute();
                                pWriter.WriteStartAttribute(FIELDSET_TYPE);
                                pWriter.WriteValue(memberId);
                                pWriter.WriteEndAttribute();

                            }
                            pWriter.WriteEndElement();

                    }
                }

        }

        private void writeSection(ElementSection section, XmlWriter pWriter, conversionInfo pInfo)
        {
            // write element start tag
            pWriter.WriteStartElement(ELEMENT);
            // Section output order: the element with name and elementtype, question display
            // properties, properties, the conditions attribute, then the child elements. The
            // readers select children by name, so reading does not depend on this order.
            pWriter.WriteAttributeString(NAME, section.Name);
            pWriter.WriteAttributeString(TYPE, SECTION);

            if (section.SectionID.Equals(""))
            {
                section.SectionID = section.generateNewID();
            }

            writeQuestionDisplayProperties(pWriter, section.QuestionText);
            writeProperties(pWriter, section.SectionID, 
              getCriterium(section.Mandatory, section.DefaultSelect), 
              section.QForm, section.QFormGid, section.QFormId, section.QFormPath, "", "", section.AnswerField, true);
            
            // write conditions
            WriteConditions(pWriter, section); 

            writeChildren(section.Children, pWriter, pInfo, null);
            // write element end tag
            pWriter.WriteEndElement();
        }

        private void writeGroup(ElementGroup group, XmlWriter pWriter, conversionInfo pInfo)
        {
            // write element start tag
            pWriter.WriteStartElement(ELEMENT);
            pWriter.WriteAttributeString(NAME, group.Name);
            pWriter.WriteAttributeString(TYPE, GROUP);

            writeQuestionDisplayProperties(pWriter, group.QuestionText);

            // The bounds are converted by getSelectionsMin and getSelectionsMax, which keep only 1
            // and -1 as maxima and only non-negative minima.
            int maxSections = group.MaxItems;
            int minSections = group.MinItems;
            if (group.GroupID.Equals(""))
            {
                group.GroupID = group.generateNewID();
            }
            writeProperties(pWriter, group.GroupID, 
                getCriterium(group.Mandatory, group.DefaultSelect),
              String.Empty, String.Empty, String.Empty, String.Empty, "", "", group.AnswerField, true);

            // write conditions
            WriteConditions(pWriter, group); 

            // A SECTIONS group writes sections; any other group type, NONE included, writes
            // textblocks.
            String lSelectTag = (group.grpType == ElementGroup.GroupType.SECTIONS ? SECTIONS : TEXTBLOCKS);
            writeItems(pWriter, lSelectTag, getSelectionsMin(minSections), getSelectionsMax(maxSections));
            writeChildren(group.Children, pWriter, pInfo, null);
            // write element end tag
            pWriter.WriteEndElement();
        }

        private void writeRepeatingGroup(ElementRepeatingGrp group, XmlWriter pWriter, conversionInfo pInfo)
        {
            // write element start tag
            pWriter.WriteStartElement(ELEMENT);
            pWriter.WriteAttributeString(NAME, group.Name);
            pWriter.WriteAttributeString(NAME_DISPLAY, group.DataInputDisplayName);
            pWriter.WriteAttributeString(TYPE, LIST);

            // The data input member type is written as the enum's integer value.
            int lDITypeAsInt = (int)group.DataInputMemberType;

            pWriter.WriteStartElement(PROPERTIES);
            pWriter.WriteAttributeString(PROPERTIES_ITEMID, group.ItemID);
            // A repeating group is always written as Mandatory, and its data input id, member name
            // and path are always written, possibly empty.
            pWriter.WriteAttributeString(PROPERTY_CRITERIUM, PROPERTIES_CRITERIUM_MANDATORY);
            pWriter.WriteAttributeString(PROPERTY_DATAINPUT_ID, group.DataInputMemberId);
            pWriter.WriteAttributeString(PROPERTY_DATAINPUT_MEMBER, group.DataInputName);
            pWriter.WriteAttributeString(PROPERTY_DATAINPUT_PATH, group.DataInputPath);
            if (!group.DataInputDefinedAs.Equals(String.Empty))
            {
              string fsType = group.DataInputDefinedAs;
              // The import postfix is cut at the first dot, so Address.Lib is saved as Address;
              // readRepeatingGroupNode adds a postfix back from the structure found through the
              // group's name.
              if (fsType.Contains("."))
              { 
                fsType = fsType.Substring(0, fsType.IndexOf("."));
              }
              pWriter.WriteAttributeString(PROPERTY_DATAINPUT_FIELDSETTYPE, fsType);
            }
            pWriter.WriteAttributeString(PROPERTY_DATAINPUT_DITYPE, lDITypeAsInt.ToString());
            pWriter.WriteEndElement();
            writeChildren(group.Children, pWriter, pInfo, null);
            // write element end tag
            pWriter.WriteEndElement();
        }

        private void writeTBReference(ElementTBReference tbreference, XmlWriter pWriter, conversionInfo pInfo)
        {
            // get the information for this element
            pWriter.WriteStartElement(ELEMENT);
            pWriter.WriteAttributeString(NAME, tbreference.TextblockReference);
            pWriter.WriteAttributeString(TYPE, TEXTBLOCK);
            // Editable is written as Y or N; readEditable accepts any value starting with y in
            // either case.
            pWriter.WriteAttributeString(PROPERTY_EDITABLE, tbreference.Editable ? "Y" : "N");
            if (tbreference.TBID.Equals(""))
            {
                tbreference.TBID = tbreference.generateNewID();
            }

            // write the question display properties
            writeQuestionDisplayProperties(pWriter, tbreference.QuestionText);

            // The answer field is enabled for textblock references, and no filter is written.
            writePropertyCriterium(pWriter, tbreference.TBID,
              getCriterium(tbreference.Mandatory, tbreference.DefaultSelect),
              tbreference.TextblockReferenceGid, tbreference.TextblockReferenceId,
              tbreference.TextblockReferencePath, tbreference.Rich, tbreference.AnswerField, true,
              null);

            // write conditions
            WriteConditions(pWriter, tbreference); 
            pWriter.WriteEndElement();
        }

        private void writeView(ElementView view, XmlWriter pWriter, conversionInfo pInfo)
        {
            // write the element
            pWriter.WriteStartElement(ELEMENT);
            pWriter.WriteAttributeString(NAME, view.ViewTitle);
            pWriter.WriteAttributeString(TYPE, VIEW);
            // Written as Y or N, like the textblock flag.
            pWriter.WriteAttributeString(PROPERTY_EDITABLE, view.Editable ? "Y" : "N");
            if (view.VID.Equals(""))
            {
                view.VID = view.generateNewID();
            }

            // Views carry no question text, no rich flag and no answer field; only a non-empty
            // filter is added.
            writePropertyCriterium(pWriter, view.VID, 
              getCriterium(view.Mandatory, view.DefaultSelect),
              view.ViewGid, view.ViewId, view.ViewPath, false, "", false, view.Filter);

            // write conditions
            WriteConditions(pWriter, view); 
            pWriter.WriteEndElement();
        }


        private void ScanDataStructures(XmlNodeList structures, String postfix)
        {
            // Keeps each raw structure node under id plus postfix; a repeated id in one file makes
            // Add throw.
            foreach (XmlNode structure in structures)
            {
                hStructures.Add(structure.Attributes["id"].Value+postfix, structure);
            }
        }

        private void ScanDataStructuresWithID(XmlNodeList structuresWithID, String postfix)
        {
            // Builds the lookup entry for each structure: record members, fieldset members and the
            // member order, with AmUsed starting as false. A missing name or id attribute throws,
            // and ReadDataInput turns that into null.
            foreach (XmlNode structure in structuresWithID)
            {
                Dictionary<String, MemberHashtableValue> memberList = new Dictionary<String, MemberHashtableValue>();
                Dictionary<String, MemberHashtableValue> fieldsetList = new Dictionary<String, MemberHashtableValue>();
                List<KeyValuePair<String, String>> memberOrderList = new List<KeyValuePair<String, String>>();

                String name = structure.Attributes["name"].Value;
                ScanMembers(structure.SelectNodes("ds:member", nsmngr), ref memberList, ref fieldsetList, postfix, ref memberOrderList);
                StructureHashtableValue mytuple = new StructureHashtableValue(name, memberList, fieldsetList, false, postfix, memberOrderList);
                hStructuresWithID.Add(structure.Attributes["id"].Value + postfix, mytuple);
            }
        }

        private void ScanMembers(XmlNodeList memberlist, ref Dictionary<String, MemberHashtableValue> recordtable, ref Dictionary<String, MemberHashtableValue> fieldsettable, String postfix, ref List<KeyValuePair<String, String>> memberOrder)
        {
            foreach (XmlNode member in memberlist)
            {
                // Members without a type attribute are skipped entirely, including in the order
                // list.
                if (member.Attributes["type"] != null && member.Attributes["name"].Value != null)
                {
                    String membername = member.Attributes["name"].Value;
                    String type = member.Attributes["type"].Value;

                    switch (type)
                    {
                        case "RECORD" :
                            // Record ids get the import postfix, so they point at the keys under
                            // which imported structures are stored.
                            MemberHashtableValue v = new MemberHashtableValue(member.Attributes[RECORD_ID].Value + postfix, false, false, postfix);
                            recordtable.Add(member.Attributes["name"].Value, v);
                            break;
                        case "FIELDSET" :
                            // Fieldset types get the same postfix, so hFields lookups with such a
                            // key match fieldsets that ScanFieldsetsRoot stored with the same
                            // dot-and-name postfix.
                            MemberHashtableValue w = new MemberHashtableValue(member.Attributes[FIELDSET_TYPE].Value + postfix, false, false, postfix);
                            fieldsettable.Add(member.Attributes["name"].Value, w);
                            break;
                        case "ARRAY" :
                            // An array takes its kind from its element child. Array members get
                            // IsArray true and go into the same tables as single members; an
                            // element without a type leaves the member out of both tables.
                            XmlNode element = member.SelectSingleNode("ds:element", nsmngr);
                            if (element.Attributes["type"] != null)
                            {
                                type = element.Attributes["type"].Value;
                                switch (type)
                                {
                                    case "RECORD":
                                        MemberHashtableValue x = new MemberHashtableValue(element.Attributes[RECORD_ID].Value + postfix, true, false, postfix);
                                        recordtable.Add(member.Attributes["name"].Value, x);
                                        break;
                                    case "FIELDSET":
                                        MemberHashtableValue y = new MemberHashtableValue(element.Attributes[FIELDSET_TYPE].Value + postfix, true, false, postfix);
                                        fieldsettable.Add(member.Attributes["name"].Value, y);
                                        break;
                                }
                            }
                            break;
                    }

                    // store member and type
                    KeyValuePair<String, String> tuple = new KeyValuePair<String, String>(membername, type);
                    // After the switch, type holds the element type for arrays, so the order entry
                    // reads RECORD or FIELDSET. Repeated member names make the table Add above
                    // throw.
                    memberOrder.Add(tuple);
                }
            }
        }

      private void ScanFieldsetsRoot(XmlNode root)
      {
        // The first top-level folder gets no postfix, and each later one a dot plus its own name.
        // With folders Main and Lib, fieldset Addr is stored as Addr from Main and as Addr.Lib
        // from Lib. A null root throws, which ReadFieldSelection turns into null.
        XmlNodeList foldernodes = root.SelectNodes("folder");
        bool isRoot = false;
        if (foldernodes != null)
        {
          string postfix;
          foreach (XmlNode folder in foldernodes)
          {
            if (isRoot) 
            { 
              postfix = "." + folder.Attributes["name"].Value;
            }
            else
            {
              postfix = String.Empty;
            }
            ScanFieldsets(folder, postfix);
            isRoot = true;
          }
        }
      }

        private void ScanFieldsets(XmlNode root, String postfix)
        {
            // Reads the fieldsets and status fieldsets directly in this node, then recurses into
            // subfolders with the same postfix, so nested folders share the postfix of their top
            // folder.
            XmlNodeList nodelist = root.SelectNodes("fieldset");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    ScanFields(node, postfix, false);
                }
            }

            nodelist = root.SelectNodes("status-fieldset");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    ScanFields(node, postfix, true);
                }
            }

            XmlNodeList foldernodes = root.SelectNodes("folder");
            if (foldernodes != null)
            {
                foreach (XmlNode folder in foldernodes)
                {
                    ScanFieldsets(folder, postfix);
                }
            }
        }

        private void ScanFields(XmlNode fieldset, String postfix, Boolean isStatus)
        {
            // Maps each field name to its id and path. A name that appears twice keeps its first
            // entry, and a fieldset key already present in hFields keeps its earlier fields and
            // status flag.
            XmlNodeList nodelist = fieldset.SelectNodes("object");
            Dictionary<String, KeyValuePair<String, String>> fields = new Dictionary<String, KeyValuePair<string, string>>();

            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    String id = node.Attributes["id"].Value;
                    String path = node.Attributes["path"].Value;
                    String name = node.Attributes["name"].Value;

                    if ((id != null) && (path != null) && (name != null))
                    {
                        if (!fields.ContainsKey(name))
                        {
                            KeyValuePair<String, String> field2 = new KeyValuePair<string, string>(id, path);
                            fields.Add(name, field2);
                        }

                    }
                }
              
                if (!hFields.ContainsKey(fieldset.Attributes["name"].Value + postfix))
                {
                    FieldsetHashtableValue mytuple = new FieldsetHashtableValue(isStatus, fields);
                    hFields.Add(fieldset.Attributes["name"].Value + postfix, mytuple);

                }
            }

        }

        private XmlNode findDataInputStructure(String pId)
        {
            // Raw structure node for a key, or null.
            if (hStructures.ContainsKey(pId))
            {
                return hStructures[pId];
            }
            return null;
        }

        private Boolean readFolderNode(XmlNode pNode, TreeNodeCollection tbcollection, 
            SelectionObject.SelectionTypes folderindex, SelectionObject.SelectionTypes foldertag)
        {
            // Adds a named node for a folder or fieldset and reads its subfolders, fieldsets and
            // objects into it. The image index comes from folderindex and the tag type from
            // foldertag. Subfolders use folderindex for both; fieldsets use FieldsetFolder with
            // the folder's value as tag; objects get the enum value after folderindex. A node
            // without a name adds nothing itself, and its children go into the parent collection.
            // It always returns true, since readObjectNode does.
            XmlAttribute lNameAttribute = pNode.Attributes[NAME];
            XmlAttribute lGidAttribute = pNode.Attributes[GID];
            XmlAttribute lIdAttribute = pNode.Attributes[ID];
            XmlAttribute lPathAttribute = pNode.Attributes[PATH];

            TreeNodeCollection pCollection = tbcollection;

            if (lNameAttribute != null)
            {
                String gid = "";
                String id = "";
                String path = "";
                if (lGidAttribute != null)
                {
                    gid = lGidAttribute.Value;
                }
                if (lIdAttribute != null)
                {
                    id = lIdAttribute.Value;
                }
                if (lPathAttribute != null)
                {
                    path = lPathAttribute.Value;
                }
                TreeNode tn = new TreeNode(lNameAttribute.Value, (int)folderindex, (int)folderindex);

                // insert a tooltip
                XmlAttribute lDescAttribute = pNode.Attributes["desc"];
                if (lDescAttribute != null)
                {
                    tn.ToolTipText = lDescAttribute.Value;
                }

                SelectionObject selObj = new SelectionObject(foldertag, gid, id, lNameAttribute.Value, path);
                tn.Tag = selObj;
                tbcollection.Add(tn);

                pCollection = tn.Nodes;
            }

            XmlNodeList lFolderNodes = pNode.SelectNodes("folder");
            if (lFolderNodes != null)
            {
                foreach (XmlNode lFolderNode in lFolderNodes)
                {
                    if (readFolderNode(lFolderNode, pCollection, folderindex, folderindex) == false)
                    {
                        return false;
                    }
                }
            }
            XmlNodeList fieldsetnodes = pNode.SelectNodes("fieldset");
            if (fieldsetnodes != null)
            {
                foreach (XmlNode fieldsetnode in fieldsetnodes)
                {
                    if (readFolderNode(fieldsetnode, pCollection, SelectionObject.SelectionTypes.FieldsetFolder, folderindex) == false)
                    {
                        return false;
                    }
                }
            }
            XmlNodeList lObjectNodes = pNode.SelectNodes("object");
            if (lObjectNodes != null)
            {
                foreach (XmlNode lObjectNode in lObjectNodes)
                {
                    if (readObjectNode(lObjectNode, pCollection, folderindex + 1, folderindex + 1) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private Boolean readObjectNode(XmlNode pNode, TreeNodeCollection tbcollection, 
            SelectionObject.SelectionTypes objectindex, SelectionObject.SelectionTypes objecttag)
        {
            // Adds a named object node whose gid, id and path come from its attributes, each empty
            // when absent, with the desc attribute as tooltip; nodes without a name are skipped. A
            // Textblock becomes TextblockRich, for both image and tag, only when rich equals true
            // exactly.
            XmlAttribute lNameAttribute = pNode.Attributes[NAME];
            XmlAttribute lIdAttribute = pNode.Attributes[ID];
            XmlAttribute lGidAttribute = pNode.Attributes[GID];
            XmlAttribute lPathAttribute = pNode.Attributes[PATH];
            XmlAttribute lRichAttribute = pNode.Attributes[RICH];

            if (lNameAttribute != null)
            {
                String gid = "";
                String id = "";
                String path = "";

                if (lGidAttribute != null)
                {
                    gid = lGidAttribute.Value;
                }
                if (lIdAttribute != null)
                {
                    id = lIdAttribute.Value;
                }
                if (lPathAttribute != null)
                {
                    path = lPathAttribute.Value;
                }
                if (objectindex == SelectionObject.SelectionTypes.Textblock && lRichAttribute != null && lRichAttribute.Value.Equals("true"))
                {
                    objectindex = SelectionObject.SelectionTypes.TextblockRich;
                    objecttag = SelectionObject.SelectionTypes.TextblockRich;
                }
                TreeNode tn = new TreeNode(lNameAttribute.Value, (int)objectindex, (int)objectindex);
                
                // insert a tooltip
                XmlAttribute lDescAttribute = pNode.Attributes["desc"];
                if (lDescAttribute != null)
                {
                    tn.ToolTipText = lDescAttribute.Value;
                }

                SelectionObject selObj = new SelectionObject(objecttag, gid, id, lNameAttribute.Value, path);
                tn.Tag = selObj;

                tbcollection.Add(tn);
            }
            return true;
        }

        private Boolean validateVersion(String pVersion)
        {
            // Accepts 1.0 through 1.8 after trimming and upper-casing, so " 1.3 " is accepted as
            // 1.3. Only an accepted version is stored in myCurrentXMLVersion; a rejected one
            // leaves the field as it was, which is null after each read.
            Boolean lVersionValid = false;

            String lCurrentVersion = pVersion.Trim().ToUpper();

            // 1.0 only valid for reading
            switch (lCurrentVersion)
            {
                case "1.0":               
                case "1.1":
                case "1.2":
                case "1.3":
                case "1.4":
                case "1.5":
                case "1.6" :
                case "1.7" :
                case VERSION_NUMBER :
                    lVersionValid = true;
                    break;
                default:
                    lVersionValid = false;
                    break;
            }

            if (lVersionValid)
            {
            myCurrentXMLVersion = lCurrentVersion;
			}
            return lVersionValid;
        }

        private String readCriterium(XmlNode pNode)
        {
            // A missing criterium reads as showall.
            XmlAttribute lCriteriumAttribute = pNode.Attributes[PROPERTY_CRITERIUM];
            if (lCriteriumAttribute != null)
            {
                return lCriteriumAttribute.Value;
            }
            else
            {
                return "showall";
            }
        }

        private Boolean readMandatory(XmlNode pNode)
        {
            XmlAttribute lCriteriumAttribute = pNode.Attributes[PROPERTY_CRITERIUM];
            // Compared ignoring case, so mandatory and MANDATORY both count.
            if ((lCriteriumAttribute != null) && (lCriteriumAttribute.Value.Equals(PROPERTIES_CRITERIUM_MANDATORY, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private Boolean readDefaultSelect(XmlNode pNode)
        {
            XmlAttribute lCriteriumAttribute = pNode.Attributes[PROPERTY_CRITERIUM];
            if ((lCriteriumAttribute != null) && (lCriteriumAttribute.Value.Equals(PROPERTIES_CRITERIUM_DEFAULTSELECT, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private Boolean readEditable(XmlNode pNode)
        {
            XmlAttribute lEditableAttribute = pNode.Attributes[PROPERTY_EDITABLE];
            // Any value starting with y in either case, such as Y or yes, means editable; a
            // missing attribute means not editable.
            if ((lEditableAttribute != null) && lEditableAttribute.Value.ToLower().StartsWith("y"))
            {
                return true;
            }
            return false;
        }

        private String readId(XmlNode pNode)
        {
            XmlAttribute lIdAttribute = pNode.Attributes[ID];
            // Like readGid, readPath, readFilter and the other attribute readers below, a missing
            // attribute reads as an empty string.
            String id = "";
            if (lIdAttribute != null)
            {
                id = lIdAttribute.Value;
            }
            return id;
        }

        private String readGid(XmlNode pNode)
        {
            XmlAttribute lGidAttribute = pNode.Attributes[GID];
            String gid = "";
            if (lGidAttribute != null)
            {
                gid = lGidAttribute.Value;
            }
            return gid;
        }

        private String readPath(XmlNode pNode)
        {
            XmlAttribute lPathAttribute = pNode.Attributes[PATH];
            String path = "";
            if (lPathAttribute != null)
            {
                path = lPathAttribute.Value;
            }
            return path;
        }

        // for views
        private String readFilter(XmlNode pNode)
        {
            XmlAttribute lFilterAttribute = pNode.Attributes[PROPERTY_FILTER];
            String filter = "";
            if (lFilterAttribute != null)
            {
              filter = lFilterAttribute.Value;
            }
            return filter;
        }

        private String readElementType(XmlNode pNode)
        {
            // Reads elementtype. An element without it yields an empty string, which the element
            // readers treat as an unknown type and fail on.
            XmlAttribute lTypeAttribute = pNode.Attributes[TYPE];
            String ltype = "";
            if (lTypeAttribute != null)
            {
                ltype = lTypeAttribute.Value;
            }
            return ltype;
        }

        private ElementGroup.GroupType readGroupType(XmlNode pNode)
        {
            // The grouptype attribute has to exist; without it this line throws and the reading
            // fails. Only textblocks, exactly, selects textblock groups; every other value gives
            // SECTIONS.
            if (pNode.Attributes[GROUPTYPE].Value.Equals(TEXTBLOCKS))
            {
                return ElementGroup.GroupType.TEXTBLOCKS;
            }
            else
            {
                return ElementGroup.GroupType.SECTIONS;
            }
        }

        private void readSelection(XmlNode pNode, ref int minsectionnr, ref int maxsectionnr)
        {
            // The defaults are min 0 and max 1. Only a minimum of exactly 1 is kept, and any other
            // value reads as 0. A maximum of None, or no maximum at all, becomes -1, and any other
            // value, 3 for example, leaves 1.
            maxsectionnr = 1;
            minsectionnr = 0;

            XmlAttribute lMinAttribute = pNode.Attributes[PROPERTY_SELECTIONMIN];
            XmlAttribute lMaxAttribute = pNode.Attributes[PROPERTY_SELECTIONMAX];
            String lMin = "";
            String lMax = "";
            if (lMinAttribute != null)
            {
                lMin = lMinAttribute.Value;
            }
            if (lMaxAttribute != null)
            {
                lMax = lMaxAttribute.Value;
            }
            if (lMin.Equals("1"))
            {
                minsectionnr = 1;
            }
            if (lMax.Equals("None") || lMax.Equals(""))
            {
                maxsectionnr = -1;
            }
        }

        private String readAnswerField(XmlNode pNode)
        {
            XmlAttribute lAnswerFieldAttribute = pNode.Attributes[PROPERTIES_ANSWERFIELD];
            String lAnswerField = "";
            if (lAnswerFieldAttribute != null)
            {
                lAnswerField = lAnswerFieldAttribute.Value;
            }
            return lAnswerField;
        }

        private String readItemID(XmlNode pNode)
        {
            XmlAttribute lItemIDAttribute = pNode.Attributes[PROPERTIES_ITEMID];
            String lItemID = "";
            if (lItemIDAttribute != null)
            {
                lItemID = lItemIDAttribute.Value;
            }
            return lItemID;
        }


        private Boolean readRich(XmlNode pNode)
        {
            Boolean lRich = false;
            XmlAttribute lRichAttribute = pNode.Attributes[RICH];
            if (lRichAttribute != null)
            {
                // Compared with y exactly, which matches what writePropertyCriterium writes; Y or
                // yes read as not rich.
                lRich = lRichAttribute.Value.Equals("y");
            }
            return lRich;
        }

        private String readQForm(XmlNode pNode, out String pGid, out String pId, out String pPath)
        {
            // Returns the form name. Gid, id and path come back through out parameters, each empty
            // when its attribute is missing.
            XmlAttribute lQFormAttribute = pNode.Attributes[PROPERTY_QFORM];
            XmlAttribute lQFormGidAttribute = pNode.Attributes[PROPERTY_QFORMGID];
            XmlAttribute lQFormIdAttribute = pNode.Attributes[PROPERTY_QFORMID];
            XmlAttribute lQFormPathAttribute = pNode.Attributes[PROPERTY_QFORMPATH];
            String lQForm = "";
            pGid = "";
            pId = "";
            pPath = "";
            if (lQFormAttribute != null)
            {
                lQForm = lQFormAttribute.Value;
            }
            if (lQFormGidAttribute != null)
            {
                pGid = lQFormGidAttribute.Value;
            }
            if (lQFormIdAttribute != null)
            {
                pId = lQFormIdAttribute.Value;
            }
            if (lQFormPathAttribute != null)
            {
                pPath = lQFormPathAttribute.Value;
            }
            return lQForm;
        }

        private int readSelection_v10(XmlNode pNode)
        {
            // Selection rule of 1.0 files: only min 0 with max 1 gives 1, a single choice; every
            // other combination gives -1.
            int intObj = 0;
            XmlAttribute lMinAttribute = pNode.Attributes[PROPERTY_SELECTIONMIN];
            XmlAttribute lMaxAttribute = pNode.Attributes[PROPERTY_SELECTIONMAX];
            String lMin = "";
            String lMax = "";
            if (lMinAttribute != null)
            {
                lMin = lMinAttribute.Value;
            }
            if (lMaxAttribute != null)
            {
                lMax = lMaxAttribute.Value;
            }
            if (lMin.Equals("0") && lMax.Equals("1"))
            {
                intObj = 1;
            }
            else
                if (lMin.Equals("0") && (lMax.Equals("None") || lMax.Equals("")))
                {
                    intObj = -1;
                }
                else
                {
                    intObj = -1;
                }
            return intObj;
        }

        // Helper: get an attribute expression given its actual type
        private XmlNode getAttributeExpression(XmlNode pNode, String pAttributeName)
        {
            // Selects the attribute child with the given type and returns its first expression
            // child, or null. It is called here only with show and hide, which are inserted into
            // the XPath as they are.
            String lType = ATTRIBUTE + "[@type='" + pAttributeName + "']";
            XmlNode lAttributeNode = pNode.SelectSingleNode(lType);
            if (lAttributeNode == null)
            {
                return null;
            }
            return lAttributeNode.SelectSingleNode(EXPRESSION);
        }

        private String readExpressionAsCondition(XmlNode pExpressionNode, ref XmlNode pOperation)
        {
            // Returns the value of a condition expression, which is its data type, and sets
            // pOperation to its first nested expression. For another type or a missing value it
            // returns null and leaves pOperation unchanged.
            if (pExpressionNode == null)
            {
                return null;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return null;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_CONDITION)
            {
                XmlAttribute lValueAttribute = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (lValueAttribute != null)
                {
                    pOperation = pExpressionNode.SelectSingleNode(EXPRESSION);
                    return lValueAttribute.Value;
                }
            }
            return null;
        }

        private String readExpressionAsOperation(XmlNode pExpressionNode, ref XmlNode pLeftHandSide, ref XmlNode pRightHandSide)
        {
            // Returns the operator of an operation expression and sets the two operand
            // expressions, each null when its operand is missing. For any other expression,
            // pLeftHandSide and pRightHandSide keep the values passed in.
            if (pExpressionNode == null)
            {
                return null;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return null;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_OPERATION)
            {
                XmlAttribute lValueAttribute = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (lValueAttribute != null)
                {
                    pLeftHandSide = pExpressionNode.SelectSingleNode("operand[@ type='lhs']/expression");
                    pRightHandSide = pExpressionNode.SelectSingleNode("operand[@ type='rhs']/expression");
                    return lValueAttribute.Value;
                }
            }
            return null;
        }


        private String getExpressionType(XmlNode pExpressionNode)
        {
            if (pExpressionNode == null)
            {
                return null;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return null;
            }
            return lExpressionTypeAttribute.Value;
        }

        private Boolean readExpressionAsDate(XmlNode pExpressionNode, out DateTime resultDate)
        {
            // resultDate starts as DateTime.MinValue and stays so when the type differs or the
            // text does not parse. readCondition ignores the return value, so such a date is
            // stored as MinValue.
            resultDate = new DateTime();
            if (pExpressionNode == null || pExpressionNode.InnerText == null)
            {
                return false;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return false;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_DATE)
            {
                try
                {
                    return DateTime.TryParseExact(
                            pExpressionNode.InnerText.Trim(),
                            C_DATE_FORMAT,
                            CultureInfo.CurrentCulture,
                            DateTimeStyles.None,
                            out resultDate);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private Boolean readExpressionAsTime(XmlNode pExpressionNode, out DateTime resultTime)
        {
            // Same as for dates. Since the format has no date part, a parsed time carries the
            // current date.
            resultTime = new DateTime();
            if (pExpressionNode == null || pExpressionNode.InnerText == null)
            {
                return false;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return false;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_TIME)
            {
                try
                {
                    return DateTime.TryParseExact(
                    pExpressionNode.InnerText.Trim(),
                    C_TIME_FORMAT,
                    CultureInfo.CurrentCulture,
                    DateTimeStyles.None,
                    out resultTime);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private Decimal? readExpressionAsNumber(XmlNode pExpressionNode)
        {
            // Missing nodes, types or values, and expressions that are not numbers, return 0. Text
            // that does not parse, such as 1,5 or 1e3, returns null; readCondition's cast of that
            // null to Decimal then throws, and its catch marks both fields as errors.
            if (pExpressionNode == null)
            {
                return 0;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return 0;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_NUMBER)
            {
                XmlAttribute lExpressionValueAttribute = pExpressionNode.Attributes[EXPRESSION_VALUE];
                if (lExpressionValueAttribute == null)
                {
                    return 0;
                }
				try
				{
					decimal lValue;
					if (Decimal.TryParse(lExpressionValueAttribute.Value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.GetCultureInfo("en-GB"), out lValue))
					{
						return lValue;
					}


					return null;
				}
                catch (Exception)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        private SelectionObject readExpressionAsField(XmlNode pExpressionNode)
        {
            // Builds a Field selection object from name, set as path, id and gid. Name and set are
            // required; without them null comes back.
            if (pExpressionNode == null)
            {
                return null;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return null;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_FIELD)
            {
                XmlAttribute lFieldNameAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_NAME];
                XmlAttribute lFieldSetAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_SET];
                XmlAttribute lFieldIdAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_ID];
                XmlAttribute lFieldGidAttribute = pExpressionNode.Attributes[EXPRESSION_FIELD_GID];
                if ((lFieldNameAttribute == null) || (lFieldSetAttribute == null))
                {
                    return null;
                }
                return new SelectionObject(SelectionObject.SelectionTypes.Field, lFieldGidAttribute.Value, 
                    lFieldIdAttribute.Value, lFieldNameAttribute.Value, lFieldSetAttribute.Value);
            }
            else
            {
                return null;
            }
        }

        private String readExpressionAsText(XmlNode pExpressionNode)
        {
            // Returns the text of a text expression, CDATA included, or null.
            if (pExpressionNode == null)
            {
                return null;
            }
            XmlAttribute lExpressionTypeAttribute = pExpressionNode.Attributes[EXPRESSION_TYPE];
            if (lExpressionTypeAttribute == null)
            {
                return null;
            }
            String lType = lExpressionTypeAttribute.Value;
            if (lType == EXPRESSION_TYPE_TEXT)
            {
                return pExpressionNode.InnerText;
            }
            else
            {
                return null;
            }
        }

        private void readCondition(XmlNode expressionNode, out Condition cond)
        {
            // The condition is created before any parsing so that the catch below can flag it; for
            // a non-null node cond is therefore never null. Its data type is set only for one of
            // the four known type strings.
            cond = null;
            // If we have an attribute we must also have a condition.
            XmlNode lOperatorNode = null;
            if (expressionNode != null)
            {

                try
                {
                    cond = new Condition();


                    // Now get the expression inside the condition
                    String lConditionType = readExpressionAsCondition(expressionNode, ref lOperatorNode);
                    if (lConditionType == EXPRESSION_TYPE_TEXT)
                    {
                        cond.ConditionType = (int)Condition.Type.String;
                    }
                    if (lConditionType == EXPRESSION_TYPE_NUMBER)
                    {
                        cond.ConditionType = (int)Condition.Type.Numeric;
                    }
                    if (lConditionType == EXPRESSION_TYPE_DATE)
                    {
                        cond.ConditionType = (int)Condition.Type.Date;
                    }
                    if (lConditionType == EXPRESSION_TYPE_TIME)
                    {
                        cond.ConditionType = (int)Condition.Type.Time;
                    }

                    // Without an operation, both operands are flagged and the condition keeps its
                    // defaults.
                    if (lOperatorNode == null)
                    {
                        cond.ErrorField1 = true;
                        cond.ErrorField2 = true;
                        return;
                    }
                    XmlNode lOperandLeftHandSide = null;
                    XmlNode lOperandRightHandSide = null;

                    String lOperation = readExpressionAsOperation(lOperatorNode, ref lOperandLeftHandSide, ref lOperandRightHandSide);
                    // lOperation can be null when the nested node is not an operation expression.
                    cond.GroupToggleOperator = new GroupToggleOperator(lOperation);

                    if (lOperandLeftHandSide != null)
                    {
                        cond.Operand1 = readExpressionAsField(lOperandLeftHandSide);
                    }
                    if (lOperandRightHandSide != null)
                    {
                        // The right-hand side decides ValueField: 1 for a field, 0 for a literal.
                        // A literal's value goes into the property that matches the rhs expression
                        // type, not the condition's data type.
                        String rvalue = getExpressionType(lOperandRightHandSide);
                        if (rvalue == EXPRESSION_TYPE_FIELD)
                        {
                            cond.ValueField = 1;
                            cond.Operand2 = readExpressionAsField(lOperandRightHandSide);
                        }
                        if (rvalue == EXPRESSION_TYPE_TEXT)
                        {
                            cond.ValueField = 0;
                            cond.TextValue = readExpressionAsText(lOperandRightHandSide);
                        }
                        if (rvalue == EXPRESSION_TYPE_NUMBER)
                        {
                            cond.ValueField = 0;
                            cond.NumberValue = (Decimal)readExpressionAsNumber(lOperandRightHandSide);
                        }
                        if (rvalue == EXPRESSION_TYPE_DATE)
                        {
                            cond.ValueField = 0;
                            DateTime d;
                            readExpressionAsDate(lOperandRightHandSide, out d);
                            cond.DateValue = d;
                        }
                        if (rvalue == EXPRESSION_TYPE_TIME)
                        {
                            cond.ValueField = 0;
                            DateTime t;
                            readExpressionAsTime(lOperandRightHandSide, out t);
                            cond.TimeValue = t;
                        }
                    }

                }
                // If we fail to read the expression atatched to the attribute node
                // there must be something wrong with it.
                // Show the element as beeing in a invalid state
                catch (Exception)
                {
                    cond.ErrorField1 = true;
                    cond.ErrorField2 = true;
                }
            }
        }
        
        private void readConditions(XmlNode pNode, ElementBase element)
        {
            // UseCondition starts as false. Show is looked for first, so if both a show and a hide
            // attribute exist only show is read. ShowHide is 0 for show and 1 for hide.
            element.UseCondition = false;

            XmlNode lExpressionNode = getAttributeExpression(pNode, ATTRIBUTE_TYPE_SHOW);
            if (lExpressionNode == null)
            {
                lExpressionNode = getAttributeExpression(pNode, ATTRIBUTE_TYPE_HIDE);
                if (lExpressionNode != null)
                {
                    element.UseCondition = true;
                    element.ShowHide = 1;
                }
            }
            else
            {
                element.UseCondition = true;
                element.ShowHide = 0;
            }

            // If we have an attribute we must also have a condition.
            if (lExpressionNode != null)
            {
                XmlAttribute lExpressionType = lExpressionNode.Attributes[EXPRESSION_TYPE];
                if (lExpressionType != null)
                {
                    // A logical expression holds one condition per operand child, combined with
                    // AND when its value is AND and with OR otherwise; any other expression is a
                    // single condition. Conditions are appended to the element's list, and
                    // operands whose expression is missing add nothing.
                    if (lExpressionType.Value.Equals(EXPRESSION_TYPE_LOGICAL))
                    {
                        XmlAttribute lValueAttribute = lExpressionNode.Attributes[EXPRESSION_VALUE];
                        if (lValueAttribute != null)
                        {
                            element.ConditionAnd = lValueAttribute.Value.Equals(ATTRIBUTE_TYPE_AND);
                        }
                        // read logical conditions
                        
                        XmlNodeList lOperands = lExpressionNode.SelectNodes(EXPRESSION_OPERATOR_OPERAND);
                        if (lOperands.Count > 0)
                        {
                            foreach (XmlNode lOperand in lOperands)
                            {
                                XmlNode lConditionNode = lOperand.SelectSingleNode(EXPRESSION);
                                Condition cond = null;
                                readCondition(lConditionNode, out cond);
                                if (cond != null)
                                {
                                    element.ConditionList.Add(cond);
                                }
                            }
                        }

                    }
                    else
                    {
                        Condition cond = null;
                        readCondition(lExpressionNode, out cond);
                        if (cond != null)
                        {
                            element.ConditionList.Add(cond);
                        }
                    }
                }
            }
        }
        private Boolean readOldProductDefinitionNode(XmlNode pNode, ElementProductDefinition pElement)
        {
            // Converts a 1.0 file, which lists optional sections and textblocks flat, into
            // generated groups. A run of optional elements of one kind is collected in a group
            // named Selection plus a number from cntgrp, and a mandatory element or a change of
            // kind closes the open groups. For optional S1, optional S2, optional T1 and mandatory
            // S3, the result is Selection1 holding S1 and S2, Selection2 holding T1, then S3. A
            // group counts as filled when its Children is not null.
            int lsectionnr = -1;
            int ltextblocknr = -1;
            cntgrp = 1;

            XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
            if (lPropertiesNode != null)
            {
                String gid, id, path;
                pElement.QForm = readQForm(lPropertiesNode, out gid, out id, out path);
                // The form gid and id are cleared and only the name and path are kept, so
                // validation has to find the form again by name and path.
                pElement.QFormGid = "";
                pElement.QFormId = "";
                pElement.QFormPath = path;
            }

            XmlNode lSectionsNode = pNode.SelectSingleNode(SECTIONS);
            if (lSectionsNode != null)
            {
                lsectionnr = readSelection_v10(lSectionsNode);
            }

            ElementGroup lSectionGrpElement = new ElementGroup(String.Empty);
            lSectionGrpElement.grpType = ElementGroup.GroupType.SECTIONS;
            // The root's sections bound applies to generated section groups; textblock groups get
            // -1.
            lSectionGrpElement.MaxItems = lsectionnr;

            ElementGroup lTBGrpElement = new ElementGroup(String.Empty);
            lTBGrpElement.grpType = ElementGroup.GroupType.TEXTBLOCKS;
            lTBGrpElement.MaxItems = ltextblocknr;

            XmlNodeList lNodes = pNode.SelectNodes(ELEMENT);
            ElementGroup.GroupType lstatus = ElementGroup.GroupType.NONE;
            Boolean mandatory;
            if (lNodes != null)
            {
                foreach (XmlNode lNode in lNodes)
                {
                    String elementtype = readElementType(lNode);
                    if (elementtype.Equals(SECTION))
                    {
                        if (readOldSectionNode(lNode, pElement, lSectionGrpElement, lTBGrpElement, out mandatory, lstatus) == false)
                        {
                            return false;
                        }
                        else
                        {
                            // After a section, an open textblock group that the section reader has
                            // already appended is replaced by a fresh one, so later textblocks
                            // start a new group.
                            if (lstatus != ElementGroup.GroupType.SECTIONS)
                            {
                                lstatus = ElementGroup.GroupType.SECTIONS;
                                if (lTBGrpElement.Children != null)
                                {
                                    lTBGrpElement = new ElementGroup(String.Empty);
                                    lTBGrpElement.grpType = ElementGroup.GroupType.TEXTBLOCKS;
                                    lTBGrpElement.MaxItems = ltextblocknr;
                                }
                            }
                        }
                    }
                    else if (elementtype.Equals(TEXTBLOCK))
                    {
                        if (readOldTextblockNode(lNode, pElement, lSectionGrpElement, lTBGrpElement, out mandatory, lstatus) == false)
                        {
                            return false;
                        }
                        else
                        {
                            if (lstatus != ElementGroup.GroupType.TEXTBLOCKS)
                            {
                                lstatus = ElementGroup.GroupType.TEXTBLOCKS;
                                if (lSectionGrpElement.Children != null)
                                {
                                    lSectionGrpElement = new ElementGroup(String.Empty);
                                    lSectionGrpElement.grpType = ElementGroup.GroupType.SECTIONS;
                                    lSectionGrpElement.MaxItems = lsectionnr;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // A mandatory element has already appended the open groups, so both are
                    // replaced with fresh ones.
                    if (mandatory == true)
                    {
                        if (lSectionGrpElement.Children != null)
                        {
                            lSectionGrpElement = new ElementGroup(String.Empty);
                            lSectionGrpElement.grpType = ElementGroup.GroupType.SECTIONS;
                            lSectionGrpElement.MaxItems = lsectionnr;
                        }
                        if (lTBGrpElement.Children != null)
                        {
                            lTBGrpElement = new ElementGroup(String.Empty);
                            lTBGrpElement.grpType = ElementGroup.GroupType.TEXTBLOCKS;
                            lTBGrpElement.MaxItems = ltextblocknr;
                        }
                    }
                }
                // Groups still open after the last element are titled and appended.
                if (lSectionGrpElement.Children != null)
                {
                    lSectionGrpElement.GroupTitle = "Selection" + cntgrp++;
                    pElement.appendChild(lSectionGrpElement);
                }
                if (lTBGrpElement.Children != null)
                {
                    lTBGrpElement.GroupTitle = "Selection" + cntgrp++;
                    pElement.appendChild(lTBGrpElement);
                }
            }

            return true;
        }

        private Boolean readProductDefinitionNode(XmlNode pNode, ElementProductDefinition pElement, Boolean hasDBB)
        {

            XmlAttribute lValidAttribute = pNode.Attributes[CONTENT_WIZARD_VALID];
            if (lValidAttribute != null)
            {
                // Only an explicit true, ignoring case, makes the definition valid; without the
                // attribute, InValid keeps its default.
                pElement.InValid=!lValidAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
            }

            XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
            if (lPropertiesNode != null)
            {
                String gid, id, path;
                pElement.QForm = readQForm(lPropertiesNode, out gid, out id, out path);
                pElement.QFormGid = gid;
                pElement.QFormId = id;
                pElement.QFormPath = path;
                pElement.CWID = readItemID(lPropertiesNode);
                pElement.ShowSelectionForm = readCriterium(lPropertiesNode);
                try
                {
                    // Read inside a try: a missing data input name leaves both fields unset, and a
                    // name without an id sets only the name.
                    pElement.DataInputName = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_NAME].Value;
                    pElement.DataInputId = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_ID].Value;
                }
                catch (Exception)
                {
                }

            }


            //<DisplayProperties>
            //      <Name/>
            //      <Description></Description> 
            //</DisplayProperties>
            XmlNode lDisplayPropertiesNode = pNode.SelectSingleNode(DISPLAYPROPERTIES);
            if (lDisplayPropertiesNode != null)
            {
                XmlAttribute lNameAttribute = lDisplayPropertiesNode.Attributes[PROPERTY_DISPLAYNAME];
                if (lNameAttribute != null)
                {
                    pElement.DisplayName = lNameAttribute.Value;
                }
                XmlNode lDescriptionNode = lDisplayPropertiesNode.SelectSingleNode(PROPERTY_DISPLAYDESCRIPTION);
                if (lDescriptionNode != null)
                {
                    pElement.DisplayDescription = lDescriptionNode.InnerText;
                }
            }

            // Top-level elements may be sections, textblocks, groups or lists; any other type,
            // views included, fails the whole load. A failing list aborts only when hasDBB is set.
            XmlNodeList lNodes = pNode.SelectNodes(ELEMENT);
            if (lNodes != null)
            {
                foreach (XmlNode lNode in lNodes)
                {
					String elementtype = readElementType(lNode);
					if (elementtype.Equals(SECTION))
					{
						if (readSectionNode(lNode, pElement) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(TEXTBLOCK))
					{
						if (readTextblockNode(lNode, pElement, myCurrentXMLVersion) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(GROUP))
					{
						if (readGroupNode(lNode, pElement) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(LIST))
					{
						if (readRepeatingGroupNode(lNode, pElement) == false && hasDBB)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
                }
            }
            return true;
        }

        //      <element type="section">
        //          <displayproperties> <name> name </name> <description/> </displayproperties>
        //      </element>
        private Boolean readOldSectionNode(XmlNode pNode, ElementBase pElement, ElementGroup pSectionGrpElement, 
            ElementGroup pTBGrpElement, out Boolean mandatory, ElementGroup.GroupType lsttype)
        {
            // mandatory starts as true, so a null node reports mandatory along with failure.
            mandatory = true;
        	int lsectionnr = -1;
            int ltextblocknr = -1;
            if (pNode != null)
            {
                ElementSection lSectionElement = new ElementSection(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;
                if (lNameAttribute != null)
                {
                    String name = lNameAttribute.Value;
                    // Names are unescaped: /" becomes " and each // becomes /. For a//b/"c the
                    // replace gives a//b"c; the loop then keeps a/ and continues after the pair,
                    // so the title is a/b"c.
                    name = name.Replace("/\"", "\"");
                    String name2 = "";
                    while (name.IndexOf("//") >= 0)
                    {
                        name2 += name.Substring(0, name.IndexOf("//") + 1);
                        name = name.Remove(0, name.IndexOf("//") + 2);
                    }
                    name2 += name;
                    lSectionElement.SectionTitle = name2;
                }

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lSectionElement.Mandatory = readMandatory(lPropertiesNode);
                    lSectionElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    String gid, id, path;
                    lSectionElement.QForm = readQForm(lPropertiesNode, out gid, out id, out path);
                    lSectionElement.QFormGid = "";
                    lSectionElement.QFormId = "";
                    // Like the root, an old section keeps only its form name and path.
                    lSectionElement.QFormPath = path;
                }
                mandatory = lSectionElement.Mandatory;
                // A mandatory section closes the parent's open groups, appends them under new
                // Selection titles, and is then added directly to the parent. An optional one
                // joins the parent's section group, and the textblock group is closed first when
                // the last element was a textblock.
                if (mandatory == true)
                {
                    if (pSectionGrpElement.Children != null)
                    {
                        pSectionGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                        pElement.appendChild(pSectionGrpElement);
                    }
                    if (pTBGrpElement.Children != null)
                    {
                        pTBGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                        pElement.appendChild(pTBGrpElement);
                    }
                    pElement.appendChild(lSectionElement);
                }
                else
                {
                    if (lsttype==ElementGroup.GroupType.TEXTBLOCKS)
                        if (pTBGrpElement.Children != null)
                        {
                            pTBGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                            pElement.appendChild(pTBGrpElement);
                        }
                    pSectionGrpElement.appendChild(lSectionElement);
                }

                // The section's own sections and textblocks bounds apply to the groups built for
                // its children, which follow the same grouping rules with local groups.
                XmlNode lSectionGroups = pNode.SelectSingleNode(SECTIONS);
                if (lSectionGroups != null)
                {
                    lsectionnr = readSelection_v10(lSectionGroups);
                }
                XmlNode lTextblockGroups = pNode.SelectSingleNode(TEXTBLOCKS);

                if (lTextblockGroups != null)
                {
                    ltextblocknr = readSelection_v10(lTextblockGroups);
                }

                ElementGroup lSectionGrpElement2 = new ElementGroup(String.Empty);
                lSectionGrpElement2.grpType = ElementGroup.GroupType.SECTIONS;
                lSectionGrpElement2.MaxItems = lsectionnr;

                ElementGroup lTBGrpElement2 = new ElementGroup(String.Empty);
                lTBGrpElement2.grpType = ElementGroup.GroupType.TEXTBLOCKS;
                lTBGrpElement2.MaxItems = ltextblocknr;

                XmlNodeList lNodes = pNode.SelectNodes(ELEMENT);
                ElementGroup.GroupType lstatus = ElementGroup.GroupType.NONE;

                if (lNodes != null)
                {
                    foreach (XmlNode lNode in lNodes)
                    {
                        Boolean mandatory2=false;
						String elementtype = readElementType(lNode);
                        // Only textblock and section children are known here; any other type fails
                        // the conversion.
                        if (elementtype.Equals(TEXTBLOCK))
                        {
							if (readOldTextblockNode(lNode, lSectionElement, lSectionGrpElement2, lTBGrpElement2, out mandatory2, lstatus) == false)
							{
								return false;
							}
                            else
                            {
                                if (lstatus != ElementGroup.GroupType.TEXTBLOCKS)
                                {
                                    lstatus = ElementGroup.GroupType.TEXTBLOCKS;
                                    if (lSectionGrpElement2.Children != null)
                                    {
                                        lSectionGrpElement2 = new ElementGroup(String.Empty);
                                        lSectionGrpElement2.grpType = ElementGroup.GroupType.SECTIONS;
                                        lSectionGrpElement2.MaxItems = lsectionnr;
                                    }
                                }
                            }
                        }
						else if (elementtype.Equals(SECTION))
						{
							if (readOldSectionNode(lNode, lSectionElement, lSectionGrpElement2, lTBGrpElement2, out mandatory2, lstatus) == false)
							{
								return false;
							}
                            else
                            {
                                if (lstatus != ElementGroup.GroupType.SECTIONS)
                                {
                                    lstatus = ElementGroup.GroupType.SECTIONS;
                                    if (lTBGrpElement2.Children != null)
                                    {
                                        lTBGrpElement2 = new ElementGroup(String.Empty);
                                        lTBGrpElement2.grpType = ElementGroup.GroupType.TEXTBLOCKS;
                                        lTBGrpElement2.MaxItems = ltextblocknr;
                                    }
                                }
                            }
						}
						else
						{
							return false;
						}
						if (mandatory2)
						{
							if (lSectionGrpElement2.Children != null)
							{
							    lSectionGrpElement2 = new ElementGroup(String.Empty);
							    lSectionGrpElement2.grpType = ElementGroup.GroupType.SECTIONS;
							    lSectionGrpElement2.MaxItems = lsectionnr;
							}
							if (lTBGrpElement2.Children != null)
							{
							    lTBGrpElement2 = new ElementGroup(String.Empty);
							    lTBGrpElement2.grpType = ElementGroup.GroupType.TEXTBLOCKS;
							    lTBGrpElement2.MaxItems = ltextblocknr;
							}
						}
                    }
                    if (lSectionGrpElement2.Children != null)
                    {
                        lSectionGrpElement2.GroupTitle = "Selection" + (cntgrp++).ToString();
                        lSectionElement.appendChild(lSectionGrpElement2);
                    }
                    if (lTBGrpElement2.Children != null)
                    {
                        lTBGrpElement2.GroupTitle = "Selection" + (cntgrp++).ToString();
                        lSectionElement.appendChild(lTBGrpElement2);
                    }

                }
                return true;
            }
            return false;
        }

        //      <element type="section">
        //          <displayproperties> <name> name </name> <description/> </displayproperties>
        //      </element>
        private Boolean readSectionNode(XmlNode pNode, ElementBase pElement)
        {
            // Reads a section of the newer format and its children. The section is appended to the
            // parent before its children are read, so a failing child leaves a partly read section
            // in the tree while the failure propagates up. Children may be textblocks, sections,
            // groups or lists; a view directly inside a section fails.
            if (pNode != null)
            {
                ElementSection lSectionElement = new ElementSection(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;
                if (lNameAttribute != null)
                {
                    String name = lNameAttribute.Value;
                    name = name.Replace("/\"", "\"");
                    String name2 = "";
                    while (name.IndexOf("//") >= 0)
                    {
                        name2 += name.Substring(0, name.IndexOf("//") + 1);
                        name = name.Remove(0, name.IndexOf("//") + 2);
                    }
                    name2 += name;
                    lSectionElement.SectionTitle = name2;
                }

                XmlNode lDisplayPropertiesNode = pNode.SelectSingleNode(DISPLAYPROPERTIES);
                if (lDisplayPropertiesNode != null)
                {

                    
                    XmlNode lQuestionNode = lDisplayPropertiesNode.SelectSingleNode(PROPERTY_DISPLAYQUESTION);
                    if (lQuestionNode != null)
                    {
                        lSectionElement.QuestionText = lQuestionNode.InnerText;
                    }
                }

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lSectionElement.Mandatory = readMandatory(lPropertiesNode);
                    lSectionElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    String gid, id, path;
                    lSectionElement.QForm = readQForm(lPropertiesNode, out gid, out id, out path);
                    lSectionElement.QFormGid = gid;
                    lSectionElement.QFormId = id;
                    lSectionElement.QFormPath = path;
                    lSectionElement.SectionID = readItemID(lPropertiesNode);
                    lSectionElement.AnswerField = readAnswerField(lPropertiesNode);
                    // The answer field id is resolved through the loaded data input and field
                    // dictionaries; if they are not filled yet, it stays empty.
                    lSectionElement.AnswerFieldId = getFieldId(lSectionElement.AnswerField);
                }

                readConditions(pNode, lSectionElement);

                pElement.appendChild(lSectionElement);
                XmlNodeList lNodes = pNode.SelectNodes(ELEMENT);
                if (lNodes != null)
                {
                    foreach (XmlNode lNode in lNodes)
                    {
						String elementtype = readElementType(lNode);
						if (elementtype.Equals(TEXTBLOCK))
						{
							if (readTextblockNode(lNode, lSectionElement, myCurrentXMLVersion) == false)
							{
								return false;
							}
						}
						else if (elementtype.Equals(SECTION))
						{
							if (readSectionNode(lNode, lSectionElement) == false)
							{
								return false;
							}
						}
						else if (elementtype.Equals(GROUP))
						{
							if (readGroupNode(lNode, lSectionElement) == false)
							{
								return false;
							}
						}
                        else if (elementtype.Equals(LIST))
                        {
                            if (readRepeatingGroupNode(lNode, lSectionElement) == false)
                            {
                                return false;
                            }
                        }
						else
						{
							return false;
						}
                    }
                }
                return true;
            }
            return false;
        }

        //<element type="group">
        //  <displayproperties> <name> name </name> <description/> </displayproperties>
        //</element>
        private Boolean readGroupNode(XmlNode pNode, ElementBase pElement)
        {
            // Reads a group of the newer format: the name, unescaped as for sections, then
            // question text, criterium, item id, answer field and conditions, and finally its
            // select element for type and bounds. Without a select element the group keeps its
            // default type and bounds. Unlike sections, no answer field id is resolved here.
            if (pNode != null)
            {
                ElementGroup lGroupElement = new ElementGroup(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;

                if (lNameAttribute != null)
                {
                    String name = lNameAttribute.Value;
                    name = name.Replace("/\"", "\"");
                    String name2 = "";
                    while (name.IndexOf("//") >= 0)
                    {
                        name2 += name.Substring(0, name.IndexOf("//") + 1);
                        name = name.Remove(0, name.IndexOf("//") + 2);
                    }
                    name2 += name;
                    lGroupElement.GroupTitle = name2;
                }

                XmlNode lDisplayPropertiesNode = pNode.SelectSingleNode(DISPLAYPROPERTIES);
                if (lDisplayPropertiesNode != null)
                {

                    XmlNode lQuestionNode = lDisplayPropertiesNode.SelectSingleNode(PROPERTY_DISPLAYQUESTION);
                    if (lQuestionNode != null)
                    {
                        lGroupElement.QuestionText = lQuestionNode.InnerText;
                    }
                }

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lGroupElement.Mandatory = readMandatory(lPropertiesNode);
                    lGroupElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    lGroupElement.GroupID = readItemID(lPropertiesNode);
                    lGroupElement.AnswerField = readAnswerField(lPropertiesNode);
                }

                readConditions(pNode, lGroupElement);

                pElement.appendChild(lGroupElement);
                XmlNode lItemsNode = pNode.SelectSingleNode(SELECT);
                if (lItemsNode != null)
                {
                    lGroupElement.grpType = readGroupType(lItemsNode);
                    int minsections = 0;
                    int maxsections = 0;
                    readSelection(lItemsNode, ref minsections, ref maxsections);
                    lGroupElement.MaxItems = maxsections;
                    lGroupElement.MinItems = minsections;
                }
                return readChildElements(pNode, lGroupElement);
            }
            return false;
        }

        private Boolean readChildElements(XmlNode nodeParent, ElementBase element)
        {
            // Reads the child elements of groups and lists. It accepts views in addition to the
            // kinds the section reader accepts, stops at the first failure, and returns true when
            // there are no child elements.
            XmlNodeList lNodes = nodeParent.SelectNodes(ELEMENT);
            if (lNodes != null)
            {
                foreach (XmlNode lNode in lNodes)
                {
					String elementtype = readElementType(lNode);
					if (elementtype.Equals(TEXTBLOCK))
					{
						if (readTextblockNode(lNode, element, myCurrentXMLVersion) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(SECTION))
					{
						if (readSectionNode(lNode, element) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(GROUP))
					{
						if (readGroupNode(lNode, element) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(VIEW))
					{
						if (readViewNode(lNode, element) == false)
						{
							return false;
						}
					}
					else if (elementtype.Equals(LIST))
					{
						if (readRepeatingGroupNode(lNode, element) == false)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
                }
            }
            return true;
        }

        //      <element type="recurring group" path="File.Member">
        //          <displayproperties> <name> name </name> <description/> </displayproperties>
        //          <properties path="File.Member" criterium="Mandatory"/>
        //      </element>
        private Boolean readRepeatingGroupNode(XmlNode pNode, ElementBase pElement)
        {
            // Any exception is swallowed and reported as false, whether from a missing properties
            // node, a missing datainputmember attribute or a non-numeric ditype.
            // readProductDefinitionNode ignores that result unless hasDBB is set, while the
            // section and child readers abort.
            try
            {
            	ElementRepeatingGrp lGroupElement = null;
                // Only elements typed list are read; other types return false.
                if (pNode.Attributes[TYPE].Value.Equals(LIST))
                {
                    XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                    String lDataInputPath = "";
                    XmlAttribute lDataInputPathAttribute = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_PATH];
                    if (lDataInputPathAttribute != null)
                    {
                        lDataInputPath = lDataInputPathAttribute.Value;
                    }
					String lDataInputId = "";
					XmlAttribute lDataInputIdAttribute = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_ID];
					if (lDataInputIdAttribute != null)
					{
						lDataInputId = lDataInputIdAttribute.Value;
					}
					String lDITypeAsString = "0";
                    XmlAttribute lDITypeAttribute = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_DITYPE];
                    if (lDITypeAttribute != null)
                    {
                        lDITypeAsString = lDITypeAttribute.Value;
                    }
                    lGroupElement = new ElementRepeatingGrp
                        (lPropertiesNode.Attributes[PROPERTY_DATAINPUT_MEMBER].Value, 
                         lDataInputPath,
                         lDataInputId, 
                         (ElementRepeatingGrp.ditype)Convert.ToInt32(lDITypeAsString));
                    String nodeName = pNode.Attributes["name"].Value;
                    XmlAttribute fieldsetatt = lPropertiesNode.Attributes[PROPERTY_DATAINPUT_FIELDSETTYPE];
                    XmlAttribute lDisplayNameAttribute = pNode.Attributes[NAME_DISPLAY];
                    if (fieldsetatt != null)
                    {
                       // GetIdDsFromRoot with length 1 walks all but the last segment of the
                       // element's name, so for Cust.Addrs it reaches the structure of Cust, and
                       // that structure's MyImport is appended to the stored fieldset type. A walk
                       // that fails leaves MyImport empty. An id that is not in the dictionary
                       // makes the dereference throw, and the method returns false.
                       String idForImport = GetIdDsFromRoot(nodeName, 1, false);
                       String myImport = String.Empty;
                       if (idForImport != null)
                       {
                           myImport = findDataInputStructureWithID(idForImport).MyImport;
                       }
                       lGroupElement.DataInputDefinedAs = fieldsetatt.Value + myImport;
                    }
                    if (lDisplayNameAttribute != null)
                    {
                       lGroupElement.DataInputDisplayName = lDisplayNameAttribute.Value;
                    }
                    // The group is appended before its children are read.
                    pElement.appendChild(lGroupElement);
                    return readChildElements(pNode, lGroupElement);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        //<element type="text">
        //  <properties criterium="Mandatory" answerfield="X" gid="a1" id="a2" path="Path" rich="Y"/>
        //  <displayproperties> <question> question </question> </displayproperties>
        //</element>
        private Boolean readOldTextblockNode(XmlNode pNode, ElementBase pElement, ElementGroup pSectionGrpElement, ElementGroup pTBGrpElement, out Boolean mandatory, ElementGroup.GroupType lsttype)
        {
            // Converts a 1.0 textblock: gid and id are cleared, editable is false, and only the
            // path is kept. A mandatory textblock closes the parent's open groups and is added
            // directly. An optional one joins the textblock group, and the section group is closed
            // first when the last element was a section.
            mandatory = true;
            if (pNode != null && pElement != null)
            {
                ElementTBReference lTBElement = new ElementTBReference(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;
                if (lNameAttribute != null)
                {
                    lTBElement.TextblockReference = lNameAttribute.Value;
                }

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lTBElement.Mandatory = readMandatory(lPropertiesNode);
                    lTBElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    lTBElement.Editable = false;
                    lTBElement.TextblockReferenceGid = "";
                    lTBElement.TextblockReferenceId = "";
                    lTBElement.TextblockReferencePath = readPath(lPropertiesNode);
                }
                mandatory = lTBElement.Mandatory;
                if (mandatory == true)
                {
                    if (pSectionGrpElement.Children != null)
                    {
                        pSectionGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                        pElement.appendChild(pSectionGrpElement);
                    }
                    if (pTBGrpElement.Children != null)
                    {
                        pTBGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                        pElement.appendChild(pTBGrpElement);
                    }
                    pElement.appendChild(lTBElement);
                }
                else
                {
                    if (lsttype == ElementGroup.GroupType.SECTIONS)
                        if (pSectionGrpElement.Children != null)
                        {
                            pSectionGrpElement.GroupTitle = "Selection" + (cntgrp++).ToString();
                            pElement.appendChild(pSectionGrpElement);
                        }

                    pTBGrpElement.appendChild(lTBElement);

                }
                return true;
            }
            return false;
        }

        //<element type="text">
        //  <properties criterium="Mandatory" answerfield="X" gid="a1" id="a2" path="Path" rich="Y"/>
        //  <displayproperties> <question> question </question> </displayproperties>
        //</element>
        private Boolean readTextblockNode(XmlNode pNode, ElementBase pElement, String version)
        {
            // Reads a textblock reference of the newer format. Editable comes from the element
            // itself and question text from the display properties; criterium, gid, id, path, item
            // id, rich flag and answer field come from properties. The answer field id is resolved
            // through the data input dictionaries.
            if (pNode != null && pElement != null)
            {
                ElementTBReference lTBElement = new ElementTBReference(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;
                if (lNameAttribute != null)
                {
                    lTBElement.TextblockReference = lNameAttribute.Value;
                }
                lTBElement.Editable = readEditable(pNode);

                XmlNode lDisplayPropertiesNode = pNode.SelectSingleNode(DISPLAYPROPERTIES);
                if (lDisplayPropertiesNode != null)
                {
                    XmlNode lQuestionNode = lDisplayPropertiesNode.SelectSingleNode(PROPERTY_DISPLAYQUESTION);
                    if (lQuestionNode != null)
                    {
                        lTBElement.QuestionText = lQuestionNode.InnerText;
                    }
                }

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lTBElement.Mandatory = readMandatory(lPropertiesNode);
                    lTBElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    lTBElement.TextblockReferenceGid = readGid(lPropertiesNode);
                    lTBElement.TextblockReferenceId = readId(lPropertiesNode);
                    lTBElement.TextblockReferencePath = readPath(lPropertiesNode);
                    lTBElement.TBID = readItemID(lPropertiesNode);
                    lTBElement.Rich = readRich(lPropertiesNode);
                    lTBElement.AnswerField = readAnswerField(lPropertiesNode);
                    lTBElement.AnswerFieldId = getFieldId(lTBElement.AnswerField);
                }

                readConditions(pNode, lTBElement);

                pElement.appendChild(lTBElement);

                return true;
            }
            return false;
        }

        //<element type="view">
        //  <properties criterium="Optional" gid="a1" id="a2" path="Path" filter="F"/>
        //</element>
        private Boolean readViewNode(XmlNode pNode, ElementBase pElement)
        {
            // Reads a view. Mandatory is always false, whatever the file says, while default
            // select, gid, id, path, item id and filter come from properties.
            if (pNode != null && pElement != null)
            {
                ElementView lViewElement = new ElementView(String.Empty);
                XmlAttribute lNameAttribute = pNode.Attributes["name"];
                String Name = lNameAttribute.Value;
                if (lNameAttribute != null)
                {
                    lViewElement.ViewTitle = lNameAttribute.Value;
                }
                lViewElement.Editable = readEditable(pNode);

                XmlNode lPropertiesNode = pNode.SelectSingleNode(PROPERTIES);
                if (lPropertiesNode != null)
                {
                    lViewElement.Mandatory = false;
                    lViewElement.DefaultSelect = readDefaultSelect(lPropertiesNode);
                    lViewElement.ViewGid = readGid(lPropertiesNode);
                    lViewElement.ViewId = readId(lPropertiesNode);
                    lViewElement.ViewPath = readPath(lPropertiesNode);
                    lViewElement.VID = readItemID(lPropertiesNode);
                    lViewElement.Filter = readFilter(lPropertiesNode);
                }

                readConditions(pNode, lViewElement);

                pElement.appendChild(lViewElement);

                return true;
            }
            return false;
        }

        private int findInCollection(SelectionObject.SelectionTypes findtype, String pName, String pId, String pPath, 
            TreeNodeCollection pCollection, ref SelectionObject foundItem, int foundresult)
        {
            // Scores each node whose tag type equals findtype, with rich textblocks counted as
            // textblocks: 4 for a name match ignoring case, 2 for a path match ignoring case, and
            // 1 for an exact non-empty id match. The sum maps onto the constants at the end of the
            // class. The best score above foundresult wins, ties keep the first node, and
            // path-only scores of 2 are ignored. An empty name returns EQUALMATCH at once without
            // touching foundItem.
            int findindex = foundresult;
            // Are wur searching a Name = "" ?
            if (pName.Equals(String.Empty))
                return EQUALMATCH;

            // Is the item in there ?
            if ((!pName.Equals(String.Empty)) && (pCollection != null))
            {
                foreach (TreeNode node in pCollection)
                {
                    int nodevalue = 0;
                    if (node.Tag != null)
                    {
                        SelectionObject nodeobject = node.Tag as SelectionObject;
                        SelectionObject.SelectionTypes selobj = nodeobject.SelectionType;
                        // allow repairs between rich and non-rich texblocks
                        if (selobj == SelectionObject.SelectionTypes.TextblockRich)
                            selobj = SelectionObject.SelectionTypes.Textblock;
                        if (selobj == findtype)
                        {
                            // namematch
                            if (!String.IsNullOrEmpty(pName) && nodeobject.Name.Equals(pName, StringComparison.OrdinalIgnoreCase))
                            {
                                nodevalue+=EQUALNAME;
                            }
                            // path match
                            if (nodeobject.Path.Equals(pPath, StringComparison.OrdinalIgnoreCase))
                            {
                                nodevalue+=EQUALPATH;
                            }
                            {
                                // idmatch
                                if (!String.IsNullOrEmpty(pId) && nodeobject.Id.Equals(pId))
                                {
                                    nodevalue++;
                                }
                            }
                        }
                    }

                    // For example, when searching for name Invoice, id 12 and path Forms, a node
                    // named invoice with path Forms and id 99 scores 6, and a node matching only
                    // id 12 scores 1.
                    switch (nodevalue)
                    {
                        case NOMATCH:
                        case EQUALPATH:
                            break;
                        default:
							if (nodevalue>findindex)
								{
								findindex=nodevalue;
								if (node.Tag != null)
								{	
							    	if (node.Tag is SelectionObject)
								    {
							        	foundItem = node.Tag as SelectionObject;
								    }
								}
								}
							break;
                    }
                    // evaluate any child nodes
                    if ((nodevalue != EQUALMATCH) && (nodevalue != EQUALNAMEPATH) && (node.Nodes != null))
                    {

                        // The children of a node are searched unless the node itself scored 6 or
                        // 7. The recursion starts from the best score so far, so a child only wins
                        // with a higher score.
                        SelectionObject lSelectionObject = new SelectionObject(SelectionObject.SelectionTypes.NONE, "", "", "", "");
                        nodevalue = findInCollection(findtype, pName, pId, pPath, node.Nodes, ref lSelectionObject, findindex);
                        if ((nodevalue != NOMATCH) && (nodevalue > findindex))
                        {
							findindex=nodevalue;
							foundItem = lSelectionObject;
                        }
					}
					// A score of 6 or 7 ends the search at once, so a later exact match cannot
					// replace an earlier name-and-path match.
					if ((findindex==EQUALMATCH)||(findindex==EQUALNAMEPATH))
					    {
							return findindex;
						}
                }
            }
            return findindex;
        }

        #region version number determination
        // Function determines element property with the highest Version number.
        private int setmaxhvnumber(int hvnumber, int new_hvnumber)
        {
            // Returns the larger of the two levels.
            if (hvnumber > new_hvnumber)
            {
                new_hvnumber = hvnumber;
            }
            return new_hvnumber;
        }

        private int determineChildrenVersionNumber(ElementBase element, int lastvnumber)
        {
            // Finds the highest feature level used by the descendants: 2 for an optional section
            // or textblock outside a group and for any view, 3 for conditions, 4 for question text
            // on groups, sections or textblocks and for a group minimum of 1, 6 for more than one
            // condition, 7 for an editable rich textblock, and 8 for a view filter. Each child's
            // subtree is included through recursion. An exception shows a message and returns the
            // level found so far.
            int lVersionNumber = lastvnumber;
            try
            {
                if (element.Children != null)
                {
                    foreach (ElementBase childlelement in element.Children)
                    {
						if (childlelement is ElementGroup)
						{
                            if (!(childlelement as ElementGroup).QuestionText.Equals(String.Empty))
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 4);
                    		}
							if ( (childlelement as ElementGroup).MinItems == 1)
							{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 4);
                    		}
							if ((childlelement as ElementGroup).UseCondition)
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 3);
                        		if ((childlelement as ElementGroup).ConditionList.Count > 1)
                        		{
                                	lVersionNumber = setmaxhvnumber(lVersionNumber, 6);
								}
                    		}

						}
						else if (childlelement is ElementSection)
						{
							if ((!(childlelement as ElementSection).Mandatory) 
								&& (!((childlelement as ElementSection).Parent is ElementGroup)))
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 2);
                    		}
							if (!(childlelement as ElementSection).QuestionText.Equals(String.Empty))
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 4);
                    		}
                        	if ((childlelement as ElementSection).UseCondition)
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 3);
                        		if ((childlelement as ElementSection).ConditionList.Count > 1)
                        		{
                                	lVersionNumber = setmaxhvnumber(lVersionNumber, 6);
								}
                    		}

						}
						else if ((childlelement is ElementTBReference))
						{
						    ElementTBReference selection = childlelement as ElementTBReference;
							if ((!selection.Mandatory)
								&& (!(selection.Parent is ElementGroup)))
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 2);
                    		}
							if (!selection.QuestionText.Equals(String.Empty))
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 4);
                    		}
                        	if (childlelement.UseCondition)
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 3);
                        		if (childlelement.ConditionList.Count > 1)
                        		{
                                	lVersionNumber = setmaxhvnumber(lVersionNumber, 6);
								}
                    		}
                            if (selection.Rich && selection.Editable)
                            {
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 7);
                    		}

						}
						else if (childlelement is ElementView)
						{
                            ElementView selection = childlelement as ElementView;
							lVersionNumber = setmaxhvnumber(lVersionNumber, 2);		// we assume there is no others
                            if (childlelement.UseCondition)
                    		{
                                lVersionNumber = setmaxhvnumber(lVersionNumber, 3);
                        		if (childlelement.ConditionList.Count > 1)
                        		{
                                	lVersionNumber = setmaxhvnumber(lVersionNumber, 6);
								}
                    		}
                            if (!String.IsNullOrEmpty(selection.Filter))
                            {
                               lVersionNumber = setmaxhvnumber(lVersionNumber, 8);
                            }                       
						}
                        // The child's recursion starts from the current level, so its result is
                        // never lower.
                        lVersionNumber = setmaxhvnumber(lVersionNumber, determineChildrenVersionNumber(childlelement, lVersionNumber));
                    }
                }
            }
            catch (Exception lException)
            {
                MessageBox.Show(lException.Message, C_PRODUCTDEFINITION_EDITOR);
            }
            return lVersionNumber;
        }

        private String determineVersionNumber(ElementProductDefinition element)
        {
            String lVersionAsString;
            try
            {
                // The level starts at 1 and is raised by the features in the tree, and a data
                // input name raises it to at least 5. A tree with one section that uses two
                // conditions gives 1.6, a view with a filter gives 1.8, and a tree with none of
                // these features gives 1.1. If anything throws, VERSION_NUMBER is written.
                String[] Myvnums = VERSION_NUMBER.Split(new char[] { '.' });
                int Myvnum = 1;

                Myvnum = determineChildrenVersionNumber(element, Myvnum);

                if (element.DataInputName!=String.Empty && Myvnum<5)
                {
                  Myvnum = 5;
                }
                if (Myvnums.Length == 2)
                {
                    lVersionAsString = Myvnums[0] + "." + Myvnum.ToString(); // determinded version number
                }
                else
                {
                    lVersionAsString = "1." + Myvnum.ToString(); // determinded version number
                }
            }
            catch (Exception)
            {
                lVersionAsString = VERSION_NUMBER;
            }
            return lVersionAsString;
        }
        #endregion version number determination

        public void Dispose()
        {
            // Only clears the version string; the structure and field dictionaries stay filled.
            myCurrentXMLVersion = null;
        }

        private class conversionInfo
        {
            /// <summary>
            /// Counts written elements by kind; writeChild increments a counter only after that
            /// element was written without an exception.
            /// </summary>
            public int sectionCounter = 0;
            public int textblockCounter = 0;
            public int groupCounter = 0;
            public int repeatingGroupCounter = 0;
            public int viewCounter = 0;
        }

    #region Constants
        /// <summary>
        /// Match scores are built from bits: 1 for id, 2 for path and 4 for name, so EQUALNAMEID 5
        /// is name plus id and EQUALMATCH 7 is all three. ValidateElement stores EQUALMATCH minus
        /// the score as the element's error state.
        /// </summary>
        private const int NOMATCH = 0;
        private const int EQUALID = 1;
        private const int EQUALPATH = 2;
        private const int EQUALPATHID = 3;
        private const int EQUALNAME = 4;
        private const int EQUALNAMEID = 5;
        private const int EQUALNAMEPATH = 6;
        private const int EQUALMATCH = 7;
        #endregion


    }
    #endregion
}
