/*
 * Tests the SQL Server Compact data layer against real files in the temp folder.
 * DbManager.CreateDatabase should add the file extension, create the program's tables and replace
 * an existing file. ExceptionHelper.ContainsNativeError should find a native error number in an
 * exception or in one it wraps.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using draraRia.DBLayer.BOL;
using ralbeVia.Utils.Exceptions;
using Xunit;

namespace draraRia.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Returns the row count ExecuteNonQuery reports; the SELECT COUNT calls below only check
        /// that each table exists, since a query on a missing table throws.
        /// </summary>
        private static int Execute(SqlCeConnection con, string sql)
        {
            using (var command = new SqlCeCommand())
            {
                command.Connection = con;
                command.CommandText = sql;
                return command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void CreateDatabase_AddsExtension_CreatesTables_ReplacesOldFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(dir, "knowledge.draraRia");

            // Given a path without extension, the database is expected at that path plus
            // .draraRia.
            DbManager.CreateDatabase(Path.Combine(dir, "knowledge"));
            Assert.True(File.Exists(file));
            using (var con = new SqlCeConnection("Data Source=" + file))
            {
                con.Open();
                foreach (var table in new[] { "DBInfo", "Categories", "Tags", "Entries", "Attachments", "Entry_Attachments", "Entry_Categories", "Entry_Tags" })
                {
                    Execute(con, "SELECT COUNT(*) FROM [" + table + "]");
                }
                // The one DBInfo row marks this file: after it is created again, a DELETE that
                // finds zero rows shows the old file was replaced.
                Assert.Equal(1, Execute(con, "INSERT INTO [DBInfo] ([UID]) VALUES (randomblob(16))"));
            }

            // A path that already ends in .draraRia must not get the extension twice.
            DbManager.CreateDatabase(file);
            Assert.False(File.Exists(file + ".draraRia"));
            using (var con = new SqlCeConnection("Data Source=" + file))
            {
                con.Open();
                Assert.Equal(0, Execute(con, "DELETE FROM [DBInfo]"));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ContainsNativeError_FindsWrongPasswordError()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".draraRia");
            using (var engine = new SqlCeEngine("Data Source=" + file))
            {
                engine.CreateDatabase();
                // Compacting in place with a password protects the file, so opening it with
                // another password throws.
                engine.Compact("Data Source=; Password =secret;");
            }
            var ex = Assert.Throws<SqlCeException>(() => new SqlCeConnection("Data Source=" + file + "; Password=wrong").Open());
            File.Delete(file);

            Assert.True(ExceptionHelper.ContainsNativeError(ex, 25028));
            Assert.True(ExceptionHelper.ContainsNativeError(new Exception("outer", ex), 25028));
            Assert.False(ExceptionHelper.ContainsNativeError(ex, 25114));
            Assert.False(ExceptionHelper.ContainsNativeError(new Exception("outer", new Exception("inner")), 25028));
        }
    }
}
