namespace IxleRen.Common.Types
{
    /// <summary>
    ///     Ziel zur Bildung der MailBody im EMail-Ausgabeweg für ODIN.
    /// </summary>
    public enum OdinEmailPrinterBinType
    {
        /// <summary>
        /// Bin ist ein Attachment.
        /// </summary>
        Attachment,
        
        /// <summary>
        /// Bin soll an ein Sammlungs-Attachment angehängt werden
        /// </summary>
        AttachmentCollect,
        
        /// <summary>
        ///     Bin wird im MailBody eingebettet.
        /// </summary>
        Body,

        /// <summary>
        ///     Bin wird im Betreff eingebettet.
        /// </summary>
        Subject,
        Document = Attachment
    }
}
