/*
 * Runs DbbToXsd.exe under mono with a backbone, a fieldsets file and an output schema path, and
 * optionally a data file and a log file. Each test runs from its own new temporary folder, which
 * Dispose deletes. The tests expect these exit codes: 0 when the schemas are written and the data
 * validates, 5 when the data is invalid (the cause goes to the log), 10 for a broken backbone,
 * which leaves no schema, and 7 for a wrong argument count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace DbbToXsd.Tests
{
    public class ProgramTests : IDisposable
    {
        private static readonly string Here = Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location);
        private static readonly string Example = Path.Combine(Here, "example");
        private readonly string output = Path.Combine(Path.GetTempPath(), "DbbToXsd.Tests." + Guid.NewGuid().ToString("N"));

        public ProgramTests()
        {
            Directory.CreateDirectory(output);
        }

        public void Dispose()
        {
            Directory.Delete(output, true);
        }

        /// <summary>Runs the program from the output folder, as a user working there would.</summary>
        private int Run(params string[] arguments)
        {
            // Each argument is wrapped in its own quotes by joining with "\" \"", so paths a and b
            // become "a" "b".
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Here, "DbbToXsd.exe") + "\" \"" + string.Join("\" \"", arguments) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = output,
            };
            using (var process = Process.Start(info))
            {
                // Standard output is redirected, so it is read and discarded before WaitForExit to
                // keep the child from blocking on a full pipe.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Writes a changed copy of the example backbone into the output folder; change receives
        /// the example's text and returns the text to write.
        /// </summary>
        private string Backbone(Func<string, string> change)
        {
            string file = Path.Combine(output, "backbone.xml");
            File.WriteAllText(file, change(File.ReadAllText(Path.Combine(Example, "backbone.xml"))));
            return file;
        }

        [Fact]
        public void WritesTheThreeSchemasAndValidatesAgainstThem()
        {
            string xsd = Path.Combine(output, "policy.xsd");

            Assert.Equal(0, Run(Path.Combine(Example, "backbone.xml"), Path.Combine(Example, "fieldsets.xml"), xsd, Path.Combine(Example, "policy.xml")));

            XNamespace xs = "http://www.w3.org/2001/XMLSchema";
            XElement schema = XElement.Load(xsd);
            Assert.Equal("urn:backbone:Policy", (string)schema.Attribute("targetNamespace"));
            Assert.Contains(schema.Elements(xs + "complexType"), t => (string)t.Attribute("name") == "fPostal");
            // The two extra schemas take their names from the given path with -itp and -batch
            // before the extension: policy.xsd gives policy-itp.xsd and policy-batch.xsd.
            Assert.True(File.Exists(Path.Combine(output, "policy-itp.xsd")));
            Assert.True(File.Exists(Path.Combine(output, "policy-batch.xsd")));
        }

        [Fact]
        public void InvalidDataExitsWithFiveAndLogsToTheLogFile()
        {
            string data = Path.Combine(output, "policy.xml");
            // Swapping <Number>2</Number> for an undeclared <Colour> element makes the data
            // invalid, and the log must name the offending element.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Example, "policy.xml")).Replace("<Number>2</Number>", "<Colour>red</Colour>"));
            string log = Path.Combine(output, "log.txt");

            Assert.Equal(5, Run(Path.Combine(Example, "backbone.xml"), Path.Combine(Example, "fieldsets.xml"), Path.Combine(output, "policy.xsd"), data, log));
            Assert.Contains("Colour", File.ReadAllText(log));
        }

        /// <summary>
        /// The cases are a changed version attribute, a removed root-node reference, and a missing
        /// closing tag that makes the XML malformed.
        /// </summary>
        [Theory]
        [InlineData("version=\"1.1\"", "version=\"2.0\"")]
        [InlineData("<ds:root-node structure-id=\"S1\"/>", "")]
        [InlineData("</ds:backbone>", "")]
        public void BrokenBackboneExitsWithTenAndWritesNoSchema(string part, string replacement)
        {
            string xsd = Path.Combine(output, "policy.xsd");

            Assert.Equal(10, Run(Backbone(text => text.Replace(part, replacement)), Path.Combine(Example, "fieldsets.xml"), xsd));
            // A failed run must not leave a partial schema behind.
            Assert.False(File.Exists(xsd));
        }

        [Fact]
        public void WrongArgumentCountExitsWithSeven()
        {
            // Two arguments, one short of the smallest accepted count, must exit with 7.
            Assert.Equal(7, Run(Path.Combine(Example, "backbone.xml"), Path.Combine(Example, "fieldsets.xml")));
        }
    }
}
