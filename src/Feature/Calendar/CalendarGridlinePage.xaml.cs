/*
 * Edits one of a calendar's two gridline sets, the day cells or the day-name cells, chosen by the
 * pane type. The calendar comes from DataContext. DoUpdate copies the gridline into the controls
 * with the change handlers detached. Every later user change runs DoChange, which writes all
 * controls back into that same gridline object through CollectUIData and passes it to the
 * controller method for that pane. The handlers are attached once in the constructor, and every
 * detach is paired with a reattach so they never stack.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Telranix.PrintArtist.Windows.CalendarPropertyWindow;
using MonetEngine.Controller;
using MonetFramework;

namespace PAShell.Feature.Calendar
{
    /// <summary>
    /// Interaction logic for CalendarGridlinePage.xaml
    /// </summary>
    public partial class CalendarGridlinePage : UserControl
    {
        private CalendarController _controller;
        /// <summary>
        /// Only GridlinesDayCells and GridlinesDayNameCells select a gridline; for any other pane
        /// type DoUpdate and DoChange do nothing.
        /// </summary>
        private CalendarPaneType _paneType;

        /// <summary>
        /// Calendar grid pattern.
        /// </summary>
        private enum Pattern : int
        {
            /// <summary>
            /// The values equal the pattern ListBox item indices (None, Both, Horizontal,
            /// Vertical), so SelectedIndex and Pattern are cast to each other directly.
            /// </summary>
            None = 0,
            Both,
            Hori,
            Vert,
        }

        /// <summary>
        /// Only horizontal maps to Hori, only vertical to Vert, and both to Both. With neither set,
        /// the inner checks fail and p keeps None.
        /// </summary>
        private Pattern TransplateToPattern(bool showVert, bool showHori)
        {
            Pattern p = Pattern.None;

            if (showHori && !showVert)
            {
                p = Pattern.Hori;
            }
            else if (showVert && !showHori)
            {
                p = Pattern.Vert;
            }
            else
            {
                if (showHori)
                {
                    if (showVert)
                    {
                        p = Pattern.Both;
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// DoUpdate reads DataContext, so it runs on Loaded rather than in the constructor.
        /// </summary>
        public CalendarGridlinePage(CalendarController controller, CalendarPaneType paneType)
        {
            this.InitializeComponent();
            _controller = controller;
            _paneType = paneType;
            this.Loaded += new RoutedEventHandler(CalendarGridlinePage_Loaded);
            RegisterSelectionEvent();
        }

        void CalendarGridlinePage_Loaded(object sender, RoutedEventArgs e)
        {
            DoUpdate();
        }

        void DoUpdate()
        {
            // A DataContext of another type throws InvalidCastException.
            var cal = (MonetData.ObjectProperty.ElementProperty.MonetCalendar)this.DataContext;
            MonetData.ObjectProperty.ElementProperty.MonetCalendar.Gridline gridline = null;
            if (_paneType == CalendarPaneType.GridlinesDayCells)
            {
                gridline = cal.GridlineProperties;
            }
            else if (_paneType == CalendarPaneType.GridlinesDayNameCells)
            {
                gridline = cal.HeaderGridlineProperties;
            }
            if (gridline != null)
            {
                // Without detaching, each assignment below would fire a handler and push a
                // half-updated gridline to the controller, for example the new pattern with the
                // old colour.
                UnregisterSelectionEvent();
                Pattern p = TransplateToPattern(gridline.ShowVertical, gridline.ShowHorizontal);
                _listBoxPattern.SelectedIndex = (int)p;
                // The colour, width and transparency controls are hidden when no lines are drawn.
                _propPane.Visibility = (p == Pattern.None) ? Visibility.Collapsed : Visibility.Visible;
                _colorDropdownList.Color = gridline.Color;
                _sliderTransp.Value = gridline.Transparency;
                _sliderWidth.Value = gridline.Width;
                RegisterSelectionEvent();
            }
        }

        void DoChange()
        {
            var cal = (MonetData.ObjectProperty.ElementProperty.MonetCalendar)this.DataContext;
            MonetData.ObjectProperty.ElementProperty.MonetCalendar.Gridline gridline = null;
            if (_paneType == CalendarPaneType.GridlinesDayCells)
            {
                gridline = cal.GridlineProperties;
            }
            else if (_paneType == CalendarPaneType.GridlinesDayNameCells)
            {
                gridline = cal.HeaderGridlineProperties;
            }
            if (gridline != null)
            {
                // This mutates the calendar's own gridline object in place before the controller
                // receives it.
                CollectUIData(gridline);
                if (_paneType == CalendarPaneType.GridlinesDayCells)
                {
                    _controller.DoChangeGridlineProperties(gridline);
                }
                else if (_paneType == CalendarPaneType.GridlinesDayNameCells)
                {
                    _controller.DoChangeHeaderGridlineProperties(gridline);
                }
            }
        }

        /// <summary>
        /// The slider values are cast to int; snapping to ticks of 1 keeps them whole. Index 1
        /// (Both) makes both comparisons false and then sets both flags true. Index 0, or -1 with
        /// no selection, leaves both false.
        /// </summary>
        private void CollectUIData(MonetData.ObjectProperty.ElementProperty.MonetCalendar.Gridline gridline)
        {
            gridline.Color = _colorDropdownList.Color;
            gridline.Width = (int)_sliderWidth.Value;
            gridline.Transparency = (int)_sliderTransp.Value;
            gridline.ShowHorizontal = _listBoxPattern.SelectedIndex == (int)Pattern.Hori;
            gridline.ShowVertical = _listBoxPattern.SelectedIndex == (int)Pattern.Vert;
            if (_listBoxPattern.SelectedIndex == (int)Pattern.Both)
            {
                gridline.ShowVertical = gridline.ShowHorizontal = true;
            }
        }

        private void RegisterSelectionEvent()
        {
            _colorDropdownList.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            _sliderTransp.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_sliderTransp_ValueChanged);
            _sliderWidth.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_sliderWidth_ValueChanged);
            _listBoxPattern.SelectionChanged += new SelectionChangedEventHandler(_listBoxPattern_SelectionChanged);
        }

        private void UnregisterSelectionEvent()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            _colorDropdownList.ComboBox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            _sliderTransp.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_sliderTransp_ValueChanged);
            _sliderWidth.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_sliderWidth_ValueChanged);
            _listBoxPattern.SelectionChanged -= new SelectionChangedEventHandler(_listBoxPattern_SelectionChanged);
        }

        void _listBoxPattern_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The gridline is saved first, then the property pane is shown or hidden for the new
            // pattern.
            DoChange();
            Pattern p = (Pattern)_listBoxPattern.SelectedIndex;
            _propPane.Visibility = (p == Pattern.None) ? Visibility.Collapsed : Visibility.Visible;
        }

        void _sliderWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DoChange();
        }

        void _sliderTransp_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DoChange();
        }

        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_colorDropdownList.IgnoreSelectChanged)
            {
                DoChange();
            }
        }

        private void OnCustomColorClicked(object sender, RoutedEventArgs e)
        {
            var window = new PAShell.Control.ColorUI.ColorWindow();
            // The dialog is seeded with the dropdown colour combined with the current transparency
            // percentage.
            window.Color = CalendarHelper.ComposeColor(_colorDropdownList.Color, (int)_sliderTransp.Value);
            window.Owner = MonetApplication.Me.MainWindow;

            if (window.ShowDialog().Value)
            {
                // Both controls are set with handlers detached, so the dialog result produces one
                // DoChange below instead of one per control. The transparency slider takes the
                // dialog colour's alpha, converted to a percentage.
                UnregisterSelectionEvent();
                _colorDropdownList.Color = window.Color;
                _sliderTransp.Value = CalendarHelper.TransparentToPercentage(window.Color.A);
                RegisterSelectionEvent();
                DoChange();
            }
        }
    }
}
