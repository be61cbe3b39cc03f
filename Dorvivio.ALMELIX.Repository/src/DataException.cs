namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

/// <Summary>
/// Exceptions thrown from within the repository toolkit project should be of this type.
/// </Summary>
[Serializable]
    public sealed class DataException : System.Exception
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        public DataException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        public DataException(Message message, DataExceptionCategory category)
            : base("See DataExceptionDetails")
        {
            // The base message is a fixed pointer text here, so callers reading Exception.Message
            // see no detail; the structured message lives only in DataExceptionDetails.
            DataExceptionDetails = new DataExceptionDetails(message, category);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="messageTemplate">The message template.</param>
        /// <param name="messageParameters">The message parameters.</param>
        public DataException(string messageId, string messageTemplate, params Message[] messageParameters)
            : base(messageTemplate)
        {
            // The category defaults to None, so this overload cannot produce a Forbidden or Not
            // Found response.
            DataExceptionDetails = new DataExceptionDetails(messageId, messageTemplate, messageParameters, DataExceptionCategory.None);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        public DataException(string messageText)
            : base(messageText)
        {
            // Every constructor except the parameterless one sets the details, so
            // DataExceptionDetails is null only for that one and after assignment.
            DataExceptionDetails = new DataExceptionDetails(messageText, DataExceptionCategory.None);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="messageText">The message text.</param>
        /// <param name="category">The category.</param>
        public DataException(string messageId, string messageText, DataExceptionCategory category)
            : base(messageText)
        {
            DataExceptionDetails = new DataExceptionDetails(messageId, messageText, category);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// Additional constructors to take into account of message catagory
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="messageTemplate">The message template.</param>
        /// <param name="category">The message category</param>
        /// <param name="messageParameters">The message parameters.</param>
        public DataException(string messageId, string messageTemplate, DataExceptionCategory category, params Message[] messageParameters)
            : base(messageTemplate)
        {
            // The template is passed both to the base message and to the details; the base text
            // keeps its unexpanded placeholders, while only the details can expand them.
            DataExceptionDetails = new DataExceptionDetails(messageId, messageTemplate, messageParameters, category);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="category">The category - to support Forbidden (403) or Not Found (404) REST responses</param>
        public DataException(string messageText, DataExceptionCategory category) : base(messageText)
        {
            // Category here drives the REST status, so Forbidden and NotFound must be passed
            // explicitly rather than relying on a default.
            DataExceptionDetails = new DataExceptionDetails(messageText, category);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="repositoryMessage">The repository message.</param>
        public DataException(string messageText, Message repositoryMessage)
            : base(messageText)
        {
            // The text and the structured message are independent; the base message shows
            // messageText while the details carry repositoryMessage, and they may disagree.
            DataExceptionDetails = new DataExceptionDetails(repositoryMessage, DataExceptionCategory.None);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="innerException">The inner exception.</param>
        public DataException(string messageText, Exception innerException)
            : base(messageText, innerException)
        {
            // The inner exception is kept only on the base exception, not in the details, so a
            // serialised details object alone carries no cause.
            DataExceptionDetails = new DataExceptionDetails(messageText, DataExceptionCategory.None);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        private DataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialising a serialised
            // exception fails to find the details.
            DataExceptionDetails = (DataExceptionDetails)info.GetValue("DataExceptionDetails", typeof(DataExceptionDetails));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the data exception details.
        /// </summary>
        /// <value>The data exception details.</value>
        public DataExceptionDetails DataExceptionDetails { get; set; }

        #endregion

        #region Public Methods

        #region Interface Public Methods

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs first so the standard exception fields are stored alongside the
            // details; skipping it would lose message, stack trace and inner exception on the
            // round trip.
            base.GetObjectData(info, context);
            // The stored object graph must itself be serialisable for this to succeed, since the
            // details are written as a single value.
            info.AddValue("DataExceptionDetails", DataExceptionDetails);
        }

        #endregion

        #endregion

    }
}
