using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor that picks several values from a drop-down list of check boxes: the standard values of the
	/// property's type converter and the values already chosen. The value is the chosen values joined by ';'.
	/// </summary>
	public class DropDownMultiListEditor : UITypeEditor
	{
		public const char Separator = ';';

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
			if (service == null)
			{
				return value;
			}
			string[] chosen = Convert.ToString(value).Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
			TypeConverter converter = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : null;
			ICollection values = converter != null && converter.GetStandardValuesSupported(context) ? converter.GetStandardValues(context) : new object[0];
			using (var list = new CheckedListBox())
			{
				list.BorderStyle = BorderStyle.None;
				list.CheckOnClick = true;
				foreach (string item in values.Cast<object>().Select(Convert.ToString).Concat(chosen).Distinct())
				{
					list.Items.Add(item, chosen.Contains(item));
				}
				service.DropDownControl(list);
				return string.Join(Separator.ToString(), list.CheckedItems.Cast<string>());
			}
		}
	}
}
