namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Net;

    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "Exception")]
    public class DataExceptionDetails
    {
        #region Fields

        /// <summary>
        /// Each category must have exactly one entry with a unique string, or the reverse lookup
        /// during deserialisation picks the wrong key or throws.
        /// </summary>
        private static Dictionary<DataExceptionCategory, string> exceptionCategoryDictonary = new Dictionary<DataExceptionCategory, string>{
            {DataExceptionCategory.Authentication, "Authentication"},
            {DataExceptionCategory.Authorization, "Authorization"},
            {DataExceptionCategory.Processing, "Processing"},
            { DataExceptionCategory.None, "None" },
            {DataExceptionCategory.Forbidden,"Forbidden"},
            {DataExceptionCategory.NotFound,"Not Found"},
            {DataExceptionCategory.TooManyConcurrentRequests, "TooManyConcurrentRequests" },
            {DataExceptionCategory.GENERAL_FAILURE, "GENERAL_FAILURE"},
            {DataExceptionCategory.UNAUTHORIZED, "UNAUTHORIZED"},
            {DataExceptionCategory.OPERATION_FORBIDDEN, "OPERATION_FORBIDDEN"},
            {DataExceptionCategory.INVALID, "INVALID"},
            {DataExceptionCategory.SEMANTICALLY_INVALID, "SEMANTICALLY_INVALID"},
            {DataExceptionCategory.SEMANTIC_EXCEPTION, "SEMANTIC_EXCEPTION"},
            {DataExceptionCategory.NO_SUCH_RESOURCE, "NO_SUCH_RESOURCE"},
            {DataExceptionCategory.ProcessingInformation, "ProcessingInformation"},
            {DataExceptionCategory.RequestCouldNotBeCompleted, "RequestCouldNotBeCompleted"},
            {DataExceptionCategory.ResourceLimitReachedExceeded, "ResourceLimitReachedExceeded"},
            {DataExceptionCategory.UnknownException, "UnknownException"},
            {DataExceptionCategory.ClientCompatibility, "ClientCompatibility"},
            {DataExceptionCategory.Argument, "Argument"}

            };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataExceptionDetails"/> class.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="messageTemplate">The message template.</param>
        /// <param name="category">The category.</param>
        internal DataExceptionDetails(string messageId, string messageTemplate, DataExceptionCategory category)
        {
            //// no message parameters could be identified to expand the messageTemplate.
            Message = Message.CreateMessage(messageId, messageTemplate);
            this.Category = category;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataExceptionDetails"/> class.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="messageTemplate">The message template.</param>
        /// <param name="messageParameters">The message parameters.</param>
        /// <param name="category">The category.</param>
        internal DataExceptionDetails(string messageId, string messageTemplate, Message[] messageParameters, DataExceptionCategory category)
        {
            Message = Message.CreateMessage(messageId, messageTemplate, messageParameters);
            this.Category = category;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataExceptionDetails"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        internal DataExceptionDetails(string message, DataExceptionCategory category)
        {
            Message = Message.CreateMessage(message);
            this.Category = category;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataExceptionDetails"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        internal DataExceptionDetails(Message message, DataExceptionCategory category)
        {
            Message = message;
            this.Category = category;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="DataExceptionDetails"/> class from being created.
        /// </summary>
        private DataExceptionDetails()
        {
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Returns a header only for Processing and ProcessingInformation, where the message is
        /// expected to carry a location text; other categories yield an empty string.
        /// </summary>
        public string Header()
        {
            if (Category == DataExceptionCategory.Processing || Category == DataExceptionCategory.ProcessingInformation)
            {
                // The cast assumes the message is a MessageTypeText; a Processing category with a
                // template or list message throws InvalidCastException here.
                return "Location: " + ((MessageTypeText)Message).Text;
            }
            else
            {
                return String.Empty;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Exceptions the category string to exception category.
        /// </summary>
        /// <param name="value">The value.</param>
        private static DataExceptionCategory StringToExceptionCategory(string value)
        {
            // ContainsValue is a linear scan; an unknown string from the wire throws rather than
            // silently mapping to None.
            if (!exceptionCategoryDictonary.ContainsValue(value))
            {
                throw new NotImplementedException("Unknown exception catagory");
            }
            else
            {
                // FirstOrDefault is safe only because the check above guarantees a match; without
                // it a missing value would return the default key, None.
                return exceptionCategoryDictonary.FirstOrDefault(x => x.Value == value).Key;
            }
        }

        private static string ExceptionCategoryToString(DataExceptionCategory value)
        {
            // Any category added to the enum but not to the dictionary makes serialisation throw
            // here.
            if (!exceptionCategoryDictonary.ContainsKey(value))
            {
                throw new NotImplementedException("Unknown exception catagory");
            }
            else
            {
                return exceptionCategoryDictonary[value];
            }
        }

        #endregion



        #region Public Properties

        /// <summary>
        /// Gets the exception category string.
        /// </summary>
        /// <value>The exception category string.</value>
        [DataMember(Name = "Category")]
        public string ExceptionCategoryString
        {
            // Serialised form uses the dictionary strings, so NotFound travels as "Not Found" with
            // a space, not as the enum name.
            get { return DataExceptionDetails.ExceptionCategoryToString(this.Category); }
            // Setting an unrecognised string throws NotImplementedException during
            // deserialisation, failing the whole message.
            set { Category = DataExceptionDetails.StringToExceptionCategory(value); }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [DataMember(Name = "Message")]
        public Message Message { get; set; }
        /// <summary>
        /// The category itself is not a data member; it round-trips only through
        /// ExceptionCategoryString.
        /// </summary>
        public DataExceptionCategory Category { get; private set; }

        #endregion

    }
}
