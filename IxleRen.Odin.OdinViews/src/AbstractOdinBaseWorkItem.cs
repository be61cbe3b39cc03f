using System;
using System.Threading;
using System.Configuration;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

using IxleRen.Common.Foundation;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.DataProvider.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Repository.Types;
using IxleRen.Security.Types;
using IxleRen.Studio.Common.CAB;

namespace IxleRen.Odin.OdinViews
{
	/// <summary>
	/// Base class for all Odin Views Workitems.
	/// </summary>
	public abstract class AbstractOdinBaseWorkItem : BasicDocumentWorkItem
	{
		/// <summary>
		/// Created once in the constructor and shared through ViewTraceSource; never reassigned.
		/// </summary>
		private ITraceSource fTraceSource;
		private RepositoryReference fDbAliasReference;

		public AbstractOdinBaseWorkItem(IWorkspace workspace)
			: base(workspace)
		{
			fTraceSource = CalvetroTraceSourceFactory.GetTraceSource("modusstudio");
		}

		public ITraceSource ViewTraceSource
		{
			get { return fTraceSource; }
		}

		/// <summary>
		/// Returns a reference to the ModuleInit object of this plugin.
		/// </summary>
		public OdinViewModuleInit OdinViewModuleInit
		{
			get
			{
				return ModuleInit as OdinViewModuleInit;
			}
		}

		/// <summary>
		/// Returns the Calvetro Navigator object if a reference to it exists or null otherwise.
		/// </summary>
		private INavigator NavigatorService
		{
			get { return Services.Get<INavigator>(); }
		}

		/// <summary>
		/// Returns the IOWSService object if a reference to it exists and throws an exception otherwise.
		/// </summary>
		public IOWSService OdinWebService
		{
			get
			{
				// Looked up on RootWorkItem, not this work item, so the service is shared by all
				// Odin views; a missing service is treated as a configuration error.
				IOWSService lOwsService = this.RootWorkItem.Services.Get<IOWSService>();
				if (lOwsService == null)
				{
					throw new ConfigurationErrorsException(SR.OWSNotAvailable);
				}
				return lOwsService;
			}
		}

		/// <summary>
		/// Returns the IRepository object that represents the Calvetro Repository if a reference to it exists or null otherwise.
		/// </summary>
		public IRepository RepositoryService
		{
			get { return RootWorkItem.Services.Get<IRepository>(); }
		}

		/// <summary>
		/// Stores a reference to the current database alias.
		/// </summary>
		public RepositoryReference DbAliasReference
		{
			get { return fDbAliasReference; }
			set { fDbAliasReference = value; }
		}

		/// <summary>
		/// Returns, if found, the User Id of the currently logged in Calvetro user.
		/// </summary>
		public string CurrentUser
		{
			get
			{
				// Only a principal implementing ICalvetroPrincipal yields a user; any other
				// principal, or none, throws instead of returning null.
				ICalvetroPrincipal lCurrentUser = Thread.CurrentPrincipal as ICalvetroPrincipal;
				if (lCurrentUser == null)
				{
					throw new Exception(SR.UsernameNotFound);
				}
				return lCurrentUser.User.GetAttribute("UserId");
			}
		}

		/// <summary>
		/// Returns the oid of the current active Calvetro system and throws an exception if not available.
		/// </summary>
		public string CurrentSystemOId
		{
			get
			{
				// NavigatorService is null when no INavigator is registered, in which case this
				// line throws rather than reaching the empty check.
				string lSysOId = NavigatorService.ActiveSystemOId;
				if (string.IsNullOrEmpty(lSysOId))
				{
					throw new System.InvalidOperationException(SR.SysOIDNotFound);
				}
				return lSysOId;
			}
		}

		/// <summary>
		/// Returns the oid of the Calvetro system to select the current view from and throws an exception if not available.
		/// </summary>
		public string OdinViewSystemOId
		{
			get
			{
				string lSysOId = string.Empty;
				// A system oid configured on the module takes precedence; the navigator's active
				// system is only the fallback when that setting is null or empty.
				if (string.IsNullOrEmpty(OdinViewModuleInit.OdinViewSystemOId))
				{
					lSysOId = NavigatorService.ActiveSystemOId;
				}
				else
				{
					lSysOId = OdinViewModuleInit.OdinViewSystemOId;
				}
				// Both sources may be empty, so callers never receive an empty oid: they get the
				// value or an InvalidOperationException.
				if (string.IsNullOrEmpty(lSysOId))
				{
					throw new System.InvalidOperationException(SR.SysOIDNotFound);
				}
				return lSysOId;
			}
		}
	}
}
