/*
 * Places the splash window when it is built: centred over the shell's saved window bounds, or
 * centred on screen when the shell was saved maximized.
 */
using System.Windows;
using System.Windows.Media.Animation;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.Properties;

// ReSharper disable once CheckNamespace

namespace draraRia
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash
    {
        public Splash()
        {
            InitializeComponent();

            //Popup is centered over Shell;
            var windowHelper = new WindowStateHelper(Settings.Default.ShellViewWindowStateSettings);
            if (windowHelper.WindowState != WindowState.Maximized)
            {
                // For example, a saved Left of 100, a Width of 800 and a splash Width of 400 give
                // 100 + 400 − 200 = 300.
                Left = windowHelper.Left + windowHelper.Width/2 - Width/2;
                Top = windowHelper.Top + windowHelper.Height/2 - Height/2;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Topmost = false;
        }
    }
}
