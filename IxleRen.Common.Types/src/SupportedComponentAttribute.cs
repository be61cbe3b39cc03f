namespace IxleRen.Common.Types
{

    /// <summary>
    /// Supported Component Attribute.
    /// Mark a Context to indicate which Components could be embedded
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class SupportedComponentAttribute : System.Attribute
    {
        private IxleRenComponentType fComponentType;
        private string fImageName;
        private int fMaxComponentCount;
        /// <summary>
        /// Gets or sets the type of the component.
        /// </summary>
        /// <value>The type of the component.</value>
        public IxleRenComponentType ComponentType
        {
            get { return fComponentType; }
            set { fComponentType = value; }
        }
        /// <summary>
        /// Gets or sets the name of the image.
        /// </summary>
        /// <value>The name of the image.</value>
        public string ImageName
        {
            get { return fImageName; }
            set { fImageName = value; }
        }
        /// <summary>
        /// Gets or sets the maximum count of components embedded in one scope.
        /// Setting this value to 1 you'll get the one and only usage pattern.
        /// </summary>
        /// <value>The maximum count.</value>
        public int MaximumCount
        {
            get { return fMaxComponentCount; }
            set { fMaxComponentCount = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComponentAttribute"/> class.
        /// </summary>
        public SupportedComponentAttribute()
        {
            // This constructor leaves MaximumCount at 0.
            fComponentType = IxleRenComponentType.Unknown;
            fImageName = "component_yellow.bmp";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComponentAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        public SupportedComponentAttribute(IxleRenComponentType partner)
        {
            fComponentType = partner;
            fImageName = "component_yellow.bmp";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComponentAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <param name="imageName">Name of the image.</param>
        public SupportedComponentAttribute(IxleRenComponentType partner, string imageName)
        {
            fComponentType = partner;
            // A null or empty name falls back to the same default image as the other constructors.
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "component_yellow.bmp";
            }
            fImageName = imageName;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComponentAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <param name="maximumCount">The maximum count.</param>
        public SupportedComponentAttribute(IxleRenComponentType partner, int maximumCount)
        {
            fComponentType = partner;
            // 1 gives a single-instance component per scope; the constructors without a count
            // leave it at 0.
            fMaxComponentCount = maximumCount;
            fImageName = "component_yellow.bmp";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComponentAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <param name="maximumCount">The maximum count.</param>
        /// <param name="imageName">Name of the image.</param>
        public SupportedComponentAttribute(IxleRenComponentType partner, int maximumCount, string imageName)
        {
            fComponentType = partner;
            fMaxComponentCount = maximumCount;
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "component_yellow.bmp";
            }
            fImageName = imageName;
        }
    }
}
