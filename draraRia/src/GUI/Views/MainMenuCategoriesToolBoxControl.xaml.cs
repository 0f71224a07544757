/*
 * Loads the control's XAML, then passes its layout root to the translation helper for the header
 * and button text blocks.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views
{
    /// <summary>
    /// Interaction logic for MainMenuCategoriesToolBoxControl.xaml
    /// </summary>
    public partial class MainMenuCategoriesToolBoxControl : UserControl
    {
        public MainMenuCategoriesToolBoxControl()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), this._layoutRoot);
        }
    }
}
