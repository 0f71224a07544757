/*
 * Code-behind of the move entry view: after loading its XAML, it has the translation helper
 * translate its controls.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Entry
{
    public partial class MoveEntryView : UserControl
    {
        public MoveEntryView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
