/*
 * Code-behind for a draggable, resizable dialog that edits title text in a given font, with itself
 * as the DataContext. The caller passes the starting text and a font name, then shows the dialog,
 * whose bound properties carry the edited values. Two helper dialogs feed text into the text box:
 * a special-character picker that raises InsertButtonClicked, and the mail-merge window, whose tag
 * names are wrapped as <<tag>>. Both insertions splice into TitleText at the caret, then clear and
 * reset DataContext so the bindings re-read the property, and finally move the caret past the
 * inserted text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

using PAShell.CommonWindow;
using MonetFramework;

namespace PAShell.Feature.Text
{
    public partial class TitleTextWindow : Window
    {
        /// <summary>
        /// Context-help topic id passed to Win32Helpers.ShowContextHelp by both the Help button and
        /// the F1 command. It stays 0 unless the caller sets it.
        /// </summary>
        public int HelpID { set; get; }

        public TitleTextWindow(string titleText , string font )
        {
            InitializeComponent();
            // Any left-button press that reaches this handler starts a window drag.
            this.MouseLeftButtonDown += (c, d) => { DragMove(); };

            TitleText = titleText;
            Font = new FontFamily(font);

            DoubleArcOptionVisibility = Visibility.Visible;  // the double arc options visibility.
            AsDoubleArcText = false;

            // Set after the properties above so the first binding pass sees their starting values.
            // These properties raise no change notifications, so later updates have to reset this
            // assignment.
            this.DataContext = this;

            this.Loaded += new RoutedEventHandler(TitleTextWindow_Loaded);
        }

        void TitleTextWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Set focus into the textbox control and set cursor to last position.
            textBox1.SelectionStart = textBox1.Text.Length;
            textBox1.Focus();

            // Evaluated once per load, so the Insert Field button does not follow later changes in
            // the mail-merge controller.
            Btn_InsertField.IsEnabled = MonetApplication.Me.ActiveView.MailMergeController.CanInsertMailMergeField();
        }

        public string TitleText { get; set; }

        public System.Windows.Media.FontFamily Font { get; set; }

        public Visibility DoubleArcOptionVisibility { get; set; }

        public bool AsDoubleArcText { get; set; }

        //
        // Event Handling
        //
        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        //
        // Help command
        //
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, this.HelpID);
        }


        // F1 Help
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, HelpID);
            e.Handled = true;
        }

        private void OnSpecialChar(object sender, RoutedEventArgs e)
        {

            SpecialCharsWindow szCharSelWin = new SpecialCharsWindow();
            szCharSelWin.Owner = this;

            szCharSelWin.CharsFont = Font;

            szCharSelWin.InsertButtonClicked += new EventHandler(OnInsertSpecialChars);
            // ShowDialog blocks until the picker closes, so the insert handler is attached only
            // while the picker is open.
            szCharSelWin.ShowDialog();
            szCharSelWin.InsertButtonClicked -= new EventHandler(OnInsertSpecialChars);

            //Set Focus back to textbox after the insertion.
            textBox1.Focus();
        }

     
        private void OnInsertSpecialChars(object sender, EventArgs e)
        {
            // Insert the special char to the cursor position.
            System.String firstHalfText = ((SpecialCharsWindow)sender).SelectedChar;

            // Taken from the caret before the splice, e.g. caret 3 plus a one-character symbol
            // gives a new caret of 4.
            int currentPos = textBox1.SelectionStart + firstHalfText.Length;

            firstHalfText = TitleText.Insert(textBox1.SelectionStart, firstHalfText);

            // Refresh the UI
            this.DataContext = null;
            // TitleText raises no change notification, so clearing and resetting DataContext is
            // what makes the text box show the spliced value.
            TitleText = firstHalfText;
            this.DataContext = this;

            // Restore the cursor position.
            textBox1.SelectionStart = currentPos;
        }

        private void OnInsertField(object sender, RoutedEventArgs e)
        {
            try
            {
                //Insert-special-field
                bool getConverted = false;
                // Returns without changes if the user declines the warning. After a conversion the
                // dialog closes with false, and the user has to reopen it to insert fields.
                if (!App.Shell.WarningUserToInsertMergeField(out getConverted))
                    return;
                if (getConverted)
                {
                    StyleMessageBox.Show("Document has been successfully converted for merge field. The dialog will exit for this session.\r\nPlease show this dialog again for editing.");
                    this.DialogResult = false;
                    return;
                }
                PAShell.Feature.MailMerge.MailMergeTabWindow mailMergeWindow = new PAShell.Feature.MailMerge.MailMergeTabWindow();

                mailMergeWindow.TypeInsertWindow = true;
                mailMergeWindow.Owner = this;
                bool? dlgResult = mailMergeWindow.ShowDialog();
                // ShowDialog returns bool?, so only an explicit true counts; false or null leaves
                // the text unchanged.
                if (dlgResult.HasValue && dlgResult.Value == true)
                {
                    List<string> list = mailMergeWindow.InsertMailMergeTags;
                    if (list.Count > 0)
                    {
                        //<<First Name>><<Last Name>>
                        string insertText = "";
                        // Each tag is wrapped in double angle brackets, and the tags are joined in
                        // list order with no separator.
                        foreach (string tag in list)
                        {
                            insertText += "<<";
                            insertText += tag;
                            insertText += ">>";
                        }

                        // Insert the tags at the cursor position.
                        int currentPos = textBox1.SelectionStart + insertText.Length;

                        // Same splice-and-rebind steps as the special-character insert: new caret
                        // = old caret + insertText.Length.
                        string retString = TitleText.Insert(textBox1.SelectionStart, insertText);

                        // Refresh the UI
                        this.DataContext = null;
                        TitleText = retString;
                        this.DataContext = this;

                        // Restore the cursor position.
                        textBox1.SelectionStart = currentPos;
                        textBox1.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                StyleMessageBox.Show(ex.Message);
            }
        }

        private void ResizeGrip_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Width is NaN while the window sizes to its content, so the rendered width is the
            // starting point. The result is clamped to the min and max, e.g. width 300, drag +50,
            // MaxWidth 320 gives 320. Height follows the same rule.
            double newWidth = this.Width;
            if (Double.IsNaN(newWidth))
                newWidth = this.ActualWidth;
            newWidth += e.HorizontalChange;
            newWidth = Math.Max(newWidth, Double.IsNaN(this.MinWidth) ? 0 : this.MinWidth);
            newWidth = Math.Min(newWidth, Double.IsNaN(this.MaxWidth) ? Double.MaxValue : this.MaxWidth);

            double newHeight = this.Height;
            if (Double.IsNaN(newHeight))
                newHeight = this.ActualHeight;
            newHeight += e.VerticalChange;
            newHeight = Math.Max(newHeight, Double.IsNaN(this.MinHeight) ? 0 : this.MinHeight);
            newHeight = Math.Min(newHeight, Double.IsNaN(this.MaxHeight) ? Double.MaxValue : this.MaxHeight);

            this.Width = newWidth;
            this.Height = newHeight;
            e.Handled = true;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes without setting DialogResult to true, so the caller never sees a
            // confirmation.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
    }
}
