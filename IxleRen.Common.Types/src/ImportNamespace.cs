namespace IxleRen.Common.Types
{
    /// <summary>
    /// AllowMultiple lets one target import several namespaces.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class ImportNamespace : System.Attribute
    {
        private string fNameSpace;
        private string fAssemblyName;
        private bool fInGAC;

        /// <summary>
        /// Gets or sets the name space.
        /// </summary>
        /// <value>The name space.</value>
        public string NameSpace
        {
            get { return fNameSpace; }
            set { fNameSpace = value; }
        }


        /// <summary>
        /// Gets or sets the name of the assembly.
        /// </summary>
        /// <value>The name of the assembly.</value>
        public string AssemblyName
        {
            get { return fAssemblyName; }
            set { fAssemblyName = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [in GAC].
        /// </summary>
        /// <value><c>true</c> if [in GAC]; otherwise, <c>false</c>.</value>
        public bool InGAC
        {
            get { return fInGAC; }
            set { fInGAC = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ImportNamespace"/> class.
        /// </summary>
        /// <param name="nameSpace">The name space.</param>
        public ImportNamespace(string nameSpace)
        {
        	// AssemblyName stays null and InGAC false unless a longer constructor or the setters
        	// supply them.
        	fNameSpace = nameSpace;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ImportNamespace"/> class.
        /// </summary>
        /// <param name="nameSpace">The name space.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        public ImportNamespace(string nameSpace, string assemblyName): this(nameSpace)
        {
            fAssemblyName = assemblyName;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ImportNamespace"/> class.
        /// </summary>
        /// <param name="nameSpace">The name space.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="inGAC">if set to <c>true</c> the assembly will be taken out of the GlobalAssemblyCache.</param>
        public ImportNamespace(string nameSpace, string assemblyName, bool inGAC): this(nameSpace,assemblyName)
        {
            // The chained constructors run first, so the namespace and assembly name are already
            // set when the GAC flag is stored.
            fInGAC = inGAC;
        }
    }
}
