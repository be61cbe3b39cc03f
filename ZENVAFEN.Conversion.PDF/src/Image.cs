using System.Globalization;
using IxleRen.XDoc.Print;
using PDFlib_dotnet;

namespace ZENVAFEN.Conversion.PDF
{
    /// <summary>
    /// A picture file loaded once into the PDF document and placed wherever the document shows it.
    /// </summary>
    internal class Image
    {
        private readonly PDFlib _pdfLib;
        private readonly int _handle;

        private Image(PDFlib pdfLib, int handle)
        {
            _pdfLib = pdfLib;
            _handle = handle;
        }

        /// <summary>
        /// Loads the picture's file at the painter's resolution; null when it cannot be loaded.
        /// </summary>
        public static Image Create(PdfPainter painter, PictureShape pictureShape)
        {
            string options = string.Format(CultureInfo.InvariantCulture, "dpi={{{0} {1}}} errorpolicy=return", painter.DpiX, painter.DpiY);
            int handle = painter.PdfLib.load_image("auto", pictureShape.PictureContainer.FileName, options);
            if (handle == -1)
            {
                return null;
            }

            return new Image(painter.PdfLib, handle);
        }

        /// <summary>
        /// Places the picture with its bottom-left corner at x, y (points), at the shape's size.
        /// </summary>
        public void Draw(double x, double y, PictureShape pictureShape)
        {
            string options = string.Format(CultureInfo.InvariantCulture, "boxsize={{{0} {1}}} fitmethod=entire",
                pictureShape.BasicWidth * PdfPainter.TwipsToPointScale, pictureShape.BasicHeight * PdfPainter.TwipsToPointScale);
            _pdfLib.fit_image(_handle, x, y, options);
        }
    }
}
