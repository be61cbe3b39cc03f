using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dorvivio.ALMELIX.Repository
{
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "MsgList")]
    public class MessageTypeList : Message
    {
        #region Fields

        /// <summary>
        /// The list type is serialised but has no effect on expansion; all list kinds join the same
        /// way.
        /// </summary>
        private MessageListType listType;

        private string separator;

        private Collection<Message> parameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageTypeList"/> class.
        /// </summary>
        public MessageTypeList()
            : base(MessageType.MsgList)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the type of the list.
        /// Needed so that XmlIncludes can be defined beforehand.
        /// </summary>
        /// <value>The type of the list.</value>
        [DataMember(Name = "ListType")]
        public string ListTypeString
        {
            get { return ListTypeToString(ListType); }
            set { ListType = StringToListType(value); }
        }

        /// <summary>
        /// Gets the separator.
        /// </summary>
        /// <value>The separator.</value>
        [DataMember]
        public string Separator
        {
            get { return separator; }
            set { separator = value; }
        }

        /// <summary>
        /// Gets a collection of the parameters to be expanded.  These might be templates themselves or
        /// what could be thought of as primitive types
        /// </summary>
        /// <value>The parameters.</value>
        [DataMember]
        public Collection<Message> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        internal MessageListType ListType
        {
            get { return listType; }
            set { listType = value; }
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public override string Expanded()
        {
            string return_value = string.Empty;

            if (Parameters != null)
            {
                // The counter is not used in expansion.
                int count = 0;
                foreach (Message message in Parameters)
                {
                    count++;
                    // The separator goes before each element after the first non-empty output, so
                    // leading empty elements add no separator, e.g. ["", "a", "b"] with ", " gives
                    // "a, b".
                    if (return_value.Length > 0)
                    {
                        // A null separator appends nothing, so elements run together.
                        return_value += Separator;
                    }

                    // Each element expands recursively, so nested lists and templates are
                    // flattened into one string.
                    return_value += message.Expanded();
                }
            }

            return return_value;
        }

        #endregion


        /// <summary>
        /// Unknown list type strings on the wire throw during deserialisation.
        /// </summary>
        private static MessageListType StringToListType(string value)
        {
            if (!messageListTypeDictonary.ContainsValue(value))
            {
                throw new NotImplementedException("Unknown message type");
            }
            else
            {
                return messageListTypeDictonary.FirstOrDefault(x => x.Value == value).Key;
            }
        }

        /// <summary>
        /// Lists the type to string.
        /// </summary>
        /// <param name="value">The value.</param>
        private static string ListTypeToString(MessageListType value)
        {
            if (!messageListTypeDictonary.ContainsKey(value))
            {
                throw new NotImplementedException("Unknown message type");
            }
            else
            {
                return messageListTypeDictonary[value];
            }
        }

        /// <summary>
        /// Static Dictionary containing types of list values and their lookups
        /// </summary>
        private static Dictionary<MessageListType, string> messageListTypeDictonary = new Dictionary<MessageListType, string>{
            {MessageListType.Lines, "Lines"},
            {MessageListType.Enumeration, "Enumeration"},
            {MessageListType.Other, "Other"}
            };
    }
}
