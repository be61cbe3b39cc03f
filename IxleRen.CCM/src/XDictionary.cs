/*
 * Keeps the child elements of an XML element addressable by key. DictionaryAdd records each value
 * in a lookup dictionary and in an ordered list, and appends it as a child. DictionaryRemove
 * undoes all three. Enumeration walks the ordered list, so it yields pairs in the order they were
 * added, not the current child order of the element.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    /// <summary>
    /// An element whose child elements are also held by key, in the order they were added. A key
    /// that is already present throws on DictionaryAdd.
    /// </summary>
    public class XDictionary<TKey, TValue> : XElement, IEnumerable<KeyValuePair<TKey, TValue>> where TValue : XElement
    {
        /// <summary>
        /// Holds the order of addition, which the dictionary does not keep; enumeration reads only
        /// this list.
        /// </summary>
        private readonly List<KeyValuePair<TKey, TValue>> _entries = new List<KeyValuePair<TKey, TValue>>();
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        public XDictionary(XName name) : base(name) { }

        public TValue this[TKey key]
        {
            get { return _dictionary[key]; }
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public void DictionaryAdd(TKey key, TValue value)
        {
            // The dictionary add runs first, so a duplicate key throws before the list or the
            // element tree is changed.
            _dictionary.Add(key, value);
            _entries.Add(new KeyValuePair<TKey, TValue>(key, value));
            Add(value);
        }

        public bool DictionaryRemove(TKey key)
        {
            TValue value;
            if (!_dictionary.TryGetValue(key, out value))
            {
                return false;
            }
            _dictionary.Remove(key);
            // Clears every list entry whose key equals the removed one under the default comparer.
            _entries.RemoveAll(entry => EqualityComparer<TKey>.Default.Equals(entry.Key, key));
            // The value is detached only while it is still a child of this element; if it has been
            // moved under another parent, it stays there.
            if (value.Parent == this)
            {
                value.Remove();
            }
            return true;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
