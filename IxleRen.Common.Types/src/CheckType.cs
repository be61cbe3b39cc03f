/*
 * Three check modes stored as a short, with First as 0.
 */
namespace IxleRen.Common.Types
{
    public enum CheckType : short
    {
        First = 0,
        Any = 1,
        BasedOnCondition = 2
    }
}
