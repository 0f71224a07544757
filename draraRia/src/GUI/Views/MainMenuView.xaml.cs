/*
 * Loads the main menu control's XAML, then passes its layout root to the translation helper.
 */
using System.Reflection;
using ralbeVia.Translation;
using draraRia.Lib.GUI.ViewModels;
using System.Windows.Controls;

namespace draraRia.Lib.GUI.Views
{
    public partial class MainMenuView : UserControl
    {
        public MainMenuView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets _layoutRoot.
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
        }
    }
}
