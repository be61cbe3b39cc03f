using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Custom process stage context. Serialization only works if the OdinStackContext base is also
    /// marked serializable.
    /// </summary>
    [Serializable]
	public class OdinCustomProcessContext : OdinStackContext, IOdinCustomProcessContext
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OdinCustomProcessContext()
			: base()
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinCustomProcessContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(stack, envelope, job)
		{
		}
	}
}
