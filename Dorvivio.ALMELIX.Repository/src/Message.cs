namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Every concrete subclass must be listed as a known type, or the serialiser rejects a Message
    /// field holding it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository")]
    [KnownType(typeof(MessageTypeText))]
    [KnownType(typeof(MessageTypeNumber))]
    [KnownType(typeof(MessageTypeDateTime))]
    [KnownType(typeof(MessageTypeTemplate))]
    [KnownType(typeof(MessageTypeList))]
    [CLSCompliant(true)]
    public class Message
    {
        #region Fields

        /// <summary>
        /// Static Dictionary containing types of messages values and their lookups
        /// </summary>
        private static Dictionary<MessageType, string> messageTypeDictonary = new Dictionary<MessageType, string>{
            {MessageType.DateTime, "DateTime"},
            {MessageType.MsgList, "MsgList"},
            {MessageType.Number, "Number"},
            {MessageType.Text, "Text"},
            {MessageType.Template, "Template"}
            };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        protected Message()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        protected Message(MessageType type)
        {
            // Each subclass constructor passes its own type, so the serialised Type string always
            // matches the concrete class unless overwritten.
            MessageType = type;
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Gets the type of the message.
        /// Dead simple.  We just want a give mnemonical string resulting from the enum
        /// </summary>
        /// <value>The type of the message.</value>
        [DataMember(Name = "Type")]
        public string MessageTypeString
        {
            // Type is sent as a string from the dictionary rather than the enum value, so
            // reordering the enum does not change the wire format.
            get { return MessageTypeToString(MessageType); }
            // An unknown Type string throws during deserialisation rather than defaulting to Text.
            set { MessageType = StringToMessageType(value); }
        }

        #endregion

        #region Private Properties


        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>The type of the message.</value>
        private MessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets the type of the list.
        /// </summary>
        /// <value>The type of the list.</value>
        private MessageListType ListType { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="template">The template.</param>
        /// <param name="messageParameters">The message parameters.</param>
        public static Message CreateMessage(string messageId, string template, Collection<Message> messageParameters = null)
        {
            // The collection is stored as given, so later changes by the caller show up in this
            // message.
            MessageTypeTemplate return_value = new MessageTypeTemplate
            {
                MessageType = MessageType.Template,
                Template = template,
                Id = messageId,
                Parameters = null == messageParameters ? null : messageParameters
            };

            return return_value;
        }

        /// <summary>
        /// The array is wrapped in a new collection, so the template's list is separate from the
        /// caller's array.
        /// </summary>
        public static Message CreateMessage(string messageId, string template, Message[] messageParameters)
        {
            MessageTypeTemplate return_value = new MessageTypeTemplate
            {
                MessageType = MessageType.Template,
                Template = template,
                Id = messageId,
                Parameters = null == messageParameters ? null : new Collection<Message>(messageParameters)
            };

            return return_value;
        }

        /// <summary>
        /// Builds a list with no separator, so its expansion concatenates elements directly.
        /// </summary>
        public static Message CreateMessage(Message[] messageParameters)
        {
            MessageTypeList return_value = new MessageTypeList
            {
                MessageType = MessageType.MsgList,
                Parameters = null == messageParameters ? null : new Collection<Message>(messageParameters)
            };

            return return_value;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="elements">The elements.</param>
        public static Message CreateMessage(MessageListType listtype, string separator, Collection<Message> elements)
        {
            MessageTypeList return_value = new MessageTypeList();

            return_value.MessageType = MessageType.MsgList;
            return_value.ListType = listtype;
            return_value.Separator = separator;
            // Copies the elements, so the caller's collection and the list's parameters change
            // independently.
            return_value.Parameters = null == elements ? null : new Collection<Message>(elements);

            return return_value;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        public static Message CreateMessage()
        {
            // Yields an empty list that expands to an empty string until parameters are added.
            MessageTypeList return_value = new MessageTypeList
            {
                MessageType = MessageType.MsgList,
                Parameters = null
            };

            return return_value;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="message">The message.</param>
        public static Message CreateMessage(string message)
        {
            MessageTypeText return_value = new MessageTypeText() { MessageType = MessageType.Text, Text = message };

            return return_value;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="value">The value.</param>
        public static Message CreateMessage(int value)
        {
            MessageTypeNumber return_value = new MessageTypeNumber { MessageType = MessageType.Number, Number = value };

            return return_value;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        public static Message CreateMessage(DateTime dateTime)
        {
            MessageTypeDateTime return_value = new MessageTypeDateTime
            {
                MessageType = MessageType.DateTime,
                DateTime = dateTime
            };

            return return_value;
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <exception cref="InvalidOperationException">Attempt to add a parameter to a non-template message</exception>
        public void AddParameter(Message parameter)
        {
            // Only templates and lists hold parameters; the null collection is created on first
            // add so factory-built messages with null parameters still accept additions.
            MessageTypeTemplate template = this as MessageTypeTemplate;
            if (template != null)
            {
                if (template.Parameters == null)
                {
                    template.Parameters = new Collection<Message>();
                }

                template.Parameters.Add(parameter);
            }
            else
            {
                MessageTypeList list = this as MessageTypeList;
                if (list != null)
                {
                    if (list.Parameters == null)
                    {
                        list.Parameters = new Collection<Message>();
                    }

                    list.Parameters.Add(parameter);
                }
                else
                {
                    // Text, number and date messages have no parameter slot, so adding to them is
                    // rejected.
                    throw new InvalidOperationException("Attempt to add a parameter to a non-template message");
                }
            }
        }

        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public virtual string Expanded()
        {
            // Base expansion never reflects content; every concrete message type overrides it.
            return "dummy";
        }

        #endregion

        #region Private Methods        

        #region  MessageType

        /// <summary>
        /// Creates the message.  Important to get this in a converter.
        /// </summary>
        /// <param name="value">The value.</param>
        private static MessageType StringToMessageType(string value)
        {
            // Messages of unknown type on the wire throw instead of being read as a default.
            if (!messageTypeDictonary.ContainsValue(value))
            {
                throw new NotImplementedException("Unknown message type");
            }
            else
            {
                // The key lookup is safe only because the ContainsValue check guarantees a match.
                return messageTypeDictonary.FirstOrDefault(x => x.Value == value).Key;
            }
        }

        /// <summary>
        /// Messages the type to string.
        /// </summary>
        /// <param name="value">The value.</param>
        private static string MessageTypeToString(MessageType value)
        {
            // A new enum member without a dictionary entry makes serialisation throw here.
            if (!messageTypeDictonary.ContainsKey(value))
            {
                throw new NotImplementedException("Unknown message type");
            }
            else
            {
                return messageTypeDictonary[value];
            }
        }

        #endregion

        #endregion




    }
}
