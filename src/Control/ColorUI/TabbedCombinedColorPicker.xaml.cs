/*
 * Hosts a color picker named picker and passes Color reads and writes straight to it, so the
 * picker holds the only copy of the color; choosing an entry in a standard color list copies that
 * entry's brush color into the picker.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MonetFramework;
using MonetFramework.PredefinedColors;


namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// Interaction logic for TabbedCombinedColorPicker.xaml
    /// </summary>
    public partial class TabbedCombinedColorPicker : System.Windows.Controls.UserControl
    {
        public TabbedCombinedColorPicker()
        {
            InitializeComponent();
        }

        public Color Color
        {
            get { return picker.Color; }
            set { picker.Color = value; }
        }

        public ColorPicker Picker
        {
            get { return picker; }
        }

        private void StandardColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Only the first newly added item is used, and an item that is not a BrushDesc
                // leaves the color unchanged.
                BrushDesc brsDesc = e.AddedItems[0] as BrushDesc;
                if (brsDesc != null)
                    picker.Color = brsDesc.Brush.Color;
            }
        }
    }
}
