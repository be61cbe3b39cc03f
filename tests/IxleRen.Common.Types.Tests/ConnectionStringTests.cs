/*
 * Tests taking the password out of connection strings and putting it back. StripConnectionString
 * removes the password key from an MS SQL, ODBC or SAP string and returns the password encrypted.
 * DatabaseAlias rebuilds the full string in its ConnectionString property from the stripped text
 * and the encrypted password. The alias may be built directly or read from a repository item.
 */
using System;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.Types.Tests
{
    public class ConnectionStringTests
    {
        /// <summary>
        /// Covers each database type's syntax: MS SQL and ODBC use semicolons, with braced values
        /// in ODBC. SAP uses spaces with quoted values, including a quoted user name before the
        /// password.
        /// </summary>
        [Theory]
        [InlineData(DBType.DBMsSql, "Data Source=db1;Initial Catalog=cm;User ID=sa;Password=secret", "Password")]
        [InlineData(DBType.DBOdbc, "Driver={SQL Server};Server=db1;UID=sa;PWD={p w}", "PWD")]
        [InlineData(DBType.DBSap, "ASHOST=sap1 CLIENT=100 USER=u PASSWD=\"p w\"", "PASSWD")]
        [InlineData(DBType.DBSap, "ASHOST=sap1 USER=\"u 1\" PASSWD=\"p w\"", "PASSWD")]
        public void PasswordIsStrippedEncryptedAndRestored(DBType dbType, string connectionString, string keyword)
        {
            string encryptedPassword;
            string stripped = DBUtils.StripConnectionString(dbType, connectionString, out encryptedPassword);

            // The keyword check ignores case, so a password key in any case counts as left over.
            Assert.DoesNotContain(keyword + "=", stripped, StringComparison.OrdinalIgnoreCase);
            Assert.NotEqual(string.Empty, encryptedPassword);

            var alias = DatabaseAlias.CreateDatabaseAlias("cm", dbType, stripped, encryptedPassword, null, null);
            string restored = alias.ConnectionString;
            string again;
            // Stripping the restored string again must give the same stripped text. The encrypted
            // password returned by this overload with false is empty.
            Assert.Equal(stripped, DBUtils.StripConnectionString(dbType, restored, false, out again));
            Assert.Equal(string.Empty, again);
            Assert.Contains(keyword + "=", restored, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void IntegratedSecurityKeepsNoPassword()
        {
            string encryptedPassword;
            // With Integrated Security the password is dropped and not encrypted. Provider and
            // User ID are removed too, while the Integrated Security key stays.
            string stripped = DBUtils.StripConnectionString(DBType.DBMsSql,
                "Provider=SQLOLEDB;Data Source=db1;Integrated Security=True;User ID=sa;Password=x", out encryptedPassword);

            Assert.Equal(string.Empty, encryptedPassword);
            Assert.DoesNotContain("Provider", stripped);
            Assert.DoesNotContain("User ID", stripped);
            Assert.DoesNotContain("Password", stripped);
            Assert.Contains("Integrated Security=", stripped);
        }

        [Fact]
        public void NamesHoldingKeywordLettersAreKept()
        {
            string encryptedPassword;
            // Keys are matched as whole names, so values such as provider1 or Barcodes are kept.
            string stripped = DBUtils.StripConnectionString(DBType.DBMsSql,
                "Data Source=provider1;Initial Catalog=Barcodes;Integrated Security=True;User ID=sa", out encryptedPassword);

            Assert.Contains("Data Source=provider1", stripped);
            Assert.Contains("Initial Catalog=Barcodes", stripped);
            Assert.DoesNotContain("User ID", stripped);
        }

        [Fact]
        public void NoDatabaseTypeLeavesStringUnchanged()
        {
            string encryptedPassword;
            // DBNone leaves the string as given, password included, and returns no encrypted
            // password.
            Assert.Equal("a=b;Password=x", DBUtils.StripConnectionString(DBType.DBNone, "a=b;Password=x", out encryptedPassword));
            Assert.Equal(string.Empty, encryptedPassword);
            // An alias without an encrypted password returns its connection string unchanged.
            Assert.Equal("a=b", DatabaseAlias.CreateDatabaseAlias("x", DBType.DBMsSql, "a=b", null, null, null).ConnectionString);
        }

        [Fact]
        public void BrokenPasswordIsReportedAsInvalidOperation()
        {
            // A stored password that is not valid Base64 fails only when ConnectionString is read.
            // It fails as InvalidOperationException with a fixed message prefix.
            var alias = DatabaseAlias.CreateDatabaseAlias("x", DBType.DBMsSql, "Data Source=db1", "not base64!", null, null);

            var error = Assert.Throws<InvalidOperationException>(() => alias.ConnectionString);
            Assert.StartsWith("Error in AddPassword of the connection string:", error.Message);
        }

        [Fact]
        public void AliasIsReadFromRepositoryItem()
        {
            string encryptedPassword;
            string stripped = DBUtils.StripConnectionString(DBType.DBMsSql, "Data Source=db1;User ID=scott;Password=tiger", out encryptedPassword);
            var item = new RepositoryItem(IxleRenObjectType.DbAlias);
            item.SetAttribute("objectname", "runtime");
            item.SetAttribute("dbtype", (int)DBType.DBMsSql);
            // The item carries the stripped string and the encrypted password under the attribute
            // names that DBUtils defines.
            item.SetAttribute(DBUtils.fConst_ConnectionString, stripped);
            item.SetAttribute(DBUtils.fConst_EncryptedPassword, encryptedPassword);

            DatabaseAlias alias = DatabaseAlias.CreateFromRepositoryItem(item);

            Assert.Equal("runtime", alias.AliasName);
            Assert.Equal(DBType.DBMsSql, alias.DatabaseType);
            // No SQL template is set on the item, so SqlTemplate stays null.
            Assert.Null(alias.SqlTemplate);
            Assert.Contains("Password=tiger", alias.ConnectionString, StringComparison.OrdinalIgnoreCase);
            // The design-time display text appends the database type's label in brackets.
            Assert.Equal("runtime (Native SQL)", new DesignTimeDatabaseAlias(item).DisplayText);
            // An item of another object type is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => DatabaseAlias.CreateFromRepositoryItem(new RepositoryItem(IxleRenObjectType.ProcessComponent)));
        }
    }
}
