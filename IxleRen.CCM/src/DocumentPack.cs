using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents an unpacked Document Pack - i.e. a collection of slots and files belonging to those slots.
    /// Concrete classes derive from DocumentPack to provide access to files within the pack.
    /// </summary>
    /// <remarks>
    /// We have two use-cases for Document Packs: recompose (recomposition of a single correspondence) and compose (composition of a new correspondence using multiple Document Packs as input).
    /// Recomposition uses documents located in the storage directory, whereas composition uses documents that have just arrived from the Document Pack input directory.
    /// The DocumentPack object encapsulates the retrieval/location or files in such a way that consumers can use Document Packs in a uniform way.
    /// The DocumentPack class provides access to slot structure but not file resolution, which is reserved for derived classes.
    /// </remarks>
    public class DocumentPack
    {
        /// <summary>
        /// Wraps a Document Pack manifest XML into a DocumentPack object - for the purpose of file creation.
        /// </summary>
        private static readonly Func<XElement, string, CcmContext, DocumentPack> Creator = (manifestXml, manifestFolder, context) =>
        {
            // Initialize is protected and the parameterless constructor fills _slots first, so a
            // plain instance only reaches Initialize through this delegate.
            var pack = new DocumentPack();
            pack.Initialize(manifestXml, manifestFolder, context);
            return pack;
        };

        /// <summary>
        /// Internal writable list of slots. Provides derived classes access to fill the slots with data and files.
        /// </summary>
        private List<Slot> _slots;
        
        /// <summary>
        /// Publicly accessible slots. Read-only.
        /// </summary>
        public IReadOnlyList<Slot> Slots { get; private set; }

        /// <summary>
        /// Instantiates a DocumentPack with no slots. Initialize fills the slots from a manifest.
        /// </summary>
        protected DocumentPack()
        {
            // Slots and _slots must refer to the same list; derived classes and FilterOptionals
            // change _slots, and readers see those changes through Slots.
            _slots = new List<Slot>();
            Slots = _slots;
        }

        /// <summary>
        /// Reads slot configurations from a given manifest XML and adds them to the DocumentPack's internal list of slots.
        /// </summary>
        /// <remarks>
        /// The DocumentPack's internal list of slots must be initialized before calling Initialize.
        /// </remarks>
        protected void Initialize(XElement manifestXml, string manifestFolder, CcmContext context)
        {
            // A null root is rejected here rather than left to fail inside the element
            // enumeration.
            if (manifestXml == null)
            {
                throw new ArgumentNullException("manifestXml");
            }
            // The test factories assign _slots through an initializer, so this guards any path
            // that could leave the list unset before it is filled.
            if (_slots == null)
            {
                throw new InvalidOperationException("Named slots not initialized");
            }

            // Slot names are compared exactly here. "Letter" and "letter" both pass this check,
            // even though CheckCorrespondenceTypeDocuments ignores case.
            var addedNames = new HashSet<string>();

            _slots.XmlFill(manifestXml.Elements(CcmNamespaces.Manifest + "item"), (node, i) =>
            {
                var slot = Slot.Create(node, manifestFolder, context);
                // The first repeated name aborts the whole manifest, so a pack never holds two
                // slots that answer to the same name.
                if (addedNames.Contains(slot.Name))
                {
                    throw new XmlProcessException(manifestXml, "Duplicate slot identifier '{0}' in manifest", slot.Name);
                }
                addedNames.Add(slot.Name);
                return slot;
            });

            // The cover letter count is checked only after every slot is read. A manifest with no
            // item elements gives a count of 0 and is rejected.
            int coverLetterCount = _slots.Count(slot => slot.CoverLetter);

            if (coverLetterCount != 1)
            {
                throw new XmlProcessException(manifestXml, "Expected exactly 1 cover letter, but found {0}", coverLetterCount);
            }
            // Consumers may treat _slots[0] as the cover letter. The count check above ensures the
            // list is not empty when it is indexed here.
            if (!_slots[0].CoverLetter)
            {
                throw new XmlProcessException(manifestXml, "The first slot in the document pack is not the cover letter.");
            }
        }


        /// <summary>
        /// Creates a DocumentPack object from a given manifest XML, and makes files from the folder containing the manifest available from the DocumentPack.
        /// </summary>
        private static DocumentPack Create(XElement manifestXml, string manifestFolder, CcmContext context)
        {
            // Creation goes through XmlUtils.WrapCreation so the manifest element is passed along
            // with any failure raised by Creator.
            return XmlUtils.WrapCreation(Creator, manifestXml, manifestFolder, context); 
        }

        /// <summary>
        /// Unpacks a Document Pack located in the given Document Pack folder.
        /// The folder is structured in accordance with version 1 of the Document Pack format.
        /// The result is a DocumentPack object describing each slot with its files, and a way to access those files.
        /// The resulting Document Pack may not be accessed after the given Document Pack folder is deleted.
        /// </summary>
        public static DocumentPack Create(string documentPackFolder, CcmContext context)
        {
            if (documentPackFolder == null)
            {
                throw new ArgumentNullException("documentPackFolder");
            }

            // The version file is read first because it decides where the manifest lives. Only
            // version 1 is accepted, and it puts manifest.xml in the pack root.
            const string manifestName = "manifest.xml";
            const string versionName = "version";

            int version;
            string versionPath = Path.Combine(documentPackFolder, versionName);

            if (!File.Exists(versionPath))
            {
                throw new CcmException("No Version file found in Document Pack");
            }

            // Only the first line is read. Anything after it is ignored, and text with surrounding
            // spaces or a non-integer such as "1.0" fails TryParse.
            using (StreamReader versionReader = new StreamReader(versionPath))
            {
                string versionString = versionReader.ReadLine();

                if (versionString == null)
                {
                    throw new CcmException("Version file in Document Pack is empty");
                }
                if (!int.TryParse(versionString, out version))
                {
                    throw new CcmException("Version file in Document Pack has no valid integer");
                }
            }

            string manifestPath;

            // Any other version is rejected before the manifest is opened, so a pack in an unknown
            // layout is never half-read.
            if (version == 1)
            {
                manifestPath = Path.Combine(documentPackFolder, manifestName);
            }
            else
            {
                throw new CcmException("Unrecognized version {0} for Document Pack", version);
            }

            try
            {
                // Path.GetDirectoryName of manifestPath is documentPackFolder with any trailing
                // separator normalised. Slots resolve their files relative to this folder.
                return Create(XDocument.Load(manifestPath).Root, Path.GetDirectoryName(manifestPath), context);
            }
            catch (Exception e)
            {
                // Every load, parse or validation failure is rewrapped here, with the inner
                // exception kept, including the CcmException and XmlProcessException raised by
                // Initialize.
                throw new CcmException(e, "Error processing the manifest XML in the Document Pack");
            }
        }

        /// <summary>
        /// Eliminates Document Pack slots that are optional and weren't explicitly requested.
        /// </summary>
        public void FilterOptionals(HashSet<string> requestedOptionals)
        {
            // We collect the slots to remove into a temporary structure to avoid a temporal coupling between the While enumeration and the Remove method.
            foreach (Slot slot in new HashSet<Slot>(_slots.Where(slot => slot.Optional && !requestedOptionals.Contains(slot.Name))))
            {
                // Copying the matches into a new set before removing them avoids changing _slots
                // while it is being enumerated. Name matching here uses the set's own comparer,
                // and a null requestedOptionals throws only when an optional slot is present.
                _slots.Remove(slot);
            }
        }

        /// <summary>
        /// Checks that the current instance contains only slots that are specified in the given correspondence type.
        /// </summary>
        public void CheckCorrespondenceTypeDocuments(CorrespondenceType correspondenceType)
        {
            
            // Slot names are matched to correspondence type document keys without regard to case.
            // Every unmatched name is gathered so that one exception lists them all.
            string[] unexpectedSlots = _slots.Where(slot => !correspondenceType.Documents.Keys.Any(x => x.Equals(slot.Name, StringComparison.InvariantCultureIgnoreCase)))
                                             .Select(slot => slot.Name).ToArray();
            if (unexpectedSlots.Length > 0)
            {
                throw new CcmException("The following slots in the composed DocumentPack have no matching Correspondence Type Document configured: {0}", string.Join(", ", unexpectedSlots));
            }
        }

        /// <summary>
        /// Creates a Document Pack with mandatory slots using the given slot names.
        /// Document Packs created this way cannot be used to get files.
        /// </summary>
        public static DocumentPack CreateTestDocumentPack(params string[] slotNames)
        {
            // Slots are built directly and Initialize is never run, so test packs skip the
            // duplicate-name and cover-letter checks.
            var slots = new List<Slot>(slotNames.Select(name => Slot.CreateTestSlot(name, isOptional: false)));
            return new DocumentPack() { Slots = slots, _slots = slots};
        }

        /// <summary>
        /// Creates a Document Pack with mandatory and optional slots using the given slot names.
        /// Optional slots that aren't explicitly requested in the given HashSet are created as optional. Otherwise the slot is mandatory.
        /// Document Packs created this way cannot be used to get files.
        /// </summary>
        public static DocumentPack CreateTestDocumentPack(HashSet<string> optionals, params string[] slotNames)
        {
            // A name is optional only if it appears in optionals. All other names produce
            // mandatory slots.
            var slots = new List<Slot>(slotNames.Select(name => Slot.CreateTestSlot(name, isOptional: optionals.Contains(name))));
            return new DocumentPack() { Slots = slots, _slots = slots };
        }
    }
}
