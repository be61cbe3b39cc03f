/*
 * Supplies the fixed metadata for the invoke-script activity of the process system: the runtime
 * class it maps to, the short name "invokescript", the label "Script" and its object type. The
 * property collection is read from a static field shared by every instance.
 */
using System.ComponentModel;


using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessInvokeScriptMapper : AbstractProcessSystemMapper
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
				return "IxleRen.Runtime.ProcessSystem.InvokeScriptActivity";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "invokescript";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Script";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.InvokeScriptActivity;
			}
		}
		#endregion
	}
}
