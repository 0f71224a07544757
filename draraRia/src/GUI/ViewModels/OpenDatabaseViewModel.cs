/*
 * Backs the database-choice dialog. At construction it loads the recent-databases list from a
 * '|'-separated application setting; each item can remove itself through DeleteEntry or open
 * itself through OpenDataBase. The new and open commands delegate to the parent. While the parent
 * works, a translated working indicator is shown. On success, DoCloseWindow is raised with true so
 * the hosting view can close, and the close command raises it with false. Deletions write the
 * trimmed list back to the settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.Properties;

namespace draraRia.Lib.GUI.ViewModels
{
    public class OpenDatabaseViewModel : ViewModelBase
    {
        private readonly MainViewModel _parent;
        /// <summary>
        /// Created in LoadEntries during construction and never reassigned afterwards, so it is
        /// non-null for the view model's lifetime.
        /// </summary>
        private ObservableCollection<RecentDatabaseViewModel> _recentDatabases;
        /// <summary>
        /// Starts hidden; the command handlers switch it to Visible for the duration of a parent
        /// call.
        /// </summary>
        private Visibility _workingVisibility = Visibility.Hidden;
        private string _workingText;

        public OpenDatabaseViewModel( MainViewModel parent )
        {
            _parent = parent;
            LoadEntries();
        }

        public bool ShowOpenDialogOnStartup
        {
            // Inverts the stored setting: a stored false (do not reopen the last database) reads
            // as true here, meaning the dialog shows on startup.
            get { return false == Properties.Settings.Default.OpenLastDatabaseOnStartup; }
            set
            {
                Properties.Settings.Default.OpenLastDatabaseOnStartup = false == value;
                // Persists immediately, so a toggle survives even if the dialog is later
                // cancelled.
                Properties.Settings.Default.Save();
            }
        }

        public ObservableCollection<RecentDatabaseViewModel> RecentDatabases
        {
            get { return _recentDatabases; }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand( param => DoExecuteCloseCommand() ); }
        }

        public Visibility WorkingVisibility
        {
            get { return this._workingVisibility; }
            set
            {
                if ( this._workingVisibility == value ) return;
                this._workingVisibility = value;
                InvokePropertyChanged( "WorkingVisibility" );
            }
        }

        public string WorkingText
        {
            get { return this._workingText; }
            set
            {
                if ( this._workingText == value ) return;
                this._workingText = value;
                InvokePropertyChanged( "WorkingText" );
            }
        }

        public ICommand CreateNewDBCommand
        {
            get { return new RelayCommand( param => DoExecuteNewDBCommand() ); }
        }

        public ICommand OpenDBCommand
        {
            get { return new RelayCommand( param => DoExecuteOpenDBCommand() ); }
        }

        /// <summary>
        /// Raised with true after a successful open or create and with false on close; with no
        /// subscriber, nothing happens.
        /// </summary>
        public event ViewHelper.CloseWindowDelegate DoCloseWindow;

        internal void InvokeDoCloseWindow( bool? result )
        {
            if ( null != DoCloseWindow ) DoCloseWindow( result );
        }

        internal void WindowIsClosing( object sender, CancelEventArgs e )
        {
        }

        private void LoadEntries()
        {
            _recentDatabases = new ObservableCollection<RecentDatabaseViewModel>();

            // Empty pieces are skipped, so a stored "a|" gives one item and an empty setting gives
            // none.
            string[] recentdbs = Properties.Settings.Default.RecentDatabasesList.Split( '|' );
            foreach ( string recentdb in recentdbs )
            {
                if ( string.IsNullOrEmpty( recentdb ) ) continue;
                _recentDatabases.Add( new RecentDatabaseViewModel( this, recentdb ) );
            }
            InvokePropertyChanged( "RecentDatabases" );
        }

        private void SaveEntries()
        {
            var recentdbs = new List<string>();
            int i = 0;
            foreach ( RecentDatabaseViewModel recentDatabaseViewModel in _recentDatabases )
            {
                // The check runs before adding, so indices 0 through 50 are stored and at most 51
                // entries are kept.
                if ( i > 50 ) break;
                recentdbs.Add( recentDatabaseViewModel.RecentDBString );
                i++;
            }

            // Uses the same '|' separator that LoadEntries splits on, so the list round-trips.
            string newRecentDatabasesList = string.Join( "|", recentdbs );
            Properties.Settings.Default.RecentDatabasesList = newRecentDatabasesList;
            Properties.Settings.Default.Save();

        }

        public override void ShowSubViews( System.Windows.Controls.UserControl view )
        {
        }

        internal void DoExecuteCloseCommand()
        {
            try
            {
                InvokeDoCloseWindow( false );
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
            }
        }

        #region Entries

        internal void DeleteEntry( RecentDatabaseViewModel recentDatabaseViewModel )
        {
            // Removal is skipped if the item is absent, but the list is still saved and the change
            // still announced.
            if ( _recentDatabases.Contains( recentDatabaseViewModel ) )
            {
                _recentDatabases.Remove( recentDatabaseViewModel );
            }
            SaveEntries();
            InvokePropertyChanged( "RecentDatabases" );
        }

        internal void OpenDataBase( RecentDatabaseViewModel recentDatabaseViewModel )
        {
            WorkingVisibility = Visibility.Visible;
            // The indicator is set before the synchronous open so the user sees it while the
            // parent call blocks.
            WorkingText = TranslationHelper.TranslateText( "OpenDatabaseViewModel.0001", "Opening Database..." );

            // Pumps pending messages so the indicator change can be processed before the blocking
            // open call begins.
            System.Windows.Forms.Application.DoEvents();

            // The window closes only when the parent reports a successful open; on failure the
            // dialog stays open for another choice.
            if ( _parent.DoExecuteOpenDB( recentDatabaseViewModel.DatabasePath ) )
                InvokeDoCloseWindow( true );

            // This path hides the indicator, while the command handlers collapse it.
            WorkingVisibility = Visibility.Hidden;
        }

        private void DoExecuteNewDBCommand()
        {
            try
            {
                WorkingVisibility = Visibility.Visible;
                WorkingText = TranslationHelper.TranslateText( "OpenDatabaseViewModel.0002", "Creating Database..." );

                if ( _parent.DoExecuteNewDBCommand() )
                    InvokeDoCloseWindow( true );


                // Runs whether or not creation succeeded, after any close request has already been
                // raised.
                WorkingVisibility = Visibility.Collapsed;
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
            }
        }

        private void DoExecuteOpenDBCommand()
        {
            try
            {
                WorkingVisibility = Visibility.Visible;
                WorkingText = TranslationHelper.TranslateText( "OpenDatabaseViewModel.0003", "Opening Database..." );

                if ( _parent.DoExecuteOpenDBCommand() )
                {
                    // Collapsed before raising close so the indicator is already gone when the
                    // window starts closing.
                    WorkingVisibility = Visibility.Collapsed;
                    InvokeDoCloseWindow( true );
                }

                WorkingVisibility = Visibility.Collapsed;
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
            }
        }

        #endregion
    }
}
