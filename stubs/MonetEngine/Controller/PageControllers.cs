// Stand-in for the engine's layer, page-navigation and dimension controllers: it keeps the layers, pages and
// sizes the shell sets and answers from them; thumbnails are blank placeholders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MonetData.Enum;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class LayerController
	{
		readonly MonetView _view;
		// Bottom layer first: a layer's LayerIndex is its place in this list.
		readonly List<LayerDesc> _layers = new List<LayerDesc> { new LayerDesc { LayerName = "Layer 1", Visible = true, Printable = true, IsCurrentLayer = true } };
		bool _editAll = true, _hiddenAfterFirstFace;
		public LayerController(MonetView view) { _view = view; }

		LayerDesc At(int index) => index >= 0 && index < _layers.Count ? _layers[index] : null;
		bool Changed() { for (int i = 0; i < _layers.Count; i++) _layers[i].LayerIndex = i; ViewState.Edited(_view); return true; }

		public bool DoGetLayers(ref List<LayerDesc> layers)
		{
			layers = _layers.Select(l => new LayerDesc { LayerIndex = l.LayerIndex, LayerName = l.LayerName, IsCurrentLayer = l.IsCurrentLayer, Visible = l.Visible, Printable = l.Printable, Locked = l.Locked }).ToList();
			return true;
		}
		public bool DoGetEditAllLayers(ref bool editAll) { editAll = _editAll; return true; }
		public bool DoToggleEditAllLayers() { _editAll = !_editAll; return true; }
		public bool DoAddLayer(string name)
		{
			foreach (LayerDesc l in _layers) l.IsCurrentLayer = false;
			_layers.Add(new LayerDesc { LayerName = name, Visible = true, Printable = true, IsCurrentLayer = true });
			return Changed();
		}
		public bool DoRemoveLayer(int index)
		{
			LayerDesc l = At(index);
			if (l == null || _layers.Count == 1) return false;
			_layers.Remove(l);
			if (l.IsCurrentLayer) _layers[Math.Max(0, index - 1)].IsCurrentLayer = true;
			return Changed();
		}
		public bool DoRenameLayer(int index, string name) { LayerDesc l = At(index); if (l == null) return false; l.LayerName = name; return Changed(); }
		public bool DoChangeToLayer(int index) { if (At(index) == null) return false; foreach (LayerDesc l in _layers) l.IsCurrentLayer = l.LayerIndex == index; return true; }
		public bool DoMoveBackwardOneLayer(int index) => Swap(index, index - 1);
		public bool DoMoveForwardOneLayer(int index) => Swap(index, index + 1);
		bool Swap(int a, int b)
		{
			if (At(a) == null || At(b) == null) return false;
			LayerDesc l = _layers[a]; _layers[a] = _layers[b]; _layers[b] = l;
			return Changed();
		}
		public bool DoToggleLayerLocked(int index) { LayerDesc l = At(index); if (l == null) return false; l.Locked = !l.Locked; return Changed(); }
		public bool DoToggleLayerPrintable(int index) { LayerDesc l = At(index); if (l == null) return false; l.Printable = !l.Printable; return Changed(); }
		public bool DoToggleLayerVisible(int index) { LayerDesc l = At(index); if (l == null) return false; l.Visible = !l.Visible; return Changed(); }
		public bool DoMoveToLayer(int index) => At(index) != null && _view.MoveSelection(l => index) && Changed();
		// Moving the selection needs a selection and a layer to move it to.
		public bool DoMoveSelectionUpOneLayer() => ViewState.Any(_view) && _layers.FindIndex(l => l.IsCurrentLayer) < _layers.Count - 1 && _view.MoveSelection(l => Math.Min(l + 1, _layers.Count - 1)) && Changed();
		public bool DoMoveSelectionDownOneLayer() => ViewState.Any(_view) && _layers.FindIndex(l => l.IsCurrentLayer) > 0 && _view.MoveSelection(l => Math.Max(l - 1, 0)) && Changed();
		public bool IsLayersAllHiddenAfterFirstFace() => _hiddenAfterFirstFace;
		public void MakeLayersVisibleAfterFirstFace(bool visible) { _hiddenAfterFirstFace = !visible; }
		public bool IsFaceLayersHidden(int face) => face > 0 && _hiddenAfterFirstFace;
	}

	public class FaceNavigationController
	{
		const int MaxPages = 100;
		readonly MonetView _view;
		int _cursor;
		public FaceNavigationController(MonetView view) { _view = view; }

		// The document's page count, which the inserts and deletes made here change.
		int Pages { get => _view.Document.CanvasCount; set => _view.Document.CanvasCount = value; }

		public bool GetPageCount(ref int count) { count = Pages; return true; }
		public bool GetCursorPosition(ref int position) { position = _cursor = Math.Min(_cursor, Pages - 1); return true; } // a revert can drop pages
		public void SetCursorPosition(int position) { if (position >= 0 && position < Pages) _cursor = position; }
		public void DoNavGotoPage(int page) => SetCursorPosition(page);
		public bool CanAddCanvas() => Pages < MaxPages;
		public bool CanDeleteCanvas() => Pages > 1;
		public void DoInsertBlankPage() { if (CanAddCanvas()) { Pages++; _cursor++; ViewState.Edited(_view); } }
		public void DoDuplicateCurrentPage() => DoInsertBlankPage();
		public void DoDeleteCurrentPage() { if (CanDeleteCanvas()) { Pages--; _cursor = Math.Min(_cursor, Pages - 1); ViewState.Edited(_view); } }
		public bool GetNavigationData(FaceNavigation nav)
		{
			nav.PageInfoList = Enumerable.Range(0, Pages).Select(i => new NavigationPageInfo { Position = i }).ToList();
			nav.MinPageNumberToAdd = 1;
			nav.MaxPageNumberToAdd = MaxPages - Pages;
			return true;
		}
		// The engine renders the page here; the stand-in hands back a blank white image of the asked size.
		public bool GetPageThumbnail(int index, ref string faceName, ref ImageSource thumbnail, int width, int height)
		{
			if (index < 0 || index >= Pages) return false;
			faceName = (index + 1).ToString();
			int w = Math.Max(1, width), h = Math.Max(1, height);
			thumbnail = BitmapSource.Create(w, h, 96, 96, PixelFormats.Bgra32, null, Enumerable.Repeat((byte)255, w * h * 4).ToArray(), w * 4);
			return true;
		}
	}

	public class DimensionsController
	{
		public static double MinimumFaceDimension => 0.5;
		readonly MonetView _view;
		CanvasDimensions _canvas = new CanvasDimensions { Width = 8.5, Height = 11 };
		FaceDimensions _face = new FaceDimensions { ItemsAcross = 1, ItemsDown = 1, ItemWidth = 8.5, ItemHeight = 11, RegularFaces = true, DocumentWasEditable = true };
		public DimensionsController(MonetView view) { _view = view; _face.canvasProps = _canvas.Clone(); }

		public static void GetMaximumDimension(ref double max) { max = 22; }
		public bool CanEditCanvasDimensions() => _view?.Document == null || _view.Document.DocType != PADocumentType.ToLabel;
		public void GetCanvasDimensions(ref CanvasDimensions dims) { dims = _canvas.Clone(); }
		public void GetFaceDimensions(ref FaceDimensions dims, bool current) { dims = _face.Clone(); }
		public void SetCanvasDimensions(CanvasDimensions dims, bool resizeObjects, bool update) { if (dims != null) _canvas = dims.Clone(); }
		public void SetFaceDimensions(FaceDimensions dims, bool resizeObjects, bool update) { if (dims != null) _face = dims.Clone(); }
		public void DoEditDocDimensions(FaceDimensions face, CanvasDimensions canvas, bool resizeObjects)
		{
			SetFaceDimensions(face, resizeObjects, true);
			SetCanvasDimensions(canvas, resizeObjects, true);
			ViewState.Edited(_view);
		}
	}
}
