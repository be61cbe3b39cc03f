using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Implements a datatable that can "navigate" over rows.  
    /// New methods First, Last, Prior and Next can be used.
    /// </summary>
    [Serializable]
    public class NavigableDataTable : DataTable
    {
        #region Constructors

        public NavigableDataTable() : base() { }

        /// <summary>
        /// Used when deserializing; the navigation position is not part of it and starts at the
        /// field defaults.
        /// </summary>
        public NavigableDataTable(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

        #region Protected fields

        /// <summary>
        /// End of current cursor position.  
        /// If true there is no more data can be retrieved with next method.  
        /// </summary>
        protected bool fEof = true;

        /// <summary>
        /// True if the current cursor position points to the first/oldest entry, i.e. no past could be retrieved with prior method.
        /// </summary>
        protected bool fBof;

        /// <summary>
        /// Current uptake of the cursor position.
        /// </summary>
        protected int fRowIndex;

        #endregion

        #region Public properties

        /// <summary>
        /// Eof is true if reached end of data/table.
        /// </summary>
        public bool Eof
        {
            get
            {
                return this.fEof;
            }
        }

        /// <summary>
        /// Bof is true if reached start of data/table.
        /// </summary>
        public bool Bof
        {
            get
            {
                return this.fBof;
            }
        }

        /// <summary>
        /// Returns reference of current row in datatable.
        /// </summary>
        public DataRow? CurrentRow
        {
            get
            {
                // Returns null for an empty table or a position past the end; after Last on an
                // empty table the index is -1 and this would throw.
                if (this.Rows.Count > 0 && this.fRowIndex < this.Rows.Count)
                    return this.Rows[this.fRowIndex];
                else
                    return null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Method <c>InitNavigation</c> calls First method.
        /// </summary>
        public void InitNavigation()
        {
            First();
        }

        /// <summary>
        /// Method <c>First</c> gets you to the start of datatable.
        /// EOF true if there is none records in datatable.
        /// Bof always true.
        /// </summary>
        public void First()
        {
            fRowIndex = 0;
            // The first row is the position, so Eof only says whether there are rows.
            fEof = (Rows.Count == 0);
            fBof = true;
        }

        /// <summary>
        /// Method <c>Last</c> gets you to the end of datatable.
        /// BOF true if there is none records in datatable.
        /// EOF always true.
        /// </summary>
        public void Last()
        {
            fBof = (Rows.Count == 0);
            fEof = true;
            // On an empty table the index becomes -1.
            fRowIndex = Rows.Count - 1;
        }

        /// <summary>
        /// Gets you to next record if there is one, else EOF is true.
        /// </summary>
        public void Next()
        {
            // Eof turns true only when Next is called on the last row; the position does not move
            // then.
            if (fRowIndex < Rows.Count - 1)
            {
                fRowIndex++;
                fEof = false;
            }
            else
                fEof = true;
            // Any Next leaves the start, so Bof is false whenever there are rows.
            fBof = Rows.Count == 0;
        }

        /// <summary>
        /// Gets you to prior record if there is one, else BOF is true.
        /// </summary>
        public void Prior()
        {
            // Bof turns true only when Prior is called on the first row.
            if (fRowIndex > 0)
            {
                fRowIndex--;
                fBof = false;
            }
            else
                fBof = true;
            fEof = (Rows.Count == 0);
        }

        /// <summary>
        /// Moves a cursor position for specified nunmber.
        /// </summary>
        public void MoveBy(int distance)
        {
            // Calls Next or Prior once for each step asked. The loop stops early at the end or
            // start.
            if (distance >= 0)
            {
                while ((distance > 0) && (!Eof))
                {
                    Next();
                    distance--;
                }
            }
            else
            {
                while ((distance < 0) && (!Bof))
                {
                    Prior();
                    distance++;
                }
            }
        }

        #endregion

        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            ((ISupportInitialize)(this)).EndInit();
        }
    }
}
