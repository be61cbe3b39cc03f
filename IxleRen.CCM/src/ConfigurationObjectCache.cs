using System;
using System.Collections.Generic;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents cache of similar representations of CCM/Repository configuration objects.
    /// </summary>
    /// <typeparam name="T">Type of the cached CCM/Repository objects.</typeparam>
    public class ConfigurationObjectCache<T> where T : CcmRepositoryObject
    {
        #region Private Fields.

        /// <summary>
        /// ObjectId lookups are ordinal and case-sensitive, while default-name lookups ignore case
        /// using the invariant culture.
        /// </summary>
        private readonly Dictionary<string, T> _items;
        private readonly Dictionary<string, T> _itemsByName;

        #endregion

        #region Properties.

        /// <summary>
        /// Number of items in this cache.
        /// </summary>
        public int Size
        {
            get { return _items.Count; }
        }

        #endregion

        #region Construction.

        /// <summary>
        /// Constructs an instance of the class.
        /// </summary>
        public ConfigurationObjectCache()
        {
            _items = new Dictionary<string, T>();
            _itemsByName = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Adds the specified item to the cache.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual void Add(T item)
        {
            // Uniqueness is enforced on both keys before either dictionary is written, so a
            // rejected item leaves the two indexes consistent. Names that differ only in case
            // count as duplicates.
            if (_items.ContainsKey(item.ObjectId) || _itemsByName.ContainsKey(item.DefaultName))
            {
                // Only the last dot-separated segment is kept for the message. Type.Name normally
                // has no namespace, so this is usually the whole name.
                var types = typeof(T).Name.Split('.');
                var typeName = types[types.Length - 1];
                throw new CcmException(
                    "Cannot add {0} with ObjectID '{1}' and name '{2}' to the cache, because another item with the same ObjectID or name already exists.",
                    typeName, item.ObjectId, item.DefaultName);
            }
            _items[item.ObjectId] = item;
            _itemsByName[item.DefaultName] = item;
        }

        /// <summary>
        /// Adds the specified items to the cache.
        /// </summary>
        /// <param name="items">Collection of items to add.</param>
        public void Add(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Adds the specified items to the cache.
        /// </summary>
        /// <param name="items">Array of items to add.</param>
        public void Add(params T[] items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Attempts to retrieve the item from this cache corresponding to the specified object ID. If found then returns it;
        /// otherwise returns null.
        /// </summary>
        /// <param name="objectId">Object ID of item to retieve.</param>
        /// <returns>The item corresponding to the specified object ID, or null if no item corresponds to the specified
        /// object ID in this cache.</returns>
        public T GetById(string objectId)
        {
            T item;
            if (_items.TryGetValue(objectId, out item))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// Gets an item with the specified name in the specified language.
        /// </summary>
        /// <param name="languageCode">Language code of the specified name.</param>
        /// <param name="name">Name of the item.</param>
        /// <returns>The item with the specified name, or null if none exists.</returns>
        public T GetByName(string languageCode, string name)
        {
            // This is a linear scan in dictionary order, compared case-sensitively, so when
            // several items share a localized name the one returned is not defined.
            foreach (var item in _items.Values)
            {
                if (item.Name(languageCode).Equals(name, StringComparison.InvariantCulture))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets an item with the specified name in the default language.
        /// </summary>
        /// <param name="name">Name of the item.</param>
        /// <returns>The item with the specified name, or null if none exists.</returns>
        public T GetByName(string name)
        {
            T item;
            if (_itemsByName.TryGetValue(name, out item))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// Retrieves the item from this cache corresponding to the specified object ID; throws an exception if no item
        /// corresponding to the specified object ID exists.
        /// </summary>
        /// <param name="objectId">Object ID of item to retieve.</param>
        /// <returns>The item corresponding to the specified object ID.</returns>
        public T MustGetById(string objectId)
        {
            T item;
            if (_items.TryGetValue(objectId, out item))
            {
                return item;
            }
            var types = typeof(T).Name.Split('.');
            var typeName = types[types.Length - 1];
            throw new CcmException("Unable to resolve {0} with ObjectID '{1}'; no such item in the cache.", typeName, objectId);
        }

        /// <summary>
        /// Gets an item with the specified name in the default language; throws an exception if no item
        /// with the specified name exists in the default language.
        /// </summary>
        /// <param name="name">Name of the item to retrieve.</param>
        /// <returns>The item with the specified name.</returns>
        public T MustGetByName(string name)
        {
            T item;
            if (_itemsByName.TryGetValue(name, out item))
            {
                return item;
            }
            var types = typeof(T).Name.Split('.');
            var typeName = types[types.Length - 1];
            throw new CcmException("Unable to resolve {0} with name '{1}'; no such item in the cache.", typeName, name);
        }

        #endregion
    }
}
