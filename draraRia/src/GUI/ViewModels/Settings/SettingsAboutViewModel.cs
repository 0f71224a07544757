/*
 * Backs the about page of the settings screen: it shows the running version text and exposes four
 * commands that open web pages. Three of them go through LicenseLinkOpener, and one starts a fixed
 * web address directly. Each command catches any exception and hands it to ErrorHandler with the
 * current method, so a failed launch never escapes to the view.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ApplicationInfo;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.LicenseManager;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels.Settings
{
  internal class SettingsAboutViewModel : ViewModelBase
  {
    public string VersionText
    {
      // The format string is looked up by key, with the English text as fallback, and the version
      // string is filled into {0}.
      get { return string.Format(TranslationHelper.TranslateText("SettingsAboutViewModel.0001", "Version: {0}"), ApplicationInfos.GetVersionStr()); }
    }

    public override void ShowSubViews(UserControl view)
    {
    }

    public ICommand OpenLinkToAlsanexCommand
    {
      // Each getter returns a fresh RelayCommand that ignores its parameter; no can-execute
      // predicate is passed.
      get { return new RelayCommand(param => DoExecuteOpenLinkToAlsanexCommand()); }
    }

    public ICommand OpenLinkToDraraRiaCommand
    {
      get { return new RelayCommand(param => DoExecuteOpenLinkToDraraRiaCommand()); }
    }

    public ICommand OpenLinkToAlsanexAGBsCommand
    {
      get { return new RelayCommand(param => DoExecuteOpenLinkToAlsanexAGBsCommand()); }
    }

    public ICommand OpenLinkToSharpZipLibCommand
    {
      get { return new RelayCommand(param => DoExecuteOpenLinkToSharpZipLibCommand()); }
    }

    private void DoExecuteOpenLinkToAlsanexCommand()
    {
      try
      {
        LicenseLinkOpener.Instance.OpenLinkTo_AlsaNex();
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    private void DoExecuteOpenLinkToDraraRiaCommand()
    {
      try
      {
        LicenseLinkOpener.Instance.OpenLinkTo_DraraRia();
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    private void DoExecuteOpenLinkToAlsanexAGBsCommand()
    {
      try
      {
        LicenseLinkOpener.Instance.OpenLinkTo_AlsaNexAGBs();
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }

    private void DoExecuteOpenLinkToSharpZipLibCommand()
    {
      try
      {
        // Process.Start given a web address opens it with the system's default handler, normally
        // the browser.
        Process.Start("http://www.icsharpcode.net/opensource/sharpziplib/");
      }
      catch (Exception ex)
      {
        ErrorHandler.Instance.HandleError(MethodInfo.GetCurrentMethod(), ex);
      }
    }
  }
}
