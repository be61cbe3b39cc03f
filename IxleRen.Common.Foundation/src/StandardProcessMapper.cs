/*
 * Describes the standard process type on top of AbstractProcessMapper. It supplies the runtime
 * class name, the XML element name, the display name and the object type, and turns off the
 * generated get stored procedure. The class is sealed, so these values cannot be overridden
 * further.
 */
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	public sealed class StandardProcessMapper : AbstractProcessMapper
	{
        
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		// Properties
		//----------------------------------------------------------------
		//
        /// <summary>
        /// (overrides IPropertyDescriptorProviderMapper.PropertyDescriptorCollection)
        /// </summary>
        public override PropertyDescriptorCollection PropertyCollection 
		{
			get
			{ 
				return fPropertyCollection; 
			}
		}
		/// <summary>
        /// (overrides AbstractORMapper.FullClassName)
        /// </summary>
        public override string FullClassName
		{
			get
			{ 
                // The runtime class that standard processes map to.
                return "IxleRen.Runtime.ProcessSystem.Process"; 
			}
		}
		/// <summary>
        /// (overrides AbstractORMapper.SimpleName)
        /// </summary>
        public override string SimpleName
		{
			get
			{ 
				// The XML element name for process objects.
				return "process"; 
			}
		}
		/// <summary>
        /// (overrides AbstractMapper.DisplayName)
        /// </summary>
        public override string DisplayName
		{
			get
			{ 
				return "Process"; 
			}
		}
		/// <summary>
        /// (overrides AbstractORMapper.ObjectType)
        /// </summary>
        public override IxleRenObjectType ObjectType
		{
			get
			{ 
				// Identifies this mapper's type among the repository object types.
				return IxleRenObjectType.StandardProcess; 
			}
		}

		/// <summary>
        /// (overrides AbstractORMapper.CreateGetStoredProcedure)
        /// </summary>
        public override bool CreateGetStoredProcedure
		{
			get
			{
				// Turns off the generated get stored procedure for standard processes.
				return false;
			}
		}
	}
}
