/*
 * Asks for the password of a database; MainViewModel.CheckDB shows it in a PopUpDialogShellView and
 * reads Password after OK.
 */
using System.ComponentModel;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels
{
    public class OpenDatabasePasswordViewModel : PopUpDialogBaseViewModel
    {
        /// <summary>
        /// No initial value, so PasswordText stays null until it is set.
        /// </summary>
        private string _passwordText;
        /// <summary>
        /// Starts as an empty string, so reading Password after OK with nothing typed gives an
        /// empty string rather than null.
        /// </summary>
        private string _password = string.Empty;

        public string PasswordText
        {
            get { return _passwordText; }
            set
            {
                if (_passwordText != value)
                {
                    _passwordText = value;
                    InvokePropertyChanged("PasswordText");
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

        /// <summary>
        /// Closing is never cancelled here, so the dialog can close with an empty password.
        /// </summary>
        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
        }
    }
}
