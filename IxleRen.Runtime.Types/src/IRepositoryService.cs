using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Security.Types;

namespace IxleRen.Runtime.Types
{
	/// <summary>
	/// The repository as the runtime serves it to components and services. A lookup that finds
	/// nothing throws a <see cref="RuntimeException"/> with the token "DataNotFound".
	/// </summary>
	public interface IRepositoryService
	{
		/// <summary>
		/// Replaces the variables named in text by their values on the system.
		/// </summary>
		string ResolveVariables(string systemOId, string text);

		SystemInfo GetSystemInfo(string systemOId);

		ItemInfo GetItemInfo(RepositoryReference reference);

		RepositoryItem ObtainItem(RepositoryReference reference);

		DatabaseAlias GetDatabaseAlias(RepositoryReference reference, bool decryptPassword);

		Dictionary<string, string> GetLookupDictionary(RepositoryReference lookupTable);

		string GetLookupValue(RepositoryReference lookupTable, string key);

		IRepositorySystemManager RepositorySystemManager { get; }

		/// <summary>
		/// The user on whose behalf the following calls are made.
		/// </summary>
		void SetClientUser(CalvetroUserInfo user);
	}

	/// <summary>
	/// System-wide caches of the repository.
	/// </summary>
	public interface IRepositorySystemManager
	{
		string GetBomConfigurationCacheXml(string systemOId);
	}
}
