namespace ZENVAFEN.Conversion.PDF
{
    /// <summary>
    /// Options of DocxToPDF.Convert.
    /// </summary>
    public class DocxToPdfOptions
    {
        public DocxToPdfOptions()
        {
            DPI = 300.0;
        }

        /// <summary>
        /// Fail on a font that cannot be loaded or a feature that cannot be drawn, instead of
        /// falling back or skipping it.
        /// </summary>
        public bool Strict { get; set; }

        /// <summary>
        /// Resolution of the images, in dots per inch.
        /// </summary>
        public double DPI { get; set; }

        /// <summary>
        /// 0 no outline, 1 a flat entry per bookmark, 2 nested entries from the headings.
        /// </summary>
        public int Outline { get; set; }

        /// <summary>
        /// Write PDF/A-1b.
        /// </summary>
        public bool PDFA { get; set; }
    }
}
