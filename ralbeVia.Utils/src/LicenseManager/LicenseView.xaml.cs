/*
 * Code-behind that builds the license view from XAML, then translates the controls under
 * _layoutRoot.
 */
using System.Reflection;
using ralbeVia.Translation;

namespace ralbeVia.Utils.LicenseManager
{
    public partial class LicenseView
    {
        public LicenseView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
        }       
    }
}
