namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// Defines contracts for modules that are capable to do text serialization and deserialization operations
    /// </summary>
    public interface IComplexTypeSerializer {
        
        /// <summary>
        /// Serialize the state of the instance.
        /// </summary>
        /// <returns>
        /// The serialized values in a string.
        /// </returns>
        string Serialize();
        
        /// <summary>
        /// Deserialize the instance state coming from <paramref name="serializedValues"/>
        /// </summary>
        /// <param name="serializedValues">
        /// The state to put into the instance.
        /// </param>
        /// <returns>
        /// A new instance with the state of <paramref name="serializedValues"/>
        /// </returns>
        object Deserialize(string serializedValues);
    }
}
