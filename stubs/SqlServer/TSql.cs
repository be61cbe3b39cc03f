// SQL Server stand-in (not SQL Server): the little T-SQL that MariaDB (sql_mode MSSQL) can't take as
// it is. A batch is cut into statements (T-SQL needs no semicolons), comments are dropped (MariaDB
// wants a space after "--"), PRINT is recognised, and MariaDB's error numbers are given the SQL
// Server numbers that callers check. The T-SQL that the callers send is rewritten for MariaDB: dbo.
// names, table hints, TOP, UPDATE ... OUTPUT, built-in functions, T-SQL types and CREATE PROCEDURE.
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
            // CREATE PROCEDURE stands alone in its batch, its body with it.
            if (Routine.IsMatch(text)) return new List<string> { text };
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
            Match m = Print.Match(statement);
            if (m.Success)
            {
                sql = "SELECT " + Rewrite(m.Groups[1].Value);
                return StatementKind.Print;
            }
            sql = Routine.IsMatch(statement) ? Procedure(statement) : Rewrite(statement);
            return StatementKind.Sql;
        }

        #region T-SQL to MariaDB
        private static readonly Regex Routine = new Regex(@"^CREATE\s+(?:OR\s+ALTER\s+)?PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*(.*?)\bAS\s+(.*)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Ddl = new Regex(@"^(CREATE|ALTER)\s+(TABLE|SEQUENCE)\b", RegexOptions.IgnoreCase);

        // Rewrites of code outside quotes: schema names, table hints, built-in functions.
        private static readonly KeyValuePair<Regex, string>[] CodeRewrites = Rewrites(
            @"(?:\[dbo\]|\bdbo)\.", "",
            @"\bWITH\s*\(\s*(?:NOLOCK|UPDLOCK|ROWLOCK|XLOCK|HOLDLOCK|READPAST|PAGLOCK|TABLOCKX?|NOWAIT|READUNCOMMITTED|READCOMMITTED|REPEATABLEREAD|SERIALIZABLE)(?:\s*,\s*\w+)*\s*\)", "",
            @"\bGETDATE\s*\(\s*\)", "NOW(3)",
            @"\bGETUTCDATE\s*\(\s*\)", "UTC_TIMESTAMP(3)",
            @"\bSCOPE_IDENTITY\s*\(\s*\)", "LAST_INSERT_ID()",
            @"\bISNULL\s*\(", "IFNULL(",
            @"\bCHARINDEX\s*\(", "LOCATE(");

        // Rewrites of T-SQL types in table, sequence, parameter and variable definitions.
        private static readonly KeyValuePair<Regex, string>[] TypeRewrites = Rewrites(
            @"\bIDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "AUTO_INCREMENT",
            @"\bN?VARCHAR\s*\(\s*MAX\s*\)|\bN?TEXT\b", "LONGTEXT",
            @"\bDATETIME\b(?!\s*\()", "DATETIME(3)",
            @"\bON\s+\[?PRIMARY\]?", "",
            @"^(CREATE\s+SEQUENCE\s+\w+)\s+AS\s+\w+", "$1");

        private static readonly Regex Top = new Regex(@"\bSELECT\s+(?:DISTINCT\s+)?(TOP\s*(?:\(\s*([^)]+?)\s*\)|(\d+))\s*)", RegexOptions.IgnoreCase);
        private static readonly Regex UpdateTop = new Regex(@"^(UPDATE|DELETE)\s+TOP\s*\(\s*([^)]+?)\s*\)\s*", RegexOptions.IgnoreCase);
        private static readonly Regex UpdateOutput = new Regex(@"^UPDATE\s+(\w+)\s+SET\s+(.*?)\s+OUTPUT\s+(.*?)\s+WHERE\s+(.*?)(?:\s+LIMIT\s+(\S+))?$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static KeyValuePair<Regex, string>[] Rewrites(params string[] pairs)
        {
            KeyValuePair<Regex, string>[] result = new KeyValuePair<Regex, string>[pairs.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = new KeyValuePair<Regex, string>(new Regex(pairs[2 * i], RegexOptions.IgnoreCase), pairs[2 * i + 1]);
            return result;
        }

        /// <summary>Applies the rewrites to the text outside quotes.</summary>
        private static string OutsideQuotes(string text, Func<string, string> rewrite)
        {
            StringBuilder sb = new StringBuilder();
            int from = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && !(text[i] == '\'' || text[i] == '`' || text[i] == '"' || text[i] == '[' && !text.Substring(i).StartsWith("[dbo]", StringComparison.OrdinalIgnoreCase))) continue;
                sb.Append(rewrite(text.Substring(from, i - from)));
                if (i == text.Length) break;
                int end = QuoteEnd(text, i);
                sb.Append(text, i, end - i);
                from = end;
                i = end - 1;
            }
            return sb.ToString();
        }

        private static string Apply(string code, KeyValuePair<Regex, string>[] rewrites)
        {
            foreach (KeyValuePair<Regex, string> r in rewrites) code = r.Key.Replace(code, r.Value);
            return code;
        }

        /// <summary>A T-SQL statement as MariaDB takes it: no schema names or table hints, MariaDB's built-in functions,
        /// LIMIT for TOP, MariaDB's types in table definitions.</summary>
        public static string Rewrite(string statement)
        {
            bool ddl = Ddl.IsMatch(statement);
            string sql = OutsideQuotes(statement, code => ddl ? Apply(Apply(code, CodeRewrites), TypeRewrites) : Apply(code, CodeRewrites));
            Match m = UpdateTop.Match(sql);
            if (m.Success) sql = sql.Substring(0, m.Index) + m.Groups[1].Value + " " + sql.Substring(m.Length) + " LIMIT " + m.Groups[2].Value;
            return Limit(sql);
        }

        /// <summary>SELECT TOP n ... becomes SELECT ... LIMIT n; a TOP subquery in IN (...) is wrapped in a derived
        /// table, as MariaDB takes no LIMIT there.</summary>
        private static string Limit(string sql)
        {
            MatchCollection tops = Top.Matches(sql);
            for (int k = tops.Count - 1; k >= 0; k--)
            {
                Match m = tops[k];
                if (InQuotes(sql, m.Index)) continue;
                string count = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                int end = m.Index, depth = 0;
                for (; end < sql.Length; end++)
                {
                    char c = sql[end];
                    if (c == '\'' || c == '"' || c == '`' || c == '[') { end = QuoteEnd(sql, end) - 1; continue; }
                    if (c == '(') depth++;
                    else if (c == ')' && --depth < 0) break;
                    else if (c == ';' && depth == 0) break;
                }
                string select = sql.Substring(m.Index, m.Groups[1].Index - m.Index) + sql.Substring(m.Groups[1].Index + m.Groups[1].Length, end - m.Groups[1].Index - m.Groups[1].Length).TrimEnd()
                    + " LIMIT " + count;
                string before = sql.Substring(0, m.Index).TrimEnd();
                if (end < sql.Length && sql[end] == ')' && before.EndsWith("(") && Regex.IsMatch(before, @"\bIN\s*\($", RegexOptions.IgnoreCase))
                    select = "SELECT * FROM (" + select + ") AS top_" + k;
                sql = sql.Substring(0, m.Index) + select + sql.Substring(end);
            }
            return sql;
        }

        private static bool InQuotes(string s, int at)
        {
            for (int i = 0; i < at; i++)
            {
                if (s[i] == '\'' || s[i] == '"' || s[i] == '`' || s[i] == '[')
                {
                    int end = QuoteEnd(s, i);
                    if (end > at) return true;
                    i = end - 1;
                }
            }
            return false;
        }

        /// <summary>An UPDATE ... OUTPUT ... WHERE ... [LIMIT n] (MariaDB has no OUTPUT): its table, SET list, output
        /// list (INSERTED. dropped), WHERE condition and row limit; null for any other statement.</summary>
        public static string[] ParseUpdateOutput(string sql)
        {
            Match m = UpdateOutput.Match(sql.Trim());
            if (!m.Success) return null;
            string output = Regex.Replace(m.Groups[3].Value, @"\bINSERTED\.", "", RegexOptions.IgnoreCase);
            return new[] { m.Groups[1].Value, m.Groups[2].Value, output, m.Groups[4].Value, m.Groups[5].Success ? m.Groups[5].Value : null };
        }

        /// <summary>The parameter that stands for a procedure's RETURN status in MariaDB.</summary>
        public const string ReturnParameter = "p_RETURN_VALUE";

        /// <summary>
        /// CREATE PROCEDURE in the T-SQL that the Odin script uses, as a MariaDB procedure: @Name parameters and
        /// variables become p_Name, OUTPUT parameters INOUT, RETURN n sets the added OUT parameter p_RETURN_VALUE,
        /// IF/ELSE/WHILE blocks with BEGIN ... END become IF ... THEN ... END IF and WHILE ... DO ... END WHILE,
        /// SELECT @v = expr becomes SELECT expr INTO p_v. Statements in the body end with ';'.
        /// </summary>
        private static string Procedure(string statement)
        {
            Match m = Routine.Match(statement);
            string name = m.Groups[1].Value, head = m.Groups[2].Value.Trim(), body = m.Groups[3].Value.Trim();
            if (head.StartsWith("(") && head.EndsWith(")")) head = head.Substring(1, head.Length - 2);
            List<string> parameters = new List<string>();
            foreach (string p in SplitTopLevel(head, ','))
            {
                if (p.Trim().Length == 0) continue;
                Match pm = Regex.Match(p.Trim(), @"^@(\w+)\s+(.*?)(?:\s*=\s*[^\s]+)?(\s+(?:OUTPUT|OUT))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                parameters.Add((pm.Groups[3].Success ? "INOUT p_" : "IN p_") + pm.Groups[1].Value + " " + Apply(pm.Groups[2].Value, TypeRewrites));
            }
            parameters.Add("OUT " + ReturnParameter + " INT");
            body = OutsideQuotes(body, code => Regex.Replace(code, @"(?<!@)@(\w+)", "p_$1"));
            if (body.StartsWith("BEGIN", StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(body, @"\bEND\s*;?$", RegexOptions.IgnoreCase))
                body = Regex.Replace(body.Substring(5), @"\bEND\s*;?$", "", RegexOptions.IgnoreCase);
            return "CREATE PROCEDURE " + name + "(" + String.Join(", ", parameters) + ")\nproc: BEGIN\n" + Block(body) + "\nEND";
        }

        private static List<string> SplitTopLevel(string text, char separator)
        {
            List<string> parts = new List<string>();
            int depth = 0, from = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'' || c == '"' || c == '`' || c == '[') { i = QuoteEnd(text, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(text.Substring(from, i - from));
                    from = i + 1;
                }
            }
            parts.Add(text.Substring(from));
            return parts;
        }

        /// <summary>The index of the next word at depth 0 outside quotes, and the word.</summary>
        private static int NextWord(string s, int from, out string word)
        {
            int i = from;
            while (i < s.Length && Char.IsWhiteSpace(s[i])) i++;
            int end = i;
            while (end < s.Length && (Char.IsLetterOrDigit(s[end]) || s[end] == '_')) end++;
            word = s.Substring(i, end - i).ToUpperInvariant();
            return i;
        }

        /// <summary>The index of the ';' that ends the statement at from (or of the word stop at depth 0, if given).</summary>
        private static int StatementEnd(string s, int from, string stop = null)
        {
            int depth = 0;
            for (int i = from; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'' || c == '"' || c == '`' || c == '[') { i = QuoteEnd(s, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && stop == null && c == ';') return i;
                else if (depth == 0 && stop != null && (i == 0 || !Char.IsLetterOrDigit(s[i - 1]) && s[i - 1] != '_')
                    && String.Compare(s, i, stop, 0, stop.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + stop.Length == s.Length || !Char.IsLetterOrDigit(s[i + stop.Length]))) return i;
            }
            return s.Length;
        }

        /// <summary>Translates the statements of a procedure body (see <see cref="Procedure"/>).</summary>
        private static string Block(string body)
        {
            StringBuilder sb = new StringBuilder();
            Stack<string> blocks = new Stack<string>();
            int i = 0;
            while (true)
            {
                string word;
                i = NextWord(body, i, out word);
                if (i >= body.Length) break;
                if (word == "IF" || word == "WHILE" || word == "ELSEIF")
                {
                    int begin = StatementEnd(body, i + word.Length, "BEGIN");
                    sb.Append(word).Append(' ').Append(Rewrite(body.Substring(i + word.Length, begin - i - word.Length).Trim()))
                        .Append(word == "WHILE" ? " DO\n" : " THEN\n");
                    if (word != "ELSEIF") blocks.Push(word);
                    i = begin + 5;
                }
                else if (word == "BEGIN")
                {
                    sb.Append("BEGIN\n");
                    blocks.Push("BEGIN");
                    i += 5;
                }
                else if (word == "END")
                {
                    i += 3;
                    string next;
                    int at = NextWord(body, i, out next);
                    if (at < body.Length && body[at] == ';') at = NextWord(body, at + 1, out next);
                    string block = blocks.Pop();
                    if (block == "IF" && next == "ELSE")
                    {
                        // END ELSE BEGIN / END ELSE IF ... BEGIN: the IF goes on.
                        blocks.Push("IF");
                        int after = NextWord(body, at + 4, out next);
                        if (next == "IF")
                        {
                            body = body.Substring(0, after) + "ELSEIF" + body.Substring(after + 2);
                            i = after;
                        }
                        else
                        {
                            sb.Append("ELSE\n");
                            i = after + 5;
                        }
                        continue;
                    }
                    sb.Append(block == "IF" ? "END IF;\n" : block == "WHILE" ? "END WHILE;\n" : "END;\n");
                    i = at < body.Length && body[at] == ';' ? at + 1 : i;
                }
                else
                {
                    int end = StatementEnd(body, i);
                    string statement = body.Substring(i, end - i).Trim();
                    i = end + 1;
                    string translated = Statement(statement, word);
                    if (translated.Length > 0) sb.Append(translated).Append(";\n");
                }
            }
            return sb.ToString();
        }

        /// <summary>One simple statement of a procedure body.</summary>
        private static string Statement(string statement, string word)
        {
            switch (word)
            {
                case "RETURN":
                    string value = statement.Substring(6).Trim();
                    return (value.Length > 0 ? "SET " + ReturnParameter + " = " + Rewrite(value) + "; " : "") + "LEAVE proc";
                case "DECLARE":
                    return OutsideQuotes(statement, code => Apply(code, TypeRewrites));
                case "SET":
                    if (Regex.IsMatch(statement, @"^SET\s+NOCOUNT\b", RegexOptions.IgnoreCase)) return "";
                    break;
                case "SELECT":
                    {
                        // SELECT [TOP n] p_a = expr, p_b = expr FROM ... -> SELECT expr, expr INTO p_a, p_b FROM ...
                        Match m = Regex.Match(statement, @"^SELECT\s+(TOP\s*(?:\(\s*[^)]+\)|\d+)\s*)?", RegexOptions.IgnoreCase);
                        int from = StatementEnd(statement, m.Length, "FROM");
                        List<string> items = SplitTopLevel(statement.Substring(m.Length, from - m.Length), ',');
                        List<string> targets = new List<string>(), values = new List<string>();
                        foreach (string item in items)
                        {
                            Match a = Regex.Match(item.Trim(), @"^(p_\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
                            if (!a.Success) return Rewrite(statement);
                            targets.Add(a.Groups[1].Value);
                            values.Add(a.Groups[2].Value);
                        }
                        return Rewrite(m.Value + String.Join(", ", values) + " INTO " + String.Join(", ", targets) + " " + statement.Substring(from));
                    }
            }
            return Rewrite(statement);
        }
        #endregion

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
