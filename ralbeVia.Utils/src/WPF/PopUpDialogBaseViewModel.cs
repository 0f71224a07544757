/*
 * Provides an abstract base view model for pop-up dialogs. The OK and Cancel commands raise
 * DoCloseWindow with true or false, and the subscriber is left to close the window. Button
 * captions and the title fall back to a translated or fixed default whenever their stored text is
 * null or empty. The two visibility properties fold Hidden into Collapsed and notify only on real
 * changes. Derived classes must supply WindowIsClosing, and exceptions raised while closing go to
 * the shared error handler rather than to the caller.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Reflection;
using ralbeVia.ErrorHandling;
using System.Windows;

namespace ralbeVia.Utils.WPF
{
    public abstract class PopUpDialogBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true and is changed only by callers, since the commands below leave it untouched.
        /// Setting it raises no change notification.
        /// </summary>
        private bool _wasCanceled = true;
        /// <summary>
        /// Both visibility fields start as Visible, the enum's default, so a new dialog shows both
        /// OK and Cancel.
        /// </summary>
        private Visibility _cancelVisibility;
        private Visibility _okVisibility;
        private string _cancelText;
        private string _okText;
        private string _title;

        /// <summary>
        /// Raised with true by OK and false by Cancel; the subscriber decides how the window
        /// closes.
        /// </summary>
        public event ViewHelper.CloseWindowDelegate DoCloseWindow;

        /// <summary>
        /// Each dialog supplies its own closing logic. The signature fits a Window.Closing handler,
        /// where setting e.Cancel to true keeps the window open.
        /// </summary>
        public abstract void WindowIsClosing(object sender, CancelEventArgs e);

        protected PopUpDialogBaseViewModel()
            : base()
        {
        }

        public void InvokeDoCloseWindow(bool? result)
        {
            try
            {
                // With no subscriber nothing happens, so OK and Cancel do nothing until a view
                // attaches.
                if (this.DoCloseWindow != null)
                {
                    this.DoCloseWindow(result);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by subscribers stop here, so the OK and Cancel handlers never
                // receive them.
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #region OkCommand
        public ICommand OkCommand
        {
            get
            {
                // A new command object is created on every read of this property.
                return new Utils.WPF.RelayCommand(
                    param => this.DoExecuteOkCommand());
            }
        }
        private void DoExecuteOkCommand()
        {
            try
            {
                InvokeDoCloseWindow(true);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region CancelCommand
        public ICommand CancelCommand
        {
            get
            {
                return new Utils.WPF.RelayCommand(
                    param => this.DoExecuteCancelCommand());
            }
        }
        private void DoExecuteCancelCommand()
        {
            try
            {
                InvokeDoCloseWindow(false);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        public bool WasCanceled
        {
            get { return _wasCanceled; }
            set
            {
                _wasCanceled = value;
            }
        }

        public Visibility CancelVisibility
        {
            get
            {
                return _cancelVisibility;
            }
            set
            {
                //no reason to hide just use collapsed instead
                if (value == Visibility.Hidden) value = Visibility.Collapsed;

                // Example: Hidden arriving while Collapsed is stored becomes Collapsed, equals the
                // field, and raises no notification.
                if (_cancelVisibility != value)
                {
                    _cancelVisibility = value;
                    this.InvokePropertyChanged("CancelVisibility");
                }
            }
        }

        public Visibility OkVisibility
        {
            get
            {
                return _okVisibility;
            }
            set
            {
                //no reason to hide just use collapsed instead
                if (value == Visibility.Hidden) value = Visibility.Collapsed;

                if (_okVisibility != value)
                {
                    _okVisibility = value;
                    this.InvokePropertyChanged("OkVisibility");
                }
            }
        }

        public string CancelText
        {
            get
            {
                // Null or empty stored text yields the translated default. Setting an empty string
                // therefore notifies but still shows the default caption.
                if (string.IsNullOrEmpty(_cancelText))
                {
                    return ralbeVia.Translation.TranslationHelper.TranslateText("PopUpDialogBaseViewModel.1", "Cancel");
                }
                return _cancelText;
            }
            set
            {
                if (_cancelText != value)
                {
                    _cancelText = value;
                    this.InvokePropertyChanged("CancelText");
                }
            }
        }

        public string OkText
        {
            get
            {
                if (string.IsNullOrEmpty(_okText))
                {
                    return ralbeVia.Translation.TranslationHelper.TranslateText("PopUpDialogBaseViewModel.2", "OK");
                }
                return _okText;
            }
            set
            {
                if (_okText != value)
                {
                    _okText = value;
                    this.InvokePropertyChanged("OkText");
                }
            }
        }

        public string Title
        {
            get
            {
                // A null or empty title shows a fixed default name instead.
                if (string.IsNullOrEmpty(_title)) return "draraRia";
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.InvokePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Does nothing, so dialogs show no sub-views unless a subclass overrides this again.
        /// </summary>
        public override void ShowSubViews(UserControl view)
        {
        }
    }
}
