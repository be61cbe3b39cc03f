using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// This class represents the ObjectMapper for the monitoring service components.
    /// </summary>
    public class ComponentMwsActivityStatus : AbstractComponentMapper
    {
        /// <summary>
        /// Gets the Odin component type.
        /// </summary>
		public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.MwsActivityStatus; }
        }

        /// <summary>
        /// Gets the component name.
        /// </summary>
        public override string SimpleName
        {
            get { return "mwsactivitystatus"; }
        }

        /// <summary>
        /// Gets the component display.
        /// </summary>
        public override string DisplayName
        {
            get { return "MwsActivityStatus"; }
        }

        /// <summary>
        /// Gets the assembly-qualified class name.
        /// </summary>
        public override string FullClassName
        {
            // Runtime type that must be found in the IxleRen.MWS.ProcessSystem assembly.
            get { return "IxleRen.MWS.MwsActivityStatus"; }
        }

		/// <summary>
		/// Gets the assembly name.
		/// </summary>
		public override string AssemblyName
		{
			get { return "IxleRen.MWS.ProcessSystem"; }
		}

        /// <summary>
        /// Gets the properrt collection.
        /// </summary>
        public override PropertyDescriptorCollection PropertyCollection
        {
            // The backing field is declared below. The static constructor sets it before this
            // getter can run.
            get { return fPropertyCollection; }
        }

        /// <summary>
        /// Holds the PropertyDescriptorCollection.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ComponentMwsActivityStatus()
        {
            // An empty array yields an empty, non-null collection.
            fPropertyCollection = CreatePropertyDescriptorCollection(
                new IxleRenPropertyDescriptor[] { },
                typeof(ComponentMwsActivityStatus));
        }
    }
}
