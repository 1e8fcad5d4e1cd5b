/*
 * Edits a calendar's border through a list (none or line), a color picker, and width and
 * transparency sliders. Any control change builds a full border style from all controls, sends it
 * to the controller, refreshes the property window's data context, then reads the calendar back
 * into the controls. Reads happen with handlers detached, so setting control values cannot
 * re-trigger changes. The DataContext must be a MonetCalendar by the time Loaded fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PAShell.Control.ColorUI;
using MonetData.ObjectProperty.ElementProperty;
using MonetEngine.Controller;

namespace PAShell.Feature.Calendar
{
    /// <summary>
    /// CalendarBoderPage.xaml 的交互逻辑
    /// </summary>
    public partial class CalendarBoderPage : UserControl
    {
        /// <summary>
        /// Set once in the constructor; receives every border style built by DoChange.
        /// </summary>
        private CalendarController _controller;

        public CalendarBoderPage(CalendarController controller)
        {
            InitializeComponent();
            _controller = controller;
            // Handlers are attached here before the list has items, so Loaded detaches them while
            // filling the list.
            this.Loaded += new RoutedEventHandler(CalendarBoderPage_Loaded);
            RegisterEvent();
        }

        private void RegisterEvent()
        {
            _listBoxBorderType.SelectionChanged += new SelectionChangedEventHandler(_listBoxBorderType_SelectionChanged);
            _colorList.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            _sliderWidth.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_sliderWidth_ValueChanged);
            _sliderTransp.ValueChanged += new RoutedPropertyChangedEventHandler<double>(_sliderTransp_ValueChanged);
        }

        private void UnregisterEvent()
        {
            // Removing a new delegate instance still works, because delegate equality compares the
            // target and the method.
            _listBoxBorderType.SelectionChanged -= new SelectionChangedEventHandler(_listBoxBorderType_SelectionChanged);
            _colorList.ComboBox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            _sliderWidth.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_sliderWidth_ValueChanged);
            _sliderTransp.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(_sliderTransp_ValueChanged);
        }

        private void _sliderTransp_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // All four handlers use this order: write the controls into the model, then reload the
            // controls from the model.
            DoChange();
            DoUpdate();
        }

        private void _sliderWidth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DoChange();
            DoUpdate();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoChange();
            DoUpdate();
        }

        private void _listBoxBorderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoChange();
            DoUpdate();
        }

        void CalendarBoderPage_Loaded(object sender, RoutedEventArgs e)
        {
            UnregisterEvent();
            // Index 0 means no border and index 1 means a line; DoUpdate and DoChange both depend
            // on this order.
            _listBoxBorderType.Items.Add(App.StrDict["strCalBorderNone"]);
            _listBoxBorderType.Items.Add(App.StrDict["strCalBorderLine"]);
            RegisterEvent();

            DoUpdate();
        }

        private void DoUpdate()
        {
            UnregisterEvent();

            // The cast throws if the DataContext is another type.
            MonetCalendar c = (MonetCalendar)this.DataContext;
            _listBoxBorderType.SelectedIndex = c.Border.IsVisible ? 1 : 0;
            _colorList.Color = c.Border.Color;
            _sliderWidth.Value = c.Border.Width;
            _sliderTransp.Value = c.Border.Transparency;
            // The width, color and transparency controls are hidden while the border is off.
            _controlsContainer.Visibility = c.Border.IsVisible ? Visibility.Visible : Visibility.Collapsed;

            RegisterEvent();
        }

        private void DoChange()
        {
            MonetCalendar.BorderStyle b = new MonetCalendar.BorderStyle();
            b.ArtBorderName = "";
            b.Color = _colorList.Color;
            b.IsVisible = (_listBoxBorderType.SelectedIndex == 1);
            // The cast truncates slider values, so 2.7 becomes 2.
            b.Transparency = (int)_sliderTransp.Value;
            b.Width = (int)_sliderWidth.Value;

            _controller.DoChangeCalendarBorderStyle(b);

            Telranix.PrintArtist.Windows.CalendarPropertyWindow.UpdateDataContextSource(this);
        }

        private void OnCustomColorClicked(object sender, RoutedEventArgs e)
        {
            ColorWindow c = new ColorWindow();
            // The dialog starts with the current color combined with the slider's transparency.
            c.Color = CalendarHelper.ComposeColor(_colorList.Color, (int)_sliderTransp.Value);
            c.Owner = MonetFramework.MonetApplication.Me.MainWindow;
            if (c.ShowDialog().Value)
            {
                // The chosen color and its alpha, converted to a percentage, are set with handlers
                // detached, so DoChange runs once and not once per control.
                UnregisterEvent();
                _colorList.Color = c.Color;
                _sliderTransp.Value = CalendarHelper.TransparentToPercentage(c.Color.A);
                RegisterEvent();
                DoChange();
            }
        }
    }
}
