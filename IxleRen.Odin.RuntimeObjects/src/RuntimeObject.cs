/*
 * Base for objects loaded from the repository. InitializeComponent stores the process manager. One
 * of the Load methods fetches the item through that manager's repository service and then calls
 * OnLoaded. After that, Item, ObjectId and ObjectName work; before loading or after Dispose they
 * throw. A reference with no system id gets the process manager's.
 */
using System;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// A repository object that a component loads at run time through the repository service of
	/// its process manager.
	/// </summary>
	public abstract class RuntimeObject : IDisposable
	{
		private IProcessManager fProcessManager;
		private RepositoryItem fItem;

		public void InitializeComponent(IProcessManager processManager)
		{
			if (processManager == null)
			{
				throw new ArgumentNullException("processManager");
			}
			fProcessManager = processManager;
		}

		public string ObjectId
		{
			get { return Item.ObjectId; }
		}

		public string ObjectName
		{
			get { return Item.ObjectName; }
		}

		protected RepositoryItem Item
		{
			get
			{
				if (fItem == null)
				{
					throw new InvalidOperationException(GetType().Name + " is not loaded.");
				}
				return fItem;
			}
		}

		public void LoadObjectByName(string objectName, IxleRenObjectType objectType)
		{
			Load(new RepositoryReference(objectName, 0, string.Empty, objectType, RepositoryReferenceType.Physical, SystemOId));
		}

		public void LoadObjectByObjectId(string objectId)
		{
			Load(new RepositoryReference(objectId, SystemOId, RepositoryReferenceType.Physical));
		}

		protected void Load(RepositoryReference reference)
		{
			// fItem is set before OnLoaded so that overrides can already read Item and fetch its
			// references.
			fItem = Obtain(fProcessManager, reference);
			OnLoaded();
		}

		protected virtual void OnLoaded()
		{
		}

		protected RepositoryItem Obtain(RepositoryReference reference)
		{
			return Obtain(fProcessManager, reference);
		}

		/// <summary>
		/// The items this object refers to, of the given type.
		/// </summary>
		protected RepositoryItem[] ObtainReferences(IxleRenObjectType objectType)
		{
			// Every reference is fetched before the type filter runs, so items of other types are
			// loaded too. An item with no references gives an empty array.
			return Item.ReadOnlyReferenceList.Select(r => Obtain(r)).Where(i => i.ObjectType == objectType).ToArray();
		}

		internal static RepositoryItem Obtain(IProcessManager processManager, RepositoryReference reference)
		{
			if (processManager == null)
			{
				throw new InvalidOperationException("InitializeComponent was not called.");
			}
			// A reference without a system id is completed in place with the process manager's, so
			// the caller's reference object is changed.
			if (string.IsNullOrEmpty(reference.SystemOId))
			{
				reference.SystemOId = processManager.RepositoryReference.SystemOId;
			}
			return processManager.Runtime.RepositoryService.ObtainItem(reference);
		}

		private string SystemOId
		{
			get { return fProcessManager == null ? null : fProcessManager.RepositoryReference.SystemOId; }
		}

		public void Dispose()
		{
			fItem = null;
		}
	}
}
