// Stand-in for the engine's text, insert and tab-stop controllers: inserts add objects built from their
// arguments to the view; it keeps the text and its settings, and on the document the links and tab stops, that the shell sets and
// answers from them and from the selection; it lays out and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class TextController
	{
		readonly MonetView _view;
		public TextController(MonetView view) { _view = view; }
		// The document's body-text links, which undo and save keep with its objects.
		Dictionary<string, string> Links => _view.Document.Kept.Links;

		// The selected title and body texts: the text settings apply to each of them.
		List<MonetView.Item> Texts => MonetView.Working(_view)?.Selected.Where(i => i.Prop is TitleText || i.Prop is BodyText).ToList() ?? new List<MonetView.Item>();
		IEnumerable<TitleText> Titles => Texts.Select(i => i.Prop).OfType<TitleText>();
		IEnumerable<BodyText> Bodies => Texts.Select(i => i.Prop).OfType<BodyText>();
		TitleText Title => Titles.FirstOrDefault();
		BodyText Body => Bodies.FirstOrDefault();
		// Sets the value on each of the texts where it differs; that is one edit.
		void Set<T>(IEnumerable<T> texts, Func<T, bool> same, Action<T> set) { if (Put(texts, same, set) > 0) ViewState.Edited(_view); }
		static int Put<T>(IEnumerable<T> texts, Func<T, bool> same, Action<T> set) { List<T> l = texts.Where(t => !same(t)).ToList(); l.ForEach(set); return l.Count; }
		// A value that title and body texts both keep: one edit too.
		void Set(Func<TitleText, bool> sameTitle, Action<TitleText> setTitle, Func<BodyText, bool> sameBody, Action<BodyText> setBody)
		{
			if (Put(Titles, sameTitle, setTitle) + Put(Bodies, sameBody, setBody) > 0) ViewState.Edited(_view);
		}

		public bool CanSetTextProperty() => Title != null || Body != null;
		public bool CanSetTitleTextProperty() => Title != null;
		public bool CanSetBodyTextProperty() => Body != null;
		public bool CanSetFontWidth() => Title != null;
		public bool CanSetWordWrap() => Title != null;
		// The flag tells whether the selected texts have that alignment (the menu checks it).
		public bool CanSetHorzAlignment(HorzAlignment alignment, ref bool current) { current = Texts.Count > 0 && Texts.All(i => i.Horz == alignment); return CanSetTextProperty(); }
		public bool CanSetVertAlignment(VertAlignment alignment, ref bool current) { current = Texts.Count > 0 && Texts.All(i => i.Vert == alignment); return CanSetTextProperty(); }
		public bool IsBodyTextInEditMode(ref bool inEdit) { inEdit = _view.SelectionType == SelectionType.TEXTBODYEDIT; return true; }
		// Editing lasts until the selection changes.
		public void EditBodyText() { if (_view.SelectionType == SelectionType.BodyText) _view.BodyTextEditing = true; }

		// The kept properties change only when the value does.
		public void DoSetText(string text) => Set(Titles, t => t.Text == text, t => t.Text = text);
		public void DoSetFontName(string name) => Set(t => t.FontName == name, t => t.FontName = name, b => b.FontName == name, b => b.FontName = name);
		// A point size fixes a title text's size: it no longer fits its frame.
		public void DoSetPointSize(int size)
			=> Set(t => t.FontSize == size && !t.IsFitLetterToFrame, t => { t.FontSize = size; t.IsFitLetterToFrame = false; }, b => b.FontSize == size, b => b.FontSize = size);
		public void DoSetWordWrap(bool wrap) => Set(Titles, t => t.WordWrap == wrap, t => t.WordWrap = wrap);
		public void DoSetFitLetterToFrame(bool fit) => Set(Titles, t => t.IsFitLetterToFrame == fit, t => t.IsFitLetterToFrame = fit);
		public void DoSetHorizontalAlignment(HorzAlignment alignment) => Set(Texts, i => i.Horz == alignment, i => i.Horz = alignment);
		public void DoSetVerticalAlignment(VertAlignment alignment) => Set(Texts, i => i.Vert == alignment, i => i.Vert = alignment);
		// Bold, italic and underline apply to title and body texts; the letter settings to title texts; the margins to body texts.
		public void DoSetBold(bool on) => Set(t => t.Bold == on, t => t.Bold = on, b => b.Bold == on, b => b.Bold = on);
		public void DoSetItalic(bool on) => Set(t => t.Italic == on, t => t.Italic = on, b => b.Italic == on, b => b.Italic = on);
		public void DoSetUnderline(bool on) => Set(t => t.Underline == on, t => t.Underline = on, b => b.Underline == on, b => b.Underline = on);
		public void DoSetTilted(bool on) => Set(Titles, t => t.Tilted == on, t => t.Tilted = on);
		public void DoSetWacky(bool on) => Set(Titles, t => t.Wacky == on, t => t.Wacky = on);
		public void DoSetStaggered(bool on) => Set(Titles, t => t.Staggered == on, t => t.Staggered = on);
		public void DoSetVerticalOrientation(bool on) => Set(Titles, t => t.VerticalOrientation == on, t => t.VerticalOrientation = on);
		public void DoSetFontWidth(int width) => Set(Titles, t => t.FontWidth == width, t => t.FontWidth = width);
		public void DoSetExtraLetterSpacing(int spacing) => Set(Titles, t => t.ExtraLetterSpacing == spacing, t => t.ExtraLetterSpacing = spacing);
		public void DoSetExtraLineSpacing(int spacing) => Set(Titles, t => t.ExtraLineSpacing == spacing, t => t.ExtraLineSpacing = spacing);
		public void DoSetFixToPoint(int point) => DoSetPointSize(point);
		public void DoSetLeftMargin(double margin) => Set(Bodies, b => b.LeftMargin == margin, b => b.LeftMargin = margin);
		public void DoSetTopMargin(double margin) => Set(Bodies, b => b.TopMargin == margin, b => b.TopMargin = margin);
		public void DoSetRightMargin(double margin) => Set(Bodies, b => b.RightMargin == margin, b => b.RightMargin = margin);
		public void DoSetBottomMargin(double margin) => Set(Bodies, b => b.BottomMargin == margin, b => b.BottomMargin = margin);

		// Links between the document's body texts, by object ID, listed page by page with their places; the current one is the
		// first selected body text. A body text's owner is the first of the linked ones it is in.
		public BodyTextLinkInfo GetBodyTextLinkInfo()
		{
			BodyTextLinkInfo info = new BodyTextLinkInfo { CurrentBodyTextID = Texts.FirstOrDefault(i => i.Prop is BodyText)?.Object.ID };
			info.Pages.AddRange(_view.Document.Kept.Pages.Select(p => new BodyTextLinkInfoPage { Width = p.Width, Heigh = p.Height,
				BodyTextes = p.Items.Where(i => i.Prop is BodyText).Select(i => Desc(i, info.CurrentBodyTextID)).ToList() }));
			return info;
		}
		BodyTextLinkDesc Desc(MonetView.Item item, string current)
		{
			string id = item.Object.ID;
			return new BodyTextLinkDesc { ID = id, OwnerID = Head(id), Location = item.Bounds, HasNextLink = Links.ContainsKey(id), HasPrevLink = Links.ContainsValue(id), CanBeDestin = !Links.ContainsValue(id) && id != current };
		}
		string Head(string id) { for (int n = 0; n < Links.Count && Links.ContainsValue(id); n++) id = Links.First(p => p.Value == id).Key; return id; }
		public void DoLinkBodyText(string source, string destination, bool breakSourcePrev, bool breakSourceNext, bool breakDestinationPrev)
		{
			if (breakSourcePrev) foreach (string k in Links.Where(p => p.Value == source).Select(p => p.Key).ToList()) Links.Remove(k);
			if (breakDestinationPrev) foreach (string k in Links.Where(p => p.Value == destination).Select(p => p.Key).ToList()) Links.Remove(k);
			Links[source] = destination;
			ViewState.Edited(_view);
		}
		public void DoUninkBodyText(string id) { if (id != null && Links.Remove(id)) ViewState.Edited(_view); }
		// Going along a link shows the page of the body text at its other end and selects it.
		public void DoGoPrevLink(string id) => Go(Links.FirstOrDefault(p => p.Value == id).Key);
		public void DoGoNextLink(string id) => Go(id != null && Links.TryGetValue(id, out string next) ? next : null);
		void Go(string id)
		{
			int page = _view.Document.Kept.Pages.FindIndex(p => p.Items.Any(o => o.Object.ID == id));
			if (page >= 0 && page != _view.PageIndex) _view.ShowPage(page);
			MonetView.Item i = _view.Selectable.FirstOrDefault(o => o.Object.ID == id); if (i != null) _view.Select(new[] { i });
		}
	}

	// Each insert adds one object built from its arguments; the new object becomes the selection.
	public class InsertController
	{
		const string DefaultFont = "Arial";
		readonly MonetView _view;
		public InsertController(MonetView view) { _view = view; }

		// Where a library item lives under the graphics folder, as the replace browsers read it back:
		// <archive name>\<item>, a background's with its folder in front (the graphics folder setting ends in a separator).
		internal static string Link(AEXLAXLocation l, bool inFolder)
		{
			string archive = Path.GetFileNameWithoutExtension(l.Path), folder = Path.GetFileName(Path.GetDirectoryName(l.Path));
			return (inFolder ? folder + "\\" : "") + archive + "\\" + l.Name;
		}
		static MonetCalendar Calendar(CalendarSubType type, DateTime start, DateTime end, DayOfWeek firstDay)
		{
			MonetCalendar c = new MonetCalendar { CalendarType = type, StartDate = start, EndDate = end, SysStartingDayOfWeek = firstDay, BackgroundNamePattern = CalendarBackgroundPattern.SolidHeaderText };
			c.CellTextStyle.TextStatus = new MonetCalendar.TextStyle.MultipleStatus();
			return c;
		}
		void Add(SelectionType type, ObjectPropertyBase prop, string file = null) => _view.Add(type, prop, file);
		void AddCalendar(MonetCalendar c) => _view.Add(SelectionType.Calendar, c).Cell = FirstCell(c);
		// A calendar's first cell: an hour of a day, a day of a week or of a month.
		internal static MonetCalendarCell FirstCell(MonetCalendar c)
		{
			DayOfWeek day = c.StartDate.DayOfWeek;
			CalendarSubType cell = c.CalendarType == CalendarSubType.Daily ? CalendarSubType.WeekCalendarWeekDay : c.CalendarType != CalendarSubType.Weekly ? CalendarSubType.CalendarDay
				: day == DayOfWeek.Saturday ? CalendarSubType.WeekCalendarSaturday : day == DayOfWeek.Sunday ? CalendarSubType.WeekCalendarSunday : CalendarSubType.WeekCalendarWeekDay;
			return new MonetCalendarCell { CalendarType = cell, CellDate = c.StartDate, CellText = "" };
		}

		public void DoInsertTitleText(string text, string fontName, bool fitToFrame, int pointSize)
			=> Add(SelectionType.aTitleText, new TitleText { Text = text, FontName = string.IsNullOrEmpty(fontName) ? DefaultFont : fontName, IsFitLetterToFrame = fitToFrame, FontSize = pointSize });
		// Double-arc text is title text in the second shape frame.
		public void DoInsertDoubleArcText(string text, string fontName)
			=> Add(SelectionType.aTitleText, new TitleText { Text = text, FontName = string.IsNullOrEmpty(fontName) ? DefaultFont : fontName, ShapeVariantion = { FrameShape = 1 } });
		public void DoInsertBodyText() => Add(SelectionType.BodyText, new BodyText { FontName = DefaultFont, FontSize = 12 });
		// Into a selected body text the characters go in (the stand-in keeps no body text); otherwise (nothing selected, or the
		// title text that the still open dialog's last insert made) they make a new title text.
		public void DoInsertSpecialChar(string chars, string fontName)
		{
			if (ViewState.Target(_view) is BodyText) ViewState.Edited(_view);
			else DoInsertTitleText(chars, fontName, true, 26);
		}
		// Lines, rectangles and circles are one kind to the shell; each keeps its figure.
		public void DoInsertLine() => Add(SelectionType.aShape, new ShapeEffect { Kind = ShapeEffect.Figure.Line });
		public void DoInsertRectangle() => Add(SelectionType.aShape, new ShapeEffect { Kind = ShapeEffect.Figure.Rectangle });
		public void DoInsertCircle() => Add(SelectionType.aShape, new ShapeEffect { Kind = ShapeEffect.Figure.Circle });
		public void DoInsertBasicshape(AEXLAXLocation location) => Add(SelectionType.SelectionSimpleGraph, new VectorGraphic { PathLink = Link(location, false) }, MonetView.EntryFile(location));
		public void DoInsertBackground(AEXLAXLocation location) => Add(SelectionType.SelectionBackground, new RasterGraphic { PhotoFilePath = Link(location, true) }, MonetView.EntryFile(location));
		public void DoInsertBorder(AEXLAXLocation location) => Add(SelectionType.SelectionBorder, new VectorGraphic { PathLink = Link(location, false) }, MonetView.EntryFile(location));
		public void DoInsertPhotoFrame(AEXLAXLocation location) => Add(SelectionType.SelectionPhotoFrame, new PhotoFrame { FramePathLink = Link(location, false) });
		public void DoInsertGraphicFromLibrary(AEXLAXLocation location) => Add(SelectionType.SelectionGraphic, new RasterGraphic { PhotoFilePath = Link(location, false) }, MonetView.EntryFile(location));
		// A photo from a file keeps a copy of the file (callers delete temporary ones); it is no library item, so it has no library link.
		public void DoInsertGraphicFromFile(string path) { if (File.Exists(path)) Add(SelectionType.SelectionGraphic, new RasterGraphic(), MonetView.KeepCopy(path)); }
		// A calendar's current cell is its first one.
		public void DoInsertDailyCalendar(DateTime start, DateTime end, DayOfWeek firstDay) => AddCalendar(Calendar(CalendarSubType.Daily, start, end, firstDay));
		public void DoInsertWeeklyCalendar(DateTime start, DateTime end, DayOfWeek firstDay) => AddCalendar(Calendar(CalendarSubType.Weekly, start, end, firstDay));
		public void DoInsertMonthlyCalendar(DateTime start, DayOfWeek firstDay)
		{
			DateTime first = new DateTime(start.Year, start.Month, 1);
			AddCalendar(Calendar(CalendarSubType.Monthly, first, first.AddMonths(1).AddDays(-1), firstDay));
		}
		// A scanner is a device the stand-in has none of.
		public bool CanInsertGraphicFromScanner() => false;
		public void DoInsertGraphicFromScanner() { }
	}

	public class TabStopsController
	{
		readonly MonetView _view;
		public TabStopsController(MonetView view) { _view = view; }
		// The document keeps the tab stops, so that undo and save keep them.
		MonetDocument.Content Kept => _view.Document.Kept;

		public float GetDefaultTabStop() => Kept.DefaultTabStop;
		public List<float> GetTabStops() => new List<float>(Kept.TabStops);
		public void SetTabStops(float defaultStop, List<float> stops) => Change(defaultStop, () => { Kept.TabStops.Clear(); Kept.TabStops.AddRange(stops.Distinct().OrderBy(s => s)); });
		public void ClearTabStops(float defaultStop, List<float> stops) => Change(defaultStop, () => Kept.TabStops.RemoveAll(stops.Contains));
		// A change of the default or of the stops is an edit.
		void Change(float defaultStop, Action change)
		{
			List<float> before = GetTabStops();
			bool changed = Kept.DefaultTabStop != defaultStop;
			Kept.DefaultTabStop = defaultStop;
			change();
			if (changed || !before.SequenceEqual(Kept.TabStops)) ViewState.Edited(_view);
		}
	}
}
