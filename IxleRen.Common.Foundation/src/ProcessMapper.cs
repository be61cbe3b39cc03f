/*
 * Supplies the fixed metadata for a whole process, on AbstractProcessMapper: the runtime class it
 * maps to, the short name "process", the label "Process" and the RuntimeProcess object type. The
 * property collection comes from a static field.
 */
using System.ComponentModel;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessMapper : AbstractProcessMapper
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
				return "IxleRen.Runtime.ProcessSystem.Process";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "process";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Process";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.RuntimeProcess;
			}
		}

		#endregion
	}
}
