using System;

namespace Dorvivio.ALMELIX.Repository
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Date message sent on the wire as a data contract DateTime value.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "DateTime")]
    public class MessageTypeDateTime : Message
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageTypeDateTime"/> class.
        /// </summary>
        public MessageTypeDateTime()
            : base(MessageType.DateTime)
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the date and time as specified by ISO-8601
        /// </summary>
        /// <value>The date time.</value>
        [DataMember]
        public DateTime DateTime { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public override string Expanded()
        {
            // Expansion uses the current thread culture, so the same value can read differently on
            // different servers, unlike the invariant number formatting.
            return DateTime.ToString();
        }

        #endregion
    }
}
