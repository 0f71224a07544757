/*
 * Checks whether the program's folder and the user's roaming application-data folder can be
 * written, by creating and deleting an empty temporary file in each. Restarts the program through
 * the shell's runas verb, which asks for elevation.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using ralbeVia.ApplicationInfo;

namespace ralbeVia.Utils.Security
{
    /// <summary>
    /// Tells where the program may write, and restarts it elevated.
    /// </summary>
    public class UserAccessControlHelper
    {
        public static bool ApplicationCanWrightToProgrammsFolder()
        {
            return CanWrightToFolder(ApplicationInfos.GetApplicationPath());
        }

        public static bool ApplicationCanWrightToUsersApplicationDataFolder()
        {
            return CanWrightToFolder(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
        }

        private static bool CanWrightToFolder(string folder)
        {
            try
            {
                // A new GUID name avoids clashing with an existing file. Any failure, in writing
                // or in deleting, counts as no write access.
                var fileName = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(fileName, string.Empty);
                File.Delete(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the program again as administrator and closes this instance.
        /// </summary>
        public static void RestartAsAdmin()
        {
            var startInfo = new ProcessStartInfo(ApplicationInfos.GetApplicationExeFileName());
            startInfo.UseShellExecute = true;
            startInfo.Verb = "runas";
            // If the user declines elevation, Process.Start throws, so the Shutdown below is not
            // reached and this instance keeps running.
            Process.Start(startInfo);
            Application.Current.Shutdown();
        }
    }
}
