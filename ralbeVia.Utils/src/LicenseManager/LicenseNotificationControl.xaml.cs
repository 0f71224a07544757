/*
 * Builds the license notification control from its XAML, then passes its layout root to the
 * translation helper to localize the text.
 */
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Translation;
using System.Reflection;

namespace ralbeVia.Utils.LicenseManager
{
    public partial class LicenseNotificationControl : UserControl
    {
        public LicenseNotificationControl()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), this._layoutRoot);
        }
    }
}
