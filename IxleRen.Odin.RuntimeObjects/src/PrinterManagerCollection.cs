/*
 * Caches one printer manager per key, so a component loads each printer from the repository only
 * once. Initialize must come first, because every new manager is created with the stored process
 * manager. Clear and Dispose dispose all cached managers and empty the cache.
 */
using System;
using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// The printer managers a component has loaded, each loaded once by name and type or by
	/// object id.
	/// </summary>
	public class PrinterManagerCollection : IDisposable
	{
		private readonly Dictionary<string, PrinterManager> fManagers = new Dictionary<string, PrinterManager>(StringComparer.OrdinalIgnoreCase);
		private IProcessManager fProcessManager;

		public void Initialize(IProcessManager processManager)
		{
			fProcessManager = processManager;
		}

		public PrinterManager GetPrinterManager(string printerName, IxleRenObjectType printerType)
		{
			// The key is the type's name, a slash and the printer name. Keys compare
			// case-insensitively. A printer fetched once by name and once by object id gets two
			// separate managers.
			return Get(printerType + "/" + printerName, m => m.LoadObjectByName(printerName, printerType));
		}

		public PrinterManager GetPrinterManagerByObjectId(string printerOId)
		{
			return Get("oid/" + printerOId, m => m.LoadObjectByObjectId(printerOId));
		}

		private PrinterManager Get(string key, Action<PrinterManager> load)
		{
			PrinterManager manager;
			// If the load throws, nothing is stored, so the next call tries to load again.
			if (!fManagers.TryGetValue(key, out manager))
			{
				manager = PrinterManager.Create(fProcessManager, load);
				fManagers[key] = manager;
			}
			return manager;
		}

		public void Clear()
		{
			foreach (PrinterManager manager in fManagers.Values)
			{
				manager.Dispose();
			}
			fManagers.Clear();
		}

		public void Dispose()
		{
			Clear();
		}
	}
}
