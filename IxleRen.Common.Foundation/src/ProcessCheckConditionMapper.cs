/*
 * Supplies the fixed metadata for the condition activity of the process system: the runtime class
 * it maps to, the short name "checkcondition", the label "Condition" and its object type. The
 * property collection is read from a static field shared by every instance.
 */
using System.ComponentModel;


using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessCheckConditionMapper : AbstractProcessSystemMapper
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
				return "IxleRen.Runtime.ProcessSystem.ConditionActivity";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "checkcondition";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Condition";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.ConditionActivity;
			}
		}
		#endregion
	}
}
