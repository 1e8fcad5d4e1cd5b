// Stand-in for the document engine's editing view (MonetEngine.MonetView); a plain stand-in, not the engine.
// A real WPF element that draws nothing; it owns its controllers, shows one page of its document (the objects inserted
// into it keep what the insert call was given), keeps a selection on that page, and raises the view events the engine
// raises, the selection's place and size among them. It takes and puts back the snapshots that undo and redo use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;
using MonetEngine.Controller;
using MonetFramework;

namespace MonetEngine
{
	public class MonetView : FrameworkElement
	{
		public delegate void ObjectSelectEventHandler(ObjectPropertyBase prop);
		public delegate void ObjectSelectionClearedEventHandler();
		public delegate void MultiObjectSelectedEventHandler();
		public delegate void ObjectDblClickEventHandler(object arg);
		public delegate void DropLibraryItemHandler(IList<AEXLAXLocation> locations);
		public delegate void DuplexAnimationHandler(DuplexAnimationInfo info);
		public delegate void EnvelopeAnimationHandler(EnvelopeAnimationInfo info);
		public delegate void CursorChangedHandler(MonetView view);
		public delegate void ZoomedEventHandler(int zoomFactor);
		public delegate void PositionReportHandler(Point point);
		public delegate void SelectionPositionReportHandler(Point? point);
		public delegate void SelectionSizeReportHandler(Size? size);
		public delegate void SkewAngleReportHandler(float angle);
		public delegate void RotationAngleReportHandler(float angle);
		public delegate void BodyTextLinkHandler(MonetView view, BodyTextLinkInfo info);
		public delegate void MonetViewLButtonDownEventHandler();
		public delegate void DisplayBufferUpdatedHandler();
		public delegate void OnViewCreatedDelegate(MonetView view);
		public delegate void OnViewDestoryedDelegate(MonetView view);

		public static event OnViewCreatedDelegate ViewCreated;
		public static event OnViewDestoryedDelegate ViewDestoryed;

		public event ObjectSelectEventHandler ObjectSelected;
		public event ObjectSelectionClearedEventHandler ObjectSelectionCleared;
		public event MultiObjectSelectedEventHandler MultiObjectSelected;
		public event ObjectDblClickEventHandler ObjectDblClicked;
		public event DropLibraryItemHandler LibraryItemDropped;
		public event DuplexAnimationHandler DuplexPrintingAnimation;
		public event EnvelopeAnimationHandler EnvelopePrintingAnimation;
		public event CursorChangedHandler CursorChanged;
		public event ZoomedEventHandler Zoomed;
		public event PositionReportHandler PositionReport;
		public event SelectionPositionReportHandler SelectionPositionReport;
		public event SelectionSizeReportHandler SelectionSizeReport;
		public event SkewAngleReportHandler SkewAngleReport;
		public event RotationAngleReportHandler RotationAngleReport;
		public event BodyTextLinkHandler BodyTextLinkChanging;
		public event MonetViewLButtonDownEventHandler LButtonDown;
		public event DisplayBufferUpdatedHandler DisplayBufferUpdated;

		// One object on the page: its ID and kind, its properties, the picture file it shows (a photo, a frame's photo),
		// a calendar's current cell and cell pictures (a file path, or a library picture's library link), a group's objects, its layer,
		// a text's alignment, its place and size on the page in inches.
		internal class Item
		{
			public SelectedObject Object;
			public ObjectPropertyBase Prop;
			public string File;
			public MonetCalendarCell Cell;
			public Dictionary<DateTime, string> CellPictures = new Dictionary<DateTime, string>();
			public List<Item> Members;
			public bool FlipHorz, FlipVert;
			public int Rotation, Skew, Layer;
			public HorzAlignment Horz;
			public VertAlignment Vert;
			public Color Face = Colors.Black, Outline = Colors.Black;
			public Rect Bounds;

			// A copy of every field, nested values included; the copy keeps the ID.
			public Item Copy() => (Item)MonetView.Copy(this);
		}

		private List<Item> _selection = new List<Item>();
		private int _page;
		private bool _cellSelected, _cellBefore;

		// Library items can be dropped on the view.
		static MonetView()
		{
			AllowDropProperty.OverrideMetadata(typeof(MonetView), new FrameworkPropertyMetadata(true));
		}

		internal MonetView(MonetDocument document)
		{
			Document = document;
			IsRawViewCreated = true;
		}

		internal void RaiseDuplexPrintingAnimation(DuplexAnimationInfo info) => DuplexPrintingAnimation?.Invoke(info);

