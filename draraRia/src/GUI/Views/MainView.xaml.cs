/*
 * Code-behind for the main view: it keeps the tree column's width across sessions through user
 * settings and, while the busy overlay is visible, spins the busy control and disables the menu,
 * tree and item regions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using draraRia.Lib.Properties;
using ralbeVia.Translation;
using System.Reflection;

namespace draraRia.Lib.GUI.Views
{
    public partial class MainView : UserControl
    {
        public MainView()
        {
            // Required to initialize variables
            InitializeComponent();
            ralbeVia.Translation.TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
            // Stored widths of 30 or less are ignored and the column keeps the width it was
            // declared with.
            if (Properties.Settings.Default.MainViewTreeRegionWidth > 30)
                _treeColumn.Width = new GridLength(Properties.Settings.Default.MainViewTreeRegionWidth);
        }

        private void _treeRegion_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The same 30 limit applies when saving, and settings are saved on every size change
            // above it, so a collapsed column is never stored.
            if (_treeColumn.ActualWidth > 30)
            {
                Properties.Settings.Default.MainViewTreeRegionWidth = _treeColumn.ActualWidth;
                Properties.Settings.Default.Save();
            }
        }

        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
            {
                if (border.Visibility == Visibility.Visible)
                    BusyControl.Spin = true;
                else
                    BusyControl.Spin = false;
                // The overlay stops the mouse only; disabled, the regions beneath it take no keyboard focus.
                _menuRegion.IsEnabled = _treeRegion.IsEnabled = _itemsRegion.IsEnabled = (border.Visibility != Visibility.Visible);
            }
        }
    }
}
