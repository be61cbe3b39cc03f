using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace IxleRen.CCM
{
	/// <summary>
	/// The base class for a CcmException.
	/// </summary>
	[Serializable]
	public class CcmException : Exception
	{

		#region Constructors
		/// <summary>
		/// No args constructor.
		/// </summary>
		public CcmException()			
		{
		}
		/// <summary>
		/// Constructor with message and parameters.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="parameters">Other parameters.</param>
		public CcmException(string message, params object[] parameters) : 
			base(string.Format(CultureInfo.InvariantCulture, message, parameters))
		{
		}

		/// <summary>
		/// Constructor with message, inner exception and parameters.
		/// </summary>
		/// <param name="innerException">Inner Exception.</param>
		/// <param name="message">Message.</param>
		/// <param name="parameters">Other parameters.</param>
		public CcmException(Exception innerException, string message, params object[] parameters) : 
			base(string.Format(CultureInfo.InvariantCulture, message, parameters), innerException)
		{
		}

		/// <summary>
		/// Constructor with Serialization.
		/// </summary>
		/// <param name="info">SerializationInfo object.</param>
		/// <param name="context">StreamingContext object.</param>
		protected CcmException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#endregion

	}
}
