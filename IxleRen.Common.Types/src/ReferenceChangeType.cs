/*
 * AddOrModified aliases CreateOrUpdate, so both equal 1.
 */
namespace IxleRen.Common.Types
{
    public enum ReferenceChangeType
    {
        None,
        CreateOrUpdate,
        Remove,
        AddOrModified = CreateOrUpdate
    }
}
