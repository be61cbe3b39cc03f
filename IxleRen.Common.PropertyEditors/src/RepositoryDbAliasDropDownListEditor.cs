using System.Collections;
using System.ComponentModel;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Drop-down list of the database aliases that <see cref="RepositoryDbAliasTypeConverter"/> finds in the object tree.
	/// </summary>
	public class RepositoryDbAliasDropDownListEditor : DropDownListEditor
	{
		protected override ICollection GetValues(ITypeDescriptorContext context)
		{
			return new RepositoryDbAliasTypeConverter().GetStandardValues(context);
		}
	}
}
