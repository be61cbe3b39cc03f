using System.ServiceModel;

namespace IxleRen.OWS
{
	/// <summary>
	/// Specialized runtime service for OWS almost exclusively realted to their WCF
	/// implementation.
	/// </summary>
	public class OwsRuntimeServiceBasic : OWSRuntimeService
	{
		/// <summary>
		/// Wcf basic service name.
		/// </summary>
		public override string WcfServiceName { get { return "OWSBasic"; } }

		/// <summary>
		/// Kickoff our wcf service side of the runtime.
		/// </summary>
		protected override void Start()
		{
			// Stop and Cleanup drop the host, so each Start after them builds a new one.
			if (fOWSHost == null)
			{
				fOWSHost = new ServiceHost(typeof(OWSServiceBasic));
				
				// Registering this object lets service code reach the runtime through the host's
				// extensions.
				fOWSHost.Extensions.Add(this);
			}

			fOWSHost.Open();
		}
	}
}
