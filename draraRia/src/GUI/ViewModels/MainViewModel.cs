/*
 * Coordinates the main window: it builds the category tree and the menu into named regions of its
 * view, and swaps in a new entries list whenever entries are shown. It also opens or creates
 * databases. Opening first checks the file on the calling thread, asking for a password if needed.
 * It then creates the context on a BackgroundWorker, whose completion handler shows entries and
 * hides the busy overlay. The database context is stored on the categories view model, so
 * ShowSubViews must run before Context, IsDatabaseOpen or InitContext are used. While the blocked
 * flag for licence activation is set, the busy overlay stays up until UnBlockUi clears the flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ralbeVia.ErrorHandling;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.ViewModels.Category;
using draraRia.Lib.GUI.ViewModels.Entry;
using draraRia.Lib.GUI.Views;
using draraRia.Lib.Properties;
using ralbeVia.Utils.FileHelpers;
using ralbeVia.Translation;
using draraRia.DBLayer.BOL;

namespace draraRia.Lib.GUI.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        #region Event Handlers
       
        /// <summary>
        /// Runs after the open worker finishes. It reports any error the worker stored, then
        /// rebuilds the entries view with no category selected and removes the busy overlay.
        /// Neither step depends on e.Error.
        /// </summary>
        private void DoExecuteOpenDBWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Is called when background operation Opening Database is completed
            ErrorHandler.Instance.HandleErrorThrownInWorkerThread(MethodInfo.GetCurrentMethod(), e);
            ShowEntries(this.Context, null);
            HideBusy();
        }

        /// <summary>
        /// Gets the file name passed to RunWorkerAsync. The factory's current file is set before
        /// CreateContext because CreateContext takes no file argument. Exceptions go to the error
        /// handler together with the event args, so the completion handler can report them.
        /// </summary>
        private void DoExecuteOpenDBWorker(object sender, DoWorkEventArgs e)
        {
            //Is called to Open Database in background operation 
            try
            {
                string fileName = e.Argument.ToString();
                ContextFactory.CurrentDBFileName = fileName;
                this.Context = ContextFactory.CreateContext();
                SetRecentDatabasesList(fileName);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), ex, null, e);
            }
        }

        /// <summary>
        /// e.Cancelled is true only when CheckDB rejected the newly created file, and that case
        /// shows the folder-rights message. The entries view is rebuilt and the busy overlay
        /// removed in every case.
        /// </summary>
        private void DoExecuteCreateNewDBWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Is called when background operation Creating Database is completed
            ErrorHandler.Instance.HandleErrorThrownInWorkerThread(MethodInfo.GetCurrentMethod(), e);
            if (e.Cancelled)
            {
                new MessageDialogViewModel(TranslationHelper.TranslateText("MainViewModel.0010", "There was an error during Database creation. Please check if you have the rights to create and modify files in the selected folder and try again.")).ShowDialog();
            }
            ShowEntries(this.Context, null);
            HideBusy();
        }

        /// <summary>
        /// Creates the file first, then verifies it through CheckDB, on the UI thread as CheckDB
        /// shows dialogs. If the check fails it sets e.Cancel, so the completion handler can tell
        /// that case apart. Only a file that passes the check becomes the factory's current file
        /// and gets a context.
        /// </summary>
        private void DoExecuteCreateNewDBWorker(object sender, DoWorkEventArgs e)
        {
            //Is called to Create Database in background operation 
            try
            {
                string fileName = e.Argument.ToString();

                DbManager.CreateDatabase(fileName);
                if (!Application.Current.Dispatcher.Invoke(() => this.CheckDB(fileName)))
                {
                    e.Cancel = true;
                    return;
                }
                ContextFactory.CurrentDBFileName = fileName;
                this.Context = ContextFactory.CreateContext();
                // The name stored here is the full path as given, not the file name without
                // extension that SetRecentDatabasesList falls back to.
                DbManager.SetDatabaseName(Context, fileName);
                SetRecentDatabasesList(fileName);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), ex, null, e);
            }
        }

        #endregion //Event Handlers

        /// <summary>
        /// Shell used to show the settings dialog and to refresh the title after unblocking.
        /// </summary>
        private readonly ShellViewModel _shellViewModel;
        /// <summary>
        /// Visibility of the overlay shown while the open-database window is modal; it starts
        /// Collapsed and is later set to Hidden.
        /// </summary>
        private Visibility _disabledVisibility = Visibility.Collapsed;
        private Visibility _workingVisibility = Visibility.Collapsed;
        private CategoriesViewModel _categoriesViewModel;
        private EntriesViewModel _entriesViewModel;
        private MainMenuViewModel _menuViewModel;
        private NotificationViewModel _notifyViewModel;
        /// <summary>
        /// While true, ShowBusy and HideBusy leave the busy overlay as it is, so the activation
        /// message stays on screen.
        /// </summary>
        private bool _uiIsBlocked;
        private UserControl _view;
        private string _workingText;

        public MainViewModel(ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;
        }

        /// <summary>
        /// Null until ShowSubViews stores the view.
        /// </summary>
        public UserControl View
        {
            get { return _view; }
        }

        public CategoriesViewModel CategoriesViewModel
        {
            get { return _categoriesViewModel; }
        }

        internal EntriesViewModel EntriesViewModel
        {
            get { return _entriesViewModel; }
        }

        public string WorkingText
        {
            get { return _workingText; }
            set
            {
                if (_workingText != value)
                {
                    _workingText = value;
                    InvokePropertyChanged("WorkingText");
                }
            }
        }

        public Visibility WorkingVisibility
        {
            get { return _workingVisibility; }
            set
            {
                if (_workingVisibility != value)
                {
                    _workingVisibility = value;
                    InvokePropertyChanged("WorkingVisibility");
                    // Also raised so that a binding on the text reads it again when the overlay
                    // appears or disappears.
                    InvokePropertyChanged("WorkingText");
                }
            }
        }

        public Visibility DisabledVisibility
        {
            get { return _disabledVisibility; }
            set
            {
                if (_disabledVisibility != value)
                {
                    _disabledVisibility = value;
                    InvokePropertyChanged("DisabledVisibility");
                }
            }
        }

        /// <summary>
        /// Forwards to the categories view model, which holds the context. On a real change it
        /// notifies the menu view model. Reading or setting it before ShowSubViews throws a
        /// NullReferenceException.
        /// </summary>
        internal draraRiaEntities Context
        {
            get
            {
                return _categoriesViewModel.Context;
            }
            set
            {
                if (_categoriesViewModel.Context != value)
                {
                    _categoriesViewModel.Context = value;
                    // The menu view model is created after the categories one in ShowSubViews, so
                    // it can still be null here.
                    if (_menuViewModel != null)
                    {
                        _menuViewModel.ContextChanged();
                    }
                }
            }
        }

        /// <summary>
        /// True whenever a context object exists; it does not test the file behind it.
        /// </summary>
        public bool IsDatabaseOpen 
        {
            get
            {      
                if (this.Context == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }

        /// <summary>
        /// Creates the categories view model first because Context forwards to it. The notification
        /// view model gets no view here, but the update and activation commands need it.
        /// </summary>
        public override void ShowSubViews(UserControl view)
        {
            _view = view;

            Grid treeRegion = RegionManager.GetRegion(_view, "_treeRegion");
            _categoriesViewModel = new CategoriesViewModel(this);
            treeRegion.Children.Add(ViewFactory.CreateView(new Views.Category.CategoryTreeView(), _categoriesViewModel));
                       
            Grid menuRegion = RegionManager.GetRegion(_view, "_menuRegion");
            _menuViewModel = new MainMenuViewModel(this);
            menuRegion.Children.Add(ViewFactory.CreateView(new Views.MainMenuView(), _menuViewModel));

            _notifyViewModel = new NotificationViewModel(this);
        }

        /// <summary>
        /// Builds a new EntriesViewModel on every call and carries over a non-empty filter from the
        /// previous one. For example, a filter "tax" typed before switching categories is applied
        /// to the new list. If the view has no items region, it returns before anything is
        /// replaced.
        /// </summary>
        public void ShowEntries(draraRiaEntities context, CategoryViewModel categoryViewModel)
        {
            string oldFilter = string.Empty;
            if (_entriesViewModel != null)
            {
                oldFilter = _entriesViewModel.Filter;
            }

            Grid itemsRegion = RegionManager.GetRegion(_view, "_itemsRegion");
            if (itemsRegion == null)
            {
                return;
            }
            _entriesViewModel  = new EntriesViewModel(this, context, categoryViewModel);
            if (!string.IsNullOrEmpty(oldFilter))
            {
                _entriesViewModel.Filter = oldFilter;
            }

            itemsRegion.Children.Clear();
            itemsRegion.Children.Add(ViewFactory.CreateView(new Views.Entry.EntriesView(), _entriesViewModel));
        }

        /// <summary>
        /// Needs both a selected category and an existing entries view model; without either, it
        /// shows a notification instead of creating an entry.
        /// </summary>
        public void CreateEntry()
        {
            //Creates a new blank entry and displays it
            
            //Get selected category
            CategoryViewModel selectedCategoryItem = _categoriesViewModel.GetSelectedCategory();
            if (selectedCategoryItem == null || _entriesViewModel == null)
            {
                new MessageDialogViewModel(TranslationHelper.TranslateText("MainViewModel.1", "Please select a category first!"), TranslationHelper.TranslateText("MainViewModel.0007", "Notification:")).ShowDialog(); 
                return;
            }
            _entriesViewModel.CreateEntry(selectedCategoryItem);
        }

        #region DoExecuteCommand Helpers

        /// <summary>
        /// ShowDialog blocks until the open-database window closes, so the overlay covers the main
        /// view exactly for that time.
        /// </summary>
        internal void DoExecuteOpenDBDialog()
        {
            try
            {      
                this.DisabledVisibility = Visibility.Visible;
                OpenDatabaseViewModel frmOpenDB = new OpenDatabaseViewModel(this);
                draraRia.Lib.GUI.Views.OpenDatabaseWindow frm = new Views.OpenDatabaseWindow(frmOpenDB);
                frm.ShowDialog();
                this.DisabledVisibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Returns false when the save dialog yields no name or an exception occurs. True only
        /// means creation was started in the background, not that it finished.
        /// </summary>
        internal bool DoExecuteNewDBCommand()
        {
            try
            {
                string fileName = FileDialogHelper.GetFileNameForSave("draraRia DB (*.draraRia)|*.draraRia", "*.draraRia");
                if (!string.IsNullOrEmpty(fileName))
                {
                    return DoExecuteCreateNewDB(fileName);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Only the first returned name is used. True means CheckDB passed and the background open
        /// was started.
        /// </summary>
        internal bool DoExecuteOpenDBCommand()
        {
            try
            {
                string[] fileNames = FileDialogHelper.GetFileNames(false, "draraRia DB (*.draraRia)|*.draraRia", "*.draraRia");
                if (fileNames.Count() > 0)
                {
                    string fileName = fileNames[0];
                    
                    if (DoExecuteOpenDB(fileName))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }   
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
            
        }

        /// <summary>
        /// The first attempt uses an empty password, and there are at most four attempts. Each
        /// wrong-password result hides the splash and asks for a password for the next attempt. The
        /// loop stops early on success, on any failure other than a wrong password, or when the
        /// password dialog is not confirmed. So after the empty attempt, at most three entered
        /// passwords are tried.
        /// </summary>
        private bool CheckDB(string fileName)
        {
            string password = string.Empty;
            bool dbOpen = false;
            string errMsg = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                DbManager.CheckResult dbResult = ContextFactory.OpenDB(fileName, password);
                if (dbResult.success)
                {
                    dbOpen = true;
                    break;
                }
                else
                {
                    // Only the message of the most recent failure is kept for the error dialog.
                    errMsg = dbResult.ErrMsg;
                    if (!dbResult.wrongPassword || i == 3)
                    {
                        break;
                    }
                    ////Show PasswordView
                    BootStrapper.HideSplash();
                    OpenDatabasePasswordViewModel openDBPasswordVm = new OpenDatabasePasswordViewModel();
                    openDBPasswordVm.PasswordText = string.Format("Enter Password for Database {0}:", System.IO.Path.GetFileNameWithoutExtension(fileName));
                    openDBPasswordVm.CancelVisibility = Visibility.Visible;
                    UserControl frm = ViewFactory.CreateView(new OpenDatabasePasswordView(), openDBPasswordVm);
                    PopUpDialogShellView shellView = new PopUpDialogShellView(openDBPasswordVm, frm);
                    shellView.ShowDialog();
                    // DialogResult is nullable; anything but true, including closing the window,
                    // ends the attempts.
                    if (shellView.DialogResult != true)
                    {
                        //Break out of the CheckDB Loop - better stop here
                        break;
                    }
                    password = openDBPasswordVm.Password;
                }
            }
            // The splash is hidden before the error dialog appears.
            if (!dbOpen)
            {
                BootStrapper.HideSplash();
                // The inner translation serves as the default text for the outer key.
                string errDescription = TranslationHelper.TranslateText("MainViewModel.2", TranslationHelper.TranslateText("MainViewModel.0008", "The Database could not be opened. Please check if this is really a valid draraRia Database!")) + Environment.NewLine + Environment.NewLine;
                errDescription += string.Format(TranslationHelper.TranslateText("MainViewModel.3", "The following error or errors occured:{0}{1}"), Environment.NewLine, errMsg);
                MessageDialogViewModel msg = new MessageDialogViewModel(errDescription, 
                    TranslationHelper.TranslateText("MainViewModel.4", "Error opening the database"));
                msg.ShowDialog();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The check runs on the calling thread before the busy overlay appears, so any password
        /// prompt comes first. The worker then creates the context from the same file.
        /// </summary>
        internal bool DoExecuteOpenDB(string fileName)
        {
            try
            {
                if (!this.CheckDB(fileName))
                {
                    return false;
                }
                ShowBusy(TranslationHelper.TranslateText("MainViewModel.0005", "Opening database..."));
                var backgroundWorker = new BackgroundWorker();
                BackgroundWorkersObserver.Instance.RegisterWorker(backgroundWorker);
                // Both handlers are attached before RunWorkerAsync, so the completion cannot fire
                // unobserved.
                backgroundWorker.DoWork += DoExecuteOpenDBWorker;
                backgroundWorker.RunWorkerCompleted += DoExecuteOpenDBWorkerCompleted;
                backgroundWorker.RunWorkerAsync(fileName);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike opening, no check runs here; creation and the check both happen inside the
        /// worker.
        /// </summary>
        internal bool DoExecuteCreateNewDB(string fileName)
        {
            try
            {
                ShowBusy(TranslationHelper.TranslateText("MainViewModel.0009", "Creating Database..."));
                var backgroundWorker = new BackgroundWorker();
                BackgroundWorkersObserver.Instance.RegisterWorker(backgroundWorker);
                backgroundWorker.DoWork += DoExecuteCreateNewDBWorker;
                backgroundWorker.RunWorkerCompleted += DoExecuteCreateNewDBWorkerCompleted;
                backgroundWorker.RunWorkerAsync(fileName);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Keeps recent databases in one settings string of "name;path" items joined by "|", newest
        /// first. The name comes from the database; if it is empty, the file name without extension
        /// is used and written back. For example, "A;c:\a|B;c:\b" after opening c:\b named B
        /// becomes "B;c:\b|A;c:\a".
        /// </summary>
        internal void SetRecentDatabasesList(string fileName)
        {
            string dbName = DbManager.GetDatabaseName(this.Context);
            if (string.IsNullOrEmpty(dbName))
            {
                dbName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                DbManager.SetDatabaseName(Context, dbName);
            }
            string newEntry = dbName + ";" + fileName;
            string recentDatabases = Properties.Settings.Default.RecentDatabasesList;
            var items = recentDatabases.Split('|');
            var recentDBs = new System.Collections.Generic.List<string>(items);
            var dict = new System.Collections.Generic.Dictionary<string, string>();
            foreach (string item in recentDBs)
            {
                // Blank items from the split are skipped when building the index but stay in the
                // list that is joined again.
                if (!string.IsNullOrWhiteSpace(item))
                {
                    string[] itemParts = item.Split(';');
                    // Only the first item for each path is indexed, and that is the item removed
                    // below.
                    if (!dict.ContainsKey(itemParts[1]))
                    {
                        dict.Add(itemParts[1], item);
                    }
                }
            }
            if (dict.ContainsKey(fileName))
            {
                recentDBs.Remove(dict[fileName]);
                recentDBs.Insert(0, newEntry);
            }
            else
            {
                recentDBs.Insert(0, newEntry);
            }
            // Joined again with "|" and saved at once.
            Properties.Settings.Default.RecentDatabasesList = string.Join("|", recentDBs);
            Properties.Settings.Default.Save();
        }

        internal void DoExecuteShowSettingsCommand()
        {
            //Shows the Setting dialog
            try
            {
                _shellViewModel.ShowSettings();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        internal void DoExecuteCheckForUpdatesCommand()
        {
            //Shows the UpdateDetails
            try
            {
                // Delegates to the notification view model created in ShowSubViews.
                _notifyViewModel.DoExecuteShowUpdateDetailsCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        internal void DoExecuteActivateCommand()
        {
            //Shows the activation
            try
            {
                _notifyViewModel.DoExecuteShowActivateCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }


        #endregion //DoExecuteCommand Helpers
        /// <summary>
        /// Ignored while blocked, so the activation message set by BlockUi is not overwritten.
        /// </summary>
        internal void ShowBusy(string statusText)
        {
            if (_uiIsBlocked)
            {
                return;
            }
            this.WorkingText = statusText;
            this.WorkingVisibility = Visibility.Visible;
        }

        /// <summary>
        /// The splash is hidden even while blocked; only the overlay stays.
        /// </summary>
        internal void HideBusy()
        {
            BootStrapper.HideSplash();
            if (_uiIsBlocked)
            {
                return;
            }
            this.WorkingVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// ShowBusy must run before the flag is set, because ShowBusy returns early once blocked. A
        /// second call therefore keeps the first message.
        /// </summary>
        internal void BlockUi()
        {
            //Displays an activation message and blocks all other actions of the ui except PopUpDialogs
            ShowBusy(TranslationHelper.TranslateText("MainViewModel.0006", "Please activate a license!"));
            _uiIsBlocked = true;
        }

        /// <summary>
        /// The flag is cleared before HideBusy, which would otherwise return early and leave the
        /// overlay visible.
        /// </summary>
        internal void UnBlockUi()
        {
            //Stops blocking the ui and displays normal view
            _uiIsBlocked = false;
            HideBusy();
            _shellViewModel.RefreshTitle();
        }

        /// <summary>
        /// Uses the factory's current file setting; ShowSubViews must already have run because the
        /// Context setter forwards to the categories view model.
        /// </summary>
        public void InitContext()
        {
            //Done once on startup
            this.Context = ContextFactory.CreateContext();
        }

    }
}
