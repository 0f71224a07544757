/*
 * Code-behind that loads the link editing layout and translates its controls.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ralbeVia.Translation;
using ralbeVia.ErrorHandling;
using System.Reflection;

#endregion

namespace draraRia.Lib.GUI.Views.Entry
{
    public partial class LinkEditView : UserControl
    {
        #region constructor...
        /// <summary>
        /// Translation must follow InitializeComponent, since _layoutRoot is only set once the XAML
        /// is loaded.
        /// </summary>
        public LinkEditView()
        {
            InitializeComponent();
            TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
        }
        #endregion
    }
}
