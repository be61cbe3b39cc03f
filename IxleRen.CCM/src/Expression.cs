/*
 * Builds a tree of string-producing expressions from XML and evaluates it against an input
 * element. Create chooses the subclass from what element.Choice returns, builds it through the
 * generic Creator (parameterless constructor, then Initialize) and runs that through
 * XmlUtils.WrapCreation. Concat calls Create on each child element, so trees can nest to any
 * depth. Text returns a fixed string, Eval runs a compiled XPath, and Concat joins its operands'
 * results in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public abstract class Expression
    {
        private enum ExpressionType
        {
            Text,
            Concat,
            Eval
        }

        protected abstract void Initialize(XElement element);

        public abstract string Evaluate(XElement xml);

        /// <summary>
        /// The new() constraint means every subclass needs a public parameterless constructor; the
        /// element is read only in Initialize, after construction.
        /// </summary>
        private static T Creator<T>(XElement element) where T : Expression, new()
        {
            var result = new T();
            result.Initialize(element);
            return result;
        }

        public static Expression Create(XElement element)
        {
            // A null element gives a null Expression, so callers can pass an optional child
            // element without checking it first.
            if (element == null)
            {
                return null;
            }

            switch (element.Choice<ExpressionType>(CcmNamespaces.Ccm))
            {
                case ExpressionType.Text:
                    return XmlUtils.WrapCreation(Creator<Text>, element);
                case ExpressionType.Concat:
                    return XmlUtils.WrapCreation(Creator<Concat>, element);
                case ExpressionType.Eval:
                    return XmlUtils.WrapCreation(Creator<Eval>, element);
                // Any value outside the three handled cases ends here.
                default:
                    throw new InvalidOperationException("Unreachable code reached in Expression.Create");
            }
        }

        public class Text : Expression
        {
            private string Value
            {
                get;
                set;
            }

            public Text()
            {
            }

            /// <summary>
            /// Builds a constant expression without XML; Initialize is not called on this path.
            /// </summary>
            public Text(string value)
            {
                Value = value;
            }

            protected override void Initialize(XElement element)
            {
                // Read once at creation; every Evaluate call returns this text, whatever element
                // is passed.
                Value = element.RequiredAttribute("Value").Value;
            }

            public override string Evaluate(XElement xml)
            {
                return Value;
            }
        }

        public class Concat : Expression
        {
            private List<Expression> Operands
            {
                get;
                set;
            }

            public Concat()
            {
                Operands = new List<Expression>();
            }

            protected override void Initialize(XElement element)
            {
                Operands.XmlFill(element.Elements(), (el, _) => Expression.Create(el));
                // Checked only after all children are filled, so a Concat with zero or one operand
                // is rejected with an XmlProcessException that names the element.
                if (Operands.Count < 2)
                {
                    throw new XmlProcessException(element, "A Concat Expression must have at least 2 operands");
                }
            }

            public override string Evaluate(XElement xml)
            {
                // Operands are evaluated in order against the same element; for example, Text "A"
                // followed by Text "B" gives "AB".
                return string.Concat(Operands.Select((op) => op.Evaluate(xml)));
            }
        }

        public class Eval : Expression
        {
            private XPathExpression XPath
            {
                get;
                set;
            }

            protected override void Initialize(XElement element)
            {
                XPath = XmlUtilExtensions.Value(element.RequiredAttribute("XPath"), CcmNamespaces.XPathCompile);
            }

            public override string Evaluate(XElement xml)
            {
                if (xml == null)
                {
                    throw new ArgumentNullException("xml");
                }
                // Unlike Text, Eval needs a non-null element, and its navigator uses the CCM
                // resolver's name table.
                var navigable = xml.CreateNavigator(CcmNamespaces.XPathResolver.NameTable);
                return XPath.EvaluateToString(navigable);
            }
        }
    }
}
