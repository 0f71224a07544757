/*
 * Builds the files tool box from its XAML, then has TranslationHelper translate the controls under
 * _layoutRoot, passing this constructor's method info.
 */
using System.Reflection;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Entry.ToolBox
{
  /// <summary>
  /// Interaktionslogik für EditEntryFilesToolBoxControl.xaml
  /// </summary>
  public partial class EditEntryFilesToolBoxControl
  {
    public EditEntryFilesToolBoxControl()
    {
      InitializeComponent();
      TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
    }
  }
}
