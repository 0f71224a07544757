/*
 * Builds the category-creation view, translates its layout, and once loaded moves keyboard focus
 * to the name box so typing starts there.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.Views.Category
{
	public partial class CreateCategoryView : UserControl
	{
		public CreateCategoryView()
		{
			InitializeComponent();
            TranslationHelper.Instance().TranslateControl( MethodBase.GetCurrentMethod(), _layoutRoot );
			Loaded += CreateCategoryView_Loaded;
		}

		private void CreateCategoryView_Loaded( object sender, RoutedEventArgs e )
		{
			_txtName.Focus();
		}
	}
}
