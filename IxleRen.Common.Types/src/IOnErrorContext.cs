using System;

namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// This is the interface that is used by scripting extension while running XML
    /// path elements. The XML path using this interface is located in the <c>"MS/VXP/"</c>
    /// namespace.
    /// </summary>
    /// <remarks>
    /// This is the interface that is used by scripting extension while running XML
    /// path elements. The XML path using this interface is located in the <c>"MS/VXP/"</c>
    /// namespace.
    /// </remarks>
    public interface IOnErrorContext {
        
        /// <summary>
        /// Get or set the last system error message.
        /// </summary>
        /// <value><b>String</b>: Das Properties Get returns the last system error message.<para/><b>String</b>: Das Properties Let sets the last system error message.</value>
        string LastErrorMessage { get; set; }
    }
}
