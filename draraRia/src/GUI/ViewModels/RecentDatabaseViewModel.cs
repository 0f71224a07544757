/*
 * Wraps one item of the recent-database list, parsed from a "name;path" string, and turns its open
 * and delete commands into calls on the owning OpenDatabaseViewModel. Deleting first asks for OK
 * or Cancel in a message dialog. Any exception in either command goes to ErrorHandler instead of
 * reaching the view.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels
{
  public class RecentDatabaseViewModel : ViewModelBase
  {
    private readonly string _databaseName;
    private readonly string _databasePath;
    private readonly OpenDatabaseViewModel _parent;

    public RecentDatabaseViewModel(OpenDatabaseViewModel parent, string recentDatabaseStr)
    {
      _parent = parent;
      // Example: "Notes;notes.db" gives name "Notes" and path "notes.db". With no ';' the path
      // stays null, and any parts after the second are ignored.
      var recentDBParts = recentDatabaseStr.Split(';');
      if (recentDBParts.Count() > 0)
        _databaseName = recentDBParts[0];
      if (recentDBParts.Count() > 1)
        _databasePath = recentDBParts[1];
    }

    public ICommand OpenDatabaseCommand
    {
      get { return new RelayCommand(param => DoExecuteOpenDatabaseCommand()); }
    }

    public ICommand DeleteEntryCommand
    {
      get { return new RelayCommand(param => DoExecuteDeleteEntryCommand()); }
    }

    public string DatabaseName
    {
      get { return _databaseName; }
    }

    public string DatabasePath
    {
      get { return _databasePath; }
    }

    public string RecentDBString
    {
      // Rebuilds the constructor's format, so an item can be stored and parsed back; a null path
      // yields "Notes;".
      get { return _databaseName + ";" + _databasePath; }
    }

    internal void DoExecuteOpenDatabaseCommand()
    {
      try
      {
        _parent.OpenDataBase(this);
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    internal void DoExecuteDeleteEntryCommand()
    {
      try
      {
        var messageDialogViewModel = new MessageDialogViewModel(
          string.Format(TranslationHelper.TranslateText("RecentDatabaseViewModel.1", TranslationHelper.TranslateText("RecentDatabaseViewModel.0002", "Do you really want to delete the entry '{0}' from the recent databases list?")), _databaseName),
          MessageDialogButtons.OKCancel);
        // Only Cancel stops here; any other result removes the item.
        if (messageDialogViewModel.ShowDialog() == MessageDialogResult.Cancel)
          return;

        _parent.DeleteEntry(this);
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    public override void ShowSubViews(UserControl view)
    {
    }
  }
}
