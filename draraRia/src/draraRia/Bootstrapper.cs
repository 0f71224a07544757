/*
 * Static startup coordinator. Run must come first: it records the shell view model, sets up
 * logging, error reporting and error handling, migrates settings once and places the main view
 * with a new MainViewModel into the given grid. OnShellCreated relies on that MainViewModel to
 * open the last database or show the open dialog. The Args setter can store a single command-line
 * argument as the last database file name, which OnShellCreated later opens when opening the last
 * database on startup is enabled.
 */
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using albeRex.Logging;
using ralbeVia.ErrorHandling;
using ralbeVia.ErrorReporting;
using ralbeVia.Utils.LicenseManager;
using draraRia.Lib.GUI;
using draraRia.Lib.GUI.ViewModels;
using draraRia.Lib.Properties;

namespace draraRia
{
    public class BootStrapper
    {
        private static Grid _mainRegion;
        private static MainViewModel _mainViewModel;
        private static ShellViewModel _shellViewModel;
        private static Splash _splash;
        private static string[] _args;

        internal static void Run(Grid mainRegion, ShellViewModel shellViewModel)
        {
            _shellViewModel = shellViewModel;

            Logger.Instance.LogInfo(() => "Bootstrapper Started");
            LicenseLinkOpener.Init("draraRia");
            // The error reporter is set up before the error handler, which takes
            // ErrorReporter.Instance as an argument.
            ErrorReporter.Init(LicenseManager.Instance);
            ErrorHandler.Init(Logger.Instance, ErrorReporter.Instance, "draraRia", Thread.CurrentThread.ManagedThreadId);


            
            // Migrate user settings from any previous application version.
            UpgradeSettings();

            // initial the main region
            Logger.Instance.LogInfo(() => "Init the MainRegion");
            _mainRegion = mainRegion;
            _mainViewModel = new MainViewModel(shellViewModel);
            // Any previous content of the grid is removed so the main view is its only child.
            _mainRegion.Children.Clear();
            _mainRegion.Children.Add(ViewFactory.CreateView(new Lib.GUI.Views.MainView(), _mainViewModel));
        }

        private static void UpgradeSettings()
        {
            if (!Settings.Default.Upgraded)
            {
                Logger.Instance.LogInfo(() => "Upgrading Settings");
                // Upgrade copies values saved by a previous application version; saving the
                // Upgraded flag keeps this from running again for the same settings.
                Settings.Default.Upgrade();
                Settings.Default.Upgraded = true;
                Settings.Default.Save();
            }
        }

        internal static void OnShellCreated()
        {
            if (Settings.Default.OpenLastDatabaseOnStartup && !string.IsNullOrEmpty(Settings.Default.LastDBFileName))
            {
                // If opening the stored file fails, the user falls back to the open dialog.
                if (!_mainViewModel.DoExecuteOpenDB(Settings.Default.LastDBFileName))
                    _mainViewModel.DoExecuteOpenDBDialog();
            }
            else
                _mainViewModel.DoExecuteOpenDBDialog();
        }

        internal static MainViewModel MainViewModel
        {
            get { return _mainViewModel; }
        }

        public static void ShowSplash()
        {
            Logger.Instance.LogInfo(() => "Startup - ShowSplash");
            _splash = new Splash();
            _splash.Show();
            _splash.Topmost = true;
        }

        public static void HideSplash()
        {
            // Does nothing when no splash was shown.
            if (_splash != null)
                _splash.Close();
        }

        public static string[] Args
        {
            get 
            {
                return _args;
            }
            set
            {
                _args = value;
                // Only exactly one argument is taken as a database file name; zero or several
                // leave the settings untouched.
                if (_args.Length == 1)
                {
                    Settings.Default.LastDBFileName = _args[0];
                    Settings.Default.Save();
                }
            }
        }

        public static ShellViewModel ShellViewModel
        {
            get { return _shellViewModel; }
            set { _shellViewModel = value; }
        }
    }
}
