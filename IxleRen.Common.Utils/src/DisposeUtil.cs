using System;

namespace IxleRen.Common.Utils
{  
  /// <summary>
  /// Null-tolerant disposal helpers, for fields that may never have been assigned.
  /// </summary>
  public static class DisposeUtil
  {
    #region Interface implementation

    #region Public Methods
    
    /// <summary>
    /// Dispose object if neither null.
    /// </summary>
    /// <param name="obj">The object.</param>
		public static void DisposeIfNotNull(IDisposable obj)
    {
      if (obj != null)
      {
        obj.Dispose();
      }
    }

		/// <summary>
		/// Dispose the object if it implements <c>IDisposable</c>.
		/// </summary>
		/// <param name="obj">Object to be disposed.</param>
		public static void DisposeIfDisposable(Object obj)
    {
			if (obj != null)
			{
				// Objects that do not implement IDisposable are skipped, as is null.
				IDisposable disposableObj = obj as IDisposable;
				if (disposableObj != null)
				{
					disposableObj.Dispose();
				}
			}
    }
		#endregion
		#endregion
	}
}
