/*
 * Metadata element named by its key in the data namespace that remembers its original value;
 * setting Value marks it changed, and Reset restores the original only after a change.
 */
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class XMetadata : XElement
    {
        public string Key { get; private set; }

        public new string Value
        {
            get { return base.Value; }
            set
            {
                _changed = true;
                base.Value = value;
            }
        }

        private readonly string _originalValue;
        private bool _changed;

        public XMetadata(string key, string value) : base(CcmNamespaces.Data + key)
        {
            Key = key;
            Value = value;
            _originalValue = value;
            // The constructor assigns through the Value setter, so the changed flag is cleared
            // afterwards.
            _changed = false;
        }

        public void Reset()
        {
            if (_changed)
            {
                Value = _originalValue;
                _changed = false;
            }
        }
    }
}
