/*
 * Wraps an XML REST repository service. The constructor builds a Basic authorization header,
 * checks the server's API version, then opens a session whose id is sent with each later request
 * until Dispose deletes it. Every verb helper funnels into one private Call, which builds the HTTP
 * request, writes an optional XML body and returns the response root only if its name matches the
 * expected element in Ns. The query overloads apply a caller's lambda to that element, and the
 * static helpers inspect a WebException's 403 body.
 */
using System;
using System.Xml.Linq;

namespace GetProjectListing
{
    public class RestInterface : IDisposable
    {
        string basicLogonCredentials;
        string baseURI;
        string sessionID;
        bool deb;
        /// <summary>
        /// XML namespace that qualifies every element name, both when reading fields and when
        /// checking response roots.
        /// </summary>
        public static readonly XNamespace Ns = "http://www.dorvivio-itp.com/repository";

        public RestInterface(string uri, string user, string password)
            : this(uri, user, password, false) { }
        public RestInterface(string uri, string user, string password, bool deb)
        {
            basicLogonCredentials = CreateBasicCredentials(user, password);
            baseURI = uri;
            this.deb = deb;
            // Runs before sessionID is set, so this call carries credentials but no Session-Id
            // header. A missing Major or Minor element counts as 0.
            Tuple<int, int> version = GET("apiversion", "ApiVersion",
                x =>
                {
                    int major = x.Element(Ns + "Major") == null ? 0 : (Int32)x.Element(Ns + "Major");
                    int minor = x.Element(Ns + "Minor") == null ? 0 : (Int32)x.Element(Ns + "Minor");
                    return new Tuple<int, int>(major, minor);
                });
            int maj = version.Item1, min = version.Item2;
            // Rejects major 2 with minor 0 and any major below 2, such as 1.5. Major 3 or above
            // passes without a throw, because the inner check only covers maj <= 2.
            if (maj != 2 || min < 1)
            {
                if (maj <= 2)
                    throw new Exception(string.Format("Unsupported API version {0}.{1}. Expected version: 2.1 or newer.", maj.ToString(System.Globalization.CultureInfo.InvariantCulture), min.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            // Once sessionID is non-null, Call adds it as a header on every following request, and
            // Dispose knows a session must be closed.
            sessionID = POST("session", "Session",
                x => x.Element(Ns + "Id").Value);
            Program.LogFile("Starting session [{0}]", sessionID);
        }
        /// <summary>
        /// Returns the string "false" for a non-403 status. For a 403 it joins the message template
        /// with the nested parameter text. If the body lacks those elements or ex.Response is null,
        /// it returns the caught exception's message.
        /// </summary>
        public static string IsUnauthorized(System.Net.WebException ex)
        {
            try
            {
                var response = (System.Net.HttpWebResponse)ex.Response;
                if (response.StatusCode != System.Net.HttpStatusCode.Forbidden)
                    return "false";
                using (var s = response.GetResponseStream())
                using (var reader = System.Xml.XmlReader.Create(s))
                {
                    var doc = XDocument.Load(reader);
                    return doc.Root.Element(Ns + "Message").Element(Ns + "Template").Value
                    + doc.Root.Element(Ns + "Message").Element(Ns + "Parameters").Element(Ns + "Message").Element(Ns + "Text").Value;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// True only for a 403 whose XML body has an Exception root. Any other status, an
        /// unreadable body or a missing response yields false.
        /// </summary>
        public static bool IsRevisionNotFound(System.Net.WebException ex)
        {
            try
            {
                var response = (System.Net.HttpWebResponse)ex.Response;
                if (response.StatusCode != System.Net.HttpStatusCode.Forbidden)
                    return false;
                using (var s = response.GetResponseStream())
                using (var reader = System.Xml.XmlReader.Create(s))
                {
                    var doc = XDocument.Load(reader);
                    return doc.Root.Name == Ns + "Exception";
                }
            }
            catch
            {
                return false;
            }
        }

        public XElement GET(string request, string root)
        {
            return Call("GET", request, root);
        }
        public XElement POST(string request, string root)
        {
            return Call("POST", request, root);
        }
        public XElement POST(string request, string root, XElement requestBody)
        {
            return Call("POST", request, root, requestBody, null);
        }
        public XElement PUT(string request, string root, XElement requestBody, string generationId)
        {
            return Call("PUT", request, root, requestBody, generationId);
        }
        public XElement DELETE(string request, string root)
        {
            return Call("DELETE", request, root);
        }

        /// <summary>
        /// Fetches the element and hands it to the callback for side effects only.
        /// </summary>
        public void UPDATE(string request, string root, Action<XElement> query)
        {
            query(GET(request, root));
        }

        public T GET<T>(string request, string root, Func<XElement, T> query)
        {
            return query(GET(request, root));
        }

        public T POST<T>(string request, string root, Func<XElement, T> query)
        {
            return query(POST(request, root));
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds host:port plus the first two path segments. For host h, port 8080 and path
        /// /api/v2 this gives h:8080/api/. It throws when the path has fewer than two segments.
        /// </summary>
        public string Source()
        {
            Uri uri = new Uri(baseURI);
            return uri.Host + ":" + uri.Port.ToString(System.Globalization.CultureInfo.InvariantCulture) + uri.Segments[0] + uri.Segments[1];
        }

        /// <summary>
        /// Deletes the server session only once, because clearing sessionID makes a second Dispose
        /// do nothing. The DELETE passes a null root, so its response body is never parsed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (sessionID != null)
                {
                    DELETE("session", null);
                    Program.LogFile("Ending session [" + sessionID + "]");
                    sessionID = null;
                }
            }
        }
        #endregion

        private XElement Call(string method, string request, string root)
        {
            return Call(method, request, root, null, null);
        }

        /// <summary>
        /// Produces the Authorization header value: user and password joined by a colon, UTF-8
        /// encoded, Base64 encoded and prefixed with Basic.
        /// </summary>
        private string CreateBasicCredentials(string logonName, string logonPassword)
        {
            // Calculate Base64 logon name + password
            string credentialsString = string.Format("{0}:{1}", logonName, logonPassword);
            byte[] credentialsBytes = System.Text.Encoding.UTF8.GetBytes(credentialsString);
            string credentialsBase64 = Convert.ToBase64String(credentialsBytes);
            return "Basic " + credentialsBase64;
        }

        private XElement Call(string method, string request, string root,
                              XElement requestBody, string generationId)
        {
            string req = baseURI + "/" + request;
            Program.LogFile("calling: " + req);
            var http_request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(req);
            http_request.Headers.Add("Authorization", basicLogonCredentials);
            http_request.Method = method;
            if (!string.IsNullOrEmpty(generationId))
            {
                // Sent only when a generation id is given, which among these helpers happens only
                // through PUT.
                http_request.Headers.Add("Generation-Id:" + generationId);
            }
            if (sessionID != null)
            { // every request, after authentication
                http_request.Headers.Add("Session-Id: " + sessionID);
            }
            if (requestBody != null)
            {
                string body = requestBody.ToString();
                http_request.ContentType = "text/xml";
                // Counted as UTF-8 without a byte order mark, which is what StreamWriter writes by
                // default, so the declared length equals the bytes sent.
                http_request.ContentLength = new System.Text.UTF8Encoding(false).GetByteCount(body);
                var io = new System.IO.StreamWriter(http_request.GetRequestStream());
                io.Write(body);
                io.Close();
            }
            else
            {
                // An explicit zero length is set so that bodiless requests send no content.
                http_request.ContentLength = 0;
            }

            Program.LogFile(method + " " + request + "...");

            // GetResponse throws WebException for error statuses; the static helpers above
            // classify those.
            using (var auth_response = (System.Net.HttpWebResponse)http_request.GetResponse())
            {
	            // A null root means the caller wants no result, so the body is skipped.
	            if (root == null)
	                return null;
	            using (var s = auth_response.GetResponseStream())
	            using (var reader = System.Xml.XmlReader.Create(s))
	            {
	                var doc = XDocument.Load(reader);
	                // Compares the fully qualified name, so a matching local name in another
	                // namespace still fails.
	                if (doc.Root.Name == Ns + root)
	                    return doc.Root;

	                Program.LogFile("Expected <" + Ns + root + "> element, got <" + doc.Root.Name + "> instead.");
	                throw new Exception("Expected <" + Ns + root + "> element, got <" + doc.Root.Name + "> instead.");
	            }
	        }
        }     
    }
}
