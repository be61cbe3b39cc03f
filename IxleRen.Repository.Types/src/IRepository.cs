using IxleRen.Repository.Types;
using IxleRen.Repository.Types.DataSetFolderContent;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// The repository as the shell's modules read it: items and item infos by label/type or by oid,
    /// lookup values, and the forms and printers of the output management.
    /// </summary>
    public interface IRepository
    {
        /// <summary>Returns the item, or null when the system holds no item of that label and type.</summary>
        RepositoryItem ReadItemByLabelAndType(string systemOId, string itemLabel, IxleRenObjectType itemType, long version, bool lockItem);

        RepositoryItem ReadItemByOId(string systemOId, string itemOId, long version, bool lockItem);

        /// <summary>Returns the item's info, or null when the system holds no item of that label and type.</summary>
        RepositoryItemInfo ReadItemInfoByLabelAndType(string systemOId, string itemLabel, IxleRenObjectType itemType, bool includeDeleted);

        RepositoryItemInfo ReadItemInfoByOId(string systemOId, string itemOId, bool includeDeleted);

        string GetLookupValue(string systemOId, string userId, string language, string lookupTableName, string key);

        /// <summary>The forms that the printer (label and type) holds, one row per form.</summary>
        MrFolderContentDataTable GetForms(string systemOId, string userId, string printerLabel, IxleRenObjectType printerType);

        /// <summary>The printers that hold the form, one row per printer.</summary>
        MrFolderContentDataTable GetPrinters(string systemOId, string userId, string formName, RepositoryPrinterLoadOption loadOption);
    }
}
