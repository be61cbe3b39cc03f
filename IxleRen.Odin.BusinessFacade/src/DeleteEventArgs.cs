/*
 * Carries an IOdinDbTaskContext as event data for a delete notification; the constructor sets it,
 * and the public setter can replace it later.
 */
using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.BusinessFacade
{
    public class DeleteEventArgs : EventArgs
    {
        private IOdinDbTaskContext fContext;
        public DeleteEventArgs(IOdinDbTaskContext context)
        {
            Context = context;
        }

        public IOdinDbTaskContext Context
        {
            get { return fContext; }
            set { fContext = value; }
        }
    }
}
