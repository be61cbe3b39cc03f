/*
 * Tests MainEditorForm and its dialogs directly, without EditorControl. The constructor builds a
 * FormObject from the sample folder's field sets, views and form XML, opens an editor on it and
 * finds its tree view. Node, Flatten and Question search the whole tree in pre-order, by node text
 * or by the ElementQuestion held in a node's Tag, so tests reach elements through the sample
 * form's content. Every test gets a fresh FormObject and editor, which Dispose force-closes and
 * disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FormEditorGui.Dialogs.Component;
using FormEditorGUI;
using FormEditorGUI.Dialogs;
using FormEditorGUI.PropertyClasses;
using FormEditorHost;
using FormObjectClass;
using FormObjectConverter;
using Xunit;

namespace FormEditorGUI.Tests
{
    public class FormEditorGUITests : IDisposable
    {
        private static readonly string Sample = Path.Combine(Path.GetDirectoryName(typeof(FormEditorGUITests).Assembly.Location), "sample");
        private readonly FormObject formObject;
        private readonly MainEditorForm editor;
        private readonly TreeView tree;

        public FormEditorGUITests()
        {
            FolderHost host = new FolderHost(Sample);
            formObject = new FormObject(1, "intake", Sample, "1");
            formObject.setFieldSets(host.ReadFieldSets());
            formObject.setViews(host.ReadViews());
            using (XMLConverter converter = new XMLConverter("en", null))
                formObject.formObject = converter.XMLByteArray2FormObject(host.ReadForm(), formObject.FieldSets, formObject.Views, false);
            editor = new MainEditorForm(formObject, Sample + "/", "en", false, "", "form", null, new Rectangle[0]);
            tree = (TreeView)editor.Controls.Find("treeViewForm", true)[0];
        }

        public void Dispose()
        {
            editor.ForceClose();
            editor.Dispose();
        }

        private TreeNode Node(string text)
        {
            // First throws InvalidOperationException when no node anywhere in the tree has this
            // text.
            return Flatten(tree.Nodes).First(n => n.Text == text);
        }

        private static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            // Each node comes before its children, so the first match is the shallowest one on the
            // first branch that has it.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes)));
        }

        private ElementQuestion Question(string id)
        {
            // Tags that are not questions are skipped by the type test, and First throws when no
            // question has this id.
            return (ElementQuestion)Flatten(tree.Nodes).Select(n => n.Tag).First(t => t is ElementQuestion && ((ElementQuestion)t).QuestionID == id);
        }

        [Fact]
        public void EditorShowsTheTreeOfTheForm()
        {
            TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
            // The root shows the form's title "Employee intake", not the name "intake" passed to
            // the FormObject.
            Assert.Equal("Form: Employee intake", root.Text);
            Assert.Equal(new[] { "Group: Personal data", "Group: Employment" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Start date", "Arrival time", "Letter paragraphs", "Text: Please check the data before saving." },
                Node("Group: Employment").Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void ElementsAreAddedMovedAndDeleted()
        {
            // With a question selected, addElement puts the new element into that question's
            // group, Personal data, at index 4, and it marks the form dirty.
            tree.SelectedNode = Node("Your name");
            TreeNode text = editor.addElement(new ElementText(new StringWithFields("Hello")));
            ElementGroup personal = (ElementGroup)Node("Group: Personal data").Tag;
            Assert.Same(personal, ((ElementBase)text.Tag).Parent);
            Assert.Equal(4, ((ElementBase)text.Tag).Index);
            Assert.True(editor.Dirty);

            // Moving by -1 updates both the model's Index and the TreeNode's Index, from 4 to 3.
            editor.moveElement(text, -1);
            Assert.Equal(3, ((ElementBase)text.Tag).Index);
            Assert.Equal(3, text.Index);

            ElementQuestion number = editor.newQuestion(ElementQuestion.QuestionTypes.NumberQuestion);
            tree.SelectedNode = Node("Group: Employment");
            TreeNode numberNode = editor.addElement(number);
            // Binding the Contract.Hours field to the new question raises that field's use count
            // to 1.
            editor.setAnswerField(number, formObject.getField("Contract", "Hours"));
            Assert.Equal(1u, formObject.findNumberUsedField(formObject.getField("Contract", "Hours")));

            Assert.True(editor.deleteElement(numberNode));
            Assert.True(editor.deleteElement(text));
            // Deleting the question releases its field again (count 0), and deleting the text
            // leaves Personal data with its 4 original children.
            Assert.Equal(0u, formObject.findNumberUsedField(formObject.getField("Contract", "Hours")));
            Assert.Equal(4, personal.MyChildren.Count);
        }

        [Fact]
        public void SaveHandsTheFormAndItsUsesToTheHost()
        {
            byte[] xml = null;
            string fields = null, views = null;
            // Only the XML bytes, the field ids and the view ids are captured. The textblocks,
            // forms and error arguments are ignored.
            editor.FormSaveEvent += (s, b, f, v, t, forms, error) => { xml = b; fields = f; views = v; };
            // The root is selected, so the new group is added at the top level after the two
            // existing groups, which is why the reparsed XML holds it at Children[2].
            tree.SelectedNode = tree.Nodes[0];
            editor.addElement(new ElementGroup(new StringWithFields("Extra")));
            Assert.True(editor.SaveForm());
            // The same field and view ids as the used.txt written in FormEditorControlTests.
            Assert.Equal("101;102;103;104;102;201;105;203", fields);
            Assert.Equal("21", views);
            using (XMLConverter converter = new XMLConverter("en", null))
                Assert.Equal("Extra", converter.XMLByteArray2FormObject(xml, formObject.FieldSets, formObject.Views, false).Children[2].Name.ToString());
        }

        [Fact]
        public void GroupConditionsGoThroughTheConditionPanels()
        {
            ElementGroup employment = (ElementGroup)Node("Group: Employment").Tag;
            ShowCondition show = new ShowCondition();
            ToggleCondition toggle = new ToggleCondition();
            // The sample group Employment has one show condition and one toggle condition, and
            // loading fills each panel with exactly one.
            editor.loadGroupConditions(employment, show, toggle);
            Assert.Equal(1, show.NumberOfConditions());
            Assert.Equal(1, toggle.NumberOfConditions());
            editor.storeGroupConditions(employment, show, toggle);
            // Storing the panels back sets both flags and makes the toggle refer to q_employed,
            // which then counts as referenced.
            Assert.True(employment.GroupShowConditional && employment.GroupDynamicShow);
            Assert.Same(Question("q_employed"), employment.ToggleConditions.Single().QuestionValue);
            Assert.True(Question("q_employed").IsReferenced());

            // With the toggle panel switched off, storing clears dynamic show and hide, empties
            // the toggle list and removes the reference from q_employed.
            toggle.UseCondition = false;
            editor.storeGroupConditions(employment, show, toggle);
            Assert.False(employment.GroupDynamicShow || employment.GroupDynamicHide);
            Assert.Empty(employment.ToggleConditions);
            Assert.False(Question("q_employed").IsReferenced());
        }

        [Fact]
        public void ConditionDialogsKeepWhatTheyLoad()
        {
            Condition show = ((ElementGroup)Node("Group: Employment").Tag).ShowConditions.Single();
            DialogHideCondition hide = new DialogHideCondition();
            hide.fillfieldlists(formObject.FieldSets);
            // Loading and reading back through the hide dialog keeps the condition's type, its
            // value 18 and the display text "Person.Age >= 18".
            hide.loadCondition(show);
            Condition copy = new Condition();
            hide.getResults(copy);
            Assert.Equal("number", copy.ConditionType);
            Assert.Equal(18m, copy.NumberValue);
            Assert.Equal("Person.Age >= 18", copy.DisplayText("!", "Yes", "No"));

            ElementQuestion price = editor.newQuestion(ElementQuestion.QuestionTypes.NumberQuestion);
            price.QuestionText = new StringWithFields("Price");
            Dictionary<string, ElementQuestion> questions = new Dictionary<string, ElementQuestion> { { price.QuestionID, price }, { "q_country", Question("q_country") } };
            DialogToggleCondition dialog = new DialogToggleCondition();
            // The dialog works only with the questions in this dictionary, so a question must be
            // added and InitializeQuestions called again before a condition on it can be loaded.
            dialog.InitializeQuestions(ref questions);
            Condition less = new Condition();
            less.QuestionValue = price;
            // A LESS operator with the value 12.5 reads back as "Price < 12.5", and ToggleId
            // becomes the id of the new question.
            less.GroupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.LESS, "");
            less.NumberValue = 12.5m;
            dialog.loadCondition(less);
            Condition result = new Condition();
            dialog.getResults(result);
            Assert.Equal("Price < 12.5", result.DisplayText("!", "Yes", "No"));
            Assert.Equal(price.QuestionID, result.ToggleId);

            Condition yes = new Condition();
            yes.QuestionValue = Question("q_employed");
            questions.Add("q_employed", Question("q_employed"));
            dialog.InitializeQuestions(ref questions);
            dialog.loadCondition(yes);
            // result is reused; getResults overwrites it with the loaded condition. A condition
            // with no operator set on q_employed displays using the "Yes" text passed to
            // DisplayText.
            dialog.getResults(result);
            Assert.Equal("Are you employed? = Yes", result.DisplayText("!", "Yes", "No"));

            Condition inList = new Condition();
            inList.QuestionValue = Question("q_country");
            inList.GroupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.IN, "");
            // An IN condition displays its list values in parentheses, here the single value "BE".
            inList.ListValue = new[] { new StringWithFields("BE") };
            dialog.loadCondition(inList);
            dialog.getResults(result);
            Assert.Equal("Country in (BE)", result.DisplayText("!", "Yes", "No"));
        }

        [Fact]
        public void ComboDialogWithoutPlainAnswersOpensAndCloses()
        {
            StringWithFields withField = new StringWithFields("Dear ");
            withField.AddField(formObject.getField("Person", "Name"));
            // The only answer offered contains a field, so there is no plain answer to select, and
            // closing without a choice yields "".
            DialogAskCombo dialog = new DialogAskCombo("Value", "Value:", new StringWithFields(""), true, new[] { withField });
            dialog.Show();
            dialog.Close();
            Assert.Equal("", dialog.getResult().ToString());
        }

        [Fact]
        public void TimeQuestionDialogReadsAndWritesTheQuestion()
        {
            DialogQuestionTypeTime dialog = new DialogQuestionTypeTime(false, formObject.formObject, false, formObject);
            IQuestionDialog questionDialog = dialog;
            questionDialog.Initialize(formObject.FieldSets, formObject.Views);
            // LoadQuestion followed by GetResults into an empty question copies the type, the
            // text, the answer field (the same instance), the default time and the validation
            // type.
            questionDialog.LoadQuestion(Question("q_arrival"));
            dialog.Show();
            dialog.Close();
            ElementQuestion copy = new ElementQuestion(new StringWithFields());
            questionDialog.GetResults(copy);
            Assert.Equal(ElementQuestion.QuestionTypes.TimeQuestion, copy.QuestionType);
            Assert.Equal("Arrival time", copy.QuestionText.ToString());
            Assert.Same(formObject.getField("Person", "ArrivalTime"), copy.Answer);
            Assert.Equal(ElementQuestion.DefaultAnswerTypes.Time, copy.DefaultAnswerType);
            Assert.Equal("08:30", copy.DefaultAnswerTime.ToString("HH:mm"));
            Assert.Equal(ElementQuestion.AnswerValidationTypes.Required, copy.ValidationType);
        }

        [Fact]
        public void SmartTimeDialogAcceptsASharedAnswerFieldOnlyOnYes()
        {
            // Counts the current field uses, so the dialog can notice that ArrivalTime already
            // belongs to a question.
            formObject.fillUsedFields();
            DialogQuestionTypeTime dialog = new DialogQuestionTypeTime(false, formObject.formObject, true, formObject);
            ((IQuestionDialog)dialog).Initialize(formObject.FieldSets, formObject.Views);
            dialog.Show();
            ((ComboBox)dialog.Controls.Find("comboBoxAnswerField", true)[0]).SelectedItem = formObject.getField("Person", "ArrivalTime");
            Button ok = (Button)dialog.Controls.Find("buttonOK", true)[0];
            foreach (string reply in new[] { "No", "Yes" })
            {
                // The Yes/No warning box is modal: a timer in its message loop answers it.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // The warning is the only other visible form, and the timer keeps ticking
                    // until it appears.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f != editor && f.Visible);
                    if (box == null)
                        return;
                    timer.Stop();
                    // Button texts can contain "&" as a mnemonic marker, so it is removed before
                    // the text is compared with the reply.
                    box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == reply).PerformClick();
                };
                timer.Start();
                ok.PerformClick();
                timer.Dispose();
                // Answering No keeps the dialog open with DialogResult None, while Yes gives OK.
                Assert.Equal(reply == "Yes" ? DialogResult.OK : DialogResult.None, dialog.DialogResult);
            }
            // Only the Yes answer added a use, so the existing use plus one gives 2.
            Assert.Equal(2u, formObject.findNumberUsedField(formObject.getField("Person", "ArrivalTime")));
            dialog.Close();
        }

        [Fact]
        public void PropertyGridShowsTheLocalizedQuestionClass()
        {
            PropertyGrid grid = (PropertyGrid)editor.Controls.Find("propertyGrid", true)[0];
            editor.Show();
            tree.SelectedNode = Node("Your age");
            Assert.IsType<PropertiesClassQuestionNumber>(grid.SelectedObject);
            // The display name comes from TypeDescriptor, so the localized name "Integral digits"
            // is shown instead of the property name.
            Assert.Equal("Integral digits", TypeDescriptor.GetProperties(grid.SelectedObject)["QuestionIntegralDigits"].DisplayName);

            // The true flag makes this editor read-only, and it has no trailing "/" on the folder
            // and null rectangles. A time question then shows the read-only property class.
            MainEditorForm readOnly = new MainEditorForm(formObject, Sample, "en", true, "", "form", null, null);
            TreeView readOnlyTree = (TreeView)readOnly.Controls.Find("treeViewForm", true)[0];
            readOnly.Show();
            readOnlyTree.SelectedNode = Flatten(readOnlyTree.Nodes).First(n => n.Text == "Arrival time");
            Assert.IsType<PropertiesClassQuestionTimeReadOnly>(((PropertyGrid)readOnly.Controls.Find("propertyGrid", true)[0]).SelectedObject);
            readOnly.ForceClose();
        }

        [Fact]
        public void FormPreviewIsWritten()
        {
            // PreviewForm returns the path of the HTML file it wrote, and the file holds the form
            // title as a heading along with the element texts.
            string file = editor.PreviewForm();
            string html = File.ReadAllText(file);
            Assert.Contains("<h1>Employee intake</h1>", html);
            Assert.Contains("Letter paragraphs", html);
        }
    }
}
