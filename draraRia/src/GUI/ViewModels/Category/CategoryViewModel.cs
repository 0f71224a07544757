using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ralbeVia.Utils.WPF;
using draraRia.DBLayer;

namespace draraRia.Lib.GUI.ViewModels.Category
{
    /// <summary>
    /// One category of a tree, and the view model of the rename dialog (EditCategoryView).
    /// </summary>
    public class CategoryViewModel : PopUpDialogBaseViewModel
    {
        private readonly CategoriesViewModel _root;
        private readonly ViewModelBase _parent;
        private readonly Categories _category;
        private readonly ObservableCollection<CategoryViewModel> _subCategories = new ObservableCollection<CategoryViewModel>();
        private bool _isSelected;
        private bool _isExpanded;
        private Visibility _visibility = Visibility.Visible;

        /// <param name="parent">the CategoriesViewModel for a main category, else the parent CategoryViewModel</param>
        public CategoryViewModel(CategoriesViewModel root, ViewModelBase parent, Categories category)
        {
            _root = root;
            _parent = parent;
            _category = category;
            foreach (Categories subCategory in _category.SubCategories.OrderBy(c => c.Name))
            {
                _subCategories.Add(new CategoryViewModel(_root, this, subCategory));
            }
        }

        public Categories Category
        {
            get { return _category; }
        }

        public string Name
        {
            get { return _category.Name; }
            set
            {
                if (_category.Name != value)
                {
                    _category.Name = value;
                    InvokePropertyChanged("Name");
                    InvokePropertyChanged("PathName");
                }
            }
        }

        public string PathName
        {
            get { return _category.PathName; }
        }

        public ObservableCollection<CategoryViewModel> SubCategories
        {
            get { return _subCategories; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    InvokePropertyChanged("IsSelected");
                    if (_isSelected)
                    {
                        _root.SelectionChanged(this);
                    }
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    InvokePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Collapsed while the filter matches neither this category nor one of its sub-categories.
        /// </summary>
        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    InvokePropertyChanged("Visibility");
                }
            }
        }

        /// <summary>
        /// Selects this category and expands its parents, so that the tree shows it.
        /// </summary>
        internal void Select()
        {
            for (var parent = _parent as CategoryViewModel; parent != null; parent = parent._parent as CategoryViewModel)
            {
                parent.IsExpanded = true;
            }
            IsSelected = true;
        }

        public void AddItem(CategoryViewModel item)
        {
            _subCategories.Add(item);
            IsExpanded = true;
        }

        public bool HasSubCategories()
        {
            return _subCategories.Count > 0;
        }

        /// <summary>
        /// This category or the sub-category (at any depth) with the given UID; null if there is none.
        /// </summary>
        public CategoryViewModel GetCategory(Guid uid)
        {
            return Find(item => item.Category.UID.Equals(uid));
        }

        internal CategoryViewModel Find(Func<CategoryViewModel, bool> match)
        {
            if (match(this))
            {
                return this;
            }
            return _subCategories.Select(item => item.Find(match)).FirstOrDefault(item => item != null);
        }

        /// <summary>
        /// Removes this category from the tree.
        /// </summary>
        internal void Remove()
        {
            var parentCategory = _parent as CategoryViewModel;
            if (parentCategory != null)
            {
                parentCategory.SubCategories.Remove(this);
            }
            else
            {
                _root.Categories.Remove(this);
            }
        }

        /// <summary>
        /// Shows the category if its name contains the filter or a sub-category is shown, and
        /// expands it in the latter case. Returns whether it is shown.
        /// </summary>
        internal bool ApplyFilter(string filter)
        {
            bool subCategoryIsShown = false;
            foreach (CategoryViewModel subCategory in _subCategories)
            {
                if (subCategory.ApplyFilter(filter))
                {
                    subCategoryIsShown = true;
                }
            }
            if (subCategoryIsShown && !string.IsNullOrEmpty(filter))
            {
                IsExpanded = true;
            }
            bool isShown = string.IsNullOrEmpty(filter) || subCategoryIsShown
                           || (Name ?? string.Empty).ToLower().Contains(filter.ToLower());
            Visibility = isShown ? Visibility.Visible : Visibility.Collapsed;
            return isShown;
        }

        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
        }
    }
}
