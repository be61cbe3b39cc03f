using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// hilft beimErzeugen von Meldungen auf Basis des InnerException-Strings 
    /// </summary>
    public static class ExceptionUtils
    {
        /// <summary>
        /// Leert alle Meldungen aus InnerException-Objekt aus und gibt Sie als String zurück, getrennt durch Zeilenschaltung("\r\n")
        /// </summary>
        public static string GetFullMessage(Exception? ex, bool ignoreTargetInvocationException, bool addData = true)
        {
            // A null exception yields an empty string rather than throwing, so callers can pass a
            // possibly missing exception.
            if (ex == null)
                return string.Empty;

            var msg = new StringBuilder();
            // Walks only the InnerException chain; the several inners of an AggregateException are
            // not visited here, unlike AggregateMessages.
            for (Exception? e = ex; e != null; e = e.InnerException)
            {
                // When ignoring is on, a TargetInvocationException contributes no line, but its
                // inner exception is still walked, so the real cause from reflection stays in the
                // text.
                if (!ignoreTargetInvocationException || !(e is TargetInvocationException))
                {
                    msg.AppendLine(e.Message);

                    // Each Data entry becomes a "key: value" line; a null value in Data gives an
                    // empty value text.
                    if (addData && e.Data != null)
                        foreach (System.Collections.DictionaryEntry data in e.Data)
                            msg.AppendLine(data.Key.ToString() + ": " + data.Value?.ToString());
                }
            }

            return msg.ToString();
        }

        /// <summary>
        /// Leert alle Meldungen aus InnerException-Objekt aus und gibt Sie als String zurück, getrennt durch Zeilenschaltung("\r\n")
        /// </summary>
        public static string GetFullMessage(Exception? ex) => GetFullMessage(ex, true, true);

        /// <summary>
        /// Leert alle Meldungen aus InnerException-Objekt aus und gibt Sie als String zurück, ohne Zeilenschaltung("\r\n")
        /// </summary>
        public static string GetFullMessageWithoutLineBreaks(Exception? ex)
        {
            var fullMessage = GetFullMessage(ex, true, false);
            // Replaces CRLF, lone CR and lone LF each by one space, so "a\r\nb\n" becomes "a b "
            // with the trailing line break turned into a space too.
            return Regex.Replace(fullMessage, @"\r\n?|\n", " ");
        }

        /// <summary>
        /// Convert the Exception to a string with inner exceptions.
        /// </summary>
        public static string AggregateMessages(this Exception e)
        {
            StringBuilder errMsg = new StringBuilder();
            AggregateMessages(errMsg, e);
            return errMsg.ToString();
        }

        /// <summary>
        /// Recursively convert the Exception and inner exceptions to a string
        /// </summary>
        private static void AggregateMessages(StringBuilder builder, Exception e)
        {
            // Every message is followed by a space and a line break, so even a single exception
            // ends with " \r\n".
            builder.Append(e.Message);
            builder.AppendLine(" ");

            // For an AggregateException all inner exceptions are recursed in order, and its
            // InnerException is not visited separately, since it is the first of InnerExceptions.
            if (e is AggregateException)
            {
                foreach (var inner in ((AggregateException)e).InnerExceptions)
                    AggregateMessages(builder, inner);
            }
            else if (e.InnerException is not null)
            {
                AggregateMessages(builder, e.InnerException);
            }
        }

        /// <summary>
        /// Creates a string with all messages separated with a "line feed".  
        /// This method is usefull displaying error messages to the user.
        /// </summary>
        public static string CreateErrorMessage(this Exception? e)
        {
            // Same text as AggregateMessages, but a null exception gives an empty string instead
            // of failing.
            if (e == null)
                return string.Empty;

            StringBuilder errMsg = new StringBuilder();
            AggregateMessages(errMsg, e);
            return errMsg.ToString();
        }
    }
}
