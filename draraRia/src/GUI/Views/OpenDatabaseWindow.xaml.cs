/*
 * Lists the recent databases and offers to create or open one; it closes when its view model
 * raises DoCloseWindow.
 */
using System.Reflection;
using System.Windows;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.ViewModels;

namespace draraRia.Lib.GUI.Views
{
    /// <summary>
    /// Interaction logic for OpenDatabaseWindow.xaml
    /// </summary>
    public partial class OpenDatabaseWindow : Window
    {
        private readonly OpenDatabaseViewModel _viewModel;

        public OpenDatabaseWindow(OpenDatabaseViewModel viewModel)
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
            // The topmost splash would cover this window.
            BootStrapper.HideSplash();
            _viewModel = viewModel;
            DataContext = _viewModel;
            _viewModel.DoCloseWindow += ViewModel_DoCloseWindow;
            Closing += _viewModel.WindowIsClosing;
        }

        private void ViewModel_DoCloseWindow(bool? result)
        {
            try
            {
                DialogResult = result;
            }
            catch {}

            _viewModel.DoCloseWindow -= ViewModel_DoCloseWindow;
            Close();
        }
    }
}
