/*
 * Keeps the database file name and password that last passed DbManager's validity check in static
 * fields and builds draraRia entity contexts from them. OpenDB has to succeed before CreateContext
 * is called, or BuildConnectionString throws.
 */
using System;
using draraRia.DBLayer;
using draraRia.DBLayer.BOL;

namespace draraRia.Lib.BOL
{
    /* this class provides the ability to create careful db Contexts */

    class ContextFactory
    {
        private static string _currentDBFileName;
        private static string _currentDBPassword;

        internal static DbManager.CheckResult  OpenDB(string fileName, string password)
        {
            // On a failed check the earlier file name and password stay in place, so new contexts
            // keep pointing at the previously opened database.
            DbManager.CheckResult result = DbManager.CheckDBIfValid(fileName, password);
            if (!result.success)
                return result;

            CurrentDBFileName = fileName;
            CurrentDBPassword = password;

            return result;
        }

        internal static string CurrentDBFileName
        {
            get { return _currentDBFileName; }
            set 
            {
                // Only a real change is written to the application settings and saved, so
                // reopening the same file skips the settings write.
                if (_currentDBFileName != value)
                {
                    _currentDBFileName = value;
                    Properties.Settings.Default.LastDBFileName = value;
                    Properties.Settings.Default.Save();
                }
            }
        }
        internal static string CurrentDBPassword
        {
            get { return _currentDBPassword; }
            set { _currentDBPassword = value; }
        }

        internal static draraRiaEntities CreateContext()
        {
            return new draraRiaEntities(BuildConnectionString());
        }

        private static string BuildConnectionString()
        {

            if (string.IsNullOrWhiteSpace(CurrentDBFileName))
                throw new Exception("DEBUG: ERROR: There is no Open Database right now. Please call OpenDB() first.");

            return DbManager.BuildConnectionString(CurrentDBFileName, CurrentDBPassword);
        }

    }
}
