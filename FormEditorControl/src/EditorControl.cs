/*
 * Bridges a host application and the form editor window. loadForm builds the form model from XML
 * plus field sets, views and a textblock list, and startEditor then opens MainEditorForm on that
 * model, so the two must be called in that order. Editor events are relayed to the
 * ControlCallBackClass given at construction, which also supplies textblock lists and previews on
 * demand. closeEditor and activateEditor switch onto the window's UI thread when they are called
 * from another thread.
 */
using FormEditorGUI;
using FormObjectConverter;
using FormObjectClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Xml;
using System.IO;
using View = FormObjectClass.View;

namespace FormEditorControl
{
    public class EditorControl
    {
        /// <summary>
        /// Model from the last loadForm that got past XML conversion; startEditor does nothing
        /// while it is null.
        /// </summary>
        FormObject myFormObject = null;
        ControlCallBackClass myCallBackObject = null;
        MainEditorForm myFormEditor = null;
        /// <summary>
        /// Textblock tree read in loadForm and handed to the editor window when that window is
        /// created.
        /// </summary>
        TreeNodeCollection myTBCollection = null;

        /// <summary>
        /// Messages are dropped when no callback object was given.
        /// </summary>
        private void Log(string message)
        {
            if (myCallBackObject != null)
                myCallBackObject.Log(message);
        }

        private object syncobject = new object();

        public EditorControl(ControlCallBackClass pCallBackObject)
        {
            myCallBackObject = pCallBackObject;
        }

