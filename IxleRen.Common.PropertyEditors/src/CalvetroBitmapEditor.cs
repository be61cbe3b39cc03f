namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of the path of a bitmap, through the file dialog.
	/// </summary>
	public class CalvetroBitmapEditor : FileNameEditor
	{
		protected override string Filter
		{
			get { return "Bitmaps (*.bmp;*.png;*.gif;*.jpg;*.ico)|*.bmp;*.png;*.gif;*.jpg;*.ico|*.*|*.*"; }
		}
	}
}
