// Stand-in for the engine's layer, page-navigation and dimension controllers: it keeps the layers, pages and page
// setup the shell sets on the view's document and answers from them; thumbnails are blank placeholders, nothing is drawn.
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
		// The document's layers, bottom layer first: a layer's LayerIndex is its place in this list, as is an object's Layer.
		List<LayerDesc> Layers => _view.Document.Kept.Layers;
		IEnumerable<MonetView.Item> Objects => MonetDocument.All(_view.Document.Kept);
		bool _editAll = true, _hiddenAfterFirstFace;
		public LayerController(MonetView view) { _view = view; }

		LayerDesc At(int index) => index >= 0 && index < Layers.Count ? Layers[index] : null;
		// A change of the layers drops from the selection what can no longer be selected (MonetView.Selectable).
		bool Changed() { for (int i = 0; i < Layers.Count; i++) Layers[i].LayerIndex = i; _view.Deselect(); ViewState.Edited(_view); return true; }

		public bool DoGetLayers(ref List<LayerDesc> layers)
		{
			layers = Layers.Select(l => new LayerDesc { LayerIndex = l.LayerIndex, LayerName = l.LayerName, IsCurrentLayer = l.IsCurrentLayer, Visible = l.Visible, Printable = l.Printable, Locked = l.Locked }).ToList();
			return true;
		}
		public bool DoGetEditAllLayers(ref bool editAll) { editAll = _editAll; return true; }
		public bool DoToggleEditAllLayers() { _editAll = !_editAll; _view.Deselect(); return true; }
		public bool DoAddLayer(string name)
		{
			foreach (LayerDesc l in Layers) l.IsCurrentLayer = false;
			Layers.Add(new LayerDesc { LayerName = name, Visible = true, Printable = true, IsCurrentLayer = true });
			return Changed();
		}
		public bool DoRemoveLayer(int index)
		{
			LayerDesc l = At(index);
			if (l == null || Layers.Count == 1) return false;
			Layers.Remove(l);
			// The layer's objects, on every page and in groups, go with it; the objects of the layers above keep theirs.
			_view.Document.Kept.Pages.ForEach(p => p.Items.RemoveAll(i => i.Layer == index));
			foreach (MonetView.Item g in Objects.Where(o => o.Members != null).ToList()) g.Members.RemoveAll(i => i.Layer == index);
			foreach (MonetView.Item i in Objects) if (i.Layer > index) i.Layer--;
			if (l.IsCurrentLayer) Layers[Math.Max(0, index - 1)].IsCurrentLayer = true;
			return Changed();
		}
		public bool DoRenameLayer(int index, string name) { LayerDesc l = At(index); if (l == null) return false; l.LayerName = name; return Changed(); }
		public bool DoChangeToLayer(int index) { if (At(index) == null) return false; foreach (LayerDesc l in Layers) l.IsCurrentLayer = l.LayerIndex == index; _view.Deselect(); return true; }
		public bool DoMoveBackwardOneLayer(int index) => Swap(index, index - 1);
		public bool DoMoveForwardOneLayer(int index) => Swap(index, index + 1);
		bool Swap(int a, int b)
		{
			if (At(a) == null || At(b) == null) return false;
			LayerDesc l = Layers[a]; Layers[a] = Layers[b]; Layers[b] = l;
			foreach (MonetView.Item i in Objects) i.Layer = i.Layer == a ? b : i.Layer == b ? a : i.Layer; // the objects go with their layers
			return Changed();
		}
		public bool DoToggleLayerLocked(int index) { LayerDesc l = At(index); if (l == null) return false; l.Locked = !l.Locked; return Changed(); }
		public bool DoToggleLayerPrintable(int index) { LayerDesc l = At(index); if (l == null) return false; l.Printable = !l.Printable; return Changed(); }
		public bool DoToggleLayerVisible(int index) { LayerDesc l = At(index); if (l == null) return false; l.Visible = !l.Visible; return Changed(); }
		public bool DoMoveToLayer(int index) => At(index) != null && _view.MoveSelection(l => index) && Changed();
		// Moving the selection needs a selection and a layer to move it to.
		public bool DoMoveSelectionUpOneLayer() => ViewState.Any(_view) && Layers.FindIndex(l => l.IsCurrentLayer) < Layers.Count - 1 && _view.MoveSelection(l => Math.Min(l + 1, Layers.Count - 1)) && Changed();
		public bool DoMoveSelectionDownOneLayer() => ViewState.Any(_view) && Layers.FindIndex(l => l.IsCurrentLayer) > 0 && _view.MoveSelection(l => Math.Max(l - 1, 0)) && Changed();
		public bool IsLayersAllHiddenAfterFirstFace() => _hiddenAfterFirstFace;
		public void MakeLayersVisibleAfterFirstFace(bool visible) { _hiddenAfterFirstFace = !visible; }
		public bool IsFaceLayersHidden(int face) => face > 0 && _hiddenAfterFirstFace;
	}

	// The cursor is the view's page shown; going to another page clears the selection.
	public class FaceNavigationController
	{
		const int MaxPages = 100;
		readonly MonetView _view;
		public FaceNavigationController(MonetView view) { _view = view; }

		// The document's pages, which the inserts and deletes made here change.
		int Pages => _view.Document.CanvasCount;

		public bool GetPageCount(ref int count) { count = Pages; return true; }
		public bool GetCursorPosition(ref int position) { position = _view.PageIndex; return true; }
		public void SetCursorPosition(int position) { if (position >= 0 && position < Pages && position != _view.PageIndex) _view.ShowPage(position); }
		public void DoNavGotoPage(int page) => SetCursorPosition(page);
		public bool CanAddCanvas() => Pages < MaxPages;
		public bool CanDeleteCanvas() => Pages > 1;
		// A new page goes after the shown one, with its size, and is shown.
		void Insert(MonetDocument.Page page)
		{
			if (!CanAddCanvas()) return;
			_view.Document.Kept.Pages.Insert(_view.PageIndex + 1, page);
			_view.ShowPage(_view.PageIndex + 1);
			ViewState.Edited(_view);
		}
		public void DoInsertBlankPage() => Insert(new MonetDocument.Page { Width = _view.Page.Width, Height = _view.Page.Height });
		// The copy's objects are new objects.
		public void DoDuplicateCurrentPage()
		{
			MonetDocument.Page copy = (MonetDocument.Page)MonetView.Copy(_view.Page);
			copy.Items.ForEach(_view.Document.AssignNewID);
			Insert(copy);
		}
		// The page goes with its objects; the page after it is shown, or the one before when it was the last.
		public void DoDeleteCurrentPage()
		{
			if (!CanDeleteCanvas()) return;
			_view.Document.Kept.Pages.RemoveAt(_view.PageIndex);
			_view.ShowPage(_view.PageIndex);
			ViewState.Edited(_view);
		}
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

	// The page setup is the document's (it starts from the layout's first page), its canvas the shown page's size; a new canvas
	// size is every page's. A preview tries the page setup dialogs' changes out on its own copy.
	public class DimensionsController
	{
		public static double MinimumFaceDimension => 0.5;
		readonly MonetView _view;
		FaceDimensions _tried;
		public DimensionsController(MonetView view) { _view = view; }

		FaceDimensions Setup
		{
			get
			{
				if (_tried != null) return _tried.Clone();
				FaceDimensions setup = _view.Document.Kept.Setup.Clone();
				setup.canvasProps.Width = _view.Page.Width;
				setup.canvasProps.Height = _view.Page.Height;
				return setup;
			}
		}
		void Apply(FaceDimensions setup)
		{
			if (_view.IsPreview) { _tried = setup; return; }
			_view.Document.Kept.Setup = setup;
			_view.Document.Kept.Pages.ForEach(p => { p.Width = setup.canvasProps.Width; p.Height = setup.canvasProps.Height; });
		}

		public static void GetMaximumDimension(ref double max) { max = 22; }
		public bool CanEditCanvasDimensions() => _view?.Document == null || _view.Document.DocType != PADocumentType.ToLabel;
		public void GetCanvasDimensions(ref CanvasDimensions dims) { dims = Setup.canvasProps; }
		public void GetFaceDimensions(ref FaceDimensions dims, bool current) { dims = Setup; }
		public void SetCanvasDimensions(CanvasDimensions dims, bool resizeObjects, bool update) { if (dims != null) { FaceDimensions setup = Setup; setup.canvasProps = dims.Clone(); Apply(setup); } }
		public void SetFaceDimensions(FaceDimensions dims, bool resizeObjects, bool update) { if (dims?.canvasProps != null) Apply(dims.Clone()); }
		public void DoEditDocDimensions(FaceDimensions face, CanvasDimensions canvas, bool resizeObjects)
		{
			SetFaceDimensions(face, resizeObjects, true);
			SetCanvasDimensions(canvas, resizeObjects, true);
			ViewState.Edited(_view);
		}
	}
}
