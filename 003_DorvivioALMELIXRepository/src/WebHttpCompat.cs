using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using WcfMessage = System.ServiceModel.Channels.Message;

namespace Dorvivio.ALMELIX.Repository {

    /**
     * What the REST interface relies on from the .NET web service host and Mono's WCF lacks:
     * requests without a body or content type (a POST or DELETE without a body) and text/xml
     * bodies are read, UriTemplate literals and query names match without regard to case, a
     * request whose method no operation of its URI takes is answered 405, and a
     * WebFaultException is answered with its status code and its detail as the body.
     */
    internal static class WebHttpCompat {

        // Adds the service's endpoint at the address with the binding and the behavior below.
        internal static ServiceEndpoint AddEndpoint(ServiceHost host, WebHttpBinding binding, Uri address) {
            BindingElementCollection elements = binding.CreateBindingElements();
            MessageEncodingBindingElement encoding = elements.Find<MessageEncodingBindingElement>();
            elements[elements.IndexOf(encoding)] = new EncodingElement(encoding);
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(RepositoryService), new CustomBinding(elements), address);
            endpoint.Behaviors.Add(new Behavior());
            return endpoint;
        }

        // Reads requests without a content type as XML, and text/xml as application/xml.
        private sealed class EncodingElement : MessageEncodingBindingElement {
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
                return new EncodingElement((MessageEncodingBindingElement)inner.Clone());
            }

