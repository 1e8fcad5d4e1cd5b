/*
 * A font-size picker built on an editable combo box that applies sizes to the current selection
 * through shell commands. Picking a preset, pressing Enter or Escape, or stepping with the Up and
 * Down arrows all end in UpdateFontSize. UpdateFontSize runs SetFontSizeCommand against App.Shell,
 * remembers the size in nLastFontSize and raises FontSizeChanged. A new TitleText or BodyText data
 * context resets the box text and nLastFontSize from that object. Key handling and preset
 * selection are wired only after the combo box loads and its inner text box is found.
 */
using PAShell.CommonWindow;
using static PAShell.Commands.EditCommands;
using MonetData.ObjectProperty.ElementProperty;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PAShell.Control
{
    /// <summary>
    /// Interaction logic for FontSizeControl.xaml
    /// </summary>
    public partial class FontSizeControl : UserControl
    {
        private TextBox _fontSizeTextBox;
        /// <summary>
        /// Upper bound for typed and arrow-stepped sizes; presets picked from the list are not
        /// checked against it.
        /// </summary>
        public int _maxSize = 720;
        public int MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; }
        }

        /// <summary>
        /// 记录上一次的字体大小。当删除字体大小时，可以返回到上一次的字体大小。
        /// </summary>
        private int nLastFontSize = 0;

        /// <summary>
        /// Raised only after SetFontSizeCommand was allowed to execute.
        /// </summary>
        public event EventHandler FontSizeChanged;

        public FontSizeControl()
        {
            InitializeComponent();

            // The inner text box comes from the control template, so it can only be looked up once
            // the combo box has loaded.
            cb_editable.Loaded += new RoutedEventHandler(cb_editable_Loaded);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(FontSizeControl_DataContextChanged);

            cb_editable.Items.Add("8");
            cb_editable.Items.Add("9");
            cb_editable.Items.Add("10");
            cb_editable.Items.Add("11");
            cb_editable.Items.Add("12");
            cb_editable.Items.Add("14");
            cb_editable.Items.Add("16");
            cb_editable.Items.Add("18");
            cb_editable.Items.Add("20");
            cb_editable.Items.Add("22");
            cb_editable.Items.Add("24");
            cb_editable.Items.Add("26");
            cb_editable.Items.Add("28");
            cb_editable.Items.Add("36");
            cb_editable.Items.Add("48");
            cb_editable.Items.Add("72");
            cb_editable.Items.Add("100");
            cb_editable.Items.Add("128");
        }
        
        private void FontSizeControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared first so that a context that is neither TitleText nor BodyText leaves the
            // box empty and nLastFontSize unchanged.
            cb_editable.SelectedIndex = -1;
            cb_editable.Text = string.Empty;

            if (this.DataContext is TitleText)
            {
                TitleText titleText = this.DataContext as TitleText;
                // A title that fits letters to its frame shows VAR, yet nLastFontSize still takes
                // its point size so turning fitting off can restore it.
                cb_editable.Text = titleText.IsFitLetterToFrame ? "VAR" : String.Format("{0:D}", titleText.FontSize);
                nLastFontSize = titleText.FontSize;
            }
            else if (this.DataContext is BodyText)
            {
                BodyText bodyText = this.DataContext as BodyText;
                // A non-positive body size shows an empty box but is still recorded; Escape would
                // then write it back, e.g. 0, and the range tip appears.
                if (bodyText.FontSize <= 0)
                {
                    cb_editable.Text = "";
                }
                else
                {
                    cb_editable.Text = String.Format("{0:D}", bodyText.FontSize);
                }
                nLastFontSize = bodyText.FontSize;
            }
        }

        void cb_editable_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    // Skipped in the designer; any exception here is swallowed, so without the
                    // template part neither the key filter nor SelectionChanged gets hooked up.
                    _fontSizeTextBox = cb_editable.Template.FindName("PART_EditableTextBox", cb_editable) as TextBox;
                    if (_fontSizeTextBox == null)
                    {
                        throw new Exception("the font size control should be editable combobox");
                    }
                    else
                    {
                        _fontSizeTextBox.KeyDown += new KeyEventHandler(FontSizeTextBox_KeyDown);
                        // The key filter below only sees key presses; the text box also loses its
                        // context menu and stops accepting drops.
                        _fontSizeTextBox.ContextMenu = null;
                        _fontSizeTextBox.AllowDrop = false;
                        cb_editable.SelectionChanged += new SelectionChangedEventHandler(cb_editable_SelectionChanged);
                    }
                }
            }
            catch { }
        }

        void cb_editable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The starting value is overwritten by TryParse; a selected preset is applied at once,
            // without the MaxSize check that typed text gets.
            int nSize = 100;
            if (!String.IsNullOrEmpty(cb_editable.SelectedItem as string) && 
                int.TryParse(cb_editable.SelectedItem as string, out nSize))
            {
                UpdateFontSize(nSize);                
            }
        }

        public string Text
        {
            set
            {
                cb_editable.Text = value;
            }
        }

        /// <summary>
        /// Empty or non-numeric text is ignored, while a number outside 1..MaxSize shows the range
        /// tip instead, e.g. 900 with MaxSize 720 reports the range 1 to 720.
        /// </summary>
        public void PerformFontSizeChange()
        {
            string strSize = cb_editable.Text;
            int nSize = 100;

            if (!String.IsNullOrEmpty(strSize) && int.TryParse(strSize, out nSize))
            {
                if (nSize > 0 && nSize <= MaxSize)
                {
                    UpdateFontSize(nSize);
                }
                else
                {
                    StyleMessageBox.Show(String.Format(App.StrDict["strFontSizeRangeTip"], 1, MaxSize),
                        null, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        void FontSizeTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                PerformFontSizeChange();
            }
            else if (e.Key == Key.Escape) 
            {
                // Escape puts back the last applied or loaded size and re-applies it through the
                // same path as Enter.
                _fontSizeTextBox.Text = nLastFontSize.ToString();
                PerformFontSizeChange();
            }
            else
            {
                // With three or more characters and nothing selected, the key event is marked
                // handled, as is any key that is not a top-row or keypad digit.
                if (_fontSizeTextBox.Text.Length >= 3 && _fontSizeTextBox.SelectionLength < 1)
                {
                    e.Handled = true;
                }

                bool valid = (Key.D0 <= e.Key && e.Key <= Key.D9) ||
                    (Key.NumPad0 <= e.Key && e.Key <= Key.NumPad9);

                if (!valid)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// update all selection fontsize
        /// </summary>
        private void UpdateFontSize(int size)
        {
            // Sizes go to the shell commands as double; if the command cannot execute, neither
            // nLastFontSize nor listeners change.
            if (SetFontSizeCommand.CanExecute((double)size, App.Shell))
            {
                // Recorded before executing so Escape and FitToFrameChanged can return to this
                // size.
                nLastFontSize = size;
                SetFontSizeCommand.Execute((double)size, App.Shell);
                if (FontSizeChanged != null)
                {
                    FontSizeChanged(this, EventArgs.Empty);
                }
            }
        }

        public void FitToFrameChanged(bool fitToFrame)
        {
            // VAR stays only if fitting is turned on or no positive size was remembered.
            this.cb_editable.Text = "VAR";
            if (fitToFrame)
            {
                SetStretchToFrameCommand.Execute(true, App.Shell);
            }
            else
            {
                if (nLastFontSize > 0)
                {
                    // E.g. nLastFontSize 24 shows 24 and runs SetFixToPointCommand with 24.0.
                    cb_editable.Text = string.Format("{0:D}", nLastFontSize);
                    SetFixToPointCommand.Execute((double)nLastFontSize, App.Shell);
                }
                else
                {
                    SetStretchToFrameCommand.Execute(false, App.Shell);
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Arrow stepping runs only while the inner text box has focus; when it exists but is
            // unfocused, the event returns without reaching the base handler.
            if (_fontSizeTextBox != null)
            {
                if (!_fontSizeTextBox.IsFocused)
                {
                    return;
                }
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
            int nSize;

            if (e.Key == Key.Down)
            {
                e.Handled = true;
                nSize = -1;

                // Down lowers by one but never below 1: 12 becomes 11, while 1 is left alone
                // because 0 fails the check.
                if (int.TryParse(_fontSizeTextBox.Text, out nSize))
                {
                    if (nSize <= 0)
                    {
                        return;
                    }
                    else if ((nSize - 1) > 0)
                    {
                        _fontSizeTextBox.Text = (nSize = nSize - 1).ToString();
                        this.PerformFontSizeChange();
                        // Selecting the stepped value lets the next typed digit replace it despite
                        // the three-character limit in the key filter.
                        _fontSizeTextBox.SelectAll();
                        _fontSizeTextBox.Focus();
                    }
                }
            }
            else if (e.Key == Key.Up)
            {
                e.Handled = true;
                nSize = -1;

                if (int.TryParse(_fontSizeTextBox.Text, out nSize))
                {
                    if (nSize <= 0)
                    {
                        return;
                    }
                    else if ((nSize + 1) <= MaxSize)
                    {
                        // Up raises by one up to MaxSize: with MaxSize 720, 719 becomes 720 and
                        // 720 stays.
                        _fontSizeTextBox.Text = (nSize = nSize + 1).ToString();
                        this.PerformFontSizeChange();
                        _fontSizeTextBox.SelectAll();
                        _fontSizeTextBox.Focus();
                    }
                }
            } 
            else 
            {
                base.OnPreviewKeyDown(e);
            }
        }
    }
}
