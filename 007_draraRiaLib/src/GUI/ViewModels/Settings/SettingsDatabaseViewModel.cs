/*
 * Settings of the open database: its name, and its password, which is entered twice and set or
 * removed on the file the context factory has open. Afterwards the program works on the file with
 * its new password.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer.BOL;
using draraRia.Lib.BOL;

namespace draraRia.Lib.GUI.ViewModels.Settings
{
    internal class SettingsDatabaseViewModel : ViewModelBase
    {
        private readonly MainViewModel _mainViewModel;
        private readonly SettingsViewModel _parent;
        private string _password = string.Empty;
        private string _passwordRepeat = string.Empty;

        public SettingsDatabaseViewModel(MainViewModel mainViewModel, SettingsViewModel parent)
        {
            _mainViewModel = mainViewModel;
            _parent = parent;
        }

        public string DatabaseName
        {
            get { return DbManager.GetDatabaseName(_mainViewModel.Context); }
            set
            {
                try
                {
                    DbManager.SetDatabaseName(_mainViewModel.Context, value);
                    _mainViewModel.SetRecentDatabasesList(ContextFactory.CurrentDBFileName);
                    InvokePropertyChanged("DatabaseName");
                }
                catch (Exception ex)
                {
                    ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
                }
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    InvokePropertyChanged("Password");
                }
            }
        }

        public string PasswordRepeat
        {
            get { return _passwordRepeat; }
            set
            {
                if (_passwordRepeat != value)
                {
                    _passwordRepeat = value;
                    InvokePropertyChanged("PasswordRepeat");
                }
            }
        }

        public ICommand SetPasswordCommand
        {
            get { return new RelayCommand(param => DoExecuteSetPasswordCommand()); }
        }

        public ICommand RemovePasswordCommand
        {
            get { return new RelayCommand(param => DoExecuteRemovePasswordCommand()); }
        }

        public override void ShowSubViews(UserControl view)
        {
        }

        private void DoExecuteSetPasswordCommand()
        {
            try
            {
                if (string.IsNullOrEmpty(Password))
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("SettingsDatabaseViewModel.0001", "Please enter a password.")).ShowDialog();
                    return;
                }
                if (Password != PasswordRepeat)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("SettingsDatabaseViewModel.0002", "The two passwords are not the same.")).ShowDialog();
                    return;
                }
                if (ChangePassword(Password))
                    new MessageDialogViewModel(TranslationHelper.TranslateText("SettingsDatabaseViewModel.0003", "The password of the database was set.")).ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        private void DoExecuteRemovePasswordCommand()
        {
            try
            {
                if (ChangePassword(string.Empty))
                    new MessageDialogViewModel(TranslationHelper.TranslateText("SettingsDatabaseViewModel.0004", "The password of the database was removed.")).ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Closes the open entry windows, sets the new password on the open file and creates a new
        /// context with it.
        /// </summary>
        private bool ChangePassword(string newPassword)
        {
            if (!ApplicationCloser.CloseAllOpenWindows())
                return false;

            _parent.ShowBusy(TranslationHelper.TranslateText("SettingsDatabaseViewModel.0005", "Changing the password..."));
            try
            {
                if (!DbManager.SetDatabasePassword(ContextFactory.CurrentDBFileName, ContextFactory.CurrentDBPassword, newPassword))
                    return false;

                ContextFactory.CurrentDBPassword = newPassword;
                _mainViewModel.InitContext();
                Password = string.Empty;
                PasswordRepeat = string.Empty;
                return true;
            }
            finally
            {
                _parent.HideBusy();
            }
        }
    }
}
