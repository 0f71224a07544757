/*
 * A wizard shell window that binds the given view model, translates its layout, registers the
 * window's regions and places the view into the Grid named _detailsRegion. It sets up no close
 * handling.
 */
using System.Windows;
using System.Windows.Controls;
using ralbeVia.Utils.WPF;
using System.Reflection;
using ralbeVia.Translation;

namespace ralbeVia.Utils.WPF
{
    public partial class PopUpWizardShellView : Window
    {
        UserControl _view;
        ViewModelBase _viewModel;

        public PopUpWizardShellView(ViewModelBase viewModel, UserControl view)
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), this._layoutRoot);
            _viewModel = viewModel;
            _view = view;
            this.DataContext = viewModel;
            // This must come after InitializeComponent, so Content exists for the visual-tree
            // scan, and before GetRegion.
            RegionManager.RegisterRegions(this);

            Grid shellRegion = RegionManager.GetRegion(this, "_detailsRegion");
            shellRegion.Children.Add(view);
        }
    }
}
