/*
 * Holds the user-visible message texts for each language and shows them in message boxes owned by
 * the given form, all under one caption. The Language property accepts only a key that is present
 * in the text table, so Translate can look up the current language without handling a missing one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MitaFen {
    /// <summary>
    /// Turns message ids into text in the chosen language and shows them to the user
    /// in front of the owning form.
    /// </summary>
    internal sealed class Messager {
        internal enum MsgId {
            ErrUploadDocument,
            ErrEditDocumentGeneral,
            ErrUnexpected,
            MsgQuerySave
        }

        private const string Caption = "MitaFen";

        /// <summary>
        /// Language keys compare case-insensitively, so "en" selects the "En" table. Each table
        /// needs an entry for every MsgId that is shown, or Translate throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<MsgId, string>> Texts = new Dictionary<string, Dictionary<MsgId, string>>(StringComparer.OrdinalIgnoreCase) {
            {
                "En", new Dictionary<MsgId, string> {
                    { MsgId.ErrUploadDocument, "The Word document could not be uploaded." },
                    { MsgId.ErrEditDocumentGeneral, "An error occurred while working with the Word document." },
                    { MsgId.ErrUnexpected, "An unexpected error occurred." },
                    { MsgId.MsgQuerySave, "The document has been changed. Do you want to save the changes?" }
                }
            }
        };

        private readonly Form owner;
        private string language = "En";

        public Messager(Form owner) {
            this.owner = owner;
        }

        public string Language {
            get { return language; }
            set {
                if (value == null || !Texts.ContainsKey(value))
                    throw new ArgumentException("Language " + Log.Quote(value) + " is not supported by this ActiveX control.");
                language = value;
            }
        }

        public string Translate(MsgId id, string details) {
            var text = Texts[language][id];
            // Details follow the text after an empty line. For example, ErrUnexpected with
            // "timeout" gives the text, two line breaks, then "timeout". Null or empty details
            // give the bare text.
            return string.IsNullOrEmpty(details) ? text : text + Environment.NewLine + Environment.NewLine + details;
        }

        public void Error(MsgId id, string details) {
            MessageBox.Show(owner, Translate(id, details), Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public DialogResult Question(MsgId id) {
            return MessageBox.Show(owner, Translate(id, null), Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
