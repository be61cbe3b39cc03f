using System;
using System.Data;
using System.Globalization;

using IxleRen.Common.Utils;


namespace IxleRen.Common.Types
{
    /// <summary>
    /// Helper class to manage Calvetro repository references
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType("repref")]
    public class RepositoryReference : IComplexTypeSerializer, ICloneable
    {
        #region Private Fields

        private string fItemLabel;
        private long fItemDbId;
        private string fItemOId;
        private IxleRenObjectType fItemTypeDbId;
        private RepositoryReferenceType fReferenceTypeDbId;
        private string fSystemOId;
        private RepositoryDeletedState fIsDeleted;

        // Nicht Serialisieren
        private object fTag;
        private long fRevisionNumber;

        #endregion


        #region Public Properties

        /// <summary>
        /// Gets or sets the item label.
        /// </summary>
        /// <value>The item label.</value>
        [System.Xml.Serialization.XmlAttribute("label")]
        public string ItemLabel
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fItemLabel; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fItemLabel = value; }
        }

        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        [System.Xml.Serialization.XmlAttribute("itemid")]
        public long ItemDbId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fItemDbId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fItemDbId = value; }
        }

        /// <summary>
        /// Gets or sets the item identifier.
        /// </summary>
        /// <value>The item identifier.</value>
        [System.Xml.Serialization.XmlAttribute("itemoid")]
        public string ItemOId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fItemOId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fItemOId = value; }
        }

        /// <summary>
        /// Gets or sets the item type identifier.
        /// </summary>
        /// <value>The item type identifier.</value>
        [System.Xml.Serialization.XmlAttribute("itemtypeid")]
        public IxleRenObjectType ItemType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fItemTypeDbId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fItemTypeDbId = value; }
        }

        /// <summary>
        /// Gets or sets the reference type identifier.
        /// </summary>
        /// <value>The reference type identifier.</value>
        [System.Xml.Serialization.XmlAttribute("reftype")]
        public RepositoryReferenceType ReferenceTypeDbId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fReferenceTypeDbId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fReferenceTypeDbId = value; }
        }

        /// <summary>
        /// Gets or sets the system OId of the referenced item.
        /// </summary>
        /// <value>The system OId.</value>
        [System.Xml.Serialization.XmlAttribute("sysoid")]
        public string SystemOId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return fSystemOId; }
            [System.Diagnostics.DebuggerStepThrough]
            set { fSystemOId = value; }
        }

        /// <summary>
        /// Gets or sets the version number of the referencing document or activity.
        /// </summary>
        /// <value>The referencing item version number.</value>
        [System.Xml.Serialization.XmlElement("versionnr")]
        public Nullable<int> VersionNr
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating if the referencing document or activitity is deleted.
        /// </summary>
        /// <value>The referencing item deleted flag.</value>
        [System.Xml.Serialization.XmlAttribute("isdeleted")]
        public RepositoryDeletedState IsDeleted
        {
            get { return fIsDeleted; }
            set { fIsDeleted = value; }
        }


        /// <summary>
        /// Gets or sets the Tag field, is not serialized.
        /// </summary>
        /// <value>The tag.</value>
        [System.Xml.Serialization.XmlIgnore()]
        public object Tag
        {
            get { return fTag; }
            set { fTag = value; }
        }

        /// <summary>
        /// Gets or sets the revision of the referenced item.
        /// </summary>
        /// <value>The revision number.</value>
        [System.Xml.Serialization.XmlIgnore()]
        public long RevisionNumber
        {
            get { return fRevisionNumber; }
            set { fRevisionNumber = value; }
        }

        #endregion


        #region Static Helper Methods

        /// <summary>
        /// Gets a RepositoryReference instance.
        /// </summary>
        /// <param name="initValues">The init values.</param>
        /// <returns></returns>
        public static RepositoryReference GetInstance(string initValues)
        {
            // Deserialize throws on a malformed string, so callers get either a fully populated
            // instance or an exception, never a half-filled one they can see.
            RepositoryReference localInstance = new RepositoryReference();
            localInstance.Deserialize(initValues);
            return localInstance;
        }


        /// <summary>
        /// Factory helper method.
        /// Factory method which can be used to create a RepositoryReference object from a data row of Modusmus.DocumentReference or Modusmus.ActivityRefrence
        /// </summary>
        /// <param name="refRow"></param>
        /// <returns></returns>
        public static RepositoryReference CreateReferenceFromDataRow(DataRow refRow)
        {
            // All six columns read below are unboxed by direct casts, so a DBNull or a column of
            // another CLR type in any of them throws InvalidCastException.
            if (refRow == null)
            {
                throw new ArgumentNullException("refRow");
            }

            // and now the special fields.
            RepositoryReference refDoc = new RepositoryReference((string)refRow["USED_ITM_LABEL"],
                                              (long)refRow["USED_ITEM_DBID"],
                                              (string)refRow["ITR_USED_ITEM_OID"],
                                              (IxleRenObjectType)refRow["USED_ITM_ITEM_TYPE_DBID"],
                                              (RepositoryReferenceType)refRow["ITR_REFERENCE_TYPE_DBID"],
                                              (string)refRow["ITR_SYSTEM_OID_OF_USED_ITEM"]);

            object lValue;


            // The revision column is read only when the row carries the "H" extended property;
            // without it the reference counts as current (-1).
            if (DataSetUtils.ExtendedPropertyKeyExists(refRow, "H"))
            {
                lValue = refRow["USED_ITM_REVISION"];
                // A DBNull revision means the reference points at the current item, which the rest
                // of the class encodes as -1.
                if (Object.Equals(DBNull.Value, lValue))
                {
                    // Old API Doc or ActivityReference.
                    refDoc.RevisionNumber = -1;
                }
                else
                {
                    // New API Doc ActivityReference
                    refDoc.RevisionNumber = (long)lValue;
                }
            }
            else
            {
                refDoc.RevisionNumber = -1;
            }


            // Unlike the revision, the version number column is read on every row, so it must
            // exist even when the "H" property is absent.
            lValue = refRow["USED_ITM_VERSION_NR"];
            if (Object.Equals(DBNull.Value, lValue))
            {
                // Old API Doc or ActivityReference
                refDoc.VersionNr = null;
            }
            else
            {
                // New API Doc ActivityReference
                refDoc.VersionNr = (int)lValue;
            }

            lValue = refRow["USED_ITM_IS_DELETED"];
            // None is set first so that a DBNull flag keeps it; any character other than 'n', 'v'
            // or 'y' also falls back to None.
            refDoc.IsDeleted = RepositoryDeletedState.None;

            if (!object.Equals(DBNull.Value, lValue))
            {
                // The column must hold a single char; a string value such as "y" would fail this
                // unboxing cast.
                switch ((char)lValue)
                {
                    case 'n':
                        refDoc.IsDeleted = RepositoryDeletedState.No;
                        break;
                    case 'v':
                        refDoc.IsDeleted = RepositoryDeletedState.Variable;
                        break;
                    case 'y':
                        refDoc.IsDeleted = RepositoryDeletedState.Yes;
                        break;
                    default:
                        refDoc.IsDeleted = RepositoryDeletedState.None;
                        break;
                }
            }

            return refDoc;
        }


        /// <summary>
        /// Determines whether referenced element is a current verision or historical version
        /// </summary>
        /// <param name="repRef"></param>
        /// <returns></returns>
        public static bool IsCurrentVersion(RepositoryReference repRef)
        {
            if (repRef == null)
            {
                return false;
            }
            // -1 is the marker for "no specific revision", set by every constructor and by
            // Deserialize when no seventh field is given; any other value means a historical
            // revision.
            return repRef.RevisionNumber == -1;
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryReference"/> class.
        /// </summary>
        public RepositoryReference()
        {
            // -1 marks the reference as current until a revision is set.
            fRevisionNumber = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryReference"/> class.
        /// </summary>
        /// <param name="itemLabel">The item label.</param>
        /// <param name="itemOId">The item id.</param>
        /// <param name="itemTypeDbId">The item type db id.</param>
        /// <param name="referenceTypeDbId">The reference type db id.</param>
        /// <param name="systemOId">The system id.</param>
        public RepositoryReference(string itemLabel, long itemDbId, string itemOId, IxleRenObjectType itemTypeDbId,
            RepositoryReferenceType referenceTypeDbId, string systemOId)
        {
            fRevisionNumber = -1;
            fItemLabel = itemLabel;
            fItemOId = itemOId;
            fItemDbId = itemDbId;
            fItemTypeDbId = itemTypeDbId;
            fReferenceTypeDbId = referenceTypeDbId;
            fSystemOId = systemOId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryReference"/> class.
        /// This instance does not contain db information on the referenced item.
        /// </summary>
        /// <param name="itemOId">The item o id.</param>
        /// <param name="referenceTypeDbId">The reference type db id.</param>
        /// <param name="systemOId">The system id.</param>
        public RepositoryReference(string itemOId, string systemOId, RepositoryReferenceType referenceTypeDbId)
            : this(null, 0, itemOId, 0, referenceTypeDbId, systemOId)
        {
        }

        /// <summary>
        /// A reference of no particular type to the item itemOId of the system systemOId.
        /// </summary>
        public RepositoryReference(string itemOId, string systemOId)
            : this(itemOId, systemOId, RepositoryReferenceType.None)
        {
        }

        /// <summary>
        /// A reference of no particular kind and without a system; the runtime puts in the system
        /// of the process when it resolves the reference.
        /// </summary>
        public RepositoryReference(string itemLabel, long itemDbId, string itemOId, IxleRenObjectType itemTypeDbId)
            : this(itemLabel, itemDbId, itemOId, itemTypeDbId, RepositoryReferenceType.None, null)
        {
        }


        #endregion


        #region Public Methods

        /// <summary>
        /// Assigns the specified source reference.
        /// </summary>
        /// <param name="sourceReference">The source reference.</param>
        public void Assign(RepositoryReference sourceReference)
        {
            // Copies identity and revision only; VersionNr, IsDeleted and Tag keep their current
            // values. A null source throws NullReferenceException.
            fItemLabel = sourceReference.ItemLabel;
            fItemOId = sourceReference.ItemOId;
            fItemDbId = sourceReference.ItemDbId;
            fItemTypeDbId = sourceReference.ItemType;
            fReferenceTypeDbId = sourceReference.ReferenceTypeDbId;
            fSystemOId = sourceReference.SystemOId;
            fRevisionNumber = sourceReference.RevisionNumber;
        }

        #region IXMLSerializer Member

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Writes six fields in the order label|oid|dbid|type|reftype|system, e.g.
            // "Doc|A1|42|T|R|S". The revision is not written, so a round trip resets it to -1. A
            // label containing '|' produces a string Deserialize rejects or misreads.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                fItemLabel, fItemOId, fItemDbId, fItemTypeDbId, fReferenceTypeDbId, fSystemOId);
        }

        /// <summary>
        /// Deserializes the specified serialized values.
        /// </summary>
        /// <param name="serializedValues">The serialized values.</param>
        /// <returns></returns>
        public object Deserialize(string serializedValues)
        {
            // Accepts six fields, or seven where the last is the revision. A null argument throws
            // NullReferenceException here.
            string[] sVals = serializedValues.Split(new char[] { '|' });
            // Fewer than six or more than seven parts (for example a '|' inside the label) throw
            // before any field is changed.
            if (sVals.Length < 6 || sVals.Length > 7)
            {
                throw new System.InvalidOperationException("Falsche RepositoryReference Syntax im XML.");
            }
            if (sVals.Length >= 6)
            {
                fItemLabel = sVals[0].Trim();
                fItemOId = sVals[1].Trim();
                // Invariant culture keeps parsing independent of the thread's number format;
                // non-numeric text throws FormatException.
                fItemDbId = long.Parse(sVals[2].Trim(), CultureInfo.InvariantCulture);
                // Enum.Parse accepts either the member name (any case, matching what Serialize
                // writes) or its numeric value.
                fItemTypeDbId = (IxleRenObjectType)Enum.Parse(typeof(IxleRenObjectType), sVals[3].Trim(), true);
                fReferenceTypeDbId = (RepositoryReferenceType)Enum.Parse(typeof(RepositoryReferenceType), sVals[4].Trim(), true);
                fSystemOId = sVals[5].Trim();
                // Reset to current; only a seventh field overrides it.
                RevisionNumber = -1;
            }
            if (sVals.Length == 7)
            {
                RevisionNumber = long.Parse(sVals[6].Trim(), CultureInfo.InvariantCulture);
            }
            return this;
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is an unresolved reference.
        /// </summary>
        /// <value><c>true</c> if this instance is an unresolved reference; otherwise, <c>false</c>.</value>
        public bool IsUnresolvedReference
        {
            get
            {
                // A database id of 0 means the item was never looked up, as with the OId-only
                // constructor.
                return fItemDbId == 0;
            }
        }

        /// <summary>
        /// Populates the missing properties.
        /// </summary>
        /// <param name="itemLabel">The item label.</param>
        /// <param name="itemDbId">The item db id.</param>
        /// <param name="itemTypDbId">The item typ db id.</param>
        public void PopulateMissingProperties(string itemLabel, long itemDbId, IxleRenObjectType itemTypDbId)
        {
            // Overwrites the label, id and type unconditionally, including with null or 0.
            fItemLabel = itemLabel;
            fItemDbId = itemDbId;
            fItemTypeDbId = itemTypDbId;
        }

        #region Object member overrrides - Clone, ToString

        /// <summary>
        /// Gets the item label.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.ItemLabel;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Shallow copy: Tag and any reference-typed state are shared with the original.
            return this.MemberwiseClone();
        }
        #endregion
        #endregion
    }
}
