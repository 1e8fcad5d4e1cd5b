/*
 * Validates angle entries typed into the properties popup and passes them to the paired spin
 * controls, which are handled as Slider. Both text boxes share the same handlers, which pick the
 * spin control by comparing the sender with each named box. Each popup opens and closes through a
 * two-way binding to its button's IsChecked, so code closes a popup by unchecking that button.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PAShell.CommonWindow;
using PAShell.Control;
using System.Windows.Input;
#endregion

namespace PAShell.Toolbar
{
    public partial class ObjectControl : UserControl
    {
        public ObjectControl()
        {
            InitializeComponent();
        }

        private void Btn_Group_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking the dropdown closes the group popup through its IsOpen binding; the group
            // and ungroup buttons both use this handler.
            Btn_GroupDropdown.IsChecked = false;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            if (tbx == tbxRotationAngle)
            {
                OnRotationBoxTextChanged(tbx, spinRotationAngle);
            }
            else if (tbx == tbxSkewAngle)
                OnTextBoxTextChanged(tbx, spinSkewAngle);
        }

        /// <summary>
        /// The text is checked against the spin control's range. With 0 to 360, "400" parses but
        /// shows the message and leaves the value unchanged, while "" or "-" does nothing.
        /// </summary>
        private void OnRotationBoxTextChanged(TextBox tbx, Slider slider)
        {
            int value = (int)slider.Minimum;
            if (!String.IsNullOrEmpty(tbx.Text))
            {
                if (int.TryParse(tbx.Text, out value))
                {
                    if ((int)slider.Minimum <= value && (int)slider.Maximum >= value)
                    {
                        slider.Value = value;
                    }
                    else
                    {
                        StyleMessageBox.Show("Please enter a value between 0 and 360.");
                    }
                }
               
            }
        }

        /// <summary>
        /// This is the same parse-and-range check as for rotation, but numbers out of range are
        /// ignored without any message.
        /// </summary>
        private void OnTextBoxTextChanged(TextBox tbx, Slider slider)
        {
            int value = (int)slider.Minimum;
            if (!String.IsNullOrEmpty(tbx.Text))
            {
                if (int.TryParse(tbx.Text, out value))
                {
                    if ((int)slider.Minimum <= value && (int)slider.Maximum >= value)
                    {
                        slider.Value = value;
                    }
                }
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            // include subtract in numbers to allow negative angle value
            bool IsNumbers = ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key == Key.Subtract || e.Key == Key.OemMinus) || e.Key == Key.Tab);
            // Marking every other key handled stops its further processing, so only digits, both
            // minus keys and Tab pass through.
            if (!IsNumbers)
                e.Handled = true;
        }

        private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            Slider slider = null;
            if (tbx == tbxRotationAngle)
            {
                slider = spinRotationAngle;
            }
            else if (tbx == tbxSkewAngle)
            {
                slider = spinSkewAngle;
            }
            if (slider != null)
            {
                // Each wheel step up or down moves the spin control by its LargeChange; a zero
                // Delta does nothing.
                if (e.Delta > 0)
                {
                    Slider.IncreaseLarge.Execute(null, slider);
                }
                else if (e.Delta < 0)
                {
                    Slider.DecreaseLarge.Execute(null, slider);
                }
            }
        }

        private void objectPopup_Opened(object sender, EventArgs e)
        {
            // This calls into the shell each time the properties popup opens, not once at
            // construction.
            App.Shell.UpdateToolbarDataContext();
        }
    }


}
