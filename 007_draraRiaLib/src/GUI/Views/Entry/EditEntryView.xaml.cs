using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.Translation;
using draraRia.Lib.GUI.ViewModels.Entry;

namespace draraRia.Lib.GUI.Views.Entry
{
  /// <summary>
  /// Interaktionslogik für EditEntryView.xaml
  /// </summary>
  public partial class EditEntryView
  {
    public EditEntryView()
    {
      InitializeComponent();
      TranslationHelper.Instance().TranslateControl(MethodInfo.GetCurrentMethod(), _layoutRoot);
    }
    private void FileListBox_Drop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        var filesToAdd = e.Data.GetData(DataFormats.FileDrop, true) as string[];
        var viewModel = DataContext as EntryViewModel;
        if (viewModel != null)
          viewModel.AddFileAttachments(filesToAdd);
      }
    }

    private void ListBoxItem_DoubleClick(object sender, MouseButtonEventArgs e)
    {
      var clickedItem = sender as ListBoxItem;
      var linkViewModel = clickedItem.Content as LinkViewModel;
      if (linkViewModel != null)
        linkViewModel.DoExecuteEditCommand();

      var imageViewModel = clickedItem.Content as ImageViewModel;
      if (imageViewModel != null)
        imageViewModel.DoExecuteEditCommand();

      var fileViewModel = clickedItem.Content as FileViewModel;
      if (fileViewModel != null)
        fileViewModel.DoExecuteEditCommand();
    }
  }
}
