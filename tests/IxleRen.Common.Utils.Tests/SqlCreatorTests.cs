/*
 * Tests SqlCreator, which builds parameterized INSERT and UPDATE commands from column lists. Each
 * parameter is named by the given marker (@ or :) plus the column name, and null values are bound
 * as DBNull. The insert with output uses OUTPUT INSERTED before VALUES or RETURNING INTO after it.
 * An UPDATE without a where condition is refused.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using IxleRen.Common.Utils;
using Xunit;

namespace IxleRen.Common.Utils.Tests
{
    public class SqlCreatorTests
    {
        /// <summary>
        /// Lists the parameters as name=value joined by semicolons. DBNull formats as empty text,
        /// so a null binding shows as "name=".
        /// </summary>
        private static string Parameters(DbCommand cmd)
        {
            return string.Join(";", cmd.Parameters.Cast<DbParameter>().Select(p => p.ParameterName + "=" + p.Value));
        }

        [Fact]
        public void InsertCommandBindsEveryColumn()
        {
            DbCommand cmd = new SqlCommand();
            SqlCreator.CreateInsertCommand(ref cmd, "@", "REQUEST",
                new List<DbColumnInfo> { new DbColumnInfo("REQ_ID", 7L), new DbColumnInfo("REQ_REFERENCE", null) });

            Assert.Equal("INSERT INTO REQUEST (REQ_ID, REQ_REFERENCE) VALUES (@REQ_ID, @REQ_REFERENCE)", cmd.CommandText);
            // The null REQ_REFERENCE is still bound, as DBNull.Value, rather than left out.
            Assert.Equal("@REQ_ID=7;@REQ_REFERENCE=", Parameters(cmd));
            Assert.Equal(DBNull.Value, cmd.Parameters[1].Value);
        }

        [Fact]
        public void InsertWithOutputPlacesClauseByDatabase()
        {
            var columns = new List<DbColumnInfo> { new DbColumnInfo("A", 1) };
            DbCommand sql = new SqlCommand();
            SqlCreator.CreateInsertCommandWithOutput(ref sql, "@", "T", columns, "ID", false);
            DbCommand ora = new SqlCommand();
            // The true flag gives the RETURNING ... INTO form after VALUES, and false gives OUTPUT
            // INSERTED before it. Both expected strings keep their double spaces.
            SqlCreator.CreateInsertCommandWithOutput(ref ora, ":", "T", columns, "ID", true);

            Assert.Equal("INSERT INTO T (A) OUTPUT INSERTED.ID  VALUES (@A)", sql.CommandText);
            Assert.Equal("INSERT INTO T (A) VALUES (:A) RETURNING ID INTO :ID ", ora.CommandText);
        }

        [Fact]
        public void UpdateCommandUsesKeyOrIsNull()
        {
            // A column name that already starts with the marker is not prefixed again, so @B stays
            // @B.
            var columns = new List<DbColumnInfo> { new DbColumnInfo("A", 1), new DbColumnInfo("@B", "x") };
            DbCommand byKey = new SqlCommand();
            SqlCreator.CreateUpdateCommand(ref byKey, "@", "T", columns, new DbColumnInfo("ID", 5));
            DbCommand byNull = new SqlCommand();
            // A null key value is written as IS NULL, and no parameter is added for it.
            SqlCreator.CreateUpdateCommand(ref byNull, "@", "T", columns, new DbColumnInfo("ID", null));

            Assert.Equal("Update T Set A=@A, @B=@B  Where ID = @ID", byKey.CommandText);
            Assert.Equal("@A=1;@B=x;@ID=5", Parameters(byKey));
            Assert.Equal("Update T Set A=@A, @B=@B  Where ID IS NULL", byNull.CommandText);
        }

        [Fact]
        public void UpdateCommandKeepsKeyParameterApartFromSetColumn()
        {
            DbCommand cmd = new SqlCommand();
            SqlCreator.CreateUpdateCommand(ref cmd, "@", "T",
                new List<DbColumnInfo> { new DbColumnInfo("ID", 6), new DbColumnInfo("A", 1) }, new DbColumnInfo("ID", 5));

            // When the key column is also being set, the where parameter gets an _W suffix. The
            // new value 6 and the old key 5 then bind separately.
            Assert.Equal("Update T Set ID=@ID, A=@A  Where ID = @ID_W", cmd.CommandText);
            Assert.Equal("@ID=6;@A=1;@ID_W=5", Parameters(cmd));
        }

        [Fact]
        public void UpdateExtraNumbersConditionsAndSkipsNullParameters()
        {
            var cmd = new SqlCommand();
            var conditions = new List<DbColumnInfoAndOperator>
            {
                new DbColumnInfoAndOperator("STATUS", 3, DbColumnInfoAndOperator.EqOp.NotEqual),
                new DbColumnInfoAndOperator("NAME", "", DbColumnInfoAndOperator.EqOp.Equal),
                new DbColumnInfoAndOperator("AT", DateTime.MinValue, DbColumnInfoAndOperator.EqOp.Greater),
            };
            // Conditions are numbered by position as Par0, Par1 and Par2, and NotEqual is written
            // as NOT (col = ...). The empty NAME value is written as IS NULL, so Par1 is not added
            // and the numbering keeps its gap.
            SqlCreator.CreateUpdateCommandExtra(cmd, "@", "T", new List<DbColumnInfo> { new DbColumnInfo("A", 1) }, conditions, true);

            Assert.Equal("Update T Set A=@A  Where  NOT (STATUS = @Par0) And  NAME IS NULL And  AT > @Par2", cmd.CommandText);
            Assert.Equal(new[] { "@A", "@Par0", "@Par2" }, cmd.Parameters.Cast<DbParameter>().Select(p => p.ParameterName));
        }

        [Fact]
        public void MissingWhereConditionIsRejected()
        {
            DbCommand cmd = new SqlCommand();
            // A null key and an empty condition list both throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() =>
                SqlCreator.CreateUpdateCommand(ref cmd, "@", "T", new List<DbColumnInfo> { new DbColumnInfo("A", 1) }, null));
            Assert.Throws<ArgumentNullException>(() =>
                SqlCreator.CreateUpdateCommandExtra((SqlCommand)cmd, "@", "T", new List<DbColumnInfo> { new DbColumnInfo("A", 1) }, new List<DbColumnInfoAndOperator>(), false));
            // The failed calls leave no parameters on the command.
            Assert.Equal(0, cmd.Parameters.Count);
        }
    }
}
