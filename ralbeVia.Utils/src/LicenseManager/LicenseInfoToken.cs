/*
 * Turns the raw text fields of a license description into typed values: the major version and test
 * flag are converted, and an optional expiry date string becomes display text.
 */
using System;
using ralbeVia.Utils.Common;
using ralbeVia.Translation;

namespace ralbeVia.Utils.LicenseManager
{
    public class LicenseInfoToken
    {
        public string LicenseKey;
        public string EMail;
        public string ExpiresText;
        public string ActivationUid;
        public int MajorVersion;
        public bool IsTestLicense;

        public LicenseInfoToken(string licenseKey, string eMail,
                         string expiresDateString, string activationUid,
                         string majorVersion, string isTestLicense)
        {
            LicenseKey = licenseKey;
            EMail = eMail;
            MajorVersion = CommonHelper.ConvertToInt(majorVersion);
            // A null or empty date shows the translated "never". Otherwise characters 0-3 are the
            // year, 4-5 the month and 6-7 the day, shown in the current culture's short date
            // pattern. A string shorter than eight characters makes Substring throw.
            if (String.IsNullOrEmpty(expiresDateString))
            {
                ExpiresText = TranslationHelper.TranslateText("LicenseInfoToken.0001", "never");
            }
            else
            {
                DateTime __expiresDate = new DateTime(
                    CommonHelper.ConvertToInt(expiresDateString.Substring(0, 4)),
                    CommonHelper.ConvertToInt(expiresDateString.Substring(4, 2)),
                    CommonHelper.ConvertToInt(expiresDateString.Substring(6, 2)));
                ExpiresText = __expiresDate.ToString("d");
            }
            // Only the exact string "1" counts as a test license.
            IsTestLicense = (isTestLicense == "1" ? true : false);
            ActivationUid = activationUid;
        }
    }

}
