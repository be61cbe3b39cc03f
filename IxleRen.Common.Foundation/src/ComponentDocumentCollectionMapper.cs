using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper for Document Groups.
    /// </summary>
    public class ComponentDocumentCollectionMapper : AbstractTextComponentMapper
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
            // The component type is TextDocumentCollectionManager, while SimpleName and the class
            // summary speak of document collections and groups; lookups go by these returned
            // values.
            get { return IxleRenComponentType.TextDocumentCollectionManager; }
        }

        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
        public override string SimpleName
        {
            get
            {
                return "documentcollection";
            }
        }

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "DocumentCollectionManager";
            }
        }


        /// <summary>
        /// Gets the runtime object C# class name.
        /// </summary>
        public override string FullClassName
        {
            get { return "IxleRen.Calvetro.TextSystem.TextDocumentCollectionManager"; }
        }

        /// <summary>
        /// Gets the Assembly, in which this Mapper resides.
        /// </summary>
        public override string AssemblyName
        {
            // Holds the TextDocumentCollectionManager class named in FullClassName; the two must
            // stay consistent.
            get { return "IxleRen.Calvetro.TextSystem"; }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }
	}
}
