/*
 * Holds a TIFF layout made of width, height, X and Y position and an integer scale, and converts
 * it to and from one slash-separated text form. CreateFromString starts from a new instance with
 * the constructor defaults, then overwrites four required fields and an optional fifth in a fixed
 * order. SerializeToString writes all five fields in that same order, so its output can be passed
 * back to CreateFromString.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;


namespace IxleRen.Odin.Types
{
    public class TiffLayoutInfo
    {
        #region Private Fields
        private double fWidth;
        private double fHeight;
        private double fXPosition;
        private double fYPosition;
        private int fScale;
        #endregion

        #region Public Porperties

        public double Width
        {
            get { return fWidth; }
            set { fWidth = value; }
        }
        public double Height
        {
            get { return fHeight; }
            set { fHeight = value; }
        }
        public double XPosition
        {
            get { return fXPosition; }
            set { fXPosition = value; }
        }
        public double YPosition
        {
            get { return fYPosition; }
            set { fYPosition = value; }
        }
        public int Scale
        {
            get { return fScale; }
            set { fScale = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// These defaults stay in effect for any field a parsed string does not supply, which is
        /// only ever Scale.
        /// </summary>
        public TiffLayoutInfo()
        {
            Height = 1123;
            Width = 794;
            XPosition = 0;
            YPosition = 0;
            Scale = 100;
        }
        #endregion

        #region Parser

        /// <summary>
        /// CreateFromString is an static function to parse an input layout string
        /// into a TiffLayoutInfo object. the input layout string can be created 
        /// by SerializeToString
        /// 
        /// Format:
        /// "Width/Height/Xposition/YPosition/Scale"
        /// 
        /// Sample:
        /// "1123/794/10/-0.1/65"
        /// 
        /// </summary>
        /// <param name="tiffLayoutString"></param>
        /// <returns>TiffLayoutInfo instance</returns>
        public static TiffLayoutInfo CreateFromString(string tiffLayoutString)
        {
            // Null or empty input skips parsing entirely and returns null rather than throwing.
            TiffLayoutInfo result = null;
            if (!string.IsNullOrEmpty(tiffLayoutString))
            {
                string[] parameters = tiffLayoutString.Split('/');
                // Fewer than four segments throws before anything is parsed; for example
                // "10/20/30" splits into three parts. Segments after the fifth are never read.
                if (parameters.Length < 4)
                {
                    throw new InvalidOperationException(SR.ErrorTiffLayoutParamsMissing);
                }
                // i is the 1-based position of the field being parsed and is advanced only after a
                // parse succeeds, so the error names the failing field; for "1/2/x/4", i is 3 when
                // the third parse fails.
                int i = 1;
                try
                {
                    result = new TiffLayoutInfo();
                    // InvariantCulture fixes '.' as the decimal separator whatever the machine
                    // locale, matching SerializeToString.
                    result.Width = double.Parse(parameters[0],
                        CultureInfo.InvariantCulture);
                    i++;
                    result.Height = double.Parse(parameters[1],
                        CultureInfo.InvariantCulture);
                    i++;
                    result.XPosition = double.Parse(parameters[2],
                        CultureInfo.InvariantCulture);
                    i++;
                    result.YPosition = double.Parse(parameters[3],
                        CultureInfo.InvariantCulture);
                    i++;
                    // With exactly four segments, Scale keeps its default of 100.
                    if (parameters.Length >= 5)
                    {
                        result.Scale = int.Parse(parameters[4],
                            CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception e)
                {
                    // Any parse failure is rewrapped with its position and the whole input,
                    // keeping the original exception as the inner exception.
                    throw new InvalidOperationException(
                        SR.ErrorTiffLayoutParamInvalid(i, tiffLayoutString, e.Message),
                        e);
                }

            }
            return result;
        }
        public string SerializeToString()
        {
            // Always writes five fields, including Scale, in invariant culture; the defaults
            // produce "794/1123/0/0/100".
            return string.Format("{0}/{1}/{2}/{3}/{4}",
                Width.ToString(CultureInfo.InvariantCulture),
                Height.ToString(CultureInfo.InvariantCulture),
                XPosition.ToString(CultureInfo.InvariantCulture),
                YPosition.ToString(CultureInfo.InvariantCulture),
                Scale.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
