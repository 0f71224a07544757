/*
 * Checks LicenseManager's trial period against the first start date in the settings, its answers
 * when no licence file exists, and the lenient number conversions used when reading a licence
 * token.
 */
using System;
using Microsoft.Win32;
using ralbeVia.Utils.Common;
using ralbeVia.Utils.LicenseManager;
using Xunit;

namespace draraRia.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Both registry trees are deleted before each new settings date; the false argument
        /// suppresses the error when a tree does not exist.
        /// </summary>
        private static void SetFirstStartDate(DateTime firstStartDate)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\cKMsys", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\AlsaNex.Net\draraRia", false);
            var settings = TestSettings.Utils;
            settings["FirstStartDate"] = firstStartDate;
            settings.Save();
        }

        [Fact]
        public void TrialRunsElevenDaysFromTheFirstStart()
        {
            var manager = LicenseManager.Instance;

            SetFirstStartDate(new DateTime(2000, 1, 1)); // never started
            Assert.True(manager.ValidateTestLicense());
            Assert.True(manager.ValidateLicense());
            Assert.Equal(10, manager.GetDaysLeftForTestPhase());

            // Twelve days back is past the trial, so validation fails and the days left stay at 0
            // rather than going negative.
            SetFirstStartDate(DateTime.Now.AddDays(-12));
            Assert.False(manager.ValidateTestLicense());
            Assert.Equal(0, manager.GetDaysLeftForTestPhase());

            // the earliest first start found counts: a later settings date does not renew the trial
            TestSettings.Utils["FirstStartDate"] = DateTime.Now;
            TestSettings.Utils.Save();
            Assert.False(manager.ValidateTestLicense());
        }

        [Fact]
        public void NoKeyFileMeansNoKeyLicense()
        {
            var manager = LicenseManager.Instance;
            // Deleting the licence file first makes the results independent of earlier runs on the
            // machine.
            manager.DeleteLicenseFile();

            Assert.False(manager.ValidateKeyLicense());
            Assert.Null(manager.GetLicenseInfo());
            Assert.Null(manager.GetActivationUid());
            // An "error: ..." answer, as a refused activation returns, must not pass as a token.
            Assert.False(manager.CheckActivationToken("error: refused"));
            Assert.False(manager.CheckActivationToken("not a token"));
        }

        [Fact]
        public void LicenseTokenConversionsTolerateNonNumbers()
        {
            // ConvertToInt gives 0 for null or text with a non-digit instead of throwing; the
            // sixth token field holds the expiry as yyyyMMdd, and an empty one gives null.
            Assert.Equal(20261218, CommonHelper.ConvertToInt("20261218"));
            Assert.Equal(8, CommonHelper.ConvertToInt("08"));
            Assert.Equal(0, CommonHelper.ConvertToInt("2026-12"));
            Assert.Equal(0, CommonHelper.ConvertToInt(null));
            Assert.Equal(new DateTime(2027, 3, 4), LicenseManager.Instance.GetExpireDateOfLicense(new[] { "", "", "", "", "", "20270304" }));
            Assert.Null(LicenseManager.Instance.GetExpireDateOfLicense(new[] { "", "", "", "", "", "" }));
        }
    }
}
