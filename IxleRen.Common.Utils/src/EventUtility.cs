using System;
using System.Reflection;

namespace IxleRen.Common.Utils
{
  /// <summary>
  ///  The listtener might throw an exception typically when the form the listener belongs to
  ///  has been closed. The exception will stop all notification. And when is just one used to invoke the 
  ///  event delegate.
  /// </summary>
  public static class EventUtility
  {
    #region Public methods

    /// <summary>
    /// Raises an event, udes delegate.GetInvocationList for invoking multiples listenners
    /// By default it throws all exceptions, unless the second paramater is set as true
    /// </summary>
    public static void RaiseEvent(Delegate source, bool ignoreExceptions, params object[] arguments)
    {
      if (source == null)
      {
        return;
      }

      // Each listener is invoked separately, so with ignoreExceptions a failing listener does not
      // stop the later ones. Without it, the first failure stops the rest.
      Delegate[] listeners = source.GetInvocationList();
      foreach (Delegate listener in listeners)
      {
        try
        {
          listener.DynamicInvoke(arguments);
        }
        catch (TargetInvocationException ex)
        {
          // DynamicInvoke wraps listener exceptions, and GetBaseException rethrows the innermost
          // one. Argument mismatch errors are not caught and always propagate.
          if (!ignoreExceptions)
          {
            throw ex.GetBaseException();
          }
        }
      }
    }
    #endregion
  }
}
