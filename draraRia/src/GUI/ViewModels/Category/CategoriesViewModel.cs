/*
 * Holds a category tree built from one database context and runs the category commands of the main
 * window. The tree is rebuilt whenever Context is set or a move succeeds. Each rebuild swaps in a
 * new root collection, reapplies the current filter and raises Categories. Selecting a category
 * calls SelectionChanged, which only the instance made with a MainViewModel forwards to
 * ShowEntries; an instance made with a context alone is a picker whose clicks are reported through
 * ItemWasClicked. The commands open a dialog on the selected category and, after OK, save, refresh
 * the entries or rebuild the tree.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;
using draraRia.Lib.GUI.Views.Category;

namespace draraRia.Lib.GUI.ViewModels.Category
{
    /// <summary>
    /// The category tree: the main one (its selection shows the category's entries) or a picker
    /// tree of the create, move and delete dialogs.
    /// </summary>
    public class CategoriesViewModel : ViewModelBase
    {
        public delegate void ItemWasClickedDelegate();

        /// <summary>
        /// Raised by DoInvokeItemWasClicked; DeleteCategoryViewModel subscribes to it to switch its
        /// option to moving the entries.
        /// </summary>
        public event ItemWasClickedDelegate ItemWasClicked;

        /// <summary>
        /// Null in picker trees, which makes SelectionChanged and the refresh after a delete do
        /// nothing.
        /// </summary>
        private readonly MainViewModel _parent;
        private draraRiaEntities _context;
        private ObservableCollection<CategoryViewModel> _categories = new ObservableCollection<CategoryViewModel>();
        private string _filter;

        /// <summary>
        /// The main tree: _context stays null and the tree stays empty until Context is set.
        /// </summary>
        public CategoriesViewModel(MainViewModel parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// A picker tree: setting Context here loads the tree at once, and _parent stays null.
        /// </summary>
        public CategoriesViewModel(draraRiaEntities context)
        {
            Context = context;
        }

        /// <summary>
        /// Setting it loads the tree from the database.
        /// </summary>
        internal draraRiaEntities Context
        {
            get { return _context; }
            set
            {
                _context = value;
                LoadCategories();
            }
        }

        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return _categories; }
        }

        public string Filter
        {
            get { return _filter; }
            set
            {
                if (_filter != value)
                {
                    _filter = value;
                    ApplyFilter();
                    InvokePropertyChanged("Filter");
                }
            }
        }

        public override void ShowSubViews(UserControl view)
        {
        }

        /// <summary>
        /// All categories are loaded in one query, so the context links every category to its
        /// sub-categories.
        /// </summary>
        private void LoadCategories()
        {
            var categories = new ObservableCollection<CategoryViewModel>();
            if (_context != null)
            {
                // Only the roots are picked here, filtered in memory and ordered by name; each
                // CategoryViewModel constructor adds its own sub-categories, sorted the same way.
                foreach (Categories category in _context.Categories.ToList().Where(c => c.ParentCategory == null).OrderBy(c => c.Name))
                {
                    // For a main category the tree is both root and parent, which lets
                    // CategoryViewModel.Remove take it out of this collection.
                    categories.Add(new CategoryViewModel(this, this, category));
                }
            }
            // A null context leaves an empty tree. The collection is replaced rather than cleared,
            // so Categories must be raised for bindings to pick up the new instance.
            _categories = categories;
            // The current filter is applied to the new items, so a rebuild keeps hiding what the
            // user filtered out.
            ApplyFilter();
            InvokePropertyChanged("Categories");
        }

        private void ApplyFilter()
        {
            foreach (CategoryViewModel category in _categories)
            {
                category.ApplyFilter(_filter);
            }
        }

        public void DoInvokeItemWasClicked()
        {
            if (ItemWasClicked != null)
            {
                ItemWasClicked();
            }
        }

        /// <summary>
        /// Called by a category when it is selected; in the main tree it shows its entries.
        /// </summary>
        internal void SelectionChanged(CategoryViewModel categoryViewModel)
        {
            if (_parent != null)
            {
                _parent.ShowEntries(_context, categoryViewModel);
            }
        }

        public CategoryViewModel GetSelectedCategory()
        {
            return Find(item => item.IsSelected);
        }

        public CategoryViewModel GetCategory(Guid uid)
        {
            return Find(item => item.Category.UID.Equals(uid));
        }

        private CategoryViewModel Find(Func<CategoryViewModel, bool> match)
        {
            // The search is depth-first in display order and lazy, so it stops at the first match;
            // e.g. with roots A (child A1) and B, GetSelectedCategory checks A, then A1, then B.
            return _categories.Select(item => item.Find(match)).FirstOrDefault(item => item != null);
        }

        public void AddItem(CategoryViewModel item)
        {
            // Appended without sorting or filtering.
            _categories.Add(item);
        }

        public void ClearSelection()
        {
            // Only the first selected item found is cleared.
            CategoryViewModel selected = GetSelectedCategory();
            if (selected != null)
            {
                selected.IsSelected = false;
            }
        }

        #region DoExecuteCommand Helpers

        internal void DoExecuteNewCategoryCommand()
        {
            try
            {
                // The selected category may be null here; it is passed on as it is.
                new CreateCategoryViewModel(this, GetSelectedCategory()).ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Renames the selected category: the name is saved on OK and restored on Cancel.
        /// </summary>
        internal void DoExecuteOpenCategoryCommand()
        {
            try
            {
                CategoryViewModel selected = GetSelectedCategoryOrNotify();
                if (selected == null)
                {
                    return;
                }
                string oldName = selected.Name;
                // The category view model doubles as the rename dialog's view model, so its Title
                // becomes the dialog title.
                selected.Title = TranslationHelper.TranslateText("CategoriesViewModel.0001", "Rename Category");
                UserControl view = ViewFactory.CreateView(new EditCategoryView(), selected);
                if (new PopUpDialogShellView(selected, view).ShowDialog() == true)
                {
                    // The dialog edits Name, which writes straight into the entity, so OK only has
                    // to save the context.
                    _context.SaveChanges();
                }
                else
                {
                    // Cancel puts the old name back through the setter, which also raises Name and
                    // PathName.
                    selected.Name = oldName;
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        internal void DoExecuteDeleteCategoryCommand()
        {
            try
            {
                CategoryViewModel selected = GetSelectedCategoryOrNotify();
                if (selected == null)
                {
                    return;
                }
                var deleteCategoryViewModel = new DeleteCategoryViewModel(this, selected);
                UserControl view = ViewFactory.CreateView(new DeleteCategoryView(), deleteCategoryViewModel);
                if (new PopUpDialogShellView(deleteCategoryViewModel, view, 600, 500).ShowDialog() == true && _parent != null)
                {
                    // Only the main tree refreshes the entries list, and it passes no category,
                    // since the deleted one may have been shown.
                    _parent.ShowEntries(_context, null);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        internal void DoExecuteMoveCategoryCommand()
        {
            try
            {
                CategoryViewModel selected = GetSelectedCategoryOrNotify();
                if (selected == null)
                {
                    return;
                }
                var moveCategoryViewModel = new MoveCategoryViewModel(this, selected);
                UserControl view = ViewFactory.CreateView(new MoveCategoryView(), moveCategoryViewModel);
                if (new PopUpDialogShellView(moveCategoryViewModel, view, 600, 500).ShowDialog() == true)
                {
                    // The move changed parents, so the whole tree is rebuilt and every old view
                    // model, including selected, is dropped.
                    LoadCategories();
                    // The new view model is found by the entity's UID; Select expands its
                    // ancestors and, through IsSelected, shows its entries in the main tree.
                    GetCategory(selected.Category.UID).Select();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
            }
        }

        private CategoryViewModel GetSelectedCategoryOrNotify()
        {
            CategoryViewModel selected = GetSelectedCategory();
            if (selected == null)
            {
                // Shows a notice; the null return lets callers stop when nothing is selected.
                new MessageDialogViewModel(TranslationHelper.TranslateText("MainViewModel.1", "Please select a category first!"), TranslationHelper.TranslateText("MainViewModel.0007", "Notification:")).ShowDialog();
            }
            return selected;
        }

        #endregion //DoExecuteCommand Helpers
    }
}
