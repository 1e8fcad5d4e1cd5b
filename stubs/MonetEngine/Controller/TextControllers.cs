// Stand-in for the engine's text, insert, tab-stop and spell-check controllers: it keeps the text, links and
// tab stops the shell sets and answers from them and from the selection; it lays out and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using MonetData.Enum;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.SpellCheck;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class TextController
	{
		readonly MonetView _view;
		readonly Dictionary<string, string> _nextLink = new Dictionary<string, string>();
		public TextController(MonetView view) { _view = view; }

		TitleText Title => ViewState.Target(_view) as TitleText;
		BodyText Body => ViewState.Target(_view) as BodyText;
		void Edit() { if (CanSetTextProperty()) ViewState.Edited(_view); }

		public bool CanSetTextProperty() => Title != null || Body != null;
		public bool CanSetTitleTextProperty() => Title != null;
		public bool CanSetBodyTextProperty() => Body != null;
		public bool CanSetFontWidth() => Title != null;
		public bool CanSetWordWrap() => Title != null;
		public bool CanSetHorzAlignment(HorzAlignment alignment, ref bool forced) { forced = false; return CanSetTextProperty(); }
		public bool CanSetVertAlignment(VertAlignment alignment, ref bool forced) { forced = false; return CanSetTextProperty(); }
		public bool IsBodyTextInEditMode(ref bool inEdit) { inEdit = _view.SelectionType == SelectionType.TEXTBODYEDIT; return true; }
		public void EditBodyText() { }

		public void DoSetText(string text) { if (Title != null) { Title.Text = text; Edit(); } }
		public void DoSetFontName(string name) { if (Title != null) Title.FontName = name; Edit(); }
		public void DoSetPointSize(int size) { if (Title != null) Title.FontSize = size; else if (Body != null) Body.FontSize = size; Edit(); }
		public void DoSetWordWrap(bool wrap) { if (Title != null) Title.WordWrap = wrap; Edit(); }
		public void DoSetFitLetterToFrame(bool fit) { if (Title != null) Title.IsFitLetterToFrame = fit; Edit(); }
		public void DoSetHorizontalAlignment(HorzAlignment alignment) => Edit();
		public void DoSetVerticalAlignment(VertAlignment alignment) => Edit();
		public void DoSetBold(bool on) => Edit();
		public void DoSetItalic(bool on) => Edit();
		public void DoSetUnderline(bool on) => Edit();
		public void DoSetTilted(bool on) => Edit();
		public void DoSetWacky(bool on) => Edit();
		public void DoSetStaggered(bool on) => Edit();
		public void DoSetVerticalOrientation(bool on) => Edit();
		public void DoSetFontWidth(int width) => Edit();
		public void DoSetExtraLetterSpacing(int spacing) => Edit();
		public void DoSetExtraLineSpacing(int spacing) => Edit();
		public void DoSetFixToPoint(int point) => Edit();
		public void DoSetLeftMargin(double margin) => Edit();
		public void DoSetTopMargin(double margin) => Edit();
		public void DoSetRightMargin(double margin) => Edit();
		public void DoSetBottomMargin(double margin) => Edit();

		// Links between body texts, by object ID.
		public BodyTextLinkInfo GetBodyTextLinkInfo()
		{
			List<SelectedObject> sel = ViewState.Selection(_view);
			BodyTextLinkInfo info = new BodyTextLinkInfo { CurrentBodyTextID = sel.Count == 1 ? sel[0].ID : null };
			IEnumerable<string> ids = _nextLink.Keys.Concat(_nextLink.Values).Concat(new[] { info.CurrentBodyTextID }).Where(id => id != null).Distinct();
			info.Pages.Add(new BodyTextLinkInfoPage { BodyTextes = ids.Select(id => new BodyTextLinkDesc { ID = id, HasNextLink = _nextLink.ContainsKey(id), HasPrevLink = _nextLink.ContainsValue(id), CanBeDestin = !_nextLink.ContainsValue(id) }).ToList() });
			return info;
		}
		public void DoLinkBodyText(string source, string destination, bool breakSourcePrev, bool breakSourceNext, bool breakDestinationPrev)
		{
			if (breakSourcePrev) foreach (string k in _nextLink.Where(p => p.Value == source).Select(p => p.Key).ToList()) _nextLink.Remove(k);
			if (breakDestinationPrev) foreach (string k in _nextLink.Where(p => p.Value == destination).Select(p => p.Key).ToList()) _nextLink.Remove(k);
			_nextLink[source] = destination;
			ViewState.Edited(_view);
		}
		public void DoUninkBodyText(string id) { if (id != null && _nextLink.Remove(id)) ViewState.Edited(_view); }
		// Going along a link moves the view's selection, which the stand-in view does not have.
		public void DoGoPrevLink(string id) { }
		public void DoGoNextLink(string id) { }
	}

	public class InsertController
	{
		readonly MonetView _view;
		public InsertController(MonetView view) { _view = view; }

		void Added() { ViewState.Of(_view).Inserted++; ViewState.Edited(_view); }

		public void DoInsertTitleText(string text, string fontName, bool fitToFrame, int pointSize) => Added();
		public void DoInsertDoubleArcText(string text, string fontName) => Added();
		public void DoInsertBodyText() => Added();
		public void DoInsertSpecialChar(string chars, string fontName) { if (ViewState.Target(_view) is TitleText || ViewState.Target(_view) is BodyText) ViewState.Edited(_view); }
		public void DoInsertLine() => Added();
		public void DoInsertRectangle() => Added();
		public void DoInsertCircle() => Added();
		public void DoInsertBasicshape(AEXLAXLocation location) => Added();
		public void DoInsertBackground(AEXLAXLocation location) => Added();
		public void DoInsertBorder(AEXLAXLocation location) => Added();
		public void DoInsertPhotoFrame(AEXLAXLocation location) => Added();
		public void DoInsertGraphicFromLibrary(AEXLAXLocation location) => Added();
		public void DoInsertGraphicFromFile(string path) { if (System.IO.File.Exists(path)) Added(); }
		public void DoInsertDailyCalendar(DateTime start, DateTime end, DayOfWeek firstDay) => Added();
		public void DoInsertWeeklyCalendar(DateTime start, DateTime end, DayOfWeek firstDay) => Added();
		public void DoInsertMonthlyCalendar(DateTime start, DayOfWeek firstDay) => Added();
		// A scanner is a device the stand-in has none of.
		public bool CanInsertGraphicFromScanner() => false;
		public void DoInsertGraphicFromScanner() { }
	}

	public class TabStopsController
	{
		float _default = 0.5f;
		readonly List<float> _stops = new List<float>();
		public TabStopsController(MonetView view) { }

		public float GetDefaultTabStop() => _default;
		public List<float> GetTabStops() => new List<float>(_stops);
		public void SetTabStops(float defaultStop, List<float> stops) { _default = defaultStop; _stops.Clear(); _stops.AddRange(stops.Distinct().OrderBy(s => s)); }
		public void ClearTabStops(float defaultStop, List<float> stops) { _default = defaultStop; _stops.RemoveAll(stops.Contains); }
	}

	public class SpellCheckController
	{
		public interface IContinueRunCheckPromptUI { bool Prompt(); }
		public interface ICompleteCheckPromptUI { void Prompt(); }

		public SpellCheckController(MonetView view) { }
		public ICompleteCheckPromptUI CompleteCheckPromptUI { get; set; }
		public IContinueRunCheckPromptUI ContinueRunCheckPromptUI { get; set; }

		// The stand-in keeps no text to check, so a check finds nothing and reports that it is complete.
		public void DoSpellCheck(ISpellCheckUI selectionUI, ISpellCheckUI documentUI) => CompleteCheckPromptUI?.Prompt();
	}
}
