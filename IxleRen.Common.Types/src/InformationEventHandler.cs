/*
 * Delegate passing an information type and a value, both untyped as object.
 */
namespace IxleRen.Common.Types
{
    public delegate void InformationEventHandler(object informationType, object informationValue);
}
