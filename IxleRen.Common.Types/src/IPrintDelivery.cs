namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Same signature as IElectronicDelivery.DeliverCommunication, so one class implementing both
    /// shares a single method unless one is implemented explicitly.
    /// </summary>
    public interface IPrintDelivery {
        
        /// <summary>
        /// The DeliverCommunication function is the main (event) method that will be called
        /// by Calvetro Server ECM-O Services to do the (physical) print delivery for an electronic
        /// communication.
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Returns True, if the execution has been successful. Otherwise
        /// returns False.
        /// </returns>
        bool DeliverCommunication();
    }
}
