/*
 * Runs the license and update notices shown in the main window's _notificationRegion grid. On
 * construction it checks the license, blocking the main UI with a message when the test phase or
 * license has ended, or showing a countdown when it is close. It then starts an asynchronous
 * update check whose callbacks add an update notice and refresh the special-offer texts. Both
 * notices share the region: CheckLicense clears the whole region first, and a successful update
 * check adds its notice only when the region is empty. Commands from the notice controls open the
 * license or update dialogs, open purchase links or close notices, and closing a blocking notice
 * shuts the application down.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ApplicationInfo;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.LicenseManager;
using ralbeVia.Utils.UpdateService;
using ralbeVia.Utils.Updater;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels
{
    internal class NotificationViewModel : ViewModelBase
    {
        #region private vars

        /// <summary>
        /// Main window view model. It supplies the View that holds the notification region and the
        /// BlockUi/UnBlockUi switches.
        /// </summary>
        private readonly MainViewModel _parent;
        private string _buyNowButtonText;
        /// <summary>
        /// Set by BlockUI and never reset in this class. Once set, closing the license notice shuts
        /// the application down.
        /// </summary>
        private bool _closePorgramm;
        /// <summary>
        /// Cached from LicenseManager by CheckLicense and read by the offer texts, the button text
        /// and the free-key link.
        /// </summary>
        private bool _isTestLicence;
        private bool _isTestPhase;
        /// <summary>
        /// Cached license notice control. The countdown path reuses it, and the message path
        /// replaces it.
        /// </summary>
        private UserControl _licenceNotifyView;
        private string _licenseNotificationText;
        /// <summary>
        /// Last update-check result. It is null before the check completes, after an
        /// invalid-license result or when the check returned null, and every offer property then
        /// falls back to empty or hidden.
        /// </summary>
        private UpdateInfo _updateInfo;
        private string _updateNotificationText;
        private UserControl _updateNotifyView;

        #endregion

        /// <summary>
        /// Order matters: the license check clears the region and may block before the update check
        /// starts, and an update notice is later added only to an otherwise empty region.
        /// </summary>
        public NotificationViewModel(MainViewModel parent)
        {
            _buyNowButtonText =
                TranslationHelper.TranslateText("NotificationViewModel.0001",
                                                "Buy Now");
            _parent = parent;
            CheckLicense();
            CheckForUpdates();
        }

        #region public props

        /// <summary>
        /// Collapses the free-key link for users already on a test license.
        /// </summary>
        public Visibility GetFreeLicenceKeyVisibility
        {
            get
            {
                if(_isTestLicence)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string BuyNowButtonText
        {
            get { return _buyNowButtonText; }
            set
            {
                if (_buyNowButtonText != value)
                {
                    _buyNowButtonText = value;
                    InvokePropertyChanged("BuyNowButtonText");
                }
            }
        }

        public string UpdateNotificationText
        {
            get { return _updateNotificationText; }
            set
            {
                if (_updateNotificationText != value)
                {
                    _updateNotificationText = value;
                    InvokePropertyChanged("UpdateNotificationText");
                }
            }
        }

        public string LicenseNotificationText
        {
            get { return _licenseNotificationText; }
            set
            {
                if (_licenseNotificationText != value)
                {
                    _licenseNotificationText = value;
                    InvokePropertyChanged("LicenseNotificationText");
                }
            }
        }

        /// <summary>
        /// Test users see the full-license special price, and licensed users see the upgrade
        /// special price. The format "0.00 EUR" turns 19.9 into 19.90 EUR, using the current
        /// culture's decimal separator.
        /// </summary>
        public string OfferSpecialPriceText
        {
            get
            {
                if (_updateInfo == null)
                {
                    return string.Empty;
                }
                if(_isTestPhase || _isTestLicence)
                {
                    return _updateInfo.SpecialPrice.ToString("0.00 EUR");
                }
                return _updateInfo.SpecialUpgradePrice.ToString("0.00 EUR");
            }
        }

        /// <summary>
        /// Same choice as OfferSpecialPriceText, but showing the regular price instead of the
        /// special one.
        /// </summary>
        public string OfferOrgPriceText
        {
            get
            {
                if (_updateInfo == null)
                {
                    return string.Empty;
                }
                if (_isTestPhase || _isTestLicence)
                {
                    return _updateInfo.OrgPrice.ToString("0.00 EUR");
                }
                return _updateInfo.OrgUpgradePrice.ToString("0.00 EUR");
            }
        }

        /// <summary>
        /// Hidden when there is no result or version, or when a full license already covers the
        /// update's major version (for example licensed major 3 and update 3.2). Also hidden when
        /// either special price is zero or negative. Test users are not held back by the version
        /// rule. VersionOfUpdate must parse as a Version here.
        /// </summary>
        public Visibility OfferVisibility
        {
            get
            {
                if (_updateInfo == null)
                {
                    return Visibility.Hidden;
                }
                if (_updateInfo.VersionOfUpdate == null)
                {
                    return Visibility.Hidden;
                }
                if (LicenseManager.Instance.GetLicenseInfo() != null)
                {
                    var updateVersion = new Version(_updateInfo.VersionOfUpdate);
                    if (updateVersion.Major <=
                        LicenseManager.Instance.GetLicenseInfo().MajorVersion &&
                        
                    !LicenseManager.Instance.IsTestPhaseOrTestLicense())
                    {
                        return Visibility.Hidden;
                    }
                }
                if(_updateInfo.SpecialPrice <= 0 ||
                    _updateInfo.SpecialUpgradePrice <= 0)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// {0:d} formats the chosen end date as a short date in the current culture. The two keys
        /// share the same default text.
        /// </summary>
        public string OfferEndsText
        {
            get
            {
                if (_updateInfo == null)
                {
                    return string.Empty;
                }
                if(_isTestPhase || _isTestLicence)
                {
                    return string.Format(
                        TranslationHelper.TranslateText(
                            "NotificationViewModel.0010",
                            "- Offer valid till {0:d}!"),
                        _updateInfo.SpecialPriceEndDate);
                }
                return string.Format(
                        TranslationHelper.TranslateText(
                            "NotificationViewModel.0011",
                            "- Offer valid till {0:d}!"),
                        _updateInfo.SpecialUpgradePriceEndDate);
            }
        }

        /// <summary>
        /// Lead-in text shown before the price: a licence key offer for test users, an upgrade
        /// offer for licensed users.
        /// </summary>
        public string OfferText
        {
            get
            {
                if (_updateInfo == null)
                {
                    return string.Empty;
                }
                if(_isTestPhase || _isTestLicence)
                {
                    return TranslationHelper.TranslateText(
                        "NotificationViewModel.0012",
                        "Special Offer! Get a licence key for only");
                }
                return TranslationHelper.TranslateText(
                    "NotificationViewModel.0013",
                    "Special Offer! Get an upgrade for only");
            }
        }

        /// <summary>
        /// Each command property builds a new RelayCommand on every read, with no CanExecute check.
        /// </summary>
        public ICommand ShowUpdateDetailsCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteShowUpdateDetailsCommand());
            }
        }

        public ICommand GetFreeLicenseKeyCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteGetFreeLicenseKeyCommand());
            }
        }

        public ICommand ShowActivateCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteShowActivateCommand());
            }
        }

        public ICommand RemindMeLaterCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteRemindMeLaterCommand());
            }
        }

        public ICommand LicenseNotificationCloseCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteLicenseNotificationCloseCommand());
            }
        }

        public ICommand BuyNowCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteBuyNowCommand());
            }
        }

        #endregion

        #region License functions

        /// <summary>
        /// Returns false whenever it blocks or shows a notice, and true when it only unblocks. In
        /// the test phase, 0 or fewer days left blocks; otherwise a countdown shows and the UI is
        /// unblocked. For a keyed license, an invalid key or 0 days blocks, and 1 to 24 days shows
        /// a warning and unblocks. For example, 10 days gives the warning and false, while 30 days
        /// gives true.
        /// </summary>
        private bool CheckLicense()
        {
            // Clearing first removes any license or update notice, so each run starts from an
            // empty region.
            CloseAllNotifications();
            _isTestPhase = LicenseManager.Instance.IsTestPhase();
            _isTestLicence = LicenseManager.Instance.IsTestLicense();
            if (LicenseManager.Instance.IsTestPhase())
            {
                int daysLeft =
                    LicenseManager.Instance.GetDaysLeftForTestPhase();
                if (daysLeft <= 0)
                {
                    // The inner call's result serves as the default text for the outer key.
                    BlockUI(
                        TranslationHelper.TranslateText(
                            "NotificationViewModel.0002",
                            TranslationHelper.TranslateText(
                                "NotificationViewModel.0018", "Your test phase is over! " +
                                "Please buy a license. It's probably cheaper than you think...")));
                    return false;
                }
                DisplayLicenseNotification(daysLeft);
                UnblockUI();
                return false;
            }
            if(!LicenseManager.Instance.ValidateKeyLicense())
            {
                BlockUI(
                    TranslationHelper.TranslateText(
                        "NotificationViewModel.0003", "Your license is expired!"));
                return false;
            }
            int daysLeftUntilExpiration =
                LicenseManager.Instance.GetDaysLeftUntilExpiration();
            if(daysLeftUntilExpiration == 0)
            {
                BlockUI(
                    TranslationHelper.TranslateText(
                        "NotificationViewModel.0004", "Your license is expired!"));
                return false;
            }
            if(daysLeftUntilExpiration < 25 && daysLeftUntilExpiration >= 0)
            {
                DisplayLicenseNotification(daysLeftUntilExpiration);
                UnblockUI();
                return false;
            }
            UnblockUI();
            return true;
        }

        /// <summary>
        /// Countdown notice. The cached control is added only if absent, so repeated checks do not
        /// stack it. The button reads Buy Now for a test phase or test license and Extend Now for a
        /// full license, and the day count picks the singular or plural text.
        /// </summary>
        private void DisplayLicenseNotification(int daysLeft)
        {
            Grid region =
                RegionManager.GetRegion(_parent.View, "_notificationRegion");
            if(_licenceNotifyView == null)
            {
                _licenceNotifyView = ViewFactory.CreateView(new LicenseNotificationControl(),
                                                            this);
            }
            if(!region.Children.Contains(_licenceNotifyView))
            {
                region.Children.Add(_licenceNotifyView);
            }
            if(_isTestPhase)
            {
                BuyNowButtonText =
                    TranslationHelper.TranslateText(
                        "NotificationViewModel.0005", "Buy Now");
                if(daysLeft == 1)
                {
                    LicenseNotificationText =
                        string.Format(
                            TranslationHelper.TranslateText(
                                "NotificationViewModel.0022", 
                                "Your test phase is running for 1 day."));    
                }
                else
                {
                    LicenseNotificationText =
                        string.Format(
                            TranslationHelper.TranslateText(
                                "NotificationViewModel.0006", 
                                "Your test phase is running for {0} days."),
                            daysLeft);    
                }
                
            }
            else
            {
                if (_isTestLicence)
                {
                    BuyNowButtonText =
                        TranslationHelper.TranslateText(
                            "NotificationViewModel.0005", "Buy Now");
                }
                else
                {
                    BuyNowButtonText =
                        TranslationHelper.TranslateText(
                            "NotificationViewModel.0007", "Extend Now");
                }
                if(daysLeft == 1)
                {
                    LicenseNotificationText =
                        string.Format(
                            TranslationHelper.TranslateText(
                                "NotificationViewModel.0023", 
                                "Warning: Your license expires in one day."), daysLeft);
                }
                else
                {
                    LicenseNotificationText =
                        string.Format(
                            TranslationHelper.TranslateText(
                                "NotificationViewModel.0008", 
                                "Warning: Your license expires in {0} days."), daysLeft);
                }
            }
            // Refreshes the free-key link, since CheckLicense may have changed _isTestLicence.
            InvokePropertyChanged("GetFreeLicenceKeyVisibility");
        }

        /// <summary>
        /// Blocking-message notice. It always builds a new control and replaces the cached one;
        /// callers reach it through BlockUI after CheckLicense has cleared the region.
        /// </summary>
        private void DisplayLicenseNotification(string message)
        {
            Grid
                region =
                    RegionManager.GetRegion(_parent.View, "_notificationRegion");
            _licenceNotifyView = ViewFactory.CreateView(new LicenseNotificationControl(),
                                                            this);
            region.Children.Add(_licenceNotifyView);
            LicenseNotificationText = message;
        }

        /// <summary>
        /// Shows the message, marks the program for shutdown when the notice is closed, and blocks
        /// the main window's UI.
        /// </summary>
        private void BlockUI(string message)
        {
            DisplayLicenseNotification(message);
            _closePorgramm = true;
            _parent.BlockUi();
        }

        private void UnblockUI()
        {
            _parent.UnBlockUi();
        }

        #endregion

        #region Update checking functions

        /// <summary>
        /// Starts an asynchronous check only when UpdateManager reports one is due. Results arrive
        /// in CheckForUpdatesCompleted or CheckForUpdatesErrorHandler.
        /// </summary>
        private void CheckForUpdates()
        {
            var updateMgr = new UpdateManager();
            if(updateMgr.NeedsChecking())
            {
                updateMgr.CheckIfUpdatesAreExistingAsync(
                    CheckForUpdatesCompleted,
                    CheckForUpdatesErrorHandler);
            }
        }

        /// <summary>
        /// Adds an update notice carrying the error text without checking whether the region
        /// already holds a notice. errMsg fills the {0} placeholder.
        /// </summary>
        private void CheckForUpdatesErrorHandler(string errMsg)
        {
            Grid
                region =
                    RegionManager.GetRegion(_parent.View, "_notificationRegion");
            _updateNotifyView = ViewFactory.CreateView(new UpdateNotificationControl(),
                                                            this);
            region.Children.Add(_updateNotifyView);
            UpdateNotificationText =
                string.Format(
                    TranslationHelper.TranslateText("NotificationViewModel.0009",
                        TranslationHelper.TranslateText("NotificationViewModel.0019",
                                                        "DraraRia can not look for updates. " +
                                                        "Please check your Internet Connection and your firewall settings. "+
                            "Following Error occured: {0}")), errMsg);
        }

        /// <summary>
        /// Stores the result and shows an update notice when the reported version is not current
        /// and differs from the running one. It then refreshes all offer bindings and, last,
        /// re-runs the license check if the result flags the license as invalid.
        /// </summary>
        private void CheckForUpdatesCompleted(UpdateInfo updateInfo)
        {
            _updateInfo = updateInfo;
            if (updateInfo != null)
            {
                if (updateInfo.VersionOfUpdate != null)
                {
                    if (!updateInfo.IsCurrent)
                    {
                        var onlineVersion = new Version(_updateInfo.VersionOfUpdate);
                        if (!onlineVersion.Equals(ApplicationInfos.GetVersion()))
                        {
                            Grid region = RegionManager.GetRegion(_parent.View,
                                                                  "_notificationRegion");
                            // Only when the region is empty, so a license notice already shown
                            // keeps priority over the update notice.
                            if (region.Children.Count == 0)
                            {
                                _updateNotifyView = ViewFactory.CreateView(new UpdateNotificationControl(),
                                                            this);
                                region.Children.Add(_updateNotifyView);
                                LicenseInfoToken licenseInfo = 
                                    LicenseManager.Instance.GetLicenseInfo();
                                // The update counts as free when its major version is within the
                                // licensed major, for example licensed 2 and update 2.5. Missing
                                // license info or a higher major gives the plain new-version text.
                                if (licenseInfo != null &&
                                    onlineVersion.Major <=
                                    licenseInfo.MajorVersion)
                                {
                                    UpdateNotificationText =
                                        TranslationHelper.TranslateText(
                                            "NotificationViewModel.0014",
                                            TranslationHelper.TranslateText(
                                                "NotificationViewModel.0020",
                                                "A free new Version is available!"));
                                }
                                else
                                {
                                    UpdateNotificationText =
                                        TranslationHelper.TranslateText(
                                            "NotificationViewModel.0015",
                                            TranslationHelper.TranslateText(
                                                "NotificationViewModel.0021",
                                                "A new Version is available!"));
                                }
                            }
                        }
                    }
                }
            }
            // Raised for every result, null included, so the offer bindings pick up new or cleared
            // values.
            InvokePropertyChanged("OfferVisibility");
            InvokePropertyChanged("OfferText");
            InvokePropertyChanged("OfferSpecialPriceText");
            InvokePropertyChanged("OfferOrgPriceText");
            InvokePropertyChanged("OfferEndsText");
            if(_updateInfo != null)
            {
                // Dropping the result makes later reads of the offer properties return empty or
                // hidden. CheckLicense then clears the notification region, update notice
                // included.
                if(_updateInfo.LicenseIsInvalid)
                {
                    _updateInfo = null;
                    CheckLicense();
                }
            }
        }

        #endregion
        
        #region Implementation of abstracts

        /// <summary>
        /// Empty: this view model fills the main window's region itself rather than sub-regions of
        /// a view.
        /// </summary>
        public override void ShowSubViews(UserControl view)
        {
            
        }
        
        #endregion

        #region Implementation of commands

        /// <summary>
        /// Opens the update dialog modally with only a Close button. When it closes, all notices
        /// are cleared.
        /// </summary>
        internal void DoExecuteShowUpdateDetailsCommand()
        {
            try
            {
                var updateVM = new UpdateViewModel();
                UserControl updateView = ViewFactory.CreateView(new UpdateView(), updateVM);
                updateVM.OkText = TranslationHelper.TranslateText("NotificationViewModel.0016", "Close");
                updateVM.CancelVisibility = Visibility.Collapsed;
                var popUp = new PopUpDialogShellView(updateVM, updateView);
                popUp.Closed += updateWindow_Closed;
                popUp.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        internal void DoExecuteGetFreeLicenseKeyCommand()
        {
            try
            {
                LicenseLinkOpener.Instance.OpenLinkTo_GetFreeLicense();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Opens the license dialog modally with only a Close button. Its Closed handler checks the
        /// license again.
        /// </summary>
        internal void DoExecuteShowActivateCommand()
        {
            try
            {
                var licenseVM = new LicenseViewModel();
                UserControl licenseView = ViewFactory.CreateView(new LicenseView(), licenseVM);
                licenseVM.OkText = TranslationHelper.TranslateText(
                    "NotificationViewModel.0017",
                    "Close");
                licenseVM.CancelVisibility = Visibility.Collapsed;
                var popUp = new PopUpDialogShellView(licenseVM, licenseView);
                popUp.Closed += activateLicenseWindow_Closed;
                popUp.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// If the license now passes fully, the license notice is dropped, the license is checked
        /// again and an update check starts. Otherwise the first CheckLicense has already rebuilt
        /// the matching notice or block.
        /// </summary>
        private void activateLicenseWindow_Closed(object sender,
                                                  EventArgs e)
        {
            if (CheckLicense())
            {
                CloseLicenseNotification();
                CheckLicense();
                CheckForUpdates();
            }
        }

        /// <summary>
        /// Closing the update dialog clears every notice in the region, the license notice
        /// included.
        /// </summary>
        private void updateWindow_Closed(object sender, EventArgs e)
        {
            CloseAllNotifications();
        }

        /// <summary>
        /// Tolerates a missing region and clears license and update notices alike.
        /// </summary>
        private void CloseAllNotifications()
        {
            Grid region =
                RegionManager.GetRegion(_parent.View, "_notificationRegion");
            if(region != null)
            {
                region.Children.Clear();
            }


        }
        /// <summary>
        /// Removes only the update notice, leaving a license notice in place.
        /// </summary>
        private void CloseUpdateNotification()
        {
            if(_updateNotifyView != null)
            {
                Grid
                    region =
                        RegionManager.GetRegion(_parent.View,
                                                "_notificationRegion");
                if(region != null)
                {
                    if (region.Children.Contains(_updateNotifyView))
                    {
                        region.Children.Remove(_updateNotifyView);
                    }
                }
            }
        }
        private void CloseLicenseNotification()
        {
            if (_licenceNotifyView != null)
            {
                Grid
                    region =
                        RegionManager.GetRegion(_parent.View,
                                                "_notificationRegion");
                if (region != null)
                {
                    if (region.Children.Contains(_licenceNotifyView))
                    {
                        region.Children.Remove(_licenceNotifyView);
                    }
                }
            }
        }

        /// <summary>
        /// Records a next check date through UpdateManager and hides only the update notice.
        /// </summary>
        private void DoExecuteRemindMeLaterCommand()
        {
            try
            {
                var updater = new UpdateManager();
                updater.SetNextCheckDate();
                CloseUpdateNotification();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Hides the license notice. After a block, the application shuts down instead of staying
        /// open blocked.
        /// </summary>
        private void DoExecuteLicenseNotificationCloseCommand()
        {
            try
            {
                CloseLicenseNotification();
                if (_closePorgramm)
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Users in a test phase or on a test license get the buy link; full license holders get
        /// the upgrade link.
        /// </summary>
        private void DoExecuteBuyNowCommand()
        {
            try
            {
                if (LicenseManager.Instance.IsTestPhaseOrTestLicense())
                {
                    LicenseLinkOpener.Instance.OpenLinkTo_BuyLicenseKey();
                }
                else
                {
                    LicenseLinkOpener.Instance.OpenLinkTo_UpgardeLicenseKey();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }
        #endregion
    }
}
