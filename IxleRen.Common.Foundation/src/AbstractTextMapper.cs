using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Base mapper for objects of the text system.
    /// </summary>
    public abstract class AbstractTextMapper : AbstractORMapper
    {
        /// <summary>
        /// Gets the Assembly, in which the runtime object is located.
        /// </summary>
        public override string AssemblyName
        {
            // Every text system mapper deriving from this class loads its runtime type from this
            // assembly unless it overrides AssemblyName.
            get { return "IxleRen.Calvetro.TextSystem"; }
        }

        /// <summary>
        /// Gets the assemblies to reference.
        /// </summary>
        /// <returns></returns>
        protected override string[] GetAssembliesToReference()
        {
            // Three text system assemblies are appended after the base list for every derived
            // mapper.
            return ArrayUtils.Concat(new string[][] { base.GetAssembliesToReference(), new string[] { "IxleRen.Calvetro.TextSystem.dll", "IxleRen.Calvetro.TextSystem.Types.dll", "IxleRen.MWS.Types.dll" } });
        }
    }
}
