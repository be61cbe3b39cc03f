namespace IxleRen.Common.Types
{
    /// <summary>
    /// Layer on which content is drawn.
    /// </summary>
    public enum OdinPageLayer
    {
        /// <summary>
        ///     Über dem Content-Layer.
        /// </summary>
        Foreground,

        /// <summary>
        ///     Unter dem Bildlayer.
        /// </summary>
        Background
    }
}
