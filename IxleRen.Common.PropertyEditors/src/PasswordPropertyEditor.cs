using System.Windows.Forms;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a password, in a masked drop-down box.
	/// </summary>
	public class PasswordPropertyEditor : MultiLineEditor
	{
		protected override TextBox CreateTextBox()
		{
			return new TextBox { UseSystemPasswordChar = true, Width = 200 };
		}
	}
}
