/*
 * View model of the message dialog: a text with a title and the buttons MessageDialogButtons
 * names. ShowDialog shows the dialog modally and returns the result of the button pressed; a
 * dialog closed without a button returns its negative answer (OK for a dialog with OK only).
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.Translation;

namespace ralbeVia.Utils.WPF
{
    public class MessageDialogViewModel : ViewModelBase
    {
        private readonly MessageDialogButtons _buttons;
        private readonly string _text;
        private readonly string _title;
        /// <summary>
        /// Starts as the answer for a dialog closed without a button; DoExecuteButtonCommand
        /// overwrites it when a button is pressed.
        /// </summary>
        private MessageDialogResult _result;

        /// <summary>
        /// Raised with true for OK and Yes and false for Cancel and No; the dialog closes on it.
        /// </summary>
        public event ViewHelper.CloseWindowDelegate DoCloseWindow;

        /// <summary>
        /// The shorter constructors default to no title, so Title gives the fallback, and to a
        /// single OK button.
        /// </summary>
        public MessageDialogViewModel(string text)
            : this(text, null, MessageDialogButtons.OK)
        {
        }

        public MessageDialogViewModel(string text, MessageDialogButtons buttons)
            : this(text, null, buttons)
        {
        }

        public MessageDialogViewModel(string text, string title)
            : this(text, title, MessageDialogButtons.OK)
        {
        }

        public MessageDialogViewModel(string text, string title, MessageDialogButtons buttons)
        {
            _text = text;
            _title = title;
            _buttons = buttons;

            // YesNo has no Cancel button, so its default is No. OKCancel, YesNoCancel and
            // YesCancel default to Cancel.
            if (buttons == MessageDialogButtons.OK)
                _result = MessageDialogResult.OK;
            else if (buttons == MessageDialogButtons.YesNo)
                _result = MessageDialogResult.No;
            else
                _result = MessageDialogResult.Cancel;
        }

        public MessageDialogResult ShowDialog()
        {
            // _result is read only after the modal dialog returns, so it holds what a button press
            // stored meanwhile, or else the default.
            new MessageDialog(this).ShowDialog();
            return _result;
        }

        public string Text
        {
            get { return _text; }
        }

        public string Title
        {
            get
            {
                // A null or empty title falls back to "draraRia".
                if (string.IsNullOrEmpty(_title)) return "draraRia";
                return _title;
            }
        }

        public Visibility OkVisibility
        {
            // Each button shows for every enum value that contains it; for example, YesCancel
            // shows Yes and Cancel but neither OK nor No.
            get { return GetVisibility(_buttons == MessageDialogButtons.OK || _buttons == MessageDialogButtons.OKCancel); }
        }

        public Visibility CancelVisibility
        {
            get { return GetVisibility(_buttons == MessageDialogButtons.OKCancel || _buttons == MessageDialogButtons.YesNoCancel || _buttons == MessageDialogButtons.YesCancel); }
        }

        public Visibility YesVisibility
        {
            get { return GetVisibility(_buttons == MessageDialogButtons.YesNo || _buttons == MessageDialogButtons.YesNoCancel || _buttons == MessageDialogButtons.YesCancel); }
        }

        public Visibility NoVisibility
        {
            get { return GetVisibility(_buttons == MessageDialogButtons.YesNo || _buttons == MessageDialogButtons.YesNoCancel); }
        }

        public string OkText
        {
            get { return TranslationHelper.TranslateText("MessageDialogViewModel.1", "OK"); }
        }

        public string CancelText
        {
            get { return TranslationHelper.TranslateText("MessageDialogViewModel.2", "Cancel"); }
        }

        public string YesText
        {
            get { return TranslationHelper.TranslateText("MessageDialogViewModel.3", "Yes"); }
        }

        public string NoText
        {
            get { return TranslationHelper.TranslateText("MessageDialogViewModel.4", "No"); }
        }

        /// <summary>
        /// The button's CommandParameter is the MessageDialogResult it stands for.
        /// </summary>
        public ICommand ButtonCommand
        {
            get
            {
                // A new RelayCommand is created on each read. The parameter must be a
                // MessageDialogResult, or the cast throws when the button is pressed.
                return new RelayCommand(param => this.DoExecuteButtonCommand((MessageDialogResult)param));
            }
        }

        private void DoExecuteButtonCommand(MessageDialogResult result)
        {
            _result = result;
            // Without a subscriber the result is still stored, but nothing closes the dialog.
            if (this.DoCloseWindow != null)
            {
                this.DoCloseWindow(result == MessageDialogResult.OK || result == MessageDialogResult.Yes);
            }
        }

        private static Visibility GetVisibility(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The dialog has no sub-views, so there is nothing to show.
        /// </summary>
        public override void ShowSubViews(UserControl view)
        {
        }
    }
}
