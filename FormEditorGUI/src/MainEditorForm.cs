/*
 * Edits a form model in a window whose tree mirrors the element hierarchy of
 * myFormObject.formObject, with each node's Tag holding its element. Every edit changes the model
 * first and then the matching node, so both keep the same order, and then sets Dirty. Adding goes
 * through addElement and then editElement, and a cancelled edit deletes the new element again. The
 * property grid shows a properties class chosen by element kind, question type and read-only mode.
 * Saving turns the model into XML, derives used fields, views and text block ids, and raises
 * FormSaveEvent; closing with unsaved changes asks first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FormObjectClass;
using FormObjectConverter;
using FormEditorGUI.Dialogs;
using FormEditorGUI.PropertyClasses;
using FormEditorGui.Dialogs.Component;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("FormEditorGUI.Tests")]

namespace FormEditorGUI
{
    /// <summary>
    /// The editor's main window: the tree of the form with its groups, questions and texts, a
    /// property grid for the selected element and the text blocks the host offers. Saving hands the
    /// form XML with its used fields, views and text blocks to the host through FormSaveEvent.
    /// </summary>
    public class MainEditorForm : Form
    {
        public delegate void FormErrorEventHandler(object sender, int errorCode, string errorMessage);
        /// <summary>
        /// SaveForm passes the used text block ids joined by ";" and an empty usedFormsList;
        /// errorMessage carries a warning while the XML is still delivered.
        /// </summary>
        public delegate void FormSaveEventHandler(object sender, byte[] pByteArray, string usedFieldsList, string usedViewsList, string usedTextblocksList, string usedFormsList, string errorMessage);
        public delegate void FormLogEventHandler(object sender, string message);
        public delegate TreeNodeCollection GetTextblockCollectionEventHandler(string language);
        /// <summary>
        /// htmlFile is passed by ref with a default path; the handler may replace it, and
        /// PreviewTextblock returns whatever path it leaves.
        /// </summary>
        public delegate void GetTextblockContentsEventHandler(string language, string pResourcesFolder, UInt32 textblock, ref string htmlFile, string htmlDir);

        public event FormErrorEventHandler FormErrorEvent;
        public event FormSaveEventHandler FormSaveEvent;
        public event FormLogEventHandler FormLogEvent;
        public event GetTextblockCollectionEventHandler GetTextblockCollectionEvent;
        public event GetTextblockContentsEventHandler GetTextblockContentsEvent;

        /// <summary>Error code of FormErrorEvent when the form cannot be written as XML.</summary>
        public const int C_ERROR_SAVE = 1;

        private FormObject myFormObject;
        private string myResourcesFolder;
        private string myLanguage;
        private bool amReadOnly;
        private string myHelpPath;
        /// <summary>
        /// Chosen by the constructor's type argument; it selects how the XML is written and turns
        /// on the double answer field check in SaveForm.
        /// </summary>
        private bool isSmartForm;
        /// <summary>
        /// Set only through Dirty, so the window title always shows the star.
        /// </summary>
        private bool amDirty;
        /// <summary>
        /// Lets ForceClose skip the save prompt in MainEditorForm_FormClosing.
        /// </summary>
        private bool forceClose;
        /// <summary>
        /// Each preview writes into this one temp folder, so a new form preview overwrites the
        /// previous form.html.
        /// </summary>
        private string myPreviewDir = Path.Combine(Path.GetTempPath(), "FormEditorPreview");

        private TreeView treeViewForm;
        private TreeView treeViewTextblocks;
        private PropertyGrid propertyGrid;

        public MainEditorForm(FormObject pFormObject, string pResourcesFolder, string pLanguage, bool readOnly, string helppath, string theType, TreeNodeCollection pTBCollection, Rectangle[] editorRects)
        {
            myFormObject = pFormObject;
            // A null resources folder becomes "", which the preview transformer and text block
            // handler then receive.
            myResourcesFolder = pResourcesFolder ?? "";
            myLanguage = pLanguage;
            // Must be set before InitializeComponent, which reads it to disable editing menu items
            // and tree drops.
            amReadOnly = readOnly;
            myHelpPath = helppath;
            isSmartForm = theType != null && theType.Equals("smart", StringComparison.OrdinalIgnoreCase);
            InitializeComponent();
            // Only the first rectangle is used; a missing or empty one keeps the default
            // placement.
            if (editorRects != null && editorRects.Length > 0 && !editorRects[0].IsEmpty)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = editorRects[0];
            }
            // $1 takes the form's name and $2 its revision; Dirty rebuilds the same title with a
            // star.
            Text = Properties.Resources.MAINFORM_title.Replace("$1", myFormObject.Name).Replace("$2", myFormObject.Revision);
            TreeViewHelperMethods.initializeTreeView(treeViewForm, myFormObject.formObject);
            treeViewForm.ExpandAll();
            // Fills the text block tree with copies of the host's nodes; a null collection leaves
            // it empty.
            fillTextblocks(pTBCollection);
        }

        #region Properties

        public bool Dirty
        {
            get { return amDirty; }
            set
            {
                amDirty = value;
                // Setting true prefixes "* " to the title, and setting false removes it again.
                Text = (value ? "* " : "") + Properties.Resources.MAINFORM_title.Replace("$1", myFormObject.Name).Replace("$2", myFormObject.Revision);
            }
        }

        #endregion

        /// <summary>
        /// Closes the window without asking to save the changes.
        /// </summary>
        public void ForceClose()
        {
            forceClose = true;
            Close();
        }

        private void Log(string message)
        {
            // Without a subscriber, log messages are dropped.
            if (FormLogEvent != null)
                FormLogEvent(this, message);
        }

        #region Tree editing

        /// <summary>
        /// The group or form that takes a new element: the selected one, or the parent of the selected
        /// question or text.
        /// </summary>
        private TreeNode targetContainerNode()
        {
            // With nothing selected, the first root node of the tree is taken.
            TreeNode node = treeViewForm.SelectedNode ?? treeViewForm.Nodes[0];
            // A selected question or text hands over to its parent, so the new element lands
            // beside it at the end of that parent.
            if (TreeViewHelperMethods.nodeIsQuestionElement(node) || TreeViewHelperMethods.nodeIsTextElement(node))
                node = node.Parent;
            return node;
        }

        /// <summary>
        /// Puts the element at the end of the target container, shows it in the tree and selects it.
        /// </summary>
        internal TreeNode addElement(ElementBase element)
        {
            TreeNode parentNode = targetContainerNode();
            ElementBase parent = parentNode.Tag as ElementBase;
            // The model is changed first; the node below is built to match it.
            parent.appendChild(element);
            TreeNode node;
            // The node kind follows the element type, and any element that is neither a group nor
            // a text is taken to be a question.
            if (element is ElementGroup)
                node = TreeViewHelperMethods.createGroupNode(treeViewForm, (element as ElementGroup).GroupTitle.ToString());
            else if (element is ElementText)
                node = TreeViewHelperMethods.createTextNode(treeViewForm, (element as ElementText).Text.ToString());
            else
                node = TreeViewHelperMethods.createQuestionNode(treeViewForm, (element as ElementQuestion).QuestionText.ToString(), (element as ElementQuestion).QuestionType);
            node.Tag = element;
            parentNode.Nodes.Add(node);
            // Builds nodes for any children the element already holds.
            TreeViewHelperMethods.createChildrenTree(treeViewForm, element, node);
            // Selecting the node raises AfterSelect, which shows the new element's properties.
            treeViewForm.SelectedNode = node;
            Dirty = true;
            return node;
        }

        /// <summary>
        /// Removes the element of the node; a question that a toggle condition refers to stays.
        /// </summary>
        internal bool deleteElement(TreeNode node)
        {
            ElementBase element = node.Tag as ElementBase;
            // The form root and nodes without an element are never removed; false tells the caller
            // nothing changed.
            if (element == null || element is ElementForm)
                return false;
            // An element still referenced stays in place after a message, and false is returned.
            if (element.IsReferenced())
            {
                MessageBox.Show(this, Properties.Resources.MSG_delete_referenced, Properties.Resources.MessageBoxTitle);
                return false;
            }
            // Releasing walks the whole subtree before it is detached, so the form no longer
            // records the answer fields of questions that are gone.
            releaseElement(element);
            element.remove();
            node.Remove();
            Dirty = true;
            return true;
        }

        /// <summary>
        /// Lets go of the answer fields and toggle references held below the removed element.
        /// </summary>
        private void releaseElement(ElementBase element)
        {
            // Pairs with addUsedField in setAnswerField, so each answer field is released once
            // when its question goes.
            if (element is ElementQuestion && (element as ElementQuestion).Answer != null)
                myFormObject.removeUsedField((element as ElementQuestion).Answer);
            if (element is ElementGroup)
                foreach (Condition c in (element as ElementGroup).ToggleConditions)
                    c.removeQuestionReference();
            if (element.Children != null)
                foreach (ElementBase child in element.Children)
                    releaseElement(child);
        }

        /// <summary>
        /// Moves the element of the node within its parent by delta places.
        /// </summary>
        internal void moveElement(TreeNode node, int delta)
        {
            ElementBase element = node.Tag as ElementBase;
            if (element == null || element.Parent == null)
                return;
            // The menus pass -1 or +1. Moving the first child up gives -1, and moving the last one
            // down gives the child count; both leave everything unchanged.
            int index = element.Index + delta;
            if (index < 0 || index >= element.Parent.MyChildren.Count)
                return;
            ElementBase.moveElement(element, element.Parent, index);
            TreeNode parentNode = node.Parent;
            // The tree keeps the model's child order, so removing and reinserting at the same
            // index matches. Children A,B,C with A moved by +1 become B,A,C in the model, and
            // after Remove the tree is B,C, which becomes B,A,C after the Insert.
            node.Remove();
            parentNode.Nodes.Insert(index, node);
            // Removing the node drops its selection, so it is selected again.
            treeViewForm.SelectedNode = node;
            Dirty = true;
        }

        /// <summary>
        /// Edits the element of the node in its dialog; returns true when it was changed.
        /// </summary>
        internal bool editElement(TreeNode node)
        {
            bool changed = false;
            if (node.Tag is ElementForm)
            {
                ElementForm form = node.Tag as ElementForm;
                // The dialog also opens in read-only mode for viewing, but its result is then
                // ignored.
                DialogAskText dialog = new DialogAskText(Properties.Resources.DIALOG_form_title, Properties.Resources.DIALOG_title_label, form.FormTitle, myFormObject.FieldSets);
                if (dialog.ShowDialog(this) == DialogResult.OK && !amReadOnly)
                {
                    form.FormTitle = dialog.getResult();
                    // The tree label is rebuilt from the new title, so the node shows the change.
                    node.Text = TreeViewHelperMethods.createFormName(form.FormTitle.ToString());
                    changed = true;
                }
            }
            else if (node.Tag is ElementGroup)
            {
                changed = editGroup(node);
            }
            else if (node.Tag is ElementText)
            {
                ElementText text = node.Tag as ElementText;
                DialogAskText dialog = new DialogAskText(Properties.Resources.DIALOG_text_title, Properties.Resources.DIALOG_text_label, text.Text, myFormObject.FieldSets);
                if (dialog.ShowDialog(this) == DialogResult.OK && !amReadOnly)
                {
                    text.Text = dialog.getResult();
                    node.Text = TreeViewHelperMethods.createTextName(text.Text.ToString());
                    changed = true;
                }
            }
            else if (node.Tag is ElementQuestion)
            {
                changed = editQuestion(node.Tag as ElementQuestion);
                // Only a changed question gets a new label, built from its question text.
                if (changed)
                    node.Text = TreeViewHelperMethods.createQuestionName((node.Tag as ElementQuestion).QuestionText.ToString());
            }
            if (changed)
            {
                // Any change marks the form dirty and rebuilds the property grid so it shows the
                // new values.
                Dirty = true;
                showProperties(node);
            }
            return changed;
        }

        /// <summary>
        /// A time question has its own dialog; the other types take their text and answer field.
        /// </summary>
        private bool editQuestion(ElementQuestion question)
        {
            if (question.QuestionType == ElementQuestion.QuestionTypes.TimeQuestion)
            {
                // The time dialog follows the IQuestionDialog order: Initialize, LoadQuestion,
                // ShowDialog, and then GetResults only after OK.
                IQuestionDialog dialog = new DialogQuestionTypeTime(amReadOnly, myFormObject.formObject, isSmartForm, myFormObject);
                (dialog as DialogQuestionTypeTime).ShowHelpEvent += showHelp;
                dialog.Initialize(myFormObject.FieldSets, myFormObject.Views);
                dialog.LoadQuestion(question);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return false;
                dialog.GetResults(question);
                return true;
            }
            DialogAskText textDialog = new DialogAskText(Properties.Resources.DIALOG_question_title, Properties.Resources.DIALOG_question_label, question.QuestionText, myFormObject.FieldSets);
            // Cancel or read-only mode stops before anything is changed. After this the text is
            // stored and true is returned, even when the later dialogs are cancelled.
            if (textDialog.ShowDialog(this) != DialogResult.OK || amReadOnly)
                return false;
            question.QuestionText = textDialog.getResult();
            if (question.QuestionType == ElementQuestion.QuestionTypes.ListQuestion)
            {
                // All answers are edited as one text with one answer per line; the answers "1" and
                // "2" show as "1\n2", and no answers give an empty text.
                StringWithFields answers = new StringWithFields(string.Join("\n", Array.ConvertAll(question.Answers ?? new StringWithFields[0], a => a.ToString())));
                DialogAskText answersDialog = new DialogAskText(Properties.Resources.DIALOG_question_title, Properties.Resources.DIALOG_answers_label, answers, myFormObject.FieldSets);
                if (answersDialog.ShowDialog(this) == DialogResult.OK)
                {
                    List<StringWithFields> list = new List<StringWithFields>();
                    // Each line is trimmed and blank lines are dropped, so " a \n\nb" becomes the
                    // answers "a" and "b". A cancelled dialog keeps the old answers.
                    foreach (string line in answersDialog.getResult().ToString().Split('\n'))
                        if (line.Trim() != "")
                            list.Add(new StringWithFields(line.Trim()));
                    question.Answers = list.ToArray();
                }
            }
            // Text block question types get no answer field. For the others, cancelling the field
            // choice keeps the current answer field.
            if (question.QuestionType != ElementQuestion.QuestionTypes.TBQuestion && question.QuestionType != ElementQuestion.QuestionTypes.TextBlockQuestion)
            {
                Field field = DialogHelper.SelectField(this, myFormObject.FieldSets, Properties.Resources.DIALOG_answer_field_title, Properties.Resources.DIALOG_answer_field_label);
                if (field != null)
                    setAnswerField(question, field);
            }
            return true;
        }

        /// <summary>
        /// The previous answer field is released before the new one is recorded, so each field is
        /// added and removed in pairs. A null field clears the answer.
        /// </summary>
        internal void setAnswerField(ElementQuestion question, Field field)
        {
            if (question.Answer != null)
                myFormObject.removeUsedField(question.Answer);
            question.Answer = field;
            if (field != null)
                myFormObject.addUsedField(field);
        }

        /// <summary>
        /// Edits the title and the show and toggle conditions of a group.
        /// </summary>
        private bool editGroup(TreeNode node)
        {
            ElementGroup group = node.Tag as ElementGroup;
            // The group dialog is built in code: a title row on top, the show conditions below it
            // and the toggle conditions at the bottom.
            Form dialog = new Form();
            Label label = new Label();
            label.Text = Properties.Resources.DIALOG_title_label;
            label.SetBounds(8, 11, 80, 20);
            TextBox title = new TextBox();
            title.SetBounds(90, 8, 420, 22);
            title.Text = group.GroupTitle.ToString();
            ShowCondition showCondition = new ShowCondition();
            showCondition.SetBounds(4, 40, 512, 210);
            ToggleCondition toggleCondition = new ToggleCondition();
            toggleCondition.SetBounds(4, 256, 512, 220);
            Button ok = new Button();
            // OK closes the dialog with DialogResult.OK, which is the only result that stores the
            // changes.
            ok.DialogResult = DialogResult.OK;
            dialog.Controls.AddRange(new Control[] { label, title, showCondition, toggleCondition });
            DialogHelper.InitializeDialog(dialog, Properties.Resources.DIALOG_group_title, new Size(520, 520), ok, new Button());

            // The panels are filled before they are made read-only, so a read-only user still sees
            // the group's values.
            loadGroupConditions(group, showCondition, toggleCondition);
            if (amReadOnly)
            {
                title.ReadOnly = true;
                showCondition.setReadOnly(true);
                toggleCondition.setReadOnly(true);
            }
            // In read-only mode the dialog is only for viewing, and nothing is stored.
            if (dialog.ShowDialog(this) != DialogResult.OK || amReadOnly)
                return false;
            // The title comes from a plain text box and is stored as a StringWithFields built from
            // that text.
            group.GroupTitle = new StringWithFields(title.Text);
            node.Text = TreeViewHelperMethods.createGroupName(title.Text);
            storeGroupConditions(group, showCondition, toggleCondition);
            return true;
        }

        /// <summary>
        /// Fills the two condition panels from the group; the toggle panel offers the named questions
        /// outside the group.
        /// </summary>
        internal void loadGroupConditions(ElementGroup group, ShowCondition showCondition, ToggleCondition toggleCondition)
        {
            showCondition.fillfields(myFormObject.FieldSets);
            // UseCondition, ConditionInclude and ConditionAnd map one to one onto the group's show
            // flags; storeGroupConditions writes them back the same way.
            showCondition.UseCondition = group.GroupShowConditional;
            showCondition.ConditionInclude = group.GroupDynamicCondShow;
            showCondition.ConditionAnd = group.GroupDynamicCondAnd;
            // A copy is handed over, so the panel works on its own list; the group keeps its
            // conditions until storeGroupConditions replaces them.
            List<Condition> showConditions = new List<Condition>(group.ShowConditions);
            showCondition.setConditionList(ref showConditions);

            Dictionary<string, ElementQuestion> questions = new Dictionary<string, ElementQuestion>();
            myFormObject.formObject.RetrieveSelectNamedQuestions(ref questions, group);
            toggleCondition.InitializeQuestions(ref questions);
            // Two group flags become one on/off and include/exclude pair. Dynamic show gives used
            // and include, dynamic hide gives used and exclude, and neither gives unused and
            // include.
            toggleCondition.UseCondition = group.GroupDynamicShow || group.GroupDynamicHide;
            toggleCondition.ConditionInclude = !group.GroupDynamicHide;
            toggleCondition.ConditionAnd = group.GroupDynamicToggleAnd;
            List<Condition> toggleConditions = new List<Condition>(group.ToggleConditions);
            toggleCondition.setConditionList(ref toggleConditions);
        }

        internal void storeGroupConditions(ElementGroup group, ShowCondition showCondition, ToggleCondition toggleCondition)
        {
            List<Condition> showConditions = new List<Condition>();
            // Show conditions count only when the panel's list is accepted and the panel's use box
            // is on.
            group.GroupShowConditional = showCondition.getConditionList(ref showConditions) && showCondition.UseCondition;
            group.ShowConditions = showConditions;
            group.GroupDynamicCondShow = showCondition.ConditionInclude;
            group.GroupDynamicCondAnd = showCondition.ConditionAnd;

            // The old toggle references are released before the panel builds the new list.
            foreach (Condition c in group.ToggleConditions)
                c.removeQuestionReference();
            List<Condition> toggleConditions = new List<Condition>();
            bool toggle = toggleCondition.getConditionList(ref toggleConditions, ref group) && toggleCondition.UseCondition;
            // When toggling ends up off, the group keeps an empty list, and the new conditions'
            // references are released as well.
            group.ToggleConditions = toggle ? toggleConditions : new List<Condition>();
            if (!toggle)
                foreach (Condition c in toggleConditions)
                    c.removeQuestionReference();
            // The pair maps back onto the two flags. For example, used with exclude gives show
            // false and hide true, while unused clears both.
            group.GroupDynamicShow = toggle && toggleCondition.ConditionInclude;
            group.GroupDynamicHide = toggle && !toggleCondition.ConditionInclude;
            group.GroupDynamicToggleAnd = toggleCondition.ConditionAnd;
        }

        internal ElementQuestion newQuestion(ElementQuestion.QuestionTypes type)
        {
            // New questions start with the resource default text and a generated ID, marked as
            // generated.
            ElementQuestion question = new ElementQuestion(new StringWithFields(Properties.Resources.NEW_question));
            question.QuestionType = type;
            // The Date and Time flags follow the type. Numbers default to 10 integral and 2
            // decimal digits, and lists to the two answers "1" and "2".
            question.Date = type == ElementQuestion.QuestionTypes.DateQuestion;
            question.Time = type == ElementQuestion.QuestionTypes.TimeQuestion;
            if (type == ElementQuestion.QuestionTypes.NumberQuestion)
            {
                question.IntegralDigits = 10;
                question.DecimalDigits = 2;
            }
            if (type == ElementQuestion.QuestionTypes.ListQuestion)
                question.Answers = new StringWithFields[] { new StringWithFields("1"), new StringWithFields("2") };
            question.QuestionID = question.generateNewID();
            question.GeneratedID = true;
            return question;
        }

        #endregion

        #region Save and preview

        /// <summary>
        /// Writes the form as XML and hands it with its used fields, views and text blocks to the
        /// host; returns false when the form cannot be written.
        /// </summary>
        public bool SaveForm()
        {
            byte[] xml = XMLConverter.FormObject2XMLByteArray(myFormObject.formObject, false, isSmartForm);
            // A form that cannot be written raises FormErrorEvent with C_ERROR_SAVE and returns
            // false, and FormSaveEvent is not raised.
            if (xml == null)
            {
                if (FormErrorEvent != null)
                    FormErrorEvent(this, C_ERROR_SAVE, Properties.Resources.MSG_save_failed);
                return false;
            }
            string usedFields = "";
            string usedViews = "";
            // The used fields and views are read back from the written XML; failing that is
            // reported like a failed write.
            if (!FormObjectAnalyser.GetFieldsListFromFormObject(xml, myFormObject, ref usedFields, ref usedViews))
            {
                if (FormErrorEvent != null)
                    FormErrorEvent(this, C_ERROR_SAVE, Properties.Resources.MSG_save_failed);
                return false;
            }
            List<string> usedTextblocks = new List<string>();
            collectTextblocks(myFormObject.formObject, usedTextblocks);
            string errorMessage = "";
            string fieldname = "";
            string questions = "";
            // In a smart form, an answer field used by several questions still saves, but the host
            // gets the message with $1 as the field name and $2 as the questions.
            if (isSmartForm && myFormObject.hasDoubleUsedFields(ref fieldname, ref questions))
                errorMessage = Properties.Resources.MSG_SMARTFORMDIALOG_double_answer_fields.Replace("$1", fieldname).Replace("$2", questions);
            Log("FormEditor: saving form " + myFormObject.Id + " (fields '" + usedFields + "', views '" + usedViews + "')");
            if (FormSaveEvent != null)
                FormSaveEvent(this, xml, usedFields, usedViews, string.Join(";", usedTextblocks.ToArray()), "", errorMessage);
            return true;
        }

        /// <summary>
        /// The ids of the text blocks that questions take as their default answer.
        /// </summary>
        private static void collectTextblocks(ElementBase element, List<string> ids)
        {
            ElementQuestion question = element as ElementQuestion;
            // Only a question whose default answer is a text block with a non-empty id counts, and
            // each id is listed once in the order the tree walk first meets it.
            if (question != null && question.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.Textblock && question.SelObj != null
                && question.SelObj.Id != "" && !ids.Contains(question.SelObj.Id))
                ids.Add(question.SelObj.Id);
            if (element.Children != null)
                foreach (ElementBase child in element.Children)
                    collectTextblocks(child, ids);
        }

        /// <summary>
        /// Turns the form into HTML through the two style sheets and returns the file it wrote, or
        /// null.
        /// </summary>
        public string PreviewForm()
        {
            byte[] xml = XMLConverter.FormObject2XMLByteArray(myFormObject.formObject, false, isSmartForm);
            if (xml == null)
                return null;
            // The transformer gets the resources folder and meta information built from the form
            // object.
            XSLTTransformerClass transformer = new XSLTTransformerClass(myResourcesFolder, MetaInfoCreator.createMetainfo(myFormObject));
            using (MemoryStream input = new MemoryStream(xml))
            using (MemoryStream output = new MemoryStream())
            {
                // A failed transform returns null, which showHtml reports as a failed preview.
                if (!transformer.TransformXML2HTML(input, output))
                    return null;
                Directory.CreateDirectory(myPreviewDir);
                string file = Path.Combine(myPreviewDir, "form.html");
                // The HTML is written to form.html in the preview folder, replacing any earlier
                // file.
                File.WriteAllBytes(file, output.ToArray());
                return file;
            }
        }

        /// <summary>
        /// Asks the host for the preview of the text block and returns the HTML file, or "" when
        /// there is none.
        /// </summary>
        public string PreviewTextblock(SelectionObject textblock)
        {
            string htmlDir = Path.Combine(myPreviewDir, "textblock");
            // The folder is created for the host's files before the null checks, even when "" is
            // returned.
            Directory.CreateDirectory(htmlDir);
            string htmlFile = Path.Combine(myPreviewDir, "textblock.html");
            if (GetTextblockContentsEvent == null || textblock == null)
                return "";
            // The id must parse as an unsigned 32-bit number, or UInt32.Parse throws.
            GetTextblockContentsEvent(myLanguage, myResourcesFolder, UInt32.Parse(textblock.Id), ref htmlFile, htmlDir);
            return htmlFile;
        }

        private void showHtml(string file)
        {
            // A null, empty or missing path shows the failure message instead of a viewer.
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                MessageBox.Show(this, Properties.Resources.MSG_preview_failed, Properties.Resources.MessageBoxTitle);
                return;
            }
            Form viewer = new Form();
            viewer.Text = Properties.Resources.PREVIEW_title.Replace("$1", file);
            viewer.Size = new Size(700, 500);
            TextBox html = new TextBox();
            html.Multiline = true;
            html.ReadOnly = true;
            html.ScrollBars = ScrollBars.Both;
            html.Dock = DockStyle.Fill;
            // The viewer shows the HTML source as text, not a rendered page.
            html.Text = File.ReadAllText(file);
            viewer.Controls.Add(html);
            viewer.KeyPreview = true;
            viewer.KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) viewer.Close(); };
            // The viewer is modeless and owned by this window; Escape closes it.
            viewer.Show(this);
        }

        private void fillTextblocks(TreeNodeCollection collection)
        {
            treeViewTextblocks.Nodes.Clear();
            if (collection != null)
                foreach (TreeNode node in collection)
                    treeViewTextblocks.Nodes.Add((TreeNode)node.Clone());
        }

        private void showHelp(string topicId)
        {
            // Help requests are only logged with the topic and the help path.
            Log("FormEditor: help topic " + topicId + " in " + myHelpPath);
        }

        #endregion

        #region Event handlers

        private void showProperties(TreeNode node)
        {
            object properties = null;
            // A null node, the form root and texts all leave the grid empty, because properties
            // stays null.
            ElementQuestion q = node == null ? null : node.Tag as ElementQuestion;
            if (node != null && node.Tag is ElementGroup)
            {
                properties = new PropertiesClassGroup(node.Tag as ElementGroup, node);
                if (amReadOnly)
                    TypeDescriptor.AddAttributes(properties, new ReadOnlyAttribute(true));
            }
            else if (q != null)
            {
                switch (q.QuestionType)
                {
                    case ElementQuestion.QuestionTypes.NumberQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionNumberReadOnly(q, node) : new PropertiesClassQuestionNumber(q, node); break;
                    case ElementQuestion.QuestionTypes.DateQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionDateReadOnly(q, node) : new PropertiesClassQuestionDate(q, node); break;
                    case ElementQuestion.QuestionTypes.TimeQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionTimeReadOnly(q, node) : new PropertiesClassQuestionTime(q, node); break;
                    case ElementQuestion.QuestionTypes.BooleanQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionBooleanReadOnly(q, node) : new PropertiesClassQuestionBoolean(q, node); break;
                    case ElementQuestion.QuestionTypes.ListQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionChoiceReadOnly(q, node) : new PropertiesClassQuestionChoice(q, node); break;
                    case ElementQuestion.QuestionTypes.TBQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionTextblockReadOnly(q, node) : new PropertiesClassQuestionTextblock(q, node); break;
                    case ElementQuestion.QuestionTypes.TextBlockQuestion:
                        properties = amReadOnly ? new PropertiesClassQuestionAdvancedTextReadOnly(q, node) : new PropertiesClassQuestionAdvancedText(q, node); break;
                    // Text questions and any other type not listed take the normal properties
                    // class.
                    default:
                        properties = amReadOnly ? new PropertiesClassQuestionNormalReadOnly(q, node) : new PropertiesClassQuestionNormal(q, node); break;
                }
            }
            propertyGrid.SelectedObject = properties;
        }

        private void treeViewForm_AfterSelect(object sender, TreeViewEventArgs e)
        {
            showProperties(e.Node);
        }

        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            Dirty = true;
        }

        private void treeViewForm_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Dragging starts only when editing is allowed.
            if (!amReadOnly)
                DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void treeViewForm_DragOver(object sender, DragEventArgs e)
        {
            TreeViewHelperMethods.DoDragScroll(sender, e, treeViewForm);
            TreeNode source = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            TreeNode target = treeViewForm.GetNodeAt(treeViewForm.PointToClient(new Point(e.X, e.Y)));
            // The drop is allowed only onto a target that isValidMoveTarget accepts for the
            // dragged node.
            e.Effect = (source != null && target != null && TreeViewHelperMethods.isValidMoveTarget(source, target)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// A node dropped on a group or the form moves to the end of it.
        /// </summary>
        private void treeViewForm_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode source = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            TreeNode target = treeViewForm.GetNodeAt(treeViewForm.PointToClient(new Point(e.X, e.Y)));
            if (source == null || target == null || !TreeViewHelperMethods.isValidMoveTarget(source, target))
                return;
            ElementBase element = source.Tag as ElementBase;
            ElementBase targetElement = target.Tag as ElementBase;
            // The element is appended to the target's end, at index MyChildren.Count, and the node
            // is moved the same way.
            ElementBase.moveElement(element, targetElement, targetElement.MyChildren.Count);
            source.Remove();
            target.Nodes.Add(source);
            treeViewForm.SelectedNode = source;
            Dirty = true;
        }

        private void MainEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // No prompt is shown when the close is forced, nothing changed, or the form is
            // read-only.
            if (forceClose || !Dirty || amReadOnly)
                return;
            DialogResult answer = MessageBox.Show(this, Properties.Resources.MSG_save_changes, Properties.Resources.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Cancel, or Yes with a failed save, keeps the window open; No closes and discards the
            // changes.
            if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveForm()))
                e.Cancel = true;
        }

        private void add(ElementBase element)
        {
            TreeNode node = addElement(element);
            // A cancelled or unchanged first edit removes the element that was just added.
            if (!editElement(node))
                deleteElement(node);
        }

        private void menuAddGroup_Click(object sender, EventArgs e)
        {
            add(new ElementGroup(new StringWithFields(Properties.Resources.NEW_group)));
        }

        private void menuAddText_Click(object sender, EventArgs e)
        {
            add(new ElementText(new StringWithFields(Properties.Resources.NEW_text)));
        }

        private void menuAddQuestion_Click(object sender, EventArgs e)
        {
            // The clicked item's Tag holds the question type given to it in InitializeComponent.
            add(newQuestion((ElementQuestion.QuestionTypes)(sender as ToolStripItem).Tag));
        }

        private void menuEdit_Click(object sender, EventArgs e)
        {
            if (treeViewForm.SelectedNode != null)
                editElement(treeViewForm.SelectedNode);
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            TreeNode node = treeViewForm.SelectedNode;
            // The form root cannot be deleted, and other nodes ask for confirmation with their
            // label in the message.
            if (node != null && !(node.Tag is ElementForm)
                && MessageBox.Show(this, Properties.Resources.MSG_delete_confirm.Replace("$1", node.Text), Properties.Resources.MessageBoxTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                deleteElement(node);
        }

        private void menuPreviewTextblock_Click(object sender, EventArgs e)
        {
            SelectionObject textblock = treeViewTextblocks.SelectedNode == null ? null : treeViewTextblocks.SelectedNode.Tag as SelectionObject;
            // Only nodes whose Tag is a text block or an image text block can be previewed.
            if (textblock != null && (textblock.SelectionType == SelectionObject.SelectionTypes.textblock || textblock.SelectionType == SelectionObject.SelectionTypes.textblock_image))
                showHtml(PreviewTextblock(textblock));
        }

        private void menuRefreshTextblocks_Click(object sender, EventArgs e)
        {
            if (GetTextblockCollectionEvent != null)
                fillTextblocks(GetTextblockCollectionEvent(myLanguage));
        }

        #endregion

        #region Layout

        private ToolStripMenuItem item(ToolStripMenuItem parent, string text, Keys keys, EventHandler click)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text, null, click);
            menuItem.ShortcutKeys = keys;
            // A null handler gives a disabled item, which is how read-only mode turns off the
            // editing commands.
            menuItem.Enabled = click != null;
            parent.DropDownItems.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Builds the window with the form tree on the left, the property grid at the top right and
        /// the text blocks at the bottom right. It reads amReadOnly, so it runs after that is set.
        /// Save, add, delete and move get no handler in read-only mode and are disabled, while
        /// preview, edit and close stay enabled. The add-question parent gets an empty handler so
        /// that it is enabled, and each of its type items carries its question type in Tag.
        /// </summary>
        private void InitializeComponent()
        {
            // Blank placeholders for the tree icons: 0 form, 1 question, 2 group, 3 text, 4 to 11
            // question types, 12 group with warning; text blocks: 0 folder, 1-2 text block, 3-4 rich.
            ImageList formImages = new ImageList();
            for (int i = 0; i < 13; i++)
                formImages.Images.Add(new Bitmap(16, 16));
            ImageList textblockImages = new ImageList();
            for (int i = 0; i < 5; i++)
                textblockImages.Images.Add(new Bitmap(16, 16));

            treeViewForm = new TreeView();
            treeViewForm.Name = "treeViewForm";
            treeViewForm.Dock = DockStyle.Fill;
            treeViewForm.HideSelection = false;
            treeViewForm.ImageList = formImages;
            treeViewForm.AllowDrop = !amReadOnly;
            treeViewForm.AfterSelect += treeViewForm_AfterSelect;
            treeViewForm.NodeMouseDoubleClick += delegate(object s, TreeNodeMouseClickEventArgs e) { editElement(e.Node); };
            treeViewForm.ItemDrag += treeViewForm_ItemDrag;
            treeViewForm.DragOver += treeViewForm_DragOver;
            treeViewForm.DragDrop += treeViewForm_DragDrop;

            propertyGrid = new PropertyGrid();
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.ToolbarVisible = false;
            propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;

            treeViewTextblocks = new TreeView();
            treeViewTextblocks.Name = "treeViewTextblocks";
            treeViewTextblocks.Dock = DockStyle.Fill;
            treeViewTextblocks.HideSelection = false;
            treeViewTextblocks.ImageList = textblockImages;
            treeViewTextblocks.ShowNodeToolTips = true;
            treeViewTextblocks.NodeMouseDoubleClick += delegate { menuPreviewTextblock_Click(null, null); };

            SplitContainer right = new SplitContainer();
            right.Dock = DockStyle.Fill;
            right.Orientation = Orientation.Horizontal;
            right.Panel1.Controls.Add(propertyGrid);
            right.Panel2.Controls.Add(treeViewTextblocks);
            SplitContainer main = new SplitContainer();
            main.Dock = DockStyle.Fill;
            main.Panel1.Controls.Add(treeViewForm);
            main.Panel2.Controls.Add(right);

            bool edit = !amReadOnly;
            MenuStrip menuStrip = new MenuStrip();
            ToolStripMenuItem menuForm = new ToolStripMenuItem(Properties.Resources.MENU_form);
            item(menuForm, Properties.Resources.MENU_save, Keys.Control | Keys.S, edit ? delegate { if (SaveForm()) Log("FormEditor: form saved"); } : (EventHandler)null);
            item(menuForm, Properties.Resources.MENU_preview, Keys.F5, delegate { showHtml(PreviewForm()); });
            item(menuForm, Properties.Resources.MENU_close, Keys.None, delegate { Close(); });
            ToolStripMenuItem menuElement = new ToolStripMenuItem(Properties.Resources.MENU_element);
            item(menuElement, Properties.Resources.MENU_add_group, Keys.Control | Keys.G, edit ? menuAddGroup_Click : (EventHandler)null);
            ToolStripMenuItem menuQuestion = item(menuElement, Properties.Resources.MENU_add_question, Keys.None, edit ? delegate { } : (EventHandler)null);
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_text, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.TextQuestion;
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_number, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.NumberQuestion;
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_date, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.DateQuestion;
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_time, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.TimeQuestion;
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_boolean, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.BooleanQuestion;
            item(menuQuestion, Properties.Resources.QUESTIONTYPE_list, Keys.None, menuAddQuestion_Click).Tag = ElementQuestion.QuestionTypes.ListQuestion;
            item(menuElement, Properties.Resources.MENU_add_text, Keys.Control | Keys.T, edit ? menuAddText_Click : (EventHandler)null);
            item(menuElement, Properties.Resources.MENU_edit, Keys.Control | Keys.E, menuEdit_Click);
            item(menuElement, Properties.Resources.MENU_delete, Keys.None, edit ? menuDelete_Click : (EventHandler)null);
            item(menuElement, Properties.Resources.MENU_move_up, Keys.Control | Keys.Up, edit ? delegate { if (treeViewForm.SelectedNode != null) moveElement(treeViewForm.SelectedNode, -1); } : (EventHandler)null);
            item(menuElement, Properties.Resources.MENU_move_down, Keys.Control | Keys.Down, edit ? delegate { if (treeViewForm.SelectedNode != null) moveElement(treeViewForm.SelectedNode, 1); } : (EventHandler)null);
            ToolStripMenuItem menuTextblocks = new ToolStripMenuItem(Properties.Resources.MENU_textblocks);
            item(menuTextblocks, Properties.Resources.MENU_preview_textblock, Keys.None, menuPreviewTextblock_Click);
            item(menuTextblocks, Properties.Resources.MENU_refresh_textblocks, Keys.None, menuRefreshTextblocks_Click);
            menuStrip.Items.AddRange(new ToolStripItem[] { menuForm, menuElement, menuTextblocks });

            Name = "MainEditorForm";
            ClientSize = new Size(900, 600);
            Controls.Add(main);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            FormClosing += MainEditorForm_FormClosing;
            main.SplitterDistance = 450;
        }

        #endregion
    }
}
