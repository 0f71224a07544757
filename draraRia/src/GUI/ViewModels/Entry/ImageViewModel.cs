/*
 * Wraps one image attachment of an entry and also serves as the view model of its edit pop-up.
 * FromFile and FromClipboard get the image bytes and fill a new Attachments record through
 * ImageHelper.SetImage. Both return null with a message when there is no image. Name edits write
 * straight into the attachment and keep the dialog Title in step. Thumb and Image decode the
 * stored bytes into a new BitmapImage on every read. EditCommand shows ImageEditView bound to this
 * same object in a PopUpDialogShellView, and DeleteCommand confirms before handing the attachment
 * to the parent EntryViewModel.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.Views.Entry;

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    /// <summary>
    /// An image attached to an entry: the content as PNG, shown in the list by its thumbnail.
    /// </summary>
    public class ImageViewModel : PopUpDialogBaseViewModel
    {
        private readonly Attachments _image;
        private readonly EntryViewModel _parent;

        public ImageViewModel(EntryViewModel parent, Attachments image)
        {
            _image = image;
            _parent = parent;
            Title = _image.Name;
            // CancelVisibility is set to Hidden for the pop-up. Name changes go straight into the
            // attachment, so this view model keeps no earlier value to return to.
            CancelVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns null when the file holds no image.
        /// </summary>
        internal static ImageViewModel FromFile(EntryViewModel parent, string fileName)
        {
            // A null result means the file could not be read as an image; the caller then gets
            // null and must check for it.
            byte[] content = ImageHelper.GetBytesFromImageFile(fileName);
            if (content == null)
            {
                new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("ImageViewModel.0001", "The file '{0}' is no image."), fileName)).ShowDialog();
                return null;
            }
            // Only the UID is set here; the other fields are left to ImageHelper.SetImage.
            var image = new Attachments { UID = Guid.NewGuid() };
            ImageHelper.SetImage(image, fileName, content);
            return new ImageViewModel(parent, image);
        }

        /// <summary>
        /// Returns null when the clipboard holds no image.
        /// </summary>
        internal static ImageViewModel FromClipboard(EntryViewModel parent)
        {
            byte[] content = ImageHelper.GetBytesFromClipboardImage();
            if (content == null)
            {
                new MessageDialogViewModel(TranslationHelper.TranslateText("ImageViewModel.0002", "There is no image in the clipboard.")).ShowDialog();
                return null;
            }
            var image = new Attachments { UID = Guid.NewGuid() };
            // The name passed for a clipboard image is the translated word plus ".png", so in
            // English it is "Clipboard.png".
            ImageHelper.SetImage(image, TranslationHelper.TranslateText("ImageViewModel.0003", "Clipboard") + ".png", content);
            return new ImageViewModel(parent, image);
        }

        public Attachments Attachment
        {
            get { return _image; }
        }

        public string Name
        {
            get { return _image.Name; }
            set
            {
                // The guard keeps an unchanged value from resetting Title or raising
                // PropertyChanged.
                if (_image.Name != value)
                {
                    _image.Name = value;
                    // Title follows the name so the pop-up caption shows the renamed image.
                    Title = _image.Name;
                    InvokePropertyChanged("Name");
                }
            }
        }

        public BitmapImage Thumb
        {
            // A new BitmapImage is decoded on every read, and no change notification for Thumb or
            // Image is raised here.
            get { return CreateBitmapImage(_image.Thumb); }
        }

        public BitmapImage Image
        {
            get { return CreateBitmapImage(_image.Content); }
        }

        private static BitmapImage CreateBitmapImage(byte[] content)
        {
            // Missing bytes, such as an attachment without a thumbnail, give null, so the binding
            // shows no image.
            if (content == null) return null;
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // OnLoad makes EndInit read the whole stream at once, so the finished bitmap no longer
            // reads from the MemoryStream.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.StreamSource = new MemoryStream(content);
            bitmapImage.EndInit();
            return bitmapImage;
        }

        #region EditCommand
        public ICommand EditCommand
        {
            get { return new RelayCommand(param => DoExecuteEditCommand()); }
        }

        internal void DoExecuteEditCommand()
        {
            try
            {
                // This object is the data context of both the edit view and the shell, so edits in
                // the pop-up land directly on this attachment.
                UserControl imageView = ViewFactory.CreateView(new ImageEditView(), this);
                var shell = new PopUpDialogShellView(this, imageView, 800, 600);
                shell.ShowDialog();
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
                    string.Format(TranslationHelper.TranslateText("ImageViewModel.0004", "Do you really want to delete the image {0}?"), Name),
                    MessageDialogButtons.OKCancel);
                // Only a Cancel result stops the deletion; any other result goes on to the parent.
                if (messageView.ShowDialog() == MessageDialogResult.Cancel)
                    return;

                _parent.DeleteAttachment(this, _image);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        /// <summary>
        /// Closing is never cancelled by this view model.
        /// </summary>
        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
        }
    }
}
