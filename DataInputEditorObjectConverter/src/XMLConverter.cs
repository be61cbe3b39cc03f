using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
// Add the following for the TreeView
using System.Windows.Forms;
using DataInputEditorObjectClass;
using RepClientCB;

using System.IO;

namespace DataInputEditorObjectConverter
{

    /// <summary>
    /// Converts Data Backbone XML files into tree nodes and exports them as XSD.
    /// </summary>
    public class XMLConverter
    {
        /*
         *	Custom project developers need to add a call back implementation class.
         *	This should be a class that implements RepCallBackInterface
         */
        XmlNamespaceManager nsmngr;

        //
        // Information from the original XML file.  This is kept around so that
        // we can write the file back out to XSD format.
        //
        private const string C_DATAINPUT_EDITOR = "Data Backbone Viewer";
        private XmlNode myRoot;
        private RepClientCB.Interface myCallBackObject;

        // Dictionary of all the fieldsets that we have read in, and a bool to declare whether the fieldset is
        // a status fieldset.
        private Dictionary<string, KeyValuePair<XmlNodeList, bool>> hFields = new Dictionary<string, KeyValuePair<XmlNodeList, bool>>();

        // Dictionary of all the data structures we have delarded inside the Data Input file.
        private Dictionary<string, XmlNode> hStructures = new Dictionary<string, XmlNode>();

        /// <summary>
        /// Represents a structure read in from a Data Input Backbone file.
        /// </summary>
        private Dictionary<string, StructureHashtableValue> hStructuresWithID = new Dictionary<string, StructureHashtableValue>();


        public XMLConverter(RepClientCB.Interface callBackObject)
        {
            myCallBackObject = callBackObject;
        }

        /// <summary>
        /// Initialises a new class of type XMLConverter.
        /// </summary>
        public XMLConverter()
        {
            // in this instance, the project is not using this parameter.
            myCallBackObject = null;
        }

        /// <summary>
        /// This function handles scanning the fieldset defintion file.  This is a version of the file
        /// that has had any content removed, nad is importatnt to Data Input Editor because it understand
        /// the folders Backbone uses to store its fieldsets.  The reuslts are held in the hFields Dictionary
        /// of this class.
        /// </summary>
        /// <param name="root">The XmlNode root to scan.</param>
        private void ScanFieldsetsRoot(XmlNode root)
        {
            XmlNodeList children = root.SelectNodes("folder");
            bool needToPostFixWithDot = false;
            if (children != null)
            {
                string postFix;
                foreach (XmlNode folder in children)
                {
                    // The first folder's fieldsets are keyed by bare name; every later sibling
                    // folder appends "." plus its name, so a fieldset "Addr" in the second folder
                    // "Tax" is stored as "Addr.Tax". Reordering folders changes which set gets
                    // unsuffixed keys.
                    if (needToPostFixWithDot) postFix = "." + folder.Attributes["name"].Value;
                    else postFix = string.Empty;
                    // Nested folders inside a top-level folder inherit this same suffix rather
                    // than adding their own.
                    ScanFieldsets(folder, postFix);
                    // Set after the first call so only the first top-level folder is left
                    // unsuffixed.
                    needToPostFixWithDot = true;
                }
            }
        }

        /// <summary>
        /// Scans a fieldset defintion file and extracts the fieldsets into a Hash.
        /// </summary>
        /// <param name="root">An xml nove ot start the scan from</param>
        /// <param name="postfix">Folder location</param>
        private void ScanFieldsets(XmlNode root, string postfix)
        {
            XmlNodeList children = root.SelectNodes("fieldset");
            if (children != null)
            {
                foreach (XmlNode fieldset in children)
                    ScanFields(fieldset, postfix, false);
            }
            children = root.SelectNodes("status-fieldset");
            if (children != null)
            {
                foreach (XmlNode fieldset in children)
                    ScanFields(fieldset, postfix, true);
            }
            children = root.SelectNodes("folder");
            if (children != null)
            {
                foreach (XmlNode folder in children)
                    ScanFieldsets(folder, postfix);
            }
        }

        /// <summary>
        /// Scans a fieldset read out of a fieldset defintion xml file, and puts its contents into a hastable.
        /// </summary>
        /// <param name="fieldset">An xml fieldset from a fieldset defintion file.</param>
        /// <param name="postfix">Folder location</param>
        /// <param name="isStatus">Whether the fieldset is a status fieldset or not.</param>
        private void ScanFields(XmlNode fieldset, string postfix, bool isStatus)
        {
            XmlNodeList c = fieldset.SelectNodes("object");
            // The first fieldset seen under a key wins; later duplicates with the same name and
            // suffix are ignored rather than throwing. A fieldset element without a name attribute
            // throws here.
            if (c != null && !hFields.ContainsKey(fieldset.Attributes["name"].Value + postfix))
            {
                KeyValuePair<XmlNodeList, bool> pair = new KeyValuePair<XmlNodeList, bool>(c, isStatus);
                // The stored value is the live node list of object children, so later lookups read
                // field definitions straight from the loaded fieldset document.
                hFields.Add(fieldset.Attributes["name"].Value + postfix, pair);
            }
        }

