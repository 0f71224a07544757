using Microsoft.Win32;

using ralbeVia.Translation;

namespace ralbeVia.Utils.FileHelpers
{
    /// <summary>
    /// Helper to manage file open & save dialogs
    /// </summary>
    public class FileDialogHelper
    {
        private static string DEFAULTFILENAMES = TranslationHelper.TranslateText(@"FileDialogHelper.0001", @"Alle Dateien (*.*)|*.*");
        private static string DEFAULTFILEEXTENTION = @"*.*";

        /// <summary>
        /// gets a filename from open dialog, no multiselect is shown, every file is shown in file
        /// open dialog, *.* is used for defaultfileextention
        /// </summary>
        /// <returns>one selected filename</returns>
        public static string[] GetFileNames()
        {
            return GetFileNames(false, DEFAULTFILENAMES, DEFAULTFILEEXTENTION);
        }

        /// <summary>
        /// gets filenames from open dialog, user may select single file or multiple files, 
        /// depending on multiselect, every file is shown in file
        /// open dialog, *.* is used for defaultfileextention
        /// </summary>
        /// <param name="multiselect">
        /// if set: multiple Files are selectable from FileOpen dialog
        /// otherwise only one single file is selectable
        /// </param>
        /// <returns>the selected filename(s)</returns>
        public static string[] GetFileNames(bool multiselect)
        {
            return GetFileNames(multiselect, DEFAULTFILENAMES, DEFAULTFILEEXTENTION);
        }

        /// <summary>
        /// gets filenames from open dialog, user may select single file or multiple files, 
        /// depending on multiselect, filter is used, *.* is used for defaultfileextention
        /// </summary>
        /// <param name="multiselect">
        /// if set: multiple Files are selectable from FileOpen dialog
        /// otherwise only one single file is selectable
        /// </param>
        /// <param name="filter">
        /// the file search filter
        /// </param>
        /// <returns>the selected filename(s)</returns>
        public static string[] GetFileNames(bool multiselect, string filter)
        {
            return GetFileNames(multiselect, filter, DEFAULTFILEEXTENTION);
        }

        /// <summary>
        /// gets filenames from open dialog, user may select single file or multiple files, 
        /// depending on multiselect, filter is used, defaultext is put to filename if not existing
        /// </summary>
        /// <param name="multiselect">
        /// if set: multiple Files are selectable from FileOpen dialog
        /// otherwise only one single file is selectable
        /// </param>
        /// <param name="filter">
        /// the file search filter
        /// </param>
        /// <param name="defaultExtention">
        /// The proposed default file name extension
        /// If you enter an extension without a dot (.), the dialog box appends a period for you. For example, if you type txt, the file name will be filename.txt.
        /// If the user omits the extension when typing the filename, filedialog returns filename with the default extension appended.
        /// if you omit the extension, and the user enters an file extension, the default extension is ignored.
        /// </param>
        /// <returns>the selected filename(s)</returns>
        public static string[] GetFileNames(bool multiselect, string filter, string defaultExtention)
        {
            Microsoft.Win32.OpenFileDialog opengFile = new Microsoft.Win32.OpenFileDialog();
            opengFile.Multiselect = multiselect;
            opengFile.DefaultExt = defaultExtention;
            opengFile.Filter = filter;

            if (opengFile.ShowDialog() == true)
            {
                if (multiselect)
                {
                    return opengFile.FileNames;
                }
                else
                {
                    return new string[] { opengFile.FileName };
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// gets one filename for saving file, default filter is shown with all files = "Alle Dateien (*.*)|*.*"
        /// </summary>
        /// <returns></returns>
        public static string GetFileNameForSave()
        {
            return GetFileNameForSave(DEFAULTFILENAMES);
        }

        /// <summary>
        /// gets one filename for saving files, filter can be set, defaultfileextention is not used if not filled in filename!
        /// </summary>
        /// <param name="filter">
        /// the file search filter
        /// </param>
        /// <returns></returns>
        public static string GetFileNameForSave(string filter)
        {
            return GetFileNameForSave(filter, DEFAULTFILEEXTENTION);
        }

        /// <summary>
        /// gets one filename for saving files with default file extention
        /// </summary>
        /// <param name="filter">
        /// the file search filter
        /// </param>
        /// <param name="defaultExtention">
        /// The proposed default file name extension
        /// If you enter an extension without a dot (.), the dialog box appends a period for you. For example, if you type txt, the file name will be filename.txt.
        /// If the user omits the extension when typing the filename, filedialog returns filename with the default extension appended.
        /// if you omit the extension, and the user enters an file extension, the default extension is ignored.
        /// </param>
        /// <returns></returns>
        public static string GetFileNameForSave(string filter, string defaultExtention)
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.AddExtension = true;
            saveFile.DefaultExt = defaultExtention;
            saveFile.AddExtension = true;
            saveFile.Filter = filter;

            if (saveFile.ShowDialog() == true)
            {
                return saveFile.FileName;
            }
            return string.Empty;
        }
    }
}