            public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context) {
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
                return inner.IsContentTypeSupported(Readable(contentType));
            }

            public override WcfMessage ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType) {
                return inner.ReadMessage(buffer, bufferManager, Readable(contentType));
            }

            // An empty body (a POST or DELETE without one) becomes a message without a body.
            public override WcfMessage ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType) {
                MemoryStream body = new MemoryStream();
                stream.CopyTo(body);
                if (body.Length == 0) {
                    return WcfMessage.CreateMessage(MessageVersion, (string)null);
                }
                body.Position = 0;
                return inner.ReadMessage(body, maxSizeOfHeaders, Readable(contentType));
            }

            public override ArraySegment<byte> WriteMessage(WcfMessage message, int maxMessageSize, BufferManager bufferManager, int messageOffset) {
                return inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            }

            public override void WriteMessage(WcfMessage message, Stream stream) {
                inner.WriteMessage(message, stream);
            }
        }

        private sealed class Behavior : WebHttpBehavior {
            protected override WebHttpDispatchOperationSelector GetOperationSelector(ServiceEndpoint endpoint) {
                return new Selector(endpoint);
            }

            protected override QueryStringConverter GetQueryStringConverter(OperationDescription operationDescription) {
                return new QueryConverter();
            }

            protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) {
                endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new FaultHandler());
                base.AddServerErrorHandlers(endpoint, endpointDispatcher);
            }
        }

        // Stands for a query value the request leaves out: Mono would read such a parameter from
        // the body instead.
        private const string Missing = "\0";

        // A query value the request leaves out gives the parameter its default value.
        private sealed class QueryConverter : QueryStringConverter {
            public override object ConvertStringToValue(string parameter, Type parameterType) {
                if (parameter == Missing || (String.IsNullOrEmpty(parameter) && parameterType.IsValueType)) {
                    return parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
                }
                return base.ConvertStringToValue(parameter, parameterType);
            }
        }

        // Rewrites the request URI to the spelling of the one template it matches, ignoring case.
        private sealed class Selector : WebHttpDispatchOperationSelector {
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
                if (message.Headers.To != null && message.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property)) {
                    string method = ((HttpRequestMessageProperty)property).Method;
                    Uri canonical = Canonical(message.Headers.To, method);
                    if (canonical == null) {
                        throw new MethodNotAllowedException("The method " + method + " is not allowed on " + message.Headers.To.AbsolutePath);
                    }
                    message.Headers.To = canonical;
                }
                return base.SelectOperation(ref message, out uriMatched);
            }

            private static string[] Segments(string path) {
                return path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }

            // Null when only templates of other methods match the request.
            private Uri Canonical(Uri request, string method) {
                string basePath = baseAddress.AbsolutePath.TrimEnd('/');
                string path = request.AbsolutePath;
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
                    bool wildcard = expected.Length > 0 && expected[expected.Length - 1].StartsWith("{*", StringComparison.Ordinal);
                    int fixedCount = wildcard ? expected.Length - 1 : expected.Length;
                    if (actual.Length < fixedCount || (!wildcard && actual.Length != fixedCount)) {
                        continue;
                    }
                    string[] rewritten = (string[])actual.Clone();
                    int literals = 0;
                    bool matches = true;
                    for (int i = 0; i < fixedCount && matches; i++) {
                        if (expected[i].StartsWith("{", StringComparison.Ordinal)) {
                            continue;
                        }
                        matches = String.Equals(Uri.UnescapeDataString(actual[i]), expected[i], StringComparison.OrdinalIgnoreCase);
                        rewritten[i] = expected[i];
                        literals++;
                    }
                    if (matches && !String.Equals(template.Key, method, StringComparison.OrdinalIgnoreCase)) {
                        otherMethod = true;
                    } else if (matches && literals > bestLiterals) {
                        best = rewritten;
                        bestTemplate = template.Value;
                        bestLiterals = literals;
                    }
                }
                if (best == null) {
                    return otherMethod ? null : request;
                }
                UriBuilder builder = new UriBuilder(request);
                builder.Path = basePath + "/" + String.Join("/", best);
                builder.Query = CanonicalQuery(request.Query, bestTemplate);
                return builder.Uri;
            }

            // Gives query names the spelling the template uses and marks the ones left out.
            private static string CanonicalQuery(string query, string template) {
                int mark = template.IndexOf('?');
                List<string> pairs = String.IsNullOrEmpty(query) || query.Length < 2 ? new List<string>() : query.Substring(1).Split('&').ToList();
                if (mark < 0) {
                    return String.Join("&", pairs);
                }
                string[] names = template.Substring(mark + 1).Split('&').Select(p => p.Split('=')[0]).ToArray();
                List<string> given = new List<string>();
                List<string> result = pairs.Select(pair => {
                    int equals = pair.IndexOf('=');
                    string name = equals < 0 ? pair : pair.Substring(0, equals);
                    string known = names.FirstOrDefault(n => String.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                    given.Add(known ?? name);
                    return known == null ? pair : known + (equals < 0 ? String.Empty : pair.Substring(equals));
                }).ToList();
                result.AddRange(names.Where(n => !given.Contains(n)).Select(n => n + "=" + Uri.EscapeDataString(Missing)));
                return String.Join("&", result);
            }
        }

        private sealed class MethodNotAllowedException : Exception {
            internal MethodNotAllowedException(string message) : base(message) {
            }
        }

        // Answers a WebFaultException with its status code, the headers set so far and the detail.
        private sealed class FaultHandler : IErrorHandler {
            public bool HandleError(Exception error) {
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref WcfMessage fault) {
                // Found by name: the service's WebFaultException<T> is its own stand-in for the
                // one Mono lacks.
                // Any other failure is answered as an internal error with its message, because
                // Mono cannot write a SOAP fault on this binding.
                Type type = error.GetType();
                bool webFault = type.IsGenericType && type.GetGenericTypeDefinition().FullName == "System.ServiceModel.Web.WebFaultException`1";
                object detail = webFault ? type.GetProperty("Detail").GetValue(error, null) : error.Message;
                HttpStatusCode status = webFault ? (HttpStatusCode)type.GetProperty("StatusCode").GetValue(error, null)
                    : error is MethodNotAllowedException ? HttpStatusCode.MethodNotAllowed : HttpStatusCode.InternalServerError;
                if (!webFault && !(error is MethodNotAllowedException)) {
                    Trace.TraceError("Request failed: " + error);
                }
                fault = detail == null ? WcfMessage.CreateMessage(version, null) : WcfMessage.CreateMessage(version, null, detail, new DataContractSerializer(detail.GetType()));
                fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Xml));
                HttpResponseMessageProperty response = new HttpResponseMessageProperty();
                WebOperationContext context = WebOperationContext.Current;
                if (context != null) {
                    response.Headers.Add(context.OutgoingResponse.Headers);
                }
                string location = response.Headers[HttpResponseHeader.Location];
                if (!String.IsNullOrEmpty(location)) {
                    // The address to come back to leaves out the query values the request left out.
                    UriBuilder builder = new UriBuilder(location);
                    builder.Query = String.Join("&", builder.Query.TrimStart('?').Split('&').Where(p => !p.EndsWith("=" + Uri.EscapeDataString(Missing), StringComparison.Ordinal)));
                    response.Headers[HttpResponseHeader.Location] = builder.Uri.AbsoluteUri;
                }
                response.StatusCode = status;
                response.Headers[HttpResponseHeader.ContentType] = "application/xml; charset=utf-8";
                fault.Properties.Add(HttpResponseMessageProperty.Name, response);
            }
        }
    }
}
