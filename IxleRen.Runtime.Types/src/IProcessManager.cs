using IxleRen.Common.Types;

namespace IxleRen.Runtime.Types
{
	/// <summary>
	/// What the runtime hands every component: the runtime itself, the reference of the system the
	/// process runs in, the process and the pool manager shared by all hosts of the process.
	/// </summary>
	public interface IProcessManager
	{
		IRuntime Runtime { get; }

		RepositoryReference RepositoryReference { get; }

		IProcess Process { get; }

		IMonalisaPoolManager Poolmanager { get; }
	}

	/// <summary>
	/// The runtime as seen by its components and services.
	/// </summary>
	public interface IRuntime
	{
		IRepositoryService RepositoryService { get; }
	}

	/// <summary>
	/// The running process: its system and the wrappers of the components it created.
	/// </summary>
	public interface IProcess
	{
		string ProcessId { get; }

		string SystemOId { get; }

		IComponentWrapper GetComponentWrapper(object component);
	}

	/// <summary>
	/// The repository object under which the process created a component.
	/// </summary>
	public interface IComponentWrapper
	{
		string ObjectName { get; }
	}
}
