/*
 * Keeps named pools of script variables in one dictionary per manager instance. Each pool is
 * itself a dictionary from variable name to MonalisaVariable. The AddPool overload that takes a
 * pool lets the same pool object be registered under several names or in several managers.
 */
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Runtime
{
	/// <summary>
	/// The named variable pools that scripts share.
	/// </summary>
	public class MonalisaPoolManager : IMonalisaPoolManager
	{
		private readonly Dictionary<string, IMonalisaPool> fPools = new Dictionary<string, IMonalisaPool>();

		public IMonalisaPool GetPool(string varName)
		{
			// The dictionary indexer throws KeyNotFoundException for an unknown name; TryGetPool
			// is the lookup that does not throw.
			return fPools[varName];
		}

		public bool TryGetPool(string poolName, out IMonalisaPool pool)
		{
			return fPools.TryGetValue(poolName, out pool);
		}

		public string[] GetPoolNames()
		{
			return fPools.Keys.ToArray();
		}

		public IMonalisaPool AddPool(string poolName)
		{
			IMonalisaPool pool = new MonalisaPool();
			// Assignment replaces any pool already under that name, so adding the same name twice
			// drops the first pool and its variables from this manager.
			fPools[poolName] = pool;
			return pool;
		}

		public void AddPool(string poolName, IMonalisaPool pool)
		{
			fPools[poolName] = pool;
		}

		public void RemovePool(string poolName)
		{
			fPools.Remove(poolName);
		}

		private class MonalisaPool : IMonalisaPool
		{
			private readonly Dictionary<string, MonalisaVariable> fVariables = new Dictionary<string, MonalisaVariable>();

			public void AddVariable(string varName, MonalisaVariable varValue)
			{
				fVariables[varName] = varValue;
			}

			public MonalisaVariable GetVariable(string varName)
			{
				MonalisaVariable value;
				// An unknown variable yields null instead of throwing, unlike GetPool.
				return fVariables.TryGetValue(varName, out value) ? value : null;
			}

			public KeyValuePair<string, MonalisaVariable>[] GetVariables()
			{
				return fVariables.ToArray();
			}
		}
	}
}
