/*
 * Creates, opens, checks and re-keys password-protected SQL Server Compact database files, and
 * reads or writes the single metadata row kept in the DBInfo table. Both connection-string
 * builders use BuildProviderConnectionString, so the raw engine and the Entity Framework context
 * see the same file and password. CreateDatabase builds an empty schema with no DBInfo row.
 * InitDatabaseInfo adds that row the first time a context touches it, and the name getter and
 * setter call it first so that First() has a row to return. CheckDBIfValid opens a file through
 * the same path and turns any failure into a CheckResult rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using ralbeVia.Translation;
using ralbeVia.Utils.Exceptions;
using ralbeVia.Utils.WPF;

namespace draraRia.DBLayer.BOL
{
    public class DbManager
    {
        #region Members
        #region ErrorCodes
        /// <summary>
        /// Native error code that CheckDBIfValid looks for anywhere in the exception chain to
        /// decide that the password, not the file, is the problem.
        /// </summary>
        private const int WRONGPASSWORD = 25028;
        #endregion ErrorCodes
        #endregion Members

        #region Methods
        #region Public
        #region Checks
        /// <summary>
        /// Opens the file through the entity model and reads the name, so a bad path, a bad
        /// password or a schema that does not match the model all show up as exceptions here.
        /// Opening is not read-only: if the DBInfo table is empty, a row is inserted and saved.
        /// </summary>
        public static CheckResult CheckDBIfValid(string fileName, string password)
        {
            var result = new CheckResult();
            try
            {
                string connStr = BuildConnectionString(fileName, password);
                using (var modelContext = new draraRiaEntities(connStr))
                {
                    InitDatabaseInfo(modelContext);
                    GetDatabaseName(modelContext);
                }
                result.success = true;
                return result;
            }
            catch (Exception ex)
            {
                // ErrMsg stays null on success and is set only on this path; wrongPassword is
                // false unless the native code matches.
                result.success = false;
                //Wrong Password?
                if (ExceptionHelper.ContainsNativeError(ex, WRONGPASSWORD))
                {
                    result.wrongPassword = true;
                    result.ErrMsg = TranslationHelper.TranslateText("DBManager.0001","Wrong password provided!");
                }
                else
                {
                    result.wrongPassword = false;
                    result.ErrMsg = ExceptionHelper.GetAllExceptionMessages(ex);
                }

                return result;
            }
        }

        /// <summary>
        /// Ensures DBInfo holds at least one row, so callers can use First() without an
        /// empty-sequence exception.
        /// </summary>
        public static void InitDatabaseInfo(draraRiaEntities context)
        {
            // StoreWins reloads the tracked DBInfo entities from the file and discards pending
            // local edits to them, so the count below reflects what is stored and not stale
            // context state.
            context.Refresh(System.Data.Objects.RefreshMode.StoreWins, context.DBInfo);
            //Copying from external database file loses the DBInfo entries
            if (context.DBInfo.Count() == 0)
            {
                // Only UID is set; DBName, Author and the rest stay null until SetDatabaseName or
                // other code fills them, so GetDatabaseName on a new file returns null.
                DBInfo dbInf = new DBInfo();
                dbInf.UID = Guid.NewGuid();
                context.AddToDBInfo(dbInf);
                context.SaveChanges();
            }
        }
        #endregion

        #region Set
        /// <summary>
        /// Re-keys the file by compacting it: a wrong old password or a locked file throws, shows a
        /// translated error dialog and returns false instead of propagating.
        /// </summary>
        public static bool SetDatabasePassword(string fileName, string oldPassword, string newPassword)
        {
            try
            {
                string connectionString = BuildProviderConnectionString(fileName, oldPassword);
                using (SqlCeEngine engine = new SqlCeEngine(connectionString))
                {
                    // Passing null writes the compacted result back over the source file under its
                    // current settings.
                    engine.Compact(null);
                    // The destination string has no file name, only the new password, so the
                    // compacted copy again replaces the source, now encrypted with newPassword.
                    engine.Compact(BuildProviderConnectionString(string.Empty, newPassword));
                }
                return true;
            }
            catch (Exception ex)
            {
                var vm = new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("DBManager.0002","The Following Error occured: {0}"), ex.Message));
                vm.ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Stores the file name without folder or extension as the database name, e.g.
        /// "C:\data\notes.draraRia" gives "notes". InitDatabaseInfo runs first so a copied file
        /// with no DBInfo row still gets one.
        /// </summary>
        public static void SetDatabaseName(draraRiaEntities context, string fileName)
        {
            InitDatabaseInfo(context);
            // If more than one row exists, First() takes whichever the query returns first; only
            // that row is updated.
            var dbInfo = context.DBInfo.First();
            dbInfo.DBName = Path.GetFileNameWithoutExtension(fileName); 
            context.SaveChanges();
        }
        #endregion

        #region Get
        /// <summary>
        /// Also calls InitDatabaseInfo, so reading the name can insert and save a row into a file
        /// that had none.
        /// </summary>
        public static string GetDatabaseName(draraRiaEntities context)
        {
            InitDatabaseInfo(context);
            var dbInfo = context.DBInfo.First();
            return dbInfo.DBName; 
        }
        #endregion
        #endregion Public

        #region Database Functions
        /// <summary>
        /// Wraps the provider string in an Entity Framework connection string that names the
        /// Compact 3.5 provider and the model metadata, which is loaded from resources in the
        /// loaded assemblies.
        /// </summary>
        public static string BuildConnectionString(string fileName, string password)
        {
            var connectionString = new EntityConnectionStringBuilder();
            connectionString.Provider = "System.Data.SqlServerCe.3.5";
            connectionString.ProviderConnectionString = BuildProviderConnectionString(fileName, password);
            connectionString.Metadata = @"res://*/draraRiaDataModel.csdl|res://*/draraRiaDataModel.ssdl|res://*/draraRiaDataModel.msl";
            return connectionString.ConnectionString;
        }

        // the builder quotes a name or password that holds ';', '=' or quotes; a null password is left out
        private static string BuildProviderConnectionString(string fileName, string password)
        {
            var builder = new DbConnectionStringBuilder();
            builder["Data Source"] = fileName;
            builder["Password"] = password;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Builds a fresh, unencrypted file with the full schema; any existing file at the target
        /// path is deleted first, so existing data there is lost.
        /// </summary>
        public static void CreateDatabase(string fileName)
        {
            // The comparison is case-insensitive: "notes" becomes "notes.draraRia", while
            // "notes.DRARARIA" is kept as given.
            if(Path.GetExtension(fileName).ToLower() != ".drararia")
            {
                fileName += ".draraRia";
            }
            string connectionString = BuildProviderConnectionString(fileName, null);
            using (SqlCeConnection con = new SqlCeConnection(connectionString))
            {
                // con.Database is the data source path read from the connection string; the
                // connection is not yet open, so the file can still be removed.
                if (File.Exists(con.Database))
                {
                    File.Delete(con.Database);
                }
                // A bare file name has an empty directory part, which skips directory creation and
                // leaves the file relative to the current directory.
                var path = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                using (SqlCeEngine engine = new SqlCeEngine(connectionString))
                {
                    // The engine writes the empty file before the connection opens, because
                    // opening needs an existing file.
                    engine.CreateDatabase();
                    using (SqlCeCommand command = new SqlCeCommand())
                    {
                        command.Connection = con;
                        con.Open();
                        List<string> creatSQL = GetCreatSQL();
                        // Statements run one by one in list order, because the Compact engine
                        // executes one statement per command; a failure stops the loop and leaves
                        // a partly built file.
                        foreach (var v in creatSQL)
                        {
                            command.CommandText = v;
                            command.ExecuteNonQuery();
                        }
                        
                    }
                    
                }//using engine
                con.Close();
            }//using con
        }

        /// <summary>
        /// Returns the schema as separate statements in a required order: all tables, then primary
        /// keys, then foreign keys, because each foreign key needs the referenced key to exist
        /// already.
        /// </summary>
        private static List<string> GetCreatSQL()
        {
            List<string> list = new List<string>();
            list.Add(@"
                        CREATE TABLE [DBInfo] (
                          [UID] uniqueidentifier NOT NULL
                        , [DBName] nvarchar(200) NULL
                        , [DBNote] ntext NULL
                        , [Author] nvarchar(200) NULL
                        , [AuthorEMail] nvarchar(200) NULL
                        , [Version] nvarchar(50) NULL
                        );
                    ");
            // UID_Categories points back into this same table (see the Category_Categories key
            // below), letting categories nest under a parent; null marks a top-level category.
            list.Add(@"
                        CREATE TABLE [Categories] (
                          [UID] uniqueidentifier NOT NULL
                        , [Name] nvarchar(200) NULL
                        , [EntryCount] int NULL
                        , [UID_Categories] uniqueidentifier NULL
                        );
                    ");
            list.Add(@"
                        CREATE TABLE [Tags] (
                          [UID] uniqueidentifier NOT NULL
                        , [Name] nvarchar(200) NULL
                        , [UsageCount] int NULL
                        );
                    ");
            list.Add(@"
                        CREATE TABLE [Entries] (
                          [UID] uniqueidentifier NOT NULL
                        , [Titel] nvarchar(500) NULL
                        , [RTFText] ntext NULL
                        , [PlainText] ntext NULL
                        , [TimeCreated] datetime NULL
                        , [TimeChanged] datetime NULL
                        , [UserCreated] nvarchar(100) NULL
                        , [UserChanged] nvarchar(100) NULL
                        );
                    ");
            list.Add(@"
                        CREATE TABLE [Attachments] (
                          [UID] uniqueidentifier NOT NULL
                        , [Name] nvarchar(200) NULL
                        , [MimeType] nvarchar(100) NULL
                        , [Content] image NULL
                        , [ContentText] ntext NULL
                        , [Thumb] image NULL
                        , [ThumbMimeType] nvarchar(100) NULL
                        );
                    ");
            // The three Entry_* tables are link tables; their two-column primary keys below forbid
            // linking the same pair twice.
            list.Add(@"
                        CREATE TABLE [Entry_Attachments] (
                          [UID_Entries] uniqueidentifier NOT NULL
                        , [UID_Attachments] uniqueidentifier NOT NULL
                        );
                    ");
            list.Add(@"
                        CREATE TABLE [Entry_Categories] (
                          [UID_Entries] uniqueidentifier NOT NULL
                        , [UID_Categories] uniqueidentifier NOT NULL
                        );
                    ");
            list.Add(@"
                        CREATE TABLE [Entry_Tags] (
                          [UID_Entries] uniqueidentifier NOT NULL
                        , [UID_Tags] uniqueidentifier NOT NULL
                        );
                    ");
            list.Add(@"
                        ALTER TABLE [DBInfo] ADD PRIMARY KEY ([UID]);
                    ");
            list.Add(@"
                        ALTER TABLE [Attachments] ADD PRIMARY KEY ([UID]);
                    ");
            list.Add(@"
                        ALTER TABLE [Categories] ADD PRIMARY KEY ([UID]);
                    ");
            list.Add(@"
                        ALTER TABLE [Entries] ADD PRIMARY KEY ([UID]);
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Attachments] ADD PRIMARY KEY ([UID_Entries],[UID_Attachments]);
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Categories] ADD PRIMARY KEY ([UID_Entries],[UID_Categories]);
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Tags] ADD PRIMARY KEY ([UID_Entries],[UID_Tags]);
                    ");
            list.Add(@"
                        ALTER TABLE [Tags] ADD PRIMARY KEY ([UID]);
                    ");
            // NO ACTION on every foreign key means deleting a row still referenced by a link or
            // child category fails, so callers must remove references first.
            list.Add(@"
                        ALTER TABLE [Categories] ADD CONSTRAINT [Category_Categories] FOREIGN KEY ([UID_Categories]) REFERENCES [Categories]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Attachments] ADD CONSTRAINT [Entry_Attachments_Attachments] FOREIGN KEY ([UID_Attachments]) REFERENCES [Attachments]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Attachments] ADD CONSTRAINT [Entry_Attachments_Entries] FOREIGN KEY ([UID_Entries]) REFERENCES [Entries]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Categories] ADD CONSTRAINT [Entry_Categories_Entries] FOREIGN KEY ([UID_Entries]) REFERENCES [Entries]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Categories] ADD CONSTRAINT [Entry_Category_Categories] FOREIGN KEY ([UID_Categories]) REFERENCES [Categories]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Tags] ADD CONSTRAINT [Entry_Tags_Emntires] FOREIGN KEY ([UID_Entries]) REFERENCES [Entries]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            list.Add(@"
                        ALTER TABLE [Entry_Tags] ADD CONSTRAINT [Entry_Tags_Tags] FOREIGN KEY ([UID_Tags]) REFERENCES [Tags]([UID]) ON DELETE NO ACTION ON UPDATE NO ACTION;
                    ");
            return list;
        }
        #endregion Database Functions
        #endregion Methods

        #region Nested
        /// <summary>
        /// Result of CheckDBIfValid, returned instead of an exception so the caller can tell a
        /// wrong password, for which it can ask again, from other failures.
        /// </summary>
        public class CheckResult
        {
            public string ErrMsg;
            public bool success;
            public bool wrongPassword;
        }
        #endregion Nested
    }
}
