using System;
using System.Text.RegularExpressions;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Provides methods for resolving system environment variables
    /// </summary>
    public static class EnvironmentUtils
    {
        #region Private Members

        private const char fConst_VariableDelimiter = '%';
        /// <summary>
        /// Matches word characters between two '%'. "%TEMP%" matches, while "%MY-VAR%" does not,
        /// because '-' is not a word character, and it stays unchanged.
        /// </summary>
        private const string fResolveVariablesExpressionPattern = @"\%{1}\w+\%{1}";
        private static Regex fResolveVariablesExpression = new Regex(fResolveVariablesExpressionPattern, RegexOptions.Compiled);
        #endregion

        #region Public Methods

        /// <summary>
        /// Resolves the environment variables.
        /// Replace the variables inside an '%' with the equivalent system variable
        /// </summary>
        /// <param name="input">String that can contain variables</param>
        /// <returns>String where the environment variables are resolved</returns>
        public static string ResolveVariables(string input)
        {
            MatchEvaluator evaluateMatchFunc = delegate (Match variableMatch)
            {
                // Trim drops the surrounding '%'. An undefined variable aborts the whole
                // replacement with an exception instead of leaving the text as is.
                string variable = Environment.GetEnvironmentVariable(variableMatch.Value.Trim(fConst_VariableDelimiter));
                if (variable == null)
                {
                    throw new InvalidOperationException(SR.EnvVariableNotResolved(variableMatch.Value));
                }
                return variable;
            };
            // A null input throws ArgumentNullException from Regex.Replace.
            return fResolveVariablesExpression.Replace(input, evaluateMatchFunc);
        }
        #endregion

    }
}
