/*
 * Builds this user control from its markup and passes its layout root to the translation helper,
 * keyed by the constructor.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views
{
    public partial class ViewNotFoundView : UserControl
	{
        public ViewNotFoundView()
		{
			InitializeComponent();
			TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod() , _layoutRoot);
		}
    }
}
