/*
 * Drives the dialog that moves selected entries to another category picked in an embedded category
 * tree. OK is enabled only when a selected category differs from the entries' current parent, or
 * whenever a category is selected if there is no current parent. On OK it gathers the underlying
 * Entries objects, moves them with CategoryManager, saves the tree's context and closes with true,
 * which EntriesViewModel takes as the cue to reload; cancel closes with false.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.ViewModels.Category;
using draraRia.Lib.GUI.Views.Category;
using ralbeVia.ErrorHandling;
using System.Reflection;
using draraRia.Lib.BOL;
using draraRia.DBLayer;

#endregion

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    class MoveEntryViewModel : PopUpDialogBaseViewModel
    {
        private readonly CategoriesViewModel _categoriesViewModel;
        private readonly CategoryViewModel _currentParent;
        private readonly List<EntryViewModel> _selectedEntries; 

        public MoveEntryViewModel(CategoriesViewModel categoriesViewModel, CategoryViewModel currentParent, List<EntryViewModel> selectedEntries)
        {
            _categoriesViewModel = categoriesViewModel;
            _currentParent = currentParent;
            _selectedEntries = selectedEntries;
            Title = TranslationHelper.TranslateText("MoveEntryViewModel.0001", "Move selected Entries");
        }

        public override void ShowSubViews(UserControl view)
        {
            base.ShowSubViews(view);
            // The category tree is added to the Grid that the view registers under the _treeRegion
            // name.
            Grid region = RegionManager.GetRegion(view, "_treeRegion");
            region.Children.Add(ViewFactory.CreateView(new CategoryTreeView(), _categoriesViewModel));
        }

        #region CancelCommand

        public ICommand CancelCommand
        {
            get { return new RelayCommand(param => DoExecuteCancelCommand()); }
        }

        private void DoExecuteCancelCommand()
        {
            try
            {
                InvokeDoCloseWindow(false);
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        #endregion

        #region OkCommand

        public ICommand OkCommand
        {
            get { return new RelayCommand(param => DoExecuteOkCommand(),
                param => OkIsEnabled());}
        }

        /// <summary>
        /// Example: with current parent A, selecting A disables OK and selecting B enables it;
        /// categories are compared by UID.
        /// </summary>
        private bool OkIsEnabled()
        {
            var selectedCategory = _categoriesViewModel.GetSelectedCategory();
            if (selectedCategory != null)
            {
                if (_currentParent == null || !selectedCategory.Category.UID.Equals(_currentParent.Category.UID))
                {
                    return true;
                }
            }
            return false;
        }

        private void DoExecuteOkCommand()
        {
            try
            {
                // Moving and saving both use the context of the categories view model the dialog
                // was given.
                draraRiaEntities context = _categoriesViewModel.Context;

                List<Entries> selectedEntries = new List<Entries>();

                foreach (var entryViewModel in _selectedEntries)
                {
                    selectedEntries.Add(entryViewModel.Entry);
                }

                CategoryViewModel selectedCategory = _categoriesViewModel.GetSelectedCategory();

                if (selectedCategory != null)
                {
                    // Without a current parent the overload that takes no source category is used.
                    if (_currentParent != null)
                    {
                        CategoryManager.MoveEntries(context, _currentParent.Category, selectedCategory.Category, selectedEntries);
                    }
                    else
                    {
                        CategoryManager.MoveEntries(context, selectedCategory.Category, selectedEntries);
                    }
                }

                // Runs even when no category is selected, and the dialog then still closes with
                // true.
                context.SaveChanges();

                InvokeDoCloseWindow(true);
            }
            catch (Exception e)
            {
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }
        #endregion

        public override void WindowIsClosing(object sender, CancelEventArgs e)
        {
            
        }
    }
}
