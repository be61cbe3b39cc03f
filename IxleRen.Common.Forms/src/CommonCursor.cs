using System;
using System.Windows.Forms;

namespace IxleRen.Common.Forms
{
    /// <summary>
    /// Shows the wait cursor until the returned object is disposed.
    /// </summary>
    public static class CommonCursor
    {
        public static IDisposable WaitCursor
        {
            // Every get sets the cursor and returns a new scope, so the property belongs in a
            // using block.
            get { return new CursorScope(Cursors.WaitCursor); }
        }

        private sealed class CursorScope : IDisposable
        {
            private readonly Cursor fPrevious;

            public CursorScope(Cursor cursor)
            {
                fPrevious = Cursor.Current;
                Cursor.Current = cursor;
            }

            public void Dispose()
            {
                // The cursor from before the scope comes back, so nested scopes restore in reverse
                // order.
                Cursor.Current = fPrevious;
            }
        }
    }
}
