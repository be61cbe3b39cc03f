/*
 * Extends the stack context with an optional stream that can be supplied only through the
 * constructor. Unlike the document context, reading Stream when none is set simply returns null
 * rather than throwing, and HasStream reports which case holds.
 */
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    public class OdinStreamContext : OdinStackContext, IOdinStreamContext
    {
        private IOdinStream fStream;

        public OdinStreamContext()
        {
        }

        public OdinStreamContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            : base(stack, envelope, job)
        {
        }

        public OdinStreamContext(IOdinStream stream, IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            :base(stack, envelope, job)
        {
            fStream = stream;
        }

        #region Public Properties

        public IOdinStream Stream
        {
            // There is no setter, so the stream is fixed once the object is built.
            get { return fStream; }
        }

        public bool HasStream
        {
            get { return (fStream != null); }
        }

        #endregion Public Properties

    }
}
