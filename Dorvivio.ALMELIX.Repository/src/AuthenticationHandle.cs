namespace Dorvivio.ALMELIX.Repository
{
    using System;

    /// <summary>
    /// A logged-on session of the native repository, locked for the duration of one request.
    /// </summary>
    public sealed class AuthenticationHandle : IDisposable
    {
        private IntPtr session;

        private readonly string organization;

        /// <summary>
        /// Locks the session the id names; an unknown or ended session is refused as unauthorized.
        /// </summary>
        public AuthenticationHandle(string sessionId)
        {
            Native.HandleError(NativeMethods.LockAuthenticatedSessionWithOrganization(sessionId, out session, out organization));
            SessionId = sessionId;
        }

        public string Organization
        {
            get { return organization; }
        }

        internal string SessionId { get; private set; }

        internal IntPtr Session
        {
            get { return session; }
        }

        /// <summary>
        /// Logs on to the organization. Wrong credentials come back as a result with a non-zero
        /// code and no session id, not as an exception.
        /// </summary>
        public static AuthenticationResult LogOn(string organization, string user, string password, bool interactive, bool sso, string userAgent)
        {
            uint code;
            IntPtr message;
            string key;
            Native.HandleError(NativeMethods.AuthenticationLogin(user, organization, password, interactive, sso, out code, out message, out key));
            return new AuthenticationResult((int)code, key, Native.ReadMessage(message));
        }

        public static void LogOff(string sessionId)
        {
            Native.HandleError(NativeMethods.AuthenticationLogout(sessionId));
        }

        public void Dispose()
        {
            if (session != IntPtr.Zero)
            {
                IntPtr released = session;
                session = IntPtr.Zero;
                Native.HandleError(NativeMethods.ReleaseAuthenticatedSession(released));
            }
        }
    }

    /// <summary>
    /// The outcome of a logon: code 0 and a session id on success, else a code and a message.
    /// </summary>
    public sealed class AuthenticationResult
    {
        internal AuthenticationResult(int code, string sessionId, Message message)
        {
            Code = code;
            SessionId = sessionId;
            Message = message;
        }

        public int Code { get; private set; }

        public string SessionId { get; private set; }

        public Message Message { get; private set; }

        public bool Success()
        {
            return Code == 0 && !String.IsNullOrEmpty(SessionId);
        }
    }
}
