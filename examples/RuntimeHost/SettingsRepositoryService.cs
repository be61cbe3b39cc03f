// Example host: the repository service of the runtime, served from the settings file. Items,
// variables, database aliases and the system's values come from that file; nothing is written back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;
using IxleRen.Security.Types;

namespace RuntimeHost
{
    /// <summary>
    /// One instance serves both interfaces: RepositorySystemManager returns this object. Items are
    /// read once, at construction, while variables, system values and lookup entries are read from
    /// the XML on each call.
    /// </summary>
    public class SettingsRepositoryService : IRepositoryService, IRepositorySystemManager
    {
        /// <summary>
        /// The settings root is kept so that variables, the system element and lookup entries can
        /// be read again on every call.
        /// </summary>
        private readonly XElement myRoot;
        /// <summary>
        /// Script and BOM configuration file names are combined with this folder.
        /// </summary>
        private readonly string myFolder;
        private readonly List<RepositoryItem> myItems = new List<RepositoryItem>();
        /// <summary>
        /// Maps each item back to its element, so that its ref and entry children can still be read
        /// after construction.
        /// </summary>
        private readonly Dictionary<RepositoryItem, XElement> myElements = new Dictionary<RepositoryItem, XElement>();

        public SettingsRepositoryService(XElement root, string folder)
        {
            myRoot = root;
            myFolder = folder;
            // Without a system attribute, the system id is "SYSTEM".
            SystemOId = (string)root.Attribute("system") ?? "SYSTEM";
            int number = 0;
            foreach (XElement element in root.Elements("item"))
            {
                number++;
                // The type attribute is parsed against IxleRenObjectType names, ignoring case; a
                // missing or unknown type makes Enum.Parse throw, so construction fails.
                RepositoryItem item = new RepositoryItem((IxleRenObjectType)Enum.Parse(typeof(IxleRenObjectType), (string)element.Attribute("type"), true));
                item.ObjectName = (string)element.Attribute("name");
                // An item without an oid gets the system id plus its 1-based position; for
                // example, the third item of system "SYSTEM" becomes "SYSTEM.3". DatabaseId is
                // that position whether or not an oid is given.
                item.ObjectId = (string)element.Attribute("oid") ?? SystemOId + "." + number;
                item.DatabaseId = number;
                foreach (XElement attribute in element.Elements("attribute"))
                {
                    // The value attribute takes precedence over the element's text.
                    item.SetAttribute((string)attribute.Attribute("name"), (string)attribute.Attribute("value") ?? attribute.Value);
                }
                string scriptFile = (string)element.Attribute("script");
                if (scriptFile != null)
                {
                    // The script file is read whole, once, at construction, and its text is stored
                    // as the item's "script" attribute.
                    item.SetAttribute("script", File.ReadAllText(Path.Combine(folder, scriptFile)));
                }
                myItems.Add(item);
                myElements[item] = element;
            }
            // References are resolved in a second pass, after every item exists, so a ref may name
            // an item declared later in the file; an unknown name throws DataNotFound from Find.
            foreach (RepositoryItem item in myItems)
            {
                foreach (XElement reference in myElements[item].Elements("ref"))
                {
                    item.AddReference(ReferenceTo(Find((string)reference.Attribute("name"))));
                }
            }
        }

        public string SystemOId { get; private set; }

        public CalvetroUserInfo ClientUser { get; private set; }

