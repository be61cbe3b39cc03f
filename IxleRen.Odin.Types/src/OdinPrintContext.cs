using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Print stage context. Serialization only works if the OdinStackContext base is also marked
    /// serializable.
    /// </summary>
    [Serializable]
	public class OdinPrintContext : OdinStackContext, IOdinPrintContext
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OdinPrintContext()
			: base()
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinPrintContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(stack, envelope, job)
		{
		}
	}
}
