namespace IxleRen.Runtime.Types
{
	/// <summary>
	/// A service host extension through which WCF operations reach the runtime's repository.
	/// </summary>
	public interface IRuntimeRepositoryServiceProvider
	{
		IRepositoryService RepositoryService { get; }
	}
}
