// Stand-in for System.ServiceModel.Web.WebFaultException<T>, which Mono's System.ServiceModel.Web
// lacks. The repository service (035) compiles this file into its own assembly, so its code binds
// to this type (compiler warning CS0436) and runs under Mono; on .NET it behaves the same.
namespace System.ServiceModel.Web
{
    using System.Net;
    using System.ServiceModel;

    /// <summary>
    /// A fault the web host answers with the given HTTP status code and the detail as the body.
    /// </summary>
    public class WebFaultException<T> : FaultException<T>
    {
        public WebFaultException(T detail, HttpStatusCode statusCode)
            : base(detail)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
