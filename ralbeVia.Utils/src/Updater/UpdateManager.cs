/*
 * Checks a remote SOAP update service for newer releases and downloads the offered package in the
 * background. GetUpdateInfo is the one path to the service: the worker entry points, the async
 * check and the download all call it. They report back through an UpdateViewModel or through
 * delegates the caller supplies. The download saves the package in the user's Personal folder; a
 * zip is unpacked into a temp folder and an installer is picked from it, and the result is that
 * path or an empty string. Check scheduling lives in application settings: SetNextCheckDate moves
 * the next-check date forward by the interval, and NeedsChecking compares that date with the
 * current time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using ralbeVia.ApplicationInfo;
using ralbeVia.ErrorHandling;
using ralbeVia.Utils.LicenseManager;
using ralbeVia.Utils.UpdateService;
using ralbeVia.Utils.Zip;
using ralbeVia.Utils.WPF;
using ralbeVia.WebUtils;
using System.ServiceModel;
using ralbeVia.Translation;

namespace ralbeVia.Utils.Updater
{
	public class UpdateManager
	{
        /// <summary>
        /// BackgroundWorker DoWork entry for the download. It expects the worker as sender and an
        /// UpdateViewModel as argument, and puts the installer path or an empty string into
        /// e.Result for RunWorkerCompleted. Exceptions go to the error handler together with e
        /// instead of being rethrown.
        /// </summary>
        public void DownloadUpdateFile(object sender, DoWorkEventArgs e)
        {
            try
            {
                BackgroundWorker backgroundWorker = sender as BackgroundWorker;
                UpdateViewModel progress = e.Argument as UpdateViewModel;
                e.Result = DoDownloadUpdateFile(progress, backgroundWorker, e);
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), ex, null, e);
            }
        }

        /// <summary>
        /// Number of days between update checks, kept in user settings; the setter saves at once so
        /// the value survives a restart.
        /// </summary>
        public int UpdateCheckInterval
        {
            get { return Properties.Settings.Default.UpdateCheckInterval; }
            set 
            { 
                Properties.Settings.Default.UpdateCheckInterval = value; 
                Properties.Settings.Default.Save(); 
            }
        }

        /// <summary>
        /// Schedules the next check UpdateCheckInterval days from now; for example, an interval of
        /// 7 set on the 1st gives the 8th at the same time of day. The date is persisted through
        /// DontCheckUntil.
        /// </summary>
        public void SetNextCheckDate()
        {
            DontCheckUntil = DateTime.Now.AddDays(UpdateCheckInterval);
        }

        /// <summary>
        /// Persisted date before which NeedsChecking reports false.
        /// </summary>
        public DateTime DontCheckUntil
        {
            get 
            {
                try
                {
                    return Properties.Settings.Default.NextUpdateCheckDate;
                }
                catch
                {
                    // If reading the stored date throws, it is reset to yesterday and saved, so
                    // NeedsChecking returns true and the failure does not repeat.
                    Properties.Settings.Default.NextUpdateCheckDate = DateTime.Now.AddDays(-1);
                    Properties.Settings.Default.Save();
                    return Properties.Settings.Default.NextUpdateCheckDate; 
                }
            }
            set 
            { 
                Properties.Settings.Default.NextUpdateCheckDate = value; 
                Properties.Settings.Default.Save(); 
            }
        }

        /// <summary>
        /// Queries the update service synchronously and returns its UpdateInfo, or null on any
        /// failure, so callers must treat null as no information. The flag is sent twice, negated
        /// as the fourth service argument and as is as the fifth.
        /// </summary>
        public UpdateInfo GetUpdateInfo(bool searchForLastFreeVersion)
        {
            UpdateServiceSoapClient client = null;
            try
            {
                // get license activation uid
                LicenseInfoToken license = LicenseManager.LicenseManager.Instance.GetLicenseInfo();
                
                // get installed version
                string currentVersion = ApplicationInfos.GetVersionStr();

                // Stays empty when no license is installed, so the request is still sent, just
                // without an activation id.
                string _activationUid = string.Empty;
                if (license != null)
                {
                    _activationUid = license.ActivationUid;
                }                

                client = new UpdateServiceSoapClient();
                // The endpoint address is fixed here, replacing whatever the client configuration
                // holds.
                client.Endpoint.Address = new System.ServiceModel.EndpointAddress("http://shop.vendor.example/Services/UpdateService.asmx");
                client.Open();
                UpdateInfo updateInfo;
                if (Environment.MachineName.ToLower() == "devbox7" || Environment.MachineName.ToLower() == "hv-devbox-v")
                {
                    currentVersion = "3.0.0.0";
                    updateInfo = client.GetUpdateInfoForDebug("vendor.example.updater", "draraRia", currentVersion, !searchForLastFreeVersion, searchForLastFreeVersion, _activationUid);
                }
                else
                {
                    updateInfo = client.GetUpdateInfo("vendor.example.updater", "draraRia", currentVersion, !searchForLastFreeVersion, searchForLastFreeVersion, _activationUid);
                }
                client.Close();
                return updateInfo;
            }
            catch (Exception ex)
            {
                if (client != null)
                {
                    // Abort is used rather than Close because Close on a faulted WCF channel
                    // throws again, while Abort tears the channel down unconditionally.
                    client.Abort();
                }
                string msg = ex.Message;
                // silent error handling
            }

            return null;
        }

        public delegate void CheckIfUpdtesAreExistingCompleted(UpdateInfo updateInfo);
        public delegate void CheckIfUpdtesAreExistingErrorHandler(string errorMsg);

        /// <summary>
        /// Carries the caller's delegates into the worker, and carries the fetched UpdateInfo back
        /// out through e.Result.
        /// </summary>
        class CheckUpdateArguments
        {
            internal CheckIfUpdtesAreExistingCompleted CheckCompletedHandler;
            internal CheckIfUpdtesAreExistingErrorHandler CheckErrorHandler;
            internal UpdateInfo UpdateInfo;
        }

        /// <summary>
        /// Runs the service query on a BackgroundWorker registered with BackgroundWorkersObserver.
        /// When started from the UI thread, the completion step, including any dialog and both
        /// delegates, runs back on that thread. Cancellation is switched off for this worker.
        /// </summary>
        public void CheckIfUpdatesAreExistingAsync(CheckIfUpdtesAreExistingCompleted checkCompletedHandler, CheckIfUpdtesAreExistingErrorHandler checkErrorHandler)
        {
            CheckUpdateArguments arg = new CheckUpdateArguments();
            arg.CheckCompletedHandler = checkCompletedHandler;
            arg.CheckErrorHandler = checkErrorHandler;            

            BackgroundWorker bgWorker = new BackgroundWorker();
            WPF.BackgroundWorkersObserver.Instance.RegisterWorker(bgWorker);
            bgWorker.DoWork += new DoWorkEventHandler(CheckIfUpdatesAreExisting);
            bgWorker.WorkerSupportsCancellation = false;
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CheckIfUpdatesAreExistingCompleted);
            bgWorker.RunWorkerAsync(arg);
        }

        /// <summary>
        /// Reports cancellation or a worker exception through the error delegate. Otherwise it
        /// calls the completed delegate with the fetched info, which is null when the service could
        /// not be queried.
        /// </summary>
        private void CheckIfUpdatesAreExistingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CheckUpdateArguments arg = e.Result as CheckUpdateArguments;

            if (e.Cancelled)
            {
                arg.CheckErrorHandler(TranslationHelper.TranslateText("UpdateManager.0001", "Operation was Canceled"));
                return;
            }
            if (e.Error != null)
            {
                arg.CheckErrorHandler(string.Format("Error: {0}", e.Error.Message));
                return;
            }

            // If the service says the license is invalid, the local license file is removed and
            // the user is told before the completed delegate runs.
            if (arg.UpdateInfo != null && arg.UpdateInfo.LicenseIsInvalid)
            {
                LicenseManager.LicenseManager.Instance.DeleteLicenseFile();
                MessageDialogViewModel msgDialog = new MessageDialogViewModel(TranslationHelper.TranslateText("UpdateManager.0002", "Your License is NOT Valid any more! Please activate a new License."));
                msgDialog.ShowDialog();
            }

            arg.CheckCompletedHandler(arg.UpdateInfo);            
        }

        /// <summary>
        /// Worker body: errors are swallowed so that an unreachable server produces no message, and
        /// GetUpdateInfo already returns null on failure.
        /// </summary>
        private void CheckIfUpdatesAreExisting(object sender, DoWorkEventArgs e)
        {
            try
            {
                CheckUpdateArguments arg = e.Argument as CheckUpdateArguments;
                arg.UpdateInfo = CheckIfUpdatesAreExisting();
                e.Result = arg;
            }
            catch
            {
                // silent handling 
                // no error must appear if update server is not availible
            }
        }

        /// <summary>
        /// Synchronous check for the newest version; null means the service could not be queried.
        /// </summary>
        public UpdateInfo CheckIfUpdatesAreExisting()
        {
            return GetUpdateInfo(false);
        }

        /// <summary>
        /// Base address for update files, taken from settings, with a built-in default when the
        /// setting is null or empty.
        /// </summary>
        private string UpdateUri
        {
            get
            {
                string uri = Properties.Settings.Default.UpdateURI;
                if (string.IsNullOrEmpty(uri))
                {
                    uri = "http://update.vendor.example/update/ralbevia/drararia/";
                }
                return uri;
            }
        }

        /// <summary>
        /// Returns only the first line of update.txt under UpdateUri. On failure it returns the
        /// text Error| followed by the exception message instead of throwing, so callers must test
        /// for that prefix.
        /// </summary>
        private string GetUpdateInfoFile()
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.Proxy = ProxyUtils.GetWebProxy();
                string updateInfo = string.Empty;

                string uri = UpdateUri + "update.txt";
                using (Stream stream = webClient.OpenRead(uri))
                {
                    StreamReader reader = new System.IO.StreamReader(stream);
                    updateInfo = reader.ReadLine();
                    stream.Close();
                }

                return updateInfo;
            }
            catch (Exception ex)
            {
                return "Error|" + ex.Message;
            }
        }

		/// <summary>
		/// Fetches update info, then streams the package to disk with progress in megabytes and
		/// checks for cancellation. It returns the path to run: the downloaded file for a non-zip,
		/// an installer from the unpacked folder for a zip. It returns an empty string when there
		/// is no update info, on cancellation, when no installer is found, or on any exception.
		/// </summary>
		private string DoDownloadUpdateFile(UpdateViewModel progress, BackgroundWorker backgroundWorker, DoWorkEventArgs e)
		{
			try
			{

				UpdateInfo updateInfo = GetUpdateInfo(false);

				progress.ProgressValue = 0;

				if (updateInfo != null)
				{
					// Starten des Downloads...
                    string _uri = updateInfo.DownloadURL;
                    // For en-us the download name is switched from the _de variant to the _en one;
                    // Replace changes every occurrence, so setup_de.zip becomes setup_en.zip.
                    if (TranslationHelper.Instance().GetCurrentLanguage().ToLower() == "en-us")
                    {
                        _uri = _uri.Replace("_de", "_en");
                    }

					// The package is saved in the user's Personal folder under the URI's file
					// name, and any earlier copy is deleted first.
					string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    dataPath = Path.Combine(dataPath, Path.GetFileName(_uri));

					if (File.Exists(dataPath))
					{
						File.Delete(dataPath);
					}

                    WebRequest webRequest = WebRequest.Create(_uri);
                    webRequest.Proxy = ProxyUtils.GetWebProxy();
                    HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
					// The maximum is whole megabytes by integer division: 5,500,000 bytes gives 5,
					// and a file under 1 MB gives 0.
					progress.ProgressMaximum = Convert.ToInt32(response.ContentLength / (1024 * 1024));

					using (Stream responseStream = response.GetResponseStream())
					using (FileStream outputStream = new FileStream(dataPath, FileMode.Create))
					{
						int bufferSize = 1024;
						byte[] buffer = new byte[bufferSize];
						int total = 0;
						// bufferSize is reused to hold the byte count of each read, and the loop
						// ends when Read returns 0.
						while ((bufferSize = responseStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							// Cancellation is checked once per block of up to 1 KB; after a
							// cancel, the partial file is deleted once both streams are closed.
							if (backgroundWorker.CancellationPending)
							{
								e.Cancel = true;
								break;
							}
							outputStream.Write(buffer, 0, bufferSize);

							total += bufferSize;
							// Progress counts whole megabytes written, so 3,200,000 bytes reports
							// 3.
							int mb = total / (1024 * 1024);
                            progress.ReportStatus(String.Format(TranslationHelper.TranslateText("UpdateManager.0003", "Downloading ({0}/{1} MB)..."), mb, progress.ProgressMaximum), mb);
						}
						responseStream.Close();
						outputStream.Close();

						if (e.Cancel && File.Exists(dataPath))
						{
							File.Delete(dataPath);
						}
					}

					// Datei wurde erfolgreich heruntergeladen!
					if (backgroundWorker.CancellationPending)
					{
						// A cancel that arrives after the last block still stops the work here,
						// before any unpacking.
						e.Cancel = true;
						return string.Empty;
					}

					if (Path.GetExtension(dataPath).ToLower() == ".zip")
					{
						progress.ReportStatus(TranslationHelper.TranslateText("UpdateManager.0004", "Download completed. Decompressing the Files... please wait a moment..."));

						// Entpacken
						string tempSetupDir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(dataPath));

						// Delete Directory if exist
						if (Directory.Exists(tempSetupDir))
						{
							// The temp folder is named after the package, so update_en.zip unpacks
							// into update_en under the temp path. The folder is deleted and
							// recreated so that stale files cannot be picked as the installer.
							Directory.Delete(tempSetupDir, true);
						}

						// Create Directory Again
						if (!Directory.Exists(tempSetupDir))
						{
							Directory.CreateDirectory(tempSetupDir);
						}

						ZipManager manager = new ZipManager(string.Empty);
						manager.UnzipArchive(dataPath, tempSetupDir + @"\", true);

						if (backgroundWorker.CancellationPending)
						{
							e.Cancel = true;
							return string.Empty;
						}

						progress.ReportStatus(TranslationHelper.TranslateText("UpdateManager.0005", "Validatiing setup..."));

						// Installer choice: Setup.exe at the top of the unpacked folder wins, then
						// the first .exe, then the first .msi. Subfolders are not searched.
						string setupPath = Path.Combine(tempSetupDir, "Setup.exe");
						if (File.Exists(setupPath))
						{
							dataPath = setupPath;
						}
						else
						{
							// search for setup msi or executable
							DirectoryInfo tempDirectory = new DirectoryInfo(tempSetupDir);

							if (tempDirectory.GetFiles("*.exe").Count() != 0)
							{
								foreach (FileInfo info in tempDirectory.GetFiles("*.exe"))
								{
									dataPath = info.FullName;
									break;
								}
								
							}
							else if (tempDirectory.GetFiles("*.msi").Count() != 0)
							{
								foreach (FileInfo info in tempDirectory.GetFiles("*.msi"))
								{
									dataPath = info.FullName;
									break;
								}
							}
							else
							{
								// No installer is in the archive, so the user is told and an empty
								// path is returned.
								progress.ReportStatus(TranslationHelper.TranslateText("UpdateManager.0006", "Das heruntergeladene Setuparchiv ist kein gültiges Update Packet. Bitte versuchen Sie es etwas später erneut."));
								return string.Empty;
							}
							
						}
					}

					// For a non-zip download this is the downloaded file itself.
					return dataPath;
				}
			}
			catch (Exception exc)
			{
                progress.ReportStatus(String.Format(TranslationHelper.TranslateText("UpdateManager.0007", "Something unexpected went wrong. Please try again a little later... (Error: {0})"), exc.Message));
				return string.Empty;
			}

			// Reached only when the service returned no update info.
			return string.Empty;
		}

		/// <summary>
		/// Worker entry that stores the newest-version info on the view model; an argument that is
		/// not an UpdateViewModel ends the work silently.
		/// </summary>
		public void GetUpdateInfo(object sender, DoWorkEventArgs e)
		{
			try
			{
                UpdateViewModel progress = e.Argument as UpdateViewModel;
                if (progress == null) return;

                progress.ReportMainStatus(TranslationHelper.TranslateText("UpdateManager.0008", "Checkig for Updates..."));
                UpdateInfo updateInfo = GetUpdateInfo(false);
                progress.UpdateInfo = updateInfo;
			}
			catch (Exception ex)
			{
				ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), ex, null, e);
			}
		}

        /// <summary>
        /// Works like the GetUpdateInfo worker entry, but asks the service for the last free
        /// version.
        /// </summary>
        public void GetUpdateInfoOfLastFreeVersion(object sender, DoWorkEventArgs e)
        {
            try
            {
                UpdateViewModel progress = e.Argument as UpdateViewModel;
                if (progress == null) return;

                progress.ReportMainStatus(TranslationHelper.TranslateText("UpdateManager.0009", "Checkig for Updates..."));
                UpdateInfo updateInfo = GetUpdateInfo(true);
                progress.UpdateInfo = updateInfo;
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleErrorInWorkerThread(MethodInfo.GetCurrentMethod(), ex, null, e);
            }
        }

		/// <summary>
		/// True once the stored next-check date is at or before now.
		/// </summary>
		public bool NeedsChecking()
		{
            if (DontCheckUntil <= DateTime.Now)
            {
                return true;
            }
            return false;
		}
	}
}
