/*
 * Converts comparison kinds to the symbols they are stored as and back, and keeps a separate
 * display text. The constructor that takes a symbol parses it and shows that symbol unchanged. The
 * constructor that takes a type derives the symbol and uses the display text it is given. Parsing
 * depends on the enum order, because it scans values from 0 up to MAX and returns MAX when nothing
 * matches.
 */
using System;

namespace ProductDefinitionObjectClass
{
    /// <summary>
    /// The values are implicitly 0 to 6. MAX must stay last because it bounds the parsing loop and
    /// marks an unknown symbol. A new kind goes before MAX and also needs a case in type2xmlrepr.
    /// </summary>
    public enum GroupToggleOperatorTypes
    {
        NOT_EQUAL,
        EQUAL,
        LESS,
        GREATER,
        LESS_EQUAL,
        GREATER_EQUAL,
        MAX
    };

    /// <summary>
    /// The comparison of a condition, with the form it is stored in and the form it is shown in.
    /// </summary>
    [Serializable()]
    public class GroupToggleOperator
    {
        private GroupToggleOperatorTypes _optype;
        private string _humanReadableRepresentation;
        private string _xmlRepresentation;

        /// <summary>
        /// Built from the stored form, which is also shown. An unknown form gives type MAX.
        /// </summary>
        public GroupToggleOperator(string xmlRepr)
        {
            // For example, "<=" gives LESS_EQUAL (4). An unknown text such as "=>" gives MAX, but
            // the stored and shown text keep "=>".
            _optype = xmlrepr2type(xmlRepr);
            _xmlRepresentation = xmlRepr;
            _humanReadableRepresentation = xmlRepr;
        }

        public GroupToggleOperator(GroupToggleOperatorTypes opType, string representation)
        {
            _optype = opType;
            // When opType is MAX, the stored form is empty.
            _xmlRepresentation = type2xmlrepr(opType);
            _humanReadableRepresentation = representation;
        }

        private static string type2xmlrepr(GroupToggleOperatorTypes opType)
        {
            switch (opType)
            {
                case GroupToggleOperatorTypes.EQUAL: return "=";
                case GroupToggleOperatorTypes.NOT_EQUAL: return "<>";
                case GroupToggleOperatorTypes.LESS: return "<";
                case GroupToggleOperatorTypes.GREATER: return ">";
                case GroupToggleOperatorTypes.LESS_EQUAL: return "<=";
                case GroupToggleOperatorTypes.GREATER_EQUAL: return ">=";
                default: return "";
            }
        }

        private static GroupToggleOperatorTypes xmlrepr2type(string xmlrepr)
        {
            // The comparison is exact. For "<", the loop tries "<>", then "=", and matches at i =
            // 2 (LESS). Null, "" or " <" match nothing and give MAX.
            for (int i = 0; i < (int)GroupToggleOperatorTypes.MAX; i++)
            {
                if (xmlrepr == type2xmlrepr((GroupToggleOperatorTypes)i))
                {
                    return (GroupToggleOperatorTypes)i;
                }
            }
            return GroupToggleOperatorTypes.MAX;
        }

        public GroupToggleOperatorTypes OpType
        {
            get { return _optype; }
        }

        public string HumanReadableRepresentation
        {
            get { return _humanReadableRepresentation; }
        }

        public string XmlRepresentation
        {
            get { return _xmlRepresentation; }
        }

        public override string ToString()
        {
            // For an operator parsed from its stored form, this returns that symbol.
            return _humanReadableRepresentation;
        }
    }
}
