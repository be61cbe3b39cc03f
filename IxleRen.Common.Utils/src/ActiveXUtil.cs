using System;
using System.IO;


namespace IxleRen.Common.Utils
{
    /// <summary>
    /// A static class to help register and unregister ActiveX dll 
    /// </summary>
    public sealed class ActiveXUtil
    {
        #region Public Methods

        /// <summary>
        /// Registers the activeX server, so it could be consumed by .net app
        /// </summary>
        /// <param name="fileName">ActiveX Server dll name including the full path.</param>
        public static void RegisterActiveXServer(string fileName)
        {
            // The file check runs before DllRegServer is built, so a missing path surfaces as
            // InvalidOperationException carrying the path in its message, not as a failure from
            // the registration call.
            if (!File.Exists(fileName))
            {
                throw new InvalidOperationException(SR.DllNotExists(fileName));
            }

            DllRegServer dllRegServer = new DllRegServer(fileName);
            dllRegServer.Register();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Private constructor to prevent them to be instantiated, since there are only static methods in this class
        /// </summary>
        private ActiveXUtil()
        {
        }

        /// <summary>
        /// Unregisters the ActiveX server 
        /// </summary>
        /// <param name="fileName">ActiveX Server dll name including the full path.</param>
        public static void UnRegisterActiveXServer(string fileName)
        {
            // Unregistering also needs the file on disk, so a dll that was already deleted cannot
            // be unregistered through this method.
            if (!File.Exists(fileName))
            {
                throw new InvalidOperationException(SR.DllNotExists(fileName));
            }

            DllRegServer dllRegServer = new DllRegServer(fileName);
            dllRegServer.UnRegister();
        }


        #endregion
    }
}
