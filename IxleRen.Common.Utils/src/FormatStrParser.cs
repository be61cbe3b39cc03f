/*
 * Formats text with printf-like placeholders that start with '%'. The base class Parse walks the
 * rule, copies literal text and calls ParseParam at each placeholder; ParseParam reads flags,
 * digits, '*', ':' and '.' up to a conversion letter and hands the result to FormatParam.
 * FormatParam takes the parameter either by explicit index or from a running counter, converts it,
 * and pads it through AppendString into the shared result builder. Format resets parameters,
 * counter, buffer, position and builder before each run, so an instance can be reused but must not
 * run two Format calls at once.
 */
using System;
using System.Globalization;

namespace IxleRen.Common.Utils
{
    public class FormatStrParser : FormattedStringParser
    {
        /// <summary>
        /// Parameters of the current Format call; FormatParam and ParseParam index into this array,
        /// so fewer parameters than placeholders raises IndexOutOfRangeException.
        /// </summary>
        private object[]? fParams;
        /// <summary>
        /// Index of the next parameter to take in order; each '*' advances it, and so does each
        /// placeholder that has no explicit index.
        /// </summary>
        private int fCurrentParamNumber;

        /// <summary>
        /// Sets values how syntax errors are handled.
        ///	If <see cref="ErrorEmptyString"/> is true, empty string will by returned.
        /// </summary>
        private bool fErrorEmptyString;

        public FormatStrParser() : base()
        {
            // '%' marks a placeholder for the base parser; a doubled '%%' is copied out as one
            // literal '%'.
            this.fFormatCharacter = '%';
            this.fErrorEmptyString = false;
        }

        public FormatStrParser(bool errorEmptyString) : this() => ErrorEmptyString = errorEmptyString;

        /// <summary>
        /// Method <c>Format</c> gets a text with format rule and return formatted text.
        /// Format rule ex: "This is example for string %s and number %6.2df", "The quick brown fox", 3.1416
        /// Result of method: "This is example for string The quick brown fox and number   3.14"
        /// </summary>
        /// <param name="formatRule">Rule for formatting.</param>
        /// <param name="formatParams">Params which are used to format.</param>
        /// <returns>
        /// Formatted text.
        /// </returns>
        public string Format(string formatRule, params object[] formatParams)
        {
            // All parse state lives in fields, so it is reset here on every call before Parse
            // runs.
            this.fParams = formatParams;
            this.fCurrentParamNumber = 0;

            fBuffer = formatRule;
            fPosition = 0;
            fResultStringBuilder.Clear();

            Parse();
            return fResultStringBuilder.ToString();
        }

        private void AppendString(string stringValue, int numberWidth, bool leftJustified)
        {
            // Pads with spaces up to numberWidth; a width of zero or less, or one not wider than
            // the text, appends the text unchanged. Example: "ab" with width 5 gives "   ab", or
            // "ab   " when left-justified.
            if (numberWidth > 0 && numberWidth > stringValue.Length)
            {
                if (leftJustified)
                {
                    fResultStringBuilder.Append(stringValue);
                    fResultStringBuilder.Append(new string(' ', numberWidth - stringValue.Length));
                }
                else
                {
                    fResultStringBuilder.Append(new string(' ', numberWidth - stringValue.Length));
                    fResultStringBuilder.Append(stringValue);
                }
            }
            else
            {
                fResultStringBuilder.Append(stringValue);
            }
        }

