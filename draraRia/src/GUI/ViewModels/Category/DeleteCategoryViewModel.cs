/*
 * Runs the delete-category dialog for one category of the main tree. ShowSubViews puts a separate
 * picker tree over the same context into the view's region, and clicking in that tree switches the
 * option from deleting the entries to moving them. OK is enabled for deleting, or for moving once
 * a target outside the deleted subtree is picked. OK then has CategoryManager.DeleteCategory
 * remove the category with its sub-categories, saves the context and takes the view model out of
 * the main tree.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.Views.Category;

namespace draraRia.Lib.GUI.ViewModels.Category
{
    class DeleteCategoryViewModel : PopUpDialogBaseViewModel
    {
        #region private variables

        private readonly CategoriesViewModel _parent;
        private readonly CategoryViewModel _selectedViewModelInParent;

        /// <summary>
        /// Starts as DeleteAllEntries, the enum's first value.
        /// </summary>
        private Options _selectedOption;

        /// <summary>
        /// Set only in ShowSubViews, which ViewFactory.CreateView calls before the dialog is shown;
        /// OkIsEnabled and the move case need it.
        /// </summary>
        private CategoriesViewModel _categoriesViewModel;

        enum Options
        {
            DeleteAllEntries,
            MoveEntriesTo
        }

        #endregion

        public DeleteCategoryViewModel(
            CategoriesViewModel parent,
            CategoryViewModel selectedViewModel)
        {
            _parent = parent;
            _selectedViewModelInParent = selectedViewModel;

            Title = string.Format(
                TranslationHelper.TranslateText("DeleteCategoryViewModel.0001", "Delete Category {0}"),
                _selectedViewModelInParent.Name);
        }

        #region event listners

        private void CategoriesViewModelItemWasClicked()
        {
            SelectedOption = Options.MoveEntriesTo;
        }

        #endregion

        #region base methods

        public override void ShowSubViews(UserControl view)
        {
            base.ShowSubViews(view);

            Grid treeRegion =
                RegionManager.GetRegion(view, "_treeRegion");
            // A new tree over the parent's context. It has no MainViewModel, so selecting a target
            // does not change the main entries list, and its view models are separate from those
            // of the main tree.
            _categoriesViewModel = new CategoriesViewModel(_parent.Context);
            _categoriesViewModel.ItemWasClicked += CategoriesViewModelItemWasClicked;

            treeRegion.Children.Add(
                ViewFactory.CreateView(new CategoryTreeView(), _categoriesViewModel));
        }

        #endregion

        #region properties

        public string PathName
        {
            get
            {
                return _selectedViewModelInParent.PathName;
            }
        }

        public Visibility WarningSubCategoriesExistsVisibility
        {
            get
            {
                if (_selectedViewModelInParent.HasSubCategories())
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility WarningEntriesExistsVisibility
        {
            get
            {
                /* the entries of the sub-categories are deleted or moved with this one */
                CategoryViewModel categoryWithEntries = _selectedViewModelInParent.Find(item =>
                {
                    // Loads each category's entries from the database, on every read of the
                    // property, until the first category with entries is found; Find checks the
                    // selected category before its sub-categories.
                    item.Category.Entries.Load();
                    return item.Category.Entries.Any();
                });
                if (categoryWithEntries != null)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public bool OptionDeleteAllEntriesIsChecked
        {
            get
            {
                return _selectedOption == Options.DeleteAllEntries;
            }
            set
            {
                // A false value leaves the option as it is, so only checking one of the two
                // options switches it.
                if (value == true)
                    _selectedOption = Options.DeleteAllEntries;
            }
        }

        public bool OptionMoveEntriesIsChecked
        {
            get
            {
                return _selectedOption == Options.MoveEntriesTo;
            }
            set
            {
                if (value == true)
                    _selectedOption = Options.MoveEntriesTo;
            }
        }

        private Options SelectedOption
        {
            get { return _selectedOption; }
            set
            {
                // Both checked properties are raised because one change flips both.
                if (_selectedOption != value)
                {
                    _selectedOption = value;
                    InvokePropertyChanged("OptionDeleteAllEntriesIsChecked");
                    InvokePropertyChanged("OptionMoveEntriesIsChecked");
                }
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Hides the base OkCommand; a new RelayCommand is made on every read.
        /// </summary>
        public new ICommand OkCommand
        {
            get
            {
                return new RelayCommand(
                       param => DoExecuteOkCommand(), param => OkIsEnabled());
            }
        }

        private bool OkIsEnabled()
        {
            if (_selectedOption == Options.DeleteAllEntries)
                return true;

            /* the entries can only go to a category that is not deleted with this one */
            CategoryViewModel selectedCategory = _categoriesViewModel.GetSelectedCategory();
            if (selectedCategory == null)
                return false;
            // The picker's view models differ from those of the main tree, so the target is
            // compared by UID; e.g. deleting A with child B and picking B finds B under A and
            // disables OK.
            if (_selectedViewModelInParent.GetCategory(selectedCategory.Category.UID) != null)
                return false;

            return true;
        }

        private void DoExecuteOkCommand()
        {
            try
            {
                draraRiaEntities context = _parent.Context;
                // Null means the entries are deleted, except those that stay in another category
                // that is not deleted.
                Categories targetCategory = null;
                if (_selectedOption == Options.MoveEntriesTo)
                {
                    // OkIsEnabled requires a selected target in this case.
                    targetCategory = _categoriesViewModel.GetSelectedCategory().Category;
                }
                CategoryManager.DeleteCategory(context, _selectedViewModelInParent.Category, targetCategory);
                // Saved before the tree changes, so a failed save leaves the category in the tree
                // and the dialog open, through the catch.
                context.SaveChanges();
                _selectedViewModelInParent.Remove();

                InvokeDoCloseWindow(true);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region window events

        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
        }

        #endregion
    }
}
