/*
 * Fills the cbName combo box with every installed font family name at construction and exposes
 * that box to callers.
 */
using System.Windows;
using System.Windows.Controls;

namespace PAShell.Control
{
    public partial class FontNameControl : UserControl
    {
        public FontNameControl()
        {
            InitializeComponent();
            foreach(System.Drawing.FontFamily fontFamily in System.Drawing.FontFamily.Families)
            {
                cbName.Items.Add(fontFamily.Name);
            }
        }

        /// <summary>
        /// Callers read the chosen name or hook selection events through this.
        /// </summary>
        public ComboBox FontListComboBox
        {
            get { return cbName; }
        }
    }
}
