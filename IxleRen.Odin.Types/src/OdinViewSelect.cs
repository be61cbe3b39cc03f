using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Provide serialization object holding information about selects.
    /// </summary>
    public class OdinViewSelect
    {
        /// <summary>
        /// Name is the key GetSelect matches on. ViewName is kept as plain text and is not resolved
        /// here.
        /// </summary>
        private string fName;
        private string fViewName;
        private string fCaption;

        /// <summary>
        /// Stays 0 when the "rowsperpage" attribute is absent; this class applies no default or
        /// range check.
        /// </summary>
        private int fRowsPerPage;

        private List<OdinViewSelectCondition> fConditions;

        /// <summary>
        /// Constructor
        /// </summary>
        public OdinViewSelect()
        {
            fConditions = new List<OdinViewSelectCondition>();
        }

        /// <summary>
        /// Name of this select.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// View which this select uses.
        /// </summary>
        [XmlAttribute("viewname")]
        public string ViewName
        {
            get { return fViewName; }
            set { fViewName = value; }
        }


        /// <summary>
        /// Caption for this select.
        /// </summary>
        [XmlAttribute("caption")]
        public string Caption
        {
            get { return fCaption; }
            set { fCaption = value; }
        }


        /// <summary>
        /// Number of rows to bring per database query.
        /// Useful for pagination
        /// </summary>
        [XmlAttribute("rowsperpage")]
        public int RowsPerPage
        {
            get { return fRowsPerPage; }
            set { fRowsPerPage = value; }
        }

        /// <summary>
        /// Get Condition from this instance with the given conditionName.
        /// </summary>
        /// <param name="conditonName">
        /// Condition Name.
        /// </param>
        /// <returns>
        /// OdinViewSelectConditon instance.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if condition wasn't found.
        /// </exception>
        public OdinViewSelectCondition GetCondition(string conditonName)
        {
            foreach (OdinViewSelectCondition condition in Conditions)
            {
                // The match is case-insensitive through String.Compare's ignoreCase flag. The
                // first condition in list order wins.
                if (String.Compare(condition.Name,conditonName,true) == 0)
                {
                    return condition;
                }
            }

            // A missing condition throws rather than returning null.
            throw new InvalidOperationException(SR.ErrorConditionNotFoundInSelect(Name,conditonName));
        }

        /// <summary>
        /// Conditions for this select.
        /// </summary>
        [XmlArray("conditions")]
        [XmlArrayItem("condition")]
        public List<OdinViewSelectCondition> Conditions
        {
            get { return fConditions; }
            set { fConditions = value; }
        }
    }
}
