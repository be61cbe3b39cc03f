using System;
namespace IxleRen.Common.Types
{
    /// <summary>
    /// Supported Activity Attribute.
    /// Mark a Context to indicate which kind of Activities can be embedded
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SupportedComplexActivityAttribute : Attribute
    {
	    private ProcessComplexObjectType fObjectType;
	    private string fLabel;
	    private string fImageName;
	    private int fMaxActivityCount;


        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public ProcessComplexObjectType ObjectType
        {
		    get { return this.fObjectType; }
		    set { this.fObjectType = value; }
	    }


        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get { return fLabel; }
            set { fLabel = value; }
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
            get { return fMaxActivityCount; }
            set { fMaxActivityCount = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComplexActivityAttribute"/> class.
        /// </summary>
        public SupportedComplexActivityAttribute()
        {
            fObjectType = ProcessComplexObjectType.Abstract;
            // Uses the raw enum name as the label; the constructors taking an image name use
            // SR.Keys instead.
            fLabel = fObjectType.ToString();
            fImageName = "unknown.bmp";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComplexActivityAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        public SupportedComplexActivityAttribute(ProcessComplexObjectType partner)
        {
            fObjectType = partner;
            fLabel = fObjectType.ToString();
            fImageName = "unknown.bmp";
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComplexActivityAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <param name="imageName">Name of the image.</param>
        public SupportedComplexActivityAttribute(ProcessComplexObjectType partner, string imageName)
        {
            fObjectType = partner;
            // The label comes from the resource lookup keyed by the enum name.
            fLabel = SR.Keys.GetString(fObjectType.ToString());
            fMaxActivityCount = 0;
            // A null or empty image name falls back to "unknown.bmp".
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "unknown.bmp";
            }
            fImageName = imageName;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedComplexActivityAttribute"/> class.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <param name="maximumCount">The maximum count.</param>
        /// <param name="imageName">Name of the image.</param>
        public SupportedComplexActivityAttribute(ProcessComplexObjectType partner, int maximumCount, string imageName)
        {
            fObjectType = partner;
            fLabel = SR.Keys.GetString(fObjectType.ToString());
            fMaxActivityCount = maximumCount;
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "unknown.bmp";
            }
            fImageName = imageName;
        }
    }
}
