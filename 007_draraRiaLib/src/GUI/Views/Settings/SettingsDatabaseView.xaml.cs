using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Settings
{
    [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class SettingsDatabaseView : UserControl
    {
        public SettingsDatabaseView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
