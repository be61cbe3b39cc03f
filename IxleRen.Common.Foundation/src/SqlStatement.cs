using System;
using System.Collections.Generic;


namespace IxleRen.Common.Foundation
{
    using IxleRen.Common.Utils;
    using IxleRen.Common.Types;

	/// <summary>
	/// A SQL statement together with the parameters found in it.
	/// </summary>
	public class SqlStatement
	{
		/// <summary>
		/// The text is kept exactly as passed in; Content holds the parser's output, which may
		/// differ.
		/// </summary>
		private string fOriginalContent;
		private string fContent;
		public string Content
		{
			get
			{
				return fContent;
			}
			set
			{
				fContent = value;
			}
		}
		
        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists when the
        /// parser starts calling back.
        /// </summary>
        private List<StatementParameter> fParams = new List<StatementParameter>();
        public List<StatementParameter> Params
        {
            get
            {
                return fParams;
            }
        }


        /// <summary>
        /// Called by the parser once for each parameter found. Parameters are appended in the order
        /// they are reported, and duplicates are kept.
        /// </summary>
        private void OnParameterFunction(string paramName, int paramNumber, bool simpleParameter)
        {
            fParams.Add(new StatementParameter(paramName, paramNumber, simpleParameter));
        }

		/// <summary>
		/// Constructor
		/// </summary>
        public SqlStatement(string statementText)
		{
            this.fOriginalContent = statementText;
            SqlStatementParser statementParser = new SqlStatementParser();
            // The parse runs in the constructor, so Params is complete once construction finishes.
            // Setting Content later does not re-parse the text.
            fContent = statementParser.Parse(fOriginalContent, OnParameterFunction);
		}
        /// <summary>
        /// Find the first parameter in the statement that has the given 
        /// name. 
        /// If no resulting parameter is found then null is returned
        /// </summary>
        /// <param name="parameterName">The name of the sought parameter.</param>
        /// <returns>A StatementParameter with the sought name or null if no parameter was found.</returns>
        public StatementParameter FindFirstParameterHavingName(string parameterName)
        {
            return Params.Find(delegate(StatementParameter parameter)
            {
                // Names are compared case-insensitively with invariant culture, and the first
                // match in parse order is returned.
                if (parameter.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;

                }
                return false;
            }
            );
        }
        /// <summary>
        /// Find all parameters in the statement that has the given 
        /// name. 
        /// If no resulting parameter is found then an empty list is returned
        /// </summary>
        /// <param name="parameterName">The name of the sought parameters.</param>
        /// <returns>A list containing all StatementParameters with the sought name or an empty list is returned.</returns>
        public List<StatementParameter> FindAllParameterHavingName(string parameterName)
        {
            // Uses the same case-insensitive comparison. An empty list, never null, is returned
            // when nothing matches.
            return Params.FindAll(delegate(StatementParameter parameter)
            {
                if (parameter.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;

                }
                return false;
            }
            );
        }
    }
}
