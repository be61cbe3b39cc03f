namespace Dorvivio.ALMELIX.Repository
{
    /// <summary>
    /// The enum names must stay in step with the list type dictionary, which supplies the
    /// serialised strings.
    /// </summary>
    public enum MessageListType
    {
        /// <summary>
        /// Message is an array of messages that should be expanded as lines
        /// </summary>
        Lines,

        /// <summary>
        /// Message is an array of messages that should be expanded as an
        /// enumeration (i.e. with commas and a final and) although this should
        /// be directed by configuration, if possible
        /// </summary>
        Enumeration,

        /// <summary>
        /// Message list has some other meaning to be interpreted by a function
        /// </summary>
        Other
    }

    /// <summary>
    /// Every member needs an entry in the message type dictionary, or converting it to its
    /// serialised string throws.
    /// </summary>
    public enum MessageType
    {

        Text,
        Template,
        Number,
        DateTime,
        MsgList
    }
    /// <summary>
    /// Categorisation of the exception
    /// </summary>
    public enum DataExceptionCategory
    {
        /// <summary>
        /// None is the default for constructors that take no category.
        /// </summary>
        None,
        Authentication,
        Authorization,
        Forbidden,
        NotFound,
        Processing,
        TooManyConcurrentRequests,
        GENERAL_FAILURE,
        UNAUTHORIZED,
        OPERATION_FORBIDDEN,
        INVALID,
        SEMANTICALLY_INVALID,
        SEMANTIC_EXCEPTION,
        NO_SUCH_RESOURCE,
        ProcessingInformation,
        RequestCouldNotBeCompleted,
        ResourceLimitReachedExceeded,
        UnknownException,
        ClientCompatibility,
        Argument
    }
}
