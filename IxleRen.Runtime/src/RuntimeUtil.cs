using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;

namespace IxleRen.Runtime
{
	/// <summary>
	/// Helpers the runtime offers its components.
	/// </summary>
	public static class RuntimeUtil
	{
		/// <summary>
		/// A new, initialized virtual database; the caller opens its aliases.
		/// </summary>
		public static IVirtualDatabase CreateVirtualDatabase()
		{
			VirtualDatabaseManager database = new VirtualDatabaseManager();
			database.Initialize();
			return database;
		}
	}
}
