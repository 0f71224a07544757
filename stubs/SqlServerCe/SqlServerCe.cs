// Stand-in for SQL Server Compact 3.5 (System.Data.SqlServerCe), which no registry serves, for builds off Windows.
// Each database is a SQLite file (the connection string's Data Source), worked through Mono.Data.Sqlite.
// The database password is kept UNENCRYPTED in the table [__SqlCePassword] of that file; the file is not encrypted.
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : Exception
    {
        internal SqlCeException(string message, int nativeError) : base(message)
        {
            NativeError = nativeError;
        }

        public int NativeError { get; private set; }
    }

    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            var con = new SqlCeConnection(connectionString);
            if (File.Exists(con.Database))
            {
                throw new SqlCeException("File already exists. Try using a different database name.", 25114);
            }
            using (var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = con.Database }.ToString()))
            {
                db.Open();
                SqlCeCommand.Run(db, "CREATE TABLE [__SqlCePassword] ([Password] ntext NOT NULL)");
                SqlCeCommand.Run(db, "INSERT INTO [__SqlCePassword] ([Password]) VALUES (@p0)", con.Password);
            }
        }

        // null compacts in place; an empty Data Source means the same file; a given Password replaces the old one
        public void Compact(string destinationConnectionString)
        {
            var source = new SqlCeConnection(connectionString);
            source.Open();
            source.Close();
            var target = new SqlCeConnection(destinationConnectionString ?? connectionString);
            string file = string.IsNullOrEmpty(target.Database) ? source.Database : target.Database;
            if (file != source.Database)
            {
                File.Copy(source.Database, file);
            }
            using (var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString()))
            {
                db.Open();
                SqlCeCommand.Run(db, "UPDATE [__SqlCePassword] SET [Password] = @p0", target.Password);
                SqlCeCommand.Run(db, "VACUUM");
            }
        }

        public void Dispose()
        {
        }
    }

    public class SqlCeConnection : IDisposable
    {
        internal SqliteConnection Db;
        internal readonly string Password;

        public SqlCeConnection(string connectionString)
        {
            Database = Value(connectionString, "Data Source");
            Password = Value(connectionString, "Password") ?? "";
        }

        public string Database { get; private set; }

        public void Open()
        {
            // In this stub a missing file fails inside SQLite with SQLite's own exception, where
            // SQL Server Compact throws a SqlCeException.
            Db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Database, FailIfMissing = true }.ToString());
            Db.Open();
            // SQL Server Compact checks the password through the database's encryption; this stub
            // only compares it exactly with the text stored in [__SqlCePassword].
            if ((string)SqlCeCommand.Scalar(Db, "SELECT [Password] FROM [__SqlCePassword]") != Password)
            {
                Close();
                throw new SqlCeException("The specified password does not match the database password.", 25028);
            }
            SqlCeCommand.Run(Db, "PRAGMA foreign_keys = ON");
        }

        public void Close()
        {
            if (Db != null)
            {
                Db.Close();
                Db = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        // keys are case-insensitive, spaces around '=' are allowed, values may be quoted; an empty value counts as none
        private static string Value(string connectionString, string key)
        {
            object value;
            return new Common.DbConnectionStringBuilder { ConnectionString = connectionString }.TryGetValue(key, out value) ? (string)value : null;
        }
    }

    public class SqlCeCommand : IDisposable
    {
        private static readonly Regex AlterTableAdd = new Regex(@"^\s*ALTER\s+TABLE\s+\[?(\w+)\]?\s+ADD\s+((PRIMARY\s+KEY|CONSTRAINT)\b.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public SqlCeConnection Connection { get; set; }

        public string CommandText { get; set; }

        public int ExecuteNonQuery()
        {
            var m = AlterTableAdd.Match(CommandText);
            if (!m.Success)
            {
                return Run(Connection.Db, CommandText);
            }
            // SQLite cannot add a key or constraint to a table: rebuild the table with it as a table constraint
            string table = m.Groups[1].Value;
            string create = (string)Scalar(Connection.Db, "SELECT [sql] FROM [sqlite_master] WHERE [type] = 'table' AND [name] = @p0", table);
            int open = create.IndexOf('(');
            Run(Connection.Db, "PRAGMA foreign_keys = OFF");
            Run(Connection.Db, "CREATE TABLE [__Rebuild] " + create.Substring(open, create.LastIndexOf(')') - open) + ", " + m.Groups[2].Value + ")");
            Run(Connection.Db, "INSERT INTO [__Rebuild] SELECT * FROM [" + table + "]");
            Run(Connection.Db, "DROP TABLE [" + table + "]");
            Run(Connection.Db, "ALTER TABLE [__Rebuild] RENAME TO [" + table + "]");
            Run(Connection.Db, "PRAGMA foreign_keys = ON");
            return 0;
        }

        public void Dispose()
        {
        }

        internal static int Run(SqliteConnection db, string sql, params object[] values)
        {
            using (var command = Command(db, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        internal static object Scalar(SqliteConnection db, string sql, params object[] values)
        {
            using (var command = Command(db, sql, values))
            {
                return command.ExecuteScalar();
            }
        }

        private static SqliteCommand Command(SqliteConnection db, string sql, object[] values)
        {
            var command = new SqliteCommand(sql, db);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }
    }
}
