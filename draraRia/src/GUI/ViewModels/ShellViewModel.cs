/*
 * View model of the main window: it holds the window title and swaps the settings view in and out
 * of the main region, where the bootstrapper put the main view.
 */
using System.Windows.Controls;
using ralbeVia.ApplicationInfo;
using ralbeVia.Translation;
using ralbeVia.Utils.LicenseManager;
using ralbeVia.Utils.Transitions;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.ViewModels.Settings;
using draraRia.Lib.GUI.Views.Settings;

namespace draraRia.Lib.GUI.ViewModels
{
    public class ShellViewModel : ViewModelBase
    {
        /// <summary>
        /// The grid whose content ShowSettings and HideSettings replace.
        /// </summary>
        private readonly Grid _mainRegion;
        private string _title;

        public ShellViewModel(Grid mainRegion)
        {
            _mainRegion = mainRegion;
            // Title changes only through RefreshTitle, so it is set here and has to be refreshed
            // again when the license state changes.
            RefreshTitle();
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    InvokePropertyChanged("Title");
                }
            }
        }

        public override void ShowSubViews(UserControl view)
        {
        }

        internal void RefreshTitle()
        {
            // The program name and version, with " - Test version" (translated) added during a
            // test phase or under a test license.
            string title = "draraRia " + ApplicationInfos.GetVersionStr();
            if (LicenseManager.Instance.IsTestPhaseOrTestLicense())
                title += " - " + TranslationHelper.TranslateText("ShellViewModel.0001", "Test version");
            Title = title;
        }

        internal void ShowSettings()
        {
            UserControl settingsView = ViewFactory.CreateView(new SettingsView(), new SettingsViewModel(this));
            // Each call builds a fresh SettingsView with a new SettingsViewModel that is given
            // this shell view model, and rotates it in from the left.
            new RotateTransitionWPF().NavigateTo(_mainRegion, settingsView, 1, RotateTransitionWPF.Direction.Left);
        }

        internal void HideSettings()
        {
            // Goes back to the view held by BootStrapper.MainViewModel, rotating the other way, so
            // the main view is reused rather than built again.
            new RotateTransitionWPF().NavigateTo(_mainRegion, BootStrapper.MainViewModel.View, 1, RotateTransitionWPF.Direction.Right);
        }
    }
}
