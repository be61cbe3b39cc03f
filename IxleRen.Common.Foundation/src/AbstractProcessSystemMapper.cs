using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper base for process-system types; their runtime classes load from the
	/// IxleRen.Runtime.ProcessSystem assembly.
	/// </summary>
	public abstract class AbstractProcessSystemMapper : AbstractORMapper
	{
		public override string AssemblyName
		{
			get { return "IxleRen.Runtime.ProcessSystem"; }
		}

		protected override string[] GetAssembliesToReference()
		{
			// Appends the process-system DLL to whatever the base mapper already references.
			return ArrayUtils.Concat(base.GetAssembliesToReference(),
				new string[] { "IxleRen.Runtime.ProcessSystem.dll" });
		}
	}
}
