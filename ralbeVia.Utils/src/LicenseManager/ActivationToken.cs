/*
 * Holds the fields of a license activation request and converts them to and from one text form.
 * One constructor fills them from user input plus values read from ApplicationInfos and
 * LicenseLinkOpener. The other reads them back from a split string array and checks the e-mail
 * against the one given. GetTokenStr joins eight fields with a NUL character, in the order the
 * array constructor reads them: e-mail, license key, machine token, password, text flag, version,
 * product name and drive size.
 */
using System;
using ralbeVia.ApplicationInfo;
using ralbeVia.Translation;

namespace ralbeVia.Utils.LicenseManager
{
    public class ActivationToken
    {
        /// <summary>
        /// Must match the eight fields GetTokenStr writes and the array constructor reads.
        /// </summary>
        public const int TOKENCOUNT = 8;

        public string EMail;
        public string Password;
        public string LicenseKey;
        public string ProductName;
        public string LicenseToken;
        public string ErrorMessage;
        public bool IsTextLicense;
        public Version CurrentVersion;
        public string DriveSize;

        public ActivationToken(string eMail, string password, string licenseKey)
        {
            EMail = eMail;
            Password = password;
            LicenseKey = licenseKey;
            if (LicenseKey != null)
            { LicenseKey = LicenseKey.Trim(); }
            LicenseToken = ApplicationInfos.GetLicenseToken();
            CurrentVersion = ApplicationInfos.GetVersion();
            ProductName = LicenseLinkOpener.Instance.ProductName;
            DriveSize = ApplicationInfos.GetDriveSize().ToString();
        }

        public ActivationToken(string[] tokens, string eMail)
        {
            // On a wrong count, or on an e-mail mismatch below, only ErrorMessage is set and every
            // other field keeps its default, so callers need to check ErrorMessage.
            if (tokens.Length != TOKENCOUNT)
            {
                ErrorMessage = String.Format(TranslationHelper.TranslateText("ActivationToken.0001", "Wrong Token Length. {0} Tokens are needed!"), TOKENCOUNT);
                return;
            }
            EMail = tokens[0];
            if (EMail.ToLower() != eMail.ToLower())
            {
                ErrorMessage = TranslationHelper.TranslateText("ActivationToken.0002", "Wrong password provided!");
                return;
            }
            LicenseKey = tokens[1];
            LicenseToken = tokens[2];
            Password = tokens[3];
            IsTextLicense = tokens[4] == "1";
            CurrentVersion = new Version(tokens[5]);
            ProductName = tokens[6];
            DriveSize = tokens[7];
        }

        public string GetTokenStr()
        {
            // The machine token is read fresh here, not taken from the LicenseToken field.
            string mac = ApplicationInfos.GetLicenseToken();
            string isTextLicense = IsTextLicense ? "1" : "0";
            return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}", Convert.ToChar(0), EMail, LicenseKey,
                                 mac, Password, isTextLicense, CurrentVersion, ProductName, DriveSize);
        }
    }
}
