using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace IxleRen.Common.Types
{
	/// <summary>
	/// IxleRen Exception class used to store exception data in a unified manner
	/// </summary>
	[Serializable]
	public class IxleRenException: ApplicationException
	{
		#region Public & overrides attributes, operators
		#region constants

		/// <summary>
		/// Output exception message pattern
		/// </summary>
		private const string fMessagePattern = "Category: <{0}>, Token: <{1}> Message: {2}";

		/// <summary>
		/// Serialization key for the Category value
		/// </summary>
		private const string fCategoryKey = "category";

		/// <summary>
		/// Serialization key for the Token value
		/// </summary>
		private const string fTokenKey = "token";

		/// <summary>
		/// Exception category for external library exceptions
		/// </summary>
		private const string fExternal_Category = "external";

		/// <summary>
		/// Token for exceptions that don't have a token
		/// </summary>
		private const string fUnknown_Token = "unknown";

		#endregion
		#region Public properties

		/// <summary>
		/// Stays null when built by the parameterless constructor or when null is passed in; the
		/// Category property then turns null into an empty string and caches it.
		/// </summary>
		private string fCategory;

		/// <summary>
		/// Exception Messages types for IxleRen to allow categorizing errors.
		/// </summary>
		/// <example> GPS, MLD </example>
		public string Category => fCategory ?? (fCategory = string.Empty);

	    /// <summary>
	    /// Same null rules as fCategory; the Token property turns null into an empty string and
	    /// caches it.
	    /// </summary>
	    private string fToken;

		/// <summary>
		/// Exception message identifier to communicate status or error code.
		/// </summary>
		/// <example> DuplicateKey, InvalidComponent, Database_Error </example>
		public string Token => fToken ?? (fToken = string.Empty);

	    /// <summary>
		/// Get if this exception is handled exception or not.
		/// Exception is handled if throw from the method in tools.
		/// </summary>
		public bool Handled { get; protected set; }

		/// <summary>
		/// Value of formal parameter.
		/// This is used when the exception handled from Edit Input.
		/// </summary>
		public string InputItem { get; set; }

        /// <summary>
		/// Is this exception has token.
		/// </summary>
		/// <param name="token">token to check.</param>
		/// <returns>true if token is the same as a parameter.</returns>
		public bool IsError(string token)
		{
			// This compares the raw field, not Token, so a null field matches only a null
			// argument, not an empty string. Case is ignored, so "duplicatekey" matches
			// "DuplicateKey".
			return String.Compare( fToken, token, StringComparison.InvariantCultureIgnoreCase ) == 0;
        }

		/// <summary>
		/// Is this exception has category.
		/// </summary>
		/// <param name="category">the category to check.</param>
		/// <returns>true if category is the same as a parameter.</returns>
		public bool IsCategory(string category)
		{
			// This compares the raw field, so null and empty are not equal here, unlike the
			// Category property.
			return String.Compare( fCategory, category, StringComparison.InvariantCultureIgnoreCase ) == 0;
        }
		#endregion
		#region Public IxleRenException Constructors

		/// <summary>
		/// Creates an unhandled exception with an empty message.
		/// </summary>
		public IxleRenException() : base(string.Empty)
		{
			// Category and token stay null here, not the external/unknown defaults used by the
			// message-only constructors.
			Handled = false;
			// Only this constructor starts InputItem as an empty string; the others leave it null
			// until it is set.
			InputItem = string.Empty;
		}

        /// <summary>
        /// Base constructor requires a message is passed in for this field and optionally an
        /// innner exception
        /// </summary>
        /// <param name="message">The Exception Message</param>
		public IxleRenException(string message) : this (message, null)
        {
        }

		/// <summary>
		/// Base constructor requires a message is passed in for this field and optionally an
		/// innner exception
		/// </summary>
		/// <param name="message">The Exception Message</param>
		/// <param name="innerException">The Inner Exception to be wrapped.</param>
		public IxleRenException(string message, Exception innerException) : this(fExternal_Category, fUnknown_Token, message, innerException)
		{
		}

        /// <summary>
        /// Base constructor requires a category and token is passed in for the fields and optionally
        /// an innner exception
        /// </summary>
        /// <param name="category">Tas for the category of the message</param>
        /// <param name="token">Tag for the token of the message</param>
        /// <param name="message">The exception message</param>
        /// <param name="innerException">The Inner Exception to be wrapped.</param>
        public IxleRenException(string category, string token, string message, Exception innerException)
			: base(string.Format(fMessagePattern, category, token, message), innerException)
        {
            // The message is already formatted from these arguments, e.g. "Category: <GPS>, Token:
            // <DuplicateKey> Message: x".
            fCategory = category;
            fToken = token;
        }

		/// <summary>
		/// Base constructor requires a category and token is passed in for the fields and optionally
		/// an innner exception
		/// </summary>
		/// <param name="category">Tas for the category of the message</param>
		/// <param name="token">Tag for the token of the message</param>
		/// <param name="message">The exception message</param>
		public IxleRenException(string category, string token, string message) : this(category, token, message, null)
		{
		}

		/// <summary>
		/// Convert <see cref="IxleRenFault"/> object to <see cref="IxleRenException"/>.
		/// </summary>
		/// <param name="fault">the input fault.</param>
		public IxleRenException(IxleRenFault fault) : base(fault.Message)
		{
			// The fault message is used as-is, without the category/token pattern, and there is no
			// inner exception.
			fCategory = fault.Category;
			fToken = fault.Token;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Set customer exception handled.
		/// </summary>
		/// <param name="inputItem">Formal parameter name : value.</param>
		public void SetHandled(string inputItem)
		{
			// Handled and InputItem are not serialized, so both are lost across a serialization
			// boundary.
			Handled = true;
			InputItem = inputItem;
		}

		/// <summary>
		/// Set customer exception unhandled.
		/// </summary>
		public void SetUnhandled()
		{
			// InputItem keeps its last value; only the flag is cleared.
			Handled = false;
		}

		/// <summary>
		/// Throws a customer exception as handled.
		/// </summary>
		/// <param name="inputItem">the parameter item.</param>
		/// <param name="exception">the input exception.</param>
		public static void ThrowHandled(string inputItem, IxleRenException exception)
		{
			// This changes the caller's instance itself, so any other holder of this exception
			// sees it as handled.
			exception.Handled = true;
			exception.InputItem = inputItem;
			// Throwing the instance again resets its stack trace to this point.
			throw exception;
		}

		#endregion
		#endregion
		#region protected & private attributes, operators

		/// <summary>
		/// This constructor is needed for serialization.  It will be called by the Base class
		/// to allow serialization of this object.
		/// </summary>
		/// <param name="info">A SerializationInfo object that represents all data for
		/// serializing and deserializing this object.</param>
		/// <param name="context">A StreamingContext object for serializing and deserializing 
		/// the context of the current stream.</param>
		protected IxleRenException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Category and token are read only when info is given; otherwise they stay null.
			if (info != null)
			{
				// These keys must match the ones written in GetObjectData, or deserialization
				// fails.
				fCategory = info.GetString(fCategoryKey);
				// A null token was stored as null, so it comes back null and Token later returns
				// an empty string.
				fToken = info.GetString(fTokenKey);
			}
		}
		#endregion
		#region public & overrides methods

        /// <summary>
        /// Method for serialization.  It will be called by the Base class
        /// to allow serialization of this object.
        /// </summary>
        /// <param name="info">A SerializationInfo object that represents all data for
        /// serializing and deserializing this object.</param>
        /// <param name="context">A StreamingContext object for serializing and deserializing 
        /// the context of the current stream.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// The base data (message, inner exception, stack) is written first, and the extra
			// fields are added to the same info.
			base.GetObjectData(info, context);

			// Raw fields are stored, so null values round-trip as null rather than as empty
			// strings.
			info.AddValue(fCategoryKey, fCategory, typeof(string));
			info.AddValue(fTokenKey, fToken, typeof(string));
		}
		#endregion
	}
}
