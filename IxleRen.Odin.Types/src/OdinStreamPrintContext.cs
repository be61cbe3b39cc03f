/*
 * Gives the print stage a context type of its own by implementing IOdinStreamPrintContext on top
 * of the document context. It adds no members, and its constructors forward their arguments
 * unchanged.
 */
using IxleRen.Common.Types;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.Types
{
    public class OdinStreamPrintContext : OdinStackDocumentContext, IOdinStreamPrintContext
    {
        public OdinStreamPrintContext()
        {
        }

        public OdinStreamPrintContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            : base(stack, envelope, job)
        {
        }
        
        public OdinStreamPrintContext(IOdinDocument document, IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
            : base(document, stack, envelope, job)
        { 
        }
    }
}
