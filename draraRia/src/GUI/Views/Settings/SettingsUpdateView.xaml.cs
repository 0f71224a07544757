/*
 * Loads the update and language settings view, then passes its layout root to the translation
 * helper for its headers and labels.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Settings
{
    /// <summary>
    /// Interaction logic for SettingsUpdateView.xaml
    /// </summary>
    public partial class SettingsUpdateView : UserControl
    {
        public SettingsUpdateView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(),this._layoutRoot);
        }
    }
}
