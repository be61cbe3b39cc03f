using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Describes a Where Condition as configured in Odin's View configuration xml file.
    /// </summary>
    public class OdinViewSelectCondition
    {
        private string fName;
        private string fCaption;
        private string fWhere;
        private string fOrderBy;
        private string fGroupBy;

        private List<OdinWhereVariable> fWhereVariables;

        /// <summary>
        /// Condition Name.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Condition Caption.
        /// </summary>
        [XmlAttribute("caption")]
        public string Caption
        {
            get { return fCaption; }
            set { fCaption = value; }
        }

        /// <summary>
        /// Where clause (can include variables marked with $ sign).
        /// </summary>
        [XmlElement("where")]
        public string Where
        {
            get { return fWhere; }
            set { fWhere = value; }
        }

        /// <summary>
        /// Order By clause (can include variables marked with $ sign).
        /// </summary>
        [XmlElement("order")]
        public string OrderBy
        {
            get { return fOrderBy; }
            set { fOrderBy = value; }
        }

        /// <summary>
        /// Group By clause (can include variables marked with $ sign).
        /// </summary>
        [XmlElement("groupby")]
        public string GroupBy
        {
            get { return fGroupBy; }
            set { fGroupBy = value; }
        }

        /// <summary>
        /// Represent this object as a string.
        /// </summary>
        /// <returns>
        /// The string representing this object
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Set a Where variable value for the given key.
        /// </summary>
        /// <param name="variable">
        /// Case-sensitive variable representation (i.e. $A$).
        /// </param>
        /// <param name="value">
        /// Value to set for variable.
        /// </param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the requested variable can't be found in where clause.
        /// </exception>
        public void SetWhereValue(string variable, string value)
        {

            bool varFound = false;
            // Every variable with a matching name is set, so a placeholder repeated in the clause
            // gets the same value in all its copies.
            for (int i = 0; i < WhereVariables.Count; i++)
            {
                // The name includes the dollar signs, e.g. "$A$". Matching is case-insensitive
                // under the current culture, despite the parameter note.
                if (WhereVariables[i].Name.Equals(variable,
                                                 StringComparison.CurrentCultureIgnoreCase))
                {
                    WhereVariables[i].Value = value;
                    varFound = true;
                }
            }

            // Throws after the loop only when no variable matched at all.
            if (!varFound)
            {
                throw new InvalidOperationException(SR.ErrorVariableNotFoundInCondition(Name, variable));
            }

        }

        /// <summary>
        /// List of variables that can be parsed from the Where clause.
        /// Variable must be marked by Dollar signs, e.g. $Variable$.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<OdinWhereVariable> WhereVariables
        {
            get
            {
                // Parsed once, on first access, and then cached. Values set through SetWhereValue
                // live in these cached objects.
                if (fWhereVariables == null)
                {
                    // Matches a "$" followed by the shortest run of non-space characters and then "$".
                    // Example: "id = $ID$" yields "$ID$". The word boundaries require a word
                    // character right inside each dollar sign.
                    Regex var = new Regex(@"\$\b\S+?\b\$", RegexOptions.None);
                    MatchCollection matches = var.Matches(fWhere);

                    // Only the Where clause is scanned; placeholders in OrderBy or GroupBy are not
                    // collected.
                    fWhereVariables = new List<OdinWhereVariable>(matches.Count);
                    foreach (Match match in matches)
                    {
                        OdinWhereVariable whereVariable = new OdinWhereVariable();
                        whereVariable.Name = match.Value;
                        fWhereVariables.Add(whereVariable);
                    }
                }

                // Read-only wrapper: callers cannot add or remove variables, but they can still
                // change each variable's Value.
                return fWhereVariables.AsReadOnly();
            }
        }
    }
}
