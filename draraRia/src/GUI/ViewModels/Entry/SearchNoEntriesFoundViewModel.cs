/*
 * Supplies the translated "No entries found..." text for a search result view that has no
 * sub-regions to fill.
 */
using System.Windows.Controls;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels.Entry
{
    public class SearchNoEntriesFoundViewModel : ViewModelBase
    {
        public string Text
        {
            get
            {
                return TranslationHelper.TranslateText("SearchNoEntriesFoundViewModel.1", "No entries found...");
            }
        }

        public override void ShowSubViews(UserControl view)
        {

        }
    }
}
