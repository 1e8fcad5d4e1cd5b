/*
 * Dialog that edits the global digit prefix entries through a working list and writes the list
 * back only when its button is clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MonetData.Enum;
using MonetFramework;

namespace PAShell.Feature.Analyse
{
    /// <summary>
    /// Interaction logic for TemplateRangeWindow.xaml
    /// </summary>
    public partial class TemplateRangeWindow : Window
    {
        /// <summary>
        /// Holds references to the global entries, so only changes to which entries are in the list
        /// wait for Button_Click; edits to an entry object itself touch the shared object.
        /// </summary>
        private List<DigitPrefixEntry> m_DigitPrefixEntries = new List<DigitPrefixEntry>();
        
        public TemplateRangeWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Template_Range_Loaded);
        }

        private void Template_Range_Loaded(object sender, RoutedEventArgs e)
        {
            m_DigitPrefixEntries.AddRange(GlobalContext.DigitPrefixEntries);
            _availableList.ItemsSource = m_DigitPrefixEntries;
        }

        /// <summary>
        /// Replaces the global list's contents with the working list, then sets DialogResult to
        /// true, which closes a dialog opened with ShowDialog.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            GlobalContext.DigitPrefixEntries.Clear();
            GlobalContext.DigitPrefixEntries.AddRange(m_DigitPrefixEntries);
            this.DialogResult = true;
        }
    }
}
