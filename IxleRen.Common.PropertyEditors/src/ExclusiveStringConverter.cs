using System.ComponentModel;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Converter of string properties whose value is chosen only through their editor (a drop-down list, a grid):
	/// the standard values are exclusive, so the property grid shows the text but takes no typing.
	/// </summary>
	public class ExclusiveStringConverter : StringConverter
	{
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
