using System.Configuration;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// The configuration section of the property editors ("PropertyEditor"):
	/// &lt;section name="PropertyEditor" type="IxleRen.Common.PropertyEditors.PropertyEditorConfiguration, IxleRen.Common.PropertyEditors"/&gt;
	/// </summary>
	public class PropertyEditorConfiguration : ConfigurationSection
	{
		/// <summary>
		/// The lists of the Odin editors (&lt;odin stackTypes="..."/&gt;).
		/// </summary>
		[ConfigurationProperty("odin")]
		public OdinPropertyEditorConfiguration Odin
		{
			get { return (OdinPropertyEditorConfiguration)this["odin"]; }
		}
	}
}
