using System;
using System.ServiceModel;
using IxleRen.Runtime.WCF;
using System.ServiceModel.Description;
using IxleRen.Security.Types;
using System.IdentityModel.Policy;
using System.ServiceModel.Security;
using IxleRen.Runtime.Types;

namespace IxleRen.OWS
{
	/// <summary>
	/// Specialized runtime service for OWS almost exclusively realted to their WCF
	/// implementation.
	/// </summary>
	public class OWSRuntimeService : AbstractWcfService, IExtension<ServiceHostBase>, IRuntimeRepositoryServiceProvider
	{
		#region Members

		/// <summary>
		/// Reference to the actual host for the running service.
		/// </summary>
		protected ServiceHost fOWSHost;

		#endregion //Members


		/// <summary>
		/// Kill.
		/// </summary>
		protected override void Cleanup()
		{
			// Nulling the field after disposal makes the next Start build a fresh host instead of
			// reopening a disposed one.
			if (fOWSHost != null)
			{
				((IDisposable)fOWSHost).Dispose();
				fOWSHost = null;
			}
		}

		/// <summary>
		/// Kickoff our wcf service side of the runtime.
		/// </summary>
		protected override void Start()
		{
			if (fOWSHost == null)
			{
				fOWSHost = new ServiceHost(typeof(OWSService));
				// Custom mode makes the principal come from the authorization policy below rather
				// than from Windows or role providers.
				fOWSHost.Authorization.PrincipalPermissionMode = PrincipalPermissionMode.Custom;
				// Claims from issued tokens pass through this policy, the only external one,
				// before operations run.
				fOWSHost.Authorization.ExternalAuthorizationPolicies = new System.Collections.ObjectModel.ReadOnlyCollection<IAuthorizationPolicy>(new IAuthorizationPolicy[] { new SAMLClaimsAuthorizationPolicy() });
				// Token signing certificates are accepted if trusted directly or chained to a
				// trusted root.
				fOWSHost.Credentials.IssuedTokenAuthentication.CertificateValidationMode = X509CertificateValidationMode.PeerOrChainTrust;
				// Extensions must be added before Open, and this lets the service find the
				// repository through its host.
				fOWSHost.Extensions.Add(this);
			}

			fOWSHost.Open();
		}

		/// <summary>
		/// Stop all (parent) services.
		/// </summary>
		protected override void Stop()
		{
			// A closed host can't be opened again, so it is dropped and the next Start builds a new one.
			if (fOWSHost != null)
			{
				fOWSHost.Close();
				fOWSHost = null;
			}
		}



		/// <summary>
		/// To access the WCF host itself.  For instance, to get it open or closed.
		/// </summary>
		public override System.ServiceModel.ServiceHost WcfServiceHost { get { return fOWSHost; } }

		/// <summary>
		/// Name of the service.
		/// </summary>
		public override string WcfServiceName { get { return "OWS"; } }

		/// <summary>
		/// Interface to the Repository.
		/// </summary>
		public IRepositoryService RepositoryService { get { return this.Runtime.RepositoryService; } }

		/// <summary>
		/// Extension.
		/// </summary>
		public void Attach(ServiceHostBase owner) {}

		/// <summary>
		/// Extension.
		/// </summary>
		public void Detach(ServiceHostBase owner) {}
	}
}
