/*
 * A message dialog window that binds to the given view model and closes itself with the model's
 * result when the model raises DoCloseWindow.
 */
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Utils.WPF;

namespace ralbeVia.Utils.WPF
{
    public partial class MessageDialog : Window
    {
        MessageDialogViewModel _viewModel;

        internal MessageDialog(MessageDialogViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;

            this.DataContext = viewModel;
            viewModel.DoCloseWindow += new ViewHelper.CloseWindowDelegate(viewModel_DoCloseWindow);
        }

        private void viewModel_DoCloseWindow(bool? result)
        {
            this.DialogResult = result;
            // A new delegate instance still removes the handler, because delegates compare by
            // target and method.
            _viewModel.DoCloseWindow -= new ViewHelper.CloseWindowDelegate(viewModel_DoCloseWindow);
            this.Close();
        }
    }
}
