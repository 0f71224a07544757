using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ralbeVia.Translation;
using System.Reflection;

namespace draraRia.Lib.GUI.Views.Category
{
    /// <summary>
    /// Diese Klasse stellt einen View zum löschen der kategorie dar
    /// </summary>
    public partial class DeleteCategoryView : UserControl
    {
        public DeleteCategoryView()
        {
            InitializeComponent();
            ralbeVia.Translation.TranslationHelper.Instance().TranslateControl(MethodBase.GetCurrentMethod(), _layoutRoot);
        }
    }
}
