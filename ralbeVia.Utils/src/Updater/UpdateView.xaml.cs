/*
 * Code-behind for a user control that translates its layout after loading the markup and
 * subscribes to the embedded browser's Navigated event.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ralbeVia.Translation;

namespace ralbeVia.Utils.Updater
{
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();

            // Translation runs after InitializeComponent because _layoutRoot and its children
            // exist only once the markup has loaded.
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);

            _webBrowser.Navigated += new NavigatedEventHandler(_webBrowser_Navigated);
        }

        void _webBrowser_Navigated(object sender, NavigationEventArgs e)
        {
        }

    }
}
