/*
 * View model for an update dialog that looks up update information, shows version and price texts,
 * and downloads and launches an update installer. Lookups and the download each run on a
 * BackgroundWorker whose DoWork handler comes from an UpdateManager and receives this view model
 * as its argument, so that handler can reach the public reporting methods and the UpdateInfo
 * property. Assigning UpdateInfo runs SetMainStatus, which picks the main status text and the
 * button visibilities from the result. Starting an update first clears windows with unsaved
 * changes, then downloads, and on completion asks before starting the downloaded file and shutting
 * the application down.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ralbeVia.Utils.WPF;
using ralbeVia.Utils.UpdateService;
using System.Diagnostics;
using System.Reflection;
using ralbeVia.ErrorHandling;
using ralbeVia.Utils.LicenseManager;
using System.Windows;
using ralbeVia.ApplicationInfo;
using System.IO;
using ralbeVia.Translation;

namespace ralbeVia.Utils.Updater
{
    public class UpdateViewModel : PopUpDialogBaseViewModel
    {

        #region *** fields ***

        private String _mainStatusText = null;
        private String _statusText = null;
        private int _progressValue = 0;
        private int _progressMaximum = 0;
        private BackgroundWorker _backgroundWorker = null;
        private Visibility _cancelUpdateVisibility = Visibility.Hidden;
        /// <summary>
        /// Left unassigned, so it starts as Visibility.Visible, the enum's zero value, unlike the
        /// fields set to Hidden above.
        /// </summary>
        private Visibility _startVisibility;
        private UpdateInfo _updateInfo = null;
        private Visibility _updatesVisibility = Visibility.Hidden;
        /// <summary>
        /// Also starts as Visible by default; SetMainStatus and the download steps later switch it.
        /// </summary>
        private Visibility _startNowVisibility;

        #endregion

        #region *** ctor ***

        public UpdateViewModel()
            : base()
        {
            // The lookup starts as soon as the dialog's view model is built, so MainStatusText
            // stays null until the UpdateInfo setter runs SetMainStatus.
            this.GetUpdateInfo(false);
        }

        #endregion

        #region *** init ***

        /// <summary>
        /// Starts an asynchronous update lookup; forLastFreeVersion picks which UpdateManager
        /// handler does the work. A new worker and manager are created on each call, so repeated
        /// checks can run side by side.
        /// </summary>
        private void GetUpdateInfo(Boolean forLastFreeVersion)
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            // Registers the worker with the shared observer before it starts.
            BackgroundWorkersObserver.Instance.RegisterWorker(backgroundWorker);

            UpdateManager updateManager = new UpdateManager();

            if (!forLastFreeVersion)
                backgroundWorker.DoWork += updateManager.GetUpdateInfo;
            else
                backgroundWorker.DoWork += updateManager.GetUpdateInfoOfLastFreeVersion;

            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            // Passing this as the DoWork argument gives the handler access to this view model's
            // public members.
            backgroundWorker.RunWorkerAsync(this);
        }

        /// <summary>
        /// Only hands the completion arguments to the error handler; e.Result of the lookup is not
        /// read here.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorHandler.Instance.HandleErrorThrownInWorkerThread(MethodBase.GetCurrentMethod(), e);
        }

        #endregion

        #region *** internal and public methods ***

        public void ReportMainStatus(String text)
        {
            this.MainStatusText = text;
        }

        public void ReportStatus(String text)
        {
            this.StatusText = text;
        }

        public void ReportStatus(String statusText, int progressValue)
        {
            this.StatusText = statusText;
            this.ProgressValue = progressValue;
        }

        #endregion

        #region *** Properties ***

        public String StatusText
        {
            get { return _statusText; }
            set
            {
                if (_statusText != value)
                {
                    _statusText = value;
                    InvokePropertyChanged("StatusText");
                }
            }
        }

        /// <summary>
        /// Bound texts that depend on the update state are re-raised here, because SetMainStatus
        /// updates the main status through this setter whenever the state changes.
        /// </summary>
        public String MainStatusText
        {
            get { return _mainStatusText; }
            set
            {
                if (_mainStatusText != value)
                {
                    _mainStatusText = value;
                    InvokePropertyChanged("MainStatusText");
                    // The three extra notifications make the view re-read the version text, info
                    // text and link together with the new status.
                    InvokePropertyChanged("VersionOfUpdate");
                    InvokePropertyChanged("VersionInfoText");
                    InvokePropertyChanged("UpdateInfoUrl");
                }
            }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue != value)
                {
                    _progressValue = value;
                    InvokePropertyChanged("ProgressValue");
                }
            }
        }

        public int ProgressMaximum
        {
            get { return _progressMaximum; }
            set
            {
                if (_progressMaximum != value)
                {
                    _progressMaximum = value;
                    InvokePropertyChanged("ProgressMaximum");
                }
            }
        }

        public Visibility CancelUpdateVisibility
        {
            get { return _cancelUpdateVisibility; }
            set
            {
                if (_cancelUpdateVisibility != value)
                {
                    _cancelUpdateVisibility = value;
                    InvokePropertyChanged("CancelUpdateVisibility");
                }
            }
        }

        public Visibility StartVisibility
        {
            get { return _startVisibility; }
            set
            {
                // Raising StartNowVisibility as well asks the view to re-read that property,
                // although its value is not changed here.
                if (_startVisibility != value)
                {
                    _startVisibility = value;
                    InvokePropertyChanged("StartVisibility");
                    InvokePropertyChanged("StartNowVisibility");
                }
            }
        }

        public Visibility StartNowVisibility
        {
            get { return _startNowVisibility; }
            set
            {
                if (_startNowVisibility != value)
                {
                    _startNowVisibility = value;
                    InvokePropertyChanged("StartNowVisibility");
                }
            }
        }

        public Visibility UpdatesVisibility
        {
            get { return _updatesVisibility; }
            set
            {
                if (_updatesVisibility != value)
                {
                    _updatesVisibility = value;
                    InvokePropertyChanged("UpdatesVisibility");
                }
            }
        }

        public String CurrentVersion
        {
            get { return ApplicationInfos.GetVersionStr(); }
        }

        /// <summary>
        /// Returns null both when no update info exists yet and when it has no version.
        /// </summary>
        public String VersionOfUpdate
        {
            get
            {
                if (_updateInfo == null)
                    return null;

                if (_updateInfo.VersionOfUpdate == null)
                    return null;

                return _updateInfo.VersionOfUpdate.ToString();
            }
            set
            {
                // Without update info the assignment is dropped without any notification.
                if (_updateInfo == null)
                    return;

                _updateInfo.VersionOfUpdate = value;
                InvokePropertyChanged("VersionOfUpdate");
                InvokePropertyChanged("VersionInfoText");
            }
        }

        /// <summary>
        /// Empty when there is no info, when the program is current, or when no version is known;
        /// otherwise a version comparison plus an optional upgrade offer.
        /// </summary>
        public String VersionInfoText
        {
            get
            {
                if (_updateInfo == null)
                    return String.Empty;

                if (_updateInfo.IsCurrent)
                    return String.Empty;

                if (_updateInfo.VersionOfUpdate == null)
                    return String.Empty;

                // The format puts the version at {1} and the line break at {0}, giving for example
                // "Your Version is: 2.4.1" plus a newline, and the next line is then appended.
                String versionInfoText = String.Format(TranslationHelper.TranslateText("UpdateViewModel.0001", "Your Version is: {1}{0}"), Environment.NewLine, CurrentVersion);
                if (_updateInfo.IsLastFreeVersion)
                    versionInfoText += String.Format(TranslationHelper.TranslateText("UpdateViewModel.0002", "The last free Version is: {0}"), this.VersionOfUpdate);
                else
                    versionInfoText += String.Format(TranslationHelper.TranslateText("UpdateViewModel.0003", "The current Version is: {0}"), this.VersionOfUpdate);

                LicenseInfoToken licenseInfoToken = LicenseManager.LicenseManager.Instance.GetLicenseInfo();
                // The offer is shown only with a license, a positive special price, and an update
                // major above the licensed major: licensed major 2 and update "3.0.0" give 3 > 2,
                // so the text is added; "2.9.0" gives 2, so it is not. VersionOfUpdate must parse
                // as System.Version for this check.
                if ((licenseInfoToken != null) && (_updateInfo.SpecialUpgradePrice > 0) && (new Version(_updateInfo.VersionOfUpdate).Major > licenseInfoToken.MajorVersion))
                {
                    versionInfoText += 
                        String.Format(TranslationHelper.TranslateText("UpdateViewModel.0004", "{0}{0}You have to purchase an upgrade to use this version at a special upgrade price of only {1} EUR. Offer valid till {2:d}!"), Environment.NewLine
                        , this._updateInfo.SpecialUpgradePrice
                        , this._updateInfo.SpecialUpgradePriceEndDate);
                }

                return versionInfoText;
            }
        }

        public String UpdateInfoUrl
        {
            get
            {
                if (_updateInfo == null)
                    return null;

                // The language is lowercased, so any casing of "en-us" matches; every other
                // language keeps the stored URL.
                if (TranslationHelper.Instance().GetCurrentLanguage().ToLower() == "en-us")
                {
                    // Replaces every "_de" occurrence, so ".../news_de.html" becomes
                    // ".../news_en.html".
                    return _updateInfo.InfoURL.Replace("_de", "_en");
                }
                else
                {
                    return _updateInfo.InfoURL;
                }
            }
        }


        #endregion

        #region *** Commands ***

        #region *** CancelUpdateCommand ***

        public ICommand CancelUpdateCommand
        {
            get
            {
                // Each read of a command property creates a new RelayCommand instance.
                return new RelayCommand(param => this.DoExecuteCancelUpdateCommand());
            }
        }

        internal void DoExecuteCancelUpdateCommand()
        {
            try
            {
                // Cancels the download worker created by DoExecuteStartUpdateCommand, which sets
                // WorkerSupportsCancellation; exceptions are passed to the error handler.
                _backgroundWorker.CancelAsync();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region *** BuyNowCommand ***

        public ICommand BuyNowCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteBuyNowCommand());
            }
        }

        internal void DoExecuteBuyNowCommand()
        {
            try
            {
                // Users outside the test phase or test license get the upgrade link; users in the
                // test phase or with a test license get the buy link.
                if (!LicenseManager.LicenseManager.Instance.IsTestPhaseOrTestLicense())
                    LicenseLinkOpener.Instance.OpenLinkTo_UpgardeLicenseKey();
                else
                    LicenseLinkOpener.Instance.OpenLinkTo_BuyLicenseKey();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region *** UpdateLaterCommand ***

        public ICommand UpdateLaterCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteUpdateLaterCommand());
            }
        }

        internal void DoExecuteUpdateLaterCommand()
        {
            UpdateManager updateManager = new UpdateManager();
            // Lets the UpdateManager record the next check date before the dialog closes.
            updateManager.SetNextCheckDate();

            this.InvokeDoCloseWindow(true);
        }

        #endregion

        #region *** StatUpdateCommand ***

        public ICommand StatUpdateCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteStartUpdateCommand());
            }
        }

        /// <summary>
        /// Runs the download; the open-window check comes first so that unsaved changes are dealt
        /// with before anything is downloaded.
        /// </summary>
        internal void DoExecuteStartUpdateCommand()
        {
            try
            {
                if (WindowsObserver.Instance.OpenWindowsWithChangesExists())
                {
                    String text = String.Format(TranslationHelper.TranslateText("UpdateViewModel.0005", "There are still open windows with changes - You have to close them first! Do you want to close them now?"));
                    MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel(text, TranslationHelper.TranslateText("UpdateViewModel.0006", "Warning"), MessageDialogButtons.YesNo);
                    // Answering No aborts before any UI state changes.
                    if (messageDialogViewModel.ShowDialog() == MessageDialogResult.No)
                        return;

                    // If the windows cannot all be closed, the update is not started.
                    if (!WindowsObserver.Instance.CloseAllOpenWindows())
                        return;
                }

                // Switches the dialog into download mode: OK and start hidden, cancel shown.
                // DownloadUpdateFileCompleted reverses these on every outcome.
                this.OkVisibility = Visibility.Collapsed;
                ReportMainStatus(TranslationHelper.TranslateText("UpdateViewModel.0007", "Downloading files..."));
                CancelUpdateVisibility = Visibility.Visible;
                StartVisibility = Visibility.Hidden;
                StartNowVisibility = Visibility.Collapsed;

                UpdateManager updateManager = new UpdateManager();

                _backgroundWorker = new BackgroundWorker();
                BackgroundWorkersObserver.Instance.RegisterWorker(_backgroundWorker);
                _backgroundWorker.DoWork += updateManager.DownloadUpdateFile;
                // Needed so CancelAsync works; e.Cancelled in the completion is true only if the
                // DoWork handler honours the pending cancellation and sets e.Cancel.
                _backgroundWorker.WorkerSupportsCancellation = true;
                _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DownloadUpdateFileCompleted);
                // The DoWork handler's result is read as the path of the downloaded file in
                // DownloadUpdateFileCompleted.
                _backgroundWorker.RunWorkerAsync(this);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Runs after the download worker finishes, whether it ended normally, with an error or
        /// cancelled. It restores the normal buttons first, then handles the cancelled, successful
        /// and failed outcomes in that order.
        /// </summary>
        private void DownloadUpdateFileCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorHandler.Instance.HandleErrorThrownInWorkerThread(MethodBase.GetCurrentMethod(), e);

            try
            {
                CancelUpdateVisibility = Visibility.Hidden;
                StartVisibility = Visibility.Visible;
                StartNowVisibility = Visibility.Visible;
                this.OkVisibility = Visibility.Visible;

                // Checked before e.Result is touched, because reading Result on a cancelled worker
                // throws InvalidOperationException.
                if (e.Cancelled)
                {
                    // Restores the status text and visibilities that were shown before the
                    // download started.
                    this.SetMainStatus();

                    MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel(TranslationHelper.TranslateText("UpdateViewModel.0008", "The Update was canceled. Please try again!"), "Warning");
                    messageDialogViewModel.ShowDialog();
                    return;
                }

                // e.Result is read only when Error is null, since reading it after a failed DoWork
                // rethrows the error. An error, a null result or an empty string all lead to the
                // failure branch below.
                String resultStr = e.Error == null ? Convert.ToString(e.Result) : null;
                // A non-empty path also has to point to an existing file to count as success.
                if (!String.IsNullOrEmpty(resultStr) && File.Exists(resultStr))
                {
                    ReportStatus(TranslationHelper.TranslateText("UpdateViewModel.0009", "Das Herunterladen der Komponenten wurde beendet."));

                    MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel(
                        TranslationHelper.TranslateText("UpdateViewModel.0010", "Die Anwendung wird nun beendet und die Aktualisierung wird gestartet. Bitte starten Sie die Anwendung nach der Aktualisierung manuell neu.")
                        , "Aktualisierung starten?"
                        , MessageDialogButtons.YesNo);

                    if (messageDialogViewModel.ShowDialog() == MessageDialogResult.Yes)
                    {

                        ProcessStartInfo startInfo = new ProcessStartInfo()
                        {
                            FileName = resultStr
                        };

                        try
                        {
                            // If Process.Start throws, ShutDown is skipped and the application
                            // stays open with the error reported.
                            Process.Start(startInfo);
                            ApplicationCloser.ShutDown();
                        }
                        catch (Exception ex)
                        {
                            ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
                        }
                    }
                    else
                    {
                        // Declining to install leaves the downloaded file in place and resets the
                        // dialog to its status after the lookup.
                        this.SetMainStatus();

                        MessageDialogViewModel mdvm = new MessageDialogViewModel(TranslationHelper.TranslateText("UpdateViewModel.0011", "The Update was canceled. Please try again!"), "Warning");
                        mdvm.ShowDialog();
                        return;
                    }
                }
                else
                {
                    // Reached for a worker error, an empty result, or a path with no file behind
                    // it.
                    ReportStatus(TranslationHelper.TranslateText("UpdateViewModel.0012", "Beim Herunterladen der Komponenten traten Fehler auf."));
                    MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel(TranslationHelper.TranslateText("UpdateViewModel.0013", "Die Komponenten zur Aktualisierung konnten nicht heruntergeladen werden. Bitte versuchen Sie es zu einem späteren Zeitpunkt erneut."), "Warnung");
                    messageDialogViewModel.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }


        #endregion

        #region *** CheckForUpdatesCommand ***

        public ICommand CheckForUpdatesCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteCheckForUpdatesCommand());
            }
        }

        internal void DoExecuteCheckForUpdatesCommand()
        {
            try
            {
                // Re-runs the regular lookup; the result replaces the shown info via the
                // UpdateInfo setter.
                GetUpdateInfo(false);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region *** CheckForLastFreeVersionCommand ***

        public ICommand CheckForLastFreeVersionCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteCheckForLastFreeVersionCommand());
            }
        }

        internal void DoExecuteCheckForLastFreeVersionCommand()
        {
            try
            {
                // Same lookup flow, but with the handler for the last free version.
                GetUpdateInfo(true);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        

        #endregion

        #region *** overwritten messages and methods ***

        /// <summary>
        /// No sub-views are shown by this dialog.
        /// </summary>
        public override void ShowSubViews(System.Windows.Controls.UserControl view)
        {
            
        }

        /// <summary>
        /// Leaves e.Cancel unchanged, so closing is never blocked here.
        /// </summary>
        public override void WindowIsClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion

        #region *** update Info ***

        /// <summary>
        /// Nothing else in this class assigns _updateInfo, so this setter is the way lookup results
        /// reach the dialog. The value is not compared first, so every assignment raises the
        /// notifications and rebuilds the status.
        /// </summary>
        public UpdateInfo UpdateInfo
        {
            get
            {
                return _updateInfo;
            }
            set
            {
                _updateInfo = value;
                InvokePropertyChanged("VersionOfUpdate");
                InvokePropertyChanged("VersionInfoText");
                InvokePropertyChanged("UpdateInfoUrl");
                
                this.SetMainStatus();
            }
        }

        /// <summary>
        /// Maps the update state to the main status and visibilities: no info means the service
        /// could not be reached and updates are collapsed; current means an up-to-date message and
        /// no start-now button; otherwise an update is offered. StartNowVisibility is reset to
        /// Visible first, so only the two current cases end with it collapsed.
        /// </summary>
        private void SetMainStatus()
        {
            this.StartNowVisibility = Visibility.Visible;

            if (_updateInfo != null)
            {
                if (_updateInfo.IsCurrent)
                {
                    // IsLastFreeVersion picks the wording only; both current branches set the same
                    // visibilities.
                    if (_updateInfo.IsLastFreeVersion)
                    {
                        ReportMainStatus(TranslationHelper.TranslateText("UpdateViewModel.0014", "No newer free version is available."));
                        this.StartNowVisibility = Visibility.Collapsed;
                        this.UpdatesVisibility = Visibility.Visible;
                    }
                    else
                    {
                        ReportMainStatus(TranslationHelper.TranslateText("UpdateViewModel.0015", "Your Programm is up to date."));
                        this.UpdatesVisibility = Visibility.Visible;
                        this.StartNowVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    ReportMainStatus(TranslationHelper.TranslateText("UpdateViewModel.0016", "An update is available!"));
                    this.UpdatesVisibility = Visibility.Visible;
                }
            }
            else
            {
                ReportMainStatus(TranslationHelper.TranslateText("UpdateViewModel.0017", "Can NOT connect to Update service. Please check your internet connection or try again later."));
                // StartNowVisibility stays Visible in this case, as set at the top of the method.
                this.UpdatesVisibility = Visibility.Collapsed;
            }
        }

        #endregion
    }
}
