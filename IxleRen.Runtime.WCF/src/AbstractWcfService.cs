using System;
using System.ServiceModel;
using IxleRen.Runtime.Types;

namespace IxleRen.Runtime.WCF
{
	/// <summary>
	/// The base of the WCF services that the runtime hosts: the runtime hands the service in,
	/// starts and stops it, and disposes it when it shuts down.
	/// </summary>
	public abstract class AbstractWcfService : IDisposable
	{
		private bool fDisposed;

		/// <summary>
		/// The runtime that started the service.
		/// </summary>
		public IRuntime Runtime { get; private set; }

		public abstract ServiceHost WcfServiceHost { get; }

		public abstract string WcfServiceName { get; }

		#region called by the runtime
		public void StartService(IRuntime runtime)
		{
			if (runtime == null)
			{
				throw new ArgumentNullException("runtime");
			}
			Runtime = runtime;
			Start();
		}

		public void StopService()
		{
			Stop();
		}

		public void Dispose()
		{
			if (!fDisposed)
			{
				fDisposed = true;
				Cleanup();
			}
		}
		#endregion

		protected abstract void Start();

		protected abstract void Stop();

		protected abstract void Cleanup();
	}
}
