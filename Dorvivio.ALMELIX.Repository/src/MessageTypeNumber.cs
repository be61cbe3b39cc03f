using System.Globalization;

namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Integer message whose expansion does not depend on the server culture.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "Number")]
    public class MessageTypeNumber : Message
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageTypeNumber"/> class.
        /// </summary>
        public MessageTypeNumber()
            : base(MessageType.Number)
        {

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the number (which might represent a code, language independent).
        /// </summary>
        /// <value>The number.</value>
        [DataMember]
        public int Number { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public override string Expanded()
        {
            // Invariant culture keeps the digits and sign the same on every server, for example
            // -1234 stays "-1234" with no grouping.
            return Number.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