        /// <summary>
        /// Scans a list of members from a file and populates the passed in hash tables.
        /// </summary>
        /// <param name="memberlist">XmlNodeList (list of all the member nodes in the data structure).
        /// This nodelist is extracted from a datastructure description read from a Data Input Backbone structure.</param>
        /// <param name="recordtable">A hash table to fill with the members that are records</param>
		/// <param name="fieldsettable">A hash table to fill with the members that are fieldsets</param>
        /// <param name="postfix">Folder location</param>
		/// <param name="memberOrder">A List of type KeyValuePair&gt;string,string&lt; that is filled with the order of the members </param>
        private void ScanMembers(XmlNodeList memberlist, MemberTable recordtable, MemberTable fieldsettable, string postfix, List<KeyValuePair<string, string>> memberOrder)
        {
            foreach (XmlNode member in memberlist)
            {
                // Members missing either a type or a name are skipped entirely and also left out
                // of the member order.
                if (member.Attributes["type"] != null && member.Attributes["name"] != null)
                {
                    string parsedMemberName = member.Attributes["name"].Value;
                    // setup up the type of the member
                    string parsedType = member.Attributes["type"].Value;
                    switch (parsedType)
                    {
                        case "RECORD":
                            // The suffix is appended to the referenced id so lookups hit
                            // structures scanned under the same import suffix; a RECORD without
                            // record-id throws here.
                            MemberHashtableValue h1 = new MemberHashtableValue(member.Attributes["record-id"].Value + postfix, false);
                            // MemberTable.Add is called per member name, so two members with the
                            // same name in one structure follow whatever Add does on a duplicate
                            // key.
                            recordtable.Add(parsedMemberName, h1);
                            break;
                        case "FIELDSET":
                            MemberHashtableValue h2 = new MemberHashtableValue(member.Attributes["fieldset-type"].Value + postfix, false);
                            fieldsettable.Add(parsedMemberName, h2);
                            break;
                        case "ARRAY":
                            // array of either records or fieldsets
                            XmlNode elementnode = member.SelectSingleNode("ds:element", nsmngr);
                            // An ARRAY without a ds:element child makes elementnode null and
                            // throws on this line.
                            if (elementnode.Attributes["type"] != null)
                            {
                                // parsedType is overwritten with the element type, so the member
                                // order records arrays as RECORD or FIELDSET and the tree builder
                                // relies on the IsArray flag to tell them apart.
                                parsedType = elementnode.Attributes["type"].Value;
                                switch (parsedType)
                                {
                                    case "RECORD":
                                        MemberHashtableValue h3 = new MemberHashtableValue(elementnode.Attributes["record-id"].Value + postfix, true);
                                        recordtable.Add(parsedMemberName, h3);
                                        break;
                                    case "FIELDSET":
                                        MemberHashtableValue h4 = new MemberHashtableValue(elementnode.Attributes["fieldset-type"].Value + postfix, true);
                                        fieldsettable.Add(parsedMemberName, h4);
                                        break;
                                }
                            }
                            break;
                    }
                    // Types other than RECORD and FIELDSET are still recorded in the order list,
                    // but the tree builder shows only those two.
                    KeyValuePair<string, string> p = new KeyValuePair<string, string>(parsedMemberName, parsedType);
                    memberOrder.Add(p);
                }
            }
        }

        /// <summary>
        /// Scans a list of data structures that are given ids.
        /// </summary>
        /// <param name="structuresWithID">An XML node list of all the data structures in the current file that have
        /// registered ids..</param>
        /// <param name="postfix">Folder location</param>
        private void ScanDataStructuresWithID(XmlNodeList structuresWithID, string postfix)
        {
            foreach (XmlNode structureNode in structuresWithID)
            {
                // Some blank initialisation for progressive practices.
                MemberTable recordsTable = new MemberTable();
                MemberTable fieldsetsTable = new MemberTable();
                List<KeyValuePair<string, string>> memberOrder = new List<KeyValuePair<string, string>>();

                string structureName = structureNode.Attributes["name"].Value;

                // Scans the members within the datastructure
                ScanMembers(structureNode.SelectNodes("ds:member",nsmngr), recordsTable, fieldsetsTable, postfix,memberOrder);

                StructureHashtableValue tableValue = new StructureHashtableValue(structureName, recordsTable, fieldsetsTable, memberOrder);

                // The first structure registered with a given id plus suffix is kept; later ones
                // with the same key are dropped. A structure without an id or name attribute
                // throws.
                if (!hStructuresWithID.ContainsKey(structureNode.Attributes["id"].Value + postfix))
                {
                    hStructuresWithID.Add(structureNode.Attributes["id"].Value + postfix, tableValue);
                }
            }
        }

        /// <summary>
        /// Finds a fieldset in the fieldset structure.
        /// </summary>
        /// <param name="fs">An Xml node</param>
        /// <returns></returns>
        public XmlNodeList findfieldNode(string fs)
        {
            // Null is checked because Dictionary.TryGetValue throws on a null key.
            if (fs == null) return null;

            KeyValuePair<XmlNodeList, bool> pair = new KeyValuePair<XmlNodeList, bool>();
            // Returns null both for unknown names and for null input; callers treat null as "no
            // field definitions".
            if (hFields.TryGetValue(fs, out pair))
                return pair.Key;
            return null;
        }

        /// <summary>
        /// Finds a fieldset type in the fieldset structure.
        /// </summary>
        /// <param name="fs">An Xml node</param>
        /// <returns></returns>
        public bool findfieldsetType(string fs)
        {
            if (fs == null) return false;

            KeyValuePair<XmlNodeList, bool> pair = new KeyValuePair<XmlNodeList, bool>();
            // Unknown fieldset names report as non-status.
            if (hFields.TryGetValue(fs,  out pair))
                return pair.Value;
            return false;
        }

