/*
 * Edits a calendar's cell or header background through a pattern list, an element list, a color
 * dropdown and a transparency slider. User edits go through DoChange to the CalendarController,
 * and DoUpdate copies the MonetCalendar in DataContext back into the controls. The IsUpdatingUI
 * flag is raised whenever code sets controls itself, so the handlers ignore those changes instead
 * of writing them back. The constructor leaves the flag raised until OnControlLoaded fills the
 * lists, where DoInitialize lowers it. BackgroundKind and CalendarType decide which list entries
 * exist and which controller setter each element index reaches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using MonetEngine.Controller;
using MonetFramework;
using PAShell.Control.ColorUI;
using Telranix.PrintArtist.Windows;
using System.Windows.Media.Animation;

namespace PAShell.Feature.Calendar
{
	public partial class CalendarBackgroundPage : UserControl
	{
		// the controller.
		private CalendarController _controller = null;

		// is updating ui.
		private bool	IsUpdatingUI { get; set; }
		// set the background kind.
		private BackgroundKindEnum	BackgroundKind { get; set; }
		// calendar subtype.
		private CalendarSubType CalendarType { get; set; }

		// color dropdown list selection changed.
		private void ColorSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Color changes made by DoUpdate, DoInitialize or the custom color dialog happen under
			// the flag, so only user picks reach the controller.
			if (IsUpdatingUI) return;
			DoChange();
		}

		// on pattern changed.
		private void OnPatternSelectedChanged(object sender, SelectionChangedEventArgs e)
		{
			if (IsUpdatingUI) return;
			// The new pattern is applied first, then DoUpdate re-reads the calendar, because
			// element list visibility and the shown color depend on the pattern.
			DoChange();
			DoUpdate();
		}

		// on pattern element changed.
		private void OnPatternElemSelectedChanged(object sender, SelectionChangedEventArgs e)
		{
			if (IsUpdatingUI) return;
			// Choosing another element only loads that element's stored color into the controls;
			// nothing is written.
			DoUpdate();
		}

		// on transparent changed.
		private void OnTransparencyChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (IsUpdatingUI) return;
			DoChange();
		}

		// do change.
		private void DoChange()
		{
			// OnCustomColorClicked calls this directly, so the flag is checked here as well as in
			// the handlers.
			if (IsUpdatingUI) return;

			if (BackgroundKind == BackgroundKindEnum.Cell)
			{
				DoChangeForCellBackground();
			}
			else
			{
				DoChangeForHeaderBackground();
			}
			CalendarPropertyWindow.UpdateDataContextSource(this);
		}

		/// <summary>
		/// Doa change for Grid Header Day.
		/// </summary>
		private void DoChangeForHeaderBackground()
		{
			// The header pattern list has two entries: index 0 maps to SolidHeaderText, any other
			// index to TwoColorHeaderText.
			CalendarBackgroundPattern patternId = _listPattern.SelectedIndex == 0 ? CalendarBackgroundPattern.SolidHeaderText : CalendarBackgroundPattern.TwoColorHeaderText;
			_controller.DoChangeItemBackgroundType(patternId);

			System.Windows.Media.Color color = _colorDropdownList.Color;
			// Element indexes follow the order DoInitializeForHeaderBackground adds entries: 0 and
			// 1 are backgrounds with transparency, 2 and 3 are day names (hour numbers on yearly
			// grids, hence the number setters), 4 and 5 exist only on weekly grids.
			switch (_listPatternElem.SelectedIndex)
			{
				case 0:
					// The slider value is truncated by the cast, so 37.8 becomes 37.
					_controller.DoChangeHeaderBkColor1(ref color, (Int32)_sliderTransparency.Value);
					break;

				case 1:
					_controller.DoChangeHeaderBkColor2(ref color, (Int32)_sliderTransparency.Value);
					break;

				case 2:
					if (this.CalendarType == CalendarSubType.GridYearly)
					{
						_controller.DoChangeHeaderNumberColor1(ref color);
					}
					else
					{
						_controller.DoChangeHeaderTextColor1(ref color);
					}
					break;

				case 3:
					if (this.CalendarType == CalendarSubType.GridYearly)
					{
						_controller.DoChangeHeaderNumberColor2(ref color);
					}
					else
					{
						_controller.DoChangeHeaderTextColor2(ref color);
					}
					break;

				case 4:
					_controller.DoChangeHeaderNumberColor1(ref color);
					break;

				case 5:
					_controller.DoChangeHeaderNumberColor2(ref color);
					break;
			}
		}

		// do change for cell background.
		private void DoChangeForCellBackground()
		{
			// The list index is cast straight to the enum, so _listPattern's item order must match
			// CalendarBackgroundPattern's first values; non-monthly grids only offer indexes 0 and
			// 1.
			CalendarBackgroundPattern patternId = ((CalendarBackgroundPattern)_listPattern.SelectedIndex);
			_controller.DoChangeItemBackgroundType(patternId);

			System.Windows.Media.Color color = _colorDropdownList.Color;
			// Indexes 2 and 3 exist only on monthly grids, where they are the day numbers and use
			// the header number setters.
			switch (_listPatternElem.SelectedIndex)
			{
				case 0:
					_controller.DoChangeCellBkColor1(ref color, (Int32)_sliderTransparency.Value);
					break;

				case 1:
					_controller.DoChangeCellBkColor2(ref color, (Int32)_sliderTransparency.Value);
					break;

				case 2:
					_controller.DoChangeHeaderNumberColor1(ref color);
					break;

				case 3:
					_controller.DoChangeHeaderNumberColor2(ref color);
					break;
			}
		}

		// do update.
		private void DoUpdate()
		{
			// A null DataContext leaves the controls untouched; a DataContext of another type
			// makes the cast throw.
			MonetCalendar calendar = (MonetCalendar)this.DataContext;
			if (calendar != null)
			{
				// Setting SelectedIndex, Color and Value below would otherwise fire the handlers
				// and write the same values back to the controller.
				IsUpdatingUI = true;
				if (BackgroundKind == BackgroundKindEnum.Cell)
				{
					UpdatePatternForCellBackground(calendar);
				}
				else
				{
					UpdatePatternForHeaderBackground(calendar);
				}
				IsUpdatingUI = false;
			}
		}

		/// <summary>
		///  Update Pattern for Grid Header Day.
		/// </summary>
		/// <param name="calendar"></param>
		private void UpdatePatternForHeaderBackground(MonetCalendar calendar)
		{
			CalendarBackgroundPattern patternId = calendar.BackgroundNamePattern;

			//update pattern
			_listPattern.SelectedIndex = patternId == CalendarBackgroundPattern.SolidHeaderText ? 0 : 1;

			//update pattern elem
			Boolean showElem = patternId != CalendarBackgroundPattern.SolidHeaderText;
			Visibility visibility = showElem ? Visibility.Visible : Visibility.Collapsed;
			_labelPatternElem.Visibility = visibility;
			_listPatternElem.Visibility = visibility;
			// With a solid pattern the element list is hidden, so the selection falls back to the
			// first background color; for example, switching to one color while element 3 is
			// selected returns to element 0.
			if ((_listPatternElem.SelectedIndex == -1) || (!showElem))
			{
				_listPatternElem.SelectedIndex = 0;
			}

			//update value
			switch (_listPatternElem.SelectedIndex)
			{
				case 0:	// header bk color 1
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderBackgound1;
					_sliderTransparency.Value = calendar.BackgroundProperties.HeaderBackgoundTransparency1;
					// Only background colors carry a transparency, so the slider pane is shown for
					// indexes 0 and 1 and collapsed for text and number colors.
					_paneTransparent.Visibility = Visibility.Visible;
					break;

				case 1: // header bk color 2
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderBackgound2;
					_sliderTransparency.Value = calendar.BackgroundProperties.HeaderBackgoundTransparency2;
					_paneTransparent.Visibility = Visibility.Visible;
					break;

				case 2: // header text color 1
					// On yearly grids indexes 2 and 3 stand for hour numbers and are read from
					// HeaderNumber, matching DoChangeForHeaderBackground.
					if (CalendarType == CalendarSubType.GridYearly)
					{
						_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber1;
					}
					else
					{
						_colorDropdownList.Color = calendar.BackgroundProperties.HeaderText1;
					}
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;

				case 3: // header text color 2
					if (CalendarType == CalendarSubType.GridYearly)
					{
						_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber2;
					}
					else
					{
						_colorDropdownList.Color = calendar.BackgroundProperties.HeaderText2;
					}
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;

				case 4: // header num color 1
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber1;
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;

				case 5: // header num color 2
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber2;
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;
			}
		}

		// update pattern for cell background.
		private void UpdatePatternForCellBackground(MonetCalendar calendar)
		{
			// The enum's integer value is used directly as the list index, the reverse of the cast
			// in DoChangeForCellBackground.
			int patternId = (Int32)(calendar.BackgroundPattern);

			//update pattern
			_listPattern.SelectedIndex = patternId;

			//update pattern elem
			Boolean showElem = (Int32)CalendarBackgroundPattern.Solid != (Int32)calendar.BackgroundPattern;
			Visibility visibility = showElem ? Visibility.Visible : Visibility.Collapsed;
			_labelPatternElem.Visibility = visibility;
			_listPatternElem.Visibility = visibility;
			if ((_listPatternElem.SelectedIndex == -1) || (!showElem))
			{
				_listPatternElem.SelectedIndex = 0;
			}

			//update value
			switch (_listPatternElem.SelectedIndex)
			{			
				case 0:	// cell bk color 1.
					_colorDropdownList.Color = calendar.BackgroundProperties.CellBackgound1;
					_sliderTransparency.Value = calendar.BackgroundProperties.CellBackgoundTransparency1;
					_paneTransparent.Visibility = Visibility.Visible;
					break;

				case 1: // cell bk color 2
					_colorDropdownList.Color = calendar.BackgroundProperties.CellBackgound2;
					_sliderTransparency.Value = calendar.BackgroundProperties.CellBackgoundTransparency2;
					_paneTransparent.Visibility = Visibility.Visible;
					break;

				case 2: // header num color 1
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber1;
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;

				case 3: // header num color 2
					_colorDropdownList.Color = calendar.BackgroundProperties.HeaderNumber2;
					_paneTransparent.Visibility = Visibility.Collapsed;
					break;
			}
		}

		// do initialize.
		private void DoInitialize()
		{
			// Adding the first items can change the list selection; the flag keeps those events
			// from reaching DoChange.
			IsUpdatingUI = true;
			if (BackgroundKind == BackgroundKindEnum.Cell)
			{
				DoInitializeForCellBackground();
			}
			else
			{
				DoInitializeForHeaderBackground();
			}
			IsUpdatingUI = false;
		}

		// do initialize for header background.
		private void DoInitializeForHeaderBackground()
		{
			// Entry order must stay in step with the index mapping in DoChangeForHeaderBackground
			// and UpdatePatternForHeaderBackground.
			_listPattern.Items.Add(App.StrDict["strCalOneColor"]);
			_listPattern.Items.Add(App.StrDict["strCalTwoColor"]);

			_listPatternElem.Items.Add(App.StrDict["strCalCellBack1"]);
			_listPatternElem.Items.Add(App.StrDict["strCalCellBack2"]);
			if (CalendarType == CalendarSubType.GridYearly)
			{
				_listPatternElem.Items.Add(App.StrDict["strCalHourNum1"]);
				_listPatternElem.Items.Add(App.StrDict["strCalHourNum2"]);
			}
			else
			{
				_listPatternElem.Items.Add(App.StrDict["strCalDayName1"]);
				_listPatternElem.Items.Add(App.StrDict["strCalDayName2"]);
			}
			// Weekly grids append day numbers as indexes 4 and 5 after the day name entries.
			if (CalendarType == CalendarSubType.GridWeekly)
			{
				_listPatternElem.Items.Add(App.StrDict["strCalDayNum1"]);
				_listPatternElem.Items.Add(App.StrDict["strCalDayNum2"]);
			}
		}

		// do initialize for cell background.
		private void DoInitializeForCellBackground()
		{
			// Monthly grids get four patterns and day numbers as element indexes 2 and 3; other
			// grids get a one-color and a two-color pattern and only the two background elements.
			_listPatternElem.Items.Add(App.StrDict["strCalCellBack1"]);
			_listPatternElem.Items.Add(App.StrDict["strCalCellBack2"]);
			if (CalendarType == CalendarSubType.GridMonthly)
			{
				_listPattern.Items.Add(App.StrDict["strCalBackPatSolid"]);
				_listPattern.Items.Add(App.StrDict["strCalBackPatHorizontal"]);
				_listPattern.Items.Add(App.StrDict["strCalBackPatVertical"]);
				_listPattern.Items.Add(App.StrDict["strCalBackPatCheckers"]);
				_listPatternElem.Items.Add(App.StrDict["strCalDayNum1"]);
				_listPatternElem.Items.Add(App.StrDict["strCalDayNum2"]);
			}
			else
			{
				_listPattern.Items.Add(App.StrDict["strCalOneColor"]);
				_listPattern.Items.Add(App.StrDict["strCalTwoColor"]);
			}
		}

		// on control loaded.
		private void OnControlLoaded(object sender, RoutedEventArgs e)
		{
			if (!IsInitialized) return;

			// Lists are filled before DoUpdate because DoUpdate selects entries by index.
			DoInitialize();
			DoUpdate();
			_listPatternElem.SelectedIndex = 0;
		}

		// on custom clicked.
		private void OnCustomColorClicked(object sender, RoutedEventArgs e)
		{
			ColorWindow colorWin = new ColorWindow();
			// The dialog starts from the current color with the slider's transparency folded into
			// its alpha.
			colorWin.Color = CalendarHelper.ComposeColor(_colorDropdownList.Color, (Int32)_sliderTransparency.Value);
			colorWin.Owner = MonetApplication.Me.MainWindow;
			// ShowDialog returns a nullable bool; only a true result applies the chosen color.
			if (colorWin.ShowDialog().Value)
			{
				// Both control writes happen under the flag so the change is applied once, by the
				// DoChange call that follows.
				IsUpdatingUI = true;
				_colorDropdownList.Color = colorWin.Color;
				// The chosen alpha is converted back into the slider's percentage scale.
				_sliderTransparency.Value = CalendarHelper.TransparentToPercentage(colorWin.Color.A);
				IsUpdatingUI = false;

				DoChange();
			}
		}

		// background kind.
		public enum BackgroundKindEnum
		{
			/// <summary>
			/// DoChange, DoUpdate and DoInitialize test only for Cell; any other value takes the
			/// header path.
			/// </summary>
			Cell,
			Header
		}

		// create instance.
		public CalendarBackgroundPage(CalendarController controller, BackgroundKindEnum bkKind, CalendarSubType calType)
		{
			// Kind and grid type are stored before InitializeComponent so they are set before any
			// later handler reads them.
			BackgroundKind = bkKind;
			CalendarType = calType;
			_controller = controller;

			// Initialize UI.
			IsUpdatingUI = true;
			InitializeComponent();

			// Hook-up events.
			_colorDropdownList.ComboBox.SelectionChanged += ColorSelectionChanged;
		}
	}
}
