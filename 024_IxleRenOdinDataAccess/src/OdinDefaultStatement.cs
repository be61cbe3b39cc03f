namespace IxleRen.Odin.DataAccess
{
	/// <summary>
	/// Keys for GetDefaultStatement; any other value makes it throw.
	/// </summary>
	public enum OdinDefaultStatement
	{
		DeleteStack = 0,
		DeleteProcessWithoutJobs = 1,
		SelectProcessForDelete = 2,
		SelectJobsForDelete = 3,
        SetBackStackState = 4

	}
}
