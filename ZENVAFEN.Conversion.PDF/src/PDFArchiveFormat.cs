/*
 * Lists PDF/A archive conformance levels a conversion may target, plus None.
 */
namespace ZENVAFEN.Conversion.PDF
{
    enum PDFArchiveFormat
    {
        None,
        PDFA_1a,
        PDFA_1b,
        PDFA_2a,
        PDFA_2b,
        PDFA_3a,
        PDFA_3b
    }
}
