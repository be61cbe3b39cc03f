using System.Collections.Generic;

namespace IxleRen.Studio.Common.CAB
{
    /// <summary>
    /// The document work items that are open, by their object key.
    /// </summary>
    public class OpenedObjectsService
    {
        private readonly Dictionary<string, IDocumentWorkItem> fOpened = new Dictionary<string, IDocumentWorkItem>();

        /// <summary>Returns the work item open under the key, or null.</summary>
        public IDocumentWorkItem IsOpen(string objectKey)
        {
            IDocumentWorkItem workItem;
            return objectKey != null && fOpened.TryGetValue(objectKey, out workItem) ? workItem : null;
        }

        public void Add(string objectKey, IDocumentWorkItem workItem)
        {
            fOpened[objectKey] = workItem;
        }

        public void Remove(IDocumentWorkItem workItem)
        {
            foreach (KeyValuePair<string, IDocumentWorkItem> pair in new List<KeyValuePair<string, IDocumentWorkItem>>(fOpened))
            {
                if (pair.Value == workItem)
                {
                    fOpened.Remove(pair.Key);
                }
            }
        }

        public int Count
        {
            get { return fOpened.Count; }
        }
    }
}
