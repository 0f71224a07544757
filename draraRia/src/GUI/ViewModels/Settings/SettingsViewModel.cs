/*
 * Drives the settings screen. Once the view is shown, it puts a tab strip into one region and
 * swaps the update, database or about page into a content region, keeping the current page in
 * _activeViewModel. The update page tints UpdateSettingsBackground, which is re-raised after each
 * swap. The status bar sets WorkingText at once but reveals the busy indicator only if HideBusy
 * does not follow ShowBusy within 400 ms, so short work causes no flicker. ShowSubViews must run
 * before any page command, because every page command looks up regions in the stored view.
 */
using System;
using System.Windows.Media;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Utils.WPF;
using draraRia.Lib.GUI.Views;
using draraRia.Lib.GUI.Views.Settings;
using Brush = System.Windows.Media.Brush;
using Timer = System.Timers.Timer;

namespace draraRia.Lib.GUI.ViewModels.Settings
{
  public class SettingsViewModel : ViewModelBase
  {
    private readonly ShellViewModel _parent;
    private ViewModelBase _activeViewModel;
    private SettingsTabsViewModel _tabViewModel;
    private UserControl _view;
    private string _workingText;
    private Visibility _workingVisibility = Visibility.Collapsed;
    private readonly Timer _showBusyTimer = new Timer();

    public SettingsViewModel(ShellViewModel parent)
    {
      _parent = parent;
      // Starts stopped; ShowBusy starts it, and its Elapsed event fires on a thread-pool thread.
      _showBusyTimer.Interval = 400;
      _showBusyTimer.Elapsed += ShowBusyTimerElapsed;
      _showBusyTimer.Stop();
    }

    public Action DoShowSettings { get; set; }

    public Brush UpdateSettingsBackground
    {
      get
      {
        // Semi-transparent orange (alpha 100 of 255) while the update page is active, transparent
        // otherwise.
        if (_activeViewModel.GetType() == typeof (SettingsUpdateViewModel))
          return new SolidColorBrush(Color.FromArgb(100, 255, 125, 0));

        return Brushes.Transparent;
      }
    }

    public override void ShowSubViews(UserControl view)
    {
      _view = view;

      var tabRegion = RegionManager.GetRegion(_view, "_tabsRegion");
      _tabViewModel = new SettingsTabsViewModel(this);
      tabRegion.Children.Add(ViewFactory.CreateView(new SettingsTabsView(), _tabViewModel));

      // With a database open the database page is shown first, otherwise the update page.
      if (BootStrapper.MainViewModel.IsDatabaseOpen)
        DoExecuteShowDatabaseSettingsCommand();
      else
        DoExecuteShowUpdateSettingsCommand();
    }

    public ICommand ShowUpdateSettingsCommand()
    {
      return new RelayCommand(p => DoExecuteShowUpdateSettingsCommand());
    }

    public void DoExecuteShowUpdateSettingsCommand()
    {
      try
      {
        var contentRegion = RegionManager.GetRegion(_view, "_contentRegion");
        var viewModel = new SettingsUpdateViewModel();
        // Clearing before adding leaves only the chosen page in the region.
        contentRegion.Children.Clear();
        contentRegion.Children.Add(ViewFactory.CreateView(new SettingsUpdateView(), viewModel));
        _activeViewModel = viewModel;
        InvokePropertyChanged("UpdateSettingsBackground");
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    public ICommand ShowDatabaseSettingsCommand()
    {
      return new RelayCommand(p => DoExecuteShowDatabaseSettingsCommand());
    }

    public void DoExecuteShowDatabaseSettingsCommand()
    {
      try
      {
        var contentRegion = RegionManager.GetRegion(_view, "_contentRegion");
        var viewModel = new SettingsDatabaseViewModel(BootStrapper.MainViewModel, this);
        contentRegion.Children.Clear();
        contentRegion.Children.Add(ViewFactory.CreateView(new SettingsDatabaseView(), viewModel));
        _activeViewModel = viewModel;
        InvokePropertyChanged("UpdateSettingsBackground");
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    internal void DoExecuteSaveAndExitCommand()
    {
      try
      {
        _parent.HideSettings();
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    internal void DoExecuteShowAboutCommand()
    {
      var contentRegion = RegionManager.GetRegion(_view, "_contentRegion");
      var viewModel = new SettingsAboutViewModel();
      contentRegion.Children.Clear();
      contentRegion.Children.Add(ViewFactory.CreateView(new SettingsAboutView(), viewModel));
      _activeViewModel = viewModel;
      InvokePropertyChanged("UpdateSettingsBackground");
    }

    #region Status Bar

    public string WorkingText
    {
      get { return _workingText; }

      set
      {
        // Equal values raise no PropertyChanged.
        if (_workingText == value)
          return;
        _workingText = value;
        InvokePropertyChanged("WorkingText");
      }
    }

    public Visibility WorkingVisibility
    {
      get { return _workingVisibility; }
      set
      {
        if (_workingVisibility == value)
          return;
        _workingVisibility = value;
        InvokePropertyChanged("WorkingVisibility");
      }
    }

    internal void ShowBusy(string statusText)
    {
      WorkingText = statusText;
      // Stop then Start restarts the 400 ms wait, so each new status text delays the indicator
      // again.
      _showBusyTimer.Stop();
      _showBusyTimer.Start();
    }

    private void ShowBusyTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      lock (_showBusyTimer)
      {
        // An Elapsed event already queued when HideBusy stopped the timer finds it disabled and
        // returns, so a late tick cannot show the indicator after hiding.
        if (!_showBusyTimer.Enabled)
          return;
        _showBusyTimer.Stop();
        WorkingVisibility = Visibility.Visible;
      }
    }

    internal void HideBusy()
    {
      lock (_showBusyTimer)
      {
        // Example: ShowBusy at 0 ms and HideBusy at 250 ms stop the timer before its 400 ms tick,
        // so the indicator never appears.
        _showBusyTimer.Stop();
        WorkingVisibility = Visibility.Collapsed;
      }
    }

    #endregion
  }
}
