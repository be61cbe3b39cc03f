/*
 * Extends the stack context with an optional current document, which can be given at construction
 * or set later. Reading CurrentDocument throws InvalidOperationException while no document is set,
 * so callers should test HasDocument first. The interface members are implemented explicitly and
 * forward to the public properties, so both paths behave the same.
 */
using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    public class OdinStackDocumentContext : OdinStackContext, IOdinStackDocumentContext
    {
        /// <summary>
        /// This field is null until a document is supplied, and null is how its absence is marked.
        /// </summary>
        private IOdinDocument fCurrentDocument;

        public OdinStackDocumentContext()
        {
        }

        public OdinStackDocumentContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            : base(stack, envelope, job)
        {
        }

        public OdinStackDocumentContext(IOdinDocument document, IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            : base(stack, envelope, job)
        { 
            fCurrentDocument = document;
        }

        #region IOdinStackDocumentContext Members

        /// <summary>
        /// Forwards to the public property, so reading through the interface also throws when no
        /// document is set.
        /// </summary>
        IOdinDocument IOdinStackDocumentContext.CurrentDocument
        {
            get { return CurrentDocument; }
        }

        bool IOdinStackDocumentContext.HasDocument
        {
            get { return HasDocument; }
        }

        #endregion

        #region Public Properties

        public IOdinDocument CurrentDocument
        {
            get 
            {
                // Failing here stops a null document from reaching code further on, where it would
                // fail less clearly.
                if (fCurrentDocument == null)
                {
                    throw new InvalidOperationException(SR.ContextErrorNoDocumentAvailable);
                }
                return fCurrentDocument; 
            }
            set
            {
                // No null check is made on set, so assigning null returns the context to the
                // no-document state, and HasDocument then becomes false.
                fCurrentDocument = value;
            }
        }

        public bool HasDocument
        {
            get { return (fCurrentDocument != null); }
        }

        #endregion Public Properties
    }
}
