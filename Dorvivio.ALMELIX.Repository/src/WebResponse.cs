using System;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using System.Text;

namespace Dorvivio.ALMELIX.Repository {
	/// <summary>
	/// Utility functions for dealing with service responses.
	/// </summary>
	static class WebResponse {
		/// <summary>
		/// ThreadStatic keeps a context stored through SetContext visible only to the thread that
		/// stored it; other threads see null here.
		/// </summary>
		[ThreadStatic]
		static WebOperationContext theContext;

		/// <summary>
		/// Returns the user name from the incoming request's basic HTTP Authentication header.
		/// </summary>
		internal static string UserName {
			get {
				// The incoming header must be present
				byte[] binaryAuthorisation = Convert.FromBase64String(Context().IncomingRequest.Headers["Authorization"].Trim().Substring(6));
				// Only the part before the first colon is returned, so a user name can't contain a
				// colon; without a colon the whole decoded text is returned.
				return Encoding.UTF8.GetString(binaryAuthorisation).Split(new char[] { ':' })[0];
			}
		}

		/// <summary>
		/// Returns the password from the incoming request's basic HTTP Authentication header.
		/// </summary>
		internal static string Password {
			get {
				// The incoming header must be present
				byte[] binaryAuthorisation = Convert.FromBase64String(Context().IncomingRequest.Headers["Authorization"].Trim().Substring(6));
				// The limit of two keeps any colons after the first inside the password; a decoded
				// value with no colon makes index 1 throw.
				return Encoding.UTF8.GetString(binaryAuthorisation).Split(new char[] { ':' }, 2)[1];
			}
		}

		/// <summary>
		/// Sets the current operation context. This is needed during service startup, where it isn't available
		/// as a thread property.
		/// </summary>
		internal static void SetContext(WebOperationContext context) {
			theContext = context;
		}

		/// <summary>
		/// Whether the incoming request has Basic Authentication credentials.
		/// </summary>
		/// <returns>True if the incoming request has Basic Authentication credentials.</returns>
		internal static bool HasBasicAuthenticationCredentials() {
			string authHeader = Context().IncomingRequest.Headers["Authorization"];
			if (String.IsNullOrEmpty(authHeader)) {
				return false;
			}
			authHeader = authHeader.Trim();
			// The scheme name is matched case-insensitively, and the trailing space means a bare
			// "Basic" header is refused.
			if (!authHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the session ID stored in the header of the current request.
		/// </summary>
		/// <returns>The session ID stored in the header of the current request.</returns>
		internal static string RetrieveSessionIdFromRequest() {
			return Context().IncomingRequest.Headers["Session-Id"];
		}

		/// <summary>
		/// Stores the session ID in the header of the response to the current request.
		/// </summary>
		/// <param name="sessionId">The session ID value to store.</param>
		internal static void StoreSessionIdInResponse(String sessionId) {
			Context().OutgoingResponse.Headers["Session-Id"] = sessionId;
		}

		/// <summary>
		/// Sets the appropriate fields to return an unauthorized response.
		/// </summary>
		internal static void SetUnauthorized() {
			OutgoingWebResponseContext resp = Context().OutgoingResponse;
			resp.StatusCode = System.Net.HttpStatusCode.Unauthorized;
			resp.Headers.Add("WWW-Authenticate: Basic realm=\"ITPMDKRepository\""); // Required to cause the client to send credentials
		}

		/// <summary>
		/// Converts a <see cref="DataException"/> to a web fault exception; adding any header information if required.
		/// </summary>
		/// <param name="exception">The IR data exception to convert.</param>
		/// <returns>The corresponding web fault exception.</returns>
		internal static WebFaultException<DataExceptionDetails> GetWebFaultException(this DataException exception) {
			string header = exception.DataExceptionDetails.Header();
			if (!string.IsNullOrEmpty(header)) {
				// The header is added before the fault is built so that it is already on the
				// outgoing response when the fault is returned.
				Context().OutgoingResponse.Headers.Add(header);
			}
			return new WebFaultException<DataExceptionDetails>(exception.DataExceptionDetails, exception.DataExceptionDetails.StatusCode());
		}

		/// <summary>
		/// Converts an exception to a web fault exception.
		/// </summary>
		/// <param name="exception">The exception to convert.</param>
		/// <returns>The corresponding web fault exception.</returns>
		internal static WebFaultException<DataExceptionDetails> GetWebFaultException(this Exception exception) {
			// Any other exception keeps only its message and is reported as a general failure,
			// which maps to 500.
			return new DataException(exception.Message, DataExceptionCategory.GENERAL_FAILURE).GetWebFaultException();
		}

		/// <summary>
		/// Returns the generation ID stored in the header of the current request.
		/// </summary>
		/// <returns>The generation ID stored in the header of the current request.</returns>
		internal static string RetrieveGenerationIdFromRequest() {
			return Context().IncomingRequest.Headers["Generation-Id"];
		}

		/// <summary>
		/// Stores the generation ID in the header of the response to the current request.
		/// </summary>
		/// <param name="generationId">The generation ID value to store.</param>
		internal static void StoreGenerationIdInResponse(String generationId) {
			Context().OutgoingResponse.Headers["Generation-Id"] = generationId;
		}

		/// <summary>
		/// Returns the user agent stored in the header of the current request.
		/// </summary>
		/// <returns>The useragent stored in the header of the current request.</returns>
		internal static string RetrieveUserAgentFromRequest() {
			return Context().IncomingRequest.Headers["User-Agent"];
		}

		/// <summary>
		/// Returns a suitable HTTP response code for the exception category of the given details.
		/// </summary>
		/// <returns>An HTTP response code.</returns>
		static HttpStatusCode StatusCode(this DataExceptionDetails details) {
			switch (details.Category) {
			case DataExceptionCategory.UNAUTHORIZED:
				return HttpStatusCode.Unauthorized;
			case DataExceptionCategory.OPERATION_FORBIDDEN:
				return HttpStatusCode.Forbidden;
			case DataExceptionCategory.GENERAL_FAILURE:
				return HttpStatusCode.InternalServerError;
			case DataExceptionCategory.SEMANTIC_EXCEPTION:
				// A semantic exception maps to 202 Accepted rather than an error code, so clients
				// see it as a non-failure status.
				return HttpStatusCode.Accepted;
			case DataExceptionCategory.SEMANTICALLY_INVALID:
				return HttpStatusCode.Forbidden;
			case DataExceptionCategory.INVALID:
				return HttpStatusCode.Forbidden;
			case DataExceptionCategory.NO_SUCH_RESOURCE:
				return HttpStatusCode.NotFound;
			case DataExceptionCategory.ProcessingInformation:
				// Still processing: the Location header tells where to ask for the result.
				return HttpStatusCode.Accepted;
			// Categories not listed, including any added later, fall back to 500.
			default:
				return HttpStatusCode.InternalServerError;
			}
		}

		/// <summary>
		/// Returns the current operation context from the thread property, or the stored context if it is not set.
		/// </summary>
		/// <returns>The current operation context.</returns>
		static WebOperationContext Context() {
			// WebOperationContext.Current takes precedence, so a context stored by SetContext is
			// only used where no request context exists on this thread.
			var context = WebOperationContext.Current ?? theContext;
			if (context == null) {
                // Without either context no header can be read or written, so every helper here
                // throws rather than returning a default.
                throw new DataException("There is no web operation context");
			}
			return context;
		}
	}
}
