namespace ZENVAFEN.Conversion.PDF
{
    /// <summary>
    /// Passwords and permissions of DocxToPDF.Secure. A cleared right is denied to whoever opens
    /// the document without the permissions password.
    /// </summary>
    public class SecureOptions
    {
        public SecureOptions()
        {
            Print = true;
            Copy = true;
            Change = true;
            FieldEdit = true;
        }

        /// <summary>
        /// The permissions (master) password; it must not be null.
        /// </summary>
        public string PermPassword { get; set; }

        /// <summary>
        /// The password needed to open the document; none when empty.
        /// </summary>
        public string OpenPassword { get; set; }

        public bool Print { get; set; }

        public bool Copy { get; set; }

        public bool Change { get; set; }

        public bool FieldEdit { get; set; }
    }
}
