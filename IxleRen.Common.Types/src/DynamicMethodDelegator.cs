/*
 * Delegate type for a method that takes one object target and returns nothing.
 */
namespace IxleRen.Common.Types
{
    public delegate void DynamicMethodDelegate(object target);
}
