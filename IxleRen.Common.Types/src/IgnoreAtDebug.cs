namespace IxleRen.Common.Types
{
    /// <summary>
    /// Marker attribute with no state; only its presence on a target matters.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class IgnoreAtDebug : System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IgnoreAtDebug"/> class.
        /// </summary>
    	public IgnoreAtDebug()
        {}
    }
}
