/*
 * Decides whether the application may run, either within a trial period counted from the earliest
 * recorded first start or under a signed key file, and handles the online activation that produces
 * such a key file. Activation sends an AES-encrypted token to a SOAP service asynchronously, and
 * the completion handler decrypts the reply, checks its expiry and signature, and saves it
 * unchanged as the key file. Key files are read from the application folder first and otherwise
 * from the user's roaming application data folder. The trial start date is kept in two registry
 * values and in the application settings, and every read of it writes the earliest date found back
 * to all three.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ralbeVia.ApplicationInfo;
using ralbeVia.CryptoUtils.AsnSigning;
using ralbeVia.ErrorHandling;
using ralbeVia.ILicenseManaging;
using ralbeVia.Utils.ActivationService;
using ralbeVia.Utils.CryptoHelpers;
using ralbeVia.Utils.Security;
using ralbeVia.Utils.Common;
using Microsoft.Win32;
using ralbeVia.Translation;
using ralbeVia.Utils.WPF;

namespace ralbeVia.Utils.LicenseManager
{
    /// <summary>
    /// A single process-wide instance is reached through Instance. It has no instance fields, so
    /// every query re-reads the key file, the registry and the settings instead of caching results.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        /// <summary>
        /// A decrypted key must split into exactly this many fields. Indexes 0 to 8 form the signed
        /// message and index 9 holds the Base64 signature.
        /// </summary>
        private const Int32 TOKENCOUNT = 10;

        private const String KEYFILENAME = "License.key";

        /// <summary>
        /// Trial length added to the first start date. A first start at noon on day 0 keeps
        /// ValidateTestLicense true until noon on day 11.
        /// </summary>
        private const Int32 TEST_VERSION_VALID_FOR_DAYS = 11;

        private static LicenseManager _instance;

        private static readonly Object _lockObj = new Object();

        #region properties

        public static LicenseManager Instance
        {
            get
            {
                // The instance is checked once without the lock so most calls skip locking, and
                // checked again inside the lock so two racing threads cannot both create one.
                if (_instance == null)
                {
                    lock (_lockObj) // thread safe
                    {
                        if (_instance == null)
                        {
                            _instance = new LicenseManager();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        #region Activation

        /// <summary>
        /// Calls the activation server and validates the activation
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="viewModel">The view model.</param>
        public void CallActivateLicense(ActivationToken token, LicenseViewModel viewModel)
        {
            string currentFolderName;
            // Activation is refused up front when neither key file location is writable, because a
            // successful reply could not be stored.
            if (!CheckLicenseFilePermission(out currentFolderName))
            {
                new MessageDialogViewModel(String.Format("You can not activate a license, because you don't have the permissions on your local file system to save the license file. Please change your permission for folder {0} or contact your administrator.", currentFolderName)).ShowDialog();
                return;
            }

            var activationService = new ActivationServiceSoapClient();
            // The endpoint address set here replaces whatever address the client was configured
            // with.
            activationService.Endpoint.Address = new System.ServiceModel.EndpointAddress("http://shop.example/Services/ActivationService.asmx");
            // The handler is attached before the call starts. The view model passed as user state
            // comes back to the handler as e.UserState.
            activationService.ActivateLisenceKeyCompleted += ActivationServiceActivateLisenceKeyCompleted;
            // The first argument is a fixed product identifier. The token travels encrypted with
            // the user's password through GenerateActivationToken.
            activationService.ActivateLisenceKeyAsync("alsanex.net.updater",token.EMail, GenerateActivationToken(token), viewModel);
        }

        /// <summary>
        /// Handles the license activation event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActivateLisenceKeyCompletedEventArgs"/> instance containing the event data.</param>
        private void ActivationServiceActivateLisenceKeyCompleted(object sender, ActivateLisenceKeyCompletedEventArgs e)
        {
            try
            {
                // Each check runs only while success is still true, so the first failure sets
                // errorMessage, in this order: cancellation, transport error, empty result, then a
                // reply beginning with "error:" in any letter case.
                bool success = true;
                string errorMessage = string.Empty;
                if (e.Cancelled)
                {
                    errorMessage = TranslationHelper.TranslateText("LicenseManager.0001", "Activation was canceled. Please try again.");
                    success = false;
                }
                if (success && e.Error != null)
                {
                    errorMessage = TranslationHelper.TranslateText("LicenseManager.0002", "Please check your internet connection and your firewall settings! ") + GetError(e.Error);
                    success = false;
                }
                if (success && string.IsNullOrEmpty(e.Result))
                {
                    errorMessage = TranslationHelper.TranslateText("LicenseManager.0003", "Activation did not return a license. Please try again later.");
                    success = false;
                }
                if (success && e.Result.ToLower().StartsWith("error:"))
                {
                    // A server error reply is shown to the user word for word.
                    errorMessage = e.Result;
                    success = false;
                }

                // The view model is needed for both outcomes. Without it, the exception thrown
                // here is routed to ErrorHandler by the outer catch.
                var model = e.UserState as LicenseViewModel;
                if (model == null)
                {
                    throw new Exception("Debug Error: Activation was called from wrong context!");
                }

                if (success)
                {
                    // This is an early expiry check that only sets a clearer message: if the reply
                    // decrypts to a key whose date has passed, the user is told that date. Any
                    // exception is swallowed, and the full check below still decides.
                    try
                    {
                        string licToken = ApplicationInfos.GetLicenseToken();
                        string decryptedToken = AESCryptoHelper.DecryptString(e.Result, licToken);
                        if (decryptedToken.StartsWith("alsanex.net"))
                        {
                            // Fields are separated by the NUL character, char 0.
                            var tokens = decryptedToken.Split(Convert.ToChar(0));
                            DateTime? licenseExpires = GetExpireDateOfLicense(tokens);
                            if (licenseExpires != null)
                            {
                                // AddDays(1) gives one day of grace. Because the date is at
                                // midnight, a key dated the 10th is rejected only once midnight
                                // starting the 11th has passed.
                                if (licenseExpires.Value.AddDays(1) < DateTime.Now)
                                {
                                    errorMessage = string.Format(TranslationHelper.TranslateText("LicenseManager.0008","The License Key was expired on {0:d}."), licenseExpires.Value);
                                    success = false;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Full validation of the reply runs through ValidateLicenseToken: installation
                // token, date, version, drive size and signature. It is skipped when the early
                // expiry check already failed.
                if (success && !CheckActivationToken(e.Result))
                {
                    errorMessage = TranslationHelper.TranslateText("LicenseManager.0004", "The returned Activation Token is not valid. Maybe you need to upgrade your version first or please Check your Internet connection and that the url shop.example really points to the alsanex.Net shop System!");
                    success = false;
                }
                if (success)
                {
                    // The still-encrypted reply is what gets stored, and GetLicenseTokens decrypts
                    // it again on every read.
                    if (!SaveKeyFile(e.Result))
                    {
                        new MessageDialogViewModel("The license File could not be created. Please check you permissions on your local file system for your Profile Folder.").ShowDialog();
                        return;
                    }
                    model.SetStatus(TranslationHelper.TranslateText("LicenseManager.0005", "Done"));
                    new MessageDialogViewModel(TranslationHelper.TranslateText("LicenseManager.0006", "The Activation is completed successfully. Thank you for using original AlsaNex.Net Software!")).ShowDialog();
                    model.InvokeDoCloseWindow(true);
                }
                else
                {
                    model.ErrorInfoText = errorMessage;
                    model.SetStatus(TranslationHelper.TranslateText("LicenseManager.0007", "The above error occured."));
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.HandleError(System.Reflection.MethodInfo.GetCurrentMethod(), ex);
            }
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        private string GetError(Exception exception)
        {
            // The method recurses down to the innermost exception and returns only its message, so
            // the messages of outer wrapping exceptions are dropped.
            if (exception.InnerException != null)
            {
                return GetError(exception.InnerException);
            }
            return exception.Message;
        }

        #endregion

        #region general functions

        /// <summary>
        /// Returns true if a valid license was found on the system
        /// </summary>
        /// <returns></returns>
        public bool ValidateLicense()
        {
            // Either an unexpired trial or a valid key is enough. The trial is checked first, and
            // that check also rewrites the stored first start date.
            if (ValidateTestLicense())
            {
                return true;
            }

            if (ValidateKeyLicense())
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Keyfile

        /// <summary>
        /// Load the license file and returns the content.
        /// </summary>
        /// <returns></returns>
        private string LoadKeyFile()
        {
            try
            {
                // The application-folder file wins when both exist. The result is empty when
                // neither file exists or reading throws.
                string licensFileName = GetLicenseKeyFileNameAdmin();
                if (!File.Exists(licensFileName))
                {
                    licensFileName = GetLicenseKeyFileNameNoAdmin();
                    if (!File.Exists(licensFileName))
                    {
                        return string.Empty;
                    }
                }
                return File.ReadAllText(licensFileName);
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetLicenseKeyFileNameAdmin()
        {
            return Path.Combine(ApplicationInfos.GetApplicationPath(), KEYFILENAME);
        }

        private string GetLicenseKeyFileNameNoAdmin()
        {
            // This is the user-level location, in a subfolder of the roaming application data
            // folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"AlsaNex.net\draraRia", KEYFILENAME);
        }

        /// <summary>
        /// Deletes the license file.
        /// </summary>
        public void DeleteLicenseFile()
        {
            try
            {
                // Deletion of the user-level file is attempted on each call, and of the
                // application-folder file only when the process can write there. Errors are
                // swallowed, so a file that could not be deleted remains without notice.
                var licensFileName = GetLicenseKeyFileNameNoAdmin();
                if (File.Exists(licensFileName))
                {
                    File.Delete(licensFileName);
                }
                if (UserAccessControlHelper.ApplicationCanWrightToProgrammsFolder())
                {
                    licensFileName = GetLicenseKeyFileNameAdmin();
                    if (File.Exists(licensFileName))
                    {
                        File.Delete(licensFileName);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks the permission to save the license file.
        /// </summary>
        private bool CheckLicenseFilePermission(out string folderName)
        {
            folderName = string.Empty;
            try
            {
                // The check fails only when both locations are unwritable, and folderName is then
                // the application data folder, for the message shown to the user. An exception
                // from the checks also returns false but leaves folderName empty.
                if (!UserAccessControlHelper.ApplicationCanWrightToProgrammsFolder() && !UserAccessControlHelper.ApplicationCanWrightToUsersApplicationDataFolder())
                {
                    folderName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the license file.
        /// </summary>
        /// <param name="token"></param>
        public bool SaveKeyFile(string token)
        {
            try
            {
                // The application folder is used when writable, otherwise the user-level path.
                var licensFileName = GetLicenseKeyFileNameAdmin();
                if (!UserAccessControlHelper.ApplicationCanWrightToProgrammsFolder())
                {
                    licensFileName = GetLicenseKeyFileNameNoAdmin();
                }
                var directory = Path.GetDirectoryName(licensFileName);
                if (directory == null)
                {
                    return false;
                }
                if (String.IsNullOrWhiteSpace(directory))
                {
                    return false;
                }
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // Older key files are cleared before the new one is written. The
                // application-folder copy is removed only when that folder is writable.
                DeleteLicenseFile();
                File.WriteAllText(licensFileName, token);
                return true;
            }
            catch
            {
                // Any I/O failure returns false, and the activation handler then shows a
                // permission message.
                return false;
            }
        }

        #endregion

        #region License

        /// <summary>
        /// Returns the count of days left until the license expires. (-1 if no license exists, 0 if expired)
        /// </summary>
        /// <returns></returns>
        public int GetDaysLeftUntilExpiration()
        {
            // A null date comes only from a key whose date field is empty, and it yields -1.
            // Without any key, GetExpireDateOfLicense returns yesterday at the current time, which
            // falls into the branch below.
            DateTime? licenseExpires = GetExpireDateOfLicense();

            if (licenseExpires == null)
            {
                return -1;
            }

            // When the key date plus one day of grace has passed, the trial end date is used
            // instead.
            if (licenseExpires.Value.AddDays(1) < DateTime.Now)
            {
                licenseExpires = GetExpireDateOfTest();
                if (licenseExpires == null)
                {
                    return 0;
                }
            }

            // Using <= returns 0 at the exact boundary, where the subtraction below would produce
            // zero.
            if (licenseExpires.Value.AddDays(1) <= DateTime.Now)
            {
                return 0;
            }

            // A key dated the 10th read at noon on the 8th gives 2 days 12 hours, so Days is 2 and
            // the result is 3, counting today.
            TimeSpan timeleft = licenseExpires.Value.AddDays(1) - DateTime.Now;
            return timeleft.Days + 1;
        }

        /// <summary>
        /// Gets the days left for test phase.
        /// </summary>
        /// <returns></returns>
        public int GetDaysLeftForTestPhase()
        {
            DateTime? testExpire = GetExpireDateOfTest();
            // Only whole days are returned, truncated: 10 days 23 hours left gives 10.
            if (testExpire <= DateTime.Now)
            {
                return 0;
            }
            TimeSpan? test = testExpire - DateTime.Now;
            if (test == null)
            {
                return 0;
            }
            return test.Value.Days;
        }

        /// <summary>
        /// returns true if the current license is in test phase
        /// </summary>
        /// <returns></returns>
        public bool IsTestPhase()
        {
            // The test phase is simply the negation of IsLiveLicensValid.
            if (IsLiveLicensValid())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// returns true if this is a test license
        /// </summary>
        /// <returns></returns>
        public bool IsTestLicense()
        {
            var token = GetLicenseTokens();
            if (token == null)
            {
                return false;
            }
            // Field 3 equal to "1" marks a test key. A missing or malformed key counts as not a
            // test key.
            if (token[3] == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// returns true if the current license is in test or testphase
        /// </summary>
        /// <returns></returns>
        public bool IsTestPhaseOrTestLicense()
        {
            if (IsTestPhase())
            {
                return true;
            }
            if (IsTestLicense())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ist ein LiveLicense vorhanden die Gültig ist.
        /// </summary>
        /// <returns></returns>
        public bool IsLiveLicensValid()
        {
            // Only the decrypted date field is consulted here. An empty date counts as valid with
            // no end. With no key, the date is yesterday at an earlier instant, which is not after
            // now minus one day, so the result is false. A key dated the 10th stays valid until
            // midnight starting the 11th.
            DateTime? licenseExpires = GetExpireDateOfLicense();
            if (licenseExpires == null)
            {
                return true;
            }
            if (licenseExpires > DateTime.Now.AddDays(-1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ermittelt das Datum bis wann der Testzugriff gültig ist.
        /// </summary>
        /// <returns></returns>
        public DateTime? GetExpireDateOfTest()
        {
            // This goes through GetFirstStartDate, so reading the trial end also persists the
            // first start date.
            return GetFirstStartDate().AddDays(TEST_VERSION_VALID_FOR_DAYS);
        }

        /// <summary>
        /// Gibt das Datum des ersten Tests zurück
        /// </summary>
        private DateTime GetFirstStartDate()
        {
            // Every source starts out as the current time, so a missing or unparsable value cannot
            // move the start earlier. The earliest of the two registry values and the settings
            // value wins. A future result is clamped to now, and the result is written back to all
            // three places on every call, so the earliest date seen so far sticks.
            DateTime result = DateTime.Now;
            DateTime defaultDateTime = result;

            //First check if cKM was previously installed, and use that date, the test phase counts from the install of cKM
            //For this we read the information from registry
            string registryPath = "HKEY_CURRENT_USER\\Software\\Microsoft\\cKMsys"; // original path
            string keyName = "Installed";

            string dateStr = Registry.GetValue(registryPath, keyName, null) as string;
            bool cKMFound = false;
            DateTime cKMInstallDate = defaultDateTime;
            if (dateStr != null && DateTime.TryParse(dateStr, out cKMInstallDate))
            {
                cKMFound = true;
            }

            //Now do the same for the new path of draraRia for registry value FirstStartDate
            string newRegistryPath = "HKEY_CURRENT_USER\\Software\\AlsaNex.Net\\draraRia"; // new path
            string newKeyName = "FirstStartDate";

            dateStr = Registry.GetValue(newRegistryPath, newKeyName, null) as string;
            bool cKMKeyFound = false;
            DateTime cKMKeyStartDate = defaultDateTime;
            if (dateStr != null && DateTime.TryParse(dateStr, out cKMKeyStartDate))
            {
                cKMKeyFound = true;
            }

            //Now do the same with the application settings value
            Properties.Settings.Default.Reload();
            DateTime settingsFirstStartDate = Properties.Settings.Default.FirstStartDate;
            // The fixed sentinel date compared here marks a settings value that was never stored,
            // and it is replaced by now.
            if (settingsFirstStartDate.Equals(new DateTime(2000, 1, 1)))
            {
                settingsFirstStartDate = defaultDateTime;
            }

            // Each branch takes the minimum over the sources that parsed, plus the settings value.
            // For example, registry values on the 5th and 7th with unset settings read on the 20th
            // give the 5th.
            if (cKMFound && cKMKeyFound != false)
            {
                //first run was found in cKM, in cKM settings and in Settings of application
                result = cKMInstallDate < cKMKeyStartDate ? cKMInstallDate : cKMKeyStartDate;
                result = result < settingsFirstStartDate ? result : settingsFirstStartDate;
            }
            else if (cKMFound)
            {
                //first run was found in cKM and in settings of application
                result = cKMInstallDate < settingsFirstStartDate ? cKMInstallDate : settingsFirstStartDate;
            }
            else if (cKMKeyFound)
            {
                //first run was found in cKM Keys and in settings of application
                result = cKMKeyStartDate < settingsFirstStartDate ? cKMKeyStartDate : settingsFirstStartDate;
            }
            else
            {
                result = settingsFirstStartDate;
            }

            // Clamping keeps a date in the future from lengthening the trial.
            if (result > DateTime.Now)
            {
                result = DateTime.Now;
            }

            // SetValue stores the DateTime as its string form, which the TryParse calls above read
            // back on the next call.
            Registry.SetValue(registryPath, keyName, result);
            Registry.SetValue(newRegistryPath, newKeyName, result);

            Properties.Settings.Default.FirstStartDate = result;
            Properties.Settings.Default.Save();

            return result;
        }

        /// <summary>
        /// Validates the test phase.
        /// </summary>
        /// <returns>Returns true if still in test phase</returns>
        public bool ValidateTestLicense()
        {
            // The comparison is strict, so the trial still counts as valid at the exact end
            // instant.
            if (GetFirstStartDate().AddDays(TEST_VERSION_VALID_FOR_DAYS) < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the key license.
        /// </summary>
        /// <returns>Returns true if license is valid</returns>
        public bool ValidateKeyLicense()
        {
            string[] tokens = GetLicenseTokens();
            string licToken = ApplicationInfos.GetLicenseToken();
            return ValidateLicenseToken(tokens, licToken);
        }

        public string GenerateActivationToken(ActivationToken token)
        {
            // The token string is encrypted with the user's password as the key.
            return AESCryptoHelper.CryptString(token.GetTokenStr(), token.Password);
        }

        public LicenseInfoToken GetLicenseInfo()
        {
            var tokens = GetLicenseTokens();
            if (tokens == null)
            {
                return null;
            }
            // Fields are passed in the order 2, 1, 5, 6, 7, 3. Callers get null when the key file
            // is missing or does not decrypt into TOKENCOUNT fields with the product prefix.
            return new LicenseInfoToken(tokens[2], tokens[1], tokens[5], tokens[6], tokens[7], tokens[3]);
        }

        private string[] GetLicenseTokens()
        {
            string savedKey = LoadKeyFile();
            string licToken = ApplicationInfos.GetLicenseToken();
            // Decryption uses this installation's license token. No signature check is done here,
            // only the prefix and field-count checks below.
            string decryptedKey = AESCryptoHelper.DecryptString(savedKey, licToken);
            if (!decryptedKey.StartsWith("alsanex.net"))
            {
                return null;
            }
            var tokens = decryptedKey.Split(Convert.ToChar(0));
            if (tokens.Length != TOKENCOUNT)
            {
                return null;
            }
            return tokens;
        }

        public DateTime? GetExpireDateOfLicense()
        {
            var tokens = GetLicenseTokens();
            return GetExpireDateOfLicense(tokens);
        }

        public DateTime? GetExpireDateOfLicense(string[] tokens)
        {
            if (tokens == null)
            {
                // With no readable key, the result is yesterday at the current time, so callers
                // treat it as already expired.
                return DateTime.Now.AddDays(-1);
            }
            if (string.IsNullOrEmpty(tokens[5]))
            {
                // An empty date field means the key does not expire and yields null.
                return null;
            }
            // Field 5 is read as yyyyMMdd: the first four digits are the year, the next two the
            // month and the last two the day, at midnight.
            DateTime date = new DateTime(CommonHelper.ConvertToInt(tokens[5].Substring(0, 4)), CommonHelper.ConvertToInt(tokens[5].Substring(4, 2)), CommonHelper.ConvertToInt(tokens[5].Substring(6, 2)));
            return date;
        }

        private bool ValidateLicenseToken(string[] tokens, string licToken)
        {
            if (tokens == null)
            {
                // Every check below must pass for the key to count as valid.
                return false;
            }
            if (tokens.Length != TOKENCOUNT)
            {
                return false;
            }
            // Field 4 must equal this installation's license token.
            if (tokens[4] != licToken)
            {
                return false;
            }
            if (tokens[5] != string.Empty)
            {
                // Dates are compared as yyyyMMdd integers. A today number greater than the key's
                // means expired, while an equal number passes, so the last day is still usable.
                if (CommonHelper.ConvertToInt(DateTime.Now.ToString("yyyyMMdd")) > CommonHelper.ConvertToInt(tokens[5]))
                {
                    return false;
                }
            }
            // The key allows major versions up to field 7, so a value of 3 accepts versions 1 to 3
            // but not 4. A non-numeric field makes Convert.ToInt32 throw rather than return false.
            if (Convert.ToInt32(tokens[7]) < ApplicationInfos.GetVersion().Major)
            {
                return false;
            }
            // Field 8 must equal the drive size as text, which ties the key to this machine.
            if (ApplicationInfos.GetDriveSize().ToString() != tokens[8])
            {
                return false;
            }
            List<string> tokenList = new List<string>();
            for (int idx = 0; idx < 9; idx++)
            {
                tokenList.Add(tokens[idx]);
            }
            // Fields 0 to 8 are rejoined with the same NUL separator to rebuild the exact signed
            // text, which any change to field order or separator would break.
            string orginalMessage = string.Join(Convert.ToChar(0).ToString(), tokenList.ToArray());
            var publickey = AsnSigningHelper.LoadPublicKey(System.Reflection.Assembly.GetExecutingAssembly());
            // The DSA signature in field 9 is Base64-decoded and checked against the public key
            // from the executing assembly. Malformed Base64 throws.
            if (!AsnSigningHelper.VerifyDsaMessage(orginalMessage, Convert.FromBase64String(tokens[9]), publickey))
            {
                return false;
            }
            return true;
        }

        public bool CheckActivationToken(string token)
        {
            // An empty reply or a server error reply fails before any decryption is attempted.
            if (string.IsNullOrEmpty(token))
            {
                return false;
            }
            if (token.ToLower().StartsWith("error:"))
            {
                return false;
            }
            string licToken = ApplicationInfos.GetLicenseToken();
            string decryptedToken = AESCryptoHelper.DecryptString(token, licToken);
            if (!decryptedToken.StartsWith("alsanex.net"))
            {
                return false;
            }
            // The server reply gets the same decryption and full validation as the stored key
            // file. ValidateLicenseToken itself checks the field count.
            var tokens = decryptedToken.Split(Convert.ToChar(0));
            return ValidateLicenseToken(tokens, licToken);
        }

        public string GetActivationUid()
        {
            var info = GetLicenseInfo();
            if (info == null)
            {
                // Null is returned when no valid key file is found.
                return null;
            }
            return info.ActivationUid;
        }

        #endregion

        internal bool CurrentLicenseWasCreatedAsAdmin()
        {
            // True when a key file exists in the application folder, regardless of whether it is
            // valid.
            string licensFileName = GetLicenseKeyFileNameAdmin();
            return File.Exists(licensFileName);
        }
    }
}
