/*
 * Integration tests for the XML converter and the tools around it, run against a sample folder
 * that FolderHost reads. Load builds a FormObject and gives it the host's field sets and views,
 * then converts form XML into an element tree; isQForm switches to smart form reading. The tests
 * check a load, save and load round trip, the reduced smart form, the field and view lists of the
 * analyser, the metainfo document, the HTML preview, and the textblock conversions. Find walks the
 * element tree depth-first to reach questions by ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FormEditorHost;
using FormObjectClass;
using FormObjectConverter;
using Xunit;

namespace FormObjectConverter.Tests
{
    public class FormObjectConverterTests
    {
        /// <summary>
        /// The 'sample' folder beside the test assembly, so the tests need it copied to the build
        /// output.
        /// </summary>
        private static readonly string Sample = Path.Combine(Path.GetDirectoryName(typeof(FormObjectConverterTests).Assembly.Location), "sample");
        private readonly FolderHost host = new FolderHost(Sample);

        private FormObject Load(byte[] xml, bool isQForm)
        {
            FormObject formObject = new FormObject(1, "intake", "", "1");
            // Field sets and views are set first because the converter is handed them to resolve
            // the fields and views that the XML names, such as Person.Age and the Letters view.
            formObject.setFieldSets(host.ReadFieldSets());
            formObject.setViews(host.ReadViews());
            // The converter is disposable, so each load creates one and disposes it at the end of
            // the using.
            using (XMLConverter converter = new XMLConverter("en", null))
                formObject.formObject = converter.XMLByteArray2FormObject(xml, formObject.FieldSets, formObject.Views, isQForm);
            return formObject;
        }

        private static ElementQuestion Find(ElementBase element, string id)
        {
            // Depth-first: the element itself is checked first, then each child in order, and the
            // first match is returned; a null Children counts as no children, and null comes back
            // when no question has the ID.
            if (element is ElementQuestion && element.ID == id)
                return element as ElementQuestion;
            return (element.Children ?? new ElementBase[0]).Select(c => Find(c, id)).FirstOrDefault(q => q != null);
        }

        [Fact]
        public void FormSurvivesLoadAndSave()
        {
            FormObject loaded = Load(host.ReadForm(), false);
            byte[] saved = XMLConverter.FormObject2XMLByteArray(loaded.formObject, false, false);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(saved));
            // The saved XML must carry version 1.10 on its root element.
            Assert.Equal("1.10", doc.DocumentElement.GetAttribute("version"));

            // Loading the saved bytes again must give back the title, the group's dynamic show
            // with its conditions, and the question settings, so each of them survives a save.
            ElementForm form = Load(saved, false).formObject;
            Assert.Equal("Employee intake", form.FormTitle.ToString());
            ElementGroup employment = (ElementGroup)form.Children[1];
            Assert.True(employment.GroupDynamicShow);
            Condition toggle = employment.ToggleConditions.Single();
            // Assert.Same requires the toggle condition to point at the very question object in
            // the loaded tree.
            Assert.Same(Find(form, "q_employed"), toggle.QuestionValue);
            Assert.Equal("true", toggle.TextValue);
            Condition show = employment.ShowConditions.Single();
            // The show condition uses a field operand, read back by its full name Person.Age, with
            // >= 18 as a decimal.
            Assert.Equal("Person.Age", show.Operand1.FullName);
            Assert.Equal(GroupToggleOperatorTypes.GREATER_EQUAL, show.GroupToggleOperator.OpType);
            Assert.Equal(18m, show.NumberValue);

            ElementQuestion age = Find(form, "q_age");
            Assert.Equal(ElementQuestion.QuestionTypes.NumberQuestion, age.QuestionType);
            Assert.Equal(3, age.IntegralDigits);
            ElementQuestion country = Find(form, "q_country");
            Assert.Equal(ElementQuestion.QuestionTypes.ListQuestion, country.QuestionType);
            // The list answers keep their order NL, BE, DE.
            Assert.Equal(new[] { "NL", "BE", "DE" }, country.Answers.Select(a => a.ToString()));
            Assert.True(country.Radiobuttons);
            ElementQuestion letters = Find(form, "q_letters");
            Assert.Equal(ElementQuestion.QuestionTypes.TBQuestion, letters.QuestionType);
            Assert.Equal("Letters", letters.View.Name);
            ElementQuestion arrival = Find(form, "q_arrival");
            Assert.Equal(ElementQuestion.DefaultAnswerTypes.Time, arrival.DefaultAnswerType);
            // The time default answer is a DateTime of which only hours and minutes are compared.
            Assert.Equal("08:30", arrival.DefaultAnswerTime.ToString("HH:mm"));
            Assert.Equal(ElementQuestion.AnswerValidationTypes.RequiredAnswer, arrival.ValidationType);
        }

        [Fact]
        public void SmartFormsDropTogglesAndTextblockQuestions()
        {
            // Read as a smart form, the same sample loses the group's dynamic show and hide, and
            // the textblock question becomes a plain text question.
            ElementForm form = Load(host.ReadForm(), true).formObject;
            ElementGroup employment = (ElementGroup)form.Children[1];
            Assert.False(employment.GroupDynamicShow || employment.GroupDynamicHide);
            Assert.Equal(ElementQuestion.QuestionTypes.TextQuestion, Find(form, "q_letters").QuestionType);
            XmlDocument doc = new XmlDocument();
            // Written with its last argument true, the XML has no show or view attribute anywhere,
            // and the former textblock question keeps its label.
            doc.LoadXml(Encoding.UTF8.GetString(XMLConverter.FormObject2XMLByteArray(form, false, true)));
            Assert.Null(doc.SelectSingleNode("//attribute[@type='show' or @type='view']"));
            Assert.Equal("Letter paragraphs", doc.SelectSingleNode("//element[attribute[@type='id']/expression='q_letters']/attribute[@type='label']").InnerText);
        }

        [Fact]
        public void AnalyserListsTheUsedFieldsAndViews()
        {
            FormObject formObject = Load(host.ReadForm(), false);
            string fields = "", views = "";
            // The analyser reads the saved XML bytes together with the FormObject and returns
            // field IDs and view IDs as semicolon lists; the field list keeps repeats, such as 102
            // twice.
            Assert.True(FormObjectAnalyser.GetFieldsListFromFormObject(XMLConverter.FormObject2XMLByteArray(formObject.formObject, false, false), formObject, ref fields, ref views));
            Assert.Equal("101;102;103;104;102;201;105;203", fields);
            Assert.Equal("21", views);
        }

        [Fact]
        public void MetaInfoListsTheTextblocksOfEachView()
        {
            XmlDocument meta = MetaInfoCreator.createMetainfo(Load(host.ReadForm(), false));
            XmlNodeList blocks = meta.SelectNodes("/metainfo/views/view[@name='Letters']/textblocks/textblock");
            Assert.Equal(2, blocks.Count);
            XmlElement welcome = (XmlElement)meta.SelectSingleNode("//textblock[@name='Welcome']");
            // A textblock's value is '@' followed by the Base64 of the UTF-8 bytes of its name,
            // here 'Welcome'.
            Assert.Equal("@" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Welcome")), welcome.GetAttribute("value"));
        }

        [Fact]
        public void FormPreviewRunsThroughBothStyleSheets()
        {
            FormObject formObject = Load(host.ReadForm(), false);
            // The resource path given here ends up in the style sheet link, the group title in a
            // legend, the textblocks as options and the time default as an input value.
            XSLTTransformerClass transformer = new XSLTTransformerClass("/srv/res", MetaInfoCreator.createMetainfo(formObject));
            MemoryStream html = new MemoryStream();
            Assert.True(transformer.TransformXML2HTML(new MemoryStream(XMLConverter.FormObject2XMLByteArray(formObject.formObject, false, false)), html));
            string text = Encoding.UTF8.GetString(html.ToArray());
            Assert.Contains("/srv/res/css/questions.css", text);
            Assert.Contains("<legend>Employment</legend>", text);
            Assert.Contains("Your age *", text);
            Assert.Contains(">Welcome</option>", text);
            Assert.Contains("value=\"08:30\"", text);
        }

        [Fact]
        public void TextblockXmlBecomesHtml()
        {
            MemoryStream html = new MemoryStream();
            using (XMLConverter converter = new XMLConverter("en", null))
                converter.TransformXMLtoHTML(File.ReadAllBytes(Path.Combine(Sample, "textblocks", "31.xml")), "/srv/res", html);
            string text = Encoding.UTF8.GetString(html.ToArray());
            Assert.Contains("<p>Your first day is <b>Monday</b>.</p>", text);
            Assert.Contains("[Person.Name]", text);
        }

        [Fact]
        public void TextblockSelectionBecomesATree()
        {
            TreeNodeCollection nodes;
            using (XMLConverter converter = new XMLConverter("en", null))
                nodes = converter.ReadTextblockSelection(host.getTextblocksXML());
            TreeNode folder = nodes.Cast<TreeNode>().Single();
            Assert.Equal(SelectionObject.SelectionTypes.stringTag, ((SelectionObject)folder.Tag).SelectionType);
            TreeNode welcome = folder.Nodes[0], terms = folder.Nodes[1];
            Assert.Equal(SelectionObject.SelectionTypes.textblock, ((SelectionObject)welcome.Tag).SelectionType);
            Assert.Equal("31", ((SelectionObject)welcome.Tag).Id);
            Assert.Equal(SelectionObject.SelectionTypes.textblock_image, ((SelectionObject)terms.Tag).SelectionType);
            Assert.Equal(3, terms.ImageIndex);
        }
    }
}
