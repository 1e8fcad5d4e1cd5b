/*
 * Wraps a ColorPicker named picker together with a list of standard colors. The Color property
 * reads and writes the inner picker directly, and choosing a standard color copies that brush's
 * color into the picker.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using MonetFramework.PredefinedColors;

namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// CombinedColorPicker.xaml 的交互逻辑
    /// </summary>
    public partial class CombinedColorPicker : UserControl
    {
        public CombinedColorPicker()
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
            // Only the first newly added item is used. A deselection with no added items, or an
            // item that is not a BrushDesc, leaves the picker unchanged.
            if (e.AddedItems.Count > 0)
            {
                BrushDesc brush = e.AddedItems[0] as BrushDesc;
                if (brush != null)
                {
                    picker.Color = brush.Brush.Color;
                }
            }
        }
    }
}
