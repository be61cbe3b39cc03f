// The shell's repository: the items of its settings file (the RuntimeHost settings format:
// <item type= name= oid=> with <attribute name= value=/>; an OdinView item's definition is read from
// its file= into the "xml" attribute; a Printer's forms are its attribute "forms", comma-separated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Repository.Types;
using IxleRen.Repository.Types.DataSetFolderContent;

namespace OdinViewsShell
{
    /// <summary>
    /// Reads the whole settings file once at construction; every lookup then scans the in-memory
    /// list and answers only for this repository's own system OID.
    /// </summary>
    public class ShellRepository : IRepository
    {
        /// <summary>
        /// Items are kept in file order, and lookups return the first match, so a later item with
        /// the same label and type, or the same OID, is never found.
        /// </summary>
        private readonly List<RepositoryItem> fItems = new List<RepositoryItem>();

        public ShellRepository(string settingsFile)
        {
            XElement root = XDocument.Load(settingsFile).Root;
            // A root element without a system attribute uses "SYSTEM".
            SystemOId = (string)root.Attribute("system") ?? "SYSTEM";
            // The folder of the settings file, so that file= paths resolve against it rather than
            // against the current directory.
            string folder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
            int number = 0;
            foreach (XElement element in root.Elements("item"))
            {
                // number is the item's 1-based position and serves as its DatabaseId and as its
                // fallback OID: a third item without an oid, in system "SYSTEM", gets "SYSTEM.3"
                // and DatabaseId 3.
                number++;
                // The type attribute is parsed case-insensitively; a missing or unknown type makes
                // Enum.Parse throw and aborts the whole load.
                RepositoryItem item = new RepositoryItem((IxleRenObjectType)Enum.Parse(typeof(IxleRenObjectType), (string)element.Attribute("type"), true));
                item.ObjectName = (string)element.Attribute("name");
                item.ObjectId = (string)element.Attribute("oid") ?? SystemOId + "." + number;
                item.DatabaseId = number;
                foreach (XElement attribute in element.Elements("attribute"))
                {
                    // A value attribute wins over the element's text, so both <attribute name="a"
                    // value="x"/> and <attribute name="a">x</attribute> work.
                    item.SetAttribute((string)attribute.Attribute("name"), (string)attribute.Attribute("value") ?? attribute.Value);
                }
                string file = (string)element.Attribute("file");
                if (file != null)
                {
                    // The file is read as text relative to the settings folder; a missing file
                    // throws and aborts the load.
                    item.SetAttribute("xml", File.ReadAllText(Path.Combine(folder, file)));
                }
                fItems.Add(item);
            }
        }

        public string SystemOId { get; private set; }

        private IEnumerable<RepositoryItem> ItemsOf(string systemOId)
        {
            // Any other system OID sees no items, so lookups return null or empty tables rather
            // than throwing.
            return systemOId == SystemOId ? fItems : Enumerable.Empty<RepositoryItem>();
        }

        public RepositoryItem ReadItemByLabelAndType(string systemOId, string itemLabel, IxleRenObjectType itemType, long version, bool lockItem)
        {
            // Label matching ignores case and the type must match exactly; version and lockItem
            // are not used.
            return ItemsOf(systemOId).FirstOrDefault(i => i.ObjectType == itemType && string.Equals(i.ObjectName, itemLabel, StringComparison.OrdinalIgnoreCase));
        }

        public RepositoryItem ReadItemByOId(string systemOId, string itemOId, long version, bool lockItem)
        {
            // OIDs are compared ordinally and case-sensitively, unlike labels.
            return ItemsOf(systemOId).FirstOrDefault(i => i.ObjectId == itemOId);
        }

        public RepositoryItemInfo ReadItemInfoByLabelAndType(string systemOId, string itemLabel, IxleRenObjectType itemType, bool includeDeleted)
        {
            // includeDeleted is not used; an item that is not found gives null.
            return Info(ReadItemByLabelAndType(systemOId, itemLabel, itemType, 0, false));
        }

        public RepositoryItemInfo ReadItemInfoByOId(string systemOId, string itemOId, bool includeDeleted)
        {
            return Info(ReadItemByOId(systemOId, itemOId, 0, false));
        }

        private static RepositoryItemInfo Info(RepositoryItem item)
        {
            // There is no date or user in the settings, so those fields are filled with
            // DateTime.MinValue and an empty string.
            return item == null ? null : new RepositoryItemInfo(item.ObjectName, item.ObjectId, item.ObjectType, DateTime.MinValue, string.Empty, item.DatabaseId);
        }

        /// <summary>The "value" attribute of the lookup table's key item ("table.key"), or null.</summary>
        public string GetLookupValue(string systemOId, string userId, string language, string lookupTableName, string key)
        {
            // The key is looked up as an attribute name on the table item: a LookupTable item with
            // <attribute name="k1" value="v1"/> returns "v1" for key "k1".
            RepositoryItem table = ReadItemByLabelAndType(systemOId, lookupTableName, IxleRenObjectType.LookupTable, 0, false);
            return table == null ? null : table.GetAttribute<string>(key);
        }

        public MrFolderContentDataTable GetForms(string systemOId, string userId, string printerLabel, IxleRenObjectType printerType)
        {
            MrFolderContentDataTable result = new MrFolderContentDataTable();
            // An unknown printer gives null here; FormsOf then yields nothing, so the result is an
            // empty table.
            RepositoryItem printer = ReadItemByLabelAndType(systemOId, printerLabel, printerType, 0, false);
            foreach (string form in FormsOf(printer))
            {
                // A form the printer lists but the settings do not define is skipped.
                RepositoryItem formItem = ReadItemByLabelAndType(systemOId, form, IxleRenObjectType.Form, 0, false);
                if (formItem != null)
                {
                    result.AddMrFolderContentRow(formItem.ObjectName, (int)formItem.ObjectType, formItem.ObjectId, formItem.DatabaseId);
                }
            }
            return result;
        }

        public MrFolderContentDataTable GetPrinters(string systemOId, string userId, string formName, RepositoryPrinterLoadOption loadOption)
        {
            MrFolderContentDataTable result = new MrFolderContentDataTable();
            // Only the three printer types are searched; userId and loadOption are not used.
            foreach (RepositoryItem printer in ItemsOf(systemOId).Where(i => i.ObjectType == IxleRenObjectType.Printer || i.ObjectType == IxleRenObjectType.EMailPrinter || i.ObjectType == IxleRenObjectType.OutsourcingPrinter))
            {
                // The form name is compared without regard to case.
                if (FormsOf(printer).Contains(formName, StringComparer.OrdinalIgnoreCase))
                {
                    result.AddMrFolderContentRow(printer.ObjectName, (int)printer.ObjectType, printer.ObjectId, printer.DatabaseId);
                }
            }
            return result;
        }

        private static IEnumerable<string> FormsOf(RepositoryItem printer)
        {
            string forms = printer == null ? null : printer.GetAttribute<string>("forms");
            // Entries are split on commas, empty entries are dropped and the rest trimmed: "A,
            // B,,C " gives A, B and C.
            return (forms ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim());
        }
    }
}
