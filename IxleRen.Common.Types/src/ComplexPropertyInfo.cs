using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IxleRen.Common.Types {
	public class ComplexPropertyInfo {
		// Mapping of alias and related index in data row
		private Dictionary<string, int> fAliasTableColumnMapping = new Dictionary<string, int>();

		/// <summary>
		/// Adds the mappig.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <param name="dataColumnIndex">The index of the data column.</param>
		public void AddDatabaseMapping(string alias, int dataColumnIndex) {
			// Dictionary.Add throws on a duplicate alias and on a null alias. The keys are
			// case-sensitive.
			fAliasTableColumnMapping.Add(alias, dataColumnIndex);
		}


		/// <summary>
		/// Gets the index for the given alias.
		/// </summary>
		/// <param name="alias">The alias.</param>
		/// <returns></returns>
		public int GetDatabaseMapping(string alias) {
			int index;
			// An unknown alias returns -1 instead of throwing, so callers must check for -1 before
			// indexing a row.
			if (!fAliasTableColumnMapping.TryGetValue(alias, out index)) {
				index = -1;
			}
			return index;
		}

		/// <summary>
		/// Gets the alias collection.
		/// </summary>
		/// <returns></returns>
		public ReadOnlyCollection<string> GetAliasCollection() {
			var keys = fAliasTableColumnMapping.Keys;
			var aliases = new string[keys.Count];
			// Copies the keys into a new array so the caller cannot change the mapping. The order
			// is not guaranteed.
			keys.CopyTo(aliases, 0);
			return Array.AsReadOnly(aliases);
		}
	}
}
