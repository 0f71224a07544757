/*
 * Drives a modal dialog that creates a category and saves it through the data context of the list
 * that opened it. The user picks one of three placements: top level, under the category selected
 * in the parent list, or under a category picked in a tree shown inside the dialog. One enum field
 * holds that choice, and the radio-button properties read and write it. ShowSubViews builds the
 * inner tree, and a click in that tree switches the placement. OK is enabled once there is a name
 * and the needed parent; it then adds a view model to the matching node of the parent tree, saves
 * the entity and closes the dialog with true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.Views.Category;
using draraRia.DBLayer;

namespace draraRia.Lib.GUI.ViewModels.Category
{
    public class CreateCategoryViewModel : PopUpDialogBaseViewModel
    {
        #region Private vars

        /// <summary>
        /// The list that opened the dialog. Its Context is used both for saving and for the inner
        /// tree, and new view models are attached to it or to its nodes.
        /// </summary>
        private readonly CategoriesViewModel _parent;
        /// <summary>
        /// May be null when nothing was selected. In that case the sub-of-selected option is hidden
        /// and cannot enable OK.
        /// </summary>
        private readonly CategoryViewModel _selectedViewModelInParent;
        private string _name;
        /// <summary>
        /// Starts at MainCategory, the enum's zero value, until the constructor or a click in the
        /// inner tree sets it.
        /// </summary>
        private SubCategoryOptions _option;
        /// <summary>
        /// Second tree over the same context, shown inside the dialog. It stays null until
        /// ShowSubViews runs, and the SubCategoryOf branches of OkIsEnabled and DoExecuteOkCommand
        /// read it.
        /// </summary>
        private CategoriesViewModel _categoriesViewModel;

        #endregion

        /// <summary>
        /// Preselects placement under the selected category when one is passed, and top level
        /// otherwise. The setters used here write the field without raising PropertyChanged.
        /// </summary>
        public CreateCategoryViewModel(CategoriesViewModel parent, CategoryViewModel selectedViewModel)
        {
            _parent = parent;
            _selectedViewModelInParent = selectedViewModel;
            if(_selectedViewModelInParent != null)
            {
                OptionSubOfSelectedIsChecked = true;
            }
            else
            {
                OptionMainIsChecked = true;
            }
        }

        #region Overrides

        public override void ShowSubViews(UserControl view)
        {
            base.ShowSubViews(view);
            // The view must contain a Grid region named _detailsRegion, because the inner tree is
            // placed there.
            Grid region =
                RegionManager.GetRegion(view, "_detailsRegion");
            // A separate CategoriesViewModel over the parent's context. The click handler is
            // hooked before its view is created.
            _categoriesViewModel = new CategoriesViewModel(_parent.Context);
            _categoriesViewModel.ItemWasClicked += CategoriesViewModelItemWasClicked;
            region.Children.Add(ViewFactory.CreateView(new CategoryTreeView(), _categoriesViewModel));
        }

        /// <summary>
        /// Any click in the inner tree switches placement to SubCategoryOf, which raises the change
        /// for all three radio properties so the buttons follow.
        /// </summary>
        private void CategoriesViewModelItemWasClicked()
        {
            Option = SubCategoryOptions.SubCategoryOf;
            
        }


        /// <summary>
        /// Placement changes made in code go through here, so all three option properties are
        /// refreshed together. The public option setters write the field directly instead.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
        private SubCategoryOptions Option
        {
            get { return _option; }
            set
            {
                if(_option != value)
                {
                    _option = value;
                    InvokePropertyChanged("OptionMainIsChecked");
                    InvokePropertyChanged("OptionSubOfIsChecked");
                    InvokePropertyChanged("OptionSubOfSelectedIsChecked");
                }
                
            }
        }
        #endregion
        #region Public props

        public string Name
        {
            get { return _name; }
            set
            {
                if(_name != value)
                {
                    _name = value;
                    InvokePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Label text for the selected parent: its PathName, or a translated notice when the dialog
        /// was opened with no selection.
        /// </summary>
        public string SelectedCategoryPathName
        {
            get
            {
                if (_selectedViewModelInParent != null)
                {
                    return _selectedViewModelInParent.PathName;
                }
                return
                    TranslationHelper.
                        TranslateText(
                            "CreateCategoryViewModel.1",
                            "No category selected!");
            }
        }

        /// <summary>
        /// Hides the sub-of-selected choice when there is no selected category to attach to.
        /// </summary>
        public Visibility AsSubCategoryOfSelectedVisibility
        {
            get
            {
                if (_selectedViewModelInParent != null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// A new RelayCommand is built on each read. Cancel closes the dialog with false and does
        /// not touch the context.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteCancelCommand());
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
                ErrorHandler.Instance.HandleError(System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(param => DoExecuteOkCommand(),
                                        param => OkIsEnabled());
            }
        }

        /// <summary>
        /// Radio-button bindings. Each getter compares the shared enum, and a setter acts only on
        /// true, so a false write leaves the current choice as it is.
        /// </summary>
        public bool OptionMainIsChecked
        {
            get
            {
                if(_option == SubCategoryOptions.MainCategory)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if(value)
                {
                    _option = SubCategoryOptions.MainCategory;
                }
            }
        }

        public bool OptionSubOfSelectedIsChecked
        {
            get
            {
                if (_option == SubCategoryOptions.SubCategoryOfSelected)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    _option = SubCategoryOptions.SubCategoryOfSelected;
                }
            }
        }

        public bool OptionSubOfIsChecked
        {
            get
            {
                if (_option == SubCategoryOptions.SubCategoryOf)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    _option = SubCategoryOptions.SubCategoryOf;
                }
            }
        }

        /// <summary>
        /// Name must be non-empty, and the chosen placement must have its parent. For example, name
        /// "Books" with SubCategoryOf and nothing picked in the inner tree gives false. An option
        /// value outside the three cases falls through to true.
        /// </summary>
        private bool OkIsEnabled()
        {
            if(string.IsNullOrEmpty(_name))
            {
                return false;
            }
            switch (_option)
            {
                case SubCategoryOptions.MainCategory:
                    return true;
                case SubCategoryOptions.SubCategoryOfSelected:
                    if(_selectedViewModelInParent != null)
                    {
                        return true;
                    }
                    return false;
                case SubCategoryOptions.SubCategoryOf:
                    // Reads the inner tree, so ShowSubViews must have run before this case is
                    // evaluated.
                    if (_categoriesViewModel.GetSelectedCategory() != null)
                    {
                        return true;
                    }
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Builds the entity with a new Guid, links its parent according to the option and mirrors
        /// it in the parent's tree, then adds it, saves it and closes with true. The two
        /// missing-parent branches show a message and return before saving, leaving the dialog
        /// open. Any exception goes to ErrorHandler, and the dialog then stays open as well.
        /// </summary>
        private void DoExecuteOkCommand()
        {
            try
            {
                draraRiaEntities context = _parent.Context;
                var category = new Categories
                                   {
                                       UID = Guid.NewGuid(),
                                       Name = _name
                                   };

                switch (_option)
                {
                        case SubCategoryOptions.MainCategory:
                        category.ParentCategory = null;
                        // Top-level items are added to the list itself, which is both owner and
                        // parent of the new view model.
                        _parent.AddItem(
                            new CategoryViewModel(_parent,
                                                  _parent, category));
                        break;
                        case SubCategoryOptions.SubCategoryOfSelected:
                        if(_selectedViewModelInParent != null)
                        {
                                category.ParentCategory =
                                _selectedViewModelInParent.Category;
                            // The new view model is attached under the selected node, with the
                            // list still passed as its owner.
                            _selectedViewModelInParent.AddItem(
                                new CategoryViewModel(
                                    _parent,
                                    _selectedViewModelInParent,
                                    category));
                        }
                        else
                        {
                            new MessageDialogViewModel(
                                    TranslationHelper.
                                        TranslateText(
                                            "CreateCategoryViewModel.2",
                                            "There is no current Category to use as a parent Category. Please select a different option.")).
                                    ShowDialog();
                            return;
                        }
                        break;
                        case SubCategoryOptions.SubCategoryOf:
                        CategoryViewModel selectedViewModel = _categoriesViewModel.GetSelectedCategory();
                        if(selectedViewModel != null)
                        {
                                // The picked node belongs to the inner tree, so the matching node
                                // of the parent list is looked up by UID. The child is added there
                                // so that the list that opened the dialog shows it.
                                CategoryViewModel myParent = _parent.GetCategory(selectedViewModel.Category.UID);
                                category.ParentCategory = selectedViewModel.Category;
                            myParent.AddItem(
                                new CategoryViewModel(_parent,
                                                      myParent,
                                                      category));
                        }
                        else
                        {
                            new MessageDialogViewModel(
                                    TranslationHelper.
                                        TranslateText(
                                            "CreateCategoryViewModel.3",
                                            "Please select a Category to use as parent or select a diferent option.")).
                                    ShowDialog();
                            return;
                        }
                        break;
                }
                // Adding and saving happen only after a branch has set the parent. Both use the
                // parent's context, the same one the inner tree was built over.
                context.AddToCategories(category);
                context.SaveChanges();
                InvokeDoCloseWindow(true);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Wraps a new CreateCategoryView bound to this view model in a pop-up shell and returns
        /// the shell's modal result.
        /// </summary>
        public bool? ShowDialog()
        {
            UserControl view =
                ViewFactory.CreateView(
                    new CreateCategoryView(), this);
            var popUpDialog =
                new PopUpDialogShellView(this, view);
            return popUpDialog.ShowDialog();
        }

        #endregion
        /// <summary>
        /// Empty body: this override never cancels the closing.
        /// </summary>
        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {

        }

        #region Nested type: SubCategoryOptions

        /// <summary>
        /// Placement choices. The numeric values are explicit, and MainCategory is the default
        /// value of _option.
        /// </summary>
        private enum SubCategoryOptions
        {
            MainCategory = 0,
            SubCategoryOfSelected = 1,
            SubCategoryOf = 2
        }

        #endregion
    }
}
