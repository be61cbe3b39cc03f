namespace IxleRen.CCM.Legacy
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    using IxleRen.Common.Types;

    /// <summary>
    /// Exception related to the legacy implementation of CCM document composition.
    /// </summary>
    [Serializable]
    internal class LegacyException : IxleRenException
    {
        /// <summary>
        /// Exception category.
        /// </summary>
        private const string LegacyExceptionCategory = "CCM";

        /// <summary>
        /// All instances are built through the static factories below. The message is formatted
        /// with the invariant culture so its text does not change with the thread culture. Each
        /// placeholder index must have a matching parameter, or string.Format throws
        /// FormatException before the exception exists.
        /// </summary>
        private LegacyException(string token, Exception innerException, string message, params object[] parameters)
            : base(LegacyExceptionCategory, token, string.Format(CultureInfo.InvariantCulture, message, parameters), innerException)
        {
        }

        /// <summary>
        /// Required by the [Serializable] contract so the exception can be rebuilt from serialized
        /// data.
        /// </summary>
        protected LegacyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates an exception indicating that an error was raised processing the composition request.
        /// </summary>
        /// <param name="innerException">Exception that raised against InvalidRequest.</param>
        /// <returns>Exception that encapsulates details of this error.</returns>
        public static LegacyException InvalidRequest(Exception innerException)
        {
            // No parameters are passed, but the text still goes through string.Format, so any
            // brace added must be written as {{ or }}.
            return new LegacyException("InvalidRequest", innerException, "Request parameter of document composition cannot be processed.");
        }

        /// <summary>
        /// Creates an exception indicating that an error was raised composing the correspondence pack.
        /// </summary>
        /// <param name="innerException">Exception that raised against CompositionFailure.</param>
        /// <param name="correspondencePack">Failed CorrespondencePack.</param>
        /// <returns>Exception that encapsulates details of this error.</returns>
        public static LegacyException CompositionFailure(Exception innerException, CorrespondencePack correspondencePack)
        {
            // correspondencePack must not be null, or a NullReferenceException is thrown here
            // instead of this exception.
            return new LegacyException("CompositionFailure", innerException, "Unable to compose correspondence pack '{0}'.", correspondencePack.Reference);
        }

        /// <summary>
        /// Creates an exception indicating that an error was raised processing the output.
        /// </summary>
        /// <param name="innerException">Exception that raised against ProcessCompositionOutputFailure.</param>
        /// <param name="folder">Failed Folder.</param>
        /// <returns>Exception that encapsulates details of this error.</returns>
        public static LegacyException ProcessCompositionOutputFailure(Exception innerException, string folder)
        {
            // A null folder is formatted as an empty string inside the quotes.
            return new LegacyException("ProcessCompositionOutputFailure", innerException, "Unable to process composition output folder '{0}'.", folder);
        }

        /// <summary>
        /// Creates an exception indicating that an error was raised creating the HTML version of the cover letter.
        /// </summary>
        /// <param name="innerException">Exception that raised against HtmlCreationFailure.</param>
        /// <param name="correspondencePack">Failed CorrespondencePack.</param>
        /// <returns>Exception that encapsulates details of this error.</returns>
        public static LegacyException HtmlCreationFailure(Exception innerException, CorrespondencePack correspondencePack)
        {
            return new LegacyException("HtmlCreationFailure", innerException, "Unable to create html version of cover letter in correspondence pack '{0}'.", correspondencePack.Reference);
        }

        /// <summary>
        /// Creates an exception indicating that an error was raised during distribution of correspondence pack(s).
        /// </summary>
        /// <param name="innerException">Exception that raised against DistributionFailure.</param>
        /// <param name="jobFolder">The job folder Failed.</param>
        /// <param name="pack">The failed CorrespondencePack.</param>
        /// <returns>Exception that encapsulates details of this error.</returns>
        public static LegacyException DistributionFailure(Exception innerException, string jobFolder, CorrespondencePack pack)
        {
            // Identifies the pack by DocumentPack rather than Reference. pack must not be null.
            return new LegacyException("DistributionFailure", innerException, "Failed to generate Odin import in '{0}' for document pack '{1}'.", jobFolder, pack.DocumentPack);
        }
    }
}
