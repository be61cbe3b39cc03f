/*
 * Command-line tool that reads a package manifest, picks exactly one signable document for each
 * non-channel item, and sends it all to a SignDoc server over JSON REST calls. Main parses eight
 * arguments, validates the manifest before any network call, then creates the package, adds each
 * document base64-encoded, schedules it, and writes the server's package id to an output file. If
 * anything fails after the package exists, the package is deleted before the error travels on.
 * Failures are carried as SignDocException values holding an ExitCode, which Main turns into the
 * process exit code. SignDocRequest builds the JSON body by hand, and SignDocResponse reads JSON
 * replies through the JSON-to-XML reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TextManifest;

namespace SignDocumentPack
{
    class SignDocumentPack
    {
        /// <summary>
        /// Text shown in error messages only; it must be kept in step with the allowedFormats list
        /// by hand.
        /// </summary>
        const string allowedFormatsString = "docx, doc or pdf";

        //required settings for using signdoc
        private string signDocBaseUrl;
        private string signDocAPIKey;
        private int signDocAPIVersion;

        /// <summary>
        /// Returns 0 on success or an ExitCode value; exactly eight arguments are required, and an
        /// empty string is a valid value for the custom value, the output path and the behavior
        /// argument.
        /// </summary>
        static int Main(string[] args)
        {
            string signDocBaseUrl;
            string signDocPackageID;
            string signDocCustom;
            string documentPackageDataLocation;
            string manifestFile;
            string signDocAPIKey;
            string returnpackageidTo = null;
            bool overwrite;
            try
            {
                overwrite = false;

                if (args.Length == 8)
                {
                    signDocBaseUrl = args[0].Trim();
                    if (!signDocBaseUrl.EndsWith("/"))
                    {
                        signDocBaseUrl += "/";
                    }
                    signDocAPIKey = args[1];
                    signDocPackageID = args[2];
                    signDocCustom = args[3];
                    documentPackageDataLocation = args[4];
                    manifestFile = args[5];
                    returnpackageidTo = args[6];
                    // After trimming, "overwrite" in any case sets overwrite, while an empty value
                    // or "createnew" leaves it false; any other value throws a plain Exception,
                    // which gives exit code Failure.
                    string behaviorIfPackageExists = args[7].Trim();
                    if (behaviorIfPackageExists.Equals("overwrite", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        overwrite = true;
                    }
                    else if ((string.IsNullOrEmpty(behaviorIfPackageExists) == false) && (behaviorIfPackageExists.Equals("createnew", StringComparison.OrdinalIgnoreCase) == false))
                    {
                        throw new Exception("Invalid argument: '" + behaviorIfPackageExists + "', possible values are: 'overwrite' or 'createnew'");
                    }
                }
                else
                {
                    // Every argument is echoed to stderr before failing, except that the second
                    // one (the API key position) is masked.
                    for (int i = 0; i < args.Length; i++)
                    {
                        Console.Error.WriteLine(i == 1 ? "***" : args[i]);
                    }
                    throw new Exception("Invalid number of arguments, required are (8): signDocBaseUrl, signDocAPIKey, signDocPackageID, signDocCustom, documentPackageDataLocation, manifestFile, packidoutput, 'overwrite' or 'createnew'; provided were (" + args.Length + ") ");
                }
                // A non-empty custom value raises the required API version to 6, because the
                // custom field is then sent; with an empty custom value the v3 paths are used.
                int signDocAPIVersion = string.IsNullOrEmpty(signDocCustom) ? 3 : 6;
                Console.WriteLine(string.Format(" Required SignDoc API version: v{0} or higher", signDocAPIVersion));
                SignDocumentPack sdp = new SignDocumentPack(signDocBaseUrl, signDocAPIKey, signDocAPIVersion);
                // The manifest is checked before any server call, so an ambiguous or unsupported
                // item fails without creating a package.
                List<DocumentLineStructure> documentsToSign = sdp.GetSignableDocumentsInPack(manifestFile, documentPackageDataLocation);

                // The returned id is the one read from the server's reply, which replaces the
                // proposed id.
                string packid = sdp.CreateSigningPackage(signDocPackageID, documentsToSign, documentPackageDataLocation, overwrite, signDocCustom);

                // An empty output path skips writing the id file.
                if (returnpackageidTo != null && returnpackageidTo != string.Empty)
                {
                    using (StreamWriter file = new StreamWriter(returnpackageidTo))
                    {
                        file.Write(packid);
                    }
                }

                // success!
                int exitCode = (int)SignDocumentPack.ExitCode.Success; // no error
                // Environment.ExitCode is set only on success; the catch branches just return the
                // code.
                Environment.ExitCode = exitCode;
                return exitCode;
            }
            catch (SignDocException e)
            {
                // SignDocException already carries a specific code; any other exception falls
                // through to Failure (1).
                return ReturnProcess(e.ExitCode, e);
            }
            catch (Exception e)
            {
                return ReturnProcess(ExitCode.Failure, e);
            }
        }

        private static int ReturnProcess(ExitCode exitCode, Exception e)
        {
            if (e != null)
            {
                Console.Error.WriteLine(e.Message);

            }
            return (int)exitCode;
        }

        /// <summary>
        /// Values count up from 0 (Success) to 10 (SignDocFailure) and are the process exit codes,
        /// so reordering members changes what callers see.
        /// </summary>
        public enum ExitCode
        {
            Success = 0, // no error
            Failure, // unspecified failure, for unexpected exceptions
            packageIdNotUnique, // package with the requested id already exists
            NoSigners, // signers must be assigned before document can be signed
            UnsupportedFileFormat, // documents with supported formats, see allowedFormats
            AmbiguousDocumentPack, // more than one document with supported format in an item
            CannotConnectToServer, // failed to connect to server on the given uri
            SignerHasNoEmail, // failed to send invitation email to signer because the signer has no email address
            UnexpectedResponse, // server responded, but not as expected (possibly invalid url)
            InvalidUri, // uri has incorrect format, check for missing '/'
            SignDocFailure, // generic signdoc error
        }

        /// <summary>
        /// Order is preference: for each item docx is tried first, then doc, then pdf.
        /// </summary>
        List<string> allowedFormats = new List<string>() { "docx", "doc", "pdf" };

        /// <summary>
        /// Create SignDocumentPack object
        /// </summary>
        /// <param name="signDocBaseUrl">the signdoc url (not including the API version)</param>
        /// <param name="signDocAPIKey">the key needed to communicate with the signdoc server</param>
        /// <param name="signDocAPIVersion">the version of the signdoc APY to use</param>
        public SignDocumentPack(string signDocBaseUrl, string signDocAPIKey, int signDocAPIVersion)
        {
            this.signDocBaseUrl = signDocBaseUrl;
            this.signDocAPIKey = signDocAPIKey;
            this.signDocAPIVersion = signDocAPIVersion;
        }

        #region urlMaker

        /// <summary>
        /// Gets the url needed to create signing packages
        /// </summary>
        /// <param name="deleteExisting">Delete existing package if present</param>
        /// <returns>The url needed to create signing packages</returns>
        private string GetSignDocCreatePackageUrl(bool deleteExisting)
        {
            string url = null;
            switch (signDocAPIVersion)
            {
                case 3:
                    url = signDocBaseUrl + "v3/packages";
                    break;
                case 6:
                    url = signDocBaseUrl + "v6/packages";
                    break;
                default:
                    throw new NotSupportedException("signdoc v" + signDocAPIVersion + " api version is not supported");
            }
            if (deleteExisting)
            {
                url += "?delete_existing=true";
            }
            return url;
        }

        /// <summary>
        /// Gets the url to do operations on a signing package
        /// </summary>
        /// <param name="packageId">the id of the signing package to do operations on</param>
        /// <returns>The url to do operations on a signing package</returns>
        private string GetSignDocPackageUrl(string packageId)
        {
            switch (signDocAPIVersion)
            {
                case 3:
                    return signDocBaseUrl + "v3/packages/" + packageId;
                case 6:
                    return signDocBaseUrl + "v6/packages/" + packageId;
                default:
                    throw new NotSupportedException("signdoc v" + signDocAPIVersion + " api version is not supported");
            }
        }

        /// <summary>
        /// Gets the url to add a document to a specific signing package
        /// </summary>
        /// <param name="packageId">the id of the signing package to add the document to</param>
        /// <returns>the url to add a document to a specific signing package</returns>
        private string GetSignDocAddDocumentUrl(string packageId)
        {
            return GetSignDocPackageUrl(packageId) + @"/document";
        }

        /// <summary>
        /// Gets the url to set the schedule for a specific package
        /// </summary>
        /// <param name="packageId">the id of the signing package to set the schedule for</param>
        /// <returns>the url to set the schedule for a specific package</returns>
        private string GetSignDocScheduleUrl(string packageId)
        {
            return GetSignDocPackageUrl(packageId) + @"/scheduler";
        }

        #endregion /urlMaker

        /// <summary>
        /// Reads the manifest at documentPackageDataLocation combined with manifestFile and returns
        /// one document per non-channel item, in manifest order.
        /// </summary>
        public List<DocumentLineStructure> GetSignableDocumentsInPack(string manifestFile, string documentPackageDataLocation)
        {
            List<DocumentLineStructure> documentsToSign = new List<DocumentLineStructure>();
            ManifestStructure manifest = new ManifestStructure(System.IO.File.ReadAllLines(System.IO.Path.Combine(documentPackageDataLocation, manifestFile)));

            foreach (ItemStructure item in manifest.GetItems())
            {
                if (!item.IsChannel())
                {
                    int i;
                    for (i = 0; i < allowedFormats.Count; i++)
                    {
                        string format = allowedFormats[i];
                        List<DocumentLineStructure> docs = item.GetDocumentsWithFormat(format);
                        // One match is taken and ends the search, leaving i below the count; more
                        // than one match throws at once; zero matches moves on to the next format.
                        if (docs.Count == 1)
                        {
                            documentsToSign.Add(docs[0]);
                            break;
                        }
                        else if (docs.Count > 1)
                        {
                            throw new SignDocException(ExitCode.AmbiguousDocumentPack, "Multiple signable documents of type " + format + " found for slot: " + item.GetDocumentTemplateName() + ".");
                        }
                    }
                    // i only reaches the count when no format matched. Example: one docx and two
                    // pdf picks the docx, while two docx and one pdf throws AmbiguousDocumentPack.
                    if (i == allowedFormats.Count)
                    {
                        throw new SignDocException(ExitCode.UnsupportedFileFormat, "No supported file format for slot: " + item.GetDocumentTemplateName() + ". Slot needs to contain " + allowedFormatsString + ".");
                    }
                }
            }
            return documentsToSign;
        }

        /// <summary>
        /// Flow: POST create, require 201, read the server id, add the documents, schedule. A
        /// failure after creation triggers a DELETE of the package, and every failure is logged and
        /// rethrown to Main.
        /// </summary>
        public string CreateSigningPackage(string packageId, List<TextManifest.DocumentLineStructure> documentsToSign, string documentPackageDataLocation, bool delete_existing, string customValue)
        {
            Console.WriteLine(string.Format(" Creating signing package with proposed id {0}", packageId));
            // With delete_existing the create URL gets the delete_existing=true query.
            SignDocRequest createPackageRequest = new SignDocRequest(GetSignDocCreatePackageUrl(delete_existing), "POST", signDocAPIKey);
            createPackageRequest.AddField("id", packageId);
            createPackageRequest.AddField("name", packageId);
            if (!string.IsNullOrEmpty(customValue))
            {
                createPackageRequest.AddField("custom", customValue);
            }
            try
            {
                SignDocResponse createResponse = createPackageRequest.GetResponse();
                // This check sits outside the inner try, so a non-201 reply throws
                // UnexpectedResponse without attempting removal.
                if (createResponse.HttpWebResponse.StatusCode != HttpStatusCode.Created)
                {
                    throw new SignDocException(ExitCode.UnexpectedResponse, "The server responded with an unexpected reply (status code: " + (int)createResponse.HttpWebResponse.StatusCode + " expected: " + (int)HttpStatusCode.Created + " ), this might indicate an incorrect URL");
                }
                try
                {
                    // From here on the server's id is used for the add, schedule and remove URLs
                    // and as the return value.
                    packageId = createResponse.PackageId;
                    Console.WriteLine(string.Format(" Signing package was succesfully created under id {0}.", packageId));
                    int position = 0;
                    foreach (DocumentLineStructure document in documentsToSign)
                    {
                        // position++ gives the documents ids 0, 1, 2, ... in manifest order.
                        AddDocumentToSigningPackage(packageId, position++, document, documentPackageDataLocation);
                    }
                    ScheduleSigningPackage(packageId);
                }
                catch
                {
                    // A cleanup failure is only warned about, so the bare throw below still
                    // rethrows the original exception with its stack.
                    try
                    {
                        RemoveSigningPackage(packageId);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(string.Format("Warning: Failed to clean up erroneous package {0}: {1}", packageId, e.Message));
                    }
                    throw;
                }
                // The create response is closed only on the success path.
                createResponse.HttpWebResponse.Close();
            }
            catch
            {
                Console.Error.WriteLine(string.Format("Error while creating signing package {0}. ", packageId));
                throw;
            }
            return packageId;
        }

        /// <summary>
        /// Sends DELETE to the package URL; a failure is logged and rethrown, and
        /// CreateSigningPackage turns it into a warning.
        /// </summary>
        private void RemoveSigningPackage(string packId)
        {
            Console.WriteLine(string.Format(" Removing package with packageId: {0} (cleanup after error).", packId));
            SignDocRequest removePackageRequest = new SignDocRequest(GetSignDocPackageUrl(packId), "DELETE", signDocAPIKey);
            try
            {
                SignDocResponse response = removePackageRequest.GetResponse();
                response.HttpWebResponse.Close();
            }
            catch
            {
                Console.Error.WriteLine(string.Format("Failure removing package with packageId: {0}.", packId));
                throw;
            }
        }

        private void AddDocumentToSigningPackage(string packageId, int position, DocumentLineStructure document, string documentPackageDataLocation)
        {
            string name = document.GetName();
            Console.WriteLine(string.Format(" Adding document {0} to signing package {1}", System.IO.Path.GetFileName(name), packageId));
            string format = document.GetSigningFormat();
            // A format of "?" is rejected before the file is read.
            if (format == "?")
            {
                throw new SignDocException(ExitCode.UnsupportedFileFormat, "No supported file format, each slot needs to contain " + allowedFormatsString + ".");
            }
            // The whole file is loaded and base64-encoded into the JSON body, growing it by about
            // 4/3 (3 bytes become 4 characters).
            string content = System.Convert.ToBase64String(document.GetContent(documentPackageDataLocation));

            SignDocRequest addDocumentRequest = new SignDocRequest(GetSignDocAddDocumentUrl(packageId), "POST", signDocAPIKey);
            // The id field is the position as a string; name and fileName both get the document's
            // name.
            addDocumentRequest.AddField("id", position.ToString());
            addDocumentRequest.AddField("name", name);
            addDocumentRequest.AddField("fileName", name);
            addDocumentRequest.AddField("format", format);
            addDocumentRequest.AddField("content", content);
            try
            {
                SignDocResponse response = addDocumentRequest.GetResponse();
                response.HttpWebResponse.Close();
            }
            catch
            {
                Console.Error.WriteLine(string.Format("Error while adding document {0} to signing package {1}. ", System.IO.Path.GetFileName(name), packageId));
                throw;
            }
        }

        private void ScheduleSigningPackage(string packageId)
        {
            Console.WriteLine(string.Format(" Scheduling Signing Package {0}", packageId));
            // No fields are added, so GetResponse posts without writing a body.
            SignDocRequest scheduleRequest = new SignDocRequest(GetSignDocScheduleUrl(packageId), "POST", signDocAPIKey);
            try
            {
                SignDocResponse scheduleResponse = scheduleRequest.GetResponse();
                scheduleResponse.HttpWebResponse.Close();
            }
            catch
            {
                Console.Error.WriteLine(string.Format("Error while scheduling signing package {0}. ", packageId));
                throw;
            }
        }

        /// <summary>
        /// Single-use request: fields are added first, then GetResponse sends them once; afterwards
        /// body is null and AddField throws.
        /// </summary>
        private class SignDocRequest
        {
            HttpWebRequest httpWebRequest;
            private StringBuilder body;
            /// <summary>
            /// Decides whether a ", " separator is needed, and whether any body is written at all.
            /// </summary>
            private bool fieldAdded;

            public SignDocRequest(string url, string method, string signDocAPIKey)
            {
                try
                {
                    // A malformed URL raises UriFormatException, which is reported as InvalidUri.
                    httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                    // The key travels in a custom "api_key" header, not in the body.
                    httpWebRequest.Headers.Add("api_key", signDocAPIKey);
                    httpWebRequest.ContentType = "application/json;charset=UTF-8";
                    httpWebRequest.Accept = "application/json";
                    httpWebRequest.Method = method;

                    body = new StringBuilder();
                    // The body is opened here and closed with "}" only when it is submitted.
                    body.Append("{");
                }
                catch (UriFormatException urie)
                {
                    throw SignDocException.Create(urie);
                }
            }

            /// <summary>
            /// Writes "key": "value" pairs separated by ", ". Backslash, double quote and control
            /// characters are escaped in the value; the key is written as given. A null value
            /// becomes an empty string.
            /// </summary>
            public void AddField(string key, string value)
            {
                if (body == null)
                {
                    throw new Exception("Cannot add fields to a request that has already been submitted.");
                }
                if (fieldAdded)
                {
                    body.Append(", \"");
                }
                else
                {
                    body.Append("\"");
                }

                body.Append(key);
                body.Append("\": \"");
                if (value != null)
                {
                    body.Append(System.Text.RegularExpressions.Regex.Replace(value.Replace("\\", "\\\\").Replace("\"", "\\\""), @"[\u0000-\u001f]", m => "\\u" + ((int)m.Value[0]).ToString("x4")));
                }
                body.Append("\"");

                fieldAdded = true;
            }

            public SignDocResponse GetResponse()
            {

                try
                {
                    // The body is written at most once and then dropped; without fields no request
                    // stream is written, as for the DELETE and scheduler calls.
                    if (body != null)
                    {
                        if (fieldAdded)
                        {
                            body.Append("}");
                            byte[] postBytes = Encoding.UTF8.GetBytes(body.ToString());
                            Stream stream = httpWebRequest.GetRequestStream();
                            stream.Write(postBytes, 0, postBytes.Length);
                        }
                        body = null;
                    }

                    return new SignDocResponse((HttpWebResponse)(httpWebRequest.GetResponse()));
                }
                catch (WebException webexc)
                {
                    // Every WebException, including HTTP error statuses, is turned into a
                    // SignDocException with a mapped exit code.
                    throw SignDocException.Create(webexc);
                }
            }
        }

        private class SignDocResponse
        {
            /// <summary>
            /// Parsed lazily on first access and cached; the response stream can only be read once.
            /// </summary>
            private System.Xml.Linq.XElement root;
            private HttpWebResponse httpWebResponse;

            public SignDocResponse(HttpWebResponse response)
            {
                httpWebResponse = response;
            }

            protected System.Xml.Linq.XElement Root
            {
                get
                {
                    if (root == null)
                    {
                        if (httpWebResponse != null)
                        {
                            // A ContentLength of 0 leaves root null; an unknown length (-1) is
                            // still parsed.
                            if (httpWebResponse.ContentLength != 0)
                            {
                                // The JSON reader turns an object into an element named "root"
                                // with one child per property and array entries as "item"
                                // elements, which is what the lookups below rely on.
                                using (XmlDictionaryReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(
                                    httpWebResponse.GetResponseStream(), new System.Xml.XmlDictionaryReaderQuotas()))
                                {
                                    root = System.Xml.Linq.XElement.Load(jsonReader);
                                }
                            }
                        }
                    }
                    return root;
                }
            }

            public HttpWebResponse HttpWebResponse
            {
                get { return httpWebResponse; }
            }

            /// <summary>
            /// Returns the top-level "id" property; a missing element throws inside the try and
            /// yields null.
            /// </summary>
            public string PackageId
            {
                get
                {
                    try
                    {
                        if (Root != null)
                        {
                            var element = Root.Element(Root.Name.Namespace + "id");
                            return element.Value;
                        }
                    }
                    catch
                    {
                    }
                    return null;
                }
            }
            /// <summary>
            /// Expects an error body shaped like {"list":[{"code":..,"message":..}]} and reads only
            /// the first entry; any other shape yields null.
            /// </summary>
            public string ErrorCode
            {
                get
                {
                    try
                    {
                        if (Root != null)
                        {
                            var list = Root.Element(Root.Name.Namespace + "list");
                            var item = list.Element(Root.Name.Namespace + "item");
                            var element = item.Element(Root.Name.Namespace + "code");
                            return element.Value;
                        }
                    }
                    catch
                    {
                    }
                    return null;
                }
            }

            public string ErrorMessage
            {
                get
                {
                    try
                    {
                        if (Root != null)
                        {
                            var list = Root.Element(Root.Name.Namespace + "list");
                            var item = list.Element(Root.Name.Namespace + "item");
                            var element = item.Element(Root.Name.Namespace + "message");
                            return element.Value;
                        }
                    }
                    catch
                    {
                    }
                    return null;
                }
            }

            /// <summary>
            /// Reads whatever remains of the response stream as UTF-8; any failure yields null.
            /// </summary>
            public string RawString
            {
                get
                {
                    try
                    {
                        if (httpWebResponse != null)
                        {
                            var stream = httpWebResponse.GetResponseStream();
                            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                            {
                                return sr.ReadToEnd();
                            }
                        }
                    }
                    catch
                    {
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Carries the ExitCode that Main returns as the process exit code.
        /// </summary>
        private class SignDocException : Exception
        {
            private SignDocumentPack.ExitCode exitCode;

            public SignDocException(SignDocumentPack.ExitCode exitCode, string message) : base(message)
            {
                this.exitCode = exitCode;
            }

            public SignDocException(SignDocumentPack.ExitCode exitCode, string message, Exception innerException) : base(message, innerException)
            {
                this.exitCode = exitCode;
            }

            public ExitCode ExitCode
            {
                get { return exitCode; }
            }

            public static SignDocException Create(WebException webexception)
            {
                // A connection failure is mapped without reading a response.
                if (webexception.Status == WebExceptionStatus.ConnectFailure)
                {
                    return new SignDocException(ExitCode.CannotConnectToServer, webexception.Message, webexception);
                }

                // For failures without an HTTP response the response is null, so ErrorCode and
                // RawString both give null and the result is Failure.
                SignDocResponse errorResponse = new SignDocResponse((HttpWebResponse)webexception.Response);
                string error = errorResponse.ErrorCode;
                if (error != null)
                {
                    string message = string.Format(" SignDoc ErrorCode: {0} : {1}", error, errorResponse.ErrorMessage);
                    // Hints for codes "1", "16" and "1048" are appended to the message, which
                    // still ends as SignDocFailure; "500" and "8008" return their own exit codes.
                    if (error.Equals("1", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        message += ". Possibly the application key is invalid.";
                    }
                    if (error.Equals("16", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        message += ". The required SignDoc API version is not available on the server.";
                    }
                    if (error.Equals("500"))
                    {
                        return new SignDocException(ExitCode.NoSigners, message, webexception);
                    }
                    if (error.Equals("8008"))
                    {
                        return new SignDocException(ExitCode.SignerHasNoEmail, message, webexception);
                    }
                    if (error.Equals("1048", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        message += ". Check if the package contains a signature line.";
                    }

                    return new SignDocException(ExitCode.SignDocFailure, message, webexception);
                }

                // Without a parsable error code the raw body, if any, is printed and the exit code
                // is Failure.
                var responseBody = errorResponse.RawString;
                if (!string.IsNullOrEmpty(responseBody))
                {
                    Console.Error.WriteLine(string.Format(@"response body : {0} ", responseBody));
                }
                return new SignDocException(ExitCode.Failure, webexception.Message, webexception);
            }

            /// <summary>
            /// Used when WebRequest.Create rejects the URL.
            /// </summary>
            public static SignDocException Create(UriFormatException e)
            {
                return new SignDocException(ExitCode.InvalidUri, e.Message, e);
            }
        }
    }
}
