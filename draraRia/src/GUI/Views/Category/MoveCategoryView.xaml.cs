/*
 * Loads the move-category dialog's markup, then has TranslationHelper translate the controls under
 * _layoutRoot, passing this constructor's method info.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Category
{
    public partial class MoveCategoryView : UserControl
    {
        public MoveCategoryView()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