        private void FormatParam(FormatStrOperator paramOperator, int paramIndex, int numberWidth, int numberPrecision, bool leftJustified)
        {
            object paramValue;
            string floatFormat = string.Empty;
            string numberPrec = string.Empty;

            // A non-negative paramIndex picks that parameter directly and leaves the running
            // counter alone; otherwise the next parameter in order is taken.
            if (paramIndex >= 0)
                paramValue = this.fParams![paramIndex];
            else
                paramValue = this.fParams![fCurrentParamNumber++];

            if (numberPrecision > -1)
                numberPrec = numberPrecision.ToString(CultureInfo.InvariantCulture);

            switch (paramOperator)
            {
                case FormatStrOperator.String:
                    string stringValue = Convert.ToString(paramValue)!;
                    // For strings the precision cuts the text: "hello" with precision 3 gives
                    // "hel" before padding.
                    if (numberPrecision >= 0 && numberPrecision < stringValue.Length)
                        stringValue = stringValue.Substring(0, numberPrecision);
                    AppendString(stringValue, numberWidth, leftJustified);
                    break;
                case FormatStrOperator.Decimal:
                case FormatStrOperator.UnsignedDecimal:
                    try
                    {
                        // Parameters go through Convert.ToInt64, so a double is rounded to a whole
                        // number; UnsignedDecimal differs only in taking the absolute value.
                        long longNumber = Convert.ToInt64(paramValue);
                        if (paramOperator == FormatStrOperator.UnsignedDecimal)
                            longNumber = Math.Abs(longNumber);
                        // D with the precision sets a minimum digit count padded with zeros, using
                        // the invariant culture: 42 at precision 5 gives "00042".
                        AppendString(longNumber.ToString(string.Format(CultureInfo.InvariantCulture, "D{0}", numberPrec), CultureInfo.InvariantCulture), numberWidth, leftJustified);
                    }
                    catch (Exception ex)
                    {
                        InternalCheckException(ex);
                    }
                    break;
                case FormatStrOperator.FloatNumber:
                    floatFormat = "F";
                    break;
                case FormatStrOperator.FloatNumberGeneral:
                    floatFormat = "G";
                    break;
                case FormatStrOperator.FloatNumberThousands:
                    floatFormat = "N";
                    break;
                case FormatStrOperator.FloatNumberScience:
                    floatFormat = "E";
                    break;
                case FormatStrOperator.FloatNumberMoney:
                    floatFormat = "C";
                    break;
                case FormatStrOperator.HexaDecimal:
                    try
                    {
                        long longNumber = Convert.ToInt64(paramValue);
                        // X prints the value in hexadecimal with at least precision digits; a
                        // negative long shows its 64-bit two's-complement digits.
                        AppendString(longNumber.ToString(string.Format(CultureInfo.CurrentCulture, "X{0}", numberPrec), CultureInfo.InvariantCulture), numberWidth, leftJustified);
                    }
                    catch (Exception ex)
                    {
                        InternalCheckException(ex);
                    }
                    break;
                default:
                    // Only reached for Unknown, which ParseParam never passes because it raises a
                    // syntax error first.
                    throw new InvalidOperationException(SR.IncompatibleType);
            }
            if (floatFormat.CompareTo("") != 0)
                try
                {
                    double doubleNumber = Convert.ToDouble(paramValue);
                    AppendString(doubleNumber.ToString(string.Format(CultureInfo.CurrentCulture, "{0}{1}", floatFormat, numberPrec), CultureInfo.CurrentCulture), numberWidth, leftJustified);
                }
                catch (Exception ex)
                {
                    InternalCheckException(ex);
                }
        }

        protected virtual void InternalCheckException(Exception ex)
        {
            // Only conversion failures can be turned into an empty field: an invalid cast, a bad
            // format, or an overflow such as Math.Abs of long.MinValue. All other exceptions are
            // rethrown.
            if (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                if (fErrorEmptyString)
                {
                    // Appending an empty string with width -1 adds nothing, so the placeholder
                    // simply disappears from the output.
                    AppendString(string.Empty, -1, false);
                }
                else
                {
                    throw ex;
                }
            }
            else
                throw ex;
        }

