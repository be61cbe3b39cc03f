/*
 * Checks how SqlStatement rewrites SQL text. %s and :name parameters become numbered {n}
 * placeholders, quoted text stays as it is, and parameters are found by name regardless of case.
 */
using IxleRen.Common.Foundation;
using Xunit;

namespace IxleRen.Common.Foundation.Tests
{
	public class SqlStatementTests
	{
		[Fact]
		public void ParametersBecomeNumberedPlaceholders()
		{
			var statement = new SqlStatement("Select ODS_ID From %s Where ODS_STATE = ':open' And ODS_ID = :StackId Or ODS_PARENT = :stackid");

			Assert.Equal("Select ODS_ID From {0} Where ODS_STATE = ':open' And ODS_ID = {1} Or ODS_PARENT = {2}", statement.Content);
			Assert.Equal(3, statement.Params.Count);
			// %s takes number 0 and is marked as a simple replace.
			Assert.True(statement.Params[0].SimpleReplace);
			Assert.Equal(new[] { 1, 2 }, statement.FindAllParameterHavingName("STACKID").ConvertAll(p => p.Number));
			Assert.Equal(1, statement.FindFirstParameterHavingName("StackId").Number);
			// The quoted ':open' never became a parameter, so no match is found.
			Assert.Null(statement.FindFirstParameterHavingName("open"));
		}
	}
}
