/*
 * Loads the settings view and passes its layout root to the translation helper. It keeps the busy
 * spinner spinning only while the border around it is visible.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {

        #region Event Handlers
        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var border = sender as Border;
            if (border != null)
            {
                // Follows the border's own Visibility value rather than the IsVisible value that
                // raised the event.
                BusyControl.Spin = border.Visibility == Visibility.Visible;
            }
        }
        #endregion //Event Handlers

        public SettingsView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(),this._layoutRoot);
        }
    }
}
