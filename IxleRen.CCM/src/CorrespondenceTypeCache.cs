using System.Collections.Generic;

namespace IxleRen.CCM
{
    /// <summary>
    /// Adds a third index that maps each document pack template to its single correspondence type.
    /// </summary>
    public class CorrespondenceTypeCache : ConfigurationObjectCache<CorrespondenceType>
    {
        #region Private Fields.

        /// <summary>
        /// Template lookup uses DocumentPackTemplate equality, which is the default reference
        /// equality unless that type overrides it.
        /// </summary>
        private readonly Dictionary<DocumentPackTemplate, CorrespondenceType> _itemsByDocumentPackTemplate;

        #endregion

        #region Construction.

        /// <summary>
        /// Constructs an instance of the class.
        /// </summary>
        public CorrespondenceTypeCache()
        {
            _itemsByDocumentPackTemplate = new Dictionary<DocumentPackTemplate, CorrespondenceType>();
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Adds the specified CCM/Repository CorrespondenceType object to the cache.
        /// </summary>
        /// <param name="correspondenceType">CCM/Repository CorrespondenceType object to add.</param>
        public override void Add(CorrespondenceType correspondenceType)
        {
            // The base uniqueness checks run first, so on a template clash the item is already in
            // the ID and name indexes when the exception is thrown.
            base.Add(correspondenceType);
            if (_itemsByDocumentPackTemplate.ContainsKey(correspondenceType.DocumentPackTemplate))
            {
                throw new CcmException(
                    "Cannot add CorrespondenceType for documentpacktemplate '{0}' in project '{1}' to the cache, because another item for the same template already exists.",
                    correspondenceType.DocumentPackTemplate.Name, correspondenceType.DocumentPackTemplate.Project);
            }
            _itemsByDocumentPackTemplate[correspondenceType.DocumentPackTemplate] = correspondenceType;
        }

        /// <summary>
        /// Gets the CorrespondenceType in the cache that corresponds to the specified DocumentPackTemplate; returns null if
        /// none corresponds.
        /// </summary>
        /// <param name="documentPackTemplate">The specified DocumentPackTemplate.</param>
        public CorrespondenceType GetByDocumentPackTemplate(DocumentPackTemplate documentPackTemplate)
        {
            CorrespondenceType correspondenceType;
            if (_itemsByDocumentPackTemplate.TryGetValue(documentPackTemplate, out correspondenceType))
            {
                return correspondenceType;
            }
            return null;
        }

        /// <summary>
        /// Gets the CorrespondenceType in the cache that corresponds to the specified DocumentPackTemplate; throws an
        /// exception if none corresponds.
        /// </summary>
        /// <param name="documentPackTemplate">The specified DocumentPackTemplate.</param>
        public CorrespondenceType MustGetByDocumentPackTemplate(DocumentPackTemplate documentPackTemplate)
        {
            CorrespondenceType correspondenceType;
            if (_itemsByDocumentPackTemplate.TryGetValue(documentPackTemplate, out correspondenceType))
            {
                return correspondenceType;
            }
            throw new CcmException(
                "No CorrespondenceType in cache for DocumentPackTemplate with name '{0}' from project '{1}'.",
                documentPackTemplate.Name, documentPackTemplate.Project);
        }

        #endregion
    }
}
