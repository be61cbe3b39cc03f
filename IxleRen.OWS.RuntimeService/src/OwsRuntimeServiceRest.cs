using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Dorvivio.ALMELIX.Repository;

namespace IxleRen.OWS
{
	/// <summary>
	/// Specialized runtime service for OWS almost exclusively realted to their WCF
	/// implementation.
	/// </summary>
	public class OwsRuntimeServiceRest : OWSRuntimeService
	{
		/// <summary>
		/// Wcf rest service name.
		/// </summary>
		public override string WcfServiceName { get { return "OWSRest"; } }

		/// <summary>
		/// Kickoff our wcf service side of the runtime.
		/// </summary>
		protected override void Start()
		{
			// Stop and Cleanup drop the host, so each Start after them builds a new one.
			if (fOWSHost == null)
			{
				fOWSHost = new ServiceHost(typeof(OWSServiceRest));

				// Wrapped JSON bodies, which Mono's webHttp neither reads nor can be configured for.
				foreach (ServiceEndpoint endpoint in fOWSHost.Description.Endpoints)
				{
					WebHttpCompat.Apply(endpoint, WebMessageBodyStyle.Wrapped, WebMessageFormat.Json);
				}

				// Registering this object lets service code reach the runtime through the host's
				// extensions.
				fOWSHost.Extensions.Add(this);
			}

			fOWSHost.Open();
		}
	}
}
