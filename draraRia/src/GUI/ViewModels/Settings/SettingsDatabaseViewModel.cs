/*
 * Settings of the open database: its name, and its password, which is entered twice and set or
 * removed on the file the context factory has open. Afterwards the program works on the file with
 * its new password.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer.BOL;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.ViewModels.Category;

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
                    // Stored as typed: DbManager.SetDatabaseName keeps only the file name of a path.
                    DbManager.InitDatabaseInfo(_mainViewModel.Context);
                    _mainViewModel.Context.DBInfo.First().DBName = value;
                    _mainViewModel.Context.SaveChanges();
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
        /// context with it. The listed entries belong to the old context, so the list is built again
        /// on the new one when the main view is back.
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
                CategoryViewModel selected = _mainViewModel.CategoriesViewModel.GetSelectedCategory();
                _mainViewModel.InitContext();
                if (selected != null)
                    _mainViewModel.CategoriesViewModel.GetCategory(selected.Category.UID).Select();
                _mainViewModel.View.Loaded -= MainView_Loaded;
                _mainViewModel.View.Loaded += MainView_Loaded;
                Password = string.Empty;
                PasswordRepeat = string.Empty;
                return true;
            }
            finally
            {
                _parent.HideBusy();
            }
        }

        /// <summary>
        /// The main view's regions are registered again when it is loaded; then the entries list is
        /// built on the new context.
        /// </summary>
        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            _mainViewModel.View.Loaded -= MainView_Loaded;
            _mainViewModel.ShowEntries(_mainViewModel.Context, _mainViewModel.CategoriesViewModel.GetSelectedCategory());
        }
    }
}
