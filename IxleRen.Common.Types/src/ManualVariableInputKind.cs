/*
 * Three input modes with the implicit values 0, 1 and 2.
 */
namespace IxleRen.Common.Types
{
    public enum ManualVariableInputKind
    {
        None,
        Always,
        DataConditional,
    }
}
