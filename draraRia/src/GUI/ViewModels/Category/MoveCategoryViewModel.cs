/*
 * Backs a dialog that moves one category either to the top level or under another category picked
 * from a second tree. ShowSubViews must run before the OK command is checked, because it builds
 * that picker tree on the parent's context and subscribes to its clicks. Clicking a tree item
 * switches the chosen option to sub-category mode. OK calls CategoryManager, saves the shared
 * context and closes the dialog with true, while Cancel closes it with false.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using ralbeVia.ErrorHandling;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.BOL;
using draraRia.Lib.GUI.Views.Category;
using ralbeVia.Translation;

namespace draraRia.Lib.GUI.ViewModels.Category
{
    class MoveCategoryViewModel : PopUpDialogBaseViewModel
    {
        #region private variables

        /// <summary>
        /// _parent supplies the entity context used for both the picker tree and the save, and
        /// _selectedViewModelInParent is the category being moved.
        /// </summary>
        private readonly CategoriesViewModel _parent;
        private readonly CategoryViewModel _selectedViewModelInParent;

        /// <summary>
        /// Starts as CreateAsMainCategory, the enum's default value, so the dialog opens with the
        /// main-category option checked.
        /// </summary>
        private Options _selectedOption;

        private CategoriesViewModel _categoriesViewModel;

        enum Options
        {
            CreateAsMainCategory,
            CreateAsSubCategoryOf
        }

        #endregion

        public MoveCategoryViewModel(
            CategoriesViewModel parent,
            CategoryViewModel selectedViewModel)
        {
            _parent = parent;
            _selectedViewModelInParent = selectedViewModel;

            Title = string.Format(
                TranslationHelper.TranslateText("MoveCategoryViewModel.0001", "Move Category {0}"),
                _selectedViewModelInParent.Name);
        }

        #region event listners

        private void CategoriesViewModelItemWasClicked()
        {
            // Going through the SelectedOption property rather than the field raises change
            // notices for both radio-button properties, so the view updates.
            SelectedOption = Options.CreateAsSubCategoryOf;
        }

        #endregion

        #region base methods

        public override void ShowSubViews(System.Windows.Controls.UserControl view)
        {
            base.ShowSubViews(view);

            Grid treeRegion =
                RegionManager.GetRegion(view, "_treeRegion");
            // The picker tree shares the parent's context, so the category picked here is an
            // entity of the same context that DoExecuteOkCommand saves.
            _categoriesViewModel = new CategoriesViewModel(_parent.Context);
            _categoriesViewModel.ItemWasClicked += CategoriesViewModelItemWasClicked;

            treeRegion.Children.Add(
                ViewFactory.CreateView(new CategoryTreeView(), _categoriesViewModel));
        }

        #endregion

        #region properties

        public string Name
        {
            get
            {
                return _selectedViewModelInParent.Name;
            }
        }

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
                // The warning is shown only when the category being moved has sub-categories;
                // otherwise the element takes no layout space.
                if (_selectedViewModelInParent.HasSubCategories())
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public bool OptionSetAsAMainCategoryIsChecked
        {
            get
            {
                if (_selectedOption == Options.CreateAsMainCategory)
                    return true;
                else
                    return false;
            }
            set
            {
                // A false value is ignored, so unchecking one radio button leaves the option to be
                // set by the other button's true value.
                if (value == true)
                    _selectedOption = Options.CreateAsMainCategory;
            }
        }

        public bool OptionSetAsSubCategoryOfIschecked
        {
            get
            {
                if (_selectedOption == Options.CreateAsSubCategoryOf)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    _selectedOption = Options.CreateAsSubCategoryOf;
            }
        }

        private Options SelectedOption
        {
            get { return _selectedOption; }
            // Only a real change raises notices, and both checked properties are raised because
            // switching the option flips both of them.
            set
            {
                if (_selectedOption != value)
                {
                    _selectedOption = value;
                    InvokePropertyChanged("OptionSetAsSubCategoryOfIschecked");
                    InvokePropertyChanged("OptionSetAsAMainCategoryIsChecked");
                }
            }
        }

        #endregion

        #region commands

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoExecuteCancelCommand());
            }
        }
        private void DoExecuteCancelCommand()
        {
            try
            {
                InvokeDoCloseWindow(false);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodBase.GetCurrentMethod(), ex);
            }

        }
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(
                       param => DoExecuteOkCommand(), param => OkIsEnabled());
            }
        }

        /// <summary>
        /// Called by the RelayCommand to enable OK. In sub-category mode it needs a picked target
        /// that is neither the moved category itself nor found inside it. For example, moving
        /// category A under its own child B is refused, because looking up B's UID through A's
        /// GetCategory gives a non-null result.
        /// </summary>
        private bool OkIsEnabled()
        {
            /* if create as main categorie is OK */
            switch (_selectedOption)
            {
                case Options.CreateAsMainCategory:
                    return true;
                case Options.CreateAsSubCategoryOf:
                    CategoryViewModel selectedCategory =
                        _categoriesViewModel.GetSelectedCategory();
                    if (selectedCategory == null) //nothing is selected
                        return false;

                    /* if the newly selected parent is the moved Category or is one of its children
                     * then it is not OK */
                    if (selectedCategory.Category.UID.Equals(_selectedViewModelInParent.Category.UID))
                        return false;
                    if (_selectedViewModelInParent.GetCategory(selectedCategory.Category.UID) != null)
                        return false;

                    return true;
                default:
                    return true;
            }
        }

        private void DoExecuteOkCommand()
        {
            try
            {
                draraRiaEntities context = _parent.Context;
                switch (_selectedOption)
                {
                    case Options.CreateAsMainCategory:
                        CategoryManager.SetCategoryAsMain(context, _selectedViewModelInParent.Category);
                        break;
                    case Options.CreateAsSubCategoryOf:
                        // The target comes from the picker tree's current selection, the same
                        // selection that OkIsEnabled checked.
                        CategoryManager.MoveCategoryTo(context, _selectedViewModelInParent.Category, _categoriesViewModel.GetSelectedCategory().Category);
                        break;
                }
                // Changes from either branch are saved together, and the dialog closes with true
                // only after the save succeeds. An exception goes to ErrorHandler and leaves the
                // dialog open.
                context.SaveChanges();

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
