/*
 * Walks a WPF visual tree depth-first from a root and returns, in visit order, each element whose
 * runtime type is exactly T. The public entry creates the list, and the private recursion fills it
 * through both a ContentControl's Content and each visual child.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace ralbeVia.Translation
{
    public static class ControlCollector<T>
    {
        public static List<T> GetVisualTreeInfo(Visual visual)
        {
            var ret = new List<T>();
            if (visual == null)
                return ret;

            GetControlsList(ret, visual);
            return ret;
        }

        private static void GetControlsList(List<T> ret, Visual visual)
        {
            if (visual == null)
                return;

            // Exact type comparison, so an element of a type derived from T is not collected.
            if (typeof(T) == visual.GetType())
                ret.Add((T)System.Convert.ChangeType(visual, typeof(T)));

            var element = visual as ContentControl;
            if(element != null)
            {
                GetControlsList(ret, element.Content as Visual);
            }

            int numVisuals = VisualTreeHelper.GetChildrenCount(visual);

            for (int i = 0; i < numVisuals; i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                GetControlsList(ret, child);
            }
        }
    }
}
