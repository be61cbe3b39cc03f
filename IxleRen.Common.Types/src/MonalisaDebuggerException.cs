/*
 * A separate SystemException subtype with the usual message, inner-exception and serialization
 * constructors, so that callers can catch it on its own.
 */
#region Usings

using System;
using System.Runtime.Serialization;

#endregion Usings

namespace IxleRen.Common.Types
{
    [Serializable]
    public class MonalisaDebuggerException : SystemException
    {
        public MonalisaDebuggerException()
        {
        }

        public MonalisaDebuggerException(string text) : base(text)
        {            
        }

        public MonalisaDebuggerException(string text, Exception innerException) : base(text, innerException)
        {            
        }

        protected MonalisaDebuggerException(SerializationInfo info, StreamingContext context) 
        : base(info, context)
        {}        
    }
}
