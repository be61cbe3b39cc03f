using System;
using System.Collections;
using System.Collections.Generic;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// A IEnumerator implementation used to iterate OdinTextDataRow.
    /// </summary>
    public class OdinTextDataRowFieldEnumerator : AbstractOdinBaseEnumerator
    {
        /// <summary>
        /// Walks the row's field names by position, from 0 up to Data.Count - 1.
        /// </summary>
        OdinTextDataRow fDataRow;
        int fCurrentIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataRow">
        /// OdinTextDataRow to enumerate.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if dataRow is null.
        /// </exception>
        public OdinTextDataRowFieldEnumerator(OdinTextDataRow dataRow)
        {
            if (dataRow == null)
                throw new ArgumentNullException("dataRow");

            fDataRow = dataRow;
            // -1 means "before the first element"; MoveNext must be called before Current is read.
            fCurrentIndex = -1;
        }

        /// <summary>
        /// Get the current value.
        /// </summary>
        /// <returns>
        /// The string representing the field name of current data element.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if enumeration has ended, or hasn't started.
        /// Use MoveNext to start.
        /// </exception>
        protected override object InternalGetCurrent()
        {
            if (fCurrentIndex == -1)
            {
                // Reports through the Error event, which the owning row passes up to its own
                // listeners.
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Field")));
            }
            else if (fCurrentIndex >= fDataRow.Data.Count)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Field")));
            }

			// Copies the keys on every read to index them by position. The order is the
			// dictionary's enumeration order, and a changed row between calls can change what a
			// position returns.
			string[] keys = new string[fDataRow.Data.Count];
			fDataRow.Data.Keys.CopyTo(keys, 0);

            return keys[fCurrentIndex];
        }

        /// <summary>
        /// Move to next element in enumeration.
        /// </summary>
        /// <returns>
        /// True if another element exists, false otherwise.
        /// </returns>
        protected override bool InternalMoveNext()
        {
            // Pre-increment: the first call moves from -1 to 0. Once past the end, the index keeps
            // growing on later calls.
            if (++fCurrentIndex < fDataRow.Data.Count)
                return true;

            return false;
        }

        /// <summary>
        /// Reset current enumeration.
        /// MoveNext must be called first to initialize a new enumeration.
        /// </summary>
        protected override void InternalReset()
        {
            fCurrentIndex = -1;
        }

        /// <summary>
        /// Get the string representing the field name of the current data element.
        /// </summary>
        public string Current
        {
            get { return InternalGetCurrent() as string; }
        }
    }
}
