// Stand-in for the sharing module's picture-sharing wizard, a plain stand-in: it sends nothing and shows the
// pictures it was given in a plain window.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace ShareModule.Facebook
{
    public static class FacebookWizard
    {
        public static void StartWizard(Window owner, StringCollection files, bool option1, bool option2)
        {
            new Window
            {
                Owner = owner,
                Title = "Share",
                Width = 480,
                Height = 240,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new ListBox { ItemsSource = files, Margin = new Thickness(8) }
            }.ShowDialog();
        }
    }
}
