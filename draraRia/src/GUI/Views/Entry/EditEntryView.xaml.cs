/*
 * Code-behind for the entry editor. It moves the entry's RTF between the view model and the rich
 * text box, adds files dropped on the file list as attachments, and opens the editor for a
 * double-clicked link, image or file item. If the DataContext is not an EntryViewModel, the text
 * and drop handlers do nothing.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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
      Loaded += EditEntryView_Loaded;
    }

    // the entry's text is kept as RTF; the rich text box is filled once loaded and hands each
    // change back to the view model with the plain text for the search
    private void EditEntryView_Loaded(object sender, RoutedEventArgs e)
    {
      // Unhooked while loading so that filling the box does not send the same text back, and so
      // that a repeated Loaded event cannot attach the handler twice.
      _rtfText.TextChanged -= RtfText_TextChanged;
      var viewModel = DataContext as EntryViewModel;
      if (viewModel != null && !string.IsNullOrEmpty(viewModel.RTFText))
        using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(viewModel.RTFText)))
          new TextRange(_rtfText.Document.ContentStart, _rtfText.Document.ContentEnd).Load(stream, DataFormats.Rtf);
      _rtfText.TextChanged += RtfText_TextChanged;
    }

    private void RtfText_TextChanged(object sender, TextChangedEventArgs e)
    {
      var viewModel = DataContext as EntryViewModel;
      if (viewModel == null)
        return;
      var text = new TextRange(_rtfText.Document.ContentStart, _rtfText.Document.ContentEnd);
      using (var stream = new MemoryStream())
      {
        text.Save(stream, DataFormats.Rtf);
        viewModel.SetText(Encoding.UTF8.GetString(stream.ToArray()), text.Text);
      }
    }
    private void FileListBox_Drop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // With autoConvert set to true, the drop data comes back as the paths of the dropped
        // files.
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

      // The item's content is checked against each type in turn, and only a matching view model
      // gets its edit command.
      var imageViewModel = clickedItem.Content as ImageViewModel;
      if (imageViewModel != null)
        imageViewModel.DoExecuteEditCommand();

      var fileViewModel = clickedItem.Content as FileViewModel;
      if (fileViewModel != null)
        fileViewModel.DoExecuteEditCommand();
    }
  }
}
