/*
 * Initializes the settings tab strip from its markup, after which TranslationHelper translates the
 * controls below _layoutRoot using this constructor's method info.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Settings
{
    public partial class SettingsTabsView : UserControl
    {
        public SettingsTabsView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
