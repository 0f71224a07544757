using System;
using System.Windows;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using draraRia.Lib.GUI.Views.Entry;
using System.Diagnostics;
using System.Reflection;

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    /// <summary>
    /// Diese Klasse stellt das ViewModel zu einem Link dar. 
    /// </summary>
    public class LinkViewModel : PopUpDialogBaseViewModel
    {
        private readonly Attachments _link;
        /// <summary>
        /// Owning entry's view model; only the delete command uses it, passing this object back for
        /// removal.
        /// </summary>
        private readonly EntryViewModel _parent;

        /// <summary>
        /// Erstellt das ViewModel zu einem Link
        /// </summary>
        /// <param name="link">Ein Objekt des Datenbankmodels welches zur Datenhaltung benutzt wird</param>
        public LinkViewModel(EntryViewModel parent, Attachments link)
        {
            _link = link;
            Title = _link.Name;
            _parent = parent;
            // The cancel control is hidden: Name and Link write into the record immediately, with
            // no pending copy to discard.
            CancelVisibility = Visibility.Hidden;
        }

        public Attachments Attachment
        {
            get { return _link; }
        }

        /// <summary>
        /// Ruft den Namen des Links ab bzw. legt diesen fest
        /// </summary>
        public string Name
        {
            get
            {
                return _link.Name;
            }
            set
            {
                // Writes only on a real change; Title follows the name so the dialog caption stays
                // in step, and listeners are told once per change.
                if (_link.Name != value)
                {
                    _link.Name = value;
                    Title = _link.Name;
                    InvokePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Ruft die Adresse des Links ab bzw. legt diese fest
        /// </summary>
        public string Link
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_link.ContentText)) return "http://";
                return _link.ContentText;
            }
            set
            {
                if (_link.ContentText != value.ToString())
                {
                    _link.ContentText = value.ToString();
                    InvokePropertyChanged("Link");
                }
            }
        }
        
        #region INavigateCommand
        /// <summary>
        /// Ruft den NavigateToCommand ab
        /// </summary>
        public System.Windows.Input.ICommand NavigateToCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteNavigateToCommand());
            }
        }

        private void DoExecuteNavigateToCommand()
        {
            try
            {
                string link = this.Link;

                Uri address;
                Uri.TryCreate(link, UriKind.Absolute, out address);
                if (address == null)
                {
                    if (_link.ContentText != null && !_link.ContentText.ToLower().StartsWith("http://") && _link.ContentText.Length > 8)
                    {
                        _link.ContentText = "http://" + _link.ContentText;
                        link = _link.ContentText;
                    }
                }

                // Second parse on the possibly prefixed address; if it still fails the user sees a
                // message and nothing is opened.
                Uri.TryCreate(link, UriKind.Absolute, out address);
                if (address == null)
                {
                    new MessageDialogViewModel(TranslationHelper.TranslateText("LinkViewModel.0002", "The url of the lionk seems to be invalid. Please check the link.")).ShowDialog();
                    return;
                }

                // Starting a process with a URL lets the system open it with its default handler.
                Process.Start(link);
            }
            catch (Exception ex)
            {
                // Any exception is passed to the central handler with this method, so the command
                // never throws into the view.
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        #region IEditCommand
        /// <summary>
        /// Ruft den EditCommand ab
        /// </summary>
        public System.Windows.Input.ICommand EditCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteEditCommand());
            }
        }

        internal void DoExecuteEditCommand()
        {
            try
            {
                // The edit view gets this object as its view model, so edits go straight into the
                // record while the modal shell is open.
                System.Windows.Controls.UserControl textView = ViewFactory.CreateView(new LinkEditView(), this);
                var shell = new PopUpDialogShellView(this, textView);
                shell.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region IDeleteCommand
        /// <summary>
        /// Ruft den Command ab welcher den Link löscht
        /// </summary>
        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(param => this.DoExecuteDeleteCommand());
            }
        }

        private void DoExecuteDeleteCommand()
        {
            try
            {
                MessageDialogViewModel messageView = new MessageDialogViewModel(
                    string.Format(TranslationHelper.TranslateText("LinkViewModel.1", "Do you realy want to delete the Link {0} - {1}?"), this.Name, this.Link),
                    MessageDialogButtons.OKCancel);

                MessageDialogResult result = messageView.ShowDialog();
                // Any result other than Cancel goes on to the delete.
                if (result == MessageDialogResult.Cancel)
                    return;

                _parent.DeleteLinkAttachment(this);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }
        #endregion

        public override void ShowSubViews(System.Windows.Controls.UserControl view)
        {
        }

        /// <summary>
        /// Ruft ab oder legt fest, ob der Eintrag selektiert ist.
        /// </summary>
        public bool IsSelected { get; set; }

        public override void WindowIsClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
