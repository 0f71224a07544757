/*
 * Opens shop and website pages in the system's URL handler for one product name that is fixed once
 * at startup. Init must run first: it creates the single instance under a double-checked lock, and
 * the Instance getter throws until that has happened. Most OpenLinkTo_ methods build a query
 * string on HOSTNAME, inserting the product name or, for upgrades, the current license key read
 * from LicenseManager, and then pass the URL to Process.Start through OpenLink. The remaining
 * methods open fixed site addresses.
 */
using System;
using System.Diagnostics;
using albeRex.Logging;
using ralbeVia.Translation;

namespace ralbeVia.Utils.LicenseManager
{
    public class LicenseLinkOpener
    {
        public const string HOSTNAME = "https://shop.vendor.example";

        /// <summary>
        /// Lock object that only Init uses, so the instance is created once even when first calls
        /// race.
        /// </summary>
        private static object _initLockObj = new object();

        private static LicenseLinkOpener _instance;
        private string _productName;

        private LicenseLinkOpener(string productName)
        {
            _productName = productName;
        }

        public static void Init(string productName)
        {
            // Logged on every call, including later calls that change nothing.
            Logger.Instance.LogInfo(() => "Initializing LicenseManager");

            // The check outside the lock lets calls after the first skip locking. The check inside
            // stops two racing first calls from each creating an instance. A later Init with
            // another product name is ignored.
            if (_instance == null)
            {
                lock (_initLockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new LicenseLinkOpener(productName);
                    }
                }
            }
        }

        public static LicenseLinkOpener Instance
        {
            get
            {
                // Throws instead of returning null, so a missing Init call shows up at the first
                // use.
                if (_instance == null) throw new Exception("Debug Error: You must call Init() before you can get an instance!");

                return _instance;
            }
        }

        public string ProductName
        {
            get { return _productName; }
        }

        private void OpenLink(string url)
        {
            // Hands the URL to the operating system to open. Any exception from Process.Start
            // reaches the caller.
            Process.Start(url);
        }

        public void OpenLinkTo_GetFreeLicense()
        {
            OpenLink(string.Format("{1}?viewModel=GetFreeLicenseKey&product={0}", _productName, HOSTNAME));
        }

        public void OpenLinkTo_BuyLicenseKey()
        {
            OpenLink(string.Format("{1}?viewModel=Basket&addToBasket={0}", _productName, HOSTNAME));
        }

        public void OpenLinkTo_UpgardeLicenseKey()
        {
            // GetLicenseInfo is read twice, once to test and once for the key. With no license
            // info, a translated message dialog is shown instead of a page.
            if (LicenseManager.Instance.GetLicenseInfo() != null)
            {
                OpenLink(string.Format("{1}?viewModel=Basket&addUpgradeToBasket={0}", LicenseManager.Instance.GetLicenseInfo().LicenseKey, HOSTNAME));
                return;
            }

            new WPF.MessageDialogViewModel(TranslationHelper.TranslateText("LicenseLinkOpener.0001", "No current license to upgrade was found!")).ShowDialog();
        }

        public void OpenLinkTo_ManageLicenses()
        {
            OpenLink(string.Format("{0}?viewModel=Login", HOSTNAME));
        }

        public void OpenLinkTo_ForgotPassword()
        {
            OpenLink(string.Format("{0}?viewModel=ForgotPassword", HOSTNAME));
        }

        public void OpenLinkTo_AlsaNex()
        {
            // string.Format with no arguments returns the text unchanged.
            OpenLink(string.Format("http://www.vendor.example"));
        }

        public void OpenLinkTo_AlsaNexAGBs()
        {
            OpenLink(string.Format("http://www.vendor.example/agbs.htm"));
        }

        public void OpenLinkTo_DraraRia()
        {
            OpenLink(string.Format("http://product.vendor.example"));
        }

    }
}
