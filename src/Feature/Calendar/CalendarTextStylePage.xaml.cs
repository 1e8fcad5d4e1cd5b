/*
 * Property page that edits the text style of one calendar part (title, cells, day names, day
 * numbers, mini-month or hour numbers), picked once by the pane type passed to the constructor. It
 * reads the calendar being edited from DataContext as a MonetCalendar and sends every change out
 * through the CalendarController's DoChange methods. On Loaded, DoInit fills the help texts and
 * the format list and sets which controls show, then DoUpdate copies the pane's current TextStyle
 * into the controls. Both detach the change handlers first, so filling the controls does not come
 * back as an edit. Most edit handlers clear a "multiple values" flag on the cell style's
 * TextStatus and then call DoChangeTextFormat, which reads every control back into the style.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using MonetEngine.Controller;
using System.Windows.Media;
using MonetData.ObjectProperty.ElementProperty;
using PAShell.Control.ColorUI;
using PAShell.Control;
using Telranix.PrintArtist.Windows;

namespace PAShell.Feature.Calendar
{
    /// <summary>
    /// Interaction logic for CalendarTextStylePage.xaml
    /// </summary>
    public partial class CalendarTextStylePage : UserControl
    {
        /// <summary>
        /// Receives every style and format change made here, and also renders title samples and
        /// maps day name formats to and from their IDs.
        /// </summary>
        private CalendarController _controller;
        /// <summary>
        /// Fixed for the life of the page. It selects which TextStyle of the calendar is read and
        /// written, which help texts appear, and which of the format list, alignment and size
        /// controls are shown.
        /// </summary>
        private CalendarPropertyWindow.CalendarPaneType _paneType;

        /// <summary>
        /// The page needs a MonetCalendar in DataContext before Loaded fires, because the Loaded
        /// handler and every edit handler cast DataContext to that type.
        /// </summary>
        public CalendarTextStylePage(CalendarController controller, CalendarPropertyWindow.CalendarPaneType paneType)
        {
            InitializeComponent();
            this._controller = controller;
            this._paneType = paneType;

            _buttonBold.Click += new RoutedEventHandler(_buttonBold_Click);
            _buttonDecSize.Click += new RoutedEventHandler(_buttonDecSize_Click);
            _buttonIncSize.Click += new RoutedEventHandler(_buttonIncSize_Click);
            _buttonItalic.Click += new RoutedEventHandler(_buttonItalic_Click);
            _buttonUnderline.Click += new RoutedEventHandler(_buttonUnderline_Click);

            _buttonHoriLeftAlign.Click += new RoutedEventHandler(_buttonHoriLeftAlign_Click);
            _buttonHoriCenterAlign.Click += new RoutedEventHandler(_buttonHoriCenterAlign_Click);
            _buttonHoriRightAlign.Click += new RoutedEventHandler(_buttonHoriRightAlign_Click);

            _buttonVertBottomAlign.Click += new RoutedEventHandler(_buttonVertBottomAlign_Click);
            _buttonVertMidlleAlign.Click += new RoutedEventHandler(_buttonVertMidlleAlign_Click);
            _buttonVertTopAlign.Click += new RoutedEventHandler(_buttonVertTopAlign_Click);

            this.Loaded += new RoutedEventHandler(CalendarTextStylePage_Loaded);
            // eventDateChanged is static, so its delegate keeps this page reachable; the Unloaded
            // lambda below removes it again once the page leaves the tree.
            CalendarPropertyWindow.eventDateChanged += new CalendarPropertyWindow.OnDateChanged(CalendarPropertyWindow_eventDateChanged);
            this.Unloaded += (s, args) => CalendarPropertyWindow.eventDateChanged -= CalendarPropertyWindow_eventDateChanged;
            // Attaching here and then in DoInit is still balanced, because DoInit detaches first.
            // The handlers stay attached once.
            RegisterSelectionEvent();
        }

        /// <summary>
        /// The type and date arguments are ignored. The list is rebuilt for this page's own pane
        /// from the calendar's current dates, because the title samples are rendered from StartDate
        /// and EndDate.
        /// </summary>
        private void CalendarPropertyWindow_eventDateChanged(CalendarPropertyWindow.CalendarPaneType type, DateTime startDate, DateTime endDate)
        {
            PopulateFormatList(_paneType);
        }

        #region class TitleFormat

        /// <summary>
        /// Pairs a title format with the text it renders for the current dates. ToString returns
        /// the sample, so the list box shows rendered titles rather than raw format strings.
        /// </summary>
        private class TitleFormat
        {
            public string Format;
            public string Sample;
            public TitleFormat(string format, string sample)
            {
                Format = format;
                Sample = sample;
            }
            public override string ToString()
            {
                return Sample;
            }
        }

        #endregion /* class TitleFormat */

        /// <summary>
        /// Only the title and day name panes get items. For every other pane type, ItemsSource is
        /// left as it was, and ShowFormatList keeps the list collapsed.
        /// </summary>
        private void PopulateFormatList(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            MonetCalendar calendar = (MonetCalendar)DataContext;

            // Only the month numbers are compared. For example, a range from 30 January to 2
            // February gives true, and the controller may then offer formats that cover two
            // months.
            bool isMonthSpanning = (calendar.StartDate.Month != calendar.EndDate.Month);

            if (paneType == CalendarPropertyWindow.CalendarPaneType.CalendarTitle)
            {
                List<TitleFormat> titleFormats = new List<TitleFormat>();
                string[] availFormats = _controller.GetAvailableTitleFormats(calendar.CalendarType, isMonthSpanning);
                bool bDup = false;
                // Formats are kept by their rendered sample, not by format string. If two formats
                // render the same text for these dates, only the first one in the controller's
                // order stays in the list.
                foreach (string format in availFormats)
                {
                    string sample = _controller.FormatTitleString(calendar.CalendarType, format,
                        calendar.StartDate, calendar.EndDate);
                    bDup = false;
                    foreach (TitleFormat p in titleFormats)
                    {
                        if (p.Sample == sample)
                        {
                            bDup = true;
                            break;
                        }
                    }
                    if (!bDup)
                    {
                        titleFormats.Add(new TitleFormat(format, sample));
                    }
                }
                // The calendar's current title format is rendered as well. It is appended only
                // when its sample is not already listed, so UpdateFormatListSelection can always
                // find an item whose sample matches the current title.
                string curFormat = _controller.FormatTitleString(calendar.CalendarType, calendar.TitleFormat,
                        calendar.StartDate, calendar.EndDate);
                bDup = false;
                foreach(TitleFormat p in titleFormats)
                {
                    if (p.Sample == curFormat)
                    {
                        bDup = true;
                        break;
                    }
                }
                if (!bDup)
                {
                    titleFormats.Add(new TitleFormat(calendar.TitleFormat, curFormat));
                }
                // The day name pane below uses plain strings as items, so code that reads
                // SelectedItem must cast it to TitleFormat or to string according to the pane.
                _listBoxFormat.ItemsSource = titleFormats;
            }
            else if (paneType == CalendarPropertyWindow.CalendarPaneType.DayNameFormatting)
            {
                string[] dayNameFormats = _controller.GetAvailableDayNameFormats();
                _listBoxFormat.ItemsSource = dayNameFormats;
            }
        }

        /// <summary>
        /// Visible only for the title and day name panes, the only two that PopulateFormatList
        /// fills.
        /// </summary>
        private void ShowFormatList(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            if (paneType == CalendarPropertyWindow.CalendarPaneType.CalendarTitle ||
                paneType == CalendarPropertyWindow.CalendarPaneType.DayNameFormatting)
            {
                _listBoxFormat.Visibility = Visibility.Visible;
            }
            else
            {
                _listBoxFormat.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the label that explains the format list. Panes without a list get an empty string
        /// and the label collapses.
        /// </summary>
        private void PopulateHelpFormatText(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            string text = "";

            if (paneType == CalendarPropertyWindow.CalendarPaneType.CalendarTitle)
            {
                text = App.StrDict["strCalDateFormat"];
            }
            else if (paneType == CalendarPropertyWindow.CalendarPaneType.DayNameFormatting)
            {
                text = App.StrDict["strCalDayNameStyle"];
            }

            // This also collapses the label when the string dictionary holds an empty value for
            // the key.
            if (string.IsNullOrEmpty(text))
            {
                _labelHelpFormat.Visibility = Visibility.Collapsed;
            }
            else
            {
                _labelHelpFormat.Visibility = Visibility.Visible;
                _labelHelpFormat.Content = text;
            }
        }

        /// <summary>
        /// Pane types not listed in the switch leave the help text empty.
        /// </summary>
        private void PopulateHelpText(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            string text = "";

            switch (paneType)
            {
                case CalendarPropertyWindow.CalendarPaneType.CalendarTitle:
                    text = App.StrDict["strCalSetTitle"];
                    break;
                case CalendarPropertyWindow.CalendarPaneType.CellFormatting:
                    text = App.StrDict["strCalSetCell"];
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNameFormatting:
                    text = App.StrDict["strCalSetDayName"];
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNumberFormatting:
                    text = App.StrDict["strCalSetDayNum"];
                    break;
                case CalendarPropertyWindow.CalendarPaneType.MiniMonthFormatting:
                    text = App.StrDict["strCalSetMiniMon"];
                    break;
                case CalendarPropertyWindow.CalendarPaneType.HourNumber:
                    text = App.StrDict["strCalSetHourNum"];
                    break;
            }
            _labelHelp.Text = text;
        }

        /// <summary>
        /// These four handlers react to changes that code can also cause by setting a control's
        /// value. Detaching them through UnregisterSelectionEvent keeps programmatic updates from
        /// calling DoChangeTextFormat.
        /// </summary>
        private void RegisterSelectionEvent()
        {
            _colorDropdownList.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            _comboBoxFont.FontListComboBox.SelectionChanged += new SelectionChangedEventHandler(_comboBoxFont_SelectionChanged);
            _textBoxSize.TextChanged += new TextChangedEventHandler(_textBoxSize_TextChanged);
            _listBoxFormat.SelectionChanged += new SelectionChangedEventHandler(_listBoxFormat_SelectionChanged);
        }

        /// <summary>
        /// Must mirror RegisterSelectionEvent exactly, so every detach/attach pair leaves each
        /// handler attached once.
        /// </summary>
        private void UnregisterSelectionEvent()
        {
            _colorDropdownList.ComboBox.SelectionChanged -= ComboBox_SelectionChanged;
            _comboBoxFont.FontListComboBox.SelectionChanged -= _comboBoxFont_SelectionChanged;
            _textBoxSize.TextChanged -= _textBoxSize_TextChanged;
            _listBoxFormat.SelectionChanged -= _listBoxFormat_SelectionChanged;
        }

        /// <summary>
        /// The format list is filled and controls are hidden before DoUpdate sets selections and
        /// values. Handlers are off for the whole sequence, because assigning ItemsSource can
        /// change the list's selection.
        /// </summary>
        private void DoInit()
        {
            UnregisterSelectionEvent();
            PopulateHelpText(_paneType);
            PopulateHelpFormatText(_paneType);
            ShowFormatList(_paneType);
            PopulateFormatList(_paneType);
            EnableSizeAndPlacementControls(_paneType);
            EnableVerticalAlignmentControls(_paneType);
            RegisterSelectionEvent();
        }

        private void EnableVerticalAlignmentControls(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            MonetCalendar cal = (MonetCalendar)DataContext;
            Visibility trayEnabled = Visibility.Collapsed;
            // Vertical alignment applies to the cell pane, and to day numbers only when the
            // calendar type is the one-column event calendar; every other case collapses the tray.
            if (paneType == CalendarPropertyWindow.CalendarPaneType.CellFormatting ||
                (paneType == CalendarPropertyWindow.CalendarPaneType.DayNumberFormatting &&
                    cal.CalendarType == (int)MonetCalendar.CalendarStyleType.EventCalendar1col))
            {
                trayEnabled = Visibility.Visible;
            }
            _panelVertAlign.Visibility = trayEnabled;
        }

        /// <summary>
        /// This method only collapses controls and never makes them visible again. Panes other than
        /// mini-month keep the visibility set in XAML, and since the pane type never changes on a
        /// page, nothing needs restoring.
        /// </summary>
        private void EnableSizeAndPlacementControls(CalendarPropertyWindow.CalendarPaneType paneType)
        {
            //
            // MiniMonth can't support size and horizontal alignment changes.
            //
            if (paneType == CalendarPropertyWindow.CalendarPaneType.MiniMonthFormatting)
            {
                _panelHoriAlign.Visibility = Visibility.Collapsed;
                _buttonBold.Visibility = Visibility.Collapsed;
                _buttonItalic.Visibility = Visibility.Collapsed;
                _buttonUnderline.Visibility = Visibility.Collapsed;
                _textBoxSize.Visibility = Visibility.Collapsed;
                _labelSize.Visibility = Visibility.Collapsed;
                _buttonDecSize.Visibility = Visibility.Collapsed;
                _buttonIncSize.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Copies the model into the controls with handlers detached, so that selecting a font,
        /// color or list item here does not write the same values back through the controller.
        /// </summary>
        private void DoUpdate()
        {
            UnregisterSelectionEvent();
            MonetCalendar calendar = (MonetCalendar)DataContext;
            
            UpdateTextStyle(calendar);
            UpdateFormatListSelection(calendar);

            RegisterSelectionEvent();
        }

        private void UpdateFormatListSelection(MonetCalendar calendar)
        {
            string format;
            // Items are compared by re-rendering each item's Format against the current title
            // rendering, not by format string. Different format strings that produce the same text
            // therefore still select the matching item.
            if (_paneType == CalendarPropertyWindow.CalendarPaneType.CalendarTitle)
            {
                format = _controller.FormatTitleString(calendar.CalendarType, calendar.TitleFormat,
                    calendar.StartDate, calendar.EndDate);

                foreach (TitleFormat p in _listBoxFormat.Items)
                {
                    string sample = _controller.FormatTitleString(calendar.CalendarType, p.Format,
                        calendar.StartDate, calendar.EndDate);
                    if (format == sample)
                    {
                        _listBoxFormat.SelectedItem = p;
                        break;
                    }
                }
            }
            else if (_paneType == CalendarPropertyWindow.CalendarPaneType.DayNameFormatting)
            {
                // The day name list holds the format strings themselves, so the ID is turned back
                // into its string and that string is selected directly.
                format = _controller.GetDayNameFormatFromID(calendar.DayNameFormatID);
                _listBoxFormat.SelectedItem = format;
            }
            else
            {
                //
                // Always select the first item.
                //
                if (_listBoxFormat.Items.Count > 0)
                {
                    // Reached for panes whose list is hidden. It selects index 0 only when the
                    // list has items.
                    _listBoxFormat.SelectedIndex = 0;
                }
            }
        }

        private void UpdateTextStyle(MonetCalendar calendar)
        {
            MonetCalendar.TextStyle textStyle = null;

            // Maps the pane to the TextStyle object of the calendar that this page edits.
            // DoChangeTextFormat uses the same mapping when it writes.
            switch (_paneType)
            {
                case CalendarPropertyWindow.CalendarPaneType.CalendarTitle:
                    textStyle = calendar.TitleTextStyle;
                    break;
                case CalendarPropertyWindow.CalendarPaneType.CellFormatting:
                    textStyle = calendar.CellTextStyle;
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNameFormatting:
                    textStyle = calendar.DayNameTextStyle;
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNumberFormatting:
                    textStyle = calendar.DayNumberTextStyle;
                    break;
                case CalendarPropertyWindow.CalendarPaneType.MiniMonthFormatting:
                    textStyle = calendar.MiniMonthTextStyle;
                    break;
                case CalendarPropertyWindow.CalendarPaneType.HourNumber:
                    textStyle = calendar.HourNumberTexStyle;
                    break;
            }
            UpdateTextStyle(textStyle);
        }

        private void UpdateTextStyle(MonetCalendar.TextStyle textStyle)
        {
            // A non-null TextStatus marks a style that can cover several selected cells with
            // differing values. Each Multiple flag then means that attribute is mixed and is shown
            // as undetermined instead of as a value.
            bool bIsCellFormatting = (null != textStyle.TextStatus);
            //
            // Font
            //
            if (bIsCellFormatting && textStyle.TextStatus.MultipleFonts)
            {
                // A null font and a transparent color (below) act as the "mixed" display values.
                _comboBoxFont.FontListComboBox.SelectedValue = null;
            }
            else
            {
                _comboBoxFont.FontListComboBox.SelectedValue = textStyle.FontName;
            }
            //
            // Color
            //
            if (bIsCellFormatting && textStyle.TextStatus.MultipleColors)
            {
                _colorDropdownList.Color = Colors.Transparent;
            }
            else
            {
                _colorDropdownList.Color = textStyle.Color;
            }
            //
            // Bold/Italic/Underline
            //
            bool bIsStyleIndeterminate = (bIsCellFormatting && textStyle.TextStatus.MultipleStyles);
            _buttonBold.IsChecked = textStyle.Bold;
            // Each toggle is first set from the style and then forced off when styles are mixed.
            // All three buttons therefore show unchecked for a mixed selection.
            if (bIsStyleIndeterminate)
            {
                _buttonBold.IsChecked = false;
            }
            _buttonItalic.IsChecked = textStyle.Italic;
            if (bIsStyleIndeterminate)
            {
                _buttonItalic.IsChecked = false;
            }
            _buttonUnderline.IsChecked = textStyle.Underline;
            if (bIsStyleIndeterminate)
            {
                _buttonUnderline.IsChecked = false;
            }
            //
            // Horizontal Align
            //
            _buttonHoriLeftAlign.IsChecked = (textStyle.HorAlign == MonetCalendar.TblHorizontalAlignment.LEFT);
            _buttonHoriRightAlign.IsChecked = (textStyle.HorAlign == MonetCalendar.TblHorizontalAlignment.RIGHT);
            _buttonHoriCenterAlign.IsChecked = (textStyle.HorAlign == MonetCalendar.TblHorizontalAlignment.CENTER);
            bool bHoriAlignIndeterminate = (bIsCellFormatting && textStyle.TextStatus.MultipleHorAlign);
            // When alignments are mixed, all three horizontal buttons are cleared, leaving none
            // checked.
            if (bHoriAlignIndeterminate)
            {
                _buttonHoriCenterAlign.IsChecked = false;
                _buttonHoriLeftAlign.IsChecked = false;
                _buttonHoriRightAlign.IsChecked = false;
            }
            //
            // Vertical Align
            //
            _buttonVertBottomAlign.IsChecked = (textStyle.VerAlign == MonetCalendar.TblVerticalAlignment.BOTTOM);
            _buttonVertMidlleAlign.IsChecked = (textStyle.VerAlign == MonetCalendar.TblVerticalAlignment.MIDDLE);
            _buttonVertTopAlign.IsChecked = (textStyle.VerAlign == MonetCalendar.TblVerticalAlignment.TOP);
            bool bVertAlignIndeterminate = (bIsCellFormatting && textStyle.TextStatus.MultipleVerAlign);
            if (bVertAlignIndeterminate)
            {
                _buttonVertBottomAlign.IsChecked = false;
                _buttonVertMidlleAlign.IsChecked = false;
                _buttonVertTopAlign.IsChecked = false;
            }
            //
            // Size
            //
            if (bIsCellFormatting && textStyle.TextStatus.MultipleSizes)
            {
                // An empty size box stands for mixed sizes. Note that any later TextChanged run
                // would replace it with the default of 50.
                _textBoxSize.Text = "";
            }
            else
            {
                // The stored size is a fraction shown times 100, rounded half up. For example, a
                // FontSize of 0.126 becomes 12.6 + 0.5 = 13.1, which is shown as "13".
                _textBoxSize.Text = ((int)(textStyle.FontSize * 100f + 0.5)).ToString();
            }
        }

        /// <summary>
        /// Writes the controls into the pane's TextStyle and hands that same object to the
        /// controller. Only the cell pane passes true, so the Multiple/Ignore logic in
        /// GetTextFormat applies to cells alone.
        /// </summary>
        private void DoChangeTextFormat()
        {
            MonetCalendar calendar = (MonetCalendar)DataContext;

            switch (_paneType)
            {
                case CalendarPropertyWindow.CalendarPaneType.CalendarTitle:
                    GetTextFormat(calendar.TitleTextStyle, false);
                    _controller.DoChangeTitleTextStyle(calendar.TitleTextStyle);
                    // The format list has no selection when nothing matched, and in that case the
                    // title format is left unchanged.
                    if (_listBoxFormat.SelectedItem != null)
                    {
                        calendar.TitleFormat = ((TitleFormat)_listBoxFormat.SelectedItem).Format;
                        _controller.DoChangeCalendarTitleFormat(calendar.TitleFormat);
                    }
                    break;
                case CalendarPropertyWindow.CalendarPaneType.CellFormatting:
                    GetTextFormat(calendar.CellTextStyle, true);
                    _controller.DoChangeCellTextStyle(calendar.CellTextStyle);
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNameFormatting:
                    GetTextFormat(calendar.DayNameTextStyle, false);
                    _controller.DoChangeDayNameTextStyle(calendar.DayNameTextStyle);
                    // The selected item is cast to string because the day name list is filled with
                    // plain format strings.
                    string DayNameFormat = (string)_listBoxFormat.SelectedItem;
                    calendar.DayNameFormatID = _controller.GetDayNameFormatID(DayNameFormat);
                    _controller.DoChangeDayNameFormat(calendar.DayNameFormatID);
                    break;
                case CalendarPropertyWindow.CalendarPaneType.DayNumberFormatting:
                    GetTextFormat(calendar.DayNumberTextStyle, false);
                    _controller.DoChangeDayNumberTextStyle(calendar.DayNumberTextStyle);
                    break;
                case CalendarPropertyWindow.CalendarPaneType.MiniMonthFormatting:
                    GetTextFormat(calendar.MiniMonthTextStyle, false);
                    _controller.DoChangeMiniMonthTextStyle(calendar.MiniMonthTextStyle);
                    break;
                case CalendarPropertyWindow.CalendarPaneType.HourNumber:
                    GetTextFormat(calendar.HourNumberTexStyle, false);
                    _controller.DoChangeHourNumberTexStyle(calendar.HourNumberTexStyle);
                    break;
            }
        }

        /// <summary>
        /// For a mixed cell selection, each mixed attribute gets its Ignore flag set and keeps its
        /// old value. This leaves differing per-cell values alone unless the user has set that
        /// attribute here, which clears its Multiple flag first. When isCellFormatting is false,
        /// TextStatus is never read, so it may be null for those styles.
        /// </summary>
        private void GetTextFormat(MonetCalendar.TextStyle style, bool isCellFormatting)
        {
            bool bPartialCellFormatColor = (isCellFormatting && style.TextStatus.MultipleColors);
            bool bPartialCellFormatStyle = (isCellFormatting && style.TextStatus.MultipleStyles);
            bool bPartialCellFormatFont = (isCellFormatting && style.TextStatus.MultipleFonts);
            bool bPartialCellFormatSize = (isCellFormatting && style.TextStatus.MultipleSizes);
            bool bPartialCellFormatHorAlign = (isCellFormatting && style.TextStatus.MultipleHorAlign);
            bool bPartialCellFormatVerAlign = (isCellFormatting && style.TextStatus.MultipleVerAlign);
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (bPartialCellFormatStyle)
            {
                // Bold, italic and underline share one flag, so one mixed style leaves all three
                // untouched.
                style.IgnoreStyle = true;
            }
            else
            {
                style.IgnoreStyle = false;
                style.Bold = _buttonBold.IsChecked.Value;
                style.Italic = _buttonItalic.IsChecked.Value;
                style.Underline = _buttonUnderline.IsChecked.Value;
            }
            if (bPartialCellFormatColor)
            {
                style.IgnoreColor = true;
            }
            else
            {
                style.IgnoreColor = false;
                style.Color = _colorDropdownList.Color;
            }
            if (bPartialCellFormatFont)
            {
                style.IgnoreFont = true;
            }
            else
            {
                style.IgnoreFont = false;
                style.FontName = (string)_comboBoxFont.FontListComboBox.SelectedValue;
            }
            if (bPartialCellFormatSize)
            {
                style.IgnoreFontSize = true;
            }
            else
            {
                style.IgnoreFontSize = false;
                // The box value is clamped to 1..100 and then divided by 100, so the stored
                // FontSize ranges from 0.01 to 1.0. For example, "24" becomes 0.24.
                float fSize = ParseFontSize();
                style.FontSize = fSize / 100.0f;
            }
            if (bPartialCellFormatHorAlign)
            {
                style.IgnoreHorAlign = true;
            }
            else
            {
                style.IgnoreHorAlign = false;
                // Left is the fallback when no button is checked. If several were checked, right
                // wins over center.
                MonetCalendar.TblHorizontalAlignment alignHor = MonetCalendar.TblHorizontalAlignment.LEFT;
                if (_buttonHoriRightAlign.IsChecked.Value == true)
                {
                    alignHor = MonetCalendar.TblHorizontalAlignment.RIGHT;
                }
                else if (_buttonHoriCenterAlign.IsChecked.Value == true)
                {
                    alignHor = MonetCalendar.TblHorizontalAlignment.CENTER;
                }

                style.HorAlign = alignHor;
            }
            if (bPartialCellFormatVerAlign)
            {
                style.IgnoreVerAlign = true;
            }
            else
            {
                style.IgnoreVerAlign = false;
                // Top is the fallback when no button is checked, and bottom wins over middle.
                MonetCalendar.TblVerticalAlignment alignVer = MonetCalendar.TblVerticalAlignment.TOP;
                if (_buttonVertBottomAlign.IsChecked.Value == true)
                {
                    alignVer = MonetCalendar.TblVerticalAlignment.BOTTOM;
                }
                else if (_buttonVertMidlleAlign.IsChecked.Value == true)
                {
                    alignVer = MonetCalendar.TblVerticalAlignment.MIDDLE;
                }

                style.VerAlign = alignVer;
            }
        }

        /// <summary>
        /// Text that cannot be parsed gives 50. Parsed values are clamped: "0" gives 1, "150" gives
        /// 100, "12.7" stays 12.7. Parsing follows float.TryParse with the current culture.
        /// </summary>
        private float ParseFontSize()
        {
            string text = _textBoxSize.Text;
            float size = 50f;
            if (float.TryParse(text, out size))
            {
                if (size < 1f)
                {
                    size = 1f;
                }
                if (size > 100f)
                {
                    size = 100f;
                }
            }
            else
            {
                size = 50f;
            }

            return size;
        }

        /// <summary>
        /// DoInit must run before DoUpdate, because the selection step needs the format list
        /// already filled and the controls already hidden.
        /// </summary>
        private void CalendarTextStylePage_Loaded(object sender, RoutedEventArgs e)
        {
            DoInit();
            DoUpdate();
        }

        /// <summary>
        /// Every edit handler clears the Multiple flag on CellTextStyle whichever pane is shown,
        /// since only the cell pane reads those flags. The flag must be cleared before
        /// DoChangeTextFormat, or GetTextFormat would mark the attribute as ignored and drop the
        /// user's choice.
        /// </summary>
        private void _buttonHoriRightAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleHorAlign = false;
            }
            // The whole style is written, not just the alignment, so every other control's current
            // value is sent as well.
            DoChangeTextFormat();
        }

        private void _buttonHoriCenterAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleHorAlign = false;
            }
            DoChangeTextFormat();
        }

        private void _buttonHoriLeftAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleHorAlign = false;
            }
            DoChangeTextFormat();
        }

        /// <summary>
        /// Clears the vertical-alignment flag so that the chosen alignment applies to every
        /// selected cell.
        /// </summary>
        private void _buttonVertTopAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if(null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleVerAlign = false;
            }
            DoChangeTextFormat();
        }

        private void _buttonVertMidlleAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleVerAlign = false;
            }
            DoChangeTextFormat();
        }

        private void _buttonVertBottomAlign_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleVerAlign = false;
            }
            DoChangeTextFormat();
        }

        /// <summary>
        /// Bold, italic and underline all clear the same MultipleStyles flag, so touching one makes
        /// all three apply from their buttons.
        /// </summary>
        private void _buttonUnderline_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleStyles = false;
            }
            DoChangeTextFormat();
        }

        private void _buttonItalic_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleStyles = false;
            }
            DoChangeTextFormat();
        }

        private void _buttonBold_Click(object sender, RoutedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleStyles = false;
            }
            DoChangeTextFormat();
        }

        /// <summary>
        /// Clears the font flag so the chosen font reaches every selected cell.
        /// </summary>
        private void _comboBoxFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleFonts = false;
            }
            DoChangeTextFormat();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The dropdown's own IgnoreSelectChanged flag suppresses changes it marks as internal,
            // before any flag is cleared or any style is written.
            if (_colorDropdownList.IgnoreSelectChanged == true)
            {
                return;
            }

            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleColors = false;
            }
            DoChangeTextFormat();
        }

        /// <summary>
        /// Opens the color dialog modally, seeded with the current color. Only a true dialog result
        /// applies the new color.
        /// </summary>
        private void OnCustomColorClicked(object sender, RoutedEventArgs e)
        {
            ColorWindow window = new ColorWindow();
            window.Color = _colorDropdownList.Color;
            window.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            if (window.ShowDialog().Value == true)
            {
                // The color is set with handlers detached and then the handler is called once by
                // hand. The change is therefore applied exactly once, whether or not setting Color
                // raises SelectionChanged. The handler does not read its arguments, so nulls are
                // passed.
                UnregisterSelectionEvent();
                _colorDropdownList.Color = window.Color;
                RegisterSelectionEvent();
                ComboBox_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Steps the box value by one and clamps it to 100. For example, "12.7" becomes 13.7 and is
        /// written back as "13", which DoChangeTextFormat then reparses as 0.13.
        /// </summary>
        private void _buttonIncSize_Click(object sender, RoutedEventArgs e)
        {
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleSizes = false;
            }

            float fSize = ParseFontSize();

            fSize += 1.0f;
            if (fSize > 100f)
            {
                fSize = 100f;
            }

            // TextChanged is detached during the write, so its handler does not run a second,
            // redundant change pass.
            _textBoxSize.TextChanged -= _textBoxSize_TextChanged;
            _textBoxSize.Text = ((int)fSize).ToString();
            _textBoxSize.TextChanged += _textBoxSize_TextChanged;

            DoChangeTextFormat();
        }

        /// <summary>
        /// Mirrors the increase button but clamps at 1. For example, "1" stays at 1.
        /// </summary>
        private void _buttonDecSize_Click(object sender, RoutedEventArgs e)
        {
            if(null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleSizes = false;
            }

            float fSize = ParseFontSize();

            fSize -= 1.0f;
            if (fSize < 1.0f)
            {
                fSize = 1.0f;
            }
            _textBoxSize.TextChanged -= _textBoxSize_TextChanged;
            _textBoxSize.Text = ((int)fSize).ToString();
            _textBoxSize.TextChanged += _textBoxSize_TextChanged;

            DoChangeTextFormat();
        }

        /// <summary>
        /// Runs on every edit of the box. It clears the size flag so the value applies to all
        /// selected cells.
        /// </summary>
        private void _textBoxSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            //
            // Fix bugs relating to mini-month and day cells formatting dialogs.  Specifically for Multiple cell selection.
            //
            if (null != ((MonetCalendar)DataContext).CellTextStyle.TextStatus)
            {
                ((MonetCalendar)DataContext).CellTextStyle.TextStatus.MultipleSizes = false;
            }

            float fSize = ParseFontSize();

            // The text is normalized to the clamped whole number, with this handler detached so
            // the write does not recurse. For example, typing "abc" leaves "50", and "250" becomes
            // "100".
            _textBoxSize.TextChanged -= _textBoxSize_TextChanged;
            _textBoxSize.Text = ((int)fSize).ToString();
            _textBoxSize.TextChanged += _textBoxSize_TextChanged;

            DoChangeTextFormat();
        }

        /// <summary>
        /// A list selection writes the whole text style together with the chosen title or day name
        /// format.
        /// </summary>
        private void _listBoxFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoChangeTextFormat();
        }
    }
}
