using System;
using System.Collections;
using System.Collections.Generic;




namespace IxleRen.Common.Types
{
    /// <summary>
    /// A strong typed collection class for RepositoryReferences.
    /// </summary>
    public class RepositoryReferenceCollection : ReadOnlyCollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryReferenceCollection"/> class.
        /// </summary>
        public RepositoryReferenceCollection(): base()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryReferenceCollection"/> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public RepositoryReferenceCollection(ICollection<RepositoryReference> collection):base()
        {
            // Null is rejected here because copying it below would otherwise throw
            // ArgumentNullException.
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            // The elements are copied into a List<T>, which implements the non-generic
            // ICollection that AddRange requires.
            InnerList.AddRange(new List<RepositoryReference>(collection));
        }


        /// <summary>
        /// Gets the <see cref="RepositoryReference"/> with the specified index.
        /// </summary>
        /// <value></value>
        public RepositoryReference this[int index]
        {
            get
            {
                // The indexer is get-only, so the contents are fixed after construction. An index
                // out of range throws ArgumentOutOfRangeException.
                return InnerList[index] as RepositoryReference;
            }
        }


        /// <summary>
        /// Determines whether the collection contains the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public bool Contains(RepositoryReference element)
        {
            if (element == null)
            {
                return false;
            }
            // Contains and IndexOf compare by reference, since RepositoryReference does not
            // override Equals; an equal-valued copy is not found.
            return InnerList.Contains(element);
        }


        /// <summary>
        /// Searches for the specified object and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public int IndexOf(RepositoryReference element)
        {
            if (element == null)
            {
                return -1;
            }
            return InnerList.IndexOf(element);
        }


        /// <summary>
        /// Copies the elements of the ICollection to a new array.
        /// </summary>
        /// <returns></returns>
        public RepositoryReference[] ToArray()
        {
            RepositoryReference[] arr;
            arr = new RepositoryReference[InnerList.Count];
            // Returns a new array, so changing it does not affect the collection; the elements
            // themselves are shared.
            InnerList.CopyTo(arr);
            return arr;
        }
    }
}
