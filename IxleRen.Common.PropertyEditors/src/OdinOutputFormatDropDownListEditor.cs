using System.Collections;
using System.ComponentModel;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Drop-down list of the output formats that <see cref="OdinOutputFormatTypeConverter"/> offers.
	/// </summary>
	public class OdinOutputFormatDropDownListEditor : DropDownListEditor
	{
		protected override ICollection GetValues(ITypeDescriptorContext context)
		{
			return new OdinOutputFormatTypeConverter().GetStandardValues(context);
		}
	}
}
