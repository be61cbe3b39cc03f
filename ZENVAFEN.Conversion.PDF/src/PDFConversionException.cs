/*
 * Internal serializable exception holding a message and, through the second constructor, an
 * optional causing exception.
 */
using System;

namespace ZENVAFEN.Conversion.PDF
{
    [Serializable()]
    internal class PDFConversionException : Exception
    {
        public PDFConversionException(string msg) : base(msg) { }

        public PDFConversionException(string msg, Exception innerException) : base(msg, innerException) { }
    }
}
