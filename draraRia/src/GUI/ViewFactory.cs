/*
 * Joins a view to its view model: sets the data context, registers the view's regions and lets the
 * view model fill them (the view models look their regions up at once in ShowSubViews).
 */
using System.Windows.Controls;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.Views;

namespace draraRia.Lib.GUI
{
    public class ViewFactory
    {
        public static UserControl CreateView(UserControl view, ViewModelBase viewModel)
        {
            if (view == null)
                view = new ViewNotFoundView();

            view.DataContext = viewModel;
            RegionManager.RegisterRegions(view);
            viewModel.ShowSubViews(view);
            return view;
        }
    }
}
