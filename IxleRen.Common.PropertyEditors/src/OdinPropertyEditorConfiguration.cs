using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using IxleRen.Common.Types;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// The Odin part of <see cref="PropertyEditorConfiguration"/>.
	/// </summary>
	public class OdinPropertyEditorConfiguration : ConfigurationElement
	{
		/// <summary>
		/// The stack types the editors offer, as names of <see cref="OdinStackType"/> separated by ','; empty means all.
		/// </summary>
		[ConfigurationProperty("stackTypes", DefaultValue = "")]
		public string StackTypes
		{
			get { return (string)this["stackTypes"]; }
		}

		/// <summary>
		/// The stack types by value, each under the first name <see cref="OdinStackType"/> gives it: all of them, or
		/// those that <see cref="StackTypes"/> names.
		/// </summary>
		public SortedDictionary<int, string> GetOdinStackTypeDictionary(bool all)
		{
			string[] configured = StackTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
			var result = new SortedDictionary<int, string>();
			foreach (FieldInfo field in typeof(OdinStackType).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				int value = (int)field.GetValue(null);
				if (!result.ContainsKey(value) && (all || configured.Length == 0 || configured.Contains(field.Name, StringComparer.OrdinalIgnoreCase)))
				{
					result.Add(value, field.Name);
				}
			}
			return result;
		}
	}
}
