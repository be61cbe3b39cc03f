/*
 * Declares a handler type and an interface for raising Odin exception error events.
 */
namespace IxleRen.Odin.Types
{
    public delegate void OdinExceptionErrorEventHandler(
        object sender,
        OdinExceptionErrorEventArgs e);

    public interface IOdinExceptionErrorEvent
    {
        event OdinExceptionErrorEventHandler Error;
    }
}
