using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IxleRen.Common.Utils.Data.Sql
{
    /// <summary>
    /// Helper class to handle the different kind of import, depending on sql keyword or nothing.
    /// </summary>
    public class SqlCommandHelperClass
    {
        public static IEnumerable<string> ExtractSqlCommands(string sqlCommand)
        {
            using (StringReader sr = new StringReader(sqlCommand))
            {
                StringBuilder sqlCommands = new StringBuilder();
                string line = sr.ReadLine();
                while (line != null)
                {
                    // don't stop at "go" character within comments
                    int lastStartCommentPos = sqlCommands.ToString().LastIndexOf("/*", StringComparison.CurrentCultureIgnoreCase);
                    int lastEndCommentPos = sqlCommands.ToString().LastIndexOf("*/", StringComparison.CurrentCultureIgnoreCase);
                    bool isWithinMultiLineComment = false;
                    if (lastStartCommentPos >= 0)
                    {
                        // start comment chars found
                        isWithinMultiLineComment = true;
                        if (lastEndCommentPos >= 0 && lastEndCommentPos > lastStartCommentPos)
                        {
                            // end comment chars also found > so we are behind a finished comment area
                            isWithinMultiLineComment = false;
                        }
                    }

                    // Only a line that is exactly go once trimmed, in any letter case, splits the
                    // text; a go with a count after it does not.
                    if (!isWithinMultiLineComment && String.Compare(line.Trim(), "go", StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        yield return sqlCommands.ToString();
                        sqlCommands = new StringBuilder();
                    }
                    else
                    {
                        sqlCommands.AppendLine(line);
                    }

                    line = sr.ReadLine();
                }

                // The text after the last separator is yielded too, and may be empty.
                yield return sqlCommands.ToString();
            }
        }
    }
}
