/*
 * Builds the editor window around an EntryViewModel. It translates the layout, places an
 * EditEntryView in the _detailsRegion, closes itself when the view model raises DoCloseWindow and
 * registers with WindowsObserver. Through IObservableWindow it reports HasChanges and can save and
 * close when asked.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.ViewModels.Entry;

namespace draraRia.Lib.GUI.Views.Entry
{
    /// <summary>
    /// The editor window of an entry, known to the WindowsObserver so that closing the program or
    /// updating asks about unsaved entries.
    /// </summary>
    public partial class EditEntryShellView : Window, IObservableWindow
    {
        private readonly EntryViewModel _viewModel;

        public EditEntryShellView(EntryViewModel viewModel)
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
            _viewModel = viewModel;
            _viewModel.DoCloseWindow += ViewModelDoCloseWindow;
            Closing += _viewModel.WindowIsClosing;
            // Unhooked on Closed, so a later DoCloseWindow no longer calls Close on this closed
            // window.
            Closed += (sender, e) => _viewModel.DoCloseWindow -= ViewModelDoCloseWindow;

            DataContext = _viewModel;
            // Regions are registered before _detailsRegion is looked up by name.
            RegionManager.RegisterRegions(this);
            Grid detailsRegion = RegionManager.GetRegion(this, "_detailsRegion");
            detailsRegion.Children.Add(ViewFactory.CreateView(new EditEntryView(), _viewModel));

            WindowsObserver.Instance.RegisterWindow(this);
        }

        public EntryViewModel ViewModel
        {
            get { return _viewModel; }
        }

        public bool HasChanges
        {
            get { return _viewModel.HasChanges; }
        }

        public bool SaveChangesAndClose()
        {
            // Unsaved changes are saved first. A failed Save returns false and keeps the window
            // open, and a window without changes closes at once.
            if (_viewModel.HasChanges && !_viewModel.Save())
                return false;
            Close();
            return true;
        }

        /// <summary>
        /// The window closes whatever result is passed.
        /// </summary>
        private void ViewModelDoCloseWindow(bool? result)
        {
            Close();
        }
    }
}
