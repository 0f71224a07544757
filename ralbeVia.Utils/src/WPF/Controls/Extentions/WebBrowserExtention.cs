/*
 * Attached property that lets XAML bind a WebBrowser's address: each change of the bound value
 * runs the change handler, which navigates the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ralbeVia.Utils.WPF.Controls.Extentions
{
    /// <summary>
    /// WebBrowser.Source is no dependency property; BoundSource can be bound and navigates the
    /// browser to each new non-empty address.
    /// </summary>
    public static class WebBrowserExtention
    {
        public static readonly DependencyProperty BoundSource = DependencyProperty.RegisterAttached(
          "BoundSource", typeof(String), typeof(WebBrowserExtention),
          new PropertyMetadata(null, OnBoundSourceChanged));

        private static void OnBoundSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = d as WebBrowser;
            string url = e.NewValue as string;

            // Null or empty addresses, and elements that are not WebBrowsers, are ignored; the
            // browser keeps its current page.
            if (browser != null && !String.IsNullOrEmpty(url))
            {
                // new Uri throws on a relative or malformed address, for example "example" without
                // a scheme.
                browser.Navigate(new Uri(url));
            }
        }

        public static string GetBoundSource(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundSource);
        }

        public static void SetBoundSource(DependencyObject dp, string value)
        {
            dp.SetValue(BoundSource, value);
        }
    }
}
