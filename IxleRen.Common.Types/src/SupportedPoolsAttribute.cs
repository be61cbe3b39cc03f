namespace IxleRen.Common.Types
{
    /// <summary>
    /// Supported Pools Attribute.
    /// Mark a Context to indicate which Pools should be displayed
    /// </summary>
    public class SupportedPoolsAttribute : System.Attribute
    {
        private string fSupportedPools;
        private const string fConst_CalvetroUserPool = "MODUSUSER";

        /// <summary>
        /// Gets or sets the supported pools.
        /// </summary>
        /// <value>The supported pools.</value>
        public string SupportedPools
        {
            get { return fSupportedPools; }
            set { fSupportedPools = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedPoolsAttribute"/> class.
        /// </summary>
        public SupportedPoolsAttribute()
        {
            // The parameterless form lists no pools at all, not even the user pool that the other
            // constructor always adds.
            fSupportedPools = string.Empty;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedPoolsAttribute"/> class.
        /// </summary>
        /// <param name="supportedPools">The supported pools.</param>
        public SupportedPoolsAttribute(string supportedPools): this()
        {
            // The user pool is always appended: "A,B" becomes "A,B,MODUSUSER" and empty input
            // becomes "MODUSUSER". A list that already names it gets it twice.
            if (string.IsNullOrEmpty(supportedPools)) {
                fSupportedPools = fConst_CalvetroUserPool;
            } else {
                fSupportedPools = supportedPools + "," + fConst_CalvetroUserPool;
            }
        }

    }
}
