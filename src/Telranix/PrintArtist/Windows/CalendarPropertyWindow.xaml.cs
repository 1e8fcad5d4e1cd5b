/*
 * Runs a dialog that edits a calendar element's properties against a live preview of the active
 * document. When the window loads it creates the preview, builds one property page per editable
 * part of the calendar, sorts them by their localized names and adds them all to one container,
 * and the combo box then shows exactly one page at a time. The pages and the dialog's own controls
 * act through the preview's calendar controller, and OK commits those changes. The last selected
 * combo index and the date-change subscribers are static, so they are shared by every instance of
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using MonetFramework;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using PAShell;
using PAShell.Feature.Calendar;
using MonetEngine;

namespace Telranix.PrintArtist.Windows
{
    public partial class CalendarPropertyWindow : Window
    {
        #region Fields

        /// <summary>
        /// Remembers the combo index, not the pane itself, between openings; because names and pane
        /// counts differ by calendar subtype, the same index can land on a different pane next
        /// time.
        /// </summary>
        private static int _lastselectIndex = 0;

        /// <summary>
        /// Identifies each property page; the value is passed to the pages themselves and to
        /// date-change subscribers.
        /// </summary>
        public enum CalendarPaneType
        {
            BackgroundDayCells,
            BackgroundDayNameCells,
            Border,
            CalendarTitle,
            CellFormatting,
            DayNameFormatting,
            DayNumberFormatting,
            GridlinesDayCells,
            GridlinesDayNameCells,
            MiniMonthFormatting,
            HourNumber
        }
        /// <summary>
        /// Subscribers receive the type of the pane that was selected when the range changed, plus
        /// the new start and end dates.
        /// </summary>
        public delegate void OnDateChanged(CalendarPaneType type, DateTime startDate, DateTime endDate);
        /// <summary>
        /// Static backing delegate for the event below, so a handler added once is called for date
        /// changes in any instance until it is removed.
        /// </summary>
        private static OnDateChanged _dateChangedHandlers;
        public static event OnDateChanged eventDateChanged
        {
            add { _dateChangedHandlers += value; }
            remove { _dateChangedHandlers -= value; }
        }
        MonetPreviewView _preview;
        /// <summary>
        /// Pairs a property page with its localized name and description; ToString returns the name
        /// so the combo box can display items by their name.
        /// </summary>
        class CalendarPane
        {
            public CalendarPaneType Type;
            public string Name;
            public string Description;
            public UserControl Pane;
            public CalendarPane(CalendarPaneType type, string name, string desc, UserControl pane)
            {
                Type = type;
                Name = name;
                Description = desc;
                Pane = pane;
            }
            public override string ToString()
            {
                return Name;
            }
        }
        List<CalendarPane> _paneList = new List<CalendarPane>();

        #endregion

        #region Private Methods

        /// <summary>
        /// Every page is built on the preview's calendar controller, so this must run after the
        /// preview exists. A day calendar gets nine panes, with HourNumber replacing the two
        /// day-number and day-name panes that the other subtypes get, giving ten.
        /// </summary>
        private void InitPropertyPanes(MonetData.Enum.CalendarSubType calType)
        {
            LoadPropertyPane(CalendarPaneType.Border, calType, new CalendarBoderPage(_preview.CalendarController));
            LoadPropertyPane(CalendarPaneType.BackgroundDayCells, calType, new CalendarBackgroundPage(_preview.CalendarController,
                CalendarBackgroundPage.BackgroundKindEnum.Cell, CalendarType));
            LoadPropertyPane(CalendarPaneType.BackgroundDayNameCells, calType, new CalendarBackgroundPage(_preview.CalendarController,
                CalendarBackgroundPage.BackgroundKindEnum.Header, CalendarType));
            LoadPropertyPane(CalendarPaneType.GridlinesDayCells, calType, new CalendarGridlinePage(_preview.CalendarController,
            CalendarPaneType.GridlinesDayCells));
            LoadPropertyPane(CalendarPaneType.GridlinesDayNameCells, calType, new CalendarGridlinePage(_preview.CalendarController,
            CalendarPaneType.GridlinesDayNameCells));
            LoadPropertyPane(CalendarPaneType.CalendarTitle, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.CalendarTitle));
            LoadPropertyPane(CalendarPaneType.CellFormatting, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.CellFormatting));
            LoadPropertyPane(CalendarPaneType.MiniMonthFormatting, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.MiniMonthFormatting));
            if (calType == CalendarSubType.DayCalendar)
            {
                LoadPropertyPane(CalendarPaneType.HourNumber, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.HourNumber));
            }
            else
            {
                LoadPropertyPane(CalendarPaneType.DayNumberFormatting, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.DayNumberFormatting));
                LoadPropertyPane(CalendarPaneType.DayNameFormatting, calType, new CalendarTextStylePage(_preview.CalendarController, CalendarPaneType.DayNameFormatting));
            }
            // Sorting after loading makes the combo order follow the localized names rather than
            // the order panes were added above.
            _paneList.Sort(ComparePaneName);
        }

        /// <summary>
        /// Ordinal comparison orders by character codes and ignores culture, so for example all
        /// uppercase letters sort before lowercase ones.
        /// </summary>
        private static int ComparePaneName(CalendarPane pane1, CalendarPane pane2)
        {
            return string.CompareOrdinal(pane1.Name, pane2.Name);
        }

        /// <summary>
        /// Looks up the subtype-specific name and description, then appends the pane; the order of
        /// appending has no effect because the list is sorted afterwards.
        /// </summary>
        private void LoadPropertyPane(CalendarPaneType calendarPaneType, MonetData.Enum.CalendarSubType calType, UserControl propPane)
        {
            string strName = "";
            string strDesc = "";
            GetPaneName(calType, calendarPaneType, out strName, out strDesc);
            CalendarPane cp = new CalendarPane(calendarPaneType, strName, strDesc, propPane);
            this._paneList.Add(cp);
        }

        /// <summary>
        /// Names for the background and gridline panes depend on the subtype, while the other panes
        /// use fixed keys; a pane type matched by no case leaves both outputs as empty strings.
        /// </summary>
        private void GetPaneName(MonetData.Enum.CalendarSubType calType, CalendarPaneType paneType, out string paneName, out string paneDesc)
        {
            string strName = "";
            string strDesc = "";
            switch (paneType)
            {
                case CalendarPaneType.BackgroundDayCells:
                    if (calType == CalendarSubType.DayCalendar)
                    {
                        strName = App.StrDict["strCalBackHourCell"];
                        strDesc = App.StrDict["strCalBackHourCellOpt"];
                    }
                    else
                    {
                        strName = App.StrDict["strCalBackDayCell"];
                        strDesc = App.StrDict["strCalBackDayCellOpt"];
                    }
                    break;
                case CalendarPaneType.BackgroundDayNameCells:
                    // Three-way choice: month and weekly calendars have their own keys, and any
                    // other subtype, the day calendar included, falls to the hour-number keys.
                    if (calType == CalendarSubType.MonthCalendar)
                    {
                        strName = App.StrDict["strCalBackDayNameCell"];
                        strDesc = App.StrDict["strCalBackDayNameCellOpt"];
                    }
                    else if (calType == CalendarSubType.WeeklyCalendar)
                    {
                        strName = App.StrDict["strCalBackDayNameNumCell"];
                        strDesc = App.StrDict["strCalBackDayNameNumCellOpt"];
                    }
                    else
                    {
                        strName = App.StrDict["strCalBackHourNumCell"];
                        strDesc = App.StrDict["strCalBackHourNumCellOpt"];
                    }
                    break;
                case CalendarPaneType.Border:
                    strName = App.StrDict["strCalBorder"];
                    strDesc = App.StrDict["strCalBorderOpt"];
                    break;
                case CalendarPaneType.CalendarTitle:
                    strName = App.StrDict["strCalTitle"];
                    strDesc = App.StrDict["strCalTitleOpt"];
                    break;
                case CalendarPaneType.CellFormatting:
                    strName = App.StrDict["strCalCellFormat"];
                    strDesc = App.StrDict["strCalCellFormatOpt"];
                    break;
                case CalendarPaneType.DayNameFormatting:
                    strName = App.StrDict["strCalDayNameFormat"];
                    strDesc = App.StrDict["strCalDayNameFormatOpt"];
                    break;
                case CalendarPaneType.DayNumberFormatting:
                    strName = App.StrDict["strCalDayNumFormat"];
                    strDesc = App.StrDict["strCalDayNumFormatOpt"];
                    break;
                case CalendarPaneType.GridlinesDayCells:
                    if (calType == CalendarSubType.DayCalendar)
                    {
                        strName = App.StrDict["strCalGridHourCell"];
                        strDesc = App.StrDict["strCalGridHourCellOpt"];
                    }
                    else
                    {
                        strName = App.StrDict["strCalGridDayCell"];
                        strDesc = App.StrDict["strCalGridDayCellOpt"];
                    }
                    break;
                case CalendarPaneType.GridlinesDayNameCells:
                    if (calType == CalendarSubType.MonthCalendar)
                    {
                        strName = App.StrDict["strCalGridDayNameCell"];
                        strDesc = App.StrDict["strCalGridDayNameCellOpt"];
                    }
                    else if (calType == CalendarSubType.WeeklyCalendar)
                    {
                        strName = App.StrDict["strCalGridDayNameNumCell"];
                        strDesc = App.StrDict["strCalGridDayNameNumCellOpt"];
                    }
                    else
                    {
                        strName = App.StrDict["strCalGridHourNumCell"];
                        strDesc = App.StrDict["strCalGridHourNumCellOpt"];
                    }
                    break;

                case CalendarPaneType.MiniMonthFormatting:
                    strName = App.StrDict["strCalMiniMonFormat"];
                    strDesc = App.StrDict["strCalMiniMonFormatOpt"];
                    break;
                case CalendarPaneType.HourNumber:
                    strName = App.StrDict["strCalHourNumFormat"];
                    strDesc = App.StrDict["strCalHourNumFormatOpt"];
                    break;
                default:
                    break;
            }
            paneName = strName;
            paneDesc = strDesc;
        }

        /// <summary>
        /// Walks up the logical tree from the given control until it reaches the enclosing dialog,
        /// then reloads its DataContext from the controller's current calendar properties. If no
        /// such ancestor exists, the loop ends when the parent becomes null and nothing changes.
        /// Pages added to the container panel are logical children, so they can reach the dialog
        /// this way.
        /// </summary>
        public static void UpdateDataContextSource(UserControl sender)
        {
            DependencyObject parent = sender;
            do
            {
                parent = LogicalTreeHelper.GetParent(parent);
                if (parent != null && parent is CalendarPropertyWindow)
                {
                    CalendarPropertyWindow calWindow = (CalendarPropertyWindow)parent;
                     calWindow.DataContext = calWindow.PreivewView.CalendarController.GetCalendarProperties();
                    break;
                }
            } while (parent != null);
        }

        /// <summary>
        /// Set once in the constructor and read when the window loads to choose the panes, pane
        /// names and time-format controls.
        /// </summary>
        private CalendarSubType CalendarType { get; set; }

        #endregion

        #region Constructors

        public CalendarPropertyWindow(MonetData.Enum.CalendarSubType calType)
        {
            InitializeComponent();
            // Pressing the left mouse button anywhere on the window starts dragging it.
            this.MouseLeftButtonDown += (s, e) => this.DragMove();
            CalendarType = calType;
            // Only the month calendar replaces the mini-month checkbox caption, and it uses a
            // fixed English string rather than a dictionary lookup.
            if (CalendarSubType.MonthCalendar == calType)
            {
                _checkShowMiniMonth.Content = "Show mini previous/next month";
            }
        }

        #endregion

        #region Attribute

        /// <summary>
        /// Null until Window_Loaded creates the preview, so handlers that use it depend on the
        /// window having loaded.
        /// </summary>
        public MonetEngine.MonetPreviewView PreivewView
        {
            get
            {
                return _preview;
            }
        }
        #endregion

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The preview is created over the active view's document and must exist before
            // InitPropertyPanes, which hands its controller to every page.
            _preview = MonetPreviewView.CreatePreview(MonetApplication.Me.ActiveView.Document, PreviewType.CalendarProperty);
            _preview.SetWorkspaceRadialGradient(Shell.WorkspaceGradientStartColor, Shell.WorkspaceGradientEndColor);
            _previewHolder.Children.Add(_preview);
            InitPropertyPanes(CalendarType);
            _cmbCalendarElem.ItemsSource = _paneList;
            // Every page is added to the container before an index is selected, so the selection
            // handler can collapse all of them and show just one.
            foreach (CalendarPane cp in _paneList)
            {
                _ctlsContainer.Children.Add(cp.Pane);
            }
            // Falls back to 0 when the saved index is out of range; for example, index 9 saved
            // from a ten-pane month calendar is out of range for a day calendar's nine panes.
            this._cmbCalendarElem.SelectedIndex = _lastselectIndex < _paneList.Count ? _lastselectIndex : 0;

            // Expects DataContext to already hold the calendar properties; the cast throws if it
            // holds anything else.
            MonetData.ObjectProperty.ElementProperty.MonetCalendar cal = (MonetCalendar)this.DataContext;
            this._checkShowMiniMonth.IsChecked = cal.IsMiniMonthVisible;
            // The 12/24-hour choice applies only to day calendars, so for other subtypes the panel
            // is collapsed and its radio buttons are left as they are.
            if (CalendarType != CalendarSubType.DayCalendar)
            {
                this._paneTimeFormat.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this._radioTime12.IsChecked = !cal.IsUse24HourFormat;
                this._radioTime24.IsChecked = cal.IsUse24HourFormat;
            }
        }

        private void OnCalendarElementSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection can change while the XAML is still loading, before the pane list and
            // container are ready, so events fired then are ignored.
            if (!this.IsInitialized)
                return;
            foreach (UserControl ctl in this._ctlsContainer.Children)
            {
                ctl.Visibility = Visibility.Collapsed;
            }
            // Treats the selected value as the CalendarPane item itself, then records its index
            // for the next opening and shows its description.
            CalendarPane cp = (CalendarPane)this._cmbCalendarElem.SelectedValue;
            cp.Pane.Visibility = Visibility.Visible;
            _lastselectIndex = this._cmbCalendarElem.SelectedIndex;
            _labelPaneName.Content = cp.Description;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without calling CommitCalendarChanges on the preview.
            DialogResult = false;
        }
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            int nHelpID = 45;
            Win32Helpers.ShowContextHelp(this, nHelpID);

        }
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the same help topic as OnHelp; marking the event handled stops it from routing
        /// further.
        /// </summary>
        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 45);
            e.Handled = true;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            
            // Changes made through the pages and controls go through the preview's controller and
            // reach the document only through this commit, made before the dialog closes.
            this.PreivewView.CommitCalendarChanges();
            DialogResult = true;
        }

        /// <summary>
        /// Opens the date dialog seeded with the current range and starting weekday; the range is
        /// applied only when that dialog returns true and the start date, end date or starting
        /// weekday actually differs.
        /// </summary>
        private void OnChangeDate(object sender, RoutedEventArgs e)
        {
            MonetData.ObjectProperty.ElementProperty.MonetCalendar cal = (MonetCalendar)this.DataContext;
            CalendarWindow cw = new CalendarWindow(cal.CalendarType, cal.StartDate, cal.EndDate, cal.SysStartingDayOfWeek);
            cw.Owner = this;
            if (cw.ShowDialog().Value == true)
            {
                if ((cal.StartDate != cw.StartDate) || (cal.EndDate != cw.EndDate) || (cal.SysStartingDayOfWeek != cw.DayOfWeek))
                {
                    _preview.CalendarController.DoSetCalendarDateRange(cw.StartDate, cw.EndDate, cw.DayOfWeek);
                    // The DataContext is reloaded after the range is applied, so bindings show the
                    // controller's updated properties.
                    this.DataContext = PreivewView.CalendarController.GetCalendarProperties();
                    if (_dateChangedHandlers != null)
                    {
                        // Subscribers are told which pane is selected at that moment, not which
                        // pane caused the change.
                        CalendarPane pane = (CalendarPane)_cmbCalendarElem.SelectedValue;
                        _dateChangedHandlers(pane.Type, cw.StartDate, cw.EndDate);
                    }
                    
                   

                }
            }
        }

        private void OnShowMiniMonthClicked(object sender, RoutedEventArgs e)
        {
            // Passes the checkbox's new checked state straight to the controller.
            _preview.CalendarController.DoShowMiniMonths(this._checkShowMiniMonth.IsChecked.Value);
        }

        /// <summary>
        /// Both radio handlers pass a "use 24-hour format" flag, so the 12-hour handler below
        /// negates its own state: clicking the 12-hour button, which becomes checked, passes false.
        /// </summary>
        private void OnTime24Clicked(object sender, RoutedEventArgs e)
        {
            _preview.CalendarController.DoChangeTimeFormat(this._radioTime24.IsChecked.Value);
        }
        private void OnTime12Clicked(object sender, RoutedEventArgs e)
        {
            _preview.CalendarController.DoChangeTimeFormat(!this._radioTime12.IsChecked.Value);
        }
        #endregion
    }
}
