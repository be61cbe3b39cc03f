/*
 * Event data for an attribute change: the attribute name and its new value are fixed at
 * construction and are read-only afterwards.
 */
using System;

namespace IxleRen.Common.Types
{
    public class AttributeChangedEventArgs : EventArgs
    {
        private string fAttributeName;
        private object fNewValue;

        public AttributeChangedEventArgs(string attributeName, object newValue)
        {
            fAttributeName = attributeName;
            fNewValue = newValue;
        }

        public string AttributeName
        {
            get { return fAttributeName; }
        }

        public object NewValue
        {
            get { return fNewValue; }
        }

        public override string ToString()
        {
            // Builds the text from the name and the new value's own ToString through the SR
            // formatter.
            return SR.AttributeNewValue(AttributeName, NewValue.ToString());
        }
    }
}
