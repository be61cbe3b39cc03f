/*
 * Describes a comparison operator by an enum value, a symbol string used in XML and a display
 * text, converting between symbol and enum in both directions. The XML constructor derives the
 * enum from the symbol, and the enum constructor derives the symbol. The display text stays empty
 * unless it is given or set later.
 */
namespace FormObjectClass
{
	public enum GroupToggleOperatorTypes
	{
		NOT_EQUAL,
		EQUAL,
		LESS,
		GREATER,
		LESS_EQUAL,
		GREATER_EQUAL,
		IN,
		CONTAINS,
		/// <summary>
		/// MAX is 8, one past CONTAINS, and serves as the loop bound in xmlrepr2type and as the
		/// result for an unknown symbol.
		/// </summary>
		MAX,
		// Names used by the converter and the editor GUI.
		list = IN,
		equal = EQUAL,
		not_equal = NOT_EQUAL,
		less = LESS,
		greater = GREATER,
		less_or_equal = LESS_EQUAL,
		greater_or_equal = GREATER_EQUAL,
		in_list = IN,
		not_in_list = CONTAINS
	};

	public class GroupToggleOperator
	{
		private GroupToggleOperatorTypes _optype;
		private string _humanReadableRepresentation;
		private string _xmlRepresentation;

		public GroupToggleOperator(string xmlRepr)
		{
			_optype = xmlrepr2type(xmlRepr);
			// The string is kept as given, even when it matched nothing and OpType is MAX.
			_xmlRepresentation = xmlRepr;
			_humanReadableRepresentation = "";
		}

		public GroupToggleOperator(GroupToggleOperatorTypes opType, string representation)
		{
			_optype = opType;
			_xmlRepresentation = type2xmlrepr(opType);
			_humanReadableRepresentation = representation;
		}

		private string type2xmlrepr(GroupToggleOperatorTypes opType)
		{
			switch(opType)
			{
				case GroupToggleOperatorTypes.EQUAL   : return "=";
				case GroupToggleOperatorTypes.NOT_EQUAL: return "<>";
				case GroupToggleOperatorTypes.LESS: return "<";
				case GroupToggleOperatorTypes.GREATER: return ">";
				case GroupToggleOperatorTypes.LESS_EQUAL: return "<=";
				case GroupToggleOperatorTypes.GREATER_EQUAL: return ">=";
				case GroupToggleOperatorTypes.IN: return "IN";
				case GroupToggleOperatorTypes.CONTAINS: return "CONTAINS";
				// MAX and any other unlisted value map to "", so an operator built from MAX has an
				// empty XmlRepresentation.
				default: return "";
			}
		}

		/// <summary>
		/// Tries each value from 0 to MAX - 1 and compares symbols exactly, so "&lt;=" becomes
		/// LESS_EQUAL and an unmatched or null string gives MAX.
		/// </summary>
		private GroupToggleOperatorTypes xmlrepr2type(string xmlrepr)
		{
			for (int i = 0; i < (int)GroupToggleOperatorTypes.MAX; i++)
			{
				if (xmlrepr == type2xmlrepr((GroupToggleOperatorTypes)i))
				{
					return (GroupToggleOperatorTypes)i;
				}
			}

			return GroupToggleOperatorTypes.MAX; // unknown op-type
		}

		public GroupToggleOperatorTypes OpType
		{
			get
			{
				return _optype;
			}
		}

		public string HumanReadableRepresentation
		{
			get
			{
				return _humanReadableRepresentation;
			}
			set
			{
				_humanReadableRepresentation = value;
			}
		}

		public string XmlRepresentation
		{
			get
			{
				return _xmlRepresentation;
			}
		}

		public override string ToString()
		{
			return _humanReadableRepresentation;
		}
	} // GroupToggleOperator
} // FormObjectClass
