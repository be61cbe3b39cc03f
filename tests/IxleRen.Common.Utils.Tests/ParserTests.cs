/*
 * Exercises StrUtil's string helpers and SqlStatementParser with fixed inputs and exact expected
 * output. FormatStr fills printf-style placeholders, ParseStr expands ^ placeholders that end with
 * ';', and the parser swaps named parameters for numbered {n} slots while reporting each one to a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IxleRen.Common.Utils;
using Xunit;

namespace IxleRen.Common.Utils.Tests
{
    public class ParserTests
    {
        [Fact]
        public void FormatStrFillsPlaceholdersInOrder()
        {
            // %-5.3s cuts "abcdef" to "abc" and pads it on the right to 5. %5d pads 42 on the
            // left. %.4x writes 255 as 00FF. %0:s reuses argument 0 in full, and %% gives a single
            // percent sign.
            Assert.Equal("[abc  ] [   42] [00FF] [abcdef] 100%",
                StrUtil.FormatStr("[%-5.3s] [%5d] [%.4x] [%0:s] 100%%", "abcdef", 42, 255));
        }

        [Fact]
        public void FormatStrRejectsPlaceholderWithoutOperator()
        {
            // A width with no conversion letter after it is an error, not literal text.
            Assert.Throws<InvalidOperationException>(() => StrUtil.FormatStr("value %5", 1));
        }

        [Fact]
        public void ParseStrExpandsHexAndDatePlaceholders()
        {
            string today = DateTime.Today.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
            // ^h41; and ^H42; each yield one character, A and B. ^d takes a date format in which
            // mm is the month and fills it with today's date.
            Assert.Equal("A-" + today + "-B", StrUtil.ParseStr("^h41;-^ddd.mm.yyyy;-^H42;"));
        }

        [Fact]
        public void ParseStrRejectsUnterminatedOrUnknownPlaceholder()
        {
            Assert.Throws<InvalidOperationException>(() => StrUtil.ParseStr("x ^h41"));
            Assert.Throws<InvalidOperationException>(() => StrUtil.ParseStr("x ^q;"));
        }

        [Fact]
        public void BitStringGivesLowBitsOfValue()
        {
            Assert.Equal("00000101", StrUtil.BitString(5, 8));
            Assert.Equal("1010", StrUtil.BitString(5, 4, '0', '1', true));
        }

        [Fact]
        public void SqlStatementParserNumbersParametersOutsideQuotes()
        {
            var names = new List<string>();
            string result = new SqlStatementParser().Parse(
                "select * from T where A = :Id and B = ':Text' and C=:Name",
                (name, number, simple) => names.Add(number + name));

            // The quoted ':Text' stays as it is and takes no number, so Id gets 0 and Name gets 1.
            Assert.Equal("select * from T where A = {0} and B = ':Text' and C={1}", result);
            Assert.Equal(new[] { "0Id", "1Name" }, names);
            Assert.Equal("a={0} and b={1}", new SqlStatementParser().Parse("a=:A and b=:B", null));
        }

        [Fact]
        public void SqlStatementParserTreatsFormatterAsParameter()
        {
            var simple = new List<bool>();
            // With '@' as the prefix, %s also takes a slot and is reported as simple, while @X is
            // not.
            string result = new SqlStatementParser().Parse('@', "in (%s) and x=@X", (name, number, isSimple) => simple.Add(isSimple));

            Assert.Equal("in ({0}) and x={1}", result);
            Assert.Equal(new[] { true, false }, simple);
        }

        [Fact]
        public void FormattedTextEvaluatesCalculationAndCutsText()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The invariant culture makes both %.2f and the parsing of "3.5" use a point, so
                // (3.5 + 0.5) * 2 = 8 prints as 8.00.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal("Total 8.00", StrUtil.GetFormattedText("1,F,Total %.2f,(%s + 0.5) * 2", "3.5"));
                // The result is "bcd" padded on the left with '*' to five characters.
                Assert.Equal("**bcd", StrUtil.GetFormattedText("0,2,3,5,R,*", "abcdef"));
                Assert.Throws<ArgumentException>(() => StrUtil.GetFormattedText("0,2,3", "abcdef"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
