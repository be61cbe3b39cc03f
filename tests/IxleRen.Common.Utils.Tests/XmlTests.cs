/*
 * Tests the XML helpers. A NameValueCollection must round-trip through name/value elements, and
 * the required-element and optional-attribute extensions wrap failures in XmlProcessException with
 * text naming where they happened. The streaming text parser and namespace prefix stripping are
 * tested too.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml.Linq;
using IxleRen.Common.Utils;
using Xunit;

namespace IxleRen.Common.Utils.Tests
{
    public class XmlTests
    {
        [Fact]
        public void NameValueCollectionRoundTripsThroughXml()
        {
            var values = new NameValueCollection { { "key1", "value1" }, { "key2", "a<b" } };

            // Each pair becomes a param element with name and value attributes, and the "<" in a
            // value survives the round trip.
            string xml = XmlUtils.NameValueCollectionToXmlNameValue(values, "param", "name", "value");
            // The element name is matched without regard to case, as PARAM finds the param
            // elements written above.
            NameValueCollection read = XmlUtils.XmlNameValueToNameValueCollection(xml + "", "PARAM", "name", "value");

            Assert.Equal(2, read.Count);
            Assert.Equal("value1", read["key1"]);
            Assert.Equal("a<b", read["key2"]);
            // Null input gives an empty collection, not an exception.
            Assert.Empty(XmlUtils.XmlNameValueToNameValueCollection(null, "param", "name", "value"));
        }

        [Fact]
        public void MissingRequiredElementNamesItsLocation()
        {
            // Registers id as the attribute that identifies step elements in error messages, which
            // puts 's1' into the message below.
            XmlProcessException.AddIdentifyingAttribute("step", "id");
            var root = XElement.Parse("<plan><steps><step id='s1'><name>x</name></step></steps></plan>");
            // RequiredOnlyElement takes the single child of steps.
            XElement step = root.RequiredElement("steps").RequiredOnlyElement();

            Assert.Equal("x", step.RequiredElement("name").Value);
            var error = Assert.Throws<XmlProcessException>(() => step.RequiredElement("value"));
            // The outer message names the element, its id and its parent element. The inner one
            // names the missing subelement and its empty namespace.
            Assert.Equal("Error processing <step> element with id 's1' contained in <plan> element.", error.Message);
            Assert.Equal("Required subelement 'value' in namespace '' does not exist.", error.InnerException.Message);
        }

        [Fact]
        public void AttributeConversionFailureIsWrapped()
        {
            var element = XElement.Parse("<slot count='7' size='big'/>");

            // A present attribute is converted by the given function, and a missing one yields the
            // default. A failing conversion is wrapped, and the inner message names the value, the
            // attribute and the target type.
            Assert.Equal(7, element.OptionalAttributeValue("count", int.Parse, 0));
            Assert.Equal(1, element.OptionalAttributeValue("missing", int.Parse, 1));
            var error = Assert.Throws<XmlProcessException>(() => element.OptionalAttributeValue("size", int.Parse, 0));
            Assert.Equal("Error converting value 'big' of attribute 'size' to Int32.", error.InnerException.Message);
        }

        [Fact]
        public void SaxParserReturnsTextContentOfElements()
        {
            var text = new StringBuilder();
            // Each Parse call returns one piece of the input, and appending every Element restores
            // the document text unchanged.
            using (var parser = new SaxXmlTextParser(new MemoryStream(Encoding.UTF8.GetBytes("<root><name>abc</name></root>"))))
            {
                // The parser signals the end of the input with an EndOfStreamException.
                Assert.Throws<EndOfStreamException>((Action)(() => { while (true) text.Append(parser.Parse().Element); }));
            }

            Assert.Equal("<root><name>abc</name></root>", text.ToString());
        }

        [Fact]
        public void StripOutNamespacePrefixesRemovesPrefixesAndDeclarations()
        {
            string stripped = XmlUtils.StripOutNamespacePrefixes(
                "<a:root xmlns:a=\"urn:a\" xmlns=\"urn:b\"><a:item a:id=\"1\">t</a:item></a:root>", null, true);

            // Prefixes are removed from element and attribute names and the namespace declarations
            // are deleted, leaving their surrounding spaces behind.
            Assert.Equal("<root  ><item id=\"1\">t</item></root>", stripped);
        }
    }
}
