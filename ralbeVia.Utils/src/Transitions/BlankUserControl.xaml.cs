/*
 * Empty user control whose constructor only loads its markup, which declares no content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ralbeVia.Utils.Transitions
{
    /// <summary>
    /// Interaction logic for BlankUserControl.xaml
    /// </summary>
    public partial class BlankUserControl : UserControl
    {
        public BlankUserControl()
        {
            InitializeComponent();
        }
    }
}