		internal void RaiseEnvelopePrintingAnimation(EnvelopeAnimationInfo info) => EnvelopePrintingAnimation?.Invoke(info);

		public static MonetView CreateView(MonetDocument document, bool raiseViewCreatedEvent)
		{
			MonetView view = new MonetView(document);
			MonetApplication.Me.Views.Add(view);
			view.RedoUndoController.ClearUndoRedoList(); // the first snapshot: undo goes back as far as the document as it is now
			if (raiseViewCreatedEvent)
				ViewCreated?.Invoke(view);
			return view;
		}

		public MonetDocument Document { get; }

		public bool IsRawViewCreated { get; private set; }

		public ScrollViewer ScrollOwner { get; set; }

		// Several objects, a body text being edited, or the one selected object's kind.
		public SelectionType SelectionType
		{
			get { return _selection.Count > 1 ? SelectionType.MultipleSelected : _selection.Count == 0 ? SelectionType.None : BodyTextEditing ? SelectionType.TEXTBODYEDIT : _selection[0].Object.Type; }
		}

		public List<SelectedObject> GetSelection()
		{
			return _selection.Select(i => i.Object).ToList();
		}

		// A snapshot, as the engine hands out: what the caller sets on it reaches the object only through a controller.
		public ObjectPropertyBase GetObjectProp(string id)
		{
			return (ObjectPropertyBase)Copy(Items.FirstOrDefault(i => i.Object.ID == id)?.Prop);
		}

		// The page shown (the last one when pages were dropped): the view shows, selects and inserts on its objects only,
		// bottom first (the last shown object is the top one).
		internal int PageIndex => Math.Min(_page, Document.Kept.Pages.Count - 1);
		internal MonetDocument.Page Page => Document.Kept.Pages[PageIndex];
		internal List<Item> Items => Page.Items;
		internal Item SelectedItem => _selection.Count == 1 ? _selection[0] : null;
		internal List<Item> Selected => new List<Item>(_selection);
		// Objects of a hidden layer are not shown; a click and Select All take the shown objects of unlocked layers, only the
		// current layer's while "edit all layers" is off.
		internal IEnumerable<Item> Shown => Items.Where(i => !ViewState.Of(this).Hidden.Contains(i.Object.ID) && LayerOf(i).Visible);
		internal IEnumerable<Item> Selectable
		{
			get { bool all = true; LayerController.DoGetEditAllLayers(ref all); return Shown.Where(i => !LayerOf(i).Locked && (all || LayerOf(i).IsCurrentLayer)); }
		}
		private LayerDesc LayerOf(Item i) => Document.Kept.Layers.ElementAtOrDefault(i.Layer) ?? new LayerDesc { Visible = true };
		internal bool BodyTextEditing { get; set; }

		// The selected calendar's current cell, once a click on the selected calendar has picked it.
		internal MonetCalendarCell SelectedCell
		{
			get { return _cellSelected && _selection.Count == 1 ? _selection[0].Cell : null; }
			set { _cellSelected = value != null; }
		}

		// The view a controller works on: a preview's own view (not one of the application's views) works on the active view.
		internal static MonetView Working(MonetView view)
		{
			return view != null && !view.IsPreview ? view : MonetApplication.Me.ActiveView;
		}

		internal bool IsPreview => !MonetApplication.Me.Views.Contains(this);

		// The selected object; a preview's own view tries colours, effects and cell changes out on its own copy of the active
		// view's selected object, made when first asked for: the shell applies what the dialog settles on to the page itself.
		private Item _tried;
		internal Item Own => !IsPreview ? SelectedItem : _tried ?? (_tried = MonetApplication.Me.ActiveView?.SelectedItem?.Copy());

		// The new object goes on the current layer, in the middle of the page, and becomes the selection, as the engine does;
		// what the caller sets up on it (after its ID is given) is part of the edit.
		internal Item Add(SelectionType type, ObjectPropertyBase prop, string file = null, int at = -1, Action<Item> setUp = null)
		{
			Item item = new Item { Object = new SelectedObject { Type = type }, Prop = prop, File = file, Layer = CurrentLayer, Bounds = Page.Middle };
			Document.AssignNewID(item);
			setUp?.Invoke(item);
			Items.Insert(at < 0 ? Items.Count : at, item);
			Select(new[] { item });
			ViewState.Edited(this);
			return item;
		}

		internal int CurrentLayer => Document.Kept.Layers.FindIndex(l => l.IsCurrentLayer);

