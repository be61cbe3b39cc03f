namespace DataInputEditorObjectConverter
{
    /// <summary>
    /// Image list slots of the data-input tree nodes.
    /// </summary>
    public enum TreeViewImageIndexes
    {
        RECORD,
        RECORDARRAY,
        FIELDSET
    }
}
