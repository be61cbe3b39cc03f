namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Base of the character scanners: a text buffer and a read position that moves one
    /// character at a time.
    /// </summary>
    public abstract class StringParser
    {
        internal string fBuffer = string.Empty;
        internal int fPosition;

        protected StringParser() { }

        /// <summary>
        /// The text being scanned.
        /// </summary>
        protected string InternalBuffer
        {
            get { return fBuffer; }
            set { fBuffer = value; }
        }

        /// <summary>
        /// Index of the current character in the buffer.
        /// </summary>
        protected int InternalPosition
        {
            get { return fPosition; }
            set { fPosition = value; }
        }

        /// <summary>
        /// True when the position has passed the last character.
        /// </summary>
        protected bool Ready
        {
            get { return fPosition >= fBuffer.Length; }
        }

        /// <summary>
        /// The character at the position, or '\0' at the end of the buffer.
        /// </summary>
        protected char CurrChar
        {
            get { return Ready ? '\0' : fBuffer[fPosition]; }
        }

        /// <summary>
        /// The character after the current one, or '\0' when there is none.
        /// </summary>
        protected char NextCharPreview
        {
            get { return fPosition + 1 < fBuffer.Length ? fBuffer[fPosition + 1] : '\0'; }
        }

        protected void GotoNextChar()
        {
            if (!Ready)
                fPosition++;
        }
    }
}
