using System;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Database task stage context. Serialization only works if the OdinStackContext base is also
    /// marked serializable.
    /// </summary>
    [Serializable]
	public class OdinDbTaskContext : OdinStackContext, IOdinDbTaskContext
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OdinDbTaskContext()
			: base()
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinDbTaskContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(stack, envelope, job)
		{
		}
	}
}