        /// <summary>
        /// Finds a data structure in the Data Input structures hash table.
        /// </summary>
        /// <param name="pId">The data structure's ID</param>
        /// <returns>An Xml Node.</returns>
        public XmlNode findDataInputStructure(string pId)
        {
            // Unlike the fieldset lookups, a null id is not guarded here and ContainsKey throws on
            // it.
            if (hStructures.ContainsKey(pId))
                return hStructures[pId];
            return null;
        }

        /// <summary>
        /// Scans a list of data structures.
        /// </summary>
        /// <param name="structures">Xml node list of structures to scan.</param>
        /// <param name="postfix">Folder location</param>
        private void ScanDataStructures(XmlNodeList structures, string postfix)
        {
            foreach (XmlNode structureNode in structures)
            {
                // Keyed by id plus import suffix, first occurrence wins, matching the key scheme
                // of hStructuresWithID.
                if (!hStructures.ContainsKey(structureNode.Attributes["id"].Value + postfix))
                {
                    hStructures.Add(structureNode.Attributes["id"].Value + postfix, structureNode);
                }
            }
        }

        /// <summary>
        /// Finds a data input structure based on its id.
        /// </summary>
        /// <param name="pId">The structure's id.</param>
        /// <returns>Data input structure that has the matching id.</returns>
        private StructureHashtableValue findDataInputStructureWithID(string pId)
        {
            StructureHashtableValue structureValue = new StructureHashtableValue();
            if (hStructuresWithID.TryGetValue(pId, out structureValue))
                return structureValue;
            return null;
        }

