using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Dorvivio.ALMELIX.Repository
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Contains a template message where $n will be replaced by the evaluated message contained at index n, where n is an index into the Parameters array (NB it is ONE based)
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.dorvivio-itp.com/repository", Name = "Template")]
    public class MessageTypeTemplate : Message
    {
        #region Fields

        private Collection<Message> parameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageTypeTemplate"/> class.
        /// </summary>
        public MessageTypeTemplate()
            : base(MessageType.Template)
        {
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Gets or sets the id to be used in error message resources
        /// </summary>
        /// <value>The id.</value>
        [DataMember]
        public string Id { get; set; }
        /// <summary>
        /// Gets the template for the message.  This should contain id's for the messages to be substituted.
        /// </summary>
        /// <value>The template.</value>
        [DataMember]
        public string Template { get; set; }

        /// <summary>
        /// Gets the message parameters.  Each order dependent item should correspond to a hole in the template starting at $1
        /// </summary>
        /// <value>The parameters.</value>
        [DataMember]
        public Collection<Message> Parameters
        {
            get { return this.parameters; }
            set { this.parameters = value; }
        }

        #endregion




        #region Public Methods

        /// <summary>
        /// Expandeds this instance.
        /// </summary>
        public override string Expanded()
        {
            // A null template with non-null parameters throws on IndexOf; with null parameters it
            // returns null.
            string return_value = Template;

            if (Parameters != null)
            {
                // Placeholders are one-based: the first parameter fills $1, the second $2.
                int count = 0;
                foreach (Message message in Parameters)
                {
                    count++;
                    string value = message.Expanded();
                    string parameter_place_holder = "$" + count.ToString(CultureInfo.InvariantCulture);
                    // A placeholder may carry a bracketed suffix such as $1<...>; only the first
                    // such occurrence per parameter is stripped before substitution.
                    int taglen_start = return_value.IndexOf(parameter_place_holder + "<", StringComparison.Ordinal);
                    if (taglen_start != -1)
                    {
                        // found a tag len after
                        int taglen_end = taglen_start + parameter_place_holder.Length;
                        int taglen_bracket = return_value.IndexOf(">", taglen_end, StringComparison.Ordinal);
                        if (taglen_bracket != -1)
                        {
                            // Removes from just after the placeholder through the closing bracket,
                            // e.g. "a $1<x> b" becomes "a $1 b" before $1 is replaced.
                            return_value = return_value.Remove(taglen_end, 1 + taglen_bracket - taglen_end);
                        }
                    }
                    // A placeholder followed by a further digit belongs to a higher index, so $1
                    // leaves $10 to the tenth parameter.
                    return_value = Regex.Replace(return_value, Regex.Escape(parameter_place_holder) + @"(?!\d)", match => value);
                }
            }

            return return_value;
        }

        #endregion
    }
}
