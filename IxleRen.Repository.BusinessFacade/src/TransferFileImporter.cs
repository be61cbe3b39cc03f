namespace IxleRen.Repository.BusinessFacade
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using IxleRen.Common.Types;
    using IxleRen.Repository.Types;

    /// <summary>
    /// Imports the objects of a transfer folder (its content.xml and a data file per object) into
    /// an existing system: first every item, then their references and custom attributes, as one
    /// transfer.
    /// </summary>
    public class TransferFileImporter
    {
        private readonly TransferJobManager fTransferJobManager;
        private readonly SystemManager fSystemManager;
        private readonly ITraceSource fTrace;

        public TransferFileImporter(TransferJobManager transferJobManager, SystemManager systemManager, ITraceSource trace)
        {
            fTransferJobManager = transferJobManager;
            fSystemManager = systemManager;
            fTrace = trace;
        }

        /// <summary>
        /// Imports the objects of the transfer folder of that name into the system, and returns
        /// how many of them failed. Objects the system has already are updated, unless
        /// skipExistingItems.
        /// </summary>
        public int Import(string transferFolder, string systemOId, bool skipExistingItems)
        {
            var system = fSystemManager.ReadSystemFromOId(systemOId);
            string[] itemOIds;
            var contentPath = Path.Combine(RepConfigService.CreateTransferDirectoryPath(transferFolder), "content.xml");
            using (var content = new ExportContent(File.ReadAllText(contentPath, Encoding.UTF8)))
            {
                itemOIds = content.Select(item => item.OId).ToArray();
            }
            fTrace.TraceEvent(TraceEventType.Information, 0, "Importing {0} objects into system '{1}'.", itemOIds.Length, system.ObjectName);

            long transferId;
            fTransferJobManager.StartImport(transferFolder, systemOId, out transferId);
            var errors = 0;
            var imported = new List<string>();
            foreach (var itemOId in itemOIds)
            {
                var result = fTransferJobManager.ImportItem(transferFolder, systemOId, transferId, itemOId, skipExistingItems);
                if (Failed(result))
                {
                    errors++;
                }
                else if (result.ProcessItem)
                {
                    imported.Add(itemOId);
                }
            }
            foreach (var itemOId in imported)
            {
                var result = fTransferJobManager.ImportItemDependencies(transferFolder, systemOId, transferId, itemOId);
                if (result.ProcessItem)
                {
                    result.ErrorMessage = fTransferJobManager.ImportCustomAttributes(transferFolder, systemOId, transferId, itemOId, false).ErrorMessage;
                }
                if (Failed(result))
                {
                    errors++;
                }
            }
            fTransferJobManager.FinishTransfer(transferId, systemOId, errors > 0 ? RepositoryTransferState.Error : RepositoryTransferState.Completed);
            return errors;
        }

        private bool Failed(TransferItemResult result)
        {
            if (result.HasError)
            {
                fTrace.TraceEvent(TraceEventType.Error, 0, result.ErrorMessage);
            }
            return result.HasError;
        }
    }
}
