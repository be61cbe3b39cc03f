/*
 * Describes a statement parameter that extends DBParameter with a position number and a
 * simple-replace flag. XmlSerializer writes both as XML attributes, and the Serializable mark lets
 * runtime serialization include their private fields.
 */
using System.Xml.Serialization;

namespace IxleRen.Common.Types {
    [System.Serializable]
    public class StatementParameter : DBParameter {
        private int fNumber;
        private bool fSimpleReplace;

        [XmlAttribute("paramnumber")]
        public int Number {
            get { return fNumber; }
            set { fNumber = value; }
        }

        [XmlAttribute("simplereplace")]
        public bool SimpleReplace {
            get { return fSimpleReplace; }
            set { fSimpleReplace = value; }
        }

        public StatementParameter(string name, int number, bool simple)
            : base(name, "ansistring", "i") {

            // fName is not declared in this class, so it is an inherited field. It is set after
            // the base constructor has run with the same name.
            fName = name;
            fNumber = number;
            fSimpleReplace = simple;
        }
    }
}
