/*
 * Common base that gives each node an id, a name, a parent and a slash-separated path.
 */
using System.Xml.Linq;

namespace GetProjectListing
{
    /// <summary>
    /// Base class for folders and items stored in the repository.
    /// </summary>
    internal abstract class RepositoryObject
    {
        public string Id { get; protected set; }
        public string FullPath { get; protected set; }
        public string Name { get; protected set; }
        public RepositoryObject Parent { get; private set; }

        public abstract System.Xml.Linq.XElement ToXml();

        public RepositoryObject(RepositoryObject parent, string name, string id)
        {
            Id = id;
            // With no parent the path is "/name"; a parent path "/A" and name "B" give "/A/B". The
            // path is computed once here, so later changes to a parent's path don't reach existing
            // children.
            FullPath = (parent != null ? parent.FullPath : string.Empty) + "/" + name;
            this.Name = name;
            this.Parent = parent;
        }
    }
}
