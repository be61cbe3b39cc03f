namespace IxleRen.Runtime.Foundation
{
	/// <summary>
	/// How a process run ended, as the runtime reports it to the components of the process.
	/// </summary>
	public class ProcessInfo
	{
		/// <summary>
		/// Empty when the run ended without error.
		/// </summary>
		public string ProcessErrorMessage { get; set; }
	}
}
