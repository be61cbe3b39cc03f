/*
 * Runs the product definition editor control from the command line against a folder that serves as
 * its repository. Host answers the control's callbacks by reading files from that folder, logging
 * to the console, and writing saved definitions back beside a list of what they use. Main needs
 * the control's calls in order: CollectDataStructure produces the fields and data input that
 * loadProductDefinitions and startEditor take, and then a formless message loop runs until the
 * control calls Close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ProductDefinitionEditorControl;

namespace ProductDefinitionEditorHost
{
    /// <summary>
    /// Example host of the product definition editor. It plays the repository's part over a
    /// folder: the data structure (datastructure/NAME.xml, shared/NAME.xml for imports), the
    /// lookups (textblocks.xml, qforms.xml, views.xml, fields.xml, viewfilters.txt), textblock
    /// previews (previews/ID.*) and the product definitions (productdefinitions/NAME.xml), where
    /// Save2 writes the XML back and the lists of what it uses beside it (NAME.used.txt).
    /// Usage: ProductDefinitionEditorHost FOLDER DEFINITION [readonly]
    /// </summary>
    public class Host : RepClientCB.Interface
    {
        private readonly string myFolder;
        private readonly string myDefinition;

        public Host(string folder, string definition)
        {
            myFolder = folder;
            myDefinition = definition;
        }

        /// <summary>
        /// Folder "C:\pd" and definition "Car" give "C:\pd\productdefinitions\Car.xml".
        /// </summary>
        public string DefinitionFile
        {
            get { return Path.Combine(Path.Combine(myFolder, "productdefinitions"), myDefinition + ".xml"); }
        }

        private byte[] Read(string name)
        {
            string file = Path.Combine(myFolder, name);
            // A missing lookup file gives an empty array rather than null.
            return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        }

        public void Log(string message)
        {
            Console.WriteLine("[log] " + message);
        }

        public void Close()
        {
            // Ends the formless Application.Run in Main, so the process returns 0.
            Application.ExitThread();
        }

        public void Error(int errorCode, string errorMessage)
        {
            Console.Error.WriteLine("[error " + errorCode + "] " + errorMessage);
        }

        public void Save2(byte[] pByteArray, string usedFieldsList, string usedViewsList, string usedTextBlocksList, string usedFormsList, string errorMessage)
        {
            // Creates the productdefinitions folder on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(DefinitionFile));
            File.WriteAllBytes(DefinitionFile, pByteArray);
            // ChangeExtension replaces ".xml", so Car.xml gets Car.used.txt beside it, with one
            // key=value line per list and the error line written even when it is empty.
            File.WriteAllText(Path.ChangeExtension(DefinitionFile, ".used.txt"),
                "fields=" + usedFieldsList + "\nviews=" + usedViewsList + "\ntextblocks=" + usedTextBlocksList + "\nforms=" + usedFormsList + "\nerror=" + errorMessage + "\n");
            Console.WriteLine("Saved " + DefinitionFile + " (textblocks " + usedTextBlocksList + ", views " + usedViewsList + ", forms " + usedFormsList + ", fields " + usedFieldsList + ")");
        }

        public byte[] getTextblocksXML()
        {
            return Read("textblocks.xml");
        }

        public byte[] getQFormsXML()
        {
            return Read("qforms.xml");
        }

        public byte[] getViewsXML()
        {
            return Read("views.xml");
        }

        public byte[] getFieldsXML()
        {
            return Read("fields.xml");
        }

        public string getAvailableViewFilters()
        {
            // Trimmed so that a trailing newline in the file does not become part of the last
            // filter.
            return Encoding.UTF8.GetString(Read("viewfilters.txt")).Trim();
        }

        public byte[] getTextblockPreview(uint textblock)
        {
            // Matches any file named by the number with any extension, such as 42.png for 42; the
            // first match is used, and a missing previews folder makes GetFiles throw.
            string[] files = Directory.GetFiles(Path.Combine(myFolder, "previews"), textblock + ".*");
            // No preview gives null here, unlike the empty array Read returns.
            return (files.Length > 0) ? File.ReadAllBytes(files[0]) : null;
        }

        public byte[] getDataStructureXML(out string dataStructureName)
        {
            // The first XML file of the datastructure folder is used, and its name without
            // extension becomes the structure's name; with none, the name is "" and the bytes are
            // empty.
            string[] files = Directory.Exists(Path.Combine(myFolder, "datastructure")) ? Directory.GetFiles(Path.Combine(myFolder, "datastructure"), "*.xml") : new string[0];
            dataStructureName = (files.Length > 0) ? Path.GetFileNameWithoutExtension(files[0]) : "";
            return (files.Length > 0) ? File.ReadAllBytes(files[0]) : new byte[0];
        }

        public byte[] getDataStructureXMLForSharedProj(string name)
        {
            // Imported structures are read by name from the shared folder, for example
            // shared/Base.xml for "Base".
            return Read(Path.Combine("shared", name + ".xml"));
        }
    }

    public class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ProductDefinitionEditorHost FOLDER DEFINITION [readonly]");
                return 1;
            }
            Host host = new Host(args[0], args[1]);
            // The optional third argument counts only when it is "readonly" in any case; any other
            // text leaves editing on.
            bool readOnly = (args.Length > 2) && args[2].Equals("readonly", StringComparison.OrdinalIgnoreCase);
            EditorControl editor = new EditorControl(host);

            string dataStructureName;
            string dataInputId;
            byte[] dataInputXml = null;
            TreeNodeCollection fields = null;
            // dataInputXml goes in as null; a non-null value afterwards means data input exists.
            // fields is filled here and then passed on to the load.
            TreeNodeCollection dataInput = editor.CollectDataStructure(out dataStructureName, ref dataInputXml, out dataInputId, "en", true, ref fields, host.getFieldsXML());
            bool hasDBB = (dataInputXml != null);

            // null means the definition has no file yet; the same test is passed to startEditor as
            // definition == null.
            byte[] definition = File.Exists(host.DefinitionFile) ? File.ReadAllBytes(host.DefinitionFile) : null;
            if (!editor.loadProductDefinitions(1, args[1], "1", args[0], definition, "en",
                    host.getTextblocksXML(), host.getQFormsXML(), host.getViewsXML(), ref fields, hasDBB, hasDBB))
            {
                // Exit codes 2 and 3 tell apart which of the two editor steps failed.
                return 2;
            }
            if (!editor.startEditor(1, args[0], "en", readOnly, "", "", new Rectangle[0], definition == null, hasDBB, hasDBB,
                    ref dataInputXml, dataStructureName, dataInputId, ref dataInput))
            {
                return 3;
            }
            // Runs with no form: the loop continues until Host.Close calls ExitThread.
            Application.Run();
            return 0;
        }
    }
}
