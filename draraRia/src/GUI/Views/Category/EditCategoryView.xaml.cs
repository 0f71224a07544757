/*
 * Loads and translates the category edit view. Every change in the name text box is copied
 * straight to the Name of the bound category view model.
 */
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.Translation;
using draraRia.Lib.GUI.ViewModels.Category;

namespace draraRia.Lib.GUI.Views.Category
{
    /// <summary>
    /// Interaction logic for EditCategoryView.xaml
    /// </summary>
    public partial class EditCategoryView
    {
        #region Event Handlers
        private void _txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing is copied when the DataContext is missing or is not a CategoryViewModel.
            var catVM = this.DataContext as CategoryViewModel;
            if (catVM != null)
            {
                catVM.Name = _txtName.Text;
            }
        }
        #endregion //Event Handlers

        public EditCategoryView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), this._layoutRoot);
        }
    }
}
