/*
 * Unit tests for the form model. Each test builds its own small forms, questions, field sets and
 * conditions in memory, so no state is shared between tests. They check condition display text,
 * operators read back from their XML names, group validity against question order, the collection
 * of named questions, and the detection of a field answered by more than one question. Question
 * and Toggle set up a typed question, and a condition pointing at it with an operator, so that
 * each test only sets the values it checks.
 */
using System.Collections.Generic;
using FormObjectClass;
using Xunit;

namespace FormObjectClass.Tests
{
    public class FormObjectClassTests
    {
        /// <summary>
        /// Sets the label text, type and ID of a new question; the named-question test below keys
        /// its dictionaries on the ID.
        /// </summary>
        private static ElementQuestion Question(ElementQuestion.QuestionTypes type, string text, string id)
        {
            ElementQuestion q = new ElementQuestion(new StringWithFields(text));
            q.QuestionType = type;
            q.QuestionID = id;
            return q;
        }

        /// <summary>
        /// The operator text given here is what DisplayText puts between the question label and the
        /// value, as '&gt;' in 'Age &gt; 18'.
        /// </summary>
        private static Condition Toggle(ElementQuestion q, GroupToggleOperatorTypes type, string text)
        {
            Condition c = new Condition();
            c.QuestionValue = q;
            c.GroupToggleOperator = new GroupToggleOperator(type, text);
            return c;
        }

        [Fact]
        public void NumberConditionShowsOnlyItsNumber()
        {
            // The first DisplayText argument is the prefix for an invalid condition, and the other
            // two are the texts for true and false.
            Condition c = Toggle(Question(ElementQuestion.QuestionTypes.NumberQuestion, "Age", "q1"), GroupToggleOperatorTypes.GREATER, ">");
            c.NumberValue = 18;
            // For a number question only NumberValue reaches the display text, so this TextValue
            // must not appear in the result.
            c.TextValue = "ignored";
            Assert.Equal("Age > 18", c.DisplayText("!", "Yes", "No"));
        }

        [Fact]
        public void ConditionTextsOfTheOtherKinds()
        {
            Condition yesNo = Toggle(Question(ElementQuestion.QuestionTypes.BooleanQuestion, "Employed", "q2"), GroupToggleOperatorTypes.EQUAL, "=");
            // The stored C_TOGGLE_TRUE value is shown through the second DisplayText argument, so
            // the expected text ends in Yes.
            yesNo.TextValue = Condition.C_TOGGLE_TRUE;
            Assert.Equal("Employed = Yes", yesNo.DisplayText("!", "Yes", "No"));

            Condition list = Toggle(Question(ElementQuestion.QuestionTypes.ListQuestion, "Country", "q3"), GroupToggleOperatorTypes.IN, "in");
            // List values are joined with commas without spaces and put in parentheses after the
            // operator text.
            list.ListValue = new StringWithFields[] { new StringWithFields("NL"), new StringWithFields("BE") };
            Assert.Equal("Country in (NL,BE)", list.DisplayText("!", "Yes", "No"));

            // An invalid condition is wrapped whole in parentheses and prefixed with the first
            // DisplayText argument, here '!'.
            list.Valid = false;
            Assert.Equal("!(Country in (NL,BE))", list.DisplayText("!", "Yes", "No"));

            FieldSet set = new FieldSet(1, "Person", "", "");
            set.addField(2, "Arrival", "", true);
            // A time condition names a field through Operand1 instead of a question; the field
            // shows as set name, dot, field name, and TimeValue shows as hours and minutes without
            // its 1900 date.
            Condition time = new Condition();
            time.ConditionType = "time";
            time.Operand1 = set.getField("Arrival");
            time.GroupToggleOperator = new GroupToggleOperator(GroupToggleOperatorTypes.LESS, "before");
            time.TimeValue = new System.DateTime(1900, 1, 1, 8, 30, 0);
            Assert.Equal("Person.Arrival before 08:30", time.DisplayText("!", "Yes", "No"));
        }

        [Fact]
        public void OperatorsReadBackFromTheirXmlForm()
        {
            // Every operator below MAX must come back as the same type when its XML name is parsed
            // again, and an unknown name such as '~' gives MAX.
            for (GroupToggleOperatorTypes type = 0; type < GroupToggleOperatorTypes.MAX; type++)
                Assert.Equal(type, new GroupToggleOperator(new GroupToggleOperator(type, "").XmlRepresentation).OpType);
            Assert.Equal(GroupToggleOperatorTypes.MAX, new GroupToggleOperator("~").OpType);
            // The list and not_in_list types write the same XML names as IN and CONTAINS.
            Assert.Equal("IN", new GroupToggleOperator(GroupToggleOperatorTypes.list, "").XmlRepresentation);
            Assert.Equal("CONTAINS", new GroupToggleOperator(GroupToggleOperatorTypes.not_in_list, "").XmlRepresentation);
        }

