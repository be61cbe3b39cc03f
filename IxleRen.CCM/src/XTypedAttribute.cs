/*
 * Attribute that keeps a typed value next to its text, which the given converter produces at
 * construction and on each Set. The typed Value hides XAttribute.Value, so Set is the way to
 * change both together.
 */
using System;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class XTypedAttribute<T> : XAttribute
    {
        private readonly Func<T, string> _convert;

        public T Value { get; private set; }

        public XTypedAttribute(XName name, T initialValue, Func<T, string> convert)
            : base(name, convert(initialValue))
        {
            Value = initialValue;
            _convert = convert;
        }

        public void Set(T value)
        {
            Value = value;
            base.Value = _convert(value);
        }
    }
}
