namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Same shape as IPrintDelivery: one DeliverCommunication returning bool. Because the
    /// signatures are identical, a class implementing both interfaces shares one method for both
    /// unless it implements one of them explicitly.
    /// </summary>
    public interface IElectronicDelivery {
        
        /// <summary>
        /// The DeliverCommunication function is the main (event) method that will be called
        /// by Calvetro Server ECM-O Services to do the electronic delivery for an electronic
        /// communication. This includes only the Qualified-, Certified Electronic Delivery.
        /// This does not include the Simple Electronic Delivery.
        /// </summary>
        /// <returns>
        /// <b>Boolean</b>: Returns True, if the execution has been successful. Otherwise
        /// returns False.
        /// </returns>
        /// <remarks>
        /// The <c>DeliverCommunication</c> shall execute the following actions:
        /// <list type="number">
        /// <item>
        /// <c>Get repository of the electronic delivery method;</c>
        /// </item>
        /// <item>
        /// <c>Get down link for call back function;</c>
        /// </item>
        /// <item>
        /// <c>Create configuration for debugging;</c>
        /// </item>
        /// <item>
        /// <c>Get name of the outbound XML file;</c>
        /// </item>
        /// <item>
        /// <c>Check if the outbound XML file exists;</c>
        /// </item>
        /// <item>
        /// <c>Get information about archive and expected call back;</c>
        /// </item>
        /// <item>
        /// <c>Remove all unsent data objects;</c>
        /// </item>
        /// <item>
        /// <c>Set document bundle and color profile information;</c>
        /// </item>
        /// <item>
        /// <c>Read XML File;</c>
        /// </item>
        /// <item>
        /// <c>Create temp directory;</c>
        /// </item><item>
        /// <c>Create archive folder;</c>
        /// </item>
        /// </list>
        /// </remarks>
        bool DeliverCommunication();
    }
}
