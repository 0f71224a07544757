/*
 * Loads the database settings page's markup, then asks TranslationHelper to translate everything
 * under _layoutRoot, passing this constructor's method info.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Settings
{
    public partial class SettingsDatabaseView : UserControl
    {
        public SettingsDatabaseView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
