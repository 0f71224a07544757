using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views
{
    [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class NotificationView : UserControl
    {
        public NotificationView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
