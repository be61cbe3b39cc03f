// SQL Server stand-in (not SQL Server): the little T-SQL that MariaDB (sql_mode MSSQL) can't take as
// it is. A batch is cut into statements (T-SQL needs no semicolons), comments are dropped (MariaDB
// wants a space after "--"), PRINT is recognised, and MariaDB's error numbers are given the SQL
// Server numbers that callers check.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal enum StatementKind { Sql, Print }

    internal static class TSql
    {
        // A line whose first word is one of these starts a new statement.
        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "PRINT", "CREATE", "ALTER", "DROP", "INSERT", "UPDATE", "DELETE", "TRUNCATE", "USE", "GRANT", "COMMIT", "ROLLBACK"
        };

        private static readonly Regex Print = new Regex(@"^PRINT\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Modifies = new Regex(@"^(INSERT|UPDATE|DELETE|REPLACE|MERGE)\b", RegexOptions.IgnoreCase);

        /// <summary>Cuts a batch into statements, at top-level semicolons and before lines that begin a statement.</summary>
        public static List<string> Split(string batch)
        {
            string text = StripComments(batch).Trim();
            List<string> statements = new List<string>();
            StringBuilder sb = new StringBuilder();
            int depth = 0;
            bool lineStart = true;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (IsQuote(c))
                {
                    int end = QuoteEnd(text, i);
                    sb.Append(text, i, end - i);
                    i = end - 1;
                    lineStart = false;
                    continue;
                }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth == 0)
                {
                    Flush(statements, sb);
                    continue;
                }
                if (!Char.IsWhiteSpace(c) && lineStart && depth == 0 && StartsStatement(text, i)) Flush(statements, sb);
                if (c == '\n') lineStart = true;
                else if (!Char.IsWhiteSpace(c)) lineStart = false;
                sb.Append(c);
            }
            Flush(statements, sb);
            return statements;
        }

        private static string StripComments(string batch)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                char next = i + 1 < batch.Length ? batch[i + 1] : '\0';
                if (IsQuote(c))
                {
                    int end = QuoteEnd(batch, i);
                    sb.Append(batch, i, end - i);
                    i = end - 1;
                }
                else if (c == '-' && next == '-')
                {
                    while (i + 1 < batch.Length && batch[i + 1] != '\n') i++;
                }
                else if (c == '/' && next == '*')
                {
                    int end = batch.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? batch.Length : end + 1;
                    sb.Append(' ');
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static bool IsQuote(char c)
        {
            return c == '\'' || c == '"' || c == '[' || c == '`';
        }

        /// <summary>The index after the quote that closes the one at start (a doubled quote stays inside).</summary>
        private static int QuoteEnd(string s, int start)
        {
            char close = s[start] == '[' ? ']' : s[start];
            int j = start + 1;
            while (j < s.Length)
            {
                if (s[j] == close)
                {
                    if (j + 1 < s.Length && s[j + 1] == close)
                    {
                        j += 2;
                        continue;
                    }
                    return j + 1;
                }
                j++;
            }
            return s.Length;
        }

        private static bool StartsStatement(string batch, int at)
        {
            if (at > 0 && (Char.IsLetterOrDigit(batch[at - 1]) || batch[at - 1] == '_')) return false;
            int end = at;
            while (end < batch.Length && Char.IsLetter(batch[end])) end++;
            string word = batch.Substring(at, end - at);
            return StatementStarts.Contains(word);
        }

        private static void Flush(List<string> statements, StringBuilder sb)
        {
            string s = sb.ToString().Trim();
            if (s.Length > 0) statements.Add(s);
            sb.Length = 0;
        }

        /// <summary>Says what a statement is and gives the text for MariaDB (for PRINT: the SELECT of its message).</summary>
        public static StatementKind Translate(string statement, out string sql)
        {
            sql = statement;
            Match m = Print.Match(statement);
            if (!m.Success) return StatementKind.Sql;
            sql = "SELECT " + m.Groups[1].Value;
            return StatementKind.Print;
        }

        /// <summary>The DONE command of a statement that changes rows, 0 for others.</summary>
        public static ushort RowCommand(string statement)
        {
            Match m = Modifies.Match(statement);
            if (!m.Success) return 0;
            switch (m.Groups[1].Value.ToUpperInvariant())
            {
                case "DELETE": return TdsWriter.CmdDelete;
                case "UPDATE": return TdsWriter.CmdUpdate;
                default: return TdsWriter.CmdInsert;
            }
        }

        /// <summary>The SQL Server error number for a MariaDB error number: the numbers callers check (547 in 018,
        /// 2627 and 1205 in 024), else 50000.</summary>
        public static int ErrorNumber(int mariaDbNumber)
        {
            switch (mariaDbNumber)
            {
                case 1216: case 1217: case 1451: case 1452: return 547;  // foreign key conflict
                case 1022: case 1062: case 1586: return 2627;           // primary key or unique constraint
                case 1213: return 1205;                                 // deadlock victim
                default: return 50000;
            }
        }
    }
}
