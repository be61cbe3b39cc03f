/*
 * Wires a web endpoint so that requests pass through a wrapping message encoder, a
 * case-insensitive operation selector, a query converter, optional wrapped-body formatters and an
 * error handler. Apply swaps in the encoder and the Behavior. The encoder turns empty or
 * unreadable bodies into bodyless messages, and marks unreadable ones with the Unreadable
 * property. Selector then answers marked messages with a RequestException before anything else,
 * and rewrites the To URI to the spelling of the best-matching template. Query names the request
 * leaves out get the Missing value, which QueryConverter turns into default values and
 * FaultHandler removes again from any Location header. FaultHandler turns RequestException,
 * WebFaultException and any other failure into an XML reply with a status code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;
using WcfMessage = System.ServiceModel.Channels.Message;

namespace Dorvivio.ALMELIX.Repository {

    /**
     * What the REST interface relies on from the .NET web service host and Mono's WCF lacks:
     * requests without a body or content type (a POST or DELETE without a body) and text/xml
     * bodies are read, UriTemplate literals and query names match without regard to case, a
     * request whose method no operation of its URI takes is answered 405, a WebFaultException
     * is answered with its status code and its detail as the body, a body that can't be read is
     * answered 400 (Mono would end the process), and operations without WebGet or WebInvoke take
     * and give wrapped bodies when the default body style says so (Mono's formatters wrap none, and
     * its configuration reader refuses defaultBodyStyle, so Apply takes it). OWS's REST service
     * (029) compiles this file too.
     */
    internal static class WebHttpCompat {

        // Adds the service's endpoint at the address with the binding and the behavior below (the
        // service class is its own contract).
        internal static ServiceEndpoint AddEndpoint(ServiceHost host, WebHttpBinding binding, Uri address) {
            // The service type stands in as the contract, so the host's description must already
            // name a type with WebGet or WebInvoke operations.
            ServiceEndpoint endpoint = host.AddServiceEndpoint(host.Description.ServiceType, binding, address);
            // With Bare, Behavior.Wraps is false in both directions, so endpoints made here always
            // use the base class's formatters; only callers of Apply with another body style get
            // WrappedFormatter.
            Apply(endpoint, WebMessageBodyStyle.Bare, WebMessageFormat.Xml);
            return endpoint;
        }

        // Gives a web endpoint the encoding and the behavior below in place of its own.
        internal static void Apply(ServiceEndpoint endpoint, WebMessageBodyStyle bodyStyle, WebMessageFormat responseFormat) {
            BindingElementCollection elements = endpoint.Binding.CreateBindingElements();
            MessageEncodingBindingElement encoding = elements.Find<MessageEncodingBindingElement>();
            // The encoder is replaced at the same index, so the order of the binding's elements,
            // with the transport last, stays as the binding gave it.
            elements[elements.IndexOf(encoding)] = new EncodingElement(encoding);
            endpoint.Binding = new CustomBinding(elements);
            // Any WebHttpBehavior already on the endpoint is removed first, so it does not set up
            // the dispatcher alongside the subclass.
            endpoint.Behaviors.Remove<WebHttpBehavior>();
            endpoint.Behaviors.Add(new Behavior { DefaultBodyStyle = bodyStyle, DefaultOutgoingResponseFormat = responseFormat });
        }

        // Reads requests without a content type as XML, and text/xml as application/xml.
        private sealed class EncodingElement : MessageEncodingBindingElement {
            /// <summary>
            /// Everything except the encoder factory comes from the wrapped element, so its
            /// version, reader quotas and other properties still apply.
            /// </summary>
            private readonly MessageEncodingBindingElement inner;

            internal EncodingElement(MessageEncodingBindingElement inner) {
                this.inner = inner;
            }

            public override MessageVersion MessageVersion {
                get { return inner.MessageVersion; }
                set { inner.MessageVersion = value; }
            }

            public override MessageEncoderFactory CreateMessageEncoderFactory() {
                return new EncoderFactory(inner.CreateMessageEncoderFactory());
            }

            public override BindingElement Clone() {
                // The inner element is cloned too, so each clone wraps its own copy rather than
                // sharing one with the original.
                return new EncodingElement((MessageEncodingBindingElement)inner.Clone());
            }

            public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context) {
                // The transport looks for its message encoding element among the binding
                // parameters, so adding this element is what puts the wrapping encoder factory in
                // use.
                context.BindingParameters.Add(this);
                return context.BuildInnerChannelListener<TChannel>();
            }

            public override bool CanBuildChannelListener<TChannel>(BindingContext context) {
                return context.CanBuildInnerChannelListener<TChannel>();
            }

            public override T GetProperty<T>(BindingContext context) {
                return inner.GetProperty<T>(context);
            }
        }

        private sealed class EncoderFactory : MessageEncoderFactory {
            /// <summary>
            /// Made once per factory; every read of Encoder returns this same wrapping encoder.
            /// </summary>
            private readonly MessageEncoder encoder;

            internal EncoderFactory(MessageEncoderFactory inner) {
                encoder = new Encoder(inner.Encoder);
            }

            public override MessageEncoder Encoder {
                get { return encoder; }
            }

            public override MessageVersion MessageVersion {
                get { return encoder.MessageVersion; }
            }
        }

        private sealed class Encoder : MessageEncoder {
            private readonly MessageEncoder inner;

            internal Encoder(MessageEncoder inner) {
                this.inner = inner;
            }

            /// <summary>
            /// For example, null or "" gives "application/xml", "text/xml; charset=utf-8" gives
            /// "application/xml; charset=utf-8" (Substring(8) keeps what follows the eight
            /// characters of "text/xml"), and "application/json" is returned as it is.
            /// </summary>
            private static string Readable(string contentType) {
                if (String.IsNullOrEmpty(contentType)) {
                    return "application/xml";
                }
                return contentType.StartsWith("text/xml", StringComparison.OrdinalIgnoreCase) ? "application/xml" + contentType.Substring(8) : contentType;
            }

            public override string ContentType {
                get { return inner.ContentType; }
            }

            public override string MediaType {
                get { return inner.MediaType; }
            }

            public override MessageVersion MessageVersion {
                get { return inner.MessageVersion; }
            }

            public override bool IsContentTypeSupported(string contentType) {
                // Uses the same mapping as the reads, so a content type the reader would accept is
                // not refused by this check first.
                return inner.IsContentTypeSupported(Readable(contentType));
            }

            public override WcfMessage ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType) {
                // Only the content type is mapped on the buffered path; the empty-body and
                // read-failure handling below is done for streamed reads.
                return inner.ReadMessage(buffer, bufferManager, Readable(contentType));
            }

            // An empty body (a POST or DELETE without one) becomes a message without a body.
            public override WcfMessage ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType) {
                // The body is copied into memory so its length can be tested before the inner
                // encoder parses anything; Position is reset afterwards because CopyTo leaves it
                // at the end.
                MemoryStream body = new MemoryStream();
                stream.CopyTo(body);
                if (body.Length == 0) {
                    // A message created with a null action and no body is empty, which
                    // WrappedFormatter.DeserializeRequest takes to mean that every parameter keeps
                    // its default value.
                    return WcfMessage.CreateMessage(MessageVersion, (string)null);
                }
                body.Position = 0;
                try {
                    return inner.ReadMessage(body, maxSizeOfHeaders, Readable(contentType));
                }
                catch (Exception e) {
                    // Mono reads here, outside any error handler: the selector answers it instead.
                    WcfMessage unreadable = WcfMessage.CreateMessage(MessageVersion, (string)null);
                    // Stored under Unreadable so that SelectOperation, which checks this property
                    // before anything else, throws a 400 RequestException carrying e.Message, and
                    // FaultHandler writes that as the reply.
                    unreadable.Properties.Add(Unreadable, e);
                    return unreadable;
                }
            }

            public override ArraySegment<byte> WriteMessage(WcfMessage message, int maxMessageSize, BufferManager bufferManager, int messageOffset) {
                // Replies are written by the inner encoder unchanged; only reading is altered.
                return inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            }

            public override void WriteMessage(WcfMessage message, Stream stream) {
                inner.WriteMessage(message, stream);
            }
        }

        private sealed class Behavior : WebHttpBehavior {
            protected override WebHttpDispatchOperationSelector GetOperationSelector(ServiceEndpoint endpoint) {
                // Each endpoint gets its own Selector, which collects the endpoint's templates
                // once when it is built.
                return new Selector(endpoint);
            }

            protected override QueryStringConverter GetQueryStringConverter(OperationDescription operationDescription) {
                return new QueryConverter();
            }

            protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) {
                // HandleError of this handler returns false, so the error is not marked as
                // handled; the reply comes from its ProvideFault.
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new FaultHandler());
                base.AddServerErrorHandlers(endpoint, endpointDispatcher);
            }

            protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint) {
                // The response format is passed on the request side as well, but
                // DeserializeRequest chooses between JSON and XML from the message's body-format
                // property instead.
                return Wraps(operationDescription, WebMessageBodyStyle.WrappedRequest) ? new WrappedFormatter(operationDescription, DefaultOutgoingResponseFormat)
                    : base.GetRequestDispatchFormatter(operationDescription, endpoint);
            }

            protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint) {
                return Wraps(operationDescription, WebMessageBodyStyle.WrappedResponse) ? new WrappedFormatter(operationDescription, DefaultOutgoingResponseFormat)
                    : base.GetReplyDispatchFormatter(operationDescription, endpoint);
            }

            // An operation without WebGet or WebInvoke takes the default body style.
            private bool Wraps(OperationDescription operation, WebMessageBodyStyle oneWay) {
                // For example, with WrappedRequest only the request is wrapped, with
                // WrappedResponse only the reply, with Wrapped both, and with Bare neither; an
                // operation with WebGet or WebInvoke is never wrapped here.
                return operation.Behaviors.Find<WebGetAttribute>() == null && operation.Behaviors.Find<WebInvokeAttribute>() == null
                    && (DefaultBodyStyle == WebMessageBodyStyle.Wrapped || DefaultBodyStyle == oneWay);
            }
        }

        // Reads the parameters by name from the members of a wrapped XML or JSON body, and writes the
        // result and the out parameters as members named as .NET names them ("<operation>Result").
        private sealed class WrappedFormatter : IDispatchMessageFormatter {
            private readonly OperationDescription operation;
            private readonly WebMessageFormat format;

            internal WrappedFormatter(OperationDescription operation, WebMessageFormat format) {
                this.operation = operation;
                this.format = format;
            }

            private static XmlObjectSerializer Serializer(MessagePartDescription part, bool json) {
                // The root name given to each serializer is the part's name, so a wrapped member
                // is read or written under the parameter's name; the JSON serializer takes no
                // namespace.
                return json ? (XmlObjectSerializer)new DataContractJsonSerializer(part.Type, part.Name) : new DataContractSerializer(part.Type, part.Name, part.Namespace);
            }

            public void DeserializeRequest(WcfMessage message, object[] parameters) {
                // Messages[0] describes the request; each body part's Index is the position of its
                // parameter in the parameters array.
                MessagePartDescriptionCollection parts = operation.Messages[0].Body.Parts;
                foreach (MessagePartDescription part in parts) {
                    // Every parameter first gets its type's default (0, false or null), so an
                    // empty message or a member the body leaves out still yields a value; an int
                    // parameter not sent becomes 0.
                    parameters[part.Index] = part.Type.IsValueType ? Activator.CreateInstance(part.Type) : null;
                }
                if (message.IsEmpty) {
                    return;
                }
                object property;
                // JSON serializers are used only when the message carries a body-format property
                // saying Json; any other message is read with the XML serializers and the part's
                // namespace.
                bool json = message.Properties.TryGetValue(WebBodyFormatMessageProperty.Name, out property) && ((WebBodyFormatMessageProperty)property).Format == WebContentFormat.Json;
                try {
                    XmlDictionaryReader reader = message.GetReaderAtBodyContents();
                    // The wrapper element is stepped over without checking its name; members are
                    // then matched to parts by local name with ordinal, case-sensitive comparison,
                    // unknown members are skipped, and when a member occurs twice the later one
                    // wins.
                    reader.ReadStartElement();
                    while (reader.IsStartElement()) {
                        MessagePartDescription part = parts.FirstOrDefault(p => p.Name == reader.LocalName);
                        if (part == null) {
                            reader.Skip();
                        } else {
                            // ReadObject moves the reader past the member, which is what lets the
                            // loop go on to the next sibling.
                            parameters[part.Index] = Serializer(part, json).ReadObject(reader);
                        }
                    }
                }
                catch (Exception e) {
                    // Any failure here, such as malformed XML or a member of the wrong type, is
                    // answered 400 by FaultHandler rather than 500.
                    throw new RequestException(HttpStatusCode.BadRequest, "The body of the request can't be read: " + e.Message);
                }
            }

            public WcfMessage SerializeReply(MessageVersion messageVersion, object[] parameters, object result) {
                // Messages[1] describes the reply; its wrapper name and namespace name the XML
                // root element.
                MessageBodyDescription body = operation.Messages[1].Body;
                bool json = format == WebMessageFormat.Json;
                WcfMessage reply = WcfMessage.CreateMessage(messageVersion, null, new WrappedBody(writer => {
                    // For JSON the root element must be "root" with type="object", which the JSON
                    // mapping writes as an object; the result and the out parameters become its
                    // members, such as {"GetResult": ...}.
                    writer.WriteStartElement(json ? "root" : body.WrapperName, json ? String.Empty : body.WrapperNamespace);
                    if (json) {
                        writer.WriteAttributeString("type", "object");
                    }
                    // A void operation writes no result member; out and ref parameters follow in
                    // the order of the description's parts.
                    if (body.ReturnValue != null && body.ReturnValue.Type != typeof(void)) {
                        Serializer(body.ReturnValue, json).WriteObject(writer, result);
                    }
                    foreach (MessagePartDescription part in body.Parts) {
                        Serializer(part, json).WriteObject(writer, parameters[part.Index]);
                    }
                    writer.WriteEndElement();
                }));
                // The body-format property tells the web encoder whether to write JSON or XML, and
                // the content type header is set to agree with it.
                reply.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(json ? WebContentFormat.Json : WebContentFormat.Xml));
                HttpResponseMessageProperty response = new HttpResponseMessageProperty();
                response.Headers[HttpResponseHeader.ContentType] = (json ? "application/json" : "application/xml") + "; charset=utf-8";
                reply.Properties.Add(HttpResponseMessageProperty.Name, response);
                return reply;
            }
        }

        private sealed class WrappedBody : BodyWriter {
            private readonly Action<XmlDictionaryWriter> write;

            /// <summary>
            /// Passing false makes the body unbuffered, so the delegate runs when the reply is
            /// written, after SerializeReply has returned.
            /// </summary>
            internal WrappedBody(Action<XmlDictionaryWriter> write) : base(false) {
                this.write = write;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer) {
                write(writer);
            }
        }

        // The message property that marks a request whose body the encoder could not read.
        private const string Unreadable = "WebHttpCompat.Unreadable";

        // Stands for a query value the request leaves out: Mono would read such a parameter from
        // the body instead.
        private const string Missing = "\0";

        // A query value the request leaves out gives the parameter its default value.
        private sealed class QueryConverter : QueryStringConverter {
            public override object ConvertStringToValue(string parameter, Type parameterType) {
                // The value arrives unescaped, so the Missing value written by CanonicalQuery is
                // compared directly; an empty value for a value type, as in "?count=", also gives
                // the default, here 0 for an int.
                if (parameter == Missing || (String.IsNullOrEmpty(parameter) && parameterType.IsValueType)) {
                    return parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
                }
                return base.ConvertStringToValue(parameter, parameterType);
            }
        }

        // Rewrites the request URI to the spelling of the one template it matches, ignoring case.
        private sealed class Selector : WebHttpDispatchOperationSelector {
            /// <summary>
            /// One pair of HTTP method and template per operation with WebGet or WebInvoke; WebGet
            /// counts as GET, a WebInvoke without Method as POST, and operations with neither take
            /// no part in the rewriting.
            /// </summary>
            private readonly List<KeyValuePair<string, string>> templates = new List<KeyValuePair<string, string>>();
            private readonly Uri baseAddress;

            internal Selector(ServiceEndpoint endpoint) : base(endpoint) {
                baseAddress = endpoint.Address.Uri;
                foreach (OperationDescription operation in endpoint.Contract.Operations) {
                    WebGetAttribute get = operation.Behaviors.Find<WebGetAttribute>();
                    WebInvokeAttribute invoke = operation.Behaviors.Find<WebInvokeAttribute>();
                    if (get != null || invoke != null) {
                        templates.Add(new KeyValuePair<string, string>(get != null ? "GET" : invoke.Method ?? "POST", get != null ? get.UriTemplate : invoke.UriTemplate));
                    }
                }
            }

            protected override string SelectOperation(ref WcfMessage message, out bool uriMatched) {
                object property;
                // Checked first, so a request with an unreadable body is answered 400 whatever its
                // URI or method.
                if (message.Properties.TryGetValue(Unreadable, out property)) {
                    throw new RequestException(HttpStatusCode.BadRequest, "The body of the request can't be read: " + ((Exception)property).Message);
                }
                // Only HTTP requests with a To header are rewritten; any other message goes to the
                // base selector unchanged.
                if (message.Headers.To != null && message.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property)) {
                    string method = ((HttpRequestMessageProperty)property).Method;
                    Uri canonical = Canonical(message.Headers.To, method);
                    if (canonical == null) {
                        throw new RequestException(HttpStatusCode.MethodNotAllowed, "The method " + method + " is not allowed on " + message.Headers.To.AbsolutePath);
                    }
                    // The base selector then matches the rewritten spelling, and it alone sets
                    // uriMatched.
                    message.Headers.To = canonical;
                }
                return base.SelectOperation(ref message, out uriMatched);
            }

            private static string[] Segments(string path) {
                // Empty entries are dropped, so "/items//5/" gives the same two segments as
                // "/items/5".
                return path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }

            // Null when only templates of other methods match the request.
            private Uri Canonical(Uri request, string method) {
                string basePath = baseAddress.AbsolutePath.TrimEnd('/');
                string path = request.AbsolutePath;
                // A request outside the base path is left as it is; the comparison ignores case,
                // so "/Repository/items" counts under the base "/repository/".
                if (!path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
                    return request;
                }
                string[] actual = Segments(path.Substring(basePath.Length));
                string[] best = null;
                string bestTemplate = null;
                int bestLiterals = -1;
                bool otherMethod = false;
                foreach (KeyValuePair<string, string> template in templates) {
                    string templatePath = template.Value.Split('?')[0];
                    string[] expected = Segments(templatePath);
                    // A last segment starting with "{*" takes any number of further segments, so
                    // the request needs at least the fixed segments before it; any other template
                    // needs exactly as many segments as it has.
                    bool wildcard = expected.Length > 0 && expected[expected.Length - 1].StartsWith("{*", StringComparison.Ordinal);
                    int fixedCount = wildcard ? expected.Length - 1 : expected.Length;
                    if (actual.Length < fixedCount || (!wildcard && actual.Length != fixedCount)) {
                        continue;
                    }
                    string[] rewritten = (string[])actual.Clone();
                    int literals = 0;
                    bool matches = true;
                    for (int i = 0; i < fixedCount && matches; i++) {
                        // Variable segments match anything and keep the request's spelling; only
                        // literal segments are compared and counted.
                        if (expected[i].StartsWith("{", StringComparison.Ordinal)) {
                            continue;
                        }
                        // For example, the template "items/{id}" and the request path "/ITEMS/5"
                        // give a match with one literal, rewritten to "items/5"; the segment is
                        // unescaped first, so "%69tems" also matches.
                        matches = String.Equals(Uri.UnescapeDataString(actual[i]), expected[i], StringComparison.OrdinalIgnoreCase);
                        rewritten[i] = expected[i];
                        literals++;
                    }
                    // A match of another method only sets otherMethod; among matches of the
                    // request's method the one with the most literal segments wins, and on a tie
                    // the earlier template stays.
                    if (matches && !String.Equals(template.Key, method, StringComparison.OrdinalIgnoreCase)) {
                        otherMethod = true;
                    } else if (matches && literals > bestLiterals) {
                        best = rewritten;
                        bestTemplate = template.Value;
                        bestLiterals = literals;
                    }
                }
                if (best == null) {
                    // Null leads SelectOperation to answer 405; when no template of any method
                    // matches, the request goes to the base selector as sent.
                    return otherMethod ? null : request;
                }
                UriBuilder builder = new UriBuilder(request);
                // The path is rebuilt from the trimmed base path and the rewritten segments, so
                // doubled and trailing slashes of the request are dropped.
                builder.Path = basePath + "/" + String.Join("/", best);
                builder.Query = CanonicalQuery(request.Query, bestTemplate);
                return builder.Uri;
            }

            // Gives query names the spelling the template uses and marks the ones left out.
            private static string CanonicalQuery(string query, string template) {
                int mark = template.IndexOf('?');
                // request.Query begins with "?", so a query shorter than two characters holds no
                // pairs.
                List<string> pairs = String.IsNullOrEmpty(query) || query.Length < 2 ? new List<string>() : query.Substring(1).Split('&').ToList();
                if (mark < 0) {
                    return String.Join("&", pairs);
                }
                // For example, the template "items?Sort={sort}&page={page}" gives the names "Sort"
                // and "page".
                string[] names = template.Substring(mark + 1).Split('&').Select(p => p.Split('=')[0]).ToArray();
                List<string> given = new List<string>();
                List<string> result = pairs.Select(pair => {
                    int equals = pair.IndexOf('=');
                    string name = equals < 0 ? pair : pair.Substring(0, equals);
                    string known = names.FirstOrDefault(n => String.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                    given.Add(known ?? name);
                    // With that template, "?SORT=name" becomes "Sort=name"; a name the template
                    // lacks is kept as sent.
                    return known == null ? pair : known + (equals < 0 ? String.Empty : pair.Substring(equals));
                }).ToList();
                // Names the request leaves out are appended with the escaped Missing value, so the
                // example above ends as "Sort=name&page=%00".
                result.AddRange(names.Where(n => !given.Contains(n)).Select(n => n + "=" + Uri.EscapeDataString(Missing)));
                return String.Join("&", result);
            }
        }

        // A request answered with its status code (405, 400) and the message.
        private sealed class RequestException : Exception {
            internal readonly HttpStatusCode Status;

            internal RequestException(HttpStatusCode status, string message) : base(message) {
                Status = status;
            }
        }

        // Answers a WebFaultException with its status code, the headers set so far and the detail.
        private sealed class FaultHandler : IErrorHandler {
            public bool HandleError(Exception error) {
                // Returning false leaves the error unhandled; the reply itself is set in
                // ProvideFault.
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref WcfMessage fault) {
                // Found by name: the service's WebFaultException<T> is its own stand-in for the
                // one Mono lacks.
                // Any other failure is answered as an internal error with its message, because
                // Mono cannot write a SOAP fault on this binding.
                Type type = error.GetType();
                // The type is recognized by the full name of its generic definition, so a
                // WebFaultException<T> with that name from any assembly counts, while a
                // non-generic WebFaultException does not.
                bool webFault = type.IsGenericType && type.GetGenericTypeDefinition().FullName == "System.ServiceModel.Web.WebFaultException`1";
                object detail = webFault ? type.GetProperty("Detail").GetValue(error, null) : error.Message;
                RequestException request = error as RequestException;
                // The status comes from the web fault, else from the RequestException, else it is
                // 500 InternalServerError.
                HttpStatusCode status = webFault ? (HttpStatusCode)type.GetProperty("StatusCode").GetValue(error, null)
                    : request != null ? request.Status : HttpStatusCode.InternalServerError;
                if (!webFault && request == null) {
                    // Only unexpected failures are traced; web faults and RequestException are
                    // expected answers.
                    Trace.TraceError("Request failed: " + error);
                }
                // A null detail gives an empty body; any other detail, including an error message
                // string, is written with a DataContractSerializer for its runtime type.
                fault = detail == null ? WcfMessage.CreateMessage(version, null) : WcfMessage.CreateMessage(version, null, detail, new DataContractSerializer(detail.GetType()));
                fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Xml));
                HttpResponseMessageProperty response = new HttpResponseMessageProperty();
                WebOperationContext context = WebOperationContext.Current;
                // Headers the operation set before failing, such as Location, are copied into the
                // new reply property; without a current web operation context none are copied.
                if (context != null) {
                    response.Headers.Add(context.OutgoingResponse.Headers);
                }
                string location = response.Headers[HttpResponseHeader.Location];
                if (!String.IsNullOrEmpty(location)) {
                    // The address to come back to leaves out the query values the request left out.
                    UriBuilder builder = new UriBuilder(location);
                    // UriBuilder's Query includes the leading "?", so it is trimmed before
                    // splitting; for example "?Sort=name&page=%00" becomes "Sort=name".
                    builder.Query = String.Join("&", builder.Query.TrimStart('?').Split('&').Where(p => !p.EndsWith("=" + Uri.EscapeDataString(Missing), StringComparison.Ordinal)));
                    response.Headers[HttpResponseHeader.Location] = builder.Uri.AbsoluteUri;
                }
                response.StatusCode = status;
                // The content type is always XML, matching the body-format property set above,
                // whatever format the operation replies in otherwise.
                response.Headers[HttpResponseHeader.ContentType] = "application/xml; charset=utf-8";
                fault.Properties.Add(HttpResponseMessageProperty.Name, response);
            }
        }
    }
}
