/*
 * Starts the program: initialises the translation in the stored language, routes unhandled
 * exceptions to the error handler, hands the command-line arguments to the bootstrapper, shows the
 * splash and opens the main window.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using draraRia.Lib.Properties;

namespace draraRia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            TranslationHelper.Init(Assembly.GetExecutingAssembly());
            if (!string.IsNullOrEmpty(Settings.Default.Language))
                TranslationHelper.Instance().SetLanguage(Settings.Default.Language);

            DispatcherUnhandledException += App_DispatcherUnhandledException;

            BootStrapper.Args = e.Args;
            BootStrapper.ShowSplash();

            MainWindow = new ShellView();
            MainWindow.Show();
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), e.Exception);
            e.Handled = true;
        }
    }
}
