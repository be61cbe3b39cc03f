/*
 * Identifies the fixed statements that GetDefaultStatement returns. Each second name is an alias
 * that has the same numeric value as one of the first five.
 */
namespace IxleRen.Odin.DataAccess
{
	public enum OdinDefaultStatement
	{
		DeleteStack = 0,
		DeleteProcessWithoutJobs = 1,
		SelectProcessForDelete = 2,
		SelectJobsForDelete = 3,
        SetBackStackState = 4,

		// The names the database tasks of 026 give these statements.
		DbTaskDeleteStackSelectTopOdsIdSql = DeleteStack,
		DbTaskDeleteProcessSql = DeleteProcessWithoutJobs,
		DbTaskDeleteProcessSelectIDSql = SelectProcessForDelete,
		DbTaskDeleteProcessGetJobFilesSQL = SelectJobsForDelete,
		DbTaskSetBackStackSQL = SetBackStackState

	}
}
