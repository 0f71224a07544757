/*
 * Code-behind for a user control that, after building its XAML tree, hands the constructor's
 * method info and the root element to the translation helper.
 */
using System.Windows.Controls;
using ralbeVia.Translation;

namespace ralbeVia.Utils.Updater
{
    public partial class UpdateNotificationControl : UserControl
    {
        public UpdateNotificationControl()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(System.Reflection.MethodInfo.GetCurrentMethod(), _layoutRoot);
        }
    }
}
