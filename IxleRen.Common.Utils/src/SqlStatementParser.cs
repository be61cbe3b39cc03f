/*
 * Rewrites an SQL string into a composite format string. Each parameter marker, either the prefix
 * character outside quotes or a %s pair, becomes the next placeholder {0}, {1}, and so on. Each
 * marker is reported to the callback with its name, its index and whether it came from %s.
 * Scanning reuses the base StringParser's buffer and position, which each call resets to the given
 * text.
 */
using System;
using System.Text;
using System.Globalization;


namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Class for parsing delphi based sql statements into .NET
	/// delegraded from delphi
	/// </summary>
	public class SqlStatementParser : StringParser
	{
		/// <summary>
		/// ctor
		/// </summary>
		public SqlStatementParser()
		{

		}

		private bool ReadyWithParam()
		{
			// A parameter name ends at end of input or at a space, comma, semicolon, closing
			// parenthesis, line feed or carriage return.
			return (Ready || (" ,;)\n\r".IndexOf(CurrChar) >= 0));
		}

		/// <summary>
		/// parses a sql statement
		/// </summary>
		public String Parse(String sql, OnParameter function)
		{
			return Parse(':', sql, function);
		}

		/// <summary>
		/// Parst ein String
		/// </summary>
		/// <param name="sql">SQL Queries als String</param>
		/// <param name="function">on prameter some methode</param>
		/// <param name="pc">Prefix char. [Default: ':']</param>
    
		public String Parse(char pc, String sql, OnParameter function)
		{
			System.Text.StringBuilder builder = new StringBuilder();
			// Trimmed from both ends of the captured name, so ":id" yields "id".
			char[] cutFlanks = (pc + "'\u00B4\"").ToCharArray();
			String pabk;
			int paramCount = 0;
			int searchStart = 0;
			int linkLength;
			bool inFormatter = false;
			bool inString = false;
			// Records the opening quote so that only the same character closes the string. A
			// prefix inside quotes is copied unchanged.
			char stringChar = '"';
      this.InternalBuffer = sql;
      this.InternalPosition = 0;

			while (!Ready)
			{

        if (inString)
        {
          if (CurrChar == stringChar)
          {
            inString = false;
          }

        }
        else
        {
          if ("'\u00B4\"".IndexOf(CurrChar) >= 0)
          {
            inString = true;
            stringChar = CurrChar;
          }

        }
				char nextPreview = this.NextCharPreview;


				// A %s pair sets inFormatter and steps onto the s, which the next pass treats as a
				// marker. "a %s b" becomes "a {0} b" with callback ("s", 0, true).
				if ((CurrChar == '%') &&
						(nextPreview == 's'))
				{
					inFormatter = !inFormatter;
					GotoNextChar();
				}
				else if ((CurrChar == pc && !inString) || (inFormatter && CurrChar == 's'))
				{
					// String zwischenspeichern
          linkLength = InternalPosition - searchStart;

          if (inFormatter) 
						linkLength--;
          string s1 = InternalBuffer.Substring(searchStart, linkLength);
					builder.Append(s1);

					builder.Append('{');
					builder.Append(paramCount.ToString(CultureInfo.InvariantCulture));
					builder.Append('}');
					searchStart = InternalPosition;
					if (inFormatter)
					{
						GotoNextChar();
					}
					else
					{
						// In "a = :id and b" this stops at the space after id, giving "a = {0} and
						// b" with callback ("id", 0, false).
						while (!ReadyWithParam())
              GotoNextChar();
					}

					// Inhalt zwischenspeichern
          linkLength = InternalPosition - searchStart;
          string s2 =  InternalBuffer.Substring(searchStart, linkLength);
          pabk = s2.Trim(cutFlanks);

					// Parameter-Bearbeitung per Delegate
					if (function != null)
						function(pabk, paramCount, inFormatter);
					paramCount++;
					searchStart = InternalPosition;
					inFormatter = false;
          
				}
				else
				{
          GotoNextChar();

				}
			}

			// Den Absatzrest zur Rekomposition kopieren
      linkLength = InternalPosition - searchStart;
      // Copies the text after the last marker, so an input without markers comes back unchanged.
      if (linkLength > 0)
      {
        string s = InternalBuffer.Substring(searchStart, linkLength);
        builder.Append(s);
      }

			return builder.ToString();
		}
	}

}
