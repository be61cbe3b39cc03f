namespace IxleRen.Odin.Omr
{
	/// <summary>
	/// The OMR mark's position and size as the Odin views show them (values of the definition).
	/// </summary>
	public partial class OdinOmrSettings
	{
		public int PosX { get { return this["posx"]; } }
		public int PosY { get { return this["posy"]; } }
		public int LineCount { get { return this["linecount"]; } }
		public int LineLength { get { return this["linelength"]; } }
		public int LineHeight { get { return this["lineheight"]; } }
		public int Gap { get { return this["gap"]; } }
		public int Edge { get { return this["edge"]; } }
	}
}
