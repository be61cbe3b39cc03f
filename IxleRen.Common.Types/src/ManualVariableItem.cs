/*
 * Holds a variable's display and lookup settings plus its current text value, with change
 * tracking. The first assignment to either DefaultValue or Value fixes the default, and every
 * later change of Value sets the dirty flag. ResetValue restores the default and clears the flag.
 */
using System;

namespace IxleRen.Common.Types
{
    public class ManualVariableItem: ICloneable
    {
        bool fIsDirty;
        string fName;
        string fReference;
        string fTitle;
        string fMask;
        string fDataAttribute;
        string fDataLink;
        string fVhId;
        string fVhSystem;
        string fInputEnabled;
        string fValue;
        string fInputRequired;
        string fDefaultValue;
        DateTime? fDateTimeValue;

        /// <summary>
        /// The dirty flag starts cleared, and only a change of Value sets it.
        /// </summary>
        public ManualVariableItem()
        {
            ResetDirtyFlag();
        }

        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        public string Reference
        {
            get { return fReference; }
            set { fReference = value; }
        }

        public string Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public string Mask
        {
            get { return fMask; }
            set { fMask = value; }
        }

        public string DataAttribute
        {
            get { return fDataAttribute; }
            set { fDataAttribute = value; }
        }

        public string DataLink
        {
            get { return fDataLink; }
            set { fDataLink = value; }
        }

        public string VhId
        {
            get { return fVhId; }
            set { fVhId = value; }
        }

        public string VhSystem
        {
            get { return fVhSystem; }
            set { fVhSystem = value; }
        }

        public ValueHelpType VhType { get; set; }

        public string VhDefinitionXml { get; set; }

        public string InputRequired
        {
            get { return fInputRequired; }
            set { fInputRequired = value; }
        }

        public string InputEnabled
        {
            get { return fInputEnabled; }
            set { fInputEnabled = value; }
        }

        public string DefaultValue
        {
            get { return fDefaultValue; }
            // The setter is write-once: it is ignored once a default exists, including one
            // captured by an earlier Value assignment, so Value="a" followed by DefaultValue="b"
            // keeps "a".
            set { if (fDefaultValue == null) fDefaultValue = value; }
        }

        public string Value
        {
            get
            {
                return fValue;
            }
            set
            {
                // Null is stored as empty text and also clears DateTimeValue.
                if (value == null)
                {
                    value = string.Empty;
                    fDateTimeValue = null;
                }
                if(fDefaultValue == null)
                {
                    fDefaultValue = value;
                }
                // Dirty is raised only when the text differs. On a new item, Value=null stores ""
                // and sets the flag because "" differs from the initial null, while assigning the
                // same text again leaves the flag unchanged.
                if (String.Compare(value, fValue) != 0)
                {
                    fValue = value;
                    fIsDirty = true;
                }
            }
        }

        /// <summary>
        /// An independent auto-property; no other member here reads or writes it.
        /// </summary>
        public string GetValue { get; set; }

        public DateTime? DateTimeValue
        {
            get { return fDateTimeValue; }
            // Setting DateTimeValue does not touch the dirty flag.
            set { fDateTimeValue = value; }
        }

        public bool IsDirty
        {
            get { return fIsDirty;}
        }

        public void ResetDirtyFlag()
        {
            fIsDirty = false;
        }

        /// <summary>
        /// Writes the fields directly, so restoring the default, which is null if none was ever
        /// set, never marks the item dirty.
        /// </summary>
        public void ResetValue()
        {
            fValue = fDefaultValue;
            fDateTimeValue = null;
            ResetDirtyFlag();
        }

        #region ICloneable Members

        /// <summary>
        /// Copies the backing fields with the dirty flag cleared, so a clone of a changed item
        /// starts unchanged.
        /// </summary>
        public object Clone()
        {
            return new ManualVariableItem()
            {
                fIsDirty = false,
                fName = this.fName,
                fReference = this.fReference,
                fTitle = this.fTitle,
                fMask = this.fMask,
                fDataAttribute = this.fDataAttribute,
                fDataLink = this.fDataLink,
                fVhId = this.fVhId,
                fVhSystem = this.fVhSystem,
                fInputEnabled = this.fInputEnabled,
                fValue = this.fValue,
                fInputRequired = this.fInputRequired,
                fDefaultValue = this.fDefaultValue,
                fDateTimeValue = this.fDateTimeValue
            };
        }

        #endregion
    }
}
