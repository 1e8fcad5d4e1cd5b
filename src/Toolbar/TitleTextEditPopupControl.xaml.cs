/*
 * Drives a text editing toolbar made of an alignment popup, a fit mode list, a font size box and
 * three numeric text boxes, each paired with a slider. Alignment picks go straight to the active
 * view's text controller. The fit mode list and the font size box feed each other, and handlers
 * are detached during programmatic changes so that neither echoes back into the other. The
 * converters map alignment enum values to the shared alignment item collections for binding, and
 * TextFillModeDesc supplies the fit mode entries, whose order the toolbar relies on.
 */
namespace PAShell.Toolbar
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using PAShell.Control;
    using PAShell.Commands;
    using PAShell.Helper;

    using MonetData.Enum;
    using MonetFramework;

    /// <summary>
    /// Interaction logic for TitleTextEditPopupControl.xaml
    /// </summary>
    public partial class TitleTextEditPopupControl : EditToolbar
    {
        /// <summary>
        /// The fit mode items are bound here, but their SelectionChanged handler is attached only
        /// in OnToolbarLoaded, so selections made before loading do not reach the font size box.
        /// </summary>
        public TitleTextEditPopupControl()
        {
            InitializeComponent();

            List_StretchToFrame.ItemsSource = TextFillModeDesc.Options;
            this.alignPopup.Opened += new EventHandler(alignPopup_Opened);
        }

        /// <summary>
        /// Forwards to the font size box so that callers outside the toolbar can trigger its font
        /// size change.
        /// </summary>
        public void PerformFontSizeChange()
        {
            cbFontSize.PerformFontSizeChange();
        }

        /// <summary>
        /// Moves keyboard focus off the font size box to the next focusable element.
        /// </summary>
        public override void ClearControls()
        {
            cbFontSize.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        #region Alignment

        /// <summary>
        /// Both alignment lists share this handler, and the sender tells which axis changed. A
        /// selected item that is null or of another type is ignored, so no command is sent.
        /// </summary>
        private void OnAlignmentChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == List_VertAlign)
            {
                VerticalAlignmentUIElement valign = List_VertAlign.SelectedItem as VerticalAlignmentUIElement;
                if (valign != null)
                {
                    MonetApplication.Me.ActiveView.TextController.DoSetVerticalAlignment(valign.Align);
                    Btn_Align.IsChecked = false;
                }
            }
            else if (sender == List_HoriAlign)
            {
                HorizontalAlignmentUIElement halign = List_HoriAlign.SelectedItem as HorizontalAlignmentUIElement;
                if (halign != null)
                {
                    MonetApplication.Me.ActiveView.TextController.DoSetHorizontalAlignment(halign.Align);
                    this.Btn_Align.IsChecked = false;
                }
            }
        }

        #endregion

        private void OnToolbarLoaded(object sender, RoutedEventArgs e)
        {
            // The item sources and the handlers are set up inside an AutoPauseCommand scope, which
            // is disposed when the block ends.
            using (new AutoPauseCommand())
            {
                List_HoriAlign.ItemsSource = HorizontalAlignmentUIElementCollection.All;
                List_VertAlign.ItemsSource = VerticalAlignmentUIElementCollection.All;

                // Once the toolbar is loaded, a font size edit forces the fit mode list to fixed
                // point size, and a fit mode pick tells the font size box whether stretching is
                // on.
                cbFontSize.FontSizeChanged += new EventHandler(cbFontSize_FontSizeChanged);
                List_StretchToFrame.SelectionChanged += new SelectionChangedEventHandler(List_StretchToFrame_SelectionChanged);
            }
        }


        /// <summary>
        /// OnAlignmentChanged is detached while the toolbar data context is refreshed, because the
        /// refresh may move the lists' selections through their bindings. Those moves would
        /// otherwise go back to the text controller as new alignment commands.
        /// </summary>
        private void alignPopup_Opened(object sender, EventArgs e)
        {
            this.List_HoriAlign.SelectionChanged -= new SelectionChangedEventHandler(this.OnAlignmentChanged);
            this.List_VertAlign.SelectionChanged -= new SelectionChangedEventHandler(this.OnAlignmentChanged);

            App.Shell.UpdateToolbarDataContext();

            this.List_HoriAlign.SelectionChanged += new SelectionChangedEventHandler(this.OnAlignmentChanged);
            this.List_VertAlign.SelectionChanged += new SelectionChangedEventHandler(this.OnAlignmentChanged);

            // One flag is passed by ref to all three checks, and its value is not read afterwards.
            bool resultIsForced = false;

            bool t = MonetApplication.Me.ActiveView.TextController.CanSetVertAlignment(VertAlignment.Top, ref resultIsForced);
            bool b = MonetApplication.Me.ActiveView.TextController.CanSetVertAlignment(VertAlignment.Bottom, ref resultIsForced);
            bool c = MonetApplication.Me.ActiveView.TextController.CanSetVertAlignment(VertAlignment.Center, ref resultIsForced);

            // The vertical list is disabled only when none of top, bottom or center can be set; if
            // any one of them can, the list is enabled.
            if (!t && !b && !c)
            {
                this.List_VertAlign.IsEnabled = false;
            }
            else
            {
                this.List_VertAlign.IsEnabled = true;
            }
        }

        private void List_StretchToFrame_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 means nothing is selected and is skipped. Index 0 is the stretched-to-frame
            // entry in TextFillModeDesc.Options, so it passes true, and index 1, fixed point size,
            // passes false.
            if (this.List_StretchToFrame.SelectedIndex != -1)
            {
                cbFontSize.FitToFrameChanged(List_StretchToFrame.SelectedIndex == 0);
            }
        }

        /// <summary>
        /// Typing a font size switches the fit mode list to index 1, fixed point size. The handler
        /// is detached around the assignment so the switch is not passed back to the font size box
        /// as a user choice.
        /// </summary>
        private void cbFontSize_FontSizeChanged(object sender, EventArgs e)
        {
            this.List_StretchToFrame.SelectionChanged -= new SelectionChangedEventHandler(this.List_StretchToFrame_SelectionChanged);
            List_StretchToFrame.SelectedIndex = 1;
            this.List_StretchToFrame.SelectionChanged += new SelectionChangedEventHandler(this.List_StretchToFrame_SelectionChanged);
        }

        /// <summary>
        /// Routes each of the three text boxes to its paired slider; any other sender is ignored.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
            {
                return;
            }

            if (tbx == tbxFontWidth)
            {
                OnTextBoxTextChanged(tbx, spinFontWidth);
            }
            else if (tbx == tbxCharSpacing)
            {
                OnTextBoxTextChanged(tbx, spinCharSpacing);
            }
            else if (tbx == tbxLineSpacing)
            {
                OnTextBoxTextChanged(tbx, spinLineSpacing);
            }
        }

        /// <summary>
        /// Copies the typed number to the slider only when it parses as an integer within the
        /// slider's range, with both bounds truncated to int. For a slider from 0 to 100, "42" sets
        /// 42, while "150" or "abc" leaves the slider unchanged.
        /// </summary>
        private void OnTextBoxTextChanged(TextBox tbx, global::System.Windows.Controls.Slider slider)
        {
            int val = (int)slider.Minimum;
            if (!string.IsNullOrEmpty(tbx.Text)
                && int.TryParse(tbx.Text, out val)
                && (int)slider.Minimum <= val
                && (int)slider.Maximum >= val)
            {
                slider.Value = val;
            }
        }

        /// <summary>
        /// Lets through only the digit keys of the main row and the number pad, the two minus keys
        /// and Tab. Every other key is marked handled, so the text box ignores it.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx != null)
            {
                bool digit = (e.Key >= Key.D0 && e.Key <= Key.D9)
                    || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                    || (e.Key == Key.OemMinus || e.Key == Key.Subtract)
                    || (e.Key == Key.Tab);

                if (!digit)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Turns the wheel over a text box into a large step of its slider: a positive delta runs
        /// IncreaseLarge, a negative one DecreaseLarge, and zero does nothing.
        /// </summary>
        private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
            {
                return;
            }

            Slider slider = null;
            if (tbx == tbxFontWidth)
            {
                slider = spinFontWidth;
            }
            else if (tbx == tbxCharSpacing)
            {
                slider = spinCharSpacing;
            }
            else if (tbx == tbxLineSpacing)
            {
                slider = spinLineSpacing;
            }

            if (slider != null)
            {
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

    }

    public class HorzAlignConverter : IValueConverter
    {
        /// <summary>
        /// Returns the first item whose Align equals the value, or null when none matches. A value
        /// that is not a HorzAlignment makes the cast throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            HorzAlignment ha = (HorzAlignment)value;
            foreach (HorizontalAlignmentUIElement item in HorizontalAlignmentUIElementCollection.All)
            {
                if (ha == item.Align)
                {
                    return item;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            HorizontalAlignmentUIElement item = value as HorizontalAlignmentUIElement;
            return item.Align;
        }
    }

    /// <summary>
    /// Vertical counterpart of HorzAlignConverter, which matches VertAlignment values against
    /// VerticalAlignmentUIElementCollection.All.
    /// </summary>
    public class VertAlignConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VertAlignment va = (VertAlignment)value;
            foreach (VerticalAlignmentUIElement item in VerticalAlignmentUIElementCollection.All)
            {
                if (va == item.Align)
                {
                    return item;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            VerticalAlignmentUIElement item = value as VerticalAlignmentUIElement;
            return item.Align;
        }
    }

    public class TextFillModeDesc
    {
        public TextFillModeDesc(string name, string icon, TextFillMode mode)
        {
            Name = name;
            Icon = icon;
            Mode = mode;
        }

    	public string Name { get; private set; }
        
        public string Icon { get; private set; }

        public TextFillMode Mode { get; private set; }

        private static List<TextFillModeDesc> _options;
        /// <summary>
        /// The list is built on first access and then shared by every caller. The toolbar relies on
        /// its order, with index 0 for stretch to frame and index 1 for fixed point size. The
        /// display names are read from App.StrDict only when the list is first built.
        /// </summary>
        public static List<TextFillModeDesc> Options
        {
            get
            {
                if (_options == null)
                {
                    _options = new List<TextFillModeDesc>();
                    _options.Add(new TextFillModeDesc(App.StrDict["strStretchedToFrame"], "../.././Resources/Images/R streched to frame_ns.bmp", TextFillMode.StretchToFrame));
                    _options.Add(new TextFillModeDesc(App.StrDict["strFixedToPointSize"], "../.././Resources/Images/R fixed to point size_ns.bmp", TextFillMode.FixedPoint));
                }
                return _options;
            }
        }

    }
}
