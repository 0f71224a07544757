/*
 * Builds the image edit view from its XAML, then translates the controls under _layoutRoot,
 * passing this constructor's method info.
 */
using System.Reflection;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Entry
{
  /// <summary>
  /// Interaktionslogik für ImageEditView.xaml
  /// </summary>
  public partial class ImageEditView
  {
    public ImageEditView()
    {
      InitializeComponent();
      TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
    }
  }
}
