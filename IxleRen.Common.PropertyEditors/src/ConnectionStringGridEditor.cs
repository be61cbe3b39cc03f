using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a connection string, in a grid of its keywords and values.
	/// </summary>
	public class ConnectionStringGridEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// A null value gives an empty string, so the grid starts empty. Text that cannot be
			// parsed makes DbConnectionStringBuilder throw.
			var builder = new DbConnectionStringBuilder { ConnectionString = Convert.ToString(value) };
			using (var grid = new DataGridView())
			{
				grid.Columns.Add("keyword", "Keyword");
				grid.Columns.Add("value", "Value");
				foreach (string key in builder.Keys)
				{
					grid.Rows.Add(key, Convert.ToString(builder[key]));
				}
				using (var form = new EditorForm("Connection string", grid))
				{
					// Cancel returns the original value untouched.
					if (!form.ShowFor(provider))
					{
						return value;
					}
				}
				// Commits any cell still being edited so that its text is read below.
				grid.EndEdit();
				// The string is rebuilt from the rows, so deleted rows drop their keywords. Rows
				// with a blank keyword are skipped, and a repeated keyword keeps its last value.
				builder.Clear();
				foreach (DataGridViewRow row in grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow))
				{
					string key = Convert.ToString(row.Cells[0].Value).Trim();
					if (key.Length > 0)
					{
						builder[key] = Convert.ToString(row.Cells[1].Value);
					}
				}
				return builder.ConnectionString;
			}
		}
	}
}
