/*
 * Tests XMLConverter on definitions held in memory: reading a version 1.0 file into grouped
 * elements, refusing an unsupported version, writing and reading back conditions of each value
 * kind, and choosing a repair suggestion while validating a view. Read converts a UTF-8 string
 * named "Pack" and disposes the converter afterwards. ModalCloser, taken from the editor tests,
 * closes the message boxes the converter shows.
 */
using System;
using System.Text;
using System.Windows.Forms;
using ProductDefinitionEditorControl.Tests;
using ProductDefinitionObjectClass;
using Xunit;

namespace ProductDefinitionObjectConverter.Tests
{
    public class XMLConverterTests
    {
        private static ElementProductDefinition Read(string xml)
        {
            using (XMLConverter converter = new XMLConverter("en", null, null))
            {
                // Encodes the string as UTF-8 bytes before conversion, matching the byte array the
                // converter writes.
                return converter.XMLByteArray2ProductDefinitionObject(Encoding.UTF8.GetBytes(xml), "Pack", false);
            }
        }

        [Fact]
        public void GathersOptionalItemsOfAVersion10FileIntoGroups()
        {
            // A version 1.0 file that keeps mandatory and optional items side by side, with a
            // selection limit for sections.
            const string xml = @"<ContentWizard version=""1.0"">
  <properties qform=""Intake"" qformpath=""Forms""/>
  <sections selectionmin=""0"" selectionmax=""1""/>
  <element name=""A"" elementtype=""section""><properties criterium=""Mandatory""/></element>
  <element name=""B"" elementtype=""section""><properties criterium=""Optional""/></element>
  <element name=""C"" elementtype=""section""><properties criterium=""Optional""/></element>
  <element name=""T"" elementtype=""textblock""><properties criterium=""Mandatory"" path=""Letters""/></element>
  <element name=""U"" elementtype=""textblock""><properties criterium=""Optional"" path=""Letters""/></element>
</ContentWizard>";
            ElementProductDefinition definition;
            using (ModalCloser closer = new ModalCloser())
            {
                definition = Read(xml);
                // Reading the old format raises one message, captioned "Content Wizard Editor".
                Assert.Equal(new string[] { "Content Wizard Editor" }, closer.Closed.ToArray());
            }

            // The upgrade changes the model, so the definition must count as changed.
            Assert.True(definition.AmChanged);
            Assert.Equal("Intake", definition.QForm);
            ElementBase[] children = definition.Children;
            // Mandatory items keep their places, while each kind's optional items are gathered
            // into a group named Selection1, Selection2 in order, at the place of its first
            // optional item.
            Assert.Equal(new string[] { "A", "Selection1", "T", "Selection2" }, Array.ConvertAll(children, child => child.Name));
            ElementGroup sections = (ElementGroup)children[1];
            Assert.Equal(ElementGroup.GroupType.SECTIONS, sections.grpType);
            // MaxItems comes from selectionmax="1" on the sections line.
            Assert.Equal(1, sections.MaxItems);
            Assert.Equal(new string[] { "B", "C" }, Array.ConvertAll(sections.Children, child => child.Name));
            Assert.Equal(ElementGroup.GroupType.TEXTBLOCKS, ((ElementGroup)children[3]).grpType);
        }

        [Fact]
        public void RefusesAnUnsupportedVersion()
        {
            using (ModalCloser closer = new ModalCloser())
            {
                // Version 2.0 gives null and one message.
                Assert.Null(Read(@"<ContentWizard version=""2.0""/>"));
                Assert.Equal(new string[] { "Content Wizard Editor" }, closer.Closed.ToArray());
            }
        }

        [Fact]
        public void WritesAndReadsBackHideConditionsOfEveryKind()
        {
            ElementProductDefinition definition = new ElementProductDefinition(1, "Pack");
            ElementTBReference textblock = new ElementTBReference("Welcome");
            definition.appendChild(textblock);
            textblock.UseCondition = true;
            textblock.ShowHide = 1;
            SelectionObject premium = new SelectionObject(SelectionObject.SelectionTypes.Field, "g", "1302", "Premium", "Status");
            // One condition per value kind on the same operand; only the numeric one sets an
            // operator, GREATER_EQUAL written as ">=".
            Condition number = new Condition { Operand1 = premium, ConditionType = (int)Condition.Type.Numeric, NumberValue = 12.5m, GroupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.GREATER_EQUAL, ">=") };
            Condition date = new Condition { Operand1 = premium, ConditionType = (int)Condition.Type.Date, DateValue = new DateTime(2024, 3, 1) };
            // Only the time part counts; the date 2000-01-01 is not checked after reading.
            Condition time = new Condition { Operand1 = premium, ConditionType = (int)Condition.Type.Time, TimeValue = new DateTime(2000, 1, 1, 9, 5, 0) };
            // ValueField 1 compares against Operand2 instead of a literal value.
            Condition field = new Condition { Operand1 = premium, ValueField = 1, Operand2 = new SelectionObject(SelectionObject.SelectionTypes.Field, "h", "1301", "Accepted", "Status") };
            textblock.ConditionList.AddRange(new Condition[] { number, date, time, field });

            byte[] xml;
            using (XMLConverter converter = new XMLConverter("en", null, null))
            {
                xml = converter.ProductDefinitionObject2XMLByteArray(definition, null);
            }
            // The written bytes are decoded and read back, so the test covers both directions.
            ElementBase read = Read(Encoding.UTF8.GetString(xml)).Children[0];

            Assert.Equal(1, read.ShowHide);
            // ConditionAnd was never set, yet it reads back as true.
            Assert.True(read.ConditionAnd);
            Assert.Equal(4, read.ConditionList.Count);
            Assert.Equal(12.5m, read.ConditionList[0].NumberValue);
            Assert.Equal(">=", read.ConditionList[0].GroupToggleOperator.XmlRepresentation);
            Assert.Equal(new DateTime(2024, 3, 1), read.ConditionList[1].DateValue);
            Assert.Equal("09:05", read.ConditionList[2].TimeValue.ToString("HH:mm"));
            Assert.Equal("1301", read.ConditionList[3].Operand2.Id);
            // With no operator set, the field comparison is expected to display with "=".
            Assert.Equal("Status.Premium = Status.Accepted", read.ConditionList[3].DisplayText());
        }

        [Fact]
        public void ValidationKeepsTheBestMatchOfTheViewTree()
        {
            // The view moved to another folder; a later view of the same name, elsewhere and with
            // another id, matches on the name alone and must not replace it.
            TreeView views = new TreeView();
            // Two view nodes share the name "Letters"; only the first has the id 21 the element
            // refers to.
            views.Nodes.Add(new TreeNode("Letters") { Tag = new SelectionObject(SelectionObject.SelectionTypes.View, "g21", "21", "Letters", "Archive") });
            views.Nodes.Add(new TreeNode("Letters") { Tag = new SelectionObject(SelectionObject.SelectionTypes.View, "g40", "40", "Letters", "Old") });
            // The element's path "Views" matches neither node's path, so neither is an exact
            // match.
            ElementView view = new ElementView("Letters") { ViewId = "21", ViewPath = "Views" };
            bool changed = false;
            using (XMLConverter converter = new XMLConverter("en", null, null))
            {
                converter.ValidateElement(view, null, null, views.Nodes, null, false, ref changed);
            }

            // ErrorState 2 is expected, with the suggestion kept on id 21, not replaced by the
            // later node with id 40 that matches by name alone.
            Assert.Equal(2, view.ErrorState);
            Assert.Equal("21", view.RepairSuggestion.Id);
        }
    }
}
