/*
 * Wraps one file attachment of an entry for the entry editor. FromFile checks the file size, reads
 * the file into a new Attachments record and returns a view model for it. The instance exposes the
 * name, an icon built lazily and kept in _icon, and two commands. EditCommand writes the stored
 * bytes to a temp file and hands that file to the shell. DeleteCommand asks for confirmation and
 * then passes this view model and the attachment to the parent EntryViewModel's DeleteAttachment.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.FileHelpers;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    /// <summary>
    /// Any file attached to an entry, kept with the MimeType "file/.ext" and shown with the icon of
    /// its file type.
    /// </summary>
    public class FileViewModel : ViewModelBase
    {
        /// <summary>
        /// The attachment record this view model shows; Name and Icon read from it, and both
        /// commands use it.
        /// </summary>
        private readonly Attachments _file;
        private readonly EntryViewModel _parent;
        /// <summary>
        /// Cached icon, null until Icon is first read.
        /// </summary>
        private BitmapSource _icon;

        /// <summary>
        /// Releases a GDI object; Bitmap.GetHbitmap creates a GDI bitmap that the caller has to
        /// free this way.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public FileViewModel(EntryViewModel parent, Attachments file)
        {
            _file = file;
            _parent = parent;
        }

        /// <summary>
        /// Returns null when the file is too big.
        /// </summary>
        internal static FileViewModel FromFile(EntryViewModel parent, string fileName)
        {
            // A file that is too big stops here with a message and a null result, so callers must
            // check for null before using the view model.
            if (!ImageHelper.IsFileSizeOK(fileName))
            {
                new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("FileViewModel.0001", "The file '{0}' is too big, files must be smaller than 50 MB."), fileName)).ShowDialog();
                return null;
            }
            // The whole file is read into memory. The MIME type is "file/" plus the lowercase
            // extension with its dot: "Report.PDF" gives "file/.pdf", and a name without an
            // extension gives "file/".
            var file = new Attachments
            {
                UID = Guid.NewGuid(),
                Name = Path.GetFileName(fileName),
                MimeType = string.Format("file/{0}", Path.GetExtension(fileName).ToLower()),
                Content = File.ReadAllBytes(fileName)
            };
            return new FileViewModel(parent, file);
        }

        public Attachments Attachment
        {
            get { return _file; }
        }

        public string Name
        {
            get { return _file.Name; }
        }

        public BitmapSource Icon
        {
            get
            {
                // Built once per view model; if building throws, _icon stays null and the next
                // read tries again.
                if (_icon == null)
                {
                    // the icon of the file type, by the name; the file need not exist
                    using (System.Drawing.Icon icon = FileIconHelper.GetFileIcon(_file.Name, FileIconHelper.IconSize.Large, false))
                    using (System.Drawing.Bitmap bitmap = icon.ToBitmap())
                    {
                        IntPtr hBitmap = bitmap.GetHbitmap();
                        _icon = ImageHelper.CreateBitmap(hBitmap);
                        // Freed right after CreateBitmap returns; without this call, each icon
                        // built would keep a GDI handle.
                        DeleteObject(hBitmap);
                    }
                }
                return _icon;
            }
        }

        #region EditCommand
        public ICommand EditCommand
        {
            get { return new RelayCommand(param => DoExecuteEditCommand()); }
        }

        /// <summary>
        /// Writes the file to the temp folder and opens it with the program registered for its type.
        /// </summary>
        internal void DoExecuteEditCommand()
        {
            try
            {
                // The temp name is the attachment UID plus its extension, so repeated edits of the
                // same attachment use the same path, and WriteAllBytes overwrites the earlier
                // copy.
                string fileName = Path.Combine(Path.GetTempPath(), _file.UID + _file.GetExtention());
                File.WriteAllBytes(fileName, _file.Content);
                // Starting a file path opens it with the program the shell has registered for its
                // extension; a failure, such as no registered program, goes to ErrorHandler.
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region DeleteCommand
        public ICommand DeleteCommand
        {
            get { return new RelayCommand(param => DoExecuteDeleteCommand()); }
        }

        private void DoExecuteDeleteCommand()
        {
            try
            {
                var messageView = new MessageDialogViewModel(
                    string.Format(TranslationHelper.TranslateText("FileViewModel.0002", "Do you really want to delete the file {0}?"), Name),
                    MessageDialogButtons.OKCancel);
                // Only a Cancel result stops the deletion; any other result goes on to delete.
                if (messageView.ShowDialog() == MessageDialogResult.Cancel)
                    return;

                // Removal is left to the parent, which is given both this view model and the
                // attachment record.
                _parent.DeleteAttachment(this, _file);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        /// <summary>
        /// A file item has no sub views to show.
        /// </summary>
        public override void ShowSubViews(UserControl view)
        {
        }
    }
}
