using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a table held in a string, in a grid: one row a line, one cell a value between ';'.
	/// </summary>
	public class GridEdit : UITypeEditor
	{
		public const char Separator = ';';

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// For example, "a;b\r\n\r\nc" gives the rows [a, b] and [c]; blank lines are dropped.
			string[][] rows = Convert.ToString(value).Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0)
				.Select(l => l.Split(Separator)).ToArray();
			using (var grid = new DataGridView())
			{
				// Creates as many columns as the widest row has cells, and at least one.
				int columns = Math.Max(1, rows.Select(r => r.Length).DefaultIfEmpty(1).Max());
				for (int i = 0; i < columns; i++)
				{
					grid.Columns.Add("c" + i, (i + 1).ToString());
				}
				foreach (string[] row in rows)
				{
					grid.Rows.Add(row.Cast<object>().ToArray());
				}
				using (var form = new EditorForm(context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.DisplayName : "", grid))
				{
					if (!form.ShowFor(provider))
					{
						return value;
					}
				}
				grid.EndEdit();
				// Trailing empty cells are trimmed and empty rows dropped, so [c] in a two-column
				// grid comes back as "c". Lines are joined with Environment.NewLine.
				return string.Join(Environment.NewLine, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
					.Select(r => string.Join(Separator.ToString(), r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value))).TrimEnd(Separator))
					.Where(l => l.Length > 0));
			}
		}
	}
}
