using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Archive stage context. Serialization only works if the OdinStackContext base is also marked
    /// serializable.
    /// </summary>
    [Serializable]
	public class OdinArchiveContext : OdinStackContext, IOdinArchiveContext
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OdinArchiveContext()
			: base()
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinArchiveContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(stack, envelope, job)
		{
		}
	}
}
