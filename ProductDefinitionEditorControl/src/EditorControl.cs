using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using ProductDefinitionObjectClass;
using ProductDefinitionEditorGui;
using RepClientCB;
using ProductDefinitionObjectConverter;
using System.Resources;
using System.Globalization;
using System.Threading;
using ProductDefinitionEditorControl.Properties;

namespace ProductDefinitionEditorControl
{
    /// <summary>
    /// This class holds all the publik callable Methods.
    /// </summary>
    public class EditorControl
    {
        private delegate void AnonymousDelegate();

        #region private members

        private MainProductDefinitionEditorForm myProductDefinitionEditor;
        private ProductDefinitionObject myProductDefinitionObject;
        private XMLConverter myConverter;
        private TreeNodeCollection myTBCollection;
        private TreeNodeCollection myQFormCollection;
        private TreeNodeCollection myViewCollection;
        private TreeNodeCollection myFieldCollection;

        Interface myCallBackObject;

        private void Log(string message)
        {
            if (myCallBackObject != null)
            {
                myCallBackObject.Log(message);
            }
        }
        #endregion private members

        #region public methods

        public EditorControl(Interface pCallBackObject)
        {
            myCallBackObject = pCallBackObject;
        }

        /// <summary>
        /// Calls the editor gui in ProductDefinitionEditor, displays the product definition tree
        /// and should do all the editing stuff.
        /// </summary>
        /// <param name="pProductDefinitionId">The primary key of the product definition in repository.</param>
        /// <param name="pName">The name of the product definition</param>
        /// <param name="pProductDefinitionXml">A buffer containinng the XML representation of the product definition.
        /// The XML string has the following content:
        /// <![CDATA[ 
        /// <?xml version="1.0" encoding="UTF-8" standalone="no"?>
        /// <!DOCTYPE CWProjectFormat>
        /// <ProductDefinition> 
        ///	  <ChoiceProductGroup choiceProductGroupId="1" productGroupId="2"/>
        ///	  <ChoiceProduct choiceProductId="3" productRuleId="5">
        ///	    <ProductResource choiceIp="PGI" textBlockId="8"/>
        ///	  </ChoiceProduct>
        /// </ProductDefinition>
        /// ]]>
        /// ProductRuleId is Ptr to the product in repository.
        /// TextBlockIds are the Primary Keys of textblocks in repository.
        /// ProductGroupId is the Ptr to the product group in repository.
        /// ChoiceProductGroup and ChoiceProduct represent the current content wizard into which product XML (ProductResource node) can be inserted
        /// </param>
        ///<param name="language">The ISO langauge in which the element descriptions of the editor will be displayed.</param>
        /// <param name="pTBXml">The XML string with all available Textblocks in repository.
        /// The XML string has the following content:
        /// <![CDATA[ 
        /// <TextBlockLookup>
        /// 	<ProductResource id="1" type="subSectionFree" idStr="N1" publish="P" repDisabled="false">
        /// 		<ProductResource id="2" type="subSectionFree" parent="1" idStr="N11" publish="P" repDisabled="false">
        /// 			<ProductResource id="134" type="cvPage" parent="2" idStr="N111" desc: name="topfornecedor1" publish="P" repDisabled="false" />
        /// 		</ProductResource>
        /// 	</ProductResource>
        /// </TextBlockLookup>
        /// ]]>
        /// </param>
        /// <param name="pViewPathXml">
        /// The XML string with all Views(Windows,Headers,Checkboxes) in repositiory.
        /// <![CDATA[ 
        /// <ViewPathLookup>
        /// 	<ProductResource id="860802" type="Window" idStr="" publish="P" parent="27">
        /// 		<Path>
        /// 			<Window id="860802"/>
        /// 			<CategoryPage id="860803"/>
        /// 			<MainPage id="27"/>
        /// 		</Path>
        /// 	</ProductResource>
        /// </ViewPathLookup>
        /// ]]>
        /// </param>
        /// <returns></returns>
        public Boolean loadProductDefinitions(UInt32 pProductDefinitionId,
            //Product Definition properties
                                              String pName,
                                              String pRevision,
                                              String pPath,
            //XMLs                            
                                              Byte[] pProductDefinitionXml,
                                              String language,
                                              Byte[] pTBXml,
                                              Byte[] pQFormXml,
                                              Byte[] pViewXml,
                                            ref TreeNodeCollection fieldcollection,
                                              Boolean isDBBProj,
                                              Boolean hasDBB
                                                )
        {
            // The UI culture is set before any resource string is read, so the messages below come
            // out in the requested language.
            SetLanguage(language);

            try
            {
                ProductDefinitionObject pdObj = new ProductDefinitionObject(pProductDefinitionId,
                                                                            pName, pPath, pRevision);

                // This default is replaced when the XML converts successfully. When no XML is
                // given, a fresh definition is created with its selection form hidden.
                pdObj.prodDefObject = new ElementProductDefinition(pProductDefinitionId, pName);
                if (pProductDefinitionXml == null)
                {
                    pdObj.prodDefObject = new ElementProductDefinition(pProductDefinitionId, pName);
                    ((ElementProductDefinition)(pdObj.prodDefObject)).ShowSelectionForm = "hide";
                }
                else
                {
                    ElementProductDefinition newPD = null;

                    newPD = myConverter.XMLByteArray2ProductDefinitionObject(pProductDefinitionXml, pName, hasDBB);
                    if (newPD != null)
                    {
                        pdObj.prodDefObject = newPD;
                    }
                    else
                    {
                        string msg = Properties.Resources.MSG_LOADXML_ERROR;
                        Log("ProductDefinitionEditor: " + msg);
                        MessageBox.Show(msg, Properties.Resources.CONTENT_WIZARD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                TreeNodeCollection tbCollection = myConverter.ReadTextblockSelection(pTBXml);
                TreeNodeCollection qformCollection = myConverter.ReadQFormSelection(pQFormXml);
                TreeNodeCollection viewCollection = myConverter.ReadViewSelection(pViewXml);

                // A failed validation only warns the user. Loading still continues and the
                // collections are kept, so the editor can be opened.
                if (!myConverter.ValidateProductDefinition(pdObj.prodDefObject,
                                    qformCollection, tbCollection, viewCollection, fieldcollection,isDBBProj) )
                {
                    MessageBox.Show(Properties.Resources.MSG_INVALIDCOMPONENTS,
                        Properties.Resources.CONTENT_WIZARD , MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                // The loaded state is stored only after everything above has succeeded, so a
                // failed load leaves any earlier state in place.
                myTBCollection = tbCollection;
                myQFormCollection = qformCollection;
                myViewCollection = viewCollection;
                myFieldCollection = fieldcollection;
                myProductDefinitionObject = pdObj;
            }
            catch (Exception ex)
            {
                Log("ProductDefinitionEditor: Fatal error during  Content Wizard load: " + ex.Message);
                MessageBox.Show(Properties.Resources.MSG_UNEXPECTED_ERROR + ex.Message
                   , Properties.Resources.CONTENT_WIZARD, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects the data structure from the wscore and return the whole object tree structure
        /// </summary>
        /// <param name="DataInputXml">XML containing the data structure</param>
        /// <param name="dataInputId">The guid of the data structure</param>
        /// <param name="language">chosen language for the editor GUI</param>
        /// <param name="hasDBB">if true project contains DBB functions</param>
        /// <returns>the tree colelction of the data structure</returns>
        public TreeNodeCollection CollectDataStructure(out string dataStructureName,
                                                        ref byte[] DataInputXml, 
                                                        out string dataInputId, 
                                                        string language, 
                                                        Boolean hasDBB,
                                                        ref TreeNodeCollection fieldcollection,
                                                        byte[] fieldcontent)
        {
            // CollectDataStructure also creates myConverter, so it must run before
            // loadProductDefinitions, which uses the converter without checking it.
            dataInputId = "";

            myConverter = new XMLConverter(language, delegate(string line)
                                                        { Log(line); }
                                                        ,myCallBackObject);

            // The field lookup is always read, even when no data structure is returned, so the
            // caller's fieldcollection is replaced in every case.
            fieldcollection = myConverter.ReadFieldSelection(fieldcontent);

            // The single & evaluates both operands, which is harmless here because both are plain
            // values. The host is only asked for a data structure when DBB functions are present.
            if (myCallBackObject != null & hasDBB)
            {
                Byte[] dataStructureByteArray = myCallBackObject.getDataStructureXML(out dataStructureName);

                // An empty array from the host counts as "no data structure". In that case
                // DataInputXml and the name are cleared and null is returned.
                if (dataStructureByteArray.Length > 0)
                {
                    DataInputXml = dataStructureByteArray;
                    return myConverter.ReadDataInput(dataStructureByteArray, String.Empty, String.Empty, out dataInputId);
                }
            }
            DataInputXml = null;
            dataStructureName = "";
            return null;
        }

        /// <summary>
        /// Set the current language for repesentation of all element descriptions.
        /// </summary>
        /// <param name="pLanguageId">The ISO 3166 LanguageId</param>
        private static void SetLanguage(string pLanguageId)
        {
            try
            {
                // An unknown or null language name makes CultureInfo throw, and English is used
                // instead.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(pLanguageId);
            }
            catch
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
        }

        /// <summary>
        /// Opens the editor gui, a product definition has already been parsed using LoadProductDefinition().
        /// </summary>
        /// <param name="pProductDefinitionId">The primary key of product definition object from repository.</param>
        /// <param name="pLanguageId">The ISO 3166 LanguageId</param>
        /// <returns></returns>
        public Boolean startEditor(uint pProductDefinitionId,
                                    string pResourcesFolder,
                                    string pLanguage,
                                    Boolean readOnly,
                                    string helppath,
                                    string cmpvers,
                                    Rectangle[] editorRects,
                                    Boolean newcw,
                                    Boolean isNewProj,
                                    Boolean isThereDBB,
                                    ref byte[] DataInputXml,
                                    string dataInputName,
                                    string dataInputId,
                                    ref TreeNodeCollection dataInputCollection)
        {
            try
            {
                // This only works after a successful loadProductDefinitions call. Otherwise the
                // method returns false and no window is opened.
                if (myProductDefinitionObject != null)
                {
                    myProductDefinitionEditor = new MainProductDefinitionEditorForm
                                                    (MainProductDefinitionEditorForm.CallingContext.PickingProducts
                                                        , myCallBackObject
                                                        , myProductDefinitionObject 
                                                        , pResourcesFolder
                                                        , pLanguage, readOnly
                                                        , helppath
                                                        , myTBCollection
                                                        , myQFormCollection
                                                        , myViewCollection
                                                        , myFieldCollection
                                                        , cmpvers 
                                                        , myConverter
                                                        , editorRects 
                                                        , isNewProj
                                                        , isThereDBB
                                                        , DataInputXml);

                    myProductDefinitionEditor.FormClosed +=
                      new FormClosedEventHandler(onFormClosedEvent);
                    myProductDefinitionEditor.FormSaveEvent +=
                       new MainProductDefinitionEditorForm.FormSaveEventHandler(onFormSaveEvent);
                    myProductDefinitionEditor.GetTextblockCollectionEvent +=
                        new MainProductDefinitionEditorForm.GetTextblockCollectionHandler(onGetTextblocksCollection);
                    myProductDefinitionEditor.GetQFormCollectionEvent +=
                        new MainProductDefinitionEditorForm.GetQFormCollectionHandler(onGetQFormsCollection);
                    myProductDefinitionEditor.GetViewCollectionEvent +=
                        new MainProductDefinitionEditorForm.GetViewCollectionHandler(onGetViewCollection);
                    myProductDefinitionEditor.GetFieldCollectionEvent +=
                        new MainProductDefinitionEditorForm.GetFieldCollectionHandler(onGetFieldsCollection);
                    myProductDefinitionEditor.FormLogEvent +=
                        new MainProductDefinitionEditorForm.FormLogEventHandler(onFormLogEvent);
                    myProductDefinitionEditor.FormErrorEvent +=
                        new MainProductDefinitionEditorForm.FormErrorEventHandler(onFormErrorEvent);
                    myProductDefinitionEditor.GetTextblockPreviewEvent +=
                        new MainProductDefinitionEditorForm.GetTextblockPreviewHandler(onGetTextBlockPreview);
                    myProductDefinitionEditor.GetViewFilterCollectionEvent +=
                        new MainProductDefinitionEditorForm.GetViewFilterCollectionHandler(onGetViewFilterCollection);

                    myProductDefinitionEditor.Show();
                    myProductDefinitionEditor.Activate();

                    // This runs after Show so that the data input is filled into a window that
                    // already exists.
                    myProductDefinitionEditor.initializeDataInput(dataInputName, dataInputId, ref dataInputCollection);
                    return true;
                }
            }
            catch (Exception e)
            {
                // A form that was created but failed during setup is hidden rather than left on
                // screen half initialised.
                if (myProductDefinitionEditor != null)
                {
                    myProductDefinitionEditor.Hide();
                }
                MessageBox.Show(Properties.Resources.MSG_UNEXPECTED_ERROR + ": " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// forces the editor gui to close
        /// </summary>
        /// <returns>true if sucessful</returns>
        public Boolean closeEditor()
        {
            try
            {
                // The lambda reads the field only when it is invoked, which happens after the null
                // check below.
                AnonymousDelegate closeAction = new AnonymousDelegate(() => myProductDefinitionEditor.ForceClose());

                if (myProductDefinitionEditor != null)
                {
                    // The host may call from a thread other than the form's UI thread, so the call
                    // is marshalled with Invoke when needed.
                    if (myProductDefinitionEditor.InvokeRequired)
                    {
                        myProductDefinitionEditor.Invoke(closeAction);
                    }
                    else
                    {
                        closeAction();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public Boolean activateEditor()
        {
            try
            {
                // A minimized window is restored first, because activating it alone would leave it
                // minimized.
                AnonymousDelegate activateAction = new AnonymousDelegate(() =>
                           {
                               if (myProductDefinitionEditor.WindowState == FormWindowState.Minimized)
                               {
                                   myProductDefinitionEditor.WindowState = FormWindowState.Normal;
                               }
                               myProductDefinitionEditor.Activate();
                           });

                if (myProductDefinitionEditor != null)
                {
                    if (myProductDefinitionEditor.InvokeRequired)
                    {
                        myProductDefinitionEditor.Invoke(activateAction);
                    }
                    else
                    {
                        activateAction();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when no editor has been created. For a minimized or maximized window the
        /// restored bounds are returned, so the saved position is the normal-size one.
        /// </summary>
        public Rectangle? GetWindowRect()
        {
            if (myProductDefinitionEditor != null)
            {
                if (myProductDefinitionEditor.WindowState != FormWindowState.Normal)
                {
                    return myProductDefinitionEditor.RestoreBounds;
                }
                else
                {
                    return myProductDefinitionEditor.Bounds;
                }
            }
            return null;
        }

        #endregion public methods

        #region Callbacks
        /// <summary>
        /// The function that will be called from the gui if an error occurs.
        /// It should push the error message into repository, so it can be seen
        /// in the designer's error window. In the current version all non-critical
        /// errors detected will be collected and handled as warnings, data has still been
        /// saved.
        /// 
        /// Currently only errors and no messages, warnings,... are reported.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="errorCode">The Error Code</param>
        /// <param name="errorMessage">an error description</param>
        private void onFormErrorEvent(object sender, int errorCode, string errorMessage)
        {
            if (myCallBackObject != null)
            {
                myCallBackObject.Error(errorCode, errorMessage);
            }
        }

        /// <summary>
        /// Callback fromthe gui. This method will be called if the editor form has been closed.
        /// It should notify the calling process and release used memory
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onFormClosedEvent(object sender, FormClosedEventArgs e)
        {
            // Closing the form, including a forced close, tells the host through Close().
            if (myCallBackObject != null)
            {
                myCallBackObject.Close();
            }
        }

        /// <summary>
        /// Notification that the data has to be stored into repository
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pByteArray">the XML representation of the component</param>
        /// <param name="usedFormsList">List of used QForms</param>
        /// <param name="usedTextBlocksList">List of used Textblocks</param>
        /// <param name="usedViewsList">List of used Views</param>
        /// <param name="usedFieldsList">List of used Fields</param>
        /// <param name="errorMessage">An erro message to display</param>
        private void onFormSaveEvent(object sender, byte[] pByteArray,
                                                    string usedFormsList,
                                                    string usedTextBlocksList,
                                                    string usedViewsList,
                                                    string usedFieldsList,
                                                    string errorMessage)
        {
            if (myCallBackObject != null)
            {
                // The host expects the lists in the reverse order of the event: fields, views,
                // textblocks, then forms.
                myCallBackObject.Save2(pByteArray,
                                        usedFieldsList,
                                        usedViewsList,
                                        usedTextBlocksList,
                                        usedFormsList,
                                        errorMessage);
            }
        }

        /// <summary>
        /// This function should query the repository for all necessary textblock data
        /// and convert it to binary format
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private TreeNodeCollection onGetTextblocksCollection(string language)
        {
            if (myCallBackObject != null)
            {
                Byte[] tbByteArray = myCallBackObject.getTextblocksXML();
                // Each lookup builds its own short-lived converter for the requested language and
                // disposes it afterwards. The shared myConverter is left untouched.
                using (XMLConverter converter = new XMLConverter(language, delegate(string line)
                                                            { Log(line); }
                                                        , myCallBackObject))
                {
                    return converter.ReadTextblockSelection(tbByteArray);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This function should query the repository for all necessary qform data
        /// and convert it to binary format.
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private TreeNodeCollection onGetQFormsCollection(string language)
        {
            if (myCallBackObject != null)
            {
                Byte[] qformByteArray = myCallBackObject.getQFormsXML();
                using (XMLConverter converter = new XMLConverter(language, delegate(string line)
                    { Log(line); }, myCallBackObject))
                {
                    return converter.ReadQFormSelection(qformByteArray);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// this function should query the repository for all avaliable Views in repository
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private TreeNodeCollection onGetViewCollection(string language)
        {
            if (myCallBackObject != null)
            {
                Byte[] ViewPathLookup = myCallBackObject.getViewsXML();
                using (XMLConverter converter = new XMLConverter(language, delegate(string line)
                                                        { Log(line); }
                                                        , myCallBackObject))
                {
                    return converter.ReadViewSelection(ViewPathLookup);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// this function should query the repository for all avaliable Fields in repository
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private TreeNodeCollection onGetFieldsCollection(string language)
        {
            if (myCallBackObject != null)
            {
                Byte[] FieldLookup = myCallBackObject.getFieldsXML();
                using (XMLConverter converter = new XMLConverter(language, delegate(string line)
                                                        { Log(line); }
                                                        , myCallBackObject))
                {
                    return converter.ReadFieldSelection(FieldLookup);
                }
            }
            else
            {
                return null;
            }
        }

        private List<string> onGetViewFilterCollection()
        {
            if (myCallBackObject != null)
            {
                // The host returns a comma-separated list. Empty items, for example from ",," or a
                // trailing comma, are dropped.
                return new List<string>(myCallBackObject.getAvailableViewFilters().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                return null;
            }
        }

        private void onFormLogEvent(object sender, string message)
        {
            Log(message);
        }

        /// <summary>
        /// Fetches a textblock preview from the host and leaves the HTML page to show in htmlFile.
        /// If there is no callback object, htmlFile is left unchanged.
        /// </summary>
        private void onGetTextBlockPreview(string language, string pResourcesFolder, uint textblock, ref string htmlFile, string htmlDir)
        {
            if (myCallBackObject != null)
            {
                Byte[] filecontent = myCallBackObject.getTextblockPreview(textblock);
                // Fewer than two bytes cannot be checked for the zip signature, so the preview is
                // reported as unavailable by clearing htmlFile.
                if (filecontent != null && filecontent.Length >= 2)
                {
                    // 0x50 0x4b are the "PK" bytes that start a zip archive. Any other content is
                    // treated as textblock XML or as finished HTML.
                    if (filecontent[0] == 0x50 && filecontent[1] == 0x4b)
                    {
                        // zip decompress
                        if (Directory.Exists(htmlDir))
                        {
                            // clean up the folder
                            try
                            {
                                String[] subdirs = Directory.GetDirectories(htmlDir);
                                for (int i = 0; i < subdirs.GetLength(0); i++)
                                    Directory.Delete(subdirs[i], true);

                                String[] subfiles = Directory.GetFiles(htmlDir);
                                for (int i = 0; i < subfiles.GetLength(0); i++)
                                    File.Delete(subfiles[i]);
                            }
                            catch (Exception e)
                            {
                                // whatever just cleanup or overwrite
                            }

                        }
                        else
                        {
                            Directory.CreateDirectory(htmlDir);
                        }
                        DotNetZip.ExtractAll(htmlDir, filecontent);
                        // The archive is expected to hold preview.html at its root. If that file
                        // is missing after extraction, htmlFile is cleared so the caller does not
                        // open a stale or absent page.
                        htmlFile = htmlDir + @"\preview.html";
                        if (!File.Exists(htmlFile))
                        {
                            htmlFile = "";
                        }
                    }
                    else
                    {
                        // assume it is textblock xml
                        XmlReader reader = XmlReader.Create(new MemoryStream(filecontent));
                        // Only the first node is read. An XML declaration or a root element named
                        // "tbk" selects the HTML transform. Anything else, including content that
                        // is not XML at all, is written out unchanged as the preview file.
                        bool isXml;
                        try
                        {
                            reader.Read();
                            isXml = reader.NodeType == XmlNodeType.XmlDeclaration || reader.LocalName == "tbk";
                        }
                        catch (XmlException)
                        {
                            isXml = false;
                        }
                        if (isXml)
                        {
                           using (XMLConverter converter = new XMLConverter(language, delegate(string line)
                                                        { Log(line); }
                                                        , myCallBackObject))
                            {
                                MemoryStream htmlstream = new MemoryStream();
                                converter.TransformXMLtoHTML(filecontent, pResourcesFolder, htmlstream);
                                // In this branch htmlFile keeps the path passed in by the caller,
                                // so that path must already be set.
                                File.WriteAllBytes(htmlFile, htmlstream.ToArray());
                            }
                        }
                        else
                            File.WriteAllBytes(htmlFile, filecontent);
                    }
                }
                else
                {
                    htmlFile = "";
                }
            }
            else
            {
                return;
            }
        }
        #endregion Callbacks
        public void setNotDirty()
        {
            return;
        }
    }
}
