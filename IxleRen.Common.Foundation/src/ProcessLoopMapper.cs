/*
 * Supplies the fixed metadata for the loop activity of the process system: the runtime class it
 * maps to, the short name "loop", the label "Loop" and the Loop object type. The property
 * collection is read from a static field shared by every instance.
 */
using System.ComponentModel;


using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessLoopMapper : AbstractProcessSystemMapper
	{
		private static PropertyDescriptorCollection fPropertyCollection;

		#region [ Properties ]

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override string FullClassName
		{
			get
			{
				return "IxleRen.Runtime.ProcessSystem.LoopActivity";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "loop";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Loop";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.Loop;
			}
		}
		#endregion
	}
}
