using System.Windows.Controls;

namespace draraRia.Lib.GUI.Views {
    /// <summary>
    /// Interaction logic for MainMenuExitToolBoxControl.xaml
    /// </summary>
    public partial class MainMenuExitToolBoxControl : UserControl {
        public MainMenuExitToolBoxControl() {
            InitializeComponent();
        }
    }
}
