using System;
using System.Reflection;
using System.IO;

namespace ralbeVia.ApplicationInfo
{
    public class ApplicationInfos
    {
        public static string GetVersionStr()
        {
            // Reads the entry assembly directly, without the calling-assembly fallback that the
            // other version and path methods get through GetAssembly.
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }
        public static DateTime GetCreationDateOfApplicationFile()
        {
            string applicationExeFileName = GetAssembly().Location;
            // Location is empty for an assembly loaded from bytes, so DateTime.MinValue stands for
            // no file; the value is the last write time of the file.
            if (!string.IsNullOrWhiteSpace(applicationExeFileName))
            {
                return System.IO.File.GetLastWriteTime(applicationExeFileName);
            }
            return DateTime.MinValue;
        }
        public static Version GetVersion()
        {
            return GetAssembly().GetName().Version;
        }
        public static string GetApplicationPath()
        {
            return System.IO.Path.GetDirectoryName(ApplicationInfos.GetAssembly().Location);
        }

        public static string GetApplicationExeFileName()
        {
            return GetAssembly().Location;
        }

        public static DriveInfo GetApplicationDrive()
        {
            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                // Matches only on the first character, case-insensitively: drive "C:\" matches
                // path "c:\app\x.exe" because both give "c". Returns null when no drive letter
                // matches.
                if(drive.Name.Substring(0,1).ToLower() == GetApplicationExeFileName().Substring(0,1).ToLower())
                {
                    return drive;
                }
            }

            return null;
        }

        public static string GetApplicationConfigFileName()
        {
            // Appends to the full file name, so "C:\app\x.exe" becomes "C:\app\x.exe.config".
            return GetAssembly().Location + ".config";
        }

        private static Assembly GetAssembly()
        {
            // Prefers the entry assembly and uses the calling assembly only when there is none.
            if(Assembly.GetEntryAssembly() != null)
                return Assembly.GetEntryAssembly();
            
            return Assembly.GetCallingAssembly();
        }

        public static string GetLicenseToken()
        {
            string currentToken = "t";

            DriveInfo drive = new DriveInfo(ApplicationInfos.GetApplicationPath());
            // The token is the total byte size of the drive holding the application folder,
            // wrapped in "t": a size of 500107862016 gives "t500107862016t".
            currentToken += drive.TotalSize.ToString();

            return currentToken + "t";
        }

        public static string GetOperatingSystemVersionStr()
        {
            return string.Format("{0} ServicePack: {1} Version: {2}", System.Environment.OSVersion.Platform, System.Environment.OSVersion.ServicePack, System.Environment.OSVersion.Version.ToString());
        }

        public static long GetDriveSize()
        {
            DriveInfo drive = GetApplicationDrive();
            return drive.TotalSize;
        }
    }
}
