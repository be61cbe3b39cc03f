/*
 * Builds a product definition editor form by running an EditorControl through its load steps, then
 * constructing and wiring the form itself using the control's private fields and handlers, which
 * are reached by reflection. CreateForm calls the load routine. That routine logs, pulls
 * textblock, query form, view and field XML from the connector, creates the EditorControl,
 * collects the data structure and loads the product definition. The start routine then builds a
 * MainProductDefinitionEditorForm from the control's private state, stores it back into the
 * control and subscribes the control's private handlers to the form's events. The editor field is
 * shared state: loading sets it, and the start routine and CreateForm read it afterwards, so these
 * steps must run in that order on one factory instance. Load and start failures come back to the
 * caller as a null form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using ProductDefinitionEditorControl;
using ProductDefinitionEditorGui;
using ProductDefinitionObjectClass;
using ProductDefinitionObjectConverter;
using RepClientCB;

namespace ContentWizardEditorXBAP
{
    public class EditorFormFactory
    {
        /// <summary>
        /// The EditorControl created by the most recent load call. It stays null until the load
        /// routine reaches its creation step and is replaced on every CreateForm call.
        /// </summary>
        private EditorControl editor;

        /// <summary>
        /// Returns the form only when both loading and starting succeed, otherwise null. The
        /// cmpvers value reaches the start routine through the parameter named theType, and the
        /// resource and help directories are resolved under the application domain's base
        /// directory.
        /// </summary>
        public MainProductDefinitionEditorForm CreateForm(Interface comInterface,
                                                          XMLConverter xmlConverter,
                                                          ProductDefinitionInfo productDefinitionInfo,
                                                          string cmpvers,
                                                          string language,
                                                          bool readOnly)
        {
            string resourceDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            string helpDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");

            if (ProductDefinitionEditorInterface_editEx(productDefinitionInfo.ProductDefinitionId, comInterface, productDefinitionInfo.ProductDefinitionXml, productDefinitionInfo.ObjectName, productDefinitionInfo.RevisionNr, language, resourceDir, readOnly, cmpvers, helpDir))
            {
                // The form is read back from the control's private field because the start routine
                // stored it there through the reflection setter rather than returning it. If
                // GetField finds no field of that name it returns null, and the following GetValue
                // call throws.
                var myProductDefinitionEditor_field = editor.GetType().GetField("myProductDefinitionEditor", BindingFlags.NonPublic | BindingFlags.Instance);
                MainProductDefinitionEditorForm myProductDefinitionEditor = (MainProductDefinitionEditorForm)myProductDefinitionEditor_field.GetValue(editor);
                return myProductDefinitionEditor;                
            }

            return null;
        }


        /// <summary>
        /// Returns true only when the data structure is collected, the product definition loads and
        /// the form is built and wired. The load and start failure paths log a reason and close the
        /// connector before returning false.
        /// </summary>
        private bool ProductDefinitionEditorInterface_editEx(uint id,
                                                             Interface connector,
                                                             byte[] productDefinitionXml,
                                                             string objectName,
                                                             string revisionNr,
                                                             string language,
                                                             string resourcesDirectory,
                                                             bool readOnly,
                                                             string theType,
                                                             string helpPath)
        {
            // Any exception thrown by the steps below, including one raised while the reflection
            // helper is constructed in the start routine, lands in the outer catch. That path logs
            // the message and returns false but does not close the connector.
            try
            {
                // Create log message
                connector.Log("ProductDefinitionEditor: Edit called for object '" + ((objectName == null) ? String.Empty : objectName) + "'");

                // This copies only the array reference, not the bytes, so the loaders receive the
                // same buffer the caller passed in.
                byte[] productDefinitionXmlBytes = productDefinitionXml;

                // Get several bytearrays for several values like textblocks, qforms and forms
                byte[] textblocksXmlBytes = connector.getTextblocksXML();
                byte[] qformsXmlBytes = connector.getQFormsXML();
                byte[] viewsXmlBytes = connector.getViewsXML();
                byte[] fieldsXmlBytes = connector.getFieldsXML();

                // Create global instances
                editor = new EditorControl(connector);

                // Two variables differ only in case. This one receives CollectDataStructure's
                // return value and is later passed to the start routine. The one declared below is
                // filled through ref and is passed to loadProductDefinitions.
                TreeNodeCollection dataInputCollection = null;

                // Load the product definitions within the control
                TreeNodeCollection datainputCollection = null;
                // Both flags are fixed at true and flow unchanged into the collection, load and
                // start calls, so none of them sees the other combinations here.
                bool isNewProj = true;
                bool isThereDBB = true;
                byte[] dataInputBytes = null;
                string xmlDataInputName = String.Empty;
                string xmlDataInputId = String.Empty;
                // The out name and id, together with the ref byte array, are carried forward to
                // the start routine. There they reach the form constructor and
                // initializeDataInput.
                dataInputCollection = editor.CollectDataStructure(out xmlDataInputName, ref dataInputBytes, out xmlDataInputId, language, isThereDBB, ref datainputCollection, fieldsXmlBytes);

                // A null array and a zero-length array both take the else branch, which loads with
                // null XML, so an empty array is treated exactly like having no existing
                // definition.
                if ((productDefinitionXml != null) && (productDefinitionXml.Length != 0))
                {
                    if (!editor.loadProductDefinitions(id, objectName, revisionNr, String.Empty, productDefinitionXmlBytes, language, textblocksXmlBytes, qformsXmlBytes, viewsXmlBytes, ref datainputCollection, isNewProj, isThereDBB))
                    {
                        // The inner try keeps a failing Log or Close call from reaching the outer
                        // catch, so this path still returns false as intended.
                        try
                        {
                            connector.Log("ProductDefinitionEditor: Could not edit existing Product Definition.");
                            connector.Close();
                        }
                        catch (Exception)
                        {
                            // Intentionally ignored
                        }

                        return false;
                    }
                }
                else if (!editor.loadProductDefinitions(id, objectName, revisionNr, String.Empty, null, language, textblocksXmlBytes, qformsXmlBytes, viewsXmlBytes, ref datainputCollection, isNewProj, isThereDBB))
                {
                    // Same pattern as the branch above: a failure to log or close is swallowed so
                    // that false is returned.
                    try
                    {
                        connector.Log("ProductDefinitionEditor: Could not edit new form.");
                        connector.Close();
                    }
                    catch (Exception)
                    {
                        // Intentionally ignored
                    }

                    return false;
                }

                // Append the "ProductDefinitionEditor" subdir into the resources directory path
                if (!resourcesDirectory.EndsWith("/") && !resourcesDirectory.EndsWith("\\"))
                {
                    // A separator is added only when missing, so both slash styles are accepted.
                    // For a base directory of C:\App\, CreateForm passes C:\App\Resources, which
                    // becomes C:\App\Resources/ProductDefinitionEditor/ after this step and the
                    // next.
                    resourcesDirectory += "/";
                }
                resourcesDirectory += "ProductDefinitionEditor/";

                // Call the editor form
                Rectangle[] editorRects = new Rectangle[0];
                // An empty rectangle array is passed, and the type string travels on as cmpvers.
                // On success, the control held in the editor field now has the form stored in its
                // private field.
                if (!EditorControl_startEditor(resourcesDirectory, language, readOnly, helpPath, theType, editorRects, isNewProj, isThereDBB, ref dataInputBytes, xmlDataInputName, xmlDataInputId, ref dataInputCollection))
                {
                    try
                    {
                        connector.Log("ProductDefinitionEditor: Could not start editor.");
                        connector.Close();
                    }
                    catch (Exception)
                    {
                        // Intentionally ignored
                    }

                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Logging is wrapped so that an exception thrown while logging cannot escape; the
                // method still returns false.
                try
                {
                    connector.Log("ProductDefinitionEditor: Fatal error occurred '" + exception.Message + "'");
                }
                catch (Exception)
                {
                    // Intentionally ignored
                }

                return false;
            }
        }

        /// <summary>
        /// Builds the form only when the control's private product definition object is non-null.
        /// If it is null, the method returns false without showing any message. Exceptions thrown
        /// while building or wiring the form show a message box and also return false, after which
        /// the caller logs and closes the connector.
        /// </summary>
        private bool EditorControl_startEditor(string pResourcesFolder,
                                               string pLanguage,
                                               bool readOnly,
                                               string helppath,
                                               string cmpvers,
                                               Rectangle[] editorRects,
                                               bool isNewProj,
                                               bool isThereDBB,
                                               ref byte[] DataInputXml,
                                               string dataInputName,
                                               string dataInputId,
                                               ref TreeNodeCollection dataInputCollection)
        {
            // Field properties on this helper read the control through reflection on every access,
            // while its handler delegates are bound once here. If any handler lookup fails, the
            // constructor throws outside the try below and the exception reaches the caller's
            // outer catch.
            var editorInternals = new PokingInsideEditorControl(editor);
            try
            {
                if (editorInternals.myProductDefinitionObject != null)
                {
                    // Assigning through the helper writes the new form into the control's private
                    // field, which is where CreateForm later finds it.
                    editorInternals.myProductDefinitionEditor = new MainProductDefinitionEditorForm(MainProductDefinitionEditorForm.CallingContext.EditorControl,
                                                                                                     editorInternals.myCallBackObject,
                                                                                                     editorInternals.myProductDefinitionObject,
                                                                                                     pResourcesFolder,
                                                                                                     pLanguage,
                                                                                                     readOnly,
                                                                                                     helppath,
                                                                                                     editorInternals.myTBCollection,
                                                                                                     editorInternals.myQFormCollection,
                                                                                                     editorInternals.myViewCollection,
                                                                                                     editorInternals.myFieldCollection,
                                                                                                     cmpvers,
                                                                                                     editorInternals.myConverter,
                                                                                                     editorRects,
                                                                                                     isNewProj,
                                                                                                     isThereDBB,
                                                                                                     DataInputXml);

                    MainProductDefinitionEditorForm editorForm = editorInternals.myProductDefinitionEditor;
                    // Each subscription targets a public wrapper that forwards to a delegate bound
                    // to the control's own private handler, so the control receives the form's
                    // events as if it had subscribed itself.
                    editorForm.FormClosed += editorInternals.onFormClosedEvent;
                    editorForm.FormSaveEvent += editorInternals.onFormSaveEvent;
                    editorForm.GetTextblockCollectionEvent += editorInternals.onGetTextblocksCollection;
                    editorForm.GetQFormCollectionEvent += editorInternals.onGetQFormsCollection;
                    editorForm.GetViewCollectionEvent += editorInternals.onGetViewCollection;
                    editorForm.GetFieldCollectionEvent += editorInternals.onGetFieldsCollection;
                    editorForm.FormLogEvent += editorInternals.onFormLogEvent;
                    editorForm.GetTextblockPreviewEvent += editorInternals.onGetTextBlockPreview;
                    editorForm.GetViewFilterCollectionEvent += editorInternals.onGetViewFilterCollection;
                    // The name and id come from CollectDataStructure. The collection is the one it
                    // returned, passed by ref so the form can replace it.
                    editorForm.initializeDataInput(dataInputName, dataInputId, ref dataInputCollection);
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Errors here are shown to the user in a dialog rather than logged through the
                // connector.
                System.Windows.Forms.MessageBox.Show("Unexpected error: " + exception.Message);
            }

            return false;
        }

        /// <summary>
        /// Gives access to the private fields and handlers of the editor control.
        /// </summary>
        private class PokingInsideEditorControl
        {
            /// <summary>
            /// Each delegate is bound to the single EditorControl instance given to the
            /// constructor, so calls run that control's private handlers on its own state.
            /// </summary>
            private readonly OnGetTextBlockPreview _onGetTextBlockPreview;
            private readonly OnFormClosedEvent _onFormClosedEvent;
            private readonly OnFormSaveEvent _onFormSaveEvent;
            private readonly OnGetTextblocksCollection _onGetTextblocksCollection;
            private readonly OnGetQFormsCollection _onGetQFormsCollection;
            private readonly OnGetViewCollection _onGetViewCollection;
            private readonly OnGetFieldsCollection _onGetFieldsCollection;
            private readonly OnFormLogEvent _onFormLogEvent;
            private readonly OnGetViewFilterCollection _onGetViewFilterCollection;
            private readonly EditorControl _editorControl;

            /// <summary>
            /// All nine handlers are bound eagerly, so a renamed or missing handler fails here
            /// rather than when the form first raises the event.
            /// </summary>
            public PokingInsideEditorControl(EditorControl editorControl)
            {
                _editorControl = editorControl;
                _onGetTextBlockPreview = CreateHandler<OnGetTextBlockPreview>("onGetTextBlockPreview");
                _onFormClosedEvent = CreateHandler<OnFormClosedEvent>("onFormClosedEvent");
                _onFormSaveEvent = CreateHandler<OnFormSaveEvent>("onFormSaveEvent");
                _onGetTextblocksCollection = CreateHandler<OnGetTextblocksCollection>("onGetTextblocksCollection");
                _onGetQFormsCollection = CreateHandler<OnGetQFormsCollection>("onGetQFormsCollection");
                _onGetViewCollection = CreateHandler<OnGetViewCollection>("onGetViewCollection");
                _onGetFieldsCollection = CreateHandler<OnGetFieldsCollection>("onGetFieldsCollection");
                _onFormLogEvent = CreateHandler<OnFormLogEvent>("onFormLogEvent");
                _onGetViewFilterCollection = CreateHandler<OnGetViewFilterCollection>("onGetViewFilterCollection");
            }

            /// <summary>
            /// Looks up a non-public instance method by name on the control's runtime type. Its
            /// signature must match T, otherwise CreateDelegate throws, and a missing method gives
            /// a null MethodInfo, which also makes CreateDelegate throw.
            /// </summary>
            private T CreateHandler<T>(string methodName) where T : class
            {
                MethodInfo method = _editorControl.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
                return Delegate.CreateDelegate(typeof(T), _editorControl, method) as T;
            }

            /// <summary>
            /// Reads the field at call time, so values reflect the control's current state. The
            /// cast throws if the field holds an incompatible type.
            /// </summary>
            private T FieldGet<T>(string name)
            {
                return (T)_editorControl.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_editorControl);
            }

            /// <summary>
            /// Writes a non-public instance field by name; a missing name makes GetField return
            /// null, and SetValue on it throws.
            /// </summary>
            private void FieldSet(string name, object value)
            {
                _editorControl.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_editorControl, value);
            }

            public ProductDefinitionObject myProductDefinitionObject
            {
                get { return FieldGet<ProductDefinitionObject>("myProductDefinitionObject"); }
            }

            /// <summary>
            /// This is the only member here with a setter, used by the start routine to store the
            /// newly built form into the control.
            /// </summary>
            public MainProductDefinitionEditorForm myProductDefinitionEditor
            {
                get { return FieldGet<MainProductDefinitionEditorForm>("myProductDefinitionEditor"); }
                set { FieldSet("myProductDefinitionEditor", value); }
            }

            public Interface myCallBackObject
            {
                get { return FieldGet<Interface>("myCallBackObject"); }
            }

            public TreeNodeCollection myTBCollection
            {
                get { return FieldGet<TreeNodeCollection>("myTBCollection"); }
            }

            public TreeNodeCollection myQFormCollection
            {
                get { return FieldGet<TreeNodeCollection>("myQFormCollection"); }
            }

            public TreeNodeCollection myViewCollection
            {
                get { return FieldGet<TreeNodeCollection>("myViewCollection"); }
            }

            public XMLConverter myConverter
            {
                get { return FieldGet<XMLConverter>("myConverter"); }
            }

            public TreeNodeCollection myFieldCollection
            {
                get { return FieldGet<TreeNodeCollection>("myFieldCollection"); }
            }

            /// <summary>
            /// The public wrappers below give the form's events subscribable targets whose
            /// signatures match the private delegate types, and each one forwards its arguments
            /// unchanged.
            /// </summary>
            public void onFormClosedEvent(object sender, FormClosedEventArgs e)
            {
                _onFormClosedEvent(sender, e);
            }

            public void onFormSaveEvent(object sender, byte[] pbytearray, string usedformslist, string usedtextblockslist, string usedviewslist, string usedfieldslist, string errormessage)
            {
                _onFormSaveEvent(sender, pbytearray, usedformslist, usedtextblockslist, usedviewslist, usedfieldslist, errormessage);
            }

            public TreeNodeCollection onGetTextblocksCollection(string language)
            {
                return _onGetTextblocksCollection(language);
            }

            public TreeNodeCollection onGetQFormsCollection(string language)
            {
                return _onGetQFormsCollection(language);
            }

            public TreeNodeCollection onGetViewCollection(string language)
            {
                return _onGetViewCollection(language);
            }

            public TreeNodeCollection onGetFieldsCollection(string language)
            {
                return _onGetFieldsCollection(language);
            }

            public void onFormLogEvent(object sender, string message)
            {
                _onFormLogEvent(sender, message);
            }

            /// <summary>
            /// The ref parameter is forwarded as ref, so a value the control assigns to myhtmlfile
            /// reaches the form that raised the event.
            /// </summary>
            public void onGetTextBlockPreview(string language, string presourcesfolder, uint textblock, ref string myhtmlfile, string myhtmldir)
            {
                _onGetTextBlockPreview(language, presourcesfolder, textblock, ref myhtmlfile, myhtmldir);
            }

            public List<string> onGetViewFilterCollection()
            {
                return _onGetViewFilterCollection();
            }

            /// <summary>
            /// These delegate types mirror the control's private handler signatures exactly; a
            /// mismatch makes CreateHandler fail at construction.
            /// </summary>
            private delegate void OnFormClosedEvent(object sender, FormClosedEventArgs e);
            private delegate void OnFormLogEvent(object sender, string message);
            private delegate void OnFormSaveEvent(object sender, byte[] pbytearray, string usedformslist, string usedtextblockslist, string usedviewslist, string usedfieldslist, string errormessage);
            private delegate TreeNodeCollection OnGetFieldsCollection(string language);
            private delegate TreeNodeCollection OnGetQFormsCollection(string language);
            private delegate void OnGetTextBlockPreview(string language, string presourcesfolder, uint textblock, ref string myhtmlfile, string myhtmldir);
            private delegate TreeNodeCollection OnGetTextblocksCollection(string language);
            private delegate TreeNodeCollection OnGetViewCollection(string language);
            private delegate List<string> OnGetViewFilterCollection();
        }
    }
}
