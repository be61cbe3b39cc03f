using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a file name, through the file dialog.
	/// </summary>
	public class FileNameEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// The dialog's file filter.
		/// </summary>
		protected virtual string Filter
		{
			get { return "*.*|*.*"; }
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (var dialog = new OpenFileDialog())
			{
				string fileName = Convert.ToString(value);
				dialog.Filter = Filter;
				// Lets the user name a file that does not exist yet.
				dialog.CheckFileExists = false;
				if (fileName.Length > 0)
				{
					// Only the name part goes into FileName. The folder is set separately, and
					// only when it exists.
					dialog.FileName = Path.GetFileName(fileName);
					string folder = Path.GetDirectoryName(fileName);
					if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
					{
						dialog.InitialDirectory = folder;
					}
				}
				// Cancel keeps the old value; OK returns the full path.
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
			}
		}
	}
}
