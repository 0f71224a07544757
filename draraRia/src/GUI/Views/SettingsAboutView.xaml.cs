/*
 * Builds the about view from its XAML, then has TranslationHelper translate the controls under
 * _layoutRoot, passing this constructor's method info.
 */
using System.Reflection;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views
{
  /// <summary>
  /// Interaktionslogik für SettingsAboutView.xaml
  /// </summary>
  public partial class SettingsAboutView
  {
    public SettingsAboutView()
    {
      InitializeComponent();
      TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
    }
  }
}
