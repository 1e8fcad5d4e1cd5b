// Stand-in for product registration: a small working replacement. Register opens the
// registration page of the configured URL (the first of a space-separated list) with the product
// id, and once the page has loaded records the product as registered under
// HKEY_CURRENT_USER\Software\ProductRegistration.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace NovaRegister
{
    public static class RegisterProduct
    {
        const string Key = @"HKEY_CURRENT_USER\Software\ProductRegistration";

        public static bool IsRegistered(int productId)
        {
            return Registry.GetValue(Key, productId.ToString(), null) != null;
        }

        public static bool Register(string url, int productId, Window owner, int width, int height)
        {
            string page = url.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];
            page += (page.Contains("?") ? "&" : "?") + "productID=" + productId;
            System.Net.WebRequest.Create(page).GetResponse().Close();   // throws when the page cannot be had
            bool loaded = false;
            var browser = new WebBrowser();
            browser.LoadCompleted += (s, e) => loaded = true;
            var window = new Window { Owner = owner, Width = width, Height = height, Title = owner?.Title, Content = browser, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            browser.Navigate(new Uri(page));
            window.ShowDialog();
            if (loaded) Registry.SetValue(Key, productId.ToString(), DateTime.Now.ToString("o"));
            return loaded;
        }
    }
}
