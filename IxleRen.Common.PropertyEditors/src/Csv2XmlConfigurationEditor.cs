using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of the XML configuration of the CSV-to-XML converter, as text; OK takes only
	/// well-formed XML (or nothing).
	/// </summary>
	public class Csv2XmlConfigurationEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (var box = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both, WordWrap = false })
			using (var form = new EditorForm("Configuration", box))
			{
				box.Text = Convert.ToString(value);
				// Runs when OK closes the form; a false result keeps the dialog open.
				form.Validation = () => CheckXml(box.Text);
				return form.ShowFor(provider) ? box.Text : value;
			}
		}

		private static bool CheckXml(string text)
		{
			// Blank text is accepted so the configuration can be cleared; it is returned as typed,
			// not trimmed.
			if (text.Trim().Length == 0)
			{
				return true;
			}
			try
			{
				new XmlDocument().LoadXml(text);
				return true;
			}
			catch (XmlException e)
			{
				// Shows the parser's message and reports failure so the user can correct the text.
				MessageBox.Show(e.Message, "Configuration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
	}
}
