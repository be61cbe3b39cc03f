using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a text of several lines, in a drop-down box.
	/// </summary>
	public class MultiLineEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// The box the text is edited in.
		/// </summary>
		protected virtual TextBox CreateTextBox()
		{
			return new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both, WordWrap = false, Size = new Size(250, 120) };
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
			if (service == null)
			{
				return value;
			}
			using (TextBox box = CreateTextBox())
			{
				box.Text = Convert.ToString(value);
				service.DropDownControl(box);
				return box.Text;
			}
		}
	}
}
