/*
 * A list item that offers a further search below the entries list. Its display type picks both the
 * text shown and which search of the parent EntriesViewModel runs. With MoreThan100EntriesFound,
 * the text names EntriesViewModel.SEARCHFORNORMALCOUNT and the command calls
 * SearchForMoreThan100Entries. Any other display type offers a search in all categories.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    public class SearchAllEntryViewModel : ViewModelBase
    {
        private readonly EntriesViewModel _parent;
        private readonly DisplayTypes _displayType;

        public SearchAllEntryViewModel(EntriesViewModel parent, DisplayTypes displayType)
        {
            _parent = parent;
            _displayType = displayType;
        }

        public string Text
        {
            get
            {
                if (_displayType == DisplayTypes.MoreThan100EntriesFound)
                    return string.Format(TranslationHelper.TranslateText("SearchAllEntryViewModel.2", "More than {0} entries found, show all..."), EntriesViewModel.SEARCHFORNORMALCOUNT);
                return TranslationHelper.TranslateText("SearchAllEntryViewModel.1", "Search in all categories...");
            }
        }

        internal void DoExecuteSearchForAllCommand()
        {
            try
            {
                if (_displayType == DisplayTypes.MoreThan100EntriesFound)
                    _parent.SearchForMoreThan100Entries();
                else
                    _parent.SearchForAllEntries();
            }
            catch (Exception e)
            {
                // A failing search is reported through ErrorHandler and not passed on to the
                // caller.
                ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), e);
            }
        }

        public override void ShowSubViews(UserControl view)
        {
        }
    }
}
