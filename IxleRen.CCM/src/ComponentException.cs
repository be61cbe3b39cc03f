using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxleRen.Common.Types;

namespace IxleRen.CCM
{
	/// <summary>
	/// The base class for a ComponentException.
	/// </summary>
	[Serializable]
	public class ComponentException : IxleRenException
	{
		#region Constructors

		/// <summary>
		/// No args constructor.
		/// </summary>
		public ComponentException() : base()
		{
		}

		/// <summary>
		/// Constructor with message.
		/// </summary>
		/// <param name="message">Message.</param>
		public ComponentException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="inner">The inner exception.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, Exception inner, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters), inner)
		{
			// The message is already formatted in the base call, using the current culture. A null
			// format string, or a placeholder index past the supplied parameters, throws before
			// this body runs.
			this.Handled = false;
			// No input item applies to this overload, so it is left empty rather than null.
			this.InputItem = string.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters))
		{
			// Every new instance starts unhandled until SetHandled is called.
			this.Handled = false;
			this.InputItem = string.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="inputFile">The input file.</param>
		/// <param name="inner">The inner exception.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, string inputFile, Exception inner, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters), inner)
		{
			this.Handled = false;
			// A null file name is stored as an empty string, so readers of InputItem need no null
			// check.
			this.InputItem = inputFile ?? string.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="inputItemId">Id of the input item.</param>
		/// <param name="inner">The inner exception.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, long? inputItemId, Exception inner, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters), inner)
		{
			this.Handled = false;
			// The id is written with the invariant culture so its text does not depend on the
			// thread culture; 1234567 stays "1234567" with no group separators. A null id gives an
			// empty string, so InputItem is never null here.
			this.InputItem = inputItemId.HasValue ? Convert.ToString(inputItemId, CultureInfo.InvariantCulture) : string.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="inputFile">The input file.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, string inputFile, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters))
		{
			this.Handled = false;
			// A null file name becomes empty here too, as in the overload that takes an inner
			// exception.
			this.InputItem = inputFile ?? string.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="category">The category of error.</param>
		/// <param name="token">The error token.</param>
		/// <param name="inputItemId">Id of the input item.</param>
		/// <param name="formatMessage">The format message.</param>
		/// <param name="formatMessageParameters">The format message parameters.</param>
		public ComponentException(string category, string token, long? inputItemId, string formatMessage, params object[] formatMessageParameters)
			: base(category, token, string.Format(formatMessage, formatMessageParameters))
		{
			this.Handled = false;
			// This follows the same rule as the other id overload: the id is written as invariant
			// digits, and a null id gives an empty string.
			this.InputItem = inputItemId.HasValue ? Convert.ToString(inputItemId, CultureInfo.InvariantCulture) : string.Empty;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Sets the handled.
		/// </summary>
		public void SetHandled()
		{
			// Marking is one-way, because no member shown sets Handled back to false.
			this.Handled = true;
		}
		#endregion

		#region Structors
		/// <summary>
		/// Constructor with Serialization.
		/// </summary>
		/// <param name="info">SerializationInfo object.</param>
		/// <param name="context">StreamingContext object.</param>
		protected ComponentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Populates the serialization data.
		/// </summary>
		/// <param name="info">SerializationInfo object.</param>
		/// <param name="context">StreamingContext object.</param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
