/*
 * Expands '^' codes inside a text into current values. Format loads the text and resets the
 * position that the base Parse reads. ParseParam reads a selector letter and the format text up to
 * ';', and FormatParam appends the produced value to the shared result builder. Values come from
 * the clock and the current culture at call time.
 */
using System;
using System.Globalization;

namespace IxleRen.Common.Utils
{
    public class ParseStrParser : FormattedStringParser
    {
        #region Constructors

        public ParseStrParser()
        {
            // Tells the base class to treat '^' as the start of a code.
            fFormatCharacter = '^';
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Formatta la stringa formattedText e la restituisce formattata
        /// </summary>
        public string Format(string formattedText)
        {
            fBuffer = formattedText;
            fPosition = 0;
            Parse();
            return fResultStringBuilder.ToString();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Applica la formattazione specificata al testo nel buffer
        /// </summary>
        private void FormatParam(ParseStrOperator paramOperator, string paramFormat)
        {
            string result;
            switch (paramOperator)
            {
                case ParseStrOperator.Hex:
                    // The format text is a hexadecimal code that becomes one character: "41" gives
                    // 65, so 'A' is appended.
                    result = ((char)Convert.ToInt32(paramFormat, 16)).ToString();
                    break;

                case ParseStrOperator.Date:
                    DateTimeFormatInfo datefi = new DateTimeFormatInfo();
                    // Lower-case mm becomes MM so that dd/mm/yyyy yields day/month/year, because
                    // in .NET patterns mm means minutes.
                    datefi.ShortDatePattern = paramFormat.Replace("mm", "MM");
                    result = DateTime.Today.ToString("d", datefi);
                    break;

                case ParseStrOperator.Time:
                    DateTimeFormatInfo timefi = new DateTimeFormatInfo();
                    timefi.ShortTimePattern = paramFormat;
                    result = DateTime.Now.ToString("t", timefi);
                    break;

                case ParseStrOperator.Week:
                    // The week number ignores the format text and follows the current culture's
                    // calendar, week rule and first weekday.
                    var calendar = CultureInfo.CurrentCulture.Calendar;
                    var cwr = CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule;
                    var fdw = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    result = calendar.GetWeekOfYear(DateTime.Now, cwr, fdw).ToString();
                    break;

                default:
                    throw new InvalidOperationException(SR.IncompatibleType);
            }
            fResultStringBuilder.Append(result);
        }

        /// <summary>
        /// Dopo aver incontrato il '^' si entra in questo metodo per individuare e formattare il testo
        /// </summary>
        protected override void ParseParam()
        {
            bool end = false;
            char param = CurrChar;
            int startPos = -1; //Non indicizzato
            int lenBuffer = 0;
            string formatString = "";
            ParseStrOperator conversion;

            // The letter after '^' picks the conversion without regard to case; t and u both mean
            // time, and any other letter throws.
            switch (char.ToLower(param, CultureInfo.InvariantCulture))
            {
                case 'k':
                    conversion = ParseStrOperator.Week;
                    break;

                case 'h':
                    conversion = ParseStrOperator.Hex;
                    break;

                case 'd':
                    conversion = ParseStrOperator.Date;
                    break;

                case 't':
                case 'u':
                    conversion = ParseStrOperator.Time;
                    break;

                default:
                    throw new InvalidOperationException(SR.SyntaxError);
            }
            // Skips the selector so that the loop starts on the first character of the format
            // text.
            GotoNextChar();
            do
            {
                char ch = char.ToLower(CurrChar, CultureInfo.InvariantCulture);

                if (ch == ';')
                {
                    end = true;
                    if (lenBuffer > 0)
                    {
                        // For ^hFF; startPos points at the first F and lenBuffer is 2, so
                        // formatString is FF in its original case; lowering ch only affects the
                        // ';' test.
                        formatString = fBuffer.Substring(startPos, lenBuffer);
                    }
                }
                else
                {
                    if (startPos == -1)
                    {
                        startPos = fPosition;
                    }
                    lenBuffer++;
                }
                // The ';' is consumed as well, which leaves the position just past the code.
                GotoNextChar();
            } while (!Ready && !end);

            // If Ready was reached before any ';', end is still false and the code is rejected.
            if (conversion == ParseStrOperator.NoOp || !end)
            {
                //buffer non terminato con ';' o tipo non valido
                throw new InvalidOperationException(SR.SyntaxError);
            }

            FormatParam(conversion, formatString);
        }

        #endregion Private Methods
    }
}