        /// <summary>
        /// Method <c>ParseParam</c> is responsible for "understanding" format rule options and prepares values for
        /// formatting of one parameter.
        /// </summary>
        protected override void ParseParam()
        {
            // The three strings below hold digit text until the end, where they are converted and
            // passed by position: numberWidth becomes FormatParam's paramIndex, numberPrecision
            // its numberWidth, and leftAlign its numberPrecision. So digits before ':' choose the
            // parameter, digits before '.' or standing alone give the width, and digits after '.'
            // give the precision.
            var paramOperator = FormatStrOperator.Unknown;
            string numberWidth = "-1";
            string numberPrecision = "-1";
            string leftAlign = "-1";
            bool leftJustified = false;
            bool leftAlignWas = false;
            char currentChar;
            int startPosition = -1;
            int length = 0;
            // Set by '*', meaning the next parameter supplies a number in place of written digits;
            // that parameter must be a boxed int or the cast throws.
            int paramIndex = -1;
            do
            {
                currentChar = CurrChar;
                // Conversion letters are matched case-insensitively; characters not handled below,
                // such as spaces, are skipped.
                switch (char.ToLower(currentChar, CultureInfo.InvariantCulture))
                {
                    case '*':
                        // Example: "%*d" with 5 and 42 takes 5 here, uses it as the width after
                        // the loop, and then formats 42 as "   42".
                        paramIndex = this.fCurrentParamNumber++;
                        break;
                    case ':':
                        if (paramIndex >= 0)
                        {
                            // Text before ':' is the explicit parameter index, so "%1:s" formats
                            // the second parameter without advancing the counter.
                            numberWidth = ((int)this.fParams![paramIndex]).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (startPosition >= 0)
                        {
                            numberWidth = fBuffer.Substring(startPosition, length);
                        }
                        paramIndex = -1;
                        startPosition = -1;
                        break;
                    case '-':
                        leftJustified = true;
                        break;
                    case '.':
                        if (paramIndex >= 0)
                        {
                            // Text before '.' becomes the width; leftAlignWas records that any
                            // digits that follow are the precision.
                            numberPrecision = ((int)this.fParams![paramIndex]).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (startPosition >= 0)
                        {
                            numberPrecision = fBuffer.Substring(startPosition, length);
                        }
                        paramIndex = -1;
                        startPosition = -1;
                        leftAlignWas = true;
                        break;
                    case 's': paramOperator = FormatStrOperator.String; break;
                    case 'd': paramOperator = FormatStrOperator.Decimal; break;
                    case 'x': paramOperator = FormatStrOperator.HexaDecimal; break;
                    case 'u': paramOperator = FormatStrOperator.UnsignedDecimal; break;
                    case 'f': paramOperator = FormatStrOperator.FloatNumber; break;
                    // 'g' maps to FloatNumberGeneral.
                    case 'g': paramOperator = FormatStrOperator.FloatNumberGeneral; break;
                    case 'n': paramOperator = FormatStrOperator.FloatNumberThousands; break;
                    case 'e': paramOperator = FormatStrOperator.FloatNumberScience; break;
                    case 'm': paramOperator = FormatStrOperator.FloatNumberMoney; break;
                    default:
                        if (char.IsNumber(currentChar))
                        {
                            // Digits are tracked as a start position and run length in fBuffer,
                            // not copied, until a separator or the end of the placeholder consumes
                            // them.
                            if (startPosition == -1)
                            {
                                startPosition = fPosition;
                                length = 1;
                            }
                            else
                            {
                                length++;
                            }
                        }
                        break;
                }
                // The conversion letter is consumed too, so the base parser resumes right after
                // it.
                GotoNextChar();
            }
            while (!(Ready || paramOperator != FormatStrOperator.Unknown));

            // Reaching the end of the rule without a conversion letter is a syntax error.
            if (paramOperator == FormatStrOperator.Unknown)
                throw new InvalidOperationException(SR.SyntaxError);
            else
            {
                // Leftover '*' or digits after the last separator are the precision when a '.'
                // came before them and the width otherwise. Example: "%6.2f" yields width 6 and
                // precision 2.
                if (paramIndex >= 0)
                {
                    if (leftAlignWas)
                    {
                        leftAlign = ((int)this.fParams![paramIndex]).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        numberPrecision = ((int)this.fParams![paramIndex]).ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (startPosition >= 0)
                {
                    if (leftAlignWas)
                    {
                        leftAlign = fBuffer.Substring(startPosition, length);
                    }
                    else
                        numberPrecision = fBuffer.Substring(startPosition, length);
                }
                FormatParam(paramOperator, Convert.ToInt32(numberWidth, CultureInfo.InvariantCulture), Convert.ToInt32(numberPrecision, CultureInfo.InvariantCulture), Convert.ToInt32(leftAlign, CultureInfo.InvariantCulture), leftJustified);
            }
        }

        /// <summary>
        /// If <see cref="ErrorEmptyString"/> is true, empty string will by returned.
        /// </summary>
        public bool ErrorEmptyString
        {
            get
            {
                return this.fErrorEmptyString;
            }
            set
            {
                this.fErrorEmptyString = value;
            }
        }
    }
}