        /// <summary>
        /// Reads a data input structure into a tree node.
        /// </summary>
        /// <param name="rootId">The file version for the file</param>
        /// <param name="dscollection">A tree node collection</param>
        /// <param name="path">The path in the tree of the structure to be read.</param>
        public void readDataInputStructure(string rootId, TreeNodeCollection dscollection, string path)
        {
            StructureHashtableValue structureValue = findDataInputStructureWithID(rootId);

            // Nothing is added when the id is unknown, so an unresolved record reference simply
            // expands to no children.
            if (structureValue != null && structureValue.myMemberOrder != null && structureValue.myMemberTable != null && structureValue.myFieldsetTable != null)
            {
                foreach (KeyValuePair<string, string> p in structureValue.myMemberOrder)
                {
                    string nodeTag = p.Key;
                    // Members whose recorded type is neither RECORD nor FIELDSET produce no tree
                    // node.
                    if (p.Value == "RECORD")
                    {
                        MemberHashtableValue veryTempValue = new MemberHashtableValue();
                        if (structureValue.myMemberTable.TryGetValue(p.Key, out veryTempValue))
                        {
                            string RecordOrFieldsetId = veryTempValue.TypeOrId;
                            // May be null when the referenced record id was never scanned; the
                            // node is still created with a null CurrentElement.
                            XmlNode ds = findDataInputStructure(RecordOrFieldsetId);
                            if (!veryTempValue.IsArray)
                            {
                                TreeNode ddsNode = new TreeNode(nodeTag, (int)TreeViewImageIndexes.RECORD, (int)TreeViewImageIndexes.RECORD);
                                ElementBase single = new ElementBase(nodeTag, "", RecordOrFieldsetId, ElementBase.ditype.RECORD, false);
                                single.CurrentElement = ds;
                                ddsNode.ToolTipText = Properties.Resources.ToolTip_record;
                                ddsNode.Tag = single;
                                // A placeholder child makes the node show an expand marker so its
                                // children can be loaded later on expansion.
                                ddsNode.Nodes.Add("dummy");
                                dscollection.Add(ddsNode);
                            }
                            else
                            {
                                TreeNode ddsNode = new TreeNode(nodeTag, (int)TreeViewImageIndexes.RECORDARRAY, (int)TreeViewImageIndexes.RECORDARRAY);
                                ElementBase manyObjects = new ElementBase(nodeTag, "", RecordOrFieldsetId, ElementBase.ditype.RECORDARRAY, false);
                                manyObjects.CurrentElement = ds;
                                ddsNode.ToolTipText = Properties.Resources.ToolTip_array + " " + Properties.Resources.ToolTip_record;
                                ddsNode.Tag = manyObjects;
                                ddsNode.Nodes.Add("dummy");
                                dscollection.Add(ddsNode);
                            }
                        }
                    }
                    else if (p.Value == "FIELDSET")
                    {
                        MemberHashtableValue veryTempValue = new MemberHashtableValue();
                        if (structureValue.myFieldsetTable.TryGetValue(p.Key, out veryTempValue))
                        {
                            string RecordOrFieldsetId = veryTempValue.TypeOrId;

                            // The returned node list is not used; only the status flag below
                            // affects the display.
                            findfieldNode(RecordOrFieldsetId);

                            bool stat = findfieldsetType(RecordOrFieldsetId);
                            if (!veryTempValue.IsArray)
                            {
                                ElementBase single = new ElementBase(nodeTag, "", "", ElementBase.ditype.FIELDSET, false);

                                string io = nodeTag;
                                single.ElementDefinedAs = RecordOrFieldsetId;
                                // Only the part before the first dot is shown, hiding the import
                                // suffix; "Addr.Tax" displays as "defined as Addr".
                                if (RecordOrFieldsetId.Contains("."))
                                    io += " defined as " + single.ElementDefinedAs.Substring(0, single.ElementDefinedAs.IndexOf("."));
                                else
                                    io += " defined as " + single.ElementDefinedAs;
                                if (stat)
                                    io += " (Status)";
                                TreeNode ddsNode = new TreeNode(io, (int)TreeViewImageIndexes.FIELDSET, (int)TreeViewImageIndexes.FIELDSET);
                                single.ElementDefinedAs = RecordOrFieldsetId;
                                ddsNode.Tag = single;
                                ddsNode.ToolTipText = Properties.Resources.ToolTip_fieldset;
                                ddsNode.Nodes.Add("dummy");
                                dscollection.Add(ddsNode);
                            }
                            else
                            {
                                ElementBase manyObjects = new ElementBase(nodeTag, "", "", ElementBase.ditype.FIELDSETARRAY, false);
                                string io = nodeTag;
                                manyObjects.ElementDefinedAs = RecordOrFieldsetId;
                                if (RecordOrFieldsetId.Contains("."))
                                    io += " defined as " + manyObjects.ElementDefinedAs.Substring(0, manyObjects.ElementDefinedAs.IndexOf("."));
                                else
                                    io += " defined as " + manyObjects.ElementDefinedAs;
                                if (stat)
                                    io += " (Status)";
                                // Fieldset arrays reuse the record-array icon.
                                TreeNode ddsNode = new TreeNode(io, (int)TreeViewImageIndexes.RECORDARRAY, (int)TreeViewImageIndexes.RECORDARRAY);
                                manyObjects.ElementDefinedAs = RecordOrFieldsetId;
                                ddsNode.Tag = manyObjects;
                                ddsNode.ToolTipText = Properties.Resources.ToolTip_fieldset;
                                ddsNode.Nodes.Add("dummy");
                                dscollection.Add(ddsNode);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads in a data input file from a Byte array.
        /// </summary>
        /// <param name="pByteArray">Byte array to read from.</param>
        /// <param name="pFieldsFile">Fieldset defintion file</param>
        /// <param name="postfix">Folder location</param>
        /// <param name="impId">Import id</param>
        /// <param name="dataInputId">Out parameter, writes the id retrieved from the data input file</param>
        /// <returns>A tree node colleciton that represents the jobs in the file.</returns>
        public TreeNodeCollection ReadDataInput(byte[] pByteArray, string pFieldsFile, string postfix, string impId, out string dataInputId)
        {
            // The stream is closed in finally; only XmlException is shown to the user, any other
            // exception propagates.
            MemoryStream m = new MemoryStream(pByteArray);
            m.Position = 0;
            try
            {
                return ReadDataInput(m, pFieldsFile, postfix, impId, out dataInputId);
            }
            catch (XmlException e)
            {
                MessageBox.Show(Properties.Resources.MSG_UNEXPECTED_ERROR_LOADING + ": " + e.Message, C_DATAINPUT_EDITOR);
                dataInputId = string.Empty;
                return null;
            }
            finally
            {
                m.Close();
                m.Dispose();
            }
        }

        /// <summary>
        /// Reads a Data Input file from a physical file.
        /// </summary>
        /// <param name="filename">Filename of the file to read.</param>
        /// <param name="pFieldsFile">Fieldset defintion file</param>
        /// <param name="postfix">Folder location</param>
        /// <param name="impId">Import id</param>
        /// <param name="dataInputId">Out parameter, writes the id retrieved from the data input file</param>
        public void ReadDataInputFromFile(string filename, string pFieldsFile, string postfix, string impId, out string dataInputId)
        {
            dataInputId = string.Empty;
            FileStream f = new FileStream(filename, FileMode.Open, FileAccess.Read);
            f.Position = 0;
            try
            {
                // The returned tree is discarded; this call is used only for its side effect of
                // filling the lookup tables and myRoot, so a file that gives no tree is refused.
                if (ReadDataInput(f, pFieldsFile, postfix, impId, out dataInputId) == null)
                    throw new XmlException(filename + " holds no data backbone of version 1.0 or 1.1 with a known root structure");
            }
            finally
            {
                f.Close();
                f.Dispose();
            }
        }

        /// <summary>
        /// Reads a data input file from an I/O stream.
        /// </summary>
        /// <param name="stream">The I/O stream to read the file from.</param>
        /// <param name="pFieldsFile">Fieldset defintion file</param>
        /// <param name="postfix">Folder location</param>
        /// <param name="impId">Import id</param>
        /// <param name="dataInputId">Out parameter, writes the id retrieved from the data input file</param>
        /// <returns>A tree node colleciton that represents the jobs in the file.</returns>
        public TreeNodeCollection ReadDataInput(Stream stream, string pFieldsFile, string postfix, string impId, out string dataInputId)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Clearing the resolver stops the document from loading external DTDs or entities
            // while parsing.
            xmlDoc.XmlResolver = null;

            xmlDoc.Load(stream);

            return ReadDataInput(xmlDoc, pFieldsFile, postfix, impId, out dataInputId);
        }

        /// <summary> 
        /// Reads in a data input editor file
        /// </summary>
        /// <param name="xmlDoc">
        /// The loaded data input document
        /// </param>
        /// <returns> 
        /// a root data struicture that sits on top of the structure in the file
        /// </returns>
        public TreeNodeCollection ReadDataInput(XmlDocument xmlDoc, string pFieldsFile, string postfix, string impId, out string dataInputId)
        {
            dataInputId = string.Empty;
            try
            {
                //get the name space manager
                XmlNameTable nt = xmlDoc.NameTable;
                // Rebuilt on every call, including recursive import reads, so the manager always
                // follows the document currently being read.
                nsmngr = new XmlNamespaceManager(nt);
                nsmngr.AddNamespace("ds", "urn:RecordInterface");


                /* for all folders in the input file, get the name attribute and look for it in the structure tree
                   node attachments */

                if (!pFieldsFile.Equals("") && postfix == string.Empty)
                {
                    XmlDocument xmlOut = new XmlDocument();
                    xmlOut.XmlResolver = null;
                    xmlOut.Load(pFieldsFile);
                    // LastChild is used as the document element, which skips a leading XML
                    // declaration or comments.
                    ScanFieldsetsRoot(xmlOut.LastChild);
                }

                string rootId = "";
                // find the root data structure
                XmlNode root = xmlDoc.SelectSingleNode("ds:backbone",nsmngr);
                // find the version (examine documentation to find supported versions)
                XmlAttribute ad = root.Attributes["version"];
                string myVersion = "";
                if (ad != null)
                    myVersion = ad.Value;
                // Only versions 1.0 and 1.1 are accepted; any other or missing version returns
                // null with the tables left unchanged.
                if (!myVersion.Equals("1.0") && !myVersion.Equals("1.1"))
                    return null;

                // load the data structures into the hashtable for later use
                ScanDataStructuresWithID(root.SelectNodes("ds:structure",nsmngr), postfix);

                ScanDataStructures(root.SelectNodes("ds:structure",nsmngr), postfix);

                /*
                 * If this is a Total Designer Project, we need to pull in any shared structures.
                 * Start pulling in any imported structures
                 */
                 
                if (myCallBackObject != null)
                {
                    XmlNodeList importStructLst = root.SelectNodes("ds:import", nsmngr);
                    byte[] strcByteArray = null;
                    string returnedId = string.Empty;
                    string name = string.Empty;
                    string deviceId = impId;
                    foreach (XmlNode importStruct in importStructLst)
                    {
                        if (importStruct.Attributes["name"] != null && importStruct.Attributes["id"] != null)
                        {
                            name = importStruct.Attributes["name"].Value;
                            impId = importStruct.Attributes["id"].Value;
                            strcByteArray = myCallBackObject.getDataStructureXMLForSharedProj(name);
                            // Each import is read recursively with suffix "." plus the import
                            // name, so its ids cannot collide with this file's ids, and its root
                            // is registered under the import's id.
                            ReadDataInput(strcByteArray, pFieldsFile, "." + name, impId, out returnedId);
                            // impId is reused as the per-import id in the loop, so it is restored
                            // to the caller's value before the root re-keying below.
                            impId = deviceId;
                        }
                    }
                }
                
                // A missing ds:root-node throws here.
                XmlAttribute rootstructureattribute = root.SelectSingleNode("ds:root-node", nsmngr).Attributes["structure-id"];
                if (rootstructureattribute != null)
                {
                    rootId = rootstructureattribute.Value;
                    // On an imported read the root structure is moved from "rootId.suffix" to the
                    // import id that referencing records use. The indexer throws if rootId plus
                    // suffix is absent.
                    if (impId != string.Empty && !hStructuresWithID.ContainsKey(impId) && hStructuresWithID[rootId + postfix] != null)
                    {
                        hStructuresWithID.Add(impId, hStructuresWithID[rootId + postfix]);
                        if (hStructuresWithID.ContainsKey(rootId + postfix))
                            hStructuresWithID.Remove(rootId + postfix);
                    }
                    if (impId != string.Empty && !hStructures.ContainsKey(impId) && hStructures[rootId + postfix] != null)
                    {
                        hStructures.Add(impId, hStructures[rootId + postfix]);
                        if (hStructures.ContainsKey(rootId + postfix))
                            hStructures.Remove(rootId + postfix);
                    }
                }
                // Only the top-level read builds a tree; recursive import reads just fill the
                // tables and return null.
                if (postfix == string.Empty)
                {
                    // find the root definition in that list and create our root node in the tree
                    myRoot = findDataInputStructure(rootId);
                    if (myRoot == null)
                    {
                        return null;
                    }

                    

                    TreeNode root1 = new TreeNode("Data Input");


                    TreeNode myRootDataStructure = new TreeNode(myRoot.Attributes["name"].Value, (int)TreeViewImageIndexes.RECORD, (int)TreeViewImageIndexes.RECORD);
                    ElementBase single = new ElementBase(myRoot.Attributes["name"].Value, "", rootId, ElementBase.ditype.RECORD, true);
                    single.CurrentElement = myRoot;
                    myRootDataStructure.Tag = single;
                    root1.Nodes.Add(myRootDataStructure);

                    TreeNodeCollection ddsCollection = root1.Nodes;

                    // The root node itself is added above; members of the root structure are added
                    // as its siblings under "Data Input".
                    readDataInputStructure(rootId + postfix, ddsCollection, string.Empty);

                    dataInputId = rootId;

                    return root1.Nodes;
                }
                return null;
            }
			finally
			{
				xmlDoc = null;
			}
        }

        /// <summary>
        /// Finds the hStructures key of the structure with the given id that was read from the same
        /// document as the referencing member, falling back to the id itself.
        /// </summary>
        private string findStructKey(XmlNode member, string recordId)
        {
            foreach (KeyValuePair<string, XmlNode> entry in hStructures)
            {
                XmlAttribute a = entry.Value.Attributes["id"];
                if (entry.Value.OwnerDocument == member.OwnerDocument && a != null && a.Value == recordId)
                    return entry.Key;
            }
            return recordId;
        }

        /* <summary>
        // Writes out an XSD file with the structure defined by Data Input.
        // </summary>
        // <param name="file">The filename of the XSD to write out.</param>
         */
        public void WriteXSD(string file)
        {
            // don't try and export an empty file
            if (myRoot == null)
                return;

            // Namespace of XSD schema document
            string schemaNS = "http://www.w3.org/2001/XMLSchema";
            // name space prefix used when referrring to member types
            string currNS = "ns:";
            // string prefix for structure type names
            string structNS = "d";
            // string prefix for fieldset type names
            string fieldsetNS = "f";

            // page 15 - defines the default namespace of the data structure definitions
            // use the name of the root structure for now.
            string defaultNS = myRoot.Attributes["name"].Value;

            /*
             *	The XML output is sacrosanct and this is confirmed in Custom Composer
             *	to whom interpretation of the field definition file has been handed.
             *	Good naming conventions dictate that we should hide the xsi prefix from a user
             *	by default whcih we do by storing attributes memberof='xsi' locally.
             *	Technically we should have a modifier key to confirm that the people who developed
             *	the xsd export idea planned the xsi output because the xsd wrapper below uses tnis
             *	prefix as does ccm.
             *	Custom Composer expects these attributes using this prefix which we use
             */
            string itpAttributeNS = "itp";

            //
            // Calculate the names that we're going to use for the filename.
            string attrFilename = Path.GetFileNameWithoutExtension(file) + "-itp" + Path.GetExtension(file);
            string attrFullFilename = Path.Combine(Path.GetDirectoryName(file), attrFilename);
            string ccmFullFilename = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "-batch" + Path.GetExtension(file));

            // page 16 - indentation coding standards
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = false;
            settings.Encoding = Encoding.UTF8;

            // The writer is not in a using block, so an exception during export leaves the file
            // open.
            XmlWriter writer = XmlWriter.Create(file, settings);

            // write out the XML declaration
            writer.WriteStartDocument();

            // write the namespaces and root element
            writer.WriteStartElement("xs", "schema", schemaNS);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", "ns", null, "urn:backbone:" + defaultNS);
            writer.WriteAttributeString("xmlns", "itp", null, "urn:itp:backbone");
            // elements targetted at this namespace should be qualified with the namespace prefix
            writer.WriteAttributeString("elementFormDefault", "qualified");
            // define the namespace prefix and location for the document
            writer.WriteAttributeString("targetNamespace", "urn:backbone:" + defaultNS);

            // indicate when the file was processed
            writer.WriteStartElement("annotation", schemaNS);
            writer.WriteStartElement("documentation", schemaNS);
            writer.WriteRaw("This XSD represents Data Backbone " + defaultNS + ".\n");
            // The current local time is written into the schema, so two exports of the same
            // structure never produce identical files.
            writer.WriteRaw("Exported on " + DateTime.Now + ".\n");
            writer.WriteEndElement();
            writer.WriteEndElement();

            // write out a comment about the attributes file that should be imported
            writer.WriteComment(" See companion file '" + attrFilename + "' for these attributes. ");

            writer.WriteStartElement("import", schemaNS);
            writer.WriteAttributeString("namespace", "urn:itp:backbone");
            writer.WriteAttributeString("schemaLocation", Path.GetFileNameWithoutExtension(file) + "-itp" + Path.GetExtension(file));
            writer.WriteEndElement();


            // define each of the structures
            // two stages: 16-bit is trying to embed . in the type names
            Dictionary<string, string> structMap = new Dictionary<string, string>();
            Dictionary<string, int> structCounter = new Dictionary<string, int>();
            foreach (KeyValuePair<string, XmlNode> struc in hStructures)
            {
                string id = struc.Key;
                string name = struc.Value.Attributes["name"].Value;
                // Structure names can repeat across imports, so repeats get a counter: the first
                // "Addr" maps to "dAddr", the second to "dAddr1", the third to "dAddr2".
                if (structCounter.ContainsKey(name))
                {
                    structCounter[name]++;
                    name += structCounter[name];
                }
                else
                    structCounter.Add(name, 0);
                // Must be built in full before writing types, because members refer to structures
                // by id through this map.
                structMap.Add(id, structNS + name);

            }

            // write out each of the structures
            // These define member types at the bottom of the file
            Dictionary<string, string> fieldsetMap = new Dictionary<string, string>();
            foreach (KeyValuePair<string, XmlNode> struc in hStructures)
            {
                string id = struc.Key;
                XmlNode structNode = struc.Value;

                string name = structMap[id];

                writer.WriteStartElement("complexType", schemaNS);
                writer.WriteAttributeString("name", name);

                writer.WriteStartElement("sequence", schemaNS);
                XmlNodeList memberList = structNode.SelectNodes("ds:member",nsmngr);
                foreach (XmlNode member in memberList)
                {
                    // attributes of the member element
                    XmlAttribute type = member.Attributes["type"];
                    XmlAttribute memberName = member.Attributes["name"];
                    if (type != null && memberName != null)
                    {
                        string t = type.Value;
                        string n = memberName.Value;

                        writer.WriteStartElement("element", schemaNS);
                        writer.WriteAttributeString("name", n);
                        string s;
                        XmlNode noddy = member;
                        // determine if this is an array
                        if (t.Equals("ARRAY"))
                        {
                            writer.WriteAttributeString("minOccurs", "0");
                            // Arrays are exported with a fixed upper bound of 9999 occurrences.
                            writer.WriteAttributeString("maxOccurs", "9999");
                            // probably one element of type SET, RECORD, or Field
                            noddy = member.SelectNodes("ds:element",nsmngr).Item(0);
                            t = noddy.Attributes["type"].Value;
                        }
                        else if (t.Equals("RECORD"))
                        {
                            writer.WriteAttributeString("minOccurs", "0");
                        }
                        else if (t.Equals("FIELDSET"))
                        {
                            writer.WriteAttributeString("minOccurs", "0");
                        }

                        if (t.Equals("RECORD"))
                        {
                            // The record-id is resolved to the key of the structure read from the
                            // same document, so imported structures are found under their suffixed key.
                            s = structMap[findStructKey(noddy, noddy.Attributes["record-id"].Value)];
                        }
                        else if (t.Equals("FIELDSET"))
                        {
                            XmlAttribute aa = noddy.Attributes["fieldset-type"];
                            if (aa == null)
                                s = n;
                            else
                                s = aa.Value;
                            // Collected here so each referenced fieldset is emitted once as a
                            // complex type after all structures.
                            fieldsetMap[s] = fieldsetNS + s;
                            s = fieldsetNS + s;
                        }
                        else
                        {
                            // Member types other than RECORD and FIELDSET are written with a
                            // placeholder type name.
                            s = "???";
                        }

                        writer.WriteAttributeString("type", currNS + s);

                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            // write out the fieldset decls as complex types
            foreach (KeyValuePair<string, string> fset in fieldsetMap)
            {
                writer.WriteStartElement("complexType", schemaNS);
                writer.WriteAttributeString("name", fset.Value);

                // "all" allows the fields in any order, each at most once.
                writer.WriteStartElement("all", schemaNS);

                //there are instances where a fieldset name is given but has no definition
                //in the field input files

                XmlNodeList fieldslist = findfieldNode(fset.Key);
                // A fieldset referenced but not defined is still emitted, as an empty type.
                if (fieldslist != null)
                {
                    foreach (XmlNode fieldNode in fieldslist)
                    {
                        writer.WriteStartElement("element", schemaNS);
                        writer.WriteAttributeString("name", fieldNode.Attributes["name"].Value);

                        writer.WriteAttributeString("type", "xs:string");

                        /* The representation of ALL as minOccurs=1 maxOccurs=1 created schema
                        * validation problems with the ecode record.
                        * With the advent of the Universal Agency Code field (replacing Agency Code), 
                        * this field needed to be removed from the ecode record. This would allow a 
                        * user to replace his own agency code with someone else's. It would still be 
                        * safe because he would be using a site administrator's Universal Agency Code.
                        */
                        //DO NOT REMOVE minOccurs, is essential for replacing unset datat with nill during batch file processing
                        writer.WriteAttributeString("minOccurs", "0");

                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            // define the root structure
            string name2 = myRoot.Attributes["name"].Value;
            // The root's id is looked up unsuffixed; it is present because the top-level
            // structures were scanned with an empty suffix.
            string typ = structMap[myRoot.Attributes["id"].Value];
            writer.WriteStartElement("element", schemaNS);
            writer.WriteAttributeString("name", name2);

            writer.WriteStartElement("complexType", schemaNS);

            writer.WriteStartElement("complexContent", schemaNS);
            writer.WriteStartElement("extension", schemaNS);

            writer.WriteAttributeString("base", currNS + typ);

            writer.WriteStartElement("attribute", schemaNS);
            // The four attributes refer to the itp namespace, declared in the companion attributes
            // schema imported near the top.
            writer.WriteAttributeString("ref", "itp:format");
            writer.WriteAttributeString("use", "required");
            writer.WriteEndElement();

            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("ref", "itp:version");
            writer.WriteAttributeString("use", "optional");
            writer.WriteEndElement();

            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("ref", "itp:databackbone-revision");
            writer.WriteAttributeString("use", "optional");
            writer.WriteEndElement();

            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("ref", "itp:description");
            writer.WriteAttributeString("use", "optional");
            writer.WriteEndElement();

            writer.WriteEndElement(); // extension

            writer.WriteEndElement(); // complexContent

            writer.WriteEndElement(); // complextype

            writer.WriteEndElement(); // element

            writer.WriteEndElement(); // schema
            writer.Close();

            // Now export the ITP attributes file.
            writer = XmlWriter.Create(attrFullFilename, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement("xs", "schema", schemaNS);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", itpAttributeNS, null, "urn:itp:backbone");
            writer.WriteAttributeString("elementFormDefault", "qualified");
            writer.WriteAttributeString("targetNamespace", "urn:itp:backbone");

            // format
            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("name", "format");
            // string type so that we can ignore case of the value
            writer.WriteAttributeString("type", "xs:string");
            // The format attribute is fixed to "1.0", so instance documents must carry exactly
            // that value.
            writer.WriteAttributeString("fixed", "1.0");
            writer.WriteEndElement();

            // version
            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("name", "version");
            writer.WriteAttributeString("type", "xs:string");
            writer.WriteEndElement();

            // databackbone-revision
            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("name", "databackbone-revision");
            writer.WriteAttributeString("type", "xs:string");
            writer.WriteEndElement();

            // description
            writer.WriteStartElement("attribute", schemaNS);
            writer.WriteAttributeString("name", "description");
            writer.WriteAttributeString("type", "xs:string");
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Close();


            // Now export the file wrapper
            writer = XmlWriter.Create(ccmFullFilename, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement("xs", "schema", schemaNS);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", "ccm", null, "http://www.docbatch.example/ccm");
            writer.WriteAttributeString("xmlns", "ns", null, "urn:backbone:" + defaultNS);
            writer.WriteAttributeString("elementFormDefault", "qualified");
            writer.WriteAttributeString("targetNamespace", "http://www.docbatch.example/ccm");


            // indicate when the file was processed
            writer.WriteStartElement("annotation", schemaNS);
            writer.WriteStartElement("documentation", schemaNS);
            writer.WriteRaw("This XSD represents the wrapper XML for ITP/OnDemand Batch Mode processing.\n");
            writer.WriteRaw("Exported on " + DateTime.Now + ".\n");
            writer.WriteEndElement();
            writer.WriteEndElement();

            // write out a comment about the attributes file that should be imported
            writer.WriteComment(" Import the XSD describing the Data Backbone data structure ");


            writer.WriteStartElement("import", schemaNS);
            writer.WriteAttributeString("namespace", "urn:backbone:" + defaultNS);
            // The wrapper imports the data schema by its file name only, so all three files must
            // stay in the same folder.
            writer.WriteAttributeString("schemaLocation", Path.GetFileNameWithoutExtension(file) + Path.GetExtension(file));
            writer.WriteEndElement();

            writer.WriteStartElement("element", schemaNS);
            writer.WriteAttributeString("name", "Job");
            writer.WriteAttributeString("type", "ccm:Job");
            writer.WriteEndElement();


            writer.WriteComment(" Container element ");
            writer.WriteStartElement("complexType", schemaNS);
            writer.WriteAttributeString("name", "Job");
            writer.WriteStartElement("sequence", schemaNS);
            // The unbounded maxOccurs on the sequence lets a Job hold any number of Document
            // elements.
            writer.WriteAttributeString("maxOccurs", "unbounded");
            writer.WriteStartElement("element", schemaNS);
            writer.WriteAttributeString("name", "Document");
            writer.WriteAttributeString("type", "ccm:Document");
            writer.WriteEndElement(); // element
            writer.WriteEndElement(); // sequence
            writer.WriteEndElement(); // complextype




            writer.WriteComment(" Per-document element ");
            writer.WriteStartElement("complexType", schemaNS);
            writer.WriteAttributeString("name", "Document");
            // choice of either one or the other
            writer.WriteStartElement("all", schemaNS);
            writer.WriteStartElement("element", schemaNS);
            writer.WriteAttributeString("name", "CcmDocument");
            writer.WriteAttributeString("type", "ccm:CcmDocument");
            writer.WriteAttributeString("minOccurs", "0");
            writer.WriteAttributeString("maxOccurs", "1");
            writer.WriteEndElement(); // element
            writer.WriteStartElement("element", schemaNS);
            writer.WriteAttributeString("name", "Data");
            writer.WriteAttributeString("type", "ccm:Data");
            writer.WriteAttributeString("minOccurs", "0");
            writer.WriteAttributeString("maxOccurs", "1");
            writer.WriteEndElement(); // element
            writer.WriteEndElement(); // all
            writer.WriteEndElement(); // complextype



            writer.WriteComment(" Defines content of the _Document fieldset ");
            writer.WriteStartElement("complexType", schemaNS);
            writer.WriteAttributeString("name", "CcmDocument");
            writer.WriteStartElement("sequence", schemaNS);
            writer.WriteAttributeString("minOccurs", "0");
            writer.WriteAttributeString("maxOccurs", "unbounded");
            // The any wildcard accepts any element content for the CcmDocument part.
            writer.WriteStartElement("any", schemaNS);
            writer.WriteEndElement(); // any
            writer.WriteEndElement(); // sequence
            writer.WriteEndElement(); // complextype


            writer.WriteComment(" Defines Data Backbone content ");
            writer.WriteStartElement("complexType", schemaNS);
            writer.WriteAttributeString("name", "Data");
            writer.WriteStartElement("all", schemaNS);
            writer.WriteStartElement("element", schemaNS);
            // References the root element declared in the data schema, whose name is the root
            // structure's name.
            writer.WriteAttributeString("ref", "ns:" + defaultNS);
            writer.WriteAttributeString("minOccurs", "1");
            writer.WriteAttributeString("maxOccurs", "1");
            writer.WriteEndElement(); // element
            writer.WriteEndElement(); // all
            writer.WriteEndElement(); // complextype


            writer.WriteEndElement(); // schema
            writer.Close();
        }
    } // end class XMLConverter

} // end namespace DataInputEditorObjectConverter
