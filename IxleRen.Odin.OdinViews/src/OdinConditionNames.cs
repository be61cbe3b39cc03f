/*
 * Holds the default condition name as a shared constant string.
 */
namespace IxleRen.Odin.OdinViews
{
    internal static class OdinConditionNames
    {
        public const string Default = "default";
    }
}
