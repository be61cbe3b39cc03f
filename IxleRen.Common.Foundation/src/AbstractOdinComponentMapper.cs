using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// All ODIN component mappers will inherit from this class
    /// </summary>
    public abstract class AbstractOdinComponentMapper : AbstractComponentMapper
    {
        /// <summary>
        /// This is an override so that all odin component mappers have the needed odin dlls loaded into the mapper for when the return type is set.
        /// </summary>
        protected override string[] GetAssembliesToReference()
        {
            // The base list comes first and the four Odin libraries are appended after it, so
            // every Odin component mapper references them without listing them itself.
            return ArrayUtils.Concat(base.GetAssembliesToReference(), new []{"IxleRen.Odin.Types.dll", "IxleRen.Odin.RuntimeObjects.dll", "IxleRen.Odin.RuntimeComponent.dll", "IxleRen.Odin.Interfaces.dll"});
        }
    }
}
