// Stand-in for the engine's object, clipboard, undo and zoom controllers: it keeps what the shell sets, changes
// the view's kept objects and selection and answers from them; undo and redo put back the snapshot that the edit
// before or after left; it draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	// Edit state one view shares between its controllers: the hidden objects and the undo history, the snapshot of the
	// view (MonetView.Snapshot) as it was at the start and after each edit since. Every edit makes the view's document dirty.
	internal class ViewState
	{
		static readonly ConditionalWeakTable<object, ViewState> _states = new ConditionalWeakTable<object, ViewState>();
		public readonly HashSet<string> Hidden = new HashSet<string>();
		readonly List<MonetView.Snapshot> _history = new List<MonetView.Snapshot>();
		int _at;
		// The edits that can be undone; lowering it makes the last edits one, which undo goes back over at once.
		public int Undo
		{
			get { return _at; }
			set { if (value >= 0 && value < _at) { _history.RemoveRange(value, _at - value); _at = value; } }
		}
		public int Redo => _history.Count - 1 - _at;
		public static ViewState Of(object view) => view == null ? new ViewState() : _states.GetValue(view, v => new ViewState());
		public static List<SelectedObject> Selection(MonetView view) => view?.GetSelection() ?? new List<SelectedObject>();
		// The selected object's kept properties. A preview's own view (not one of the application's views) shows the active view's selection.
		public static ObjectPropertyBase Target(MonetView view)
		{
			return MonetView.Working(view)?.SelectedItem?.Prop;
		}
		// The selected object's kept properties; a preview's own copy of them (MonetView.Own).
		public static ObjectPropertyBase Own(MonetView view) => view?.Own?.Prop;
		public static bool Any(MonetView view) => Selection(view).Count > 0;
		public static bool Many(MonetView view) => Selection(view).Count > 1;
		// Records one undoable change: a snapshot after it, which drops what could be redone. What a preview tries out is no edit.
		public static void Edited(object view)
		{
			MonetView v = view as MonetView;
			if (v == null || v.IsPreview) return;
			ViewState s = Of(v);
			if (s._history.Count > s._at + 1) s._history.RemoveRange(s._at + 1, s._history.Count - s._at - 1);
			s._history.Add(v.TakeSnapshot());
			s._at = s._history.Count - 1;
			v.Document.MakeDirty();
		}
		// Undo puts back the snapshot before the current one on the page of the edit it undoes; redo the one after, on its page.
		public void Step(MonetView view, int by)
		{
			if (view == null || _at + by < 0 || _at + by >= _history.Count) return;
			int page = (by < 0 ? _history[_at] : _history[_at + by]).Page;
			_at += by;
			view.Restore(_history[_at], page);
			view.Document.MakeDirty();
		}
		// Starts the history afresh from the view as it is now.
		public void Reset(MonetView view)
		{
			_history.Clear();
			_at = 0;
			if (view != null) _history.Add(view.TakeSnapshot());
		}
	}

	public class ObjectController
	{
		readonly MonetView _view;
		public ObjectController(MonetView view) { _view = view; }

		// Shows the hidden objects that match; showing is an edit.
		void Show(Func<MonetView.Item, bool> which)
		{
			HashSet<string> hidden = ViewState.Of(_view).Hidden;
			if (hidden.RemoveWhere(id => _view.Items.Any(i => i.Object.ID == id && which(i))) > 0) ViewState.Edited(_view);
		}
		static bool IsText(MonetView.Item i) => i.Prop is TitleText || i.Prop is BodyText;
		static bool IsShape(MonetView.Item i) => i.Object.Type == SelectionType.aShape || i.Object.Type == SelectionType.SelectionSimpleGraph;

		// Select All takes every object that can be selected (MonetView.Selectable); Select Item every one of the selected one's kind.
		public bool CanSelectAll(SelectAllType type) => type == SelectAllType.SelectItem ? ViewState.Selection(_view).Count == 1 : _view.Selectable.Any();
		public void DoSelectAll(SelectAllType type)
		{
			if (!CanSelectAll(type)) return;
			SelectionType? kind = _view.SelectedItem?.Object.Type; // the kind, also of a body text being edited
			_view.Select(_view.Selectable.Where(i => type != SelectAllType.SelectItem || i.Object.Type == kind && (i.Prop as ShapeEffect)?.Kind == (_view.SelectedItem.Prop as ShapeEffect)?.Kind));
		}
		public string GetSelectedItemName() { List<SelectedObject> s = ViewState.Selection(_view); return s.Count == 1 ? s[0].ID : null; }
		public ObjectPropertyBase GetSelectionProperty() { List<SelectedObject> s = ViewState.Selection(_view); return s.Count == 1 ? _view.GetObjectProp(s[0].ID) : null; }
		public bool CanObjectMaximize() => ViewState.Any(_view);
		// Each selected object grows to the page's size in its own proportions, in the page's middle.
		public void DoObjectMaximize()
		{
			MonetDocument.Page p = _view.Page;
			if (CanObjectMaximize()) ObjectAlignController.Place(_view, b => { double s = Math.Min(p.Width / b.Width, p.Height / b.Height); return (s, (p.Width - b.Width * s) / 2 - b.X * s, (p.Height - b.Height * s) / 2 - b.Y * s); });
		}
		public bool CanHideSelection() => ViewState.Any(_view);
		// Hidden objects leave the selection.
		public void DoHideSelection()
		{
			if (!CanHideSelection()) return;
			foreach (SelectedObject o in ViewState.Selection(_view)) ViewState.Of(_view).Hidden.Add(o.ID);
			_view.Select(new MonetView.Item[0]);
			ViewState.Edited(_view);
		}
		public bool CanShowSelection() => ViewState.Of(_view).Hidden.Count > 0;
		public void DoShowSelection() => Show(i => true);
		public void DoShowAllObjects() => Show(i => true);
		public void DoShowAllText() => Show(IsText);
		public void DoShowAllLines() => Show(i => i.Object.Type == SelectionType.aShape);
		public void DoShowAllPublishingText() => Show(i => i.Prop is BodyText);
		public void DoShowAllGraphics() => Show(i => i.Prop is RasterGraphic || (i.Prop is VectorGraphic && !IsShape(i)));
		public void DoShowAllShapes() => Show(IsShape);
		// Selects the same objects again, so that what shows them reads them afresh.
		public void DoResetSelection() => _view.Select(_view.Selected);
		public void DoDuplicateSelection() { if (ViewState.Any(_view)) _view.AddCopies(_view.Selected); }
		public bool CanDeleteSelection() => ViewState.Any(_view);
		public void DoDeleteSelection() { if (CanDeleteSelection()) _view.Remove(_view.Selected); }
		public void DoSetResizeAroundCenter(bool value) { _view.UserPreferenceController.ResizeObjectAroundCenter = value; }

		// The formats the export dialog offers; the stand-in writes none of them (see DoExportAsGraphic).
		public static List<Monet_export_format_info> GetExportFormatInfo() => new List<Monet_export_format_info>
		{
			new Monet_export_format_info { lFileType = 1, lBitsPerPixel = 24, Filter = "PNG (*.png)", FilterFileExt = "*.png", ArraySubformatInfo = new Monet_export_sub_format_info[0] }
		};
		// Exporting renders the selection to a file: the stand-in renders nothing and writes no file.
		public void DoExportAsGraphic(string fileName, int type, int bitsPerPixel, int qFactor) { }
	}

	public class ObjectAlignController
	{
		readonly MonetView _view;
		public ObjectAlignController(MonetView view) { _view = view; }

		// Scales each selected object by s and moves it by (dx, dy), as the function gives from its bounds; a group's objects
		// go with it. Selecting the selection again reports its new place and size.
		internal static void Place(MonetView view, Func<Rect, (double s, double dx, double dy)> by)
		{
			foreach (MonetView.Item i in view.Selected)
			{
				var (s, dx, dy) = by(i.Bounds);
				foreach (MonetView.Item o in MonetDocument.All(new[] { i })) o.Bounds = new Rect(o.Bounds.X * s + dx, o.Bounds.Y * s + dy, o.Bounds.Width * s, o.Bounds.Height * s);
			}
			view.Select(view.Selected);
			ViewState.Edited(view);
		}
		// Moves the selection so that the middle of the box around it (each object's own middle, when each) lies on the
		// point on the axes given.
		void Move(Point to, bool x, bool y, bool each)
		{
			Rect box = _view.SelectionBounds.Value;
			Place(_view, b => { Rect r = each ? b : box; return (1, x ? to.X - r.X - r.Width / 2 : 0, y ? to.Y - r.Y - r.Height / 2 : 0); });
		}
		Point PageMiddle => new Point(_view.Page.Width / 2, _view.Page.Height / 2);
		Point Middle { get { Rect box = _view.SelectionBounds.Value; return new Point(box.X + box.Width / 2, box.Y + box.Height / 2); } }

		// Centring moves the selection as one to the page's middle: across (horizontally), down (vertically) or both.
		public bool CanCenterBoth() => ViewState.Any(_view);
		public void DoCenterBoth() { if (CanCenterBoth()) Move(PageMiddle, true, true, false); }
		public bool CanCenterHorizontally() => ViewState.Any(_view);
		public void DoCenterHorizontally() { if (CanCenterHorizontally()) Move(PageMiddle, true, false, false); }
		public bool CanCenterVertically() => ViewState.Any(_view);
		public void DoCenterVertically() { if (CanCenterVertically()) Move(PageMiddle, false, true, false); }
		// Aligning puts the objects on one line through the middle of the box around them: Align Horizontally on a horizontal
		// line (each one's vertical middle on it, a row), Align Vertically on a vertical line (each one's horizontal middle, a column).
		public bool CanAlignHorizontally() => ViewState.Many(_view);
		public void DoAlignHorizontally() { if (CanAlignHorizontally()) Move(Middle, false, true, true); }
		public bool CanAlignVertically() => ViewState.Many(_view);
		public void DoAlignVertically() { if (CanAlignVertically()) Move(Middle, true, false, true); }
	}

	// The stacking order is the order of the view's kept objects, bottom first.
	public class ObjectZOrderController
	{
		readonly MonetView _view;
		public ObjectZOrderController(MonetView view) { _view = view; }

		// Moves each selected object to the place the function gives (from its place and the object count).
		void Move(Func<int, int, int> to, bool topFirst)
		{
			List<MonetView.Item> items = _view.Items, before = new List<MonetView.Item>(items), sel = _view.Selected.OrderBy(i => items.IndexOf(i) * (topFirst ? -1 : 1)).ToList();
			foreach (MonetView.Item i in sel) { int at = items.IndexOf(i); items.RemoveAt(at); items.Insert(Math.Max(0, Math.Min(items.Count, to(at, items.Count))), i); }
			if (!items.SequenceEqual(before)) ViewState.Edited(_view);
		}
		public bool CanBringToFront() => ViewState.Any(_view);
		public void DoBringToFront() { if (CanBringToFront()) Move((at, n) => n, false); }
		public bool CanBringForward() => ViewState.Any(_view);
		public void DoBringForward() { if (CanBringForward()) Move((at, n) => at + 1, true); }
		public bool CanSendBackward() => ViewState.Any(_view);
		public void DoSendBackward() { if (CanSendBackward()) Move((at, n) => at - 1, false); }
		public bool CanSendToBack() => ViewState.Any(_view);
		public void DoSendToBack() { if (CanSendToBack()) Move((at, n) => 0, true); }
	}

	// A group is one object that holds the grouped ones; ungrouping puts them back in its place.
	public class ObjectGroupController
	{
		readonly MonetView _view;
		public ObjectGroupController(MonetView view) { _view = view; }
		public bool CanObjectGroup() => ViewState.Many(_view);
		public void DoObjectGroup()
		{
			if (!CanObjectGroup()) return;
			List<MonetView.Item> sel = _view.Selected.OrderBy(i => _view.Items.IndexOf(i)).ToList();
			int at = _view.Items.IndexOf(sel[sel.Count - 1]) - sel.Count + 1;
			_view.Items.RemoveAll(sel.Contains);
			_view.Add(SelectionType.SelectionLayeredGroup, new ObjectPropertyBase(), null, at, g => { g.Members = sel; g.Bounds = sel.Select(i => i.Bounds).Aggregate(Rect.Union); });
		}
		public bool CanObjectUnGroup() => _view != null && _view.SelectionType == SelectionType.SelectionLayeredGroup;
		public void DoObjectUnGroup()
		{
			if (!CanObjectUnGroup()) return;
			MonetView.Item group = _view.Selected[0];
			int at = _view.Items.IndexOf(group);
			_view.Items.RemoveAt(at);
			_view.Items.InsertRange(at, group.Members);
			_view.Select(group.Members);
			ViewState.Edited(_view);
		}
	}

	public class ClipboardController
	{
		static List<MonetView.Item> _copied = new List<MonetView.Item>(); // the engine's clipboard is shared by all views
		readonly MonetView _view;
		public ClipboardController(MonetView view) { _view = view; }
		public bool CanCopy() => ViewState.Any(_view);
		public void DoCopy() { if (CanCopy()) _copied = _view.Selected.Select(i => i.Copy()).ToList(); }
		public bool CanCut() => ViewState.Any(_view);
		public void DoCut() { if (CanCut()) { DoCopy(); _view.Remove(_view.Selected); } }
		public bool CanPaste() => _copied.Count > 0;
		public void DoPaste() { if (CanPaste()) _view.AddCopies(_copied); }
		// Pasting into a photo frame puts the copied picture in it.
		public bool CanPasteInto() => _copied.Any(i => i.File != null) && _view != null && _view.SelectionType == SelectionType.SelectionPhotoFrame;
		public void DoPasteInto() { if (CanPasteInto()) { _view.Selected[0].File = _copied.First(i => i.File != null).File; ViewState.Edited(_view); } }
	}

	public class RedoUndoController
	{
		readonly MonetView _view;
		public RedoUndoController(MonetView view) { _view = view; }
		public bool CanUndo() => ViewState.Of(_view).Undo > 0;
		public void DoUndoLastCommand() => ViewState.Of(_view).Step(_view, -1);
		public bool CanRedo() => ViewState.Of(_view).Redo > 0;
		public void DoRedoLastCommand() => ViewState.Of(_view).Step(_view, 1);
		public void ClearUndoRedoList() => ViewState.Of(_view).Reset(_view);
	}

	// Every zoom change is reported through the view's Zoomed.
	public class ZoomController
	{
		readonly MonetView _view;
		int _zoom = 100;
		bool _fit = true;
		public ZoomController(MonetView view) { _view = view; }
		void Zoomed(int zoom, bool fit) { _zoom = zoom; _fit = fit; _view.RaiseZoomed(zoom); }
		// The zoom (10 to 400) that shows a size in inches whole in the view's area; a side of no length does not count. The
		// current zoom when neither counts or the view has no area.
		int Fit(Size size)
		{
			Size s = _view.RenderSize;
			double fit = Math.Min(size.Width > 0 ? s.Width / size.Width : double.PositiveInfinity, size.Height > 0 ? s.Height / size.Height : double.PositiveInfinity) / 96 * 100;
			return s.Width > 0 && s.Height > 0 && !double.IsInfinity(fit) ? Math.Max(10, Math.Min(400, (int)fit)) : _zoom;
		}
		// Fitting shows the whole canvas in the view's area.
		public void DoFitToWindow(bool lowQuality)
		{
			CanvasDimensions c = null;
			_view.DimensionsController.GetCanvasDimensions(ref c);
			Zoomed(Fit(new Size(c.Width, c.Height)), true);
		}
		public bool IsFitToWindow() => _fit;
		public void DoActualSize() => Zoomed(100, false);
		// Zooming on the selection shows the box around the selected objects whole.
		public void DoZoomOnSelection() { Rect? b = _view.SelectionBounds; if (b != null) Zoomed(Fit(b.Value.Size), false); }
		public void DoZoom(int percentage) => Zoomed(percentage, false);
		public int GetZoom() => _zoom;
	}
}
