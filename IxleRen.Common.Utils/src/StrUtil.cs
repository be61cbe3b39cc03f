/*
 * Converts, parses and formats strings in stateless static helpers: boolean text, wildcard
 * filters, word wrapping, ini sections, fixed-width formatting, tokens, name=value lists, bit
 * strings, tooltip rows, colour text, per-culture text, IP checks and slash-separated paths. Most
 * methods stand alone, but a few form chains. GetFormattedText routes either into Format, which
 * centres through CenterString, or through FormatStrParser and then ParseStr. WordWrap relies on
 * BreakLine to find break points, and StrToBoolean delegates to CharToBoolean.
 * ExistDuplicateKeyEntryInDictionaryByNameValueString depends on the marker that
 * GetDictionaryByNameValueString puts on its duplicate-key exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Net.Sockets;
using System.Net;

namespace IxleRen.Common.Utils
{
    public static class StrUtil
    {
        #region Constants

        public const string fConst_Comma = @",";

        /// <summary>
        /// Used as the Data key on the exception GetDictionaryByNameValueString throws for a
        /// repeated key, so the duplicate check can tell that case from other errors.
        /// </summary>
        public const string fConst_DuplicateKeyException = "duplicateKey";
        #endregion

        /// <summary>
        /// Writes "Y" or "N", both of which CharToBoolean reads back to the same value.
        /// </summary>
        public static string BooleanToStr(bool value)
        {
            return value ? "Y" : "N";
        }

        /// <summary>
        /// Writes "True" or "False"; StrToBoolean reads these back through their first letters T
        /// and F.
        /// </summary>
        public static string BooleanToStrEx(bool value)
        {
            return value ? "True" : "False";
        }

        /// <summary>
        /// Extension method that decides from the first non-blank character only, so "yes", "Y" and
        /// " 1" give true and "no" or "0" give false; null, empty or all-whitespace text, or an
        /// unknown first letter such as "x", returns def.
        /// </summary>
        public static bool StrToBoolean(this string stringBool, bool def)
        {
            if (String.IsNullOrEmpty(stringBool))
                return def;

            // Trimming lets leading blanks be skipped; a string of only whitespace becomes empty
            // and falls back to def.
            stringBool = stringBool.Trim();
            if (String.IsNullOrEmpty(stringBool))
                return def;

            return CharToBoolean(stringBool[0], def);
        }

        public static bool CharToBoolean(char charBool, bool def)
        {
            // Upper and lower case are both listed because the match is exact; any character not
            // listed returns def rather than false.
            switch (charBool)
            {
                case 'Y':
                case 'y':
                case 'W':
                case 'w':
                case 'J':
                case 'j':
                case 'T':
                case 't':
                case 'O':
                case 'o':
                case '1':
                    return true;

                case 'N':
                case 'n':
                case 'F':
                case 'f':
                case '0':
                    return false;

                default:
                    return def;
            }
        }

        #region Filter String Test
        /// <summary>
        /// Supports a leading '*' and the first later '*': "*abc*" tests that text contains "abc",
        /// "*abc" that it ends with "abc", and "abc*" or plain "abc" that it starts with "abc". All
        /// tests ignore case, and an empty or null filter matches everything.
        /// </summary>
        public static bool TestFilterString(string filter, string text)
        {
            if (String.IsNullOrEmpty(filter))
                return true;

            var testStr = filter;
            bool hasPatternAfterText = false;
            bool hasWildCard = filter.StartsWith("*");

            // Drops only the leading star; any star left in testStr is handled next.
            if (hasWildCard)
                testStr = testStr.Substring(1, testStr.Length - 1);

            // first test string, if it has a '*' at the end:
            int indexOfStar = testStr.IndexOf('*');
            // Everything from the first remaining star onward is cut, so "a*b" keeps only "a" and
            // behaves as a starts-with test.
            if (indexOfStar != -1)
            {
                testStr = testStr.Substring(0, indexOfStar);
                hasPatternAfterText = true;
            }

            // The contains branch compares lower-cased copies, while the other two use
            // current-culture case-insensitive comparison.
            if ((hasPatternAfterText) && (hasWildCard))
                return (text.ToLower().Contains(testStr.ToLower()));
            else if (hasWildCard)
                return text.EndsWith(testStr, StringComparison.CurrentCultureIgnoreCase);
            else
                return text.StartsWith(testStr, StringComparison.CurrentCultureIgnoreCase)
                    ;
        }
        #endregion

        #region Remove Rt String Format
        /// <summary>
        ///     Removes rt format string from text
        /// </summary>
        /// <param name="text">String value which contains rt format string</param>
        /// <returns>Returns raw text value</returns>
        public static string RemoveRtformat(string text)
        {
            //we are using this conversionlist for escaped chars
            //http://msdn.microsoft.com/en-us/library/h21280bw.aspx
            var searching = "[^ -€\\r\\n™♠♣♥♦←↑→↓⸗№⟨⟩]*";

            // Removes every run of characters outside the class, which keeps the range from space
            // up to the euro sign plus carriage return, line feed and the listed symbols; the '*'
            // also lets empty runs match, and those replace with nothing.
            return System.Text.RegularExpressions.Regex.Replace(text, searching, string.Empty);
        }
        #endregion

        #region WordWrap
        /// <summary>
        /// Each output line, including the last and every empty source line, ends with
        /// Environment.NewLine. Example with width 5: "aaa bbb ccc" becomes "aaa", "bbb" and "ccc"
        /// on three lines, because BreakLine finds the space before each over-long span. A width
        /// below 1 returns the text unchanged.
        /// </summary>
        public static string WordWrap(string text, int width)
        {
            if (width < 1)
                return text;
            int pos, next;
            StringBuilder sb = new StringBuilder();
            for (pos = 0; pos < text.Length; pos = next)
            {
                // Line ends are normalised to Environment.NewLine before any index is computed;
                // repeating this on later passes leaves the normalised text the same, so pos stays
                // valid.
                text = text.Replace("\r", "")
                           .Replace("\n", Environment.NewLine);
                int eol = text.IndexOf(Environment.NewLine, pos, StringComparison.Ordinal);
                if (eol == -1)
                    eol = text.IndexOf(Environment.NewLine, pos, StringComparison.Ordinal);
                // No further line end means the rest is the last line; otherwise next skips past
                // the line end found.
                if (-1 == eol)
                    next = eol = text.Length;
                else
                    next = eol + Environment.NewLine.Length;
                if (eol > pos)
                {
                    do
                    {
                        int len = eol - pos;
                        // Only spans longer than width are broken; BreakLine reads text[pos +
                        // width], which lies inside the line because len > width here.
                        if (len > width)
                            len = BreakLine(text, pos, width);
                        sb.Append(text, pos, len);
                        sb.Append(Environment.NewLine);
                        pos += len;
                        // Blanks at the break are dropped so the next output line does not start
                        // with them.
                        while (pos < eol && char.IsWhiteSpace(text[pos]))
                            ++pos;
                    } while (eol > pos);
                }
                else sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns how many characters to take from pos. It starts at index max, the character just
        /// past the allowed width, so a blank there lets a full-width line through. It walks back
        /// to the last blank, then past any run of blanks, and returns the length before them: for
        /// "aaa bbb" with max 5 it stops at the blank at index 3 and returns 3. A word with no
        /// blank in reach is cut hard at max.
        /// </summary>
        private static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max;
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
                --i;
            // If no whitespace found, break at maximum length
            if (i < 0)
                return max;
            // Find start of whitespace
            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
                --i;
            // Return length of text before whitespace
            return i + 1;
        }
        #endregion

        #region Parse ini
        /// <summary>
        /// Reads an ini section
        /// </summary>
        /// <param name="fileName">The ini file</param>
        /// <param name="sectionName">The ini section</param>
        /// <returns>The lines of the section</returns>
        public static string ReadSection(string fileName, string sectionName)
        {
            // Opens the file read-only; the using block and the reader in the other overload both
            // close it.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return ReadSection(stream, sectionName);
            }
        }

        /// <summary>
        /// Reads an ini section
        /// </summary>
        /// <param name="readStream">The stream to read the ini section from</param>
        /// <param name="sectionName">The ini section</param>
        /// <returns>The lines of the section</returns>
        public static string ReadSection(Stream readStream, string sectionName)
        {
            // Returns the lines between the matching header and the next line starting with '[',
            // copied untrimmed with the writer's line ends; the header line itself is left out. If
            // the section is absent the result is an empty string.
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            string inSectionString = string.Format(CultureInfo.InvariantCulture, "[{0}]", sectionName);
            // Decoding uses Encoding.Default, and disposing the reader also closes readStream, so
            // the caller's stream cannot be read again afterwards.
            using (StreamReader stringReader = new StreamReader(readStream, Encoding.Default))
            {
                string line;
                bool foundSection = false;

                while ((line = stringReader.ReadLine()) != null)
                {
                    // The trimmed copy serves only the header and section-end tests; the header
                    // compare ignores case, so " [Main] " matches sectionName "main".
                    string trimedLine = line.Trim();

                    if (foundSection)
                    {
                        // Tested on the trimmed line, so an indented "[next]" also ends the
                        // section; blank lines inside are copied.
                        if ((trimedLine.Length > 0) && (trimedLine[0] == '['))
                            break;

                        stringWriter.WriteLine(line);
                    }
                    else
                        if (string.Compare(trimedLine, inSectionString, true, CultureInfo.InvariantCulture) == 0)
                            foundSection = true;
                }
            }

            return stringWriter.ToString();
        }
        #endregion

        #region String Formatting
        /// <summary>
        /// Truncates to resultLength first and then trims, so the text may shrink before padding.
        /// Odd padding goes to the right: "ab" centred in 5 with '*' gives one fill before and two
        /// after, "*ab**". Text already as long as resultLength comes back trimmed but unpadded.
        /// </summary>
        public static string CenterString(string sourceText, int resultLength, char fillCharacter)
        {
            string tmpString = sourceText;
            if (tmpString.Length > resultLength)
                tmpString = tmpString.Substring(0, resultLength);
            tmpString = tmpString.Trim();
            int numBlanks = resultLength - tmpString.Length;
            int blankBefore = numBlanks / 2;
            if (numBlanks > 0)
                return new string(fillCharacter, blankBefore) + tmpString + new string(fillCharacter, blankBefore + numBlanks % 2);
            else
                return tmpString;
        }

        /// <summary>
        /// Formats string using placeholder and params
        /// <example >
        /// E.g.: StrUtil.FormatStr("|B=22|C=12,  10,1,2|", 5, ".", DateTime.Now, Constants.NewLine);
        /// will output: "                info  :    3.15.2003  12:41:04    "
        /// </example>
        /// </summary>
        /// <param name="formatRule">String format</param>
        /// <param name="formatParams">String params</param>
        /// <returns>Returns formatted string</returns>
        public static string FormatStr(string formatRule, params object[] formatParams)
        {
            // The output of FormatStrParser.Format is passed through ParseStr before it is
            // returned.
            FormatStrParser parser = new FormatStrParser();
            return ParseStr(parser.Format(formatRule, formatParams));
        }

        /// <summary>
        /// Returns the parsed string depending on its length
        /// </summary>
        /// <returns>The parsed string</returns>
        public static string ParseStr(string formattedText)
        {
            ParseStrParser parser = new ParseStrParser();
            return parser.Format(formattedText);
        }

        /// <summary>
        /// startPosition is 1-based, with 0 taken as 1; numberCharacters of 0 or less takes the
        /// rest, and a count past the end is clipped. Example: Format(2, 3, 6, "R", "0", "abcdef")
        /// takes "bcd" and pads it left to "000bcd".
        /// </summary>
        public static string Format(int startPosition, int numberCharacters, int resultLength,
        string formatRule, string fillCharacter, params object[] formatParams)
        {
            StringBuilder stringBuilder = new StringBuilder(formatParams.Length);

            if (startPosition == 0)
                startPosition = 1;

            // All parameters are joined by their ToString text, with no separator, before the
            // substring is taken.
            foreach (object paramEntry in formatParams)
                stringBuilder.Append(paramEntry.ToString());

            string tmpPart = "";
            string tmpString = stringBuilder.ToString();

            // A start beyond the end leaves tmpPart empty, which then pads to resultLength fill
            // characters.
            if (tmpString.Length > startPosition - 1)
            {
                if (numberCharacters > 0)
                {
                    if (startPosition - 1 + numberCharacters > tmpString.Length)
                        numberCharacters = tmpString.Length - (startPosition - 1);
                    tmpPart = tmpString.Substring(startPosition - 1, numberCharacters);
                }
                else
                    tmpPart = tmpString.Substring(startPosition - 1);
            }

            // resultLength 0 means no padding; PadLeft and PadRight never cut, so a longer part
            // comes back whole.
            if (resultLength == 0)
                resultLength = tmpPart.Length;

            // Only the first fill character is used; an empty one means a blank.
            if (fillCharacter.Length == 0)
                fillCharacter = " ";

            // A rule other than L, R or Z leaves tmpString as the whole joined text rather than
            // the substring.
            switch (formatRule)
            {
                case "L":
                    tmpString = tmpPart.PadRight(resultLength, fillCharacter[0]);
                    break;
                case "R":
                    tmpString = tmpPart.PadLeft(resultLength, fillCharacter[0]);
                    break;
                case "Z":
                    tmpString = CenterString(tmpPart, resultLength, fillCharacter[0]);
                    break;
            }
            return tmpString;
        }

        /// <summary>
        /// textFormat is "method,rest". Method "0" needs exactly five fields after it (start,
        /// count, length, rule and fill) handed to Format, so "0,2,3,6,R,0" on "abcdef" gives
        /// "000bcd". Any other method reads rest as type, pattern and, for F, an optional
        /// calculation, then formats through FormatStrParser in its true mode and ParseStr.
        /// </summary>
        public static string GetFormattedText(string textFormat, string sourceText)
        {
            string result = null;

            const string comma = ",";

            int pos = textFormat.IndexOf(comma);

            // A format with no comma has no method part and is rejected.
            if (pos < 0)
                throw new ArgumentException(SR.FormattingRuleNotFound(textFormat));

            string methodname = textFormat.Substring(0, pos).Trim();
            string formatString = textFormat.Substring(pos + 1);

            if (string.Compare(methodname, "0", true, CultureInfo.InvariantCulture) == 0)
            {
                string[] methodParameters = formatString.Split(',');

                if (methodParameters.Length != 5)
                {
                    throw new ArgumentException(SR.FormattingRuleNeedsFiveParameters(formatString));
                }
                int startPos = Convert.ToInt32(methodParameters[0].Trim(), CultureInfo.InvariantCulture);
                int numChars = Convert.ToInt32(methodParameters[1].Trim(), CultureInfo.InvariantCulture);
                int resultLen = Convert.ToInt32(methodParameters[2].Trim(), CultureInfo.InvariantCulture);
                // Each field is trimmed, so a blank fill character becomes empty and Format falls
                // back to a space anyway.
                result = Format(startPos, numChars, resultLen, methodParameters[3].Trim(), methodParameters[4].Trim(), sourceText);
            }
            else
            {
                // Fields split on every comma, so the pattern in the second field cannot itself
                // contain a comma, and at least two fields are needed for the pattern lookup
                // below.
                string[] textFormatSplitted = formatString.Split(',');

                object par = null;
                switch (textFormatSplitted[0].ToUpper())
                {
                    case "S":
                        par = sourceText;
                        break;
                    case "I":
                        if (string.IsNullOrEmpty(sourceText))
                        {
                            par = string.Empty;
                        }
                        else
                        {
                            par = Convert.ChangeType(sourceText, typeof(int));
                        }
                        break;

                    case "F":
                        if (string.IsNullOrEmpty(sourceText))
                        {
                            par = string.Empty;
                        }
                        else
                        {
                            par = Convert.ChangeType(sourceText, typeof(double));
                        }
                        if (textFormatSplitted.Length > 2)
                        {
                            // Each "%s" in the calculation is replaced by the number with group
                            // separators removed and a '.' decimal point. In a culture using a
                            // comma, 1234,5 becomes "1234.5", so "%s*2" turns into "1234.5*2"
                            // before ExpressionEvaluator gets it. An empty value is substituted as
                            // "0".
                            string calculation = textFormatSplitted[2];
                            if (!string.IsNullOrEmpty(calculation))
                            {
                                string parString = Convert.ToString(par, CultureInfo.CurrentCulture);
                                if (string.IsNullOrEmpty(parString))
                                    parString = "0";
                                parString = parString.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, string.Empty);
                                parString = parString.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                                calculation = calculation.Replace("%s", parString);
                                par = ExpressionEvaluator.Evaluate(calculation);
                            }
                        }
                        break;
                }
                FormatStrParser parser = new FormatStrParser(true);
                result = ParseStr(parser.Format(textFormatSplitted[1], par));
            }

            return result;
        }
        #endregion

        #region Strtok
        /// <summary>
        /// Adaption of C++ Strtok-method
        /// </summary>
        /// <param name="inText">The text to parse the first token from. After calling the method the first Token</param>
        /// <param name="delimiter">the delimiter, that separates the tokens</param>
        /// <returns>The first token</returns>
        public static string StrTok(ref string inText, char delimiter)
        {
            // Returns the text before the first delimiter and leaves the rest in inText with its
            // delimiters kept: "a;b;c" with ';' returns "a" and sets inText to "b;c". With no
            // delimiter the whole text is returned and inText becomes empty; "a;" also leaves
            // inText empty.
            string[] tmpResult;
            string tmpString = inText;

            tmpResult = tmpString.Split(delimiter);

            tmpString = "";
            // Rejoins the remaining pieces with the delimiter after each, then drops the final
            // one.
            for (int i = 1; i < tmpResult.Length; i++)
                tmpString += tmpResult[i] + delimiter;
            if (tmpString.Length > 0) tmpString = tmpString.Remove(tmpString.Length - 1);

            inText = tmpString;
            if (tmpResult.Length > 0)
                return tmpResult[0];
            else
                return string.Empty;
        }
        #endregion

        #region Dictionary parsing
        /// <summary>
        /// Writes one "key=value" line per entry, each ended by Environment.NewLine, in the
        /// dictionary's enumeration order; GetDictionaryByNameValueString reads this form back.
        /// </summary>
        public static string GetStringByNameValueDictionary(Dictionary<string, string> dict)
        {
            StringBuilder sbTemp = new StringBuilder();
            foreach (KeyValuePair<String, String> pair in dict)
            {
                sbTemp.AppendLine(String.Format("{0}={1}", pair.Key, pair.Value));
            }
            return sbTemp.ToString();
        }

        /// <summary>
        /// Keys compare case-insensitively, so "A=1" followed by "a=2" counts as a duplicate. Each
        /// line splits at its first '=', so "k=a=b" gives key "k" and value "a=b". Lines without
        /// '=' are skipped, keys and values are not trimmed, and null or empty input gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, string> GetDictionaryByNameValueString(string nameValuePairs)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            if (String.IsNullOrEmpty(nameValuePairs))
                return result;

            using (StringReader sr = new StringReader(nameValuePairs))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] tempArray = line.Split(new[] { '=' }, 2);
                    if (tempArray.Length > 1)
                    {
                        string tempKey = tempArray[0];

                        string tempValue = String.Empty;
                        if (tempArray.Length == 2)
                        {
                            tempValue = tempArray[1];
                        }

                        try
                        {
                            result.Add(tempKey, tempValue);
                        }
                        catch (ArgumentException aex)
                        {
                            // A repeated key is rethrown as InvalidOperationException with the key
                            // stored in Data under fConst_DuplicateKeyException, so callers can
                            // read which key clashed.
                            InvalidOperationException ioEx = new InvalidOperationException(SR.ErrorKeyEntryAlreadyExists(tempKey), aex);
                            ioEx.Data.Add(fConst_DuplicateKeyException, tempKey);
                            throw ioEx;
                        }

                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Parsing stops at the first clash, so only that key is reported in name; with no
        /// duplicate, name stays empty and the result is false.
        /// </summary>
        public static bool ExistDuplicateKeyEntryInDictionaryByNameValueString(string nameValuePairs, out string name)
        {
            bool result = false;
            name = String.Empty;
            try
            {
                var dict = GetDictionaryByNameValueString(nameValuePairs);
            }
            catch (InvalidOperationException ioEx)
            {
                // An InvalidOperationException without the marker did not come from a duplicate
                // key and is passed on unchanged.
                if (!ioEx.Data.Contains(fConst_DuplicateKeyException))
                    throw;

                result = true;
                name = ioEx.Data[fConst_DuplicateKeyException].ToString();
            }

            return result;


        }
        #endregion

        #region ShortenString

        /// <summary>
        /// Returns a shortened version of the specified string using the given maximum length.
        /// If the length of the original string is shorter than the specified length, the original string is returned.
        /// </summary>
        /// <param name="originalString">The value to shorten</param>
        /// <param name="maximumLength">The maximum length of the result</param>
        /// <returns>The shortened string</returns>
        public static string ShortenString(string originalString, int maximumLength)
        {
            // Null comes back as null; a string no longer than maximumLength is returned as it is.
            if (originalString != null)
            {
                if (originalString.Length > maximumLength)
                {
                    return originalString.Substring(0, maximumLength);
                }
            }
            return originalString;
        }

        #endregion

        #region Bit operations
        /// <summary>
        /// Reverses the order of the values in the string
        /// </summary>
        /// <param name="value">The string to reverse</param>
        /// <returns>The reversed string</returns>
        public static string ReverseString(String value)
        {
            // Reverses char by char, so "abc" becomes "cba".
            Char[] arr = value.ToCharArray();
            Array.Reverse(arr);
            return (new String(arr));
        }

        /// <summary>
        /// Writes the lowest length bits, most significant first, as '0' and '1'.
        /// </summary>
        public static string BitString(uint value, int length)
        {
            return BitString(value, length, '0', '1', false);
        }
        public static string BitString(uint value, int length, char bit0, char bit1, bool reverse)
        {
            StringBuilder result = new StringBuilder(length);

            // Shifting the wanted bits to the top drops all higher bits, so BitString(0x1F, 4)
            // gives "1111" and BitString(5, 4) gives "0101". Each loop reads bit 31 and then
            // shifts left once per character. For length 0 the C# shift count is masked to 0 and
            // the loop does not run, giving an empty string.
            uint tmpValue = value << (32 - length);
            // reverse inserts each character at the front, so BitString(5, 4, '0', '1', true)
            // gives "1010", least significant bit first.
            if (reverse)
                for (int i = 0; i < length; i++)
                {
                    result.Insert(0, (tmpValue & 0x80000000u) != 0 ? bit1 : bit0);
                    tmpValue = tmpValue << 1;
                }
            else
                for (int i = 0; i < length; i++)
                {
                    result.Append(((tmpValue & 0x80000000u) != 0) ? bit1 : bit0);
                    tmpValue = tmpValue << 1;
                }
            return result.ToString();
        }
        #endregion

        #region tooltip formatting
        public static string GetPreparedTooltipText(string tip)
        {
            return GetPreparedTooltipText(tip, 5);
        }

        /// <summary>
        ///     Prepares tooltip text for unix like filepath, in order to display it correctly,
        ///     if the user need to get information on different screen sizes
        /// </summary>
        /// <param name="tip">Path text</param>
        /// <param name="maxRows">Max tooltip rows to display</param>
        /// <returns>The prepared tooltip text</returns>
        public static string GetPreparedTooltipText(string tip, int maxRows)
        {
            // realMaxRows is the zero-based index of the last row kept. Row width is one seventh
            // of the primary screen's working-area width, in characters, so 1400 pixels allow 200
            // characters.
            int realMaxRows = maxRows - 1;
            int colMaxWidth = Screen.PrimaryScreen.WorkingArea.Width / 7;

            StringList preparedText = new StringList();
            preparedText.Text = tip;

            for (int i = 0; i < preparedText.Count; ++i)
            {
                // An over-long row keeps its first colMaxWidth characters. The rest goes right
                // after it when that slot lies before realMaxRows and before the end of the list;
                // otherwise it is added at the end. The loop reaches the moved rest later and cuts
                // it again if needed.
                if (preparedText[i].Length > colMaxWidth)
                {
                    string restOfRow = preparedText[i];
                    preparedText[i] = restOfRow.Substring(0, colMaxWidth);

                    int nextRowIndex = i + 1;
                    if ((nextRowIndex < preparedText.Count) && (nextRowIndex < realMaxRows))
                        preparedText.Insert(nextRowIndex, restOfRow.Substring(colMaxWidth));
                    else
                        preparedText.Add(restOfRow.Substring(colMaxWidth));
                }

                // On reaching the last allowed row, " ..." is appended to it and the loop stops,
                // even when no rows follow.
                if (i == realMaxRows)
                {
                    preparedText[realMaxRows] = preparedText[realMaxRows] + " ...";
                    break;
                }
            }

            // Removes rows beyond realMaxRows, so with the default of 5 at most five rows remain,
            // indices 0 to 4.
            while (preparedText.Count - 1 > realMaxRows)
            {
                preparedText.Delete(preparedText.Count - 1);
            }

            return preparedText.Text;
        }
        #endregion

        #region Colorconverter
        public static string ColorToString(Color color)
        {
            // ColorTranslator.ToHtml gives a name for named colours, which is returned unchanged,
            // and "#RRGGBB" otherwise, which is replaced by a form that keeps alpha.
            var result = ColorTranslator.ToHtml(color);
            if (result.StartsWith("#"))
            {
                // With alpha 0 the ARGB integer has fewer digits, so a literal "00" plus X6 still
                // gives eight hex digits; otherwise X8 writes all four bytes, so red with alpha
                // 128 becomes "#80FF0000".
                if (color.A == 0)
                {
                    result = string.Format("#00{0}", color.ToArgb().ToString("X6"));
                }
                else
                {
                    result = string.Format("#{0}", color.ToArgb().ToString("X8"));
                }
            }

            return result;
        }
        #endregion

        #region Translation from xml splitted string
        /// <summary>
        /// text counts as a table only if it contains "\r\n". Each non-empty line is either
        /// "culture=value" or, for the first line without '=', the default. Example:
        /// "Hello\r\nde=Hallo" with culture "de-AT" misses "de-at", then finds "de" and returns
        /// "Hallo"; culture "en-US" returns "Hello".
        /// </summary>
        public static string GetLocalizedString(string text, string culture)
        {
            // text or no table entry found
            if (!text.Contains("\r\n"))
            {
                return text;
            }

            var defaultTxt = string.Empty;
            var dict = new Dictionary<string, string>();
            foreach (var txt in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!txt.Contains("="))
                {
                    if (string.IsNullOrEmpty(defaultTxt))
                    {
                        defaultTxt = txt;
                    }
                    continue;
                }

                // Splits at the first '=' with empty entries removed, so "de=" or "=x" give one
                // piece and are skipped. Keys are lower-cased, so a culture listed twice, even in
                // different case, makes Add throw.
                var entry = txt.Split(new[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (entry.Length == 2)
                {
                    dict.Add(entry[0].ToLower(), entry[1]);
                }
            }

            var localizedTxt = string.Empty;
            // The full culture name is tried first, then the part before the first '-'; if neither
            // exists the default, possibly empty, is returned.
            if (!dict.TryGetValue(culture.ToLower(), out localizedTxt))
            {
                var cult = culture.ToLower().Split(new[] { "-" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (cult.Length > 0 && dict.TryGetValue(cult[0], out localizedTxt))
                {
                    return localizedTxt;
                }
                return defaultTxt;
            }
            return localizedTxt;
        }

        public static string GetLocalizedString(string text)
        {
            // The invariant culture's name is empty, which matches no key and so yields the
            // default text.
            return GetLocalizedString(text, Thread.CurrentThread.CurrentUICulture.Name);
        }
        #endregion

        #region IP

        /// <summary>
        ///     Checks if a string is a valid IP
        /// </summary>
        /// <param name="ip">The string to check</param>
        /// <returns>True if the string is a valid IP</returns>
        public static bool IsValidIp(string ip)
        {
            // IPAddress.TryParse accepts both IPv4 and IPv6 text.
            IPAddress endpointIPAddress;
            return IPAddress.TryParse(ip, out endpointIPAddress);
        }

        /// <summary>
        ///     Checks if a string is a valid multicast address
        /// </summary>
        /// <param name="ip">The string to check</param>
        /// <returns>True if the string is a valid multicast address</returns>
        public static bool IsValidMulticastIp(string ip)
        {
            if (!IsValidIp(ip))
                return false;

            // Only the first address byte is tested; 224 to 239 is the IPv4 multicast block. For
            // an IPv6 address the same test runs on the first of its sixteen bytes.
            byte[] parsedIP = IPAddress.Parse(ip).GetAddressBytes();

            return parsedIP[0] >= 224 && parsedIP[0] <= 239;
        }

        #endregion

        #region Hierarchy Path

        /// <summary>
        /// Prints a hierarchy path as one string, hierarchical levels are seperated with a slash
        /// </summary>
        /// <typeparam name="T">The type of the hierarchy level - can be any type of integer</typeparam>
        /// <param name="hierarchyPath">The hierarchy path array of the respective types</param>
        /// <returns>A single string containing the hierarchy path</returns>
        public static string WritePathToString<T>(ICollection<T> hierarchyPath)
                where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // Levels are written in invariant culture and joined by '/', so {1, 20, 3} gives
            // "1/20/3"; an empty collection gives an empty string.
            return string.Join(@"/", hierarchyPath.Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Prints a hierarchy path as a an array, hierarchical levels are expected to be seperated with a slash
        /// </summary>
        /// <typeparam name="T">The type of the hierarchy level - can be any type of integer</typeparam>
        /// <param name="hierarchyPath">The hierarchy path array of the respective types</param>
        /// <returns>An array of the hierarchy levels</returns>
        public static T[] ReadPathFromString<T>(string hierarchyPath)
            where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (string.IsNullOrEmpty(hierarchyPath))
                return new T[0];

            // Empty segments are dropped, so "/1//2/" reads as {1, 2}. Tokens are converted only
            // for Int16, Int32 and Int64; for any other T the array keeps default values. A token
            // that is not a number makes Convert throw.
            var pathTokens = hierarchyPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var pathArray = new T[pathTokens.Length];

            for (int i = 0; i < pathTokens.Length; i++)
            {
                if (typeof(T) == typeof(Int16))
                    pathArray[i] = (T)(object)Convert.ToInt16(pathTokens[i]);
                else if (typeof(T) == typeof(Int32))
                    pathArray[i] = (T)(object)Convert.ToInt32(pathTokens[i]);
                else if (typeof(T) == typeof(Int64))
                    pathArray[i] = (T)(object)Convert.ToInt64(pathTokens[i]);
            }

            return pathArray;
        }

        #endregion
    }
}
