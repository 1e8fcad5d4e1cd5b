/*
 * Drives a text-editing toolbar popup that sends the user's choices to the active view's text and
 * insert controllers. The constructor hides or disables parts of the embedded toolbars, and on
 * load the alignment lists get their item sources inside an AutoPauseCommand scope. An alignment
 * pick calls the text controller and unchecks the align button. The special-character window
 * passes its chosen character to the insert controller. Four text boxes stay in step with four
 * sliders through typed digits and mouse-wheel steps, and opening the alignment popup refreshes
 * the data context with the selection handlers detached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PAShell.Commands;
using PAShell.CommonWindow;
using PAShell.Control;
using PAShell.Control.ColorUI;
using PAShell.Helper;
using PAShell.Feature.Text;
using MonetData.Struct;
using MonetFramework;
using System.Windows.Controls.Primitives;

namespace PAShell.Toolbar
{
    /// <summary>
    /// Interaction logic for BodyTextPopupControl.xaml
    /// </summary>
    public partial class BodyTextPopupControl : EditToolbar
    {
        public BodyTextPopupControl()
        {
            InitializeComponent();
            // Embedded toolbar parts that this popup does not use are collapsed here, and the line
            // color button is disabled.
            _objectControl.Btn_ObjectProperties.Visibility = Visibility.Collapsed;
            _colorEditToolbar.Btn_LineColor.IsEnabled = false;
            _colorProfileToolbar.CB_OutlinePoint.Visibility = System.Windows.Visibility.Collapsed;
            _colorProfileToolbar.Grid_Effects.Visibility = System.Windows.Visibility.Collapsed;
        }

        

        /// <summary>
        /// This method was created to update UI if the system FONT name and size came back with a different
        /// value as what we set it to on helper's side.
        /// </summary>
        public void PerformFontSizeChange()
        {     
            cbFontSize.PerformFontSizeChange();
        }

        private void OnAlignmentChanged(object sender, SelectionChangedEventArgs e)
        {
            // One handler serves both lists, and comparing sender decides which alignment axis is
            // set.
            if (sender == List_VertAlign)
            {
                VerticalAlignmentUIElement item = List_VertAlign.SelectedItem as VerticalAlignmentUIElement;
                if (item != null)
                {
                    MonetApplication.Me.ActiveView.TextController.DoSetVerticalAlignment(item.Align);
                    // Btn_Align is unchecked only after a non-null pick; a null selection leaves
                    // it checked and sends nothing to the controller.
                    Btn_Align.IsChecked = false;
                }
            }
            else if (sender == List_HoriAlign)
            {
                HorizontalAlignmentUIElement item = List_HoriAlign.SelectedItem as HorizontalAlignmentUIElement;
                if (item != null)
                {
                    MonetApplication.Me.ActiveView.TextController.DoSetHorizontalAlignment(item.Align);
                    Btn_Align.IsChecked = false;
                }
            }

            // Marking the event handled stops the routed SelectionChanged from reaching handlers
            // further up the tree.
            e.Handled = true;
        }

        private void OnInsertCharClicked(object sender, RoutedEventArgs e)
        {
            SpecialCharsWindow specCharsWindow = new SpecialCharsWindow();
            specCharsWindow.Owner = MonetApplication.Me.MainWindow;
            specCharsWindow.CharsFont = new System.Windows.Media.FontFamily("Arial");
            specCharsWindow.InsertButtonClicked += new EventHandler(OnInsertSpecialChars);
            // ShowDialog blocks until the window closes, so the handler is attached only while the
            // dialog is open; removing it with a new delegate works because delegate equality
            // compares target and method.
            specCharsWindow.ShowDialog();
            specCharsWindow.InsertButtonClicked -= new EventHandler(OnInsertSpecialChars);
        }

        private void OnInsertSpecialChars(object sender, EventArgs e)
        {
            // The cast assumes the sender is the SpecialCharsWindow that raised
            // InsertButtonClicked and throws for any other sender.
            string insertString = ((SpecialCharsWindow)(sender)).SelectedChar;
            MonetApplication.Me.ActiveView.InsertController.DoInsertSpecialChar(insertString, null);
        }

        private void OnLinkTextClicked(object sender, RoutedEventArgs e)
        {
            BodyTextLinkInfo info = MonetApplication.Me.ActiveView.TextController.GetBodyTextLinkInfo();
            App.Shell.ShowTextLinkDialog(MonetApplication.Me.ActiveView, info);
        }

        private void OnToolbarLoaded(object sender, RoutedEventArgs e)
        {
            // The item sources are assigned inside an AutoPauseCommand scope, which is disposed
            // when the using block ends, even if an exception is thrown.
            using (new AutoPauseCommand())
            {
                this.List_HoriAlign.ItemsSource = PAShell.Helper.HorizontalAlignmentUIElementCollection.BodyTextAlignments;
                this.List_VertAlign.ItemsSource = PAShell.Helper.VerticalAlignmentUIElementCollection.All;
            }
        }

        public override void ClearControls()
        {
            // Moving focus to the next element takes it off the font size box.
            cbFontSize.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            // Each box is paired with the slider for the same side, and any other TextBox is
            // ignored.
            if (tbx == tbxLeft)
                OnTextBoxTextChanged(tbx, spinLeft);
            else if (tbx == tbxRight)
                OnTextBoxTextChanged(tbx, spinRight);
            else if (tbx == tbxTop)
                OnTextBoxTextChanged(tbx, spinTop);
            else if (tbx == tbxBottom)
                OnTextBoxTextChanged(tbx, spinBottom);
        }

        private void OnTextBoxTextChanged(TextBox tbx, Slider slider)
        {
            // TryParse overwrites the starting value, and the slider changes only when the text
            // parses and lies within the slider's range cast to int. With a range of 0 to 100,
            // "50" sets 50, while "150", "" or "-3" leave the slider as it was.
            int value = (int)slider.Minimum;
            if (!string.IsNullOrEmpty(tbx.Text) && int.TryParse(tbx.Text, out value)
                && (int)slider.Minimum <= value && (int)slider.Maximum >= value)
            {
                slider.Value = value;
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx != null)
            {
                // Only top-row and keypad digit keys pass; any other key is marked handled.
                bool ok = e.Key >= Key.D0 && e.Key <= Key.D9 ||
                    e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9;
                if (!ok)
                    e.Handled = true;
            }
        }

        private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
                return;

            Slider slider = null;
            if (tbx == tbxLeft)
                slider = spinLeft;
            else if (tbx == tbxRight)
                slider = spinRight;
            else if (tbx == tbxTop)
                slider = spinTop;
            else if (tbx == tbxBottom)
                slider = spinBottom;
            if (slider != null)
            {
                // Wheel up runs IncreaseLarge and wheel down runs DecreaseLarge, so each notch
                // moves the slider by its LargeChange; a zero delta does nothing.
                if (e.Delta > 0)
                    Slider.IncreaseLarge.Execute(null, slider);
                else if (e.Delta < 0)
                    Slider.DecreaseLarge.Execute(null, slider);
            }
        }

        private void alignPopup_Opened(object sender, EventArgs e)
        {
            // The handlers are detached while the data context is refreshed, so selection changes
            // caused by rebinding are not sent to the text controller as if the user had chosen
            // them; they are reattached afterwards.
            List_HoriAlign.SelectionChanged -= OnAlignmentChanged;
            List_VertAlign.SelectionChanged -= OnAlignmentChanged;

            App.Shell.UpdateToolbarDataContext();

            List_HoriAlign.SelectionChanged += OnAlignmentChanged;
            List_VertAlign.SelectionChanged += OnAlignmentChanged;
        }
    }
}
