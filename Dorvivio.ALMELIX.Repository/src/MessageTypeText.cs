namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Plain text message; it is the shape Header expects for a Processing exception.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "Text")]
    public class MessageTypeText : Message
    {
        #region Fields

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageTypeText"/> class.
        /// </summary>
        public MessageTypeText()
            : base(MessageType.Text)
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the message
        /// </summary>
        /// <value>Message text</value>
        [DataMember]
        public string Text { get; set; }

        #endregion

        #region Public Methods


        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public override string Expanded()
        {
            // Returns the text unchanged, including null if none was set.
            return Text;
        }

        #endregion

    }
}