        [Fact]
        public void GroupIsValidOnlyWhenItsToggleQuestionComesFirst()
        {
            ElementForm form = new ElementForm(1, new StringWithFields("F"));
            ElementGroup group = new ElementGroup(new StringWithFields("G"));
            ElementQuestion q = Question(ElementQuestion.QuestionTypes.BooleanQuestion, "Q", "q");
            form.appendChild(group);
            // The group is appended before the question that toggles it, so its toggle condition
            // refers to a later question and the group is not valid yet.
            form.appendChild(q);
            Condition c = Toggle(q, GroupToggleOperatorTypes.EQUAL, "=");
            c.setGroup(ref group);
            // addQuestionReference marks the question as used by a condition, which IsReferenced
            // reports below.
            c.addQuestionReference();
            group.ToggleConditions.Add(c);
            Assert.False(group.IsValid);
            Assert.True(q.IsReferenced());

            // Moving the question to index 0 puts it ahead of the group, which makes the group
            // valid and moves the group's Position to '0.1', ending in its new index 1.
            ElementBase.moveElement(q, form, 0);
            Assert.True(group.IsValid);
            Assert.Equal("0.1", group.Position);
        }

        [Fact]
        public void NamedQuestionsLeaveOutDatesTimesAndDuplicates()
        {
            ElementForm form = new ElementForm(1, new StringWithFields("F"));
            ElementGroup group = new ElementGroup(new StringWithFields("G"));
            form.appendChild(group);
            // The tree mixes levels, with a text and a date question inside the group and a time
            // question directly on the form, so both retrievals must walk nested children.
            group.appendChild(Question(ElementQuestion.QuestionTypes.TextQuestion, "Name", "name"));
            group.appendChild(Question(ElementQuestion.QuestionTypes.DateQuestion, "Start", "start"));
            form.appendChild(Question(ElementQuestion.QuestionTypes.TimeQuestion, "Arrival", "arrival"));

            Dictionary<string, ElementQuestion> selectable = new Dictionary<string, ElementQuestion>();
            // The select variant leaves out the date and time questions, so the only key left is
            // the ID 'name'.
            Assert.True(form.RetrieveSelectNamedQuestions(ref selectable, null));
            Assert.Equal(new[] { "name" }, selectable.Keys);

            Dictionary<string, ElementQuestion> all = new Dictionary<string, ElementQuestion>();
            // The plain variant keeps all three questions from both levels.
            Assert.True(form.RetrieveNamedQuestions(ref all, null));
            Assert.Equal(3, all.Count);

            // A second question with the ID 'name' makes the retrieval return false, so a
            // duplicate ID is reported through the result rather than an exception.
            form.appendChild(Question(ElementQuestion.QuestionTypes.TextQuestion, "Again", "name"));
            all = new Dictionary<string, ElementQuestion>();
            Assert.False(form.RetrieveNamedQuestions(ref all, null));
        }

        [Fact]
        public void AFieldAnsweredTwiceIsReported()
        {
            FieldSet set = new FieldSet(1, "Person", "", "");
            set.addField(2, "Name", "", true);
            Field name = set.getField("Name");
            FormObject formObject = new FormObject(1, "F", "", "1");
            formObject.formObject = new ElementForm(1, new StringWithFields("F"));
            ElementQuestion first = Question(ElementQuestion.QuestionTypes.TextQuestion, "First", "a");
            ElementQuestion second = Question(ElementQuestion.QuestionTypes.TextQuestion, "Second", "b");
            // Both questions answer with the same Field, and fillUsedFields runs after both are in
            // the form, so it records that field twice.
            first.Answer = second.Answer = name;
            formObject.formObject.appendChild(first);
            formObject.formObject.appendChild(second);
            formObject.fillUsedFields();

            string field = "", questions = "";
            // The double use comes back through the ref arguments: the field name, and the
            // question labels joined by '; ' in form order.
            Assert.True(formObject.hasDoubleUsedFields(ref field, ref questions));
            Assert.Equal("Name", field);
            Assert.Equal("First; Second", questions);
            // Once the field is removed from the used fields, no double use is reported.
            formObject.removeUsedField(name);
            Assert.False(formObject.hasDoubleUsedFields(ref field, ref questions));
        }
    }
}