		// Copies (pasted or duplicated objects) are added as new objects on the current layer and selected together.
		internal void AddCopies(IEnumerable<Item> items)
		{
			List<Item> copies = items.Select(i => i.Copy()).ToList();
			copies.ForEach(c => { Document.AssignNewID(c); c.Layer = CurrentLayer; });
			Items.AddRange(copies);
			Select(copies);
			ViewState.Edited(this);
		}

		// The members a value keeps: its public fields (an object's, a page's) and its public writable properties.
		internal static IEnumerable<MemberInfo> Members(Type t) => t.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
			.Concat(t.GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0));
		internal static Type TypeOf(MemberInfo m) => (m as FieldInfo)?.FieldType ?? ((PropertyInfo)m).PropertyType;
		internal static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
		internal static void Set(MemberInfo m, object o, object value)
		{
			if (m is FieldInfo f)
				f.SetValue(o, value);
			else
				((PropertyInfo)m).SetValue(o, value);
		}

		// A copy of the kept members, nested ones included.
		internal static object Copy(object o)
		{
			if (o == null || o is string || o.GetType().IsValueType)
				return o;
			if (o is Array array)
			{
				Array c = (Array)array.Clone();
				for (int i = 0; i < c.Length; i++)
					c.SetValue(Copy(array.GetValue(i)), i);
				return c;
			}
			object copy = Activator.CreateInstance(o.GetType());
			if (o is IDictionary dictionary)
				foreach (DictionaryEntry e in dictionary)
					((IDictionary)copy).Add(Copy(e.Key), Copy(e.Value));
			else if (o is IList list)
				foreach (object e in list)
					((IList)copy).Add(Copy(e));
			else
				foreach (MemberInfo m in Members(o.GetType()))
					Set(m, copy, Copy(Get(m, o)));
			return copy;
		}

		// Puts a new object in the old one's place, layer and bounds, and selects it.
		internal void Replace(Item old, SelectionType type, ObjectPropertyBase prop, string file)
		{
			int at = Items.IndexOf(old);
			Items.Remove(old);
			Add(type, prop, file, at, i => { i.Layer = old.Layer; i.Bounds = old.Bounds; });
		}

		// Puts the selected objects on the layer the function gives (from each one's layer); true when a layer changed, and
		// the caller then records the edit.
		internal bool MoveSelection(Func<int, int> layer)
		{
			List<Item> moved = _selection.Where(i => layer(i.Layer) != i.Layer).ToList();
			moved.ForEach(i => i.Layer = layer(i.Layer));
			return moved.Count > 0;
		}

		internal void Remove(IEnumerable<Item> items)
		{
			List<Item> gone = items.ToList();
			if (gone.Count == 0)
				return;
			Items.RemoveAll(gone.Contains);
			Select(_selection.Except(gone));
			ViewState.Edited(this);
		}

		// Drops from the selection the objects that can no longer be selected.
		internal void Deselect()
		{
			if (_selection.Any(i => !Selectable.Contains(i)))
				Select(_selection.Where(Selectable.Contains));
		}

		// Sets the selection and raises what the engine raises for it, its place and size last.
		internal void Select(IEnumerable<Item> items)
		{
			_selection = items.ToList();
			_cellSelected = false;
			BodyTextEditing = false;
			if (_selection.Count == 0)
				ObjectSelectionCleared?.Invoke();
			else if (_selection.Count == 1)
				ObjectSelected?.Invoke(_selection[0].Prop);
			else
				MultiObjectSelected?.Invoke();
			Rect? bounds = SelectionBounds;
			SelectionPositionReport?.Invoke(bounds?.TopLeft);
			SelectionSizeReport?.Invoke(bounds?.Size);
		}

		// The box around the selected objects' bounds, in inches; null when nothing is selected.
		internal Rect? SelectionBounds => _selection.Count == 0 ? (Rect?)null : _selection.Select(i => i.Bounds).Aggregate(Rect.Union);

		// Shows a page, with nothing selected.
		internal void ShowPage(int page)
		{
			_page = page;
			Select(new Item[0]);
		}

		// What undo and redo put back: the document's content, the hidden objects, the page shown and the selection.
		internal class Snapshot
		{
			public MonetDocument.Content Content;
			public string[] Hidden, Selected;
			public int Page;
		}

		internal Snapshot TakeSnapshot()
		{
			MonetDocument.Content content = Document.Kept.Copy();
			MonetDocument.GiveCells(content); // a calendar insert sets the current cell once the calendar is added
			return new Snapshot { Content = content, Hidden = ViewState.Of(this).Hidden.ToArray(), Page = PageIndex, Selected = _selection.Select(i => i.Object.ID).ToArray() };
		}

