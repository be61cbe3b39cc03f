/*
 * Splits a format rule into literal text and placeholders. Parse walks the buffer inherited from
 * StringParser, appends literal runs to fResultStringBuilder, and hands each placeholder to the
 * subclass's ParseParam, which must consume it and leave the position after it. The subclass sets
 * fFormatCharacter, and the builder is not cleared here, so callers must reset it between runs.
 */
using System.Text;

namespace IxleRen.Common.Utils
{
    public abstract class FormattedStringParser : StringParser
    {
        internal char fFormatCharacter;
        internal StringBuilder fResultStringBuilder = new StringBuilder();

        protected abstract void ParseParam();

        protected FormattedStringParser() { }

        public void Parse()
        {
            bool paramRecognized;
            string token;
            int currentStartPosition = 0;
            int length;

            paramRecognized = false;

            while (!Ready)
            {
                if (CurrChar == fFormatCharacter)
                {
                    // A second format character in a row: text up to the first one is copied and
                    // the start moves to the second, so "%%" leaves one literal character in the
                    // output.
                    if (paramRecognized)
                    {
                        length = (fPosition - 1) - currentStartPosition;
                        token = fBuffer.Substring(currentStartPosition, length);
                        fResultStringBuilder.Append(token);

                        currentStartPosition = fPosition;
                    }
                    paramRecognized = !paramRecognized;
                    GotoNextChar();
                }
                else
                {
                    if (paramRecognized)
                    {
                        length = (fPosition - 1) - currentStartPosition;
                        token = fBuffer.Substring(currentStartPosition, length);
                        fResultStringBuilder.Append(token);

                        // Text before the format character has just been copied; ParseParam
                        // consumes the placeholder, and copying restarts where it ends.
                        ParseParam();

                        currentStartPosition = fPosition;
                        paramRecognized = false;
                    }
                    else
                    {
                        GotoNextChar();
                    }
                }
            }

            // Copies the literal tail after the last placeholder.
            length = fPosition - currentStartPosition;
            token = fBuffer.Substring(currentStartPosition, length);
            fResultStringBuilder.Append(token);
        }
    }
}
