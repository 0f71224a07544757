/*
 * Creates the notification view from its markup, then passes _layoutRoot and this constructor's
 * method info to TranslationHelper for translation.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views
{
    public partial class NotificationView : UserControl
    {
        public NotificationView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