		// Puts a snapshot back and shows the page given; selecting what was selected raises the selection events, so the
		// toolbars read the objects afresh.
		internal void Restore(Snapshot snapshot, int page)
		{
			Document.Kept = snapshot.Content.Copy();
			HashSet<string> hidden = ViewState.Of(this).Hidden;
			hidden.Clear();
			hidden.UnionWith(snapshot.Hidden);
			_page = page;
			Select(Selectable.Where(i => snapshot.Selected.Contains(i.Object.ID)));
		}

		// Shows the content that the document's Revert put back: the same page, nothing hidden or selected, nothing to undo.
		internal void Reverted()
		{
			ViewState.Of(this).Hidden.Clear();
			ShowPage(PageIndex);
			RedoUndoController.ClearUndoRedoList();
		}

		internal void RaiseZoomed(int zoom)
		{
			Zoomed?.Invoke(zoom);
		}

		internal void ReportAngle(bool skew, float angle)
		{
			if (skew)
				SkewAngleReport?.Invoke(angle);
			else
				RotationAngleReport?.Invoke(angle);
		}

		// A copy in a new temporary file, for a picture whose file the caller deletes or edits.
		internal static string KeepCopy(string path, string extension = null)
		{
			string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (extension ?? Path.GetExtension(path)));
			System.IO.File.Copy(path, copy);
			return copy;
		}

		// An archive entry's file: entry n (from 1) of the zip file X.aex, as AexProcessor reads it, extracted to a new
		// temporary file with the item's extension; else the item's file in a plain folder X (the online edition's unpacked
		// copies, the bonus pane's folders).
		internal static string EntryFile(AEXLAXLocation location)
		{
			if (location == null || string.IsNullOrEmpty(location.Path))
				return null;
			string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(location.Name));
			if (AexReader.AexProcessor.ExtractImage(location.Path, location.Index, copy))
				return copy;
			string unpacked = Path.Combine(location.Path.Replace(".aex", ""), location.Name ?? "");
			return System.IO.File.Exists(unpacked) ? unpacked : null;
		}

		public bool PanToolSelected
		{
			set
			{
				Cursor = value ? Cursors.Hand : null;
				CursorChanged?.Invoke(this);
			}
		}

		// The stand-in draws no workspace, so it keeps no colours.
		public void SetWorkspaceRadialGradient(Color start, Color end)
		{
		}

		public void DisableWindow()
		{
			IsEnabled = false;
		}

		// Deactivates and unregisters the view, then closes its document and raises ViewDestoryed when asked to.
		public void Destory(bool closeDocument, bool raiseViewDestoryedEvent)
		{
			if (MonetApplication.Me.ActiveView == this)
				MonetApplication.Me.ActiveView = null;
			MonetApplication.Me.Views.Remove(this);
			IsRawViewCreated = false;
			if (closeDocument)
				Document.Close();
			if (raiseViewDestoryedEvent)
				ViewDestoryed?.Invoke(this);
		}

		// Draws nothing, but the whole area takes the mouse.
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			return new Rect(RenderSize).Contains(hitTestParameters.HitPoint) ? new PointHitTestResult(this, hitTestParameters.HitPoint) : null;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			DisplayBufferUpdated?.Invoke();
		}

		// The stand-in places nothing, so a click lands on the top object it can select and selects it (nothing to select clears);
		// a click on a selected calendar picks its current cell. A double click on the selected object raises
		// ObjectDblClicked with its properties; on a calendar whose cell a click had picked before, with a snapshot of the
		// cell's (as GetCalendarCellProperties gives).
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			LButtonDown?.Invoke();
			Item top = Selectable.LastOrDefault();
			if (e.ClickCount == 2 && _selection.Count == 1)
			{
				BodyTextEditing |= _selection[0].Prop is BodyText; // a double click on a body text starts editing it
				ObjectDblClicked?.Invoke(_cellBefore && SelectedCell != null ? Copy(SelectedCell) : Copy(_selection[0].Prop));
			}
			else if (e.ClickCount == 2)
				return;
			else if (top != null && top.Cell != null && _selection.Count == 1 && _selection[0] == top)
			{
				_cellBefore = _cellSelected;
				_cellSelected = true;
			}
			else
			{
				_cellBefore = false;
				Select(top == null ? new Item[0] : new[] { top });
			}
		}

		// A drop of library items (ListBoxDragDropHelper's list: a marker, then path, index and name per item).
		protected override void OnDrop(DragEventArgs e)
		{
			base.OnDrop(e);
			string[] data = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (data == null || data.Length < 4 || data[0] != "@@AEXLAXLocation")
				return;
			List<AEXLAXLocation> locations = new List<AEXLAXLocation>();
			for (int i = 1; i + 2 < data.Length; i += 3)
				locations.Add(new AEXLAXLocation { Path = data[i], Index = int.TryParse(data[i + 1], out int n) ? n : 0, Name = data[i + 2] });
			e.Handled = true;
			LibraryItemDropped?.Invoke(locations);
		}

		// Reports the mouse position in page inches: the page lies at the view's top left at the zoom (as ZoomController fits it).
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point p = e.GetPosition(this);
			double scale = 96 * ZoomController.GetZoom() / 100.0;
			PositionReport?.Invoke(new Point(p.X / scale, p.Y / scale));
		}

		private ObjectController _objectController;
		public ObjectController ObjectController => _objectController ?? (_objectController = new ObjectController(this));
		private ObjectAlignController _objectAlignController;
		public ObjectAlignController ObjectAlignController => _objectAlignController ?? (_objectAlignController = new ObjectAlignController(this));
		private ObjectZOrderController _objectZOrderController;
		public ObjectZOrderController ObjectZOrderController => _objectZOrderController ?? (_objectZOrderController = new ObjectZOrderController(this));
		private ObjectGroupController _objectGroupController;
		public ObjectGroupController ObjectGroupController => _objectGroupController ?? (_objectGroupController = new ObjectGroupController(this));
		private PhotoFrameController _photoFrameController;
		public PhotoFrameController PhotoFrameController => _photoFrameController ?? (_photoFrameController = new PhotoFrameController(this));
		private PhotoGraphicController _photoGraphicController;
		public PhotoGraphicController PhotoGraphicController => _photoGraphicController ?? (_photoGraphicController = new PhotoGraphicController(this));
		private ZoomController _zoomController;
		public ZoomController ZoomController => _zoomController ?? (_zoomController = new ZoomController(this));
		private DimensionsController _dimensionsController;
		public DimensionsController DimensionsController => _dimensionsController ?? (_dimensionsController = new DimensionsController(this));
		private RedoUndoController _redoUndoController;
		public RedoUndoController RedoUndoController => _redoUndoController ?? (_redoUndoController = new RedoUndoController(this));
		private UserPreferenceController _userPreferenceController;
		public UserPreferenceController UserPreferenceController => _userPreferenceController ?? (_userPreferenceController = new UserPreferenceController(this));
		private InsertController _insertController;
		public InsertController InsertController => _insertController ?? (_insertController = new InsertController(this));
		private TextController _textController;
		public TextController TextController => _textController ?? (_textController = new TextController(this));
		private CustomizeSpecialEffectController _customizeSpecialEffectController;
		public CustomizeSpecialEffectController CustomizeSpecialEffectController => _customizeSpecialEffectController ?? (_customizeSpecialEffectController = new CustomizeSpecialEffectController(this));
		private CustomizeColorController _customizeColorController;
		public CustomizeColorController CustomizeColorController => _customizeColorController ?? (_customizeColorController = new CustomizeColorController(this));
		private ColorEffectController _colorEffectController;
		public ColorEffectController ColorEffectController => _colorEffectController ?? (_colorEffectController = new ColorEffectController(this));
		private MailMergeController _mailMergeController;
		public MailMergeController MailMergeController => _mailMergeController ?? (_mailMergeController = new MailMergeController(this));
		private CalendarController _calendarController;
		public CalendarController CalendarController => _calendarController ?? (_calendarController = new CalendarController(this));
		private SpellCheckController _spellCheckController;
		public SpellCheckController SpellCheckController => _spellCheckController ?? (_spellCheckController = new SpellCheckController(this));
		private ShapeEffectController _shapeEffectController;
		public ShapeEffectController ShapeEffectController => _shapeEffectController ?? (_shapeEffectController = new ShapeEffectController(this));
		private LayerController _layerController;
		public LayerController LayerController => _layerController ?? (_layerController = new LayerController(this));
		private ClipboardController _clipboardController;
		public ClipboardController ClipboardController => _clipboardController ?? (_clipboardController = new ClipboardController(this));
		private FaceNavigationController _faceNavigationController;
		public FaceNavigationController FaceNavigationController => _faceNavigationController ?? (_faceNavigationController = new FaceNavigationController(this));
		private TabStopsController _tabStopsController;
		public TabStopsController TabStopsController => _tabStopsController ?? (_tabStopsController = new TabStopsController(this));
		private EcardController _ecardController;
		public EcardController EcardController => _ecardController ?? (_ecardController = new EcardController(this));
	}
}
