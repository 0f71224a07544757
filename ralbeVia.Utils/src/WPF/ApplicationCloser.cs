/*
 * Shuts the application down only after all tracked windows are closed and no background workers
 * are running, asking the user first when windows hold unsaved changes. ShutDown uses the WPF
 * application when one exists and otherwise exits the Windows Forms message loop.
 */
using ralbeVia.ILicenseManaging;
using ralbeVia.Translation;
using System.Threading;
using System.Windows;


namespace ralbeVia.Utils.WPF
{
    public class ApplicationCloser
    {
        #region ApplicationCloser

        public static bool ShutDown()
        {
            if (CloseAllOpenWindows())
            {
                if (Application.Current != null)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    System.Windows.Forms.Application.Exit();
                }
                return true;
            }
            return false;
        }

        public static bool CloseAllOpenWindows()
        {
            // With unsaved changes, answering anything other than Yes, or a failed close, aborts
            // the shutdown.
            if (WindowsObserver.Instance.OpenWindowsWithChangesExists())
            {
                var result = new MessageDialogViewModel(TranslationHelper.TranslateText("ApplicationCloser.0001", "There are still open Windows with changes, do you want to save the changes an close the windows?"), MessageDialogButtons.YesCancel).ShowDialog();
                if (result != MessageDialogResult.Yes)
                {
                    return false;
                }
                if (!WindowsObserver.Instance.CloseAllOpenWindows())
                {
                    return false;
                }
            }
            // This runs on every path that gets here, so windows without changes are closed too.
            WindowsObserver.Instance.CloseAllOpenWindows();
            if (BackgroundWorkersObserver.Instance.RunningWorkersExists())
            {
                // The method waits one second, once, for workers to finish. If any are still
                // running, the user is told and shutdown is refused.
                Thread.Sleep(1000);
            }
            if (BackgroundWorkersObserver.Instance.RunningWorkersExists())
            {
                new MessageDialogViewModel(TranslationHelper.TranslateText("ApplicationCloser.0003", "There are still some background operations running. Please wait a little before you close the programm...")).ShowDialog();
                return false;
            }
            return true;
        }

        #endregion
    }
}
