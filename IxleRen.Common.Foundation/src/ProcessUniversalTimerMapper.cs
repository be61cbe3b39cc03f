/*
 * Supplies the fixed metadata for the universal timer event of the process system: the runtime
 * class it maps to, the short name "universaltimer", the label "Timer" and its object type. The
 * property collection is read from a static field shared by every instance.
 */
using System.ComponentModel;


using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessUniversalTimerMapper : AbstractProcessSystemMapper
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
				return "IxleRen.Runtime.ProcessSystem.UniversalTimerEvent";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "universaltimer";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Timer";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.UniversalTimerEvent;
			}
		}
		#endregion
	}
}
