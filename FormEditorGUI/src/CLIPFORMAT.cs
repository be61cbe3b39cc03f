namespace FormEditorGUI
{
    /// <summary>
    /// Clipboard format of FORMATETC, a 16-bit WORD.
    /// </summary>
    public enum CLIPFORMAT : ushort
    {
        CF_TEXT = 1,
        CF_UNICODETEXT = 13
    }
}
