/*
 * Builds the entry-editing toolbox from its markup and only afterwards translates its controls,
 * since _layoutRoot exists once InitializeComponent has run.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Entry.ToolBox
{
    public partial class EditEntryToolBoxControl : UserControl
    {
        public EditEntryToolBoxControl()
        {
            this.InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
