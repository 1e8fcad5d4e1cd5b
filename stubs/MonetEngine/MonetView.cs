// Stand-in for the document engine's editing view (MonetEngine.MonetView); a plain stand-in, not the engine.
// A real WPF element that draws nothing; it owns its controllers and raises the view events.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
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

		private Color _workspaceStart, _workspaceEnd;

		internal MonetView(MonetDocument document)
		{
			Document = document;
			IsRawViewCreated = true;
			// The right-click menu belongs to the registered context-menu manager; the stand-in keeps an empty, disabled one.
			ContextMenu = new ContextMenu();
			ContextMenuService.SetIsEnabled(this, false);
		}

		internal void RaiseDuplexPrintingAnimation(DuplexAnimationInfo info) => DuplexPrintingAnimation?.Invoke(info);

		internal void RaiseEnvelopePrintingAnimation(EnvelopeAnimationInfo info) => EnvelopePrintingAnimation?.Invoke(info);

		public static MonetView CreateView(MonetDocument document, bool raiseViewCreatedEvent)
		{
			MonetView view = new MonetView(document);
			MonetApplication.Me.Views.Add(view);
			if (raiseViewCreatedEvent)
				ViewCreated?.Invoke(view);
			return view;
		}

		public MonetDocument Document { get; }

		public bool IsRawViewCreated { get; private set; }

		public ScrollViewer ScrollOwner { get; set; }

		// The stand-in view holds no objects, so nothing is ever selected.
		public SelectionType SelectionType
		{
			get { return SelectionType.None; }
		}

		public List<SelectedObject> GetSelection()
		{
			return new List<SelectedObject>();
		}

		public ObjectPropertyBase GetObjectProp(string id)
		{
			return null;
		}

		public bool PanToolSelected
		{
			set
			{
				Cursor = value ? Cursors.Hand : null;
				CursorChanged?.Invoke(this);
			}
		}

		// Kept only: the stand-in draws no workspace.
		public void SetWorkspaceRadialGradient(Color start, Color end)
		{
			_workspaceStart = start;
			_workspaceEnd = end;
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

		// A click finds no object under the mouse, so it clears the selection.
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			LButtonDown?.Invoke();
			ObjectSelectionCleared?.Invoke();
		}

		// Reports the mouse position in inches.
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point p = e.GetPosition(this);
			PositionReport?.Invoke(new Point(p.X / 96, p.Y / 96));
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
