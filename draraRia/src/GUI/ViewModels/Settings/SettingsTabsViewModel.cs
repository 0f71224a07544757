/*
 * Gives the settings tab strip its commands and forwards each one to the owning SettingsViewModel,
 * so the tab switching, saving and exiting are carried out there. Every forwarder catches
 * exceptions and hands them to ErrorHandler, so a failing action never escapes the command. The
 * database tab is shown only while the main view model reports an open database.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels.Settings
{
    public class SettingsTabsViewModel : ViewModelBase
    {
        private readonly SettingsViewModel _parent;

        public SettingsTabsViewModel(SettingsViewModel parent)
        {
            _parent = parent;
        }

        #region Commands

        /// <summary>
        /// Each read of a command property creates a new RelayCommand, so the binding receives a
        /// fresh object every time it asks.
        /// </summary>
        public ICommand ShowDatabaseSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoExecuteShowDatabaseSettingsCommand());
            }
        }

        public Visibility DatabaseSettingsVisibility
        {
            get
            {
                // Read from BootStrapper's main view model on each get. Nothing here raises a
                // change notice, so the value only updates when the binding reads it again.
                if (BootStrapper.MainViewModel.IsDatabaseOpen)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public ICommand ShowUpdateSettingsCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoExecuteShowUpdateSettingsCommand());
            }
        }
        public ICommand ShowAboutCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoExecuteShowAboutCommand());
            }
        }

        public ICommand SaveAndExitCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoExecuteSaveAndExitCommand());
            }
        }

        #endregion Commands

        #region base methods

        /// <summary>
        /// Empty override: nothing is placed into the view's regions.
        /// </summary>
        public override void ShowSubViews(System.Windows.Controls.UserControl view)
        {
        }

        #endregion


        #region command methods

        private void DoExecuteShowDatabaseSettingsCommand()
        {
            try
            {
                // Runs the parent's handler of the same name; any exception it throws is passed to
                // ErrorHandler with this method's info.
                _parent.DoExecuteShowDatabaseSettingsCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void DoExecuteShowUpdateSettingsCommand()
        {
            try
            {
                _parent.DoExecuteShowUpdateSettingsCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        private void DoExecuteShowAboutCommand()
        {
            try
            {
                _parent.DoExecuteShowAboutCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        private void DoExecuteSaveAndExitCommand()
        {
            try
            {
                // Saving and exiting are carried out entirely by the parent; this wrapper only
                // keeps the parent's exceptions from escaping the command.
                _parent.DoExecuteSaveAndExitCommand();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion 
    }
}
