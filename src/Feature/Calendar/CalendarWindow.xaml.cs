/*
 * Dialog that lets the user pick a day, week, month or year and exposes the resulting span as
 * StartDate and EndDate, plus a start hour and an end hour in Day mode. Every change of the
 * calendar selection, the starting-day combo box or the hour buttons runs
 * UpdateBeginEndDatesBySelection. That method recomputes _begin and _end from the selected date
 * and the sub-type, and for Week and Month it paints the span back onto the calendar as a range.
 * It detaches the selection handler while it writes to the calendar and reattaches it afterwards.
 * OK closes the dialog only when the span lies within the accepted years.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MonetData.Enum;
using MonetEngine;
using PAShell.CommonWindow;

namespace PAShell.Feature.Calendar
{
    /// <summary>
    /// CalendarWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalendarWindow : Window
    {
        /// <summary>
        /// Fixed at construction; it selects which span the update method computes and whether the
        /// hour panel shows.
        /// </summary>
        private CalendarSubType _type;
        /// <summary>
        /// Sunday comes first, so combo index 0 is Sunday; the combo items are these DayOfWeek
        /// values, which the casts of SelectedItem rely on.
        /// </summary>
        private List<DayOfWeek> _dayOfWeekList = new List<DayOfWeek> { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday };
        /// <summary>
        /// Start of the computed span. In Day mode each recompute takes its hour from here, so the
        /// hour is 0 unless the public constructor supplies one.
        /// </summary>
        private DateTime _begin;
        /// <summary>
        /// Inclusive end of the span: the last day for Week, Month and Year, and in Day mode the
        /// same date carrying the end hour.
        /// </summary>
        private DateTime _end;

        /// <summary>
        /// Inclusive hour bounds checked by the four hour-button handlers.
        /// </summary>
        private readonly int MinHour = 0;
        private readonly int MaxHour = 23;

        /// <summary>
        /// Shared setup for the public constructor. _type is set before the combo box gets its
        /// first selection, because that selection already runs the range update. SelectedDate is
        /// set to today before SelectedDatesChanged is attached, so that assignment does not
        /// trigger an update on its own.
        /// </summary>
        private CalendarWindow(CalendarSubType calType)
        {
            InitializeComponent();
            //以下代码使该窗口支持鼠标拖动
            this.MouseLeftButtonDown += (c, d) => this.DragMove();
            //修改标题
            _type = calType;
            _hoursPanel.Visibility = calType == CalendarSubType.Day ? Visibility.Visible : Visibility.Hidden;
            //设置默认选中的日期是今天
            _calendarControl.SelectedDate = DateTime.Today;
            foreach (DayOfWeek p in _dayOfWeekList)
            {
                _comboBoxStartingDay.Items.Add(p);
            }
            _comboBoxStartingDay.SelectionChanged += new SelectionChangedEventHandler(_comboBoxStartingDay_SelectionChanged);
            // Raises the combo handler attached just above: FirstDayOfWeek becomes Sunday and a
            // first span around today is computed for _type.
            _comboBoxStartingDay.SelectedIndex = 0;

            _calendarControl.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
            _calendarControl.DisplayDateChanged += new EventHandler<CalendarDateChangedEventArgs>(_calendarControl_DisplayDateChanged);
            _calendarControl.DisplayModeChanged += new EventHandler<CalendarModeChangedEventArgs>(_calendarControl_DisplayModeChanged);

            // Year has no case here, so its label keeps the content set in the XAML.
            switch (_type)
            {
                case CalendarSubType.Day:
                    label1_Copy.Content = "Select the day to include on the calendar";
                    break;
                case CalendarSubType.Month:
                    label1_Copy.Content = "Select the month to include on the calendar";
                    break;
                case CalendarSubType.Week:
                    label1_Copy.Content = "Select the week to include on the calendar";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Zooming out to the year or decade view disables OK, because no single date is picked
        /// there. Coming back to the month view selects the DisplayDate, which raises
        /// SelectedDatesChanged, recomputes the span and enables OK again.
        /// </summary>
        void _calendarControl_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            if (_calendarControl.DisplayMode == CalendarMode.Month)
            {
                _calendarControl.SelectedDate = _calendarControl.DisplayDate;
                Btn_OK.IsEnabled = true;
            }
            else
            {
                Btn_OK.IsEnabled = false;
            }
        }

        /// <summary>
        /// Paging to another month in the month view moves the selection to the new DisplayDate, so
        /// the computed span follows the visible month.
        /// </summary>
        void _calendarControl_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            if (_calendarControl.DisplayMode == CalendarMode.Month)
            {
                _calendarControl.SelectedDate = _calendarControl.DisplayDate;
            }
        }

        /// <summary>
        /// Opens the dialog on an existing span. Only Day mode keeps the passed begin and end,
        /// because its recompute reuses their hours; the other modes derive both ends from begin.
        /// The starting day is applied last, and if it differs from the current combo value, its
        /// handler recomputes the span with that first day.
        /// </summary>
        public CalendarWindow(CalendarSubType calType, DateTime begin, DateTime end, DayOfWeek dayofweek) : this(calType) 
        {
            if (calType == CalendarSubType.Day)
            {
                _begin = begin;
                _end = end;
            }

            //修改满足此条件则 没有触发selectionChanged时间,但是 StrartDate和endDate 没有改变
            if (_calendarControl.SelectedDate != null && _calendarControl.SelectedDate == begin)
            {
                // Example: begin of today at 00:00 with today already selected takes this branch.
                UpdateBeginEndDatesBySelection();
            }
            else
            {
                _calendarControl.SelectedDate = begin;
            }
            _comboBoxStartingDay.SelectedItem = dayofweek;
        }

        /// <summary>
        /// Write-only; false collapses the Cancel button so it takes no layout space.
        /// </summary>
        public bool CanCancel
        {
            set
            {
                Btn_Cancel.Visibility = (value == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #region 日期选择器 Event Handler
        void CalendarControl_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateBeginEndDatesBySelection();
        }

        /// <summary>
        /// Uses the selected date, or the date in _begin when nothing is selected, together with
        /// that date's own weekday.
        /// </summary>
        private void UpdateBeginEndDatesBySelection()
        {
            DateTime selectedDate = _calendarControl.SelectedDate ?? _begin;
            UpdateBeginEndDatesBySelection(_type, selectedDate, selectedDate.DayOfWeek);
        }

        #endregion

        /// <summary>
        /// Removing a freshly created delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        private void UpdateBeginEndDatesBySelection(CalendarSubType calType, DateTime selectedDate, DayOfWeek selectedDateOfweek)
        {
            //停止此日历控件的selectionChanged事件；防止StartDate 和 EndDate属性被修改时，此事件函数再次被触发，引起死循环
            _calendarControl.SelectedDatesChanged -= new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);

            switch (calType)
            {
                case CalendarSubType.Day:
                    // one day
                    _begin = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, _begin.Hour, 0, 0);
                    _end = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, _end.Hour, 0, 0);
                    _textStartHour.Text = _begin.Hour.ToString();
                    _textEndHour.Text = _end.Hour.ToString();
                    break;
                case CalendarSubType.Month:
                    // a month
                    _begin = new DateTime(selectedDate.Year, selectedDate.Month, 1);
                    // The first of next month minus one day is the last day of this month: for
                    // February 2024 the end is 29 February.
                    _end = _begin.AddMonths(1);
                    _end = _end.AddDays(-1);

                    // Adding several dates to SelectedDates needs a range selection mode, so the
                    // mode is switched before AddRange.
                    _calendarControl.SelectionMode = CalendarSelectionMode.SingleRange;
                    _calendarControl.SelectedDates.AddRange(_begin, _end);
                    break;
                case CalendarSubType.Week:
                    // 1 week
                    DayOfWeek dayofweek = (DayOfWeek)_comboBoxStartingDay.SelectedItem; 
                    // The enum values run from Sunday 0 to Saturday 6, so offset lies between -6
                    // and 6.
                    int offset = selectedDateOfweek - dayofweek;
                    if (offset > 0)
                    {
                        // The selected weekday falls after the first day, so the code steps back
                        // to it. Example: Wednesday (3) with Monday (1) first gives offset 2 and a
                        // span from Monday to Sunday.
                        _begin = selectedDate.AddDays(offset * -1);
                        _end = _begin.AddDays(6);
                    }
                    else if(offset < 0)
                    {
                        // The week began in the previous calendar week. Example: Monday (1) with
                        // Wednesday (3) first gives offset -2, which becomes -1. The end is the
                        // following Tuesday and the begin is the Wednesday six days earlier.
                        offset++;
                        _end = selectedDate.AddDays(offset * -1);
                        _begin = _end.AddDays(-6);
                    }
                    else
                    {
                        // The selected date is itself the first day of the week.
                        _begin = selectedDate;
                        _end = _begin.AddDays(6);
                    }

                    _calendarControl.SelectionMode = CalendarSelectionMode.SingleRange;
                    _calendarControl.SelectedDates.AddRange(_begin, _end);
                    break;
                case CalendarSubType.Year:
                    // a year
                    _begin = new DateTime(selectedDate.Year, 1, 1);
                    // Twelve months on and then back one day gives 31 December of the same year.
                    _end = _begin.AddMonths(12);
                    _end = _end.AddDays(-1);

                    _calendarControl.SelectedDate = _begin; //注意: 此赋值两个属性不许缺一
                    _calendarControl.DisplayDate = _begin;
                    break;
                default:
                    break;
            }
            // 重新注册日历选择事件
            _calendarControl.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(CalendarControl_SelectedDatesChanged);
        }

        /// <summary>
        /// Applies the first weekday to the calendar layout and recomputes the span, because a week
        /// span depends on it.
        /// </summary>
        private void _comboBoxStartingDay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _calendarControl.FirstDayOfWeek = (DayOfWeek)_comboBoxStartingDay.SelectedItem;
            UpdateBeginEndDatesBySelection();
        }

        #region 公共属性
        public DateTime StartDate
        {
            get
            {
                return _begin;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _end;
            }
        }

        /// <summary>
        /// Reads the combo box directly; the cast holds because only DayOfWeek values are added to
        /// its items.
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get
            {
                return (DayOfWeek)_comboBoxStartingDay.SelectedItem;
            }
        }
        #endregion

        #region 控件事件处理
        /// <summary>
        /// Handles the OK button click event.
        /// </summary>
        /// <param name="sender">WPF control raising the event.</param>
        /// <param name="e">Event data associated with this event.</param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            //前端限制,至少1970年以后
            if (StartDate.Year < 1970 || EndDate.Year > 3000)
            {
                // For such a span the dialog stays open and OK does nothing.
                return;
            }
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            StyleMessageBox.Show("Not supported yet.");                   
        }

        #region 修改时间
        /// <summary>
        /// Moves the start hour up by one. The start stays below the end hour and never goes past
        /// 22; for example, start 9 with end 10 is refused. The check for 23 comes first, so
        /// AddHours never rolls into the next day. The update then rebuilds both ends on the
        /// selected date and refreshes the hour text boxes.
        /// </summary>
        private void OnIncStartHour(object sender, RoutedEventArgs e)
        {
            if (_begin.Hour == MaxHour)
            {
                return;
            }
            DateTime tempTime = _begin.AddHours(1);
            if (tempTime.Hour > MaxHour - 1 || tempTime.Hour >= _end.Hour)
            {
                return;
            }
            _begin = tempTime;
            UpdateBeginEndDatesBySelection();
        }

        /// <summary>
        /// Moves the start hour down by one and stops at 0, so the date never rolls back a day.
        /// </summary>
        private void OnDecStartHour(object sender, RoutedEventArgs e)
        {
            if (_begin.Hour == MinHour)
            {
                return;
            }
            DateTime tempTime = _begin.AddHours(-1);
            if (tempTime.Hour < MinHour)
            {
                return;
            }
            _begin = tempTime;
            UpdateBeginEndDatesBySelection();
        }
        
        /// <summary>
        /// Moves the end hour up by one, up to 23; the end is already above the start, so no start
        /// check is needed.
        /// </summary>
        private void OnIncEndHour(object sender, RoutedEventArgs e)
        {
            if (_end.Hour == MaxHour)
            {
                return;
            }
            DateTime tempTime = _end.AddHours(1);
            if (tempTime.Hour > MaxHour)
            {
                return;
            }
            _end = tempTime;
            UpdateBeginEndDatesBySelection();
        }

        /// <summary>
        /// Moves the end hour down by one, keeping it at 1 or more and above the start hour; for
        /// example, start 9 with end 10 refuses the step.
        /// </summary>
        private void OnDecEndHour(object sender, RoutedEventArgs e)
        {
            if (_end.Hour == MinHour)
            {
                return;
            }
            DateTime tempTime = _end.AddHours(-1);
            if (tempTime.Hour < MinHour + 1 || tempTime.Hour <= _begin.Hour)
            {
                return;
            }
            _end = tempTime;
            UpdateBeginEndDatesBySelection();
        }
        #endregion
       
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // Same help id that HelpCommand_Executed passes.
            int cSetDate = 270;
            Win32Helpers.ShowContextHelp(this, cSetDate);
        }

        private void HelpCommand_CanExecute( 
          object sender, CanExecuteRoutedEventArgs e) 
        { 
          // Help is always available in this window; Handled stops the query from routing further.
          e.CanExecute = true; 
          e.Handled = true; 
        }

        private void HelpCommand_Executed(
          object sender, ExecutedRoutedEventArgs e)
        {
            Win32Helpers.ShowContextHelp(this, 270);
            e.Handled = true; 
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without setting DialogResult, so a ShowDialog call returns false.
            if (e.Key == Key.Escape)
            {
                this.Close(); 
                e.Handled = true;
            }
        }
        #endregion
    }
}
