namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// The IApplication interface defines the basic behaviors for a Calvetro Application.
    /// </summary>
    /// <remarks>
    /// The used terminology (ProcessRequest) is only for backwards
    /// compatibility. It follows the the same behavior like the ACommunication interface
    /// method CommunicateCorrespondence(). You can assume that the ProcessRequest is a
    /// Calvetro API version 2 method.
    /// </remarks>
    public interface IApplication {
        
        /// <summary>
        /// Gets the directory for trace files.
        /// </summary>
        /// <value><b>String</b>: the trace directory.</value>
        string TraceDirectory { get; }
        
        /// <summary>
        /// Main method for processing the application program.
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Returns True, if the Communication's execution has been
        /// successful. Otherwise returns False.
        /// </returns>
        bool ProcessRequest();
    }
}
