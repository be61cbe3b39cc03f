using System.Collections;
using System.ComponentModel;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Drop-down list of the encodings that <see cref="OdinEncodingTypeConverter"/> offers.
	/// </summary>
	public class OdinEncodingDropDownListEditor : DropDownListEditor
	{
		protected override ICollection GetValues(ITypeDescriptorContext context)
		{
			return new OdinEncodingTypeConverter().GetStandardValues(context);
		}
	}
}
