using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This mapper class is used in the designtime repository package.
	/// Therefore these mappers have to have their design cameleon.
	/// </summary>
	public sealed class MwsProcessMapper : AbstractProcessMapper
	{
		#region "members"
		/// <summary>
		/// This collection is never assigned in this class, so PropertyCollection stays null unless
		/// it is set elsewhere.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion "members"

		#region "Properties"
		/// <summary>
		/// Read only property
		/// gets the propertydescriptors
		/// </summary>
		public override System.ComponentModel.PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		/// <summary>
		/// Read only property
		/// gets the full classname (including namespace)
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.MWS.MwsProcess"; }
		}

		/// <summary>
		/// Read only property
		/// gets the simple name
		/// </summary>
		public override string SimpleName
		{
			get { return "mwsprocess"; }
		}

		/// <summary>
		/// Read only property
		/// gets the display name
		/// </summary>
		public override string DisplayName
		{
			get { return "MwsProcess"; }
		}

		public override string AssemblyName
		{
			get { return "IxleRen.MWS.ProcessSystem"; }
		}

		/// <summary>
		/// Read only property
		/// gets the object type
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.MwsProcess; }
		}


		protected override string[] GetAssembliesToReference()
		{
			// The base list comes first and this type's two assemblies are appended after it.
			return ArrayUtils.Concat(
				base.GetAssembliesToReference(), new string[]
				{
					"IxleRen.MWS.Types.dll",
					"IxleRen.MWS.ProcessSystem.dll"
				}
			);
		}

		public override bool CreateGetStoredProcedure
		{
			// This type needs no generated get procedure.
			get { return false; }
		}
		#endregion "Properties"

	}
}
