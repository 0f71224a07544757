/*
 * Defines the close callback type used by dialog view models and a static registry of layout
 * regions. RegionManager scans an owner's visual tree for Grids whose name ends in "region",
 * ignoring case, and stores them per owner, keyed by name. Callers then fetch a grid by owner and
 * name. Loaded rescans UserControl owners and Unloaded drops an owner's entries, so GetRegion
 * finds grids only while the owner is registered.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using ralbeVia.Utils.WPF;
using ralbeVia.Translation;

namespace ralbeVia.Utils.WPF
{
    public class ViewHelper
    {

        public delegate void CloseWindowDelegate(bool? result);
    }

    public class RegionManager
    {
        /// <summary>
        /// Maps each owner element to its grids by name. The map is static, so entries stay for
        /// every owner until UnregisterRegions removes them.
        /// </summary>
        private static Dictionary<UIElement, Dictionary<string, Grid>> _regions = new Dictionary<UIElement, Dictionary<string, Grid>>();

        public static void RegisterRegions(UserControl control)
        {
            control.Unloaded += new RoutedEventHandler(control_Unloaded);
            control.Loaded += new RoutedEventHandler(control_Loaded);
            // Scans right away instead of waiting for Loaded.
            DoRegisterRegions((Visual)control.Content, control);
        }

        public static void RegisterRegions(Window control)
        {
            control.Unloaded += new RoutedEventHandler(control_Unloaded);
            control.Loaded += new RoutedEventHandler(control_Loaded);
            DoRegisterRegions((Visual)control.Content, control);
        }

        public static void control_Loaded(object sender, RoutedEventArgs e)
        {
            UserControl control = sender as UserControl;
            if (control != null)
            {
                DoRegisterRegions((Visual)control.Content, control);
            }
        }

        public static void control_Unloaded(object sender, RoutedEventArgs e)
        {
            UIElement control = sender as UIElement;
            if (control != null)
            {
                UnregisterRegions(control);
            }
        }

        /// <summary>
        /// A depth-first walk that recurses into every child, region grids included, so nested
        /// regions register under the same owner. A child that is not a Visual turns into null in
        /// the recursion, which stops there.
        /// </summary>
        private static void DoRegisterRegions(Visual myVisual, UIElement control)
        {
            if (myVisual == null)
            {
                return;
            }

            // Retrieve child visual elements:
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                DependencyObject dependencyChild = VisualTreeHelper.GetChild(myVisual, i);
                Visual visualChild = dependencyChild as Visual;

                if (dependencyChild != null)
                {
                    Grid child = visualChild as Grid;
                    // Unnamed grids have an empty Name and never match. For example,
                    // "_detailsRegion" lowers to "_detailsregion", which ends with "region".
                    if (child != null && child.Name.ToLower().EndsWith("region"))
                    {
                        RegisterRegions(child, control);
                    }

                    RegionManager.DoRegisterRegions(visualChild, control);
                }
            }
        }

        /// <summary>
        /// Raster die Regionen in der RegionManager.
        /// </summary>
        /// <param name="control">Das aktuelle Control.</param>
        private static void RegisterRegions(Grid grid, UIElement control)
        {
            if (!_regions.ContainsKey(control))
            {
                _regions.Add(control, new Dictionary<string, Grid>());
            }
            Dictionary<string, Grid> dici = _regions[control];
            // When a name repeats, the first grid found is kept and later ones are ignored.
            if (!dici.ContainsKey(grid.Name))
            {
                dici.Add(grid.Name, grid);
            }
        }

        public static Grid GetRegion(UIElement control, string regionName)
        {
            if (!_regions.ContainsKey(control))
            {
                return null;
            }
            Dictionary<string, Grid> dici = _regions[control];
            if (!dici.ContainsKey(regionName))
            {
                return null;
            }
            var value = dici[regionName];
            return value;
        }

        /// <summary>
        /// Unregister die Regionen des Controls, wenn das Control nicht mehr aktiv ist.
        /// </summary>
        /// <param name="control">Das aktuelle Control.</param>
        public static void UnregisterRegions(UIElement control)
        {
            if (_regions.ContainsKey(control))
            {
                _regions.Remove(control);
            }
        }
    }
}
