// Example host of the form editor: it does the repository client's part over a folder. The folder
// holds form.xml, fieldsets.xml, views.xml, textblocks.xml and textblocks/<id>.xml|.zip; a save
// writes form.xml and used.txt back into it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FormEditorControl;
using FormObjectClass;
using View = FormObjectClass.View;

namespace FormEditorHost
{
    /// <summary>
    /// The editor pulls fieldsets, views and text blocks through this host and pushes saves back
    /// into the folder; Editor is set after the EditorControl is built so that a save can clear its
    /// dirty mark.
    /// </summary>
    public class FolderHost : ControlCallBackClass
    {
        /// <summary>
        /// Every element read from fieldsets.xml and views.xml must be in this namespace; elements
        /// in any other are not found.
        /// </summary>
        private static readonly XNamespace Repository = "http://www.dorvivio-itp.com/repository";
        private readonly string myFolder;
        public EditorControl Editor;

        public FolderHost(string folder)
        {
            myFolder = folder;
        }

        /// <summary>
        /// Returns null for a missing file instead of throwing, so ReadForm hands null to loadForm
        /// for a folder without form.xml and text block lookups can try one extension after
        /// another.
        /// </summary>
        private byte[] read(string name)
        {
            string file = Path.Combine(myFolder, name);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        /// <summary>
        /// Keys are each set's AsKey compared ignoring case, so two sets whose keys differ only in
        /// case make Add throw. A missing Id fails the uint cast, a missing Name or Description
        /// becomes null, and every AvailableFieldset needs a Fields child.
        /// </summary>
        public Dictionary<string, FieldSet> ReadFieldSets()
        {
            Dictionary<string, FieldSet> sets = new Dictionary<string, FieldSet>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement x in XDocument.Load(Path.Combine(myFolder, "fieldsets.xml")).Root.Elements(Repository + "AvailableFieldset"))
            {
                FieldSet set = new FieldSet((uint)x.Element(Repository + "Id"), (string)x.Element(Repository + "Name"), (string)x.Element(Repository + "Description"), (string)x.Element(Repository + "ProjectName"));
                foreach (XElement f in x.Element(Repository + "Fields").Elements(Repository + "Field"))
                    set.addField((uint)f.Element(Repository + "Id"), (string)f.Element(Repository + "Name"), (string)f.Element(Repository + "Description"), true);
                sets.Add(set.AsKey, set);
            }
            return sets;
        }

        /// <summary>
        /// Built the same way as the fieldsets: every ViewWithTextblocks needs Id and a Textblocks
        /// child, and a key repeated in any case throws.
        /// </summary>
        public Dictionary<string, View> ReadViews()
        {
            Dictionary<string, View> views = new Dictionary<string, View>(StringComparer.OrdinalIgnoreCase);
            foreach (XElement x in XDocument.Load(Path.Combine(myFolder, "views.xml")).Root.Elements(Repository + "ViewWithTextblocks"))
            {
                View view = new View((uint)x.Element(Repository + "Id"), (string)x.Element(Repository + "Name"), (string)x.Element(Repository + "Description"), (string)x.Element(Repository + "ProjectName"));
                foreach (XElement t in x.Element(Repository + "Textblocks").Elements(Repository + "Textblock"))
                    view.addTextblock(new Textblock((uint)t.Element(Repository + "Id"), (string)t.Element(Repository + "Name"), (string)t.Element(Repository + "Description"), (string)t.Element(Repository + "ProjectName")));
                views.Add(view.AsKey, view);
            }
            return views;
        }

        public byte[] ReadForm()
        {
            return read("form.xml");
        }

        /// <summary>
        /// Forwards to Save2 with empty text block and form lists, so both save paths write the
        /// same two files.
        /// </summary>
        public override void Save(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string errorMessage)
        {
            Save2(pXMLByteArray, usedFieldsList, usedViewsList, "", "", errorMessage);
        }

        public override void Save2(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string usedTextblocksList, string usedFormsList, string errorMessage)
        {
            // Both files are overwritten on each save; used.txt holds one key=value line per list,
            // as in "fields=a,b", followed by the error message.
            File.WriteAllBytes(Path.Combine(myFolder, "form.xml"), pXMLByteArray);
            File.WriteAllText(Path.Combine(myFolder, "used.txt"), "fields=" + usedFieldsList + "\nviews=" + usedViewsList + "\ntextblocks=" + usedTextblocksList
                + "\nforms=" + usedFormsList + "\nerror=" + errorMessage + "\n");
            Log("saved " + pXMLByteArray.Length + " bytes to " + Path.Combine(myFolder, "form.xml"));
            // Cleared only after both writes succeed, so an exception while writing leaves the
            // editor marked dirty.
            if (Editor != null)
                Editor.setNotDirty();
        }

        public override byte[] getTextblocksXML()
        {
            return read("textblocks.xml");
        }

        public override byte[] getTextblockContents(UInt32 textblock)
        {
            // For text block 42 this tries textblocks/42.xml, then textblocks/42.zip, and gives
            // null when neither exists.
            return read(Path.Combine("textblocks", textblock + ".xml")) ?? read(Path.Combine("textblocks", textblock + ".zip"));
        }

        public override byte[] getTextblockPreview(UInt32 textblock)
        {
            // The preview is the same bytes as the contents.
            return getTextblockContents(textblock);
        }

        public override void Error(int pErrorCode, string pErrorMessage)
        {
            Console.Error.WriteLine("error " + pErrorCode + ": " + pErrorMessage);
        }

        public override void Log(string message)
        {
            Console.WriteLine(message);
        }

        public override void Close()
        {
            // Ends the message loop started by Application.Run in Main, which then returns 0.
            Application.ExitThread();
        }
    }

    static class Program
    {
        /// <summary>
        /// FormEditorHost FOLDER [LANGUAGE] [MODE]: MODE "readonly" opens the form read-only, "smart" as a
        /// smart form (QForm rules: no toggles, text block questions or read-only flags); default is editing.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Exit codes: 2 when the folder is missing or does not exist, 1 when loading or
            // starting the editor fails, 0 after the editor closes.
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: FormEditorHost FOLDER [LANGUAGE] [readonly|smart]");
                return 2;
            }
            // The full path lets the form name below be the folder's own name even when a relative
            // path such as "." is given.
            string folder = Path.GetFullPath(args[0]);
            string language = args.Length > 1 ? args[1] : "en";
            // A mode other than "readonly" or "smart" opens the form for editing with type "form".
            string mode = args.Length > 2 ? args[2] : "";
            bool readOnly = mode == "readonly";
            string type = mode == "smart" ? "smart" : "form";
            Application.EnableVisualStyles();
            FolderHost host = new FolderHost(folder);
            EditorControl editor = new EditorControl(host);
            host.Editor = editor;
            // Receives the form bytes (null without form.xml), both lookup tables, the language,
            // the type and the text block XML; a false result exits with code 1 before any window
            // runs.
            if (!editor.loadForm(1, Path.GetFileName(folder), "1", folder, host.ReadForm(), host.ReadFieldSets(), host.ReadViews(), language, type, host.getTextblocksXML()))
                return 1;
            // The folder is passed with a trailing separator, together with the read-only choice
            // and an empty rectangle array.
            if (!editor.startEditor(1, folder + Path.DirectorySeparatorChar, language, readOnly, "", type, new Rectangle[0]))
                return 1;
            // Runs without a main form, so the loop lasts until the editor calls Close.
            Application.Run();
            return 0;
        }
    }
}
