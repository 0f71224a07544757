/*
 * Hosts any view inside a dialog window bound to a PopUpDialogBaseViewModel. Both constructors go
 * through Init, which sizes the window and wires the model's close and closing hooks. Init then
 * finds the Grid named _detailsRegion through RegionManager and adds the view to it. The model
 * closes the window by raising DoCloseWindow.
 */
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Utils.WPF;
using System.Reflection;
using ralbeVia.Translation;

namespace ralbeVia.Utils.WPF
{
    public partial class PopUpDialogShellView : Window
    {
        UserControl _view;
        PopUpDialogBaseViewModel _viewModel;

        public PopUpDialogShellView(PopUpDialogBaseViewModel viewModel, UserControl view)
        {
            // default will be fine for most dialogs
            Init(viewModel, view, 500, 400);
        }
        public PopUpDialogShellView(PopUpDialogBaseViewModel viewModel, UserControl view, int width, int height)
        {
            Init(viewModel, view, width, height);
        }

        private void Init(PopUpDialogBaseViewModel viewModel, UserControl view, int width, int height)
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), this._layoutRoot);
            this.Width = width;
            this.Height = height;
            _view = view;
            _viewModel = viewModel;

            _viewModel.DoCloseWindow += new ViewHelper.CloseWindowDelegate(_viewModel_DoCloseWindow);

            // Closing is a CancelEventHandler, so the model's handler gets the event args before
            // the window closes.
            Closing += _viewModel.WindowIsClosing;

            this.DataContext = _viewModel;
            RegionManager.RegisterRegions(this);

            Grid shellRegion = RegionManager.GetRegion(this, "_detailsRegion");
            shellRegion.Children.Add(view);
        }

        private void _viewModel_DoCloseWindow(bool? result)
        {
            // Setting DialogResult throws when the window was not opened with ShowDialog, and the
            // empty catch lets the close go on anyway.
            try
            {
                this.DialogResult = result;
            }
            catch {}

            _viewModel.DoCloseWindow -= new ViewHelper.CloseWindowDelegate(_viewModel_DoCloseWindow);
            this.Close();
        }
    }
}
