/*
 * Maps alias-table values, supplying their object type and simple name and declaring that they
 * cannot have persisted children.
 */
using System.ComponentModel;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	internal class AliasTableValueMapper : AbstractORMapper
    {
        private static readonly PropertyDescriptorCollection fPropertyCollection;

        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.AliasTableValuePersistent; }
        }

        public override string SimpleName
        {
            get { return "aliastablevalue"; }
        }

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}
    }
}
