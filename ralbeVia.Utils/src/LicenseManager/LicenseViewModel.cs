/*
 * Backs the license activation dialog: it shows the current license state, collects e-mail,
 * password and license key, and starts activation through LicenseManager. The constructor chooses
 * which admin-rights hint to show and builds the main status text from LicenseManager queries.
 * Bindable setters raise change notification only when the value changes. ProgressValue also swaps
 * the start and cancel controls, and the two admin hints exclude each other. Commands wrap link
 * opening, clipboard copy and admin restart, and send exceptions to ErrorHandler.
 * StartActivationCommand validates input, asks for confirmation, and passes an ActivationToken
 * plus this view model to LicenseManager.CallActivateLicense.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using ralbeVia.Utils.Security;

namespace ralbeVia.Utils.LicenseManager
{
    public class LicenseViewModel : PopUpDialogBaseViewModel
    {
        /// <summary>
        /// The cancel control stays hidden until ProgressValue is set above zero.
        /// </summary>
        private Visibility       _cancelActivationVisibility    = Visibility.Hidden;
        private Visibility       _licenseVisibility             = Visibility.Hidden;
        /// <summary>
        /// Both admin hints start collapsed, and the constructor makes at most one of them visible.
        /// </summary>
        private Visibility       _notAdminVisibility            = Visibility.Collapsed;
        private Visibility       _needAdminRightsVisibility     = Visibility.Collapsed;
        private string           _mainStatusText;
        private string           _statusText;
        private int              _progressValue;
        private int              _progressMaximum;
        /// <summary>
        /// Left at the enum default, Visibility.Visible, so the start control shows before any
        /// progress is set.
        /// </summary>
        private Visibility       _startVisibility;
        private string           _eMail;
        private string           _password;
        private string           _licenseKey;
        private string           _errorInfoText;

        // ____________________________________________________________

        public LicenseViewModel()
            : base()
        {
            // Without write access to the programs folder, the user sees one of two hints. The
            // need-admin hint appears when the current license was created as admin, and the plain
            // not-admin hint appears otherwise. With write access, both hints stay collapsed.
            if (UserAccessControlHelper.ApplicationCanWrightToProgrammsFolder() == false)
            {
                if (LicenseManager.Instance.CurrentLicenseWasCreatedAsAdmin() == true)
                {
                    this.NeedAdminRightsVisibility = Visibility.Visible;
                }
                else
                {
                    this.NotAdminVisibility = Visibility.Visible;
                }
            }

            // With no valid license, the main text is a single notice. Otherwise it lists the
            // license details followed by a line about a test or a paid license.
            if (LicenseManager.Instance.IsLiveLicensValid() == false)
            {
                this.MainStatusText = TranslationHelper.TranslateText("LicenseViewModel.0001", "No license is activated right now");
            }
            else
            {
                LicenseInfoToken licenseInfo = LicenseManager.Instance.GetLicenseInfo();
                string info = string.Empty;

                // If the license is valid but GetLicenseInfo returns null, info stays empty, so
                // the text holds only the appended test or warning line, which starts with a
                // newline.
                if (licenseInfo != null)
                {
                    // The translated template uses {0} as a line break. Key K, mail M and expiry X
                    // give four lines: the heading, "License key: K", "EMail: M" and "Expires: X".
                    info = string.Format(
                        TranslationHelper.TranslateText("LicenseViewModel.0002", "The following license is activated right now:{0}License key: {1}{0}EMail: {2}{0}Expires: {3}{0}"),
                        Environment.NewLine,
                        licenseInfo.LicenseKey,
                        licenseInfo.EMail,
                        licenseInfo.ExpiresText);
                }

                // test license
                if (LicenseManager.Instance.IsTestLicense() == true)
                {
                    // A free evaluation license can be replaced without loss, so it gets only a
                    // note.
                    info += string.Format(TranslationHelper.TranslateText("LicenseViewModel.0003", "{0}(This license is a free evaluation license)"), Environment.NewLine);
                }
                else
                {
                    // For a paid license, the user is warned that activating a new one drops it.
                    info += string.Format(TranslationHelper.TranslateText("LicenseViewModel.0004", "{0}Warning: If you activate a new license the current license is lost."), Environment.NewLine);
                }

                this.MainStatusText = info;
            }
        }



        // ____________________________________________________________

        public string LicenseKey 
        { 
            get 
            { 
                return _licenseKey; 
            } 
            set 
            { 
                // Comparing before assigning means that setting the same value raises no
                // PropertyChanged. The same pattern is used in every setter below.
                if (_licenseKey != value) 
                { 
                    _licenseKey = value; 
                    InvokePropertyChanged("LicenseKey"); 
                }
            } 
        }

        public string EMail 
        { 
            get 
            { 
                return _eMail; 
            } 
            set 
            { 
                if (_eMail != value) 
                { 
                    _eMail = value; 
                    InvokePropertyChanged("EMail"); 
                }
            } 
        }

        public string Password 
        { 
            get 
            { 
                return _password; 
            } 
            set 
            { 
                if (_password != value) 
                { 
                    _password = value; 
                    InvokePropertyChanged("Password"); 
                }
            } 
        }

        /// <summary>
        /// Changes only the text and leaves progress and the OK button untouched, unlike SetStatus.
        /// </summary>
        public void ReportStatus(string text)
        {
            StatusText = text;
        }

        /// <summary>
        /// Zero progress, the default, means idle. SetStatus(text) makes OK visible and, when
        /// progress was non-zero, shows start and hides cancel through the ProgressValue setter.
        /// SetStatus(text, 10) hides start, shows cancel and leaves OK as it was.
        /// </summary>
        public void SetStatus(string statusText, int progressValue = 0)
        {
            this.StatusText = statusText;
            this.ProgressValue = progressValue;

            // OK is only ever made visible here. Hiding it is the caller's job, as StartActivation
            // does before reporting progress.
            if (progressValue == 0)
            {
                this.OkVisibility = Visibility.Visible;
            }
        }

        public string StatusText 
        { 
            get 
            { 
                return _statusText; 
            } 
            set 
            { 
                if (_statusText != value) 
                { 
                    _statusText = value; 
                    InvokePropertyChanged("StatusText"); 
                }
            } 
        }

        public string MainStatusText 
        { 
            get 
            { 
                return _mainStatusText; 
            } 
            set 
            { 
                if (_mainStatusText != value) 
                { 
                    _mainStatusText = value; 
                    InvokePropertyChanged("MainStatusText"); 
                }
            } 
        }

        public string ErrorInfoText 
        { 
            get 
            { 
                return _errorInfoText; 
            } 
            set 
            { 
                if (_errorInfoText != value) 
                { 
                    _errorInfoText = value; 
                    InvokePropertyChanged("ErrorInfoText"); 
                }
            } 
        }

        public int ProgressValue 
        { 
            get 
            { 
                return _progressValue; 
            } 
            set 
            { 
                if (_progressValue != value) 
                { 

                    _progressValue = value; 

                    // Values of zero or below both count as idle: start shown, cancel hidden.
                    // Because the block only runs on a change, setting 0 when already 0 does not
                    // reapply these visibilities.
                    if (_progressValue <= 0)
                    {
                        this.StartVisibility = Visibility.Visible;
                        this.CancelActivationVisibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.StartVisibility = Visibility.Hidden;
                        this.CancelActivationVisibility = Visibility.Visible;
                    }

                    // Raised after the dependent visibilities are updated, so bindings that react
                    // see consistent control states.
                    InvokePropertyChanged("ProgressValue"); 
                }
            } 
        }

        public int ProgressMaximum 
        { 
            get 
            { 
                return _progressMaximum; 
            } 
            set 
            { 
                if (_progressMaximum != value) 
                { 
                    _progressMaximum = value; 
                    InvokePropertyChanged("ProgressMaximum"); 
                }
            } 
        }

        public Visibility CancelActivationVisibility 
        { 
            get 
            { 
                return _cancelActivationVisibility; 
            } 
            set 
            { 
                if (_cancelActivationVisibility != value) 
                { 
                    _cancelActivationVisibility = value; 
                    InvokePropertyChanged("CancelActivationVisibility"); 
                }
            } 
        }

        public Visibility StartVisibility 
        { 
            get 
            { 
                return _startVisibility; 
            } 
            set 
            { 
                if (_startVisibility != value) 
                { 
                    _startVisibility = value; 
                    InvokePropertyChanged("StartVisibility"); 
                }
            } 
        }

        public Visibility LicenseVisibility 
        { 
            get 
            { 
                return _licenseVisibility; 
            } 
            set 
            { 
                if (_licenseVisibility != value) 
                { 
                    _licenseVisibility = value; 
                    InvokePropertyChanged("LicenseVisibility"); 
                }
            } 
        }

        public Visibility NeedAdminRightsVisibility
        {
            get
            {
                return _needAdminRightsVisibility;
            }
            set
            {
                if (_needAdminRightsVisibility != value)
                {
                    // Showing this hint first collapses the other one. The other setter then does
                    // no further work, because the value it receives is Collapsed, so the two
                    // setters never call each other in a loop.
                    if(value == Visibility.Visible ) this.NotAdminVisibility = Visibility.Collapsed;
                    _needAdminRightsVisibility = value;
                    InvokePropertyChanged("NeedAdminRightsVisibility");
                }
            }
        }


        public Visibility NotAdminVisibility
        {
            get
            {
                return _notAdminVisibility;
            }
            set
            {
                if (_notAdminVisibility != value)
                {
                    // Mirrors NeedAdminRightsVisibility: showing this hint collapses the
                    // need-admin hint first.
                    if (value == Visibility.Visible) this.NeedAdminRightsVisibility = Visibility.Collapsed;
                    _notAdminVisibility = value;
                    InvokePropertyChanged("NotAdminVisibility");
                }
            }
        }
        // ____________________________________________________________

        public ICommand CancelActivationCommand
        {
            get
            {
                // Each read creates a new RelayCommand that calls the matching DoExecute method.
                // The same shape is used by every command property here.
                return new RelayCommand(param => { DoExecuteCancelActivationCommand(); });
            }
        }

        internal void DoExecuteCancelActivationCommand()
        {
        }

        // ____________________________________________________________

        public ICommand CopyLicenseKeyCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteCopyLicenseKeyCommand(); });
            }
        }

        internal void DoExecuteCopyLicenseKeyCommand()
        {
            try
            {
                // Does nothing when there is no license info or the key is blank. The clipboard is
                // cleared only when a key is about to replace its contents.
                LicenseInfoToken lic  = LicenseManager.Instance.GetLicenseInfo();
                if (lic == null) return;
                if (string.IsNullOrWhiteSpace(lic.LicenseKey) == true) return;

                Clipboard.Clear();
                Clipboard.SetText(lic.LicenseKey);
            }
            catch (Exception ex)
            {
                // Clipboard failures go to ErrorHandler along with the current method, instead of
                // escaping the command.
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        // ____________________________________________________________

        public ICommand ForgotPasswordCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteForgotPasswordCommand(); });
            }
        }

        internal void DoExecuteForgotPasswordCommand()
        {
            try
            {
                LicenseLinkOpener.Instance.OpenLinkTo_ForgotPassword();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        // ____________________________________________________________

        public ICommand BuyNowCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteBuyNowCommand(); });
            }
        }

        internal void DoExecuteBuyNowCommand()
        {
            try
            {
                // For a paid license (no test phase or test license), the upgrade page for the
                // current key opens. Otherwise the basket page for the product opens.
                if (LicenseManager.Instance.IsTestPhaseOrTestLicense() == false)
                {
                    LicenseLinkOpener.Instance.OpenLinkTo_UpgardeLicenseKey();
                }
                else
                {
                    LicenseLinkOpener.Instance.OpenLinkTo_BuyLicenseKey();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        // ____________________________________________________________

        public ICommand ViewLicensesOnlineCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteViewLicensesOnlineCommand(); });
            }
        }

        internal void DoExecuteViewLicensesOnlineCommand()
        {
            try
            {
                LicenseLinkOpener.Instance.OpenLinkTo_ManageLicenses();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        // ____________________________________________________________

        public ICommand RestartInAdminModeCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteRestartInAdminModeCommand(); });
            }
        }

        internal void DoExecuteRestartInAdminModeCommand()
        {
            try
            {
                // Errors from the restart attempt are handled below like those of the other
                // commands.
                UserAccessControlHelper.RestartAsAdmin();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        // ____________________________________________________________

        public ICommand StartActivationCommand
        {
            get
            {
                return new RelayCommand(param => { DoExecuteStartActivationCommand(); });
            }
        }

        internal void DoExecuteStartActivationCommand()
        {
            try
            {
                // Cleared first so that an error from an earlier attempt does not stay visible.
                this.ErrorInfoText = string.Empty;

                // Checks run in the order e-mail, password, key. The first null or empty one shows
                // a dialog and stops; whitespace-only input passes.
                if (string.IsNullOrEmpty(_eMail))
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("LicenseViewModel.0005", "Please enter a valid E-Mail-Address")).ShowDialog();
                    return;
                }
                if (string.IsNullOrEmpty(_password))
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("LicenseViewModel.0006", "Please enter your password")).ShowDialog();
                    return; 
                }
                if (string.IsNullOrEmpty(_licenseKey))
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("LicenseViewModel.0007", "Please enter your license key.")).ShowDialog();
                    return; 
                }

                // --- test admin permissions ----
                if (UserAccessControlHelper.ApplicationCanWrightToProgrammsFolder() == false && LicenseManager.Instance.CurrentLicenseWasCreatedAsAdmin() == true)
                {
                    new MessageDialogViewModel(string.Format(
                        TranslationHelper.TranslateText(
                        "LicenseViewModel.0010",
                        "You have a current activated license witch was created with admin rights.{0}{0}To activate a new license you need admin rights again.{0}{0}Please restart the Application as Admin with clicking the Button 'Restart in Admin Mode now'."),
                        Environment.NewLine)).ShowDialog();

                    return;        
                }

                // ---- confirm ----
                if (LicenseManager.Instance.IsTestPhaseOrTestLicense() == false)
                {
                    if (new MessageDialogViewModel(string.Format(TranslationHelper.TranslateText(
                        "LicenseViewModel.0008", 
                        "You have a current activated license.{0}{0}If you activate a new license the current license is LOST and will NOT be refunded!!!{0}{0}Do you really want to activate a new license now?"),
                        Environment.NewLine), MessageDialogButtons.YesNo).ShowDialog() != MessageDialogResult.Yes)
                    {
                        return;
                    }
                }

                // ---- do ----

                this.OkVisibility = Visibility.Collapsed;
                // OK is collapsed just before this. Progress 10 is non-zero, so OK stays collapsed
                // while the ProgressValue setter hides start and shows cancel.
                this.SetStatus(TranslationHelper.TranslateText("LicenseViewModel.0009", "Activating your license..."), 10);
                // Built from the backing fields, which hold the same values as the bound
                // properties checked above.
                ActivationToken activationToken = new ActivationToken(_eMail, _password, _licenseKey);
                // LicenseManager receives this view model as well as the token. SetStatus with its
                // default zero progress is the shown way to restore the OK and start controls
                // afterwards.
                LicenseManager.Instance.CallActivateLicense(activationToken, this);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by CallActivateLicense, goes to
                // ErrorHandler. The status and controls stay as they were set at the failure
                // point.
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        public override void ShowSubViews(UserControl view) 
        {

        }

        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {

        }
    }
}
