/*
 * User control that loads its XAML-defined content, then hands its layout root to the shared
 * translation helper.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views {
    /// <summary>
    /// Interaction logic for MainMenuExitToolBoxControl.xaml
    /// </summary>
    public partial class MainMenuExitToolBoxControl : UserControl {
        public MainMenuExitToolBoxControl() {
            InitializeComponent();
            // Runs after InitializeComponent, which loads the XAML content; the constructor's
            // reflection info is passed along with the root.
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
