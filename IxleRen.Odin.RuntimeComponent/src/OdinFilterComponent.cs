/*
 * Runs a configured filter script against a database alias taken from the repository. Run checks
 * that a script is set, then builds an OdinFilter from this component and the resolved alias,
 * hands both to InvokeScript and disposes the filter afterwards. The component is also the
 * filter's execution context, so a running script can start another script by name through the
 * same path. The virtual database and pool manager come from base-class overrides.
 */
using System;
using IxleRen.Common.Types;
using IxleRen.Runtime;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
	/// <summary>
	/// Runtime host for Odin filters.
	/// </summary>
	public class OdinFilterComponent : IxleRenRuntimeHostObject, IOdinFilterExecutionContext
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, in which case every alias lookup
		/// throws InvalidOperationException.
		/// </summary>
		private RepositoryReference fDbAliasReference;
		private RepositoryReference fFilterScript;
		private string fVirtualDatabaseOwnerId;

		/// <summary>
		/// ctor for designserver
		/// </summary>
		public OdinFilterComponent() { }

		/// <summary>
		/// ctor for runtimeserver
		/// </summary>
		public OdinFilterComponent(RepositoryReference dbAlias, RepositoryReference filterScript)
		{
		    fDbAliasReference = dbAlias;
		    fFilterScript = filterScript;
		}

        /// <summary>
        /// designserver support
        /// </summary>
        public RepositoryReference FilterScript
        {
            get { return fFilterScript; }
            set { fFilterScript = value; }
        }

        /// <summary>
		/// Runs the OmrFilter
		/// </summary>
		public void Run()
		{
            // A component built with the parameterless constructor must have FilterScript assigned
            // before Run is called.
            if (fFilterScript == null)
                throw new InvalidOperationException("es wurde kein Filterskript konfiguriert");
		    
            Run(fFilterScript);
		}

	    private void Run(RepositoryReference filterScriptRef)
	    {
            if (filterScriptRef==null)
                throw new ArgumentNullException("filterScriptRef");

            // The using block disposes the filter even when the script throws.
            using (OdinFilter filter = new OdinFilter(this, GetDatabaseAliasObject()))
            {
                InvokeScript(filterScriptRef, filter);
            }
        }

	    #region overrides from base class

		protected override void Load()
		{
			Initialize();
		}

		protected override IVirtualDatabase CreateVirtualDatabase()
		{
			// create and initialize database with alias
			DatabaseAlias dbAlias = GetDatabaseAliasObject();
			IVirtualDatabase database = RuntimeUtil.CreateVirtualDatabase();
			// The owner id is generated once per instance, so each database this component creates
			// shares it; the alias reference's ItemLabel is passed alongside the resolved alias.
			database.InitDatabase(VirtualDatabaseOwnerId, fDbAliasReference.ItemLabel, dbAlias);
			return database;
		}

	    protected override IxleRen.Common.Types.IMonalisaPoolManager CreatePoolManager()
	    {
            return base.fProcessManager.Poolmanager; // central poolmanager for all hosts
	    }

		#endregion

		private string VirtualDatabaseOwnerId
		{
			get
			{
				// A new GUID is created on first access and reused afterwards.
				if (string.IsNullOrEmpty(fVirtualDatabaseOwnerId))
					fVirtualDatabaseOwnerId = Guid.NewGuid().ToString();
				return fVirtualDatabaseOwnerId;
			}
		}

        private IRepositoryService RepositoryService
        {
            get { return fProcessManager.Runtime.RepositoryService; }
        }

		private DatabaseAlias GetDatabaseAliasObject()
		{
			if (fDbAliasReference == null)
                throw new InvalidOperationException(SR.NoDatabaseAlias(fProcessManager.Process.GetComponentWrapper(this).ObjectName));

			PatchReference(fDbAliasReference);
			return RepositoryService.GetDatabaseAlias(fDbAliasReference, false);
		}

	    #region IOdinFilterExecutionContext Members
        
        IProcessManager IOdinFilterExecutionContext.ProcessManager
	    {
	        get { return fProcessManager; }
	    }

	    void IOdinFilterExecutionContext.ExecuteFilterScript(string scriptName)
	    {
            if (String.IsNullOrEmpty(scriptName))
                throw new ArgumentNullException("scriptName");

            // The reference carries only the script name and object type. Each call goes through
            // Run, so a nested script gets its own OdinFilter and its own alias lookup.
            RepositoryReference filterScriptRef = new RepositoryReference(scriptName, 0, string.Empty, IxleRenObjectType.ObtScript);
            Run(filterScriptRef);
	    }

	    #endregion
    }
}