        /// <summary>
        /// Builds the form model, logs and returns false at the first step that fails, and reads
        /// pTBXml into the textblock tree at the end. A theType of "smart" switches on smart
        /// handling. Any unexpected exception is logged, shown in a message box, and also gives
        /// false.
        /// </summary>
        public bool loadForm(
            UInt32 pFormId,
            string pName,
            string pRevision,
            string pPath,
            byte[] pFormXml,
            Dictionary<string, FieldSet> pFieldSets,
            Dictionary<string, View> pViews,
            string language,
            string theType, byte[] pTBXml)
        {
            try
            {
                // The comparison ignores case, so "Smart" also counts; a null theType throws and
                // ends in the outer catch.
                bool isSmartSase = theType.Equals("smart", StringComparison.OrdinalIgnoreCase);
                FormObject formObject = new FormObject(pFormId, pName, pPath, pRevision);
                // With no XML an empty form is made from the id and name, so a new form can be
                // edited.
                if (pFormXml == null)
                {
                    formObject.formObject = new ElementForm(pFormId, new StringWithFields(pName));
                }
                else
                {
                    // From an XML byte array, create an editor
                    // containing all information necessary,
                    // like forms, layouts, fields, etc.
                    ElementForm eform = null;
                    // The converter is disposed right after conversion, and its log lines are
                    // routed through Log.
                    using (XMLConverter myConverter =
                        new XMLConverter(language, line => this.Log(line)))
                    {
                        eform = myConverter.XMLByteArray2FormObject(pFormXml, pFieldSets, pViews, isSmartSase);
                    }

                    // A null result means the XML could not be converted; the model stored by an
                    // earlier load, if any, is kept.
                    if (eform != null)
                    {
                        formObject.formObject = eform;
                    }
                    else
                    {
                        Log("FormEditor: Loading form XML failed.");
                        return false;
                    }
                }

                if (isSmartSase)
                {
                    formObject.fillUsedFields();
                }

                // Stored before field sets and views are applied, so if either fails below this
                // model stays stored and startEditor will still accept it.
                myFormObject = formObject;

                if (pFieldSets != null)
                {
                    try
                    {
                        // setFieldSets can fail by returning false or by throwing; both cases are
                        // logged and give false.
                        if (false == myFormObject.setFieldSets(pFieldSets))
                        {
                            Log("FormEditor: Loading fieldsets failed.");
                            return false;
                        }
                    }
                    catch (Exception exc)
                    {
                        Log("FormEditor: Loading fieldsets failed. Exception: " + exc.Message);
                        return false;
                    }
                }

                if (pViews != null)
                {
                    try
                    {
                        if (false == myFormObject.setViews(pViews))
                        {
                            Log("FormEditor: Loading views failed.");
                            return false;
                        }
                    }
                    catch (Exception exc)
                    {
                        Log("FormEditor: Loading views failed. Exception: " + exc.Message);
                        return false;
                    }
                }
                using (XMLConverter myConverter =
                new XMLConverter(language, line => this.Log(line)))
                {
                    // Runs on each load that gets this far and replaces the tree the next editor
                    // window will show.
                    myTBCollection = myConverter.ReadTextblockSelection(pTBXml);
                }
                return true;
            }
            catch (Exception exc)
            {
                Log("FormEditor: Fatal error during form load: " + exc.Message);
                MessageBox.Show("An unexpected error occurred while loading the form: " + exc.Message, "Form Editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }



        /// <summary>
        /// Returns false when no form has been loaded. Otherwise it creates a new window on the
        /// current model, wires that window's events to this object's handlers and shows it
        /// modelessly, so the call returns while the editor stays open.
        /// </summary>
        public bool startEditor(
            UInt32 pFormId,
            string pResourcesFolder,
            string pLanguage,
            bool readOnly,
            string helppath,
            string theType,
            Rectangle[] editorRects)
        {
            if (myFormObject != null)
            {
                myFormEditor = new MainEditorForm(
                    myFormObject,
                    pResourcesFolder,
                    pLanguage, readOnly,
                    helppath,
                    theType,
                    myTBCollection,
                    editorRects);

                // Registering events
                myFormEditor.FormClosed +=
                    new FormClosedEventHandler(onFormClosedEvent);
                myFormEditor.FormErrorEvent +=
                    new FormEditorGUI.MainEditorForm.FormErrorEventHandler(onFormErrorEvent);
                myFormEditor.FormSaveEvent +=
                    new FormEditorGUI.MainEditorForm.FormSaveEventHandler(onFormSaveEvent);
                myFormEditor.GetTextblockCollectionEvent +=
                    onGetTextblocksCollection;
                myFormEditor.FormLogEvent +=
                    new FormEditorGUI.MainEditorForm.FormLogEventHandler(onFormLogEvent);
                myFormEditor.GetTextblockContentsEvent +=
                    onGetTextblockContents;

                // The events are wired before Show, so the handlers are in place for anything the
                // window raises once shown; Activate then brings it to the front.
                myFormEditor.Show();
                myFormEditor.Activate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true even when no editor window exists, in which case it does nothing; false
        /// only when an exception was thrown.
        /// </summary>
        public bool closeEditor()
        {

            try
            {
                // The delegate is built before the null check but only runs when a window exists.
                AnonymousDelegate del = delegate()
                {
                    myFormEditor.ForceClose();
                };
                if (myFormEditor != null)
                {
                    // Invoke runs the delegate on the window's UI thread and waits for it, since
                    // WinForms controls must be used from the thread that created them.
                    if (myFormEditor.InvokeRequired)
                    {
                        myFormEditor.Invoke(del);
                    }
                    else
                    {
                        del();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool activateEditor()
        {

            try
            {

                // A minimized window is first restored to normal size and then activated.
                AnonymousDelegate del = delegate()
                {
                    if (myFormEditor.WindowState == FormWindowState.Minimized)
                    {
                        myFormEditor.WindowState = FormWindowState.Normal;
                    }
                    myFormEditor.Activate();
                };
                if (myFormEditor != null)
                {
                    if (myFormEditor.InvokeRequired)
                    {
                        myFormEditor.Invoke(del);
                    }
                    else
                    {
                        del();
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
        /// Returns null when no editor window was created. For a minimized or maximized window
        /// RestoreBounds gives its normal-state position and size, so the result is the
        /// normal-state rectangle in every case.
        /// </summary>
        public Rectangle? GetWindowRect()
        {
            if (myFormEditor != null)
            {
                if (myFormEditor.WindowState != FormWindowState.Normal)
                {
                    return myFormEditor.RestoreBounds;
                }
                else
                {
                    return myFormEditor.Bounds;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Passes editor errors to the host unchanged.
        /// </summary>
        void onFormErrorEvent(object sender, int errorCode, string errorMessage)
        {
            if (myCallBackObject != null)
            {
                myCallBackObject.Error(errorCode, errorMessage);
            }
        }

        /// <summary>
        /// Each close of the editor window is reported to the host through Close.
        /// </summary>
        void onFormClosedEvent(object sender, FormClosedEventArgs e)
        {

            if (myCallBackObject != null)
            {
                myCallBackObject.Close();
            }
        }


        /// <summary>
        /// Relays a save to the host through Save2 with the serialized form bytes and the used
        /// lists as given, except usedFormsList.
        /// </summary>
        void onFormSaveEvent(object sender, byte[] pByteArray, string usedFieldsList, string usedViewsList, string usedTextblocksList, string usedFormsList, string errorMessage)
        {
            usedFormsList = "";// No forms used yet, prepared for future changes.
            if (myCallBackObject != null)
            {
                myCallBackObject.Save2(pByteArray, usedFieldsList, usedViewsList, usedTextblocksList, usedFormsList, errorMessage);
            }
        }

        /// <summary>
        /// Called by the editor to refresh its textblock list: fetches the packed list from the
        /// host and converts it with a new converter for the requested language; gives null when
        /// there is no callback object.
        /// </summary>
        TreeNodeCollection onGetTextblocksCollection(string language)
        {
            if (myCallBackObject != null)
            {
                var packedTextblocks = myCallBackObject.getTextblocksXML();

                // 
                // Unpack them into Textblock Treenodes
                //
                using (XMLConverter myConverter =
                new XMLConverter(language, line => this.Log(line)))
                {
                    return (myConverter.ReadTextblockSelection(packedTextblocks));
                }
            }
            else
                return null;

        }


        void onFormLogEvent(object sender, string message)
        {
            Log(message);
        }


        /// <summary>
        /// Fills htmlFile with something the editor can preview, chosen by the data's type. A zip,
        /// recognised by its leading "PK" signature, is unpacked into htmlDir and must contain
        /// preview.html. XML is transformed to HTML. Anything else is written as it is. The XML and
        /// raw cases write to the htmlFile path the caller passed in. htmlFile becomes "" when
        /// there is no preview and is left alone when there is no callback object.
        /// </summary>
        void onGetTextblockContents(
            string language,
            string pResourcesFolder,
            UInt32 textblock,
            ref string htmlFile,
            string htmlDir) 
        {
            if (myCallBackObject != null)
            {
                byte[] tb = myCallBackObject.getTextblockPreview(textblock);
                // Null or fewer than two bytes cannot hold the signature and give no preview.
                if (tb != null && tb.Length >= 2)
                {
                    if (tb[0] == 0x50 && tb[1] == 0x4b)
                    {
                        // a zipfile

                        if (Directory.Exists(htmlDir))
                        {
                            // Empties htmlDir so files from a previous preview do not linger; a
                            // failed delete is ignored and extraction goes ahead over whatever is
                            // left.
                            try
                            {
                                string[] dirs = Directory.GetDirectories(htmlDir);
                                for (int i = 0; i < dirs.GetLength(0); i++)
                                {
                                    Directory.Delete(dirs[i], true);
                                }

                                string[] files = Directory.GetFiles(htmlDir);
                                for (int i = 0; i < files.GetLength(0); i++)
                                {
                                    File.Delete(files[i]);
                                }
                            }
                            catch (Exception)
                            {
                                //Failed to delete
                            }
                        }
                        else
                        {
                            Directory.CreateDirectory(htmlDir);
                        }

                        // Whether extraction worked is judged by the existence test below.
                        DotNetZip.ExtractAll(htmlDir, tb);
                        htmlFile = htmlDir + "\\preview.html";


                        if (!File.Exists(htmlFile))
                        {
                            htmlFile = "";
                            return;
                        }
                    }
                    else
                    {
                        bool isXML = false;

                        // Only the first node is read: an XML declaration or a first element named
                        // tbk marks the data as XML, and a parse error means it is not.
                        var ms = new MemoryStream(tb);
                        try
                        {
                            using (XmlReader reader = XmlReader.Create(ms))
                            {
                                // The finally block then disposes the stream only when
                                // XmlReader.Create threw before this point.
                                ms = null;
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.XmlDeclaration)
                                    isXML = true;
                                else if (reader.LocalName == "tbk")
                                    isXML = true;
                            }
                        }
                        catch (XmlException)
                        {
                            // Not XML
                        }
                        finally
                        {
                            if (ms != null)
                                ms.Dispose();
                        }
                        if (isXML)
                        {
                            // Transform XML into HTML
                            try
                            {
                                using (XMLConverter myConverter =
                                    new XMLConverter(language, line => this.Log(line)))
                                {
                                    using (MemoryStream html = new MemoryStream())
                                    {
                                        myConverter.TransformXMLtoHTML(tb, pResourcesFolder, html);
                                        // The whole HTML is buffered in memory and written to
                                        // htmlFile in a single call.
                                        File.WriteAllBytes(htmlFile, html.ToArray());
                                    }
                                }
                            }
                            catch (XmlException)
                            {
                                // When the transform meets malformed XML, the raw bytes are
                                // written instead, so the preview still shows something.
                                File.WriteAllBytes(htmlFile, tb);
                            }
                        }
                        else
                        {
                            File.WriteAllBytes(htmlFile, tb);
                        }
                    }
                }
                else
                {
                    htmlFile = "";
                }
            }
        }

        /// <summary>
        /// Clears the editor's unsaved-changes flag; startEditor must have created the window
        /// first.
        /// </summary>
        public void setNotDirty()
        {
            myFormEditor.Dirty = false;
        }
        /// <summary>
        /// Parameterless delegate type used to pass the closures above to Control.Invoke.
        /// </summary>
        private delegate void AnonymousDelegate();
    }
}
