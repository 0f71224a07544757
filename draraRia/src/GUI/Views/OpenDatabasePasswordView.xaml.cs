/*
 * Code-behind for a password view: after translating its controls it puts keyboard focus on the
 * password box the first time the view loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using draraRia.Lib.GUI.ViewModels;
using System.Reflection;

namespace draraRia.Lib.GUI.Views
{
    public partial class OpenDatabasePasswordView : UserControl
    {
        public OpenDatabasePasswordView()
        {
            InitializeComponent();
            ralbeVia.Translation.TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
            this.Loaded += new RoutedEventHandler(OpenDatabasePasswordView_Loaded);
        }

        void OpenDatabasePasswordView_Loaded(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, _txtPassword);
            // The handler detaches itself, so a later Loaded, which fires again when the view is
            // re-added, leaves focus alone.
            this.Loaded -= new RoutedEventHandler(OpenDatabasePasswordView_Loaded);
        }
    }
}
