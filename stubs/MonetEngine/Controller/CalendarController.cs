// Stand-in for the engine's calendar controller: it keeps the dates, styles, colours and cell pictures the shell
// sets on the selected calendar and answers from them; it lays out and draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class CalendarController
	{
		readonly MonetView _view;
		int _macroStart = -1;
		public CalendarController(MonetView view) { _view = view; }

		// The selected calendar; a preview works on its own copy of it (MonetView.Own): the properties dialog's OK writes the
		// copy back (Commit), Cancel drops it. Cell changes stay in the preview's copy until the shell applies them.
		MonetCalendar Calendar => Own?.Prop as MonetCalendar;
		bool _changed;
		MonetView View => MonetView.Working(_view);
		MonetView.Item Own => _view?.Own?.Prop is MonetCalendar ? _view.Own : null;
		// The selected calendar's cell pictures.
		Dictionary<DateTime, string> Pictures => Own?.CellPictures ?? new Dictionary<DateTime, string>();
		MonetCalendarCell Cell(DateTime date) { MonetCalendarCell c = Own?.Cell; return c != null && c.CellDate == date ? c : null; }
		void Change(Action<MonetCalendar> change) { MonetCalendar c = Calendar; if (c == null) return; change(c); _changed = true; ViewState.Edited(_view); }
		// A cell setting that the cell already has is no edit.
		void ChangeCell(DateTime date, Action<MonetCalendarCell> change, Func<MonetCalendarCell, bool> same = null) { MonetCalendarCell c = Cell(date); if (c == null || same?.Invoke(c) == true) return; change(c); ViewState.Edited(_view); }

		// A snapshot, as the engine hands out: what the caller sets on it reaches the calendar only through the Do* calls.
		public MonetCalendar GetCalendarProperties() => (MonetCalendar)MonetView.Copy(Calendar);
		// A preview's changed calendar (with its current cell and cell pictures) replaces the active view's selected calendar, as one edit.
		internal void Commit()
		{
			MonetView.Item page = View?.SelectedItem;
			if (!_view.IsPreview || !_changed || Calendar == null || !(page?.Prop is MonetCalendar)) return;
			page.Prop = (MonetCalendar)MonetView.Copy(Calendar);
			page.Cell = (MonetCalendarCell)MonetView.Copy(Own.Cell);
			page.CellPictures = new Dictionary<DateTime, string>(Own.CellPictures);
			_changed = false;
			ViewState.Edited(View);
		}
		// A snapshot of the selected calendar's current cell, once a click on the calendar has picked it: the cell dialog
		// edits it, and the shell applies it through the Do* calls.
		public MonetCalendarCell GetCalendarCellProperties() => (MonetCalendarCell)MonetView.Copy(View?.SelectedCell);
		public bool CanEditCell() => View?.SelectedCell != null;
		public void SelectCalendarOnPage() { MonetView.Item c = _view.Shown.FirstOrDefault(i => i.Prop is MonetCalendar); if (c != null) _view.Select(new[] { c }); }
		public void ClearCellSelection() { if (View != null) View.SelectedCell = null; }

		// Several changes made between StartMacro and ExecuteMacro undo as one.
		public void StartMacro(string name) { _macroStart = ViewState.Of(_view).Undo; }
		public void ExecuteMacro() { ViewState s = ViewState.Of(_view); if (_macroStart >= 0 && s.Undo > _macroStart) s.Undo = _macroStart + 1; _macroStart = -1; }

		// New dates keep the cell pictures within them; a current cell outside them becomes the new first cell.
		public void DoSetCalendarDateRange(DateTime start, DateTime end, DayOfWeek firstDay) => Change(c =>
		{
			c.StartDate = start; c.EndDate = end; c.SysStartingDayOfWeek = firstDay;
			foreach (DateTime d in Pictures.Keys.Where(d => d < start.Date || d > end.Date).ToList()) Pictures.Remove(d);
			DateTime? at = Own.Cell?.CellDate.Date;
			if (at < start.Date || at > end.Date) { Own.Cell = InsertController.FirstCell(c); Own.Cell.GraphicStyle.IsGraphic = Pictures.ContainsKey(start.Date); }
		});
		public void DoShowMiniMonths(bool show) => Change(c => c.IsMiniMonthVisible = show);
		public void DoChangeTimeFormat(bool use24Hour) => Change(c => c.IsUse24HourFormat = use24Hour);
		public void DoChangeCalendarTitleFormat(string format) => Change(c => c.TitleFormat = format);
		public void DoChangeDayNameFormat(int id) => Change(c => c.DayNameFormatID = id);
		public void DoChangeTitleTextStyle(MonetCalendar.TextStyle style) => Change(c => c.TitleTextStyle = style);
		public void DoChangeCellTextStyle(MonetCalendar.TextStyle style) => Change(c => c.CellTextStyle = style);
		public void DoChangeDayNameTextStyle(MonetCalendar.TextStyle style) => Change(c => c.DayNameTextStyle = style);
		public void DoChangeDayNumberTextStyle(MonetCalendar.TextStyle style) => Change(c => c.DayNumberTextStyle = style);
		public void DoChangeMiniMonthTextStyle(MonetCalendar.TextStyle style) => Change(c => c.MiniMonthTextStyle = style);
		public void DoChangeHourNumberTexStyle(MonetCalendar.TextStyle style) => Change(c => c.HourNumberTexStyle = style);
		public void DoChangeGridlineProperties(MonetCalendar.Gridline gridline) => Change(c => c.GridlineProperties = gridline);
		public void DoChangeHeaderGridlineProperties(MonetCalendar.Gridline gridline) => Change(c => c.HeaderGridlineProperties = gridline);
		public void DoChangeCalendarBorderStyle(MonetCalendar.BorderStyle border) => Change(c => c.Border = border);
		// The header patterns are the day-name row's; the others the cells'.
		public void DoChangeItemBackgroundType(CalendarBackgroundPattern pattern)
			=> Change(c => { if (pattern >= CalendarBackgroundPattern.SolidHeaderText) c.BackgroundNamePattern = pattern; else c.BackgroundPattern = pattern; });
		public void DoChangeHeaderBkColor1(ref Color color, int transparency) { Color v = color; Change(c => { c.BackgroundProperties.HeaderBackgound1 = v; c.BackgroundProperties.HeaderBackgoundTransparency1 = transparency; }); }
		public void DoChangeHeaderBkColor2(ref Color color, int transparency) { Color v = color; Change(c => { c.BackgroundProperties.HeaderBackgound2 = v; c.BackgroundProperties.HeaderBackgoundTransparency2 = transparency; }); }
		public void DoChangeCellBkColor1(ref Color color, int transparency) { Color v = color; Change(c => { c.BackgroundProperties.CellBackgound1 = v; c.BackgroundProperties.CellBackgoundTransparency1 = transparency; }); }
		public void DoChangeCellBkColor2(ref Color color, int transparency) { Color v = color; Change(c => { c.BackgroundProperties.CellBackgound2 = v; c.BackgroundProperties.CellBackgoundTransparency2 = transparency; }); }
		public void DoChangeHeaderNumberColor1(ref Color color) { Color v = color; Change(c => c.BackgroundProperties.HeaderNumber1 = v); }
		public void DoChangeHeaderNumberColor2(ref Color color) { Color v = color; Change(c => c.BackgroundProperties.HeaderNumber2 = v); }
		public void DoChangeHeaderTextColor1(ref Color color) { Color v = color; Change(c => c.BackgroundProperties.HeaderText1 = v); }
		public void DoChangeHeaderTextColor2(ref Color color) { Color v = color; Change(c => c.BackgroundProperties.HeaderText2 = v); }

		public void DoChangeItemCellText(DateTime date, string text) => ChangeCell(date, c => c.CellText = text, c => c.CellText == text);
		public void DoApplyStyleCellItemText(DateTime date, MonetCalendar.TextStyle style) => ChangeCell(date, c => c.TextStyle = style, c => Targets.Same(c.TextStyle, style));
		public void DoApplyStyleCellItemGraphic(float size, MonetCalendar.TblHorizontalAlignment horizontal, MonetCalendar.TblVerticalAlignment vertical, DateTime date)
			=> ChangeCell(date, c => { c.GraphicStyle.Size = size; c.GraphicStyle.HoriAlign = horizontal; c.GraphicStyle.VertAlign = vertical; },
				c => c.GraphicStyle.Size == size && c.GraphicStyle.HoriAlign == horizontal && c.GraphicStyle.VertAlign == vertical);
		public void DoInsertDayCellImportGraphic(string path, DateTime date) { if (path == null) return; Pictures[date.Date] = path; ChangeCell(date, c => c.GraphicStyle.IsGraphic = true); }
		public void DoInsertDayCellRepGraphic(AEXLAXLocation location, DateTime date) { if (location == null) return; Pictures[date.Date] = InsertController.Link(location, false); ChangeCell(date, c => c.GraphicStyle.IsGraphic = true); }
		public void DoRemoveDayCellGraphic(DateTime date) { if (Pictures.Remove(date.Date)) ChangeCell(date, c => c.GraphicStyle.IsGraphic = false); }
		// A picture taken from a file can be edited: it is handed out as a copy in a temporary file.
		public bool CanEditGraphic(DateTime date) => Pictures.TryGetValue(date.Date, out string p) && File.Exists(p);
		public string GetGraphicAsTempFile(DateTime date)
		{
			return CanEditGraphic(date) ? MonetView.KeepCopy(Pictures[date.Date]) : null;
		}

		// Title formats are composite format strings: {0} is the first date, {1} the last.
		public string[] GetAvailableTitleFormats(CalendarSubType type, bool monthSpanning)
		{
			switch (type)
			{
				case CalendarSubType.Daily: case CalendarSubType.CalendarDay:
					return new[] { "{0:dddd, MMMM d, yyyy}", "{0:MMMM d, yyyy}", "{0:d}" };
				case CalendarSubType.YearlyCalendar:
					return new[] { "{0:yyyy}", "{0:MMMM yyyy} - {1:MMMM yyyy}" };
				default:
					return monthSpanning ? new[] { "{0:MMMM} - {1:MMMM yyyy}", "{0:MMM} - {1:MMM yyyy}", "{0:MMMM d} - {1:MMMM d, yyyy}" }
						: new[] { "{0:MMMM yyyy}", "{0:MMM yyyy}", "{0:MMMM}", "{0:MMMM d} - {1:d, yyyy}" };
			}
		}
		public string FormatTitleString(CalendarSubType type, string format, DateTime start, DateTime end)
		{
			try { return string.Format(CultureInfo.CurrentCulture, string.IsNullOrEmpty(format) ? GetAvailableTitleFormats(type, start.Month != end.Month)[0] : format, start, end); }
			catch (FormatException) { return format; }
		}
		// Day-name formats, shown as Sunday's name in each form; a format's ID is its place in the list.
		public string[] GetAvailableDayNameFormats()
		{
			DateTimeFormatInfo f = CultureInfo.CurrentCulture.DateTimeFormat;
			return new[] { f.DayNames[0], f.AbbreviatedDayNames[0], f.ShortestDayNames[0], f.DayNames[0].Substring(0, 1) }.Distinct().ToArray();
		}
		public string GetDayNameFormatFromID(int id) { string[] all = GetAvailableDayNameFormats(); return all[id >= 0 && id < all.Length ? id : 0]; }
		public int GetDayNameFormatID(string format) => Math.Max(0, Array.IndexOf(GetAvailableDayNameFormats(), format));
	}
}
