namespace IxleRen.Common.Types
{

    /// <summary>
    /// Defines the interface for the the Script function library Distribution
    /// </summary>
    public interface IDistribution
    {
        

        /// <summary>
        /// Distributes the Stack
        /// </summary>
        /// <returns>Success</returns>
        string DistributeStack();
    }
}
