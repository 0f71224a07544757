/*
 * Code-behind for the entries list: it translates its controls, forwards the filter text to the
 * bound entries view model, opens items on double-click and ties the busy spinner to an overlay's
 * visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using draraRia.Lib.GUI.ViewModels.Entry;

namespace draraRia.Lib.GUI.Views.Entry
{
    public partial class EntriesView : UserControl
    {
        public EntriesView()
        {
            InitializeComponent();
            ralbeVia.Translation.TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }

        private void _txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            EntriesViewModel viewModel = this.DataContext as EntriesViewModel;
            if (viewModel != null) viewModel.Filter = _txtFilter.Text;
        }

        private void ListBoxItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            // A list item holds either an entry or the search-all item; each type is tested on its
            // own and runs its matching command.
            EntryViewModel entryViewModel = item.Content as EntryViewModel;
            if (entryViewModel != null)
                entryViewModel.DoExecuteOpenCommand();

            SearchAllEntryViewModel searchAllEntryViewModel = item.Content as SearchAllEntryViewModel;
            if (searchAllEntryViewModel != null)
                searchAllEntryViewModel.DoExecuteSearchForAllCommand();
        }

        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border border = sender as Border;
            if (border != null)
                BusyControl.Spin = (border.Visibility == Visibility.Visible);
        }
    }
}
