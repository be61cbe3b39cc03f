using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Runtime.Foundation;
using IxleRen.Runtime.Types;

namespace IxleRen.Runtime
{
	/// <summary>
	/// The base of every runtime component. The runtime creates the component, attaches its process
	/// manager and loads it, lets process scripts call its job methods, tells it when the process
	/// run is complete and disposes it. It is the runtime side of 021's host objects, as the
	/// design-time host of 020 is their designer side.
	/// </summary>
	public abstract class IxleRenRuntimeHostObject : IxleRenAbstractHostObject
	{
		protected IProcessManager fProcessManager;

		private IMonalisaPoolManager fPoolManager;
		private IVirtualDatabase fVirtualDatabase;
		private readonly Dictionary<string, Type> fScriptTypes = new Dictionary<string, Type>();

		#region called by the runtime
		/// <summary>
		/// Hands the component its process manager and loads it.
		/// </summary>
		public void Attach(IProcessManager processManager)
		{
			if (processManager == null)
			{
				throw new ArgumentNullException("processManager");
			}
			fProcessManager = processManager;
			Load();
		}

		public void ProcessRunComplete(string componentName, ProcessInfo processInfo)
		{
			InternalProcessRunComplete(componentName, processInfo);
		}
		#endregion

		#region overridables
		protected virtual void Load()
		{
			Initialize();
		}

		/// <summary>
		/// Takes the pool manager that the scripts of this component see.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			fPoolManager = CreatePoolManager();
		}

		/// <summary>
		/// A pool manager of this component alone; hosts that share variables return the process
		/// manager's.
		/// </summary>
		protected virtual IMonalisaPoolManager CreatePoolManager()
		{
			return new MonalisaPoolManager();
		}

		/// <summary>
		/// The virtual database that scripts see; none unless a component gives one.
		/// </summary>
		protected virtual IVirtualDatabase CreateVirtualDatabase()
		{
			return null;
		}

		protected virtual void InternalProcessRunComplete(string componentName, ProcessInfo partInfo)
		{
		}

		protected override void Cleanup(bool disposing)
		{
			fScriptTypes.Clear();
			fVirtualDatabase = null;
			fPoolManager = null;
			base.Cleanup(disposing);
		}
		#endregion

		/// <summary>
		/// The id of the process run the component works in.
		/// </summary>
		public string ProcessId
		{
			get { return fProcessManager.Process.ProcessId; }
		}

		/// <summary>
		/// The repository item of the system the process runs in.
		/// </summary>
		public RepositoryItem SystemItem
		{
			get
			{
				string systemOId = fProcessManager.RepositoryReference.SystemOId;
				return fProcessManager.Runtime.RepositoryService.ObtainItem(
					new RepositoryReference(systemOId, systemOId, RepositoryReferenceType.OdinSystem));
			}
		}

		/// <summary>
		/// A reference without a system points into the system of the process.
		/// </summary>
		protected void PatchReference(RepositoryReference reference)
		{
			if (reference != null && string.IsNullOrEmpty(reference.SystemOId))
			{
				reference.SystemOId = fProcessManager.RepositoryReference.SystemOId;
			}
		}

		/// <summary>
		/// Runs a script item of the repository: its "script" attribute is C# source with a class
		/// implementing <see cref="IMonalisaScript"/>. The script gets the component's pool manager
		/// and virtual database and the context object, then its Execute runs.
		/// </summary>
		public void InvokeScript(RepositoryReference script, object contextObject)
		{
			if (script == null)
			{
				throw new ArgumentNullException("script");
			}
			PatchReference(script);
			IMonalisaScript instance = (IMonalisaScript)Activator.CreateInstance(GetScriptType(script));
			if (fPoolManager == null)
			{
				fPoolManager = CreatePoolManager();
			}
			if (fVirtualDatabase == null)
			{
				fVirtualDatabase = CreateVirtualDatabase();
			}
			instance.PoolInterface = fPoolManager;
			instance.VirtualDatabaseInterface = fVirtualDatabase;
			instance.ContextObject = contextObject;
			instance.Execute();
		}

		private Type GetScriptType(RepositoryReference script)
		{
			string key = script.SystemOId + "/" + (script.ItemOId ?? script.ItemLabel);
			Type scriptType;
			if (fScriptTypes.TryGetValue(key, out scriptType))
			{
				return scriptType;
			}
			RepositoryItem item = fProcessManager.Runtime.RepositoryService.ObtainItem(script);
			string source = item.GetAttribute<string>("script");
			if (string.IsNullOrEmpty(source))
			{
				throw new RuntimeException("Runtime", "ScriptIsEmpty", string.Format("Script '{0}' has no source.", script.ItemLabel));
			}
			CompilerParameters parameters = new CompilerParameters { GenerateInMemory = true };
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!assembly.IsDynamic && !string.IsNullOrEmpty(assembly.Location)
					&& !parameters.ReferencedAssemblies.Contains(assembly.Location))
				{
					parameters.ReferencedAssemblies.Add(assembly.Location);
				}
			}
			CompilerResults results;
			using (CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp"))
			{
				results = provider.CompileAssemblyFromSource(parameters, source);
			}
			if (results.Errors.HasErrors)
			{
				string errors = string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.Line + ": " + e.ErrorText));
				throw new RuntimeException("Runtime", "ScriptCompile", string.Format("Script '{0}' does not compile: {1}", script.ItemLabel, errors));
			}
			scriptType = results.CompiledAssembly.GetTypes().FirstOrDefault(t => typeof(IMonalisaScript).IsAssignableFrom(t) && !t.IsAbstract);
			if (scriptType == null)
			{
				throw new RuntimeException("Runtime", "ScriptHasNoClass", string.Format("Script '{0}' holds no IMonalisaScript class.", script.ItemLabel));
			}
			fScriptTypes[key] = scriptType;
			return scriptType;
		}
	}
}
