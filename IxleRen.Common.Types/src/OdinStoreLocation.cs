/*
 * Numbering starts at 1, so LocalMachine is 2 and 0 has no name.
 */
namespace IxleRen.Common.Types
{
    public enum OdinStoreLocation
    {
        CurrentUser = 1,

        LocalMachine
    }
}
