using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ralbeVia.Utils.FileHelpers
{
    public class FileIconHelper 
    {
        #region FileIcons
        /// <summary>
        /// Returns a small or large icon for a File Name (can also be used for
        /// Directory names).
        /// </summary>
        /// <param name="name">Name of File on Disk that icon is retrieved for. File may or 
        /// may not exist.</param>
        /// <param name="size">Size of the icon</param>
        /// <param name="linkOverlay">determines whether a Windows Shortcut overlay is applied to
        /// the icon</param>
        /// <returns></returns>
        public static System.Drawing.Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Shell32.Shfileinfo info = new Shell32.Shfileinfo();
            uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

            if (linkOverlay) flags += Shell32.SHGFI_LINKOVERLAY;

            /// Check the size specified for return.
            if (IconSize.Small == size)
                flags += Shell32.SHGFI_SMALLICON;
            else
                flags += Shell32.SHGFI_LARGEICON;

            Shell32.SHGetFileInfo(name,
                Shell32.FILE_ATTRIBUTE_NORMAL,
                ref info,
                (uint)Marshal.SizeOf(info),
                flags);

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(info.hIcon).Clone();
            User32.DestroyIcon(info.hIcon);    // Cleanup
            return icon;
        }

        /// <summary>
        /// Used to access system folder icons.
        /// </summary>
        /// <param name="size">Specify large or small icons.</param>
        /// <param name="folderType">Specify open or closed FolderType.</param>
        /// <returns>System.Drawing.Icon</returns>
        public static System.Drawing.Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            uint flags = Shell32.SHGFI_ICON | Shell32.SHGFI_USEFILEATTRIBUTES;

            if (FolderType.Open == folderType)
            {
                flags += Shell32.SHGFI_OPENICON;
            }

            if (IconSize.Small == size)
                flags += Shell32.SHGFI_SMALLICON;
            else
                flags += Shell32.SHGFI_LARGEICON;

            // Get the folder icon
            Shell32.Shfileinfo info = new Shell32.Shfileinfo();
            Shell32.SHGetFileInfo(null, Shell32.FILE_ATTRIBUTE_DIRECTORY
                 , ref info, (uint)Marshal.SizeOf(info), flags);

            System.Drawing.Icon.FromHandle(info.hIcon);
            System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(info.hIcon).Clone();
            User32.DestroyIcon(info.hIcon);    // Cleanup
            return icon;
        }

        public enum IconSize 
	    { 
	    	Large,
		    Small 
	    }

	    public enum FolderType 
	    { 
	    	Open,
		    Closed 
	    }

        #endregion
    }
}
