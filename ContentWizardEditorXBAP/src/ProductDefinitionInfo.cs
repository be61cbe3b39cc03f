namespace ContentWizardEditorXBAP
{
    /// <summary>
    /// The product definition the host page hands over for editing.
    /// </summary>
    public class ProductDefinitionInfo
    {
        public uint ProductDefinitionId { get; set; }

        /// <summary>
        /// The definition's XML; null or empty for a new definition.
        /// </summary>
        public byte[] ProductDefinitionXml { get; set; }

        public string ObjectName { get; set; }

        public string RevisionNr { get; set; }
    }
}
