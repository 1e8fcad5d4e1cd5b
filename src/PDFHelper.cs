namespace PAShell
{
    using PAShell.CommonWindow;

    public static class PDFHelper
    {
        public static void Open(string filename)
        {
            bool isOpened = true;

            // check the registry to see if an application has registered to view PDF files
            Microsoft.Win32.RegistryKey pdfkeyTest = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".pdf");

            // if no application has registered to view PDF files
            if (pdfkeyTest == null)
            {
                isOpened = false;
            }
            else
            {
                // close the reg key
                pdfkeyTest.Close();

                try
                {
                    // if application has registered to view PDF files, attempt to launch the 
                    // user defined application
                    System.Diagnostics.Process.Start(filename);
                }
                catch (System.Exception) // if no application is installed or the OS doesn't specify an application
                {
                    isOpened = false;
                }
            }

            if (!isOpened)
            {
                System.Windows.MessageBoxResult result = StyleMessageBox.Show(
                    "Adobe Reader is needed to view the PDF file. Would you like to download and install it now?",
                    PAShell.PASystem.ConfigReader.ProductName,
                    System.Windows.MessageBoxButton.YesNo);

                if (System.Windows.MessageBoxResult.Yes == result)
                {
                    System.Diagnostics.Process.Start("http://www.adobe.com/");
                }
            }
        }
    }
}
