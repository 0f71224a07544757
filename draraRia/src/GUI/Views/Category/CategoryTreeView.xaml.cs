/*
 * Code-behind for the category tree: it translates its controls, reports mouse clicks on the tree
 * to the bound categories view model and passes the filter text to that view model's Filter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using draraRia.Lib.GUI.ViewModels.Category;

namespace draraRia.Lib.GUI.Views.Category
{
    /// <summary>
    /// Diese Klasse stellt ein view dar welches die Kategorien in einer Baumansicht anzeigt.
    /// </summary>
    public partial class CategoryTreeView : UserControl
    {
        private CategoriesViewModel _viewModel;

        public CategoryTreeView()
        {
            InitializeComponent();
            ralbeVia.Translation.TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod() , _layoutRoot);
            _tree.MouseUp += new MouseButtonEventHandler(_tree_MouseUp);
        }

        private void _tree_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The data context is looked up on each event, so nothing happens while no categories
            // view model is bound.
            CategoriesViewModel viewModel = this.DataContext as CategoriesViewModel;
            if (viewModel != null)
            {
                viewModel.DoInvokeItemWasClicked();
            }
        }

        private void _txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The field is refreshed on every keystroke and read nowhere else.
            _viewModel = this.DataContext as CategoriesViewModel;
            if (_viewModel != null) _viewModel.Filter = _txtFilter.Text;
        }
    }
}
