/*
 * Loads entries from the database context on a background worker, either those of one category or
 * all of them, optionally narrowed by a text filter and capped at 100 unless more are requested.
 * LoadEntries swaps in an empty shared _entries collection and starts DoLoadEntries, which fills
 * it under _lockEntriesCollection, while the Entries getter snapshots it under the same lock and
 * appends placeholder rows. Filter changes and the busy indicator each pass through a 400 ms
 * timer, so a reload starts only after typing pauses and the indicator appears only for loads that
 * outlast the delay. Open, move and delete act on entries whose IsSelected is true.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using System.Timers;
using System.Reflection;
using draraRia.Lib.GUI.ViewModels.Category;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.Views.Entry;
using draraRia.Lib.GUI.Views.Category;

#endregion

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    public class EntriesViewModel : ViewModelBase
    {
        #region private
        /// <summary>
        /// Debounces filter input: every change restarts it, and its handler stops it, so it fires
        /// once per pause.
        /// </summary>
        private readonly Timer _filterTimer = new Timer();
        private ObservableCollection<EntryViewModel> _entries;

        /// <summary>
        /// Replaced by InitContext; DoLoadEntries refreshes and queries it, and Context hands it to
        /// the rest of the assembly.
        /// </summary>
        private draraRiaEntities _context;
        /// <summary>
        /// Null means all entries are shown; DoLoadEntries sets it to null when searching all,
        /// after which the move command refuses to run.
        /// </summary>
        private CategoryViewModel _categoryViewModel;
        /// <summary>
        /// Stored by ApplyFilter before the debounce delay and read on the worker thread when the
        /// query is built.
        /// </summary>
        private string _filter;
        private bool _searchForAllEntries;
        private Visibility _workingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Delays the busy indicator, so loads that end within 400 ms never show it.
        /// </summary>
        private readonly Timer _showBusyTimer = new Timer();
        /// <summary>
        /// Set only by a capped load, when the full query has more than SEARCHFORNORMALCOUNT
        /// matches; the Entries getter ignores it while the uncapped mode is on.
        /// </summary>
        private bool _moreThan100EntiresFound;
        /// <summary>
        /// True lifts the 100-entry cap; the constructor and the move reload pass false.
        /// </summary>
        private bool _searchForMoreThan100Entries;
        private readonly MainViewModel _parent;
        private string _workingText;
        #endregion

        #region constructor...
        /// <summary>
        /// Without a category the first load covers all entries, so the search-all row is never
        /// offered.
        /// </summary>
        public EntriesViewModel(MainViewModel parent, draraRiaEntities context, CategoryViewModel categoryViewModel)
        {
            _context = context;
            _categoryViewModel = categoryViewModel;
            _parent = parent;
            
            // A reload starts 400 ms after the last filter change; Stop keeps the timer idle until
            // ApplyFilter starts it.
            _filterTimer.Interval = 400;
            _filterTimer.Elapsed += FilterTimerElapsed;
            _filterTimer.Stop();

            _showBusyTimer.Interval = 400;
            _showBusyTimer.Elapsed += ShowBusyTimerElapsed;
            _showBusyTimer.Stop();

            LoadEntries(_categoryViewModel == null, false);
        }

        /// <summary>
        /// Records the search mode so that filter-timer reloads repeat it, swaps in an empty
        /// collection and starts the background load; the busy text is set at once but shown only
        /// if the busy timer elapses before HideBusy.
        /// </summary>
        private void LoadEntries(bool searchForAllEntries, bool searchForMoreThan100Entries)
        {
            _searchForAllEntries = searchForAllEntries;
            _searchForMoreThan100Entries = searchForMoreThan100Entries;

            // The lock keeps the swap from interleaving with a worker that is filling the
            // collection or with the Entries getter reading it.
            lock (_lockEntriesCollection)
            {
                _entries = new ObservableCollection<EntryViewModel>();
            }

            BackgroundWorker worker = new BackgroundWorker();
            BackgroundWorkersObserver.Instance.RegisterWorker(worker);
            worker.DoWork += DoLoadEntries;
            worker.RunWorkerCompleted += DoLoadEntriesCompleted;
            // The mode travels as the worker argument; the filter and the uncapped flag are read
            // from fields when the worker runs.
            worker.RunWorkerAsync(_searchForAllEntries);

            ShowBusy(TranslationHelper.TranslateText("EntriesViewModel.0007", "Loading entries..."));
        }

        /// <summary>
        /// RunWorkerCompleted is raised whether DoLoadEntries finished or failed; the completion
        /// args go to the error handler, then the busy indicator is hidden and its pending timer
        /// stopped.
        /// </summary>
        private void DoLoadEntriesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorHandler.Instance.HandleErrorThrownInWorkerThread(MethodInfo.GetCurrentMethod(), e);
            HideBusy();
        }

        /// <summary>
        /// Size of a normal load; a query with more matches than this adds a more-than-100 row to
        /// Entries.
        /// </summary>
        internal const int SEARCHFORNORMALCOUNT = 100;

        /// <summary>
        /// Runs on the worker thread and holds the lock for the whole query, so an Entries read
        /// blocks until loading ends.
        /// </summary>
        private void DoLoadEntries(object sender, DoWorkEventArgs eArgs)
        {
            try
            {
                lock(_lockEntriesCollection)
                {
                    // StoreWins overwrites cached entity values with the database values, so
                    // changes saved elsewhere show up in the reload.
                    _context.Refresh(RefreshMode.StoreWins, _context.Entries);

                    bool searchForAllEntries = (bool) eArgs.Argument;

                    IEnumerable<Entries> results;

                    // Four query shapes, category or all, each with or without a filter; each
                    // orders by newest change first, so Take keeps the most recently changed
                    // entries.
                    if (!searchForAllEntries)
                    {
                        //search for entries in category
                        if (!string.IsNullOrWhiteSpace(_filter))
                        {
                            // A filter matches when it occurs in the title or the plain text, and
                            // the entry must also belong to the current category, compared by UID.
                            results =
                                from e in _context.Entries
                                where (e.Titel.Contains(_filter) || e.PlainText.Contains(_filter)) &&
                                      e.Categories.Any(c => c.UID.Equals(_categoryViewModel.Category.UID))
                                orderby e.TimeChanged descending
                                select e;
                        }
                        else
                        {
                            results =
                                from e in _context.Entries
                                where e.Categories.Any(c => c.UID.Equals(_categoryViewModel.Category.UID))
                                orderby e.TimeChanged descending
                                select e;
                        }
                    }
                    else
                    {
                        //search for all entries
                        _categoryViewModel = null;

                        if (!string.IsNullOrWhiteSpace(_filter))
                        {
                            results =
                                from e in _context.Entries
                                where e.Titel.Contains(_filter) || e.PlainText.Contains(_filter)
                                orderby e.TimeChanged descending
                                select e;
                        }
                        else
                        {
                            results =
                                from e in _context.Entries
                                orderby e.TimeChanged descending
                                select e;
                        }
                    }

                    // Capped mode runs the query twice, once limited to 100 rows and once as a
                    // count. Example: 250 matches add 100 view models and set the flag to true; 80
                    // matches add all 80 and set it to false.
                    if (!_searchForMoreThan100Entries)
                    {
                        foreach (Entries curEntry in results.Take(SEARCHFORNORMALCOUNT))
                        {
                            var entryViewModel = new EntryViewModel(this, curEntry, null);
                            _entries.Add(entryViewModel);
                        }

                        _moreThan100EntiresFound = results.Count() > SEARCHFORNORMALCOUNT;
                    }
                    else
                    {
                        // Uncapped mode enumerates every match and leaves the more-than-100 flag
                        // as it was, which the Entries getter ignores in this mode.
                        foreach (Entries curEntry in results)
                        {
                            var entryViewModel = new EntryViewModel(this, curEntry, null);
                            _entries.Add(entryViewModel);
                        }
                    }
                }

                // Fire events.
                this.InvokePropertyChanged("Entries");
            }
            catch (Exception error)
            {
                // Exceptions are caught here and passed to the worker-thread error handler
                // together with the DoWork args.
                ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), error, null, eArgs);
            }
        }
        #endregion

        #region public members...

        public override void ShowSubViews(UserControl view)
        {
        }

        /// <summary>
        /// Builds a fresh snapshot on every read, so bindings receive a new collection after each
        /// Entries notification; entries appended by EditWindowClosed are sorted into place by
        /// TimeChanged, newest first, and placeholder rows follow them.
        /// </summary>
        public ObservableCollection<object> Entries
        {
            get
            {
                lock (_lockEntriesCollection)
                {
                    var entries = new ObservableCollection<object>(
                                                                from entry in _entries
                                                                orderby entry.Entry.TimeChanged descending 
                                                                select entry);

                    // Counts visible entries, not all of them, so the not-found row still appears
                    // when every entry is hidden.
                    if (GetVisibleEntries().Count() == 0)
                    {
                        entries.Add(new SearchNoEntriesFoundViewModel());
                    }

                    // Example: a category view with no matches yields the not-found row then the
                    // search-all row; an all-entries view with 250 matches in capped mode yields
                    // 100 entries then the more-than-100 row.
                    if (!_searchForAllEntries)
                    {
                        entries.Add(new SearchAllEntryViewModel(this, DisplayTypes.SearchForAll));
                    }

                    if (_moreThan100EntiresFound && !_searchForMoreThan100Entries)
                    {
                        entries.Add(new SearchAllEntryViewModel(this, DisplayTypes.MoreThan100EntriesFound));
                    }

                    return entries;
                }
            }
        }

        /// <summary>
        /// ToList fixes the result, so the caller's Count runs over a list rather than re-querying
        /// _entries.
        /// </summary>
        private IEnumerable<EntryViewModel> GetVisibleEntries()
        {
            return _entries.Where(entry => entry.Visibility == Visibility.Visible).ToList();
        }

        /// <summary>
        /// Holds one link built on an empty, unsaved Entries object whose attachment carries the
        /// translated search-all text as its name.
        /// </summary>
        public ObservableCollection<LinkViewModel> Links
        {
            get
            {
                var links = new ObservableCollection<LinkViewModel>();

                Entries htmlEntry = new Entries();

                links.Add(new LinkViewModel(new EntryViewModel(this, htmlEntry, null), new Attachments() { Name = TranslationHelper.TranslateText("EntriesViewModel.1", "search all...") }));

                return links;
            }
        }

        /// <summary>
        /// Commits pending changes of whichever context is current, including one swapped in by
        /// InitContext.
        /// </summary>
        public void SaveChanges()
        {
            _context.SaveChanges();
        }

        #region ClearFilterCommand
        public ICommand ClearFilterCommand
        {
            get { return new RelayCommand(param => DoExecuteClearFilterCommand()); }
        }

        /// <summary>
        /// Clearing goes through the Filter setter, so it is debounced and reloads like typed
        /// input.
        /// </summary>
        internal void DoExecuteClearFilterCommand()
        {
            try
            {
                Filter = string.Empty;
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }
        #endregion

        /// <summary>
        /// The new entry gets a fresh UID and creation time but joins the list only when its edit
        /// window closes without cancel; the window is shown modelessly, so this method returns at
        /// once.
        /// </summary>
        internal void CreateEntry(CategoryViewModel selectedCategory)
        {
            Entries entry = new Entries
            {
                UID = Guid.NewGuid(), 
                TimeCreated = DateTime.Now
            };

            var entryViewModel = new EntryViewModel(this, entry, selectedCategory);
            var editEntryShellView = new EditEntryShellView(entryViewModel);
            editEntryShellView.Closed += EditWindowClosed;
            editEntryShellView.Show();
        }

        /// <summary>
        /// Appends the edited entry without a reload, and the Entries getter's sort puts it in
        /// place by TimeChanged; canceled edits and senders of another type are ignored.
        /// </summary>
        private void EditWindowClosed(object sender, EventArgs e)
        {
            EditEntryShellView w = sender as EditEntryShellView;
            if (w != null)
            {
                if (!w.ViewModel.WasCanceled)
                {
                    _entries.Add(w.ViewModel);
                    this.InvokePropertyChanged("Entries");
                }
            }
        }

        internal draraRiaEntities Context
        {
            get { return _context; }
        }
        /// <summary>
        /// Removes the entry only from the in-memory list and notifies the view; the database
        /// context is not touched here.
        /// </summary>
        internal void DeleteEntry(EntryViewModel entryViewModel)
        {
            if (_entries.Contains(entryViewModel))
            {
                _entries.Remove(entryViewModel);
                this.InvokePropertyChanged("Entries");
            }
        }

        /// <summary>
        /// Filter and Entries are notified at once, but the reload itself waits for the filter
        /// timer.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                if (_filter != value)
                {
                    ApplyFilter(value);
                    this.InvokePropertyChanged("Filter");
                    this.InvokePropertyChanged("Entries");
                }
            }
        }

        /// <summary>
        /// A change of letter case alone does nothing: going from "abc" to "ABC" keeps _filter as
        /// "abc" and starts no reload. Null on either side always counts as a change.
        /// </summary>
        private void ApplyFilter(string filterValue)
        {
            if (_filter == null || filterValue == null || _filter.ToLower() != filterValue.ToLower())
            {
                _filterTimer.Stop();
                _filter = filterValue;
                _filterTimer.Start();
            }
        }

        /// <summary>
        /// Stopping first is needed because the timer would otherwise repeat every 400 ms; the
        /// reload keeps the current all-entries and uncapped settings.
        /// </summary>
        private void FilterTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _filterTimer.Stop();
            LoadEntries(_searchForAllEntries, _searchForMoreThan100Entries);
        }

        /// <summary>
        /// Clears the category tree selection, then loads all entries with the cap back on.
        /// </summary>
        internal void SearchForAllEntries()
        {
            _parent.CategoriesViewModel.ClearSelection();
            LoadEntries(true, false);
        }

        /// <summary>
        /// Keeps the current mode and reloads without the 100-entry cap.
        /// </summary>
        internal void SearchForMoreThan100Entries()
        {
            LoadEntries(_searchForAllEntries, true);
        }

        /// <summary>
        /// No selection shows a message; more than 5 selected asks for confirmation, so 6 entries
        /// trigger the prompt and 5 do not.
        /// </summary>
        internal void DoExecuteOpenCommand()
        {
            try
            {
                var selectedEntries = GetSelectedEntries();
                
                if (selectedEntries.Count == 0)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("EntriesViewModel.2", "Please select the entry you want to open first.")).ShowDialog();
                    return;
                }

                if (selectedEntries.Count > 5)
                {
                    var messageBox = new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("EntriesViewModel.3", "Do you really want to open more than {0} entries?"), 5), MessageDialogButtons.YesNo);
                    if (messageBox.ShowDialog() == MessageDialogResult.No)
                        return;
                }

                foreach (var entryViewModel in selectedEntries)
                {
                    entryViewModel.DoExecuteOpenCommand();
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        private List<EntryViewModel> GetSelectedEntries()
        {
            return _entries.Where(entry => entry.IsSelected == true).ToList();
        }

        /// <summary>
        /// Refuses to run without a current category or without a selection; after a confirmed
        /// dialog it reloads in the current mode with the cap restored.
        /// </summary>
        internal void DoExecuteMoveCommand()
        {
            try
            {
                if (_categoryViewModel == null)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("MainViewModel.1", "Please select a category first!"), TranslationHelper.TranslateText("MainViewModel.0007", "Notification:")).ShowDialog();
                    return;
                }

                var selectedEntries = GetSelectedEntries();

                if (selectedEntries.Count == 0)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("EntriesViewModel.7", "Please select the entry or entries you want to move first.")).ShowDialog();
                    return;
                }

                CategoriesViewModel categoriesViewModel = new CategoriesViewModel(_parent.Context);
                // The dialog gets its own copy of the selected list, so later changes to _entries
                // do not change what is moved.
                MoveEntryViewModel moveEntryViewModel = new MoveEntryViewModel(categoriesViewModel, _categoryViewModel, new List<EntryViewModel>(GetSelectedEntries()));
                UserControl moveEntryView = ViewFactory.CreateView(new MoveEntryView(), moveEntryViewModel);
                PopUpDialogShellView popup = new PopUpDialogShellView(moveEntryViewModel, moveEntryView, 900, 700);
                // ShowDialog returns a nullable bool; null counts as cancel, so only true causes
                // the reload.
                if (popup.ShowDialog() ?? false)
                {
                    LoadEntries(_searchForAllEntries, false);
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Deleting always asks first, several entries by their count and a single one by its
        /// title; each entry then deletes itself, and _entries is not changed here directly.
        /// </summary>
        internal void DoExecuteDeleteCommand()
        {
            try
            {
                var selectedEntries = GetSelectedEntries();

                if (selectedEntries.Count == 0)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("EntriesViewModel.4", "Please select the entry or entries you want to delete first.")).ShowDialog();
                    return;
                }

                if (selectedEntries.Count > 1)
                {
                    var messageBox = new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("EntriesViewModel.5", "Do you really want to delete {0} entries?"), selectedEntries.Count), MessageDialogButtons.YesNo);
                    if (messageBox.ShowDialog() == MessageDialogResult.No)
                        return;
                }

                if (selectedEntries.Count == 1)
                {
                    var messageBox = new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText("EntriesViewModel.6", "Do you really want to delete the entry '{0}'?"), selectedEntries[0].Titel), MessageDialogButtons.YesNo);
                    if (messageBox.ShowDialog() == MessageDialogResult.No)
                        return;
                }

                foreach (var entryViewModel in selectedEntries)
                {
                    entryViewModel.DoExecuteDeleteCommand(false);
                }
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        /// <summary>
        /// Guards the _entries field between the load worker and the UI thread; field initialisers
        /// run before the constructor body, so it exists before the first LoadEntries.
        /// </summary>
        private readonly object _lockEntriesCollection = new object();

        public string WorkingText
        {
            get { return _workingText; }
            set
            {
                if (_workingText != value)
                {
                    _workingText = value;
                    this.InvokePropertyChanged("WorkingText");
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
                    this.InvokePropertyChanged("WorkingVisibility");
                }
            }
        }

        /// <summary>
        /// Restarting the timer means repeated calls push back the moment the indicator appears by
        /// another 400 ms.
        /// </summary>
        internal void ShowBusy(string statusText)
        {
            WorkingText = statusText;
            _showBusyTimer.Stop();
            _showBusyTimer.Start();
        }

        /// <summary>
        /// Enabled is checked under the lock because HideBusy may have stopped the timer after this
        /// elapsed event was raised; the indicator then stays hidden.
        /// </summary>
        private void ShowBusyTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_showBusyTimer)
            {
                if (!_showBusyTimer.Enabled)
                {
                    return;
                }
                _showBusyTimer.Stop();
                WorkingVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shares the lock with ShowBusyTimerElapsed, so hiding cannot interleave with showing.
        /// </summary>
        internal void HideBusy()
        {
            lock (_showBusyTimer)
            {
                _showBusyTimer.Stop();
                WorkingVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Replaces the context with a new one from the factory; the next load refreshes and
        /// queries that context.
        /// </summary>
        public void InitContext()
        {
            _context = ContextFactory.CreateContext();
        }
        #endregion
    }
}
