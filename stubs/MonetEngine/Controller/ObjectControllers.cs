// Stand-in for the engine's object, clipboard, undo and zoom controllers: it keeps what the shell sets
// and answers from that and from the view's selection; it draws nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	// Edit state one view shares between its controllers: undo/redo depth and hidden objects. Every edit makes the view's document dirty.
	internal class ViewState
	{
		static readonly ConditionalWeakTable<object, ViewState> _states = new ConditionalWeakTable<object, ViewState>();
		public int Undo, Redo, Inserted;
		public readonly HashSet<string> Hidden = new HashSet<string>();
		public static ViewState Of(object view) => view == null ? new ViewState() : _states.GetValue(view, v => new ViewState());
		public static List<SelectedObject> Selection(MonetView view) => view?.GetSelection() ?? new List<SelectedObject>();
		// The selected object. A preview's own view (not one of the application's views) shows the active view's selection.
		public static ObjectPropertyBase Target(MonetView view)
		{
			MonetFramework.MonetApplication app = MonetFramework.MonetApplication.Me;
			if (view == null || !app.Views.Contains(view)) view = app.ActiveView;
			return view?.ObjectController.GetSelectionProperty();
		}
		public static bool Any(MonetView view) => Selection(view).Count > 0;
		public static bool Many(MonetView view) => Selection(view).Count > 1;
		// Records one undoable change; a new change drops what could be redone.
		public static void Edited(object view) { ViewState s = Of(view); s.Undo++; s.Redo = 0; (view as MonetView)?.Document.MakeDirty(); }
	}

	public class ObjectController
	{
		readonly MonetView _view;
		public ObjectController(MonetView view) { _view = view; }

		public bool CanSelectAll(SelectAllType type) => ViewState.Of(_view).Inserted > 0;
		public void DoSelectAll(SelectAllType type) { } // selecting is the view's work; the stand-in view selects nothing
		public string GetSelectedItemName() { List<SelectedObject> s = ViewState.Selection(_view); return s.Count == 1 ? s[0].ID : null; }
		public ObjectPropertyBase GetSelectionProperty() { List<SelectedObject> s = ViewState.Selection(_view); return s.Count == 1 ? _view.GetObjectProp(s[0].ID) : null; }
		public bool CanObjectMaximize() => ViewState.Any(_view);
		public void DoObjectMaximize() { if (CanObjectMaximize()) ViewState.Edited(_view); }
		public bool CanHideSelection() => ViewState.Any(_view);
		public void DoHideSelection() { foreach (SelectedObject o in ViewState.Selection(_view)) ViewState.Of(_view).Hidden.Add(o.ID); }
		public bool CanShowSelection() => ViewState.Of(_view).Hidden.Count > 0;
		public void DoShowSelection() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllObjects() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllText() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllLines() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllPublishingText() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllGraphics() => ViewState.Of(_view).Hidden.Clear();
		public void DoShowAllShapes() => ViewState.Of(_view).Hidden.Clear();
		public void DoResetSelection() { }
		public void DoDuplicateSelection() { if (ViewState.Any(_view)) { ViewState.Of(_view).Inserted++; ViewState.Edited(_view); } }
		public bool CanDeleteSelection() => ViewState.Any(_view);
		public void DoDeleteSelection() { if (CanDeleteSelection()) ViewState.Edited(_view); }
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
		public bool CanCenterBoth() => ViewState.Any(_view);
		public void DoCenterBoth() { if (CanCenterBoth()) ViewState.Edited(_view); }
		public bool CanCenterHorizontally() => ViewState.Any(_view);
		public void DoCenterHorizontally() { if (CanCenterHorizontally()) ViewState.Edited(_view); }
		public bool CanCenterVertically() => ViewState.Any(_view);
		public void DoCenterVertically() { if (CanCenterVertically()) ViewState.Edited(_view); }
		public bool CanAlignHorizontally() => ViewState.Many(_view);
		public void DoAlignHorizontally() { if (CanAlignHorizontally()) ViewState.Edited(_view); }
		public bool CanAlignVertically() => ViewState.Many(_view);
		public void DoAlignVertically() { if (CanAlignVertically()) ViewState.Edited(_view); }
	}

	public class ObjectZOrderController
	{
		readonly MonetView _view;
		public ObjectZOrderController(MonetView view) { _view = view; }
		public bool CanBringToFront() => ViewState.Any(_view);
		public void DoBringToFront() { if (CanBringToFront()) ViewState.Edited(_view); }
		public bool CanBringForward() => ViewState.Any(_view);
		public void DoBringForward() { if (CanBringForward()) ViewState.Edited(_view); }
		public bool CanSendBackward() => ViewState.Any(_view);
		public void DoSendBackward() { if (CanSendBackward()) ViewState.Edited(_view); }
		public bool CanSendToBack() => ViewState.Any(_view);
		public void DoSendToBack() { if (CanSendToBack()) ViewState.Edited(_view); }
	}

	public class ObjectGroupController
	{
		readonly MonetView _view;
		public ObjectGroupController(MonetView view) { _view = view; }
		public bool CanObjectGroup() => ViewState.Many(_view);
		public void DoObjectGroup() { if (CanObjectGroup()) ViewState.Edited(_view); }
		public bool CanObjectUnGroup() => _view != null && _view.SelectionType == SelectionType.SelectionLayeredGroup;
		public void DoObjectUnGroup() { if (CanObjectUnGroup()) ViewState.Edited(_view); }
	}

	public class ClipboardController
	{
		static bool _copied; // the engine's clipboard is shared by all views
		readonly MonetView _view;
		public ClipboardController(MonetView view) { _view = view; }
		public bool CanCopy() => ViewState.Any(_view);
		public void DoCopy() { if (CanCopy()) _copied = true; }
		public bool CanCut() => ViewState.Any(_view);
		public void DoCut() { if (CanCut()) { _copied = true; ViewState.Edited(_view); } }
		public bool CanPaste() => _copied;
		public void DoPaste() { if (CanPaste()) { ViewState.Of(_view).Inserted++; ViewState.Edited(_view); } }
		public bool CanPasteInto() => _copied && _view != null && _view.SelectionType == SelectionType.SelectionPhotoFrame;
		public void DoPasteInto() { if (CanPasteInto()) ViewState.Edited(_view); }
	}

	public class RedoUndoController
	{
		readonly MonetView _view;
		public RedoUndoController(MonetView view) { _view = view; }
		public bool CanUndo() => ViewState.Of(_view).Undo > 0;
		public void DoUndoLastCommand() { ViewState s = ViewState.Of(_view); if (s.Undo > 0) { s.Undo--; s.Redo++; } }
		public bool CanRedo() => ViewState.Of(_view).Redo > 0;
		public void DoRedoLastCommand() { ViewState s = ViewState.Of(_view); if (s.Redo > 0) { s.Redo--; s.Undo++; } }
		public void ClearUndoRedoList() { ViewState s = ViewState.Of(_view); s.Undo = s.Redo = 0; }
	}

	public class ZoomController
	{
		int _zoom = 100;
		bool _fit = true;
		public ZoomController(MonetView view) { }
		public void DoFitToWindow(bool lowQuality) { _fit = true; }
		public bool IsFitToWindow() => _fit;
		public void DoActualSize() { _zoom = 100; _fit = false; }
		public void DoZoomOnSelection() { _fit = false; }
		public void DoZoom(int percentage) { _zoom = percentage; _fit = false; }
		public int GetZoom() => _zoom;
	}
}
