/*
 * Backs one entry both as a row in the entries list and as its editor window. Title and text edits
 * stay in fields, and added or removed attachments stay in two pending lists, until Save writes
 * them into the entity and saves; for a new, detached entry, Save first adds it to the context
 * with its category. DropChanges undoes all of that instead, and WindowIsClosing chooses between
 * the two when unsaved changes remain. Whether the entry is new is read from its EntityState being
 * Detached, which also decides what can be loaded from the context.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Objects;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.FileHelpers;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.ViewModels.Category;
using draraRia.Lib.GUI.Views.Entry;

#endregion

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    /// <summary>
    /// One entry: a row of the entries list and the view model of its editor window. Title, text and
    /// attachment changes are kept here and written to the entry only by Save.
    /// </summary>
    public class EntryViewModel : PopUpDialogBaseViewModel
    {
        #region private
        private readonly EntriesViewModel _parent;
        private readonly Entries _entry;
        /// <summary>
        /// Used only while the entry is new and detached: it gives the category shown for the entry
        /// and the one the entry is added to on save.
        /// </summary>
        private readonly CategoryViewModel _categoryViewModel;
        /// <summary>
        /// Working copies of the entry's title and texts, read by ReadEntry and written back only
        /// by Save.
        /// </summary>
        private string _titel;
        private string _rtfText;
        private string _plainText;
        /// <summary>
        /// Set by any title, text or attachment change; HasChanges also counts modified attachment
        /// entities.
        /// </summary>
        private bool _hasChanges;
        private bool _isSelected;
        private Visibility _visibility = Visibility.Visible;
        /// <summary>
        /// Built lazily by Attachments and reset to null by DropChanges, so the next read rebuilds
        /// it.
        /// </summary>
        private ObservableCollection<object> _attachments;
        /// <summary>
        /// Pending attachment changes applied by Save; an attachment added and then deleted before
        /// saving ends up in neither list.
        /// </summary>
        private readonly List<Attachments> _addedAttachments = new List<Attachments>();
        private readonly List<Attachments> _deletedAttachments = new List<Attachments>();
        #endregion

        /// <param name="categoryViewModel">the category a new entry is saved in; null for a stored entry</param>
        public EntryViewModel(EntriesViewModel parent, Entries entry, CategoryViewModel categoryViewModel)
        {
            _parent = parent;
            _entry = entry;
            _categoryViewModel = categoryViewModel;
            ReadEntry();
        }

        private void ReadEntry()
        {
            _titel = _entry.Titel;
            _rtfText = _entry.RTFText;
            _plainText = _entry.PlainText;
            // Title is the window title, kept equal to the entry title.
            Title = _titel;
        }

        #region public members
        public Entries Entry
        {
            get { return _entry; }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    InvokePropertyChanged("Visibility");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    InvokePropertyChanged("IsSelected");
                }
            }
        }

        public string Titel
        {
            get { return _titel; }
            set
            {
                if (_titel != value)
                {
                    _titel = value;
                    Title = value;
                    _hasChanges = true;
                    InvokePropertyChanged("Titel");
                }
            }
        }

        public string RTFText
        {
            get { return _rtfText; }
        }

        /// <summary>
        /// Called by the editor's rich text box: the text as RTF and as plain text for the search.
        /// </summary>
        internal void SetText(string rtfText, string plainText)
        {
            _rtfText = rtfText;
            _plainText = plainText;
            _hasChanges = true;
        }

        public string Categories
        {
            get
            {
                // A new entry has no context to load categories from, so the path of the category
                // it will be saved in is shown.
                if (_entry.EntityState == EntityState.Detached)
                    return _categoryViewModel.Category.PathName;
                _entry.Categories.Load();
                // Paths are joined with a comma and a space; e.g. two categories with paths P1 and
                // P2 give "P1, P2".
                return string.Join(", ", _entry.Categories.Select(c => c.PathName).ToArray());
            }
        }

        /// <summary>
        /// The entry's links, images and files (LinkViewModel, ImageViewModel, FileViewModel).
        /// </summary>
        public ObservableCollection<object> Attachments
        {
            get
            {
                if (_attachments == null)
                {
                    _attachments = new ObservableCollection<object>();
                    // Load is skipped for a detached entry; then only the attachments already on
                    // the entity object are listed.
                    if (_entry.EntityState != EntityState.Detached)
                        _entry.Attachments.Load();
                    foreach (Attachments attachment in _entry.Attachments)
                        _attachments.Add(CreateAttachmentViewModel(attachment));
                }
                return _attachments;
            }
        }

        /// <summary>
        /// An attachment's MimeType tells its kind: "image/..." an image (ImageHelper sets "image/png"),
        /// "file/.ext" a file, none a link.
        /// </summary>
        private object CreateAttachmentViewModel(Attachments attachment)
        {
            // E.g. no MimeType gives a link, "image/png" an image, and "file/.pdf" or any other
            // non-image type a file.
            if (string.IsNullOrEmpty(attachment.MimeType))
                return new LinkViewModel(this, attachment);
            if (attachment.MimeType.StartsWith("image/"))
                return new ImageViewModel(this, attachment);
            return new FileViewModel(this, attachment);
        }

        public bool HasChanges
        {
            get
            {
                // Attachment entities marked Modified also count; that check needs a context, so
                // it is skipped for a detached entry.
                return _hasChanges || (_entry.EntityState != EntityState.Detached &&
                                       _entry.Attachments.Any(a => a.EntityState == EntityState.Modified));
            }
        }
        #endregion

        #region attachments
        internal void AddAttachment(object viewModel, Attachments attachment)
        {
            // Goes through the Attachments property, so the list is built before anything is added
            // to it.
            Attachments.Add(viewModel);
            _addedAttachments.Add(attachment);
            _hasChanges = true;
        }

        internal void DeleteAttachment(object viewModel, Attachments attachment)
        {
            Attachments.Remove(viewModel);
            // An attachment added since the last save is only dropped from the pending list; an
            // older one is queued for removal by Save. E.g. adding link L and deleting it before
            // saving leaves both lists empty.
            if (!_addedAttachments.Remove(attachment))
                _deletedAttachments.Add(attachment);
            _hasChanges = true;
        }

        internal void DeleteLinkAttachment(LinkViewModel linkViewModel)
        {
            DeleteAttachment(linkViewModel, linkViewModel.Attachment);
        }

        internal void AddFileAttachments(string[] fileNames)
        {
            try
            {
                // FromFile may return null, and such files are skipped. An exception stops the
                // loop, but files added before it stay.
                foreach (string fileName in fileNames)
                {
                    FileViewModel fileViewModel = FileViewModel.FromFile(this, fileName);
                    if (fileViewModel != null)
                        AddAttachment(fileViewModel, fileViewModel.Attachment);
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        public ICommand AddLinkCommand
        {
            get { return new RelayCommand(param => DoExecuteAddLinkCommand()); }
        }

        private void DoExecuteAddLinkCommand()
        {
            try
            {
                // A new attachment with its own UID and no MimeType, so it is shown as a link; its
                // edit dialog runs before it joins the list.
                var link = new Attachments { UID = Guid.NewGuid(), Name = TranslationHelper.TranslateText("EntryViewModel.0001", "New link") };
                var linkViewModel = new LinkViewModel(this, link);
                linkViewModel.DoExecuteEditCommand();
                AddAttachment(linkViewModel, link);
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        public ICommand AddFileCommand
        {
            get { return new RelayCommand(param => DoExecuteAddFileCommand()); }
        }

        private void DoExecuteAddFileCommand()
        {
            try
            {
                AddFileAttachments(FileDialogHelper.GetFileNames(true));
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        public ICommand AddImageCommand
        {
            get { return new RelayCommand(param => DoExecuteAddImageCommand(false)); }
        }

        public ICommand PasteImageCommand
        {
            get { return new RelayCommand(param => DoExecuteAddImageCommand(true)); }
        }

        private void DoExecuteAddImageCommand(bool fromClipboard)
        {
            try
            {
                if (fromClipboard)
                {
                    ImageViewModel imageViewModel = ImageViewModel.FromClipboard(this);
                    if (imageViewModel != null)
                        AddAttachment(imageViewModel, imageViewModel.Attachment);
                    // Pasting from the clipboard adds at most one image and skips the file dialog.
                    return;
                }
                // The filter has the form "label|patterns", so the dialog lists only these image
                // extensions.
                foreach (string fileName in FileDialogHelper.GetFileNames(true, TranslationHelper.TranslateText("EntryViewModel.0002", "Images") + "|*.png;*.jpg;*.jpeg;*.gif;*.bmp;*.tif;*.tiff"))
                {
                    ImageViewModel imageViewModel = ImageViewModel.FromFile(this, fileName);
                    if (imageViewModel != null)
                        AddAttachment(imageViewModel, imageViewModel.Attachment);
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }
        #endregion

        #region open, save, cancel, delete
        internal void DoExecuteOpenCommand()
        {
            try
            {
                new EditEntryShellView(this).Show();
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Writes the changes to the entry and saves them; a new entry is added with its category.
        /// </summary>
        internal bool Save()
        {
            try
            {
                draraRiaEntities context = _parent.Context;
                string userName = Environment.UserName;
                // A new entry is added to the context and linked to its category before its fields
                // are set, and only then is UserCreated set.
                if (_entry.EntityState == EntityState.Detached)
                {
                    _entry.UserCreated = userName;
                    context.AddToEntries(_entry);
                    _entry.Categories.Add(_categoryViewModel.Category);
                }
                _entry.Titel = _titel;
                _entry.RTFText = _rtfText;
                _entry.PlainText = _plainText;
                // Local time from DateTime.Now; UserChanged is the user name of the running
                // process.
                _entry.TimeChanged = DateTime.Now;
                _entry.UserChanged = userName;

                // Pending attachments are applied in the same save as the entry fields.
                foreach (Attachments attachment in _addedAttachments)
                    _entry.Attachments.Add(attachment);
                foreach (Attachments attachment in _deletedAttachments)
                    EntryManager.RemoveAttachment(context, _entry, attachment);

                context.SaveChanges();

                // Cleared only after SaveChanges succeeds; on an exception they stay, so a later
                // Save applies them again, and false is returned.
                _addedAttachments.Clear();
                _deletedAttachments.Clear();
                _hasChanges = false;
                WasCanceled = false;
                // Tells the list to refresh, since the title may have changed or the entry may be
                // new.
                _parent.InvokePropertyChanged("Entries");
                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
                return false;
            }
        }

        /// <summary>
        /// Drops the changes not saved: title and text are read again, edited stored attachments
        /// are refreshed from the database, added and deleted attachments are forgotten.
        /// </summary>
        private void DropChanges()
        {
            // Modified stored attachments get their database values back, because StoreWins
            // overwrites the in-memory edits.
            if (_entry.EntityState != EntityState.Detached)
            {
                foreach (Attachments attachment in _entry.Attachments.Where(a => a.EntityState == EntityState.Modified).ToList())
                    _parent.Context.Refresh(RefreshMode.StoreWins, attachment);
            }
            _addedAttachments.Clear();
            _deletedAttachments.Clear();
            // Forgets the attachment view models, including those of unsaved additions, so the
            // next read rebuilds them from the entity.
            _attachments = null;
            ReadEntry();
            _hasChanges = false;
            WasCanceled = true;
            // Only Titel is raised; the text fields are reset without a notification.
            InvokePropertyChanged("Titel");
        }

        public ICommand SaveAndCloseCommand
        {
            get { return new RelayCommand(param => DoExecuteSaveAndCloseCommand()); }
        }

        private void DoExecuteSaveAndCloseCommand()
        {
            try
            {
                // The window stays open when Save fails; Save has already reported the error.
                if (Save())
                    InvokeDoCloseWindow(true);
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(param => DoExecuteDeleteCommand(true)); }
        }

        internal void DoExecuteDeleteCommand(bool askUser)
        {
            try
            {
                // A false askUser lets a caller delete without the confirmation.
                if (askUser)
                {
                    var messageBox = new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("EntryViewModel.0003", "Do you really want to delete the entry '{0}'?"), Titel), MessageDialogButtons.YesNo);
                    if (messageBox.ShowDialog() != MessageDialogResult.Yes)
                        return;
                }

                // A new entry was never stored, so it is only taken out of the list.
                if (_entry.EntityState != EntityState.Detached)
                {
                    EntryManager.DeleteEntry(_parent.Context, _entry);
                    _parent.SaveChanges();
                }
                _parent.DeleteEntry(this);

                // _hasChanges is cleared and WasCanceled set before closing, so pending title and
                // text edits of the deleted entry are not offered for saving.
                _hasChanges = false;
                WasCanceled = true;
                InvokeDoCloseWindow(false);
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Closing the editor with unsaved changes asks whether to save them; No drops them.
        /// </summary>
        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
            try
            {
                if (!HasChanges)
                    return;
                var result = new MessageDialogViewModel(TranslationHelper.TranslateText("EntryViewModel.0004", "Do you want to save the changes of the entry?"), MessageDialogButtons.YesNoCancel).ShowDialog();
                // Yes keeps the window open if Save fails; No drops the changes and lets the
                // window close; Cancel or any other result keeps it open.
                if (result == MessageDialogResult.Yes)
                    e.Cancel = !Save();
                else if (result == MessageDialogResult.No)
                    DropChanges();
                else
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }
        #endregion
    }
}
