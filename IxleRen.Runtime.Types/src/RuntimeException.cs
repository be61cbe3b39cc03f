using System;
using IxleRen.Common.Types;

namespace IxleRen.Runtime.Types
{
	/// <summary>
	/// An error of the runtime or of a component, with its category and token.
	/// </summary>
	[Serializable]
	public class RuntimeException : IxleRenException
	{
		public RuntimeException(string category, string token, string message)
			: base(category, token, message)
		{
		}

		public RuntimeException(string category, string token, string message, Exception innerException)
			: base(category, token, message, innerException)
		{
		}
	}
}
