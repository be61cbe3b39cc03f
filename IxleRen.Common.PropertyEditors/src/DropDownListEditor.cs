using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor that picks the value from a drop-down list: the standard values of the property's type
	/// converter (an enum's members, or the values of the converter the property names).
	/// </summary>
	public class DropDownListEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// The values the list offers.
		/// </summary>
		protected virtual ICollection GetValues(ITypeDescriptorContext context)
		{
			TypeConverter converter = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : null;
			if (converter != null && converter.GetStandardValuesSupported(context))
			{
				return converter.GetStandardValues(context);
			}
			return new object[0];
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			var service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
			if (service == null)
			{
				return value;
			}
			using (var list = new ListBox())
			{
				list.BorderStyle = BorderStyle.None;
				foreach (object item in GetValues(context))
				{
					list.Items.Add(item);
				}
				list.SelectedItem = value;
				list.Height = list.ItemHeight * System.Math.Min(System.Math.Max(list.Items.Count, 1), 12) + 4;
				list.Click += delegate { service.CloseDropDown(); };
				list.KeyDown += delegate(object sender, KeyEventArgs e)
				{
					if (e.KeyCode == Keys.Enter)
					{
						service.CloseDropDown();
					}
				};
				service.DropDownControl(list);
				return list.SelectedItem ?? value;
			}
		}
	}
}
