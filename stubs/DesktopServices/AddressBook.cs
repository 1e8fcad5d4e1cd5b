// Stand-in for the address-book program's library, a plain stand-in: contacts come from the XML file that the
// registry value HKCU\Software\AddressBook\DataFile names, and its main window is a plain window listing them.
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Telranix.AddressBook
{
    public static class AddressBookCore
    {
        public static DataTable GetAllData()
        {
            string file;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\AddressBook"))
                file = key?.GetValue("DataFile") as string;
            if (!File.Exists(file))
                return null;
            DataSet data = new DataSet();
            data.ReadXml(file);
            return data.Tables.Count > 0 ? data.Tables[0] : null;
        }
    }

    public static class App
    {
        public static void ShowMainWindow(string productName)
        {
            DataTable contacts = AddressBookCore.GetAllData();
            new Window
            {
                Title = "Address Book - " + productName,
                Width = 600,
                Height = 400,
                Content = new DataGrid { IsReadOnly = true, ItemsSource = contacts?.DefaultView }
            }.Show();
        }
    }
}
