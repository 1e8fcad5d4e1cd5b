/*
 * Passes the color-effect panel's user actions to the ColorEffectController of
 * MonetApplication.Me.ActiveView. Picking a profile in the list applies it by its GUID string. Two
 * check boxes turn background fill and color reversal on or off, and a slider sets lightness. The
 * constructor fills the list from the toolbar's shared profile collection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using MonetFramework;

using PAShell.Control.ColorUI;
using ColorListDataObject = PAShell.Toolbar.ColorListDataObject;


namespace PAShell.Control.ColorUI
{
    /// <summary>
    /// Interaction logic for ColorEffectControl.xaml
    /// </summary>
    public partial class ColorEffectControl : UserControl
    {
        public ColorEffectControl()
        {
            InitializeComponent();

            // This must come after InitializeComponent, because the named colorList field is only
            // assigned while the XAML loads; before that it is null.
            colorList.ItemsSource = Toolbar.ColorEffectToolbar.ColorProfileInfos;

        }

        private void colorList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The as-cast gives null for a cleared selection or for any item that is not a
            // ColorListDataObject, and then nothing is sent to the controller.
            ColorListDataObject selectItem = colorList.SelectedItem as ColorListDataObject;

            if (selectItem != null)
            {
                MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorEffect(selectItem.GUID_String);
            }
        }

        /// <summary>
        /// Each handler looks up ActiveView when the event fires, so it acts on whichever view is
        /// active at that moment.
        /// </summary>
        private void SetAsBackground_Checked(object sender, RoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(true);
        }

        private void SetAsBackground_Unchecked(object sender, RoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(false);
        }

        private void SetReverseColor_Checked(object sender, RoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(true);
        }

        private void SetReverseColor_Unchecked(object sender, RoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(false);
        }

        private void Lightness_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // This reads the slider itself rather than e.NewValue, and the int cast truncates
            // toward zero, so 42.9 is sent as 42.
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorLightness((int)sldLightness.Value);

        }


    }
}
