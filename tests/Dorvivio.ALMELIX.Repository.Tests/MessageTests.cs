/*
 * Tests two things: how Message expands numbered templates and list messages, including how a list
 * is written by DataContractSerializer, and whether a DataException keeps its category and message
 * through a BinaryFormatter round trip.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ATemplateWithTenParametersFillsEachHoleOnce()
        {
            Message[] parameters = "ABCDEFGHIJ".Select(c => Message.CreateMessage(c.ToString())).ToArray();
            Message template = Message.CreateMessage("T1", "$1 and $10 then $2", parameters);
            // With ten parameters A to J, $10 must be read as the tenth parameter, J. Reading it
            // as $1 followed by a literal 0 would give "A0" instead.
            Assert.Equal("A and J then B", template.Expanded());
        }

        [Fact]
        public void AListKeepsTheListTypeItWasCreatedWith()
        {
            Message list = Message.CreateMessage(MessageListType.Enumeration, ", ", new Collection<Message> { Message.CreateMessage("a"), Message.CreateMessage(1) });
            Assert.Equal("a, 1", list.Expanded());
            MemoryStream stream = new MemoryStream();
            new DataContractSerializer(typeof(Message)).WriteObject(stream, list);
            XElement written = XElement.Parse(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
            Assert.Equal("http://www.dorvivio-itp.com/repository", written.Name.NamespaceName);
            // DataContractSerializer writes an enum member as its name, so the ListType element
            // reads "Enumeration" rather than a number.
            Assert.Equal("Enumeration", written.Element(XName.Get("ListType", "http://www.dorvivio-itp.com/repository")).Value);
        }

        [Fact]
        public void ADataExceptionKeepsItsDetailsThroughBinarySerialisation()
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new DataException("E1", "Missing $1", DataExceptionCategory.NotFound, Message.CreateMessage("a")));
            // Deserialize reads from the current position, so the stream is rewound after writing.
            stream.Position = 0;
            DataException copy = (DataException)new BinaryFormatter().Deserialize(stream);
            Assert.Equal(DataExceptionCategory.NotFound, copy.DataExceptionDetails.Category);
            // The $1 hole is filled from the parameter "a" on the deserialized copy, giving
            // "Missing a".
            Assert.Equal("Missing a", copy.DataExceptionDetails.Message.Expanded());
        }
    }
}
