/*
 * Blob kinds numbered implicitly 0 to 5, where None is zero.
 */
namespace IxleRen.Common.Types
{
    public enum RepositoryBlobType
    {
        None,

        ILInstruction,

        WordDocument,

        XmlSchema,

        ComposerBlockCacheEntry,

        WordTemplate
    }
}
