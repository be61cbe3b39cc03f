using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper for Variable Object Definitions.
    /// </summary>
    public class ComponentVariableObjectDefinitionMapper : AbstractComponentMapper
    {
        /// <summary>
        /// Nothing shown assigns this field, so PropertyCollection returns null unless it is set
        /// elsewhere.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;

        /// <summary>
        /// Gets the IxleRen Component Type.
        /// </summary>
        public override IxleRenComponentType IxleRenComponentType
		{
			get{return IxleRenComponentType.VariableObjectDefinition;}
		}
        
        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
		public override string SimpleName
		{
			get
			{
                return "variableobject";
			}
		}

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
		public override string DisplayName
		{
			get
			{
                return "VariableObject";
			}
		}


        /// <summary>
        /// Gets the runtime object C# class name.
        /// </summary>
		public override string FullClassName
		{
			// The runtime class lives in the Types assembly, so AssemblyName below points there
			// rather than to the text system assembly.
			get{return "IxleRen.Calvetro.TextSystem.Types.VariableObjectDefinition";}
		}

        /// <summary>
        /// Gets the Assembly, in which this Mapper resides.
        /// </summary>
		public override string AssemblyName
		{
			// Must name the assembly that holds FullClassName; the two change together.
			get{return "IxleRen.Calvetro.TextSystem.Types";}
		}

        /// <summary>
        /// Gets the properties.
        /// </summary>
		/// <returns></returns>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get{ return fPropertyCollection; }
		}



	}
}
