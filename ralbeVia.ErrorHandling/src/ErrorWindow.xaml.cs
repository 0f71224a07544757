/*
 * Builds and runs the error dialog. The constructor stores the exception, its parameters, the
 * failing method, the reporter and the logger, and then ShowView copies the message, a freshly
 * built details text and four option states into the controls. Each option reads a per-window
 * override first and falls back to the saved user settings. Each checkbox handler writes its box
 * into those settings, saves them and calls ShowView again. The buttons close the window with a
 * DialogResult, and the caller then reads DetailsMsg and the option properties from the closed
 * window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.Translation;
using System.Reflection;
using ralbeVia.ErrorHandling.Properties;
using ralbeVia.IErrorReporting;
using ralbeVia.ILogging;

namespace ralbeVia.ErrorHandling
{
    public partial class ErrorWindow : Window
    {
        private String _errorMsg;
        private String _detailsMsg;
        private bool? _sendErrorReport;
        private bool? _informMe;
        private bool? _activateTracing;
        private bool? _includeTraceMessages;

        private Exception _exception;
        private Dictionary<string, string> _parameters;

        private ILogger _logger;
        private IErrorReporter _errorReporter;
        private MethodBase _currentMethod;


        /// <summary>
        /// The exception is dereferenced at once, so it must not be null. errorReporter and logger
        /// are used every time DetailsMsg is built, so a null for either makes ShowView throw.
        /// parameters may be null.
        /// </summary>
        public ErrorWindow(Exception exception, Dictionary<string, string> parameters, MethodBase currentMethod, IErrorReporter errorReporter, ILogger logger)
        {
            _errorMsg = exception.Message;
            _exception = exception;
            _parameters = parameters;
            _currentMethod = currentMethod;
            _errorReporter = errorReporter;
            _logger = logger;

            InitializeComponent();

            //Translation
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);

            //Show Dialog
            ShowView();
        }


        /// <summary>
        /// Also runs after every checkbox change, so the details text is rebuilt each time.
        /// Toggling log messages therefore adds or drops the log block at once. The two sub-options
        /// can be clicked only while sending a report is checked, and their values are kept while
        /// they are disabled.
        /// </summary>
        private void ShowView()
        {
            _txtErrorMsg.Text = ErrorMsg;
            _txtDetailsMsg.Text = DetailsMsg;
            _chkSendErrorReport.IsChecked = SendReport;
            _chkInformMe.IsChecked = InformMe;
            _chkIncludeLogs.IsChecked = IncludeTraceMessages;
            _chkActivateTraceing.IsChecked = ActivateTraceing;


            _chkInformMe.IsEnabled = _chkSendErrorReport.IsChecked == true;
            _chkIncludeLogs.IsEnabled = _chkSendErrorReport.IsChecked == true;
        }

        #region Events
        private void ExitProgramm_Click(object sender, RoutedEventArgs e)
        {
            // The caller shuts the application down only on true, so any other result keeps it
            // running.
            this.DialogResult = true;
            Close();
        }


        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
        #endregion


        #region Properties
        internal string ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }

        /// <summary>
        /// Rebuilt on every read and cached in the field, so a value set through the setter is
        /// replaced on the next read. The sections are the heading, the message, the parameters as
        /// "-&gt; id = 5" style lines (skipped when null), the exception chain, the reporter's
        /// extra details for the failing method, and, when the saved setting asks for it, the
        /// logger's GetLastMessages(1000) text. The log block follows the saved setting, not the
        /// per-window override.
        /// </summary>
        internal string DetailsMsg
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine("Unexpected Exeption!");
                sb.AppendLine();

                sb.AppendLine(ErrorMsg);
                sb.AppendLine();

                if (_parameters != null)
                {
                    sb.AppendLine("Parameter Infos:");
                    foreach (var item in _parameters)
                    {
                        sb.AppendLine($"-> {item.Key} = {item.Value}");
                    }
                    sb.AppendLine();
                }

                sb.AppendLine(GetExceptionMessages(_exception, 0));
                sb.AppendLine();

                sb.AppendLine(_errorReporter.GetAdditionalReportDetails(_currentMethod));

                //show Log Messages
                if (Properties.Settings.Default.IncludeTraceMessages)
                {
                    sb.AppendLine();
                    sb.AppendLine(_logger.GetLastMessages(1000));
                }


                _detailsMsg = sb.ToString();

                return _detailsMsg;
            }
            set { _detailsMsg = value; }
        }

        /// <summary>
        /// A null override field means nothing was chosen for this window, so the saved setting
        /// decides. The three properties below work the same way.
        /// </summary>
        internal bool SendReport
        {
            get
            {
                if (_sendErrorReport != null)
                {
                    return (bool)_sendErrorReport;
                }
                else
                {
                    return Properties.Settings.Default.SendErrorReport;
                }
            }
            set { _sendErrorReport = value; }
        }

        internal bool InformMe
        {
            get
            {
                if (_informMe != null)
                {
                    return (bool)_informMe;
                }
                else
                {
                    return Properties.Settings.Default.InformMe;
                }
            }
            set { _informMe = value; }
        }

        internal bool IncludeTraceMessages
        {
            get
            {
                if (_includeTraceMessages != null)
                {
                    return (bool)_includeTraceMessages;
                }
                else
                {
                    return Properties.Settings.Default.IncludeTraceMessages;
                }
            }
            set { _includeTraceMessages = value; }
        }

        internal bool ActivateTraceing
        {
            get
            {
                if (_activateTracing != null)
                {
                    return (bool)_activateTracing;
                }
                else
                {
                    return Properties.Settings.Default.ActivateTraceing;
                }
            }
            set { _activateTracing = value; }
        }
        #endregion
        #region Members
        /// <summary>
        /// Recurses down the InnerException chain and writes one block per exception, holding its
        /// message and stack trace. The level starts at 0 for the outer exception, so an exception
        /// that wraps one inner exception gives blocks for levels 0 and 1.
        /// </summary>
        private string GetExceptionMessages(Exception ex, int level)
        {
            String message = String.Format("{0}#### Exception (level: {3}): {1} #####{0}{2}{0}###################################{0}", Environment.NewLine, ex.Message, ex.StackTrace, level);
            if (ex.InnerException != null)
            {
                message += GetExceptionMessages(ex.InnerException, level + 1);
            }
            return message;
        }
        #endregion

        #region Events
        /// <summary>
        /// Wired to both Checked and Unchecked, so it runs on every change. The choice is saved at
        /// once, so the next error dialog starts with it. The other three handlers work the same
        /// way.
        /// </summary>
        private void _chkSendErrorReport_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.SendErrorReport = _chkSendErrorReport.IsChecked == true;
            Settings.Default.Save();

            ShowView();
        }

        private void _chkInformMe_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.InformMe = _chkInformMe.IsChecked == true;
            Settings.Default.Save();

            ShowView();
        }

        private void _chkIncludeLogs_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IncludeTraceMessages = _chkIncludeLogs.IsChecked == true;
            Settings.Default.Save();

            ShowView();
        }

        private void _chkActivateTraceing_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ActivateTraceing = _chkActivateTraceing.IsChecked == true;
            Settings.Default.Save();

            ShowView();
        }
        #endregion


    }
}
