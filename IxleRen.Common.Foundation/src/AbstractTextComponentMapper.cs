/*
 * Extends the reference list of AbstractComponentMapper with the text-system, text-system types
 * and MWS types assemblies, for mappers of text components.
 */
using IxleRen.Common.Utils;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public abstract class AbstractTextComponentMapper : AbstractComponentMapper
	{
		protected override string[] GetAssembliesToReference()
		{
            return ArrayUtils.Concat(base.GetAssembliesToReference(), new string[] {  "IxleRen.Calvetro.TextSystem.dll", "IxleRen.Calvetro.TextSystem.Types.dll", "IxleRen.MWS.Types.dll" });
		}
   	}
}
