/*
 * Converts a content file and a fieldset file into an XSD schema through XMLConverter, then
 * optionally validates an XML file against that schema and its "-itp" companion. Main maps
 * outcomes to exit codes: 0 success, 5 failed validation, 7 wrong argument count, 10 any
 * exception. Log writes to the console unless a fifth argument names a log file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DataInputEditorObjectConverter;

namespace DbbToXsd {
   public class Program {

      /// <summary>
      /// Shared by Validate and the event handler: reset to true when each validation starts and
      /// cleared by any reported event.
      /// </summary>
      private static bool isValid = true;
      private static string logFilename = string.Empty;

      private static void Log(string msg) {
         if (string.IsNullOrEmpty(logFilename)) {
            Console.WriteLine(msg);
            return;
         }
         // The log file is opened in append mode on every call, and finally closes it even if the
         // write throws.
         StreamWriter log = new StreamWriter(logFilename, true);
         try {
            log.WriteLine("[DbbToXsd] " + msg);
         } finally {
            log.Close();
            log.Dispose();
         }
      }

      private static void ValidationEventHandler(object sender, ValidationEventArgs args) {
         // Warnings also arrive here, because ReportValidationWarnings is set, so a warning fails
         // validation too.
         isValid = false;
         Log("File failed validation: " + args.Message);
      }

      private static bool Validate(string xsdFilename, string xmlFilename) {
         isValid = true;
         XmlReaderSettings settings = new XmlReaderSettings();
         settings.ValidationType = ValidationType.Schema;
         // The data schema's namespace is urn:backbone: plus the root structure's name, so it is
         // taken from the schema itself.
         settings.Schemas.Add(null, Path.GetFullPath(xsdFilename));
         // The companion schema path comes from inserting "-itp" before the last four
         // characters, so "out.xsd" becomes "out-itp.xsd"; a name shorter than four characters
         // throws.
         string itpXsdFilename = xsdFilename.Insert(xsdFilename.Length - 4, "-itp");
         settings.Schemas.Add("urn:itp:backbone", Path.GetFullPath(itpXsdFilename));
         settings.CheckCharacters = true;
         settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
         settings.ValidationEventHandler += new ValidationEventHandler(ValidationEventHandler);
         XmlReader reader = XmlReader.Create(xmlFilename, settings);
         // Reading stops at the first reported problem, since the handler clears isValid.
         while (reader.Read() && isValid) { }
         reader.Close();
         if (isValid) {
             Log("Validated ok");
         }
         return isValid;
      }

      public static int Main(string[] args) {
         // The fifth argument is the log path, so a log file can only be given together with an
         // XML file to validate.
         if (args.Length == 5) {
            logFilename = args[4];
         } else if ((args.Length != 3) && (args.Length != 4)) {
            Log("Wrong number of parameters: " + args.Length + ". Pass dbb content file, fieldset file, and xsd file name, and optionally a xml file to be validated");
            return 7;
         }

         try {
            XMLConverter converter = new XMLConverter();
            string xmlContent;
            converter.ReadDataInputFromFile(args[0], args[1], string.Empty, string.Empty, out xmlContent);
            converter.WriteXSD(args[2]);
            // Validation runs only when a fourth argument is given, against the schema just
            // written to args[2].
            if ((args.Length > 3) && (!Validate(args[2], args[3]))) {
               return 5;
            }
         } catch (Exception e) {
            Log("Error: " + e.Message);
            return 10;
         }
         return 0;
      }
   }
}
