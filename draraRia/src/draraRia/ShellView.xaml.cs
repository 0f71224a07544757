/*
 * The main window: it hands its main region to the bootstrapper, which puts the main view into it,
 * restores and saves its bounds in the user settings, and closes only when all other windows could
 * be closed.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.ViewModels;
using draraRia.Lib.Properties;

namespace draraRia
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : Window
    {
        private readonly WindowStateHelper _windowStateHelper = new WindowStateHelper(Settings.Default.ShellViewWindowStateSettings);

        public ShellView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
            _windowStateHelper.SetStateToWindow(this);

            var shellViewModel = new ShellViewModel(_mainRegion);
            DataContext = shellViewModel;
            BootStrapper.Run(_mainRegion, shellViewModel);

            ContentRendered += ShellView_ContentRendered;
            Closing += ShellView_Closing;
        }

        private void ShellView_ContentRendered(object sender, EventArgs e)
        {
            ContentRendered -= ShellView_ContentRendered;
            BootStrapper.OnShellCreated();
        }

        private void ShellView_Closing(object sender, CancelEventArgs e)
        {
            if (!ApplicationCloser.CloseAllOpenWindows())
            {
                e.Cancel = true;
                return;
            }
            Settings.Default.ShellViewWindowStateSettings = _windowStateHelper.SaveStateOfWindow(this);
            Settings.Default.Save();
        }
    }
}