        /// <summary>
        /// The item of that name; a "DataNotFound" error when there is none.
        /// </summary>
        public RepositoryItem Find(string name)
        {
            // Names are compared ignoring case, and the first item in file order wins when names
            // repeat.
            RepositoryItem item = myItems.FirstOrDefault(i => string.Equals(i.ObjectName, name, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                throw NotFound("item '" + name + "'");
            }
            return item;
        }

        public RepositoryReference ReferenceTo(RepositoryItem item)
        {
            // The reference is physical and carries this repository's system id along with the
            // item's name, database id, oid and type.
            return new RepositoryReference(item.ObjectName, item.DatabaseId, item.ObjectId, item.ObjectType, RepositoryReferenceType.Physical, SystemOId);
        }

        private static RuntimeException NotFound(string what)
        {
            return new RuntimeException("Repository", "DataNotFound", "The repository holds no " + what + ".");
        }

        /// <summary>
        /// The repository answers for its own system (and for a caller that names none).
        /// </summary>
        private void CheckSystem(string systemOId)
        {
            // A null or empty id counts as this system; any other id must match exactly, with
            // case.
            if (!string.IsNullOrEmpty(systemOId) && systemOId != SystemOId)
            {
                throw NotFound("system '" + systemOId + "'");
            }
        }

        #region IRepositoryService
        /// <summary>
        /// %name% stands for the variable of that name.
        /// </summary>
        public string ResolveVariables(string systemOId, string text)
        {
            CheckSystem(systemOId);
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Variable names may hold letters, digits, underscores and dots. For example, with
            // variable out set to C:\o, "%out%\a.txt" becomes "C:\o\a.txt". Names are matched
            // ignoring case, and the first variable element found wins. An unknown name throws
            // rather than leaving the text as it is.
            return Regex.Replace(text, "%([A-Za-z0-9_.]+)%", m =>
            {
                XElement variable = myRoot.Elements("variable").FirstOrDefault(v => string.Equals((string)v.Attribute("name"), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (variable == null)
                {
                    throw NotFound("variable '" + m.Groups[1].Value + "'");
                }
                return (string)variable.Attribute("value");
            });
        }

        public SystemInfo GetSystemInfo(string systemOId)
        {
            CheckSystem(systemOId);
            // A missing system element acts as one with no attributes, so string values come back
            // null and numbers 0.
            XElement system = myRoot.Element("system") ?? new XElement("system");
            Func<string, string> value = name => (string)system.Attribute(name);
            // runtimedbalias holds an item name, turned into a reference through Find, so an
            // unknown name throws DataNotFound.
            string alias = value("runtimedbalias");
            return new SystemInfo
            {
                RuntimeDbAlias = string.IsNullOrEmpty(alias) ? null : ReferenceTo(Find(alias)),
                StorageFolder = value("storagefolder"),
                DefaultRequestsFolder = value("defaultrequestsfolder"),
                DefaultOutputFolder = value("defaultoutputfolder"),
                CcmCoreHost = value("ccmcorehost"),
                CcmCorePort = (int?)system.Attribute("ccmcoreport") ?? 0,
                CcmRepositoryHost = value("ccmrepositoryhost"),
                CcmRepositoryPort = (int?)system.Attribute("ccmrepositoryport") ?? 0,
                CcmRepositoryObjectStatus = value("ccmrepositoryobjectstatus") == null ? default(CcmRepositoryObjectStatusEnum)
                    : (CcmRepositoryObjectStatusEnum)Enum.Parse(typeof(CcmRepositoryObjectStatusEnum), value("ccmrepositoryobjectstatus"), true),
                DocxConversionMethod = value("docxconversionmethod") == null ? default(DOCXToXPSConversionMethodEnum)
                    : (DOCXToXPSConversionMethodEnum)Enum.Parse(typeof(DOCXToXPSConversionMethodEnum), value("docxconversionmethod"), true),
                CleanUpDelay = (int?)system.Attribute("cleanupdelay") ?? 0
            };
        }

        public ItemInfo GetItemInfo(RepositoryReference reference)
        {
            RepositoryItem item = ObtainItem(reference);
            // No date or further text is known for an item, so DateTime.MinValue and an empty
            // string are passed.
            return new ItemInfo(item.ObjectName, item.ObjectId, item.ObjectType, DateTime.MinValue, string.Empty, item.DatabaseId);
        }

        /// <summary>
        /// By object id when the reference has one, else by name (and type, when it names one).
        /// The system's own item is the "system" element.
        /// </summary>
        public RepositoryItem ObtainItem(RepositoryReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            CheckSystem(reference.SystemOId);
            // The system's own oid yields a fresh abstract item, built on each call from the
            // system element's attributes; it is not one of the file's items.
            if (!string.IsNullOrEmpty(reference.ItemOId) && reference.ItemOId == SystemOId)
            {
                RepositoryItem system = new RepositoryItem(IxleRenObjectType.Abstract) { ObjectId = SystemOId };
                foreach (XAttribute attribute in (myRoot.Element("system") ?? new XElement("system")).Attributes())
                {
                    system.SetAttribute(attribute.Name.LocalName, attribute.Value);
                }
                // <ref name="requestaccounting" item="..."/>: a system value that references an item.
                foreach (XElement systemReference in (myRoot.Element("system") ?? new XElement("system")).Elements("ref"))
                {
                    // Each system ref stores, under the ref's name, a reference to the item it
                    // names. Because this runs after the plain attributes, a ref is applied after
                    // any attribute that has the same name.
                    system.SetAttribute((string)systemReference.Attribute("name"), ReferenceTo(Find((string)systemReference.Attribute("item"))));
                }
                return system;
            }
            // With an oid, the match is exact, case-sensitive and ignores type. Without one, the
            // name is matched ignoring case, and an ItemType of 0 accepts any type.
            RepositoryItem item = !string.IsNullOrEmpty(reference.ItemOId)
                ? myItems.FirstOrDefault(i => i.ObjectId == reference.ItemOId)
                : myItems.FirstOrDefault(i => string.Equals(i.ObjectName, reference.ItemLabel, StringComparison.OrdinalIgnoreCase)
                    && (reference.ItemType == 0 || i.ObjectType == reference.ItemType));
            if (item == null)
            {
                throw NotFound(string.Format("item '{0}' of type {1}", string.IsNullOrEmpty(reference.ItemOId) ? reference.ItemLabel : reference.ItemOId, reference.ItemType));
            }
            return item;
        }

        public DatabaseAlias GetDatabaseAlias(RepositoryReference reference, bool decryptPassword)
        {
            // The item is found by ObtainItem, so the same lookup rules and DataNotFound errors
            // apply.
            return DatabaseAlias.CreateFromRepositoryItem(ObtainItem(reference));
        }

        public Dictionary<string, string> GetLookupDictionary(RepositoryReference lookupTable)
        {
            RepositoryItem item = ObtainItem(lookupTable);
            // Each entry's value attribute takes precedence over its text. A repeated key or a
            // missing key attribute makes ToDictionary throw.
            return myElements[item].Elements("entry").ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value") ?? e.Value);
        }

        public string GetLookupValue(RepositoryReference lookupTable, string key)
        {
            string value;
            // The dictionary is rebuilt from the XML on every lookup, and a missing key becomes a
            // DataNotFound error that names the table's label.
            if (!GetLookupDictionary(lookupTable).TryGetValue(key, out value))
            {
                throw NotFound("entry '" + key + "' in lookup table '" + lookupTable.ItemLabel + "'");
            }
            return value;
        }

        public IRepositorySystemManager RepositorySystemManager
        {
            get { return this; }
        }

        public void SetClientUser(CalvetroUserInfo user)
        {
            // The user is only stored here, for ClientUser to return.
            ClientUser = user;
        }
        #endregion

        /// <summary>
        /// The file named by the system's "bomconfiguration" value.
        /// </summary>
        public string GetBomConfigurationCacheXml(string systemOId)
        {
            // The file name comes from the system element's bomconfiguration attribute; the file
            // is resolved against the settings folder and read again on each call.
            string file = (string)(myRoot.Element("system") ?? new XElement("system")).Attribute("bomconfiguration");
            if (file == null)
            {
                throw NotFound("BOM configuration");
            }
            return File.ReadAllText(Path.Combine(myFolder, file));
        }
    }
}
