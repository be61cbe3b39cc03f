namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Same shape as IApplication: a trace directory plus one bool entry point.
    /// IApplication.ProcessRequest is documented to follow CommunicateCorrespondence.
    /// </summary>
    public interface ICommunication {
        
        /// <summary>
        /// Gets the directory for trace files.
        /// </summary>
        /// <value><b>String</b>: Returns the trace directory.</value>
        string TraceDirectory { get; }
        
        /// <summary>
        /// The CommunicateCorrespondence function is the (event-)method that will be called
        /// by Calvetro Server AR Services to communicate a correspondence.
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Returns True, if the Communication's execution has been
        /// successful. Otherwise returns False.
        /// </returns>
        /// <remarks>
        /// The CommunicateCorrespondence function is the (event-)method that will be called
        /// by Calvetro Server AR Services to communicate a correspondence.
        /// </remarks>
        bool CommunicateCorrespondence();
    }
}
