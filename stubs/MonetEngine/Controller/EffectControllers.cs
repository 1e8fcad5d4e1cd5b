// Stand-in for the engine's shape, colour, special-effect and photo controllers: it keeps the effects and colours
// the shell applies (on the selected object where its properties hold them) and answers from them; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.ObjectProperty.PropertyStruct;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public class ShapeEffectController
	{
		readonly MonetView _view;
		public ShapeEffectController(MonetView view) { _view = view; }

		ShapeVariantion Shape => (ViewState.Target(_view) as TitleText)?.ShapeVariantion ?? (ViewState.Target(_view) as ShapeEffect)?.ShapeVariantion;
		void Edit() => ViewState.Edited(_view);

		// The frames and effects the engine offers, in the order the toolbars give them their icons.
		public static void GetShapeFrames(ref List<ShapeFrameDesc> list) { list = Enumerable.Range(0, 3).Select(i => new ShapeFrameDesc { ID = i }).ToList(); }
		public static void Get2DEffects(ref List<ShapeEffectDesc2D> list) { list = Enumerable.Range(0, 33).Select(i => new ShapeEffectDesc2D { ID = i.ToString() }).ToList(); }
		public static void Get3DEffects(ref List<ShapeEffectDesc3D> list) { list = Enumerable.Range(0, 33).Select(i => new ShapeEffectDesc3D(i.ToString(), i.ToString(), i, 0, 0, 0, 0)).ToList(); }

		public bool CanSetFlipVert() => ViewState.Target(_view) != null;
		public bool CanSetFlipHorz() => ViewState.Target(_view) != null;
		public void DoToggleFlipVert() { if (CanSetFlipVert()) Edit(); }
		public void DoToggleFlipHorz() { if (CanSetFlipHorz()) Edit(); }
		public void DoSetFlipVert(bool flip) { if (CanSetFlipVert()) Edit(); }
		public void DoSetFlipHorz(bool flip) { if (CanSetFlipHorz()) Edit(); }
		public bool CanSetRotation() => ViewState.Target(_view) != null;
		public void DoSetRotation(int angle) { if (CanSetRotation()) Edit(); }
		public bool CanSetSkew() => ViewState.Target(_view) != null;
		public void DoSetSkew(int angle) { if (CanSetSkew()) Edit(); }
		public bool CanSetCutOut() => ViewState.Target(_view) != null;
		public void DoSetCutOut(bool cutOut) { if (CanSetCutOut()) Edit(); }
		public bool CanSetKeepInFrame() => ViewState.Target(_view) != null;
		public void DoSetKeepInFrame(bool keep) { if (CanSetKeepInFrame()) Edit(); }
		public void DoApplyShapeFrame(int id) { ShapeVariantion s = Shape; if (s != null) { s.FrameShape = id; Edit(); } }
		public bool CanApply2DEffect() => Shape != null;
		public void DoApply2DEffect(ShapeEffectDesc2D desc) { if (CanApply2DEffect()) Edit(); }
		public bool CanApply3DEffect() => Shape != null;
		public void DoApply3DEffect(ShapeEffectDesc3D desc) { if (CanApply3DEffect()) Edit(); }
		public bool CanSetOutlineThickness() => Shape != null;
		public void DoSetOutlineThickness(int thickness) { ShapeVariantion s = Shape; if (s != null) { s.OutlineThickness = thickness; Edit(); } }
	}

	public class ColorEffectController
	{
		readonly MonetView _view;
		public ColorEffectController(MonetView view) { _view = view; }

		// The selected object's colour effect, made when it has none yet.
		ColorEffect Effect
		{
			get
			{
				object p = ViewState.Target(_view);
				ColorEffect e = (p as TitleText)?.ColorEffect ?? (p as ShapeEffect)?.ColorEffect ?? (p as BodyText)?.ColorEffect ?? (p as VectorGraphic)?.ColorEffect;
				if (e == null && p != null)
				{
					e = new ColorEffect();
					if (p is TitleText t) t.ColorEffect = e; else if (p is ShapeEffect s) s.ColorEffect = e; else if (p is BodyText b) b.ColorEffect = e; else if (p is VectorGraphic v) v.ColorEffect = e; else e = null;
				}
				return e;
			}
		}
		bool Edit() { ViewState.Edited(_view); return true; }

		public bool CanDoColorEffect() { object p = ViewState.Target(_view); return p is TitleText || p is ShapeEffect || p is BodyText || p is VectorGraphic; }
		public void DoSetColorEffect(string id) { ColorEffect e = Effect; if (e != null) { e.ColorEffectID = id; Edit(); } }
		public bool DoSetFillBackground(bool fill) { ColorEffect e = Effect; if (e == null) return false; e.IsFillBackground = fill; return Edit(); }
		public bool DoSetReverseColors(bool reverse) => CanDoColorEffect() && Edit();
		public bool DoSetColorLightness(int lightness) => CanDoColorEffect() && Edit();
	}

	public class CustomizeColorController
	{
		readonly MonetView _view;
		Color _face = Colors.Black, _outline = Colors.Black;
		readonly List<CustomColorSurfaceDesc> _surfaces = new List<CustomColorSurfaceDesc>(); // when nothing is selected
		public CustomizeColorController(MonetView view) { _view = view; }

		ObjectPropertyBase Target => ViewState.Target(_view);
		List<CustomColorSurfaceDesc> Surfaces
		{
			get
			{
				object p = Target;
				return (p as TitleText)?.CustomColorSurfaceList ?? (p as ShapeEffect)?.CustomColorSurfaceList ?? (p as BodyText)?.CustomColorSurfaceList ?? (p as VectorGraphic)?.CustomColorSurfaceList ?? _surfaces;
			}
		}
		void Edit() => ViewState.Edited(_view);

		public bool CanApplyCustomColor() => Target != null;
		public bool CanApplyCustomColorFace() => Target != null;
		public bool CanApplyCustomColorFaceOutline() => Target != null;
		public void ApplyCustomColorFace(Color color, bool undo) { _face = color; if (undo) Edit(); }
		public void ApplyCustomColorFaceOutline(Color color, bool undo) { _outline = color; if (undo) Edit(); }
		public void GetCustomColorFace(ref Color color) { color = _face; }
		public void GetCustomColorFaceOutline(ref Color color) { color = _outline; }
		public void LoadCustomColorSurfaceList(ref List<CustomColorSurfaceDesc> list) { list = Surfaces.Select(s => new CustomColorSurfaceDesc { SurfaceColor = s.SurfaceColor }).ToList(); }
		public void ApplyCustomColorEffect(List<CustomColorSurfaceDesc> list)
		{
			if (list == null) return;
			List<CustomColorSurfaceDesc> s = Surfaces, copy = list.Select(d => new CustomColorSurfaceDesc { SurfaceColor = d.SurfaceColor }).ToList();
			s.Clear(); s.AddRange(copy); Edit();
		}
		public void ApplyCustomColorSurface(CustomColorSurfaceDesc desc) { if (desc != null) { Surfaces.Add(new CustomColorSurfaceDesc { SurfaceColor = desc.SurfaceColor }); Edit(); } }
		// Blend runs the colours evenly from the first surface's to the last's.
		public void DoCustomColorBlend()
		{
			List<CustomColorSurfaceDesc> s = Surfaces;
			for (int i = 1; i < s.Count - 1; i++)
			{
				Color a = s[0].SurfaceColor, b = s[s.Count - 1].SurfaceColor;
				float t = (float)i / (s.Count - 1);
				s[i].SurfaceColor = Color.Add(Color.Multiply(a, 1 - t), Color.Multiply(b, t));
			}
			Edit();
		}
		public void DoCustomColorReverse() { Surfaces.Reverse(); Edit(); }
		public void DoCustomColorRotate() { List<CustomColorSurfaceDesc> s = Surfaces; if (s.Count > 1) { CustomColorSurfaceDesc l = s[s.Count - 1]; s.RemoveAt(s.Count - 1); s.Insert(0, l); } Edit(); }
		public void DoCustomColorInvert() { foreach (CustomColorSurfaceDesc d in Surfaces) { Color c = d.SurfaceColor; d.SurfaceColor = Color.FromArgb(c.A, (byte)(255 - c.R), (byte)(255 - c.G), (byte)(255 - c.B)); } Edit(); }
	}

	public class CustomizeSpecialEffectController
	{
		readonly MonetView _view;
		public CustomizeSpecialEffectController(MonetView view) { _view = view; }

		static List<CustomSpecialEffectVarDesc> Steps(int count) => Enumerable.Range(0, count).Select(i => new CustomSpecialEffectVarDesc { IdentifyID = i }).ToList();
		static void From(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d)
		{
			if (e == null) return;
			a.IdentifyID = e.VariantZero; b.IdentifyID = e.VariantOne; c.IdentifyID = e.VariantTwo; d.IdentifyID = e.VariantThree;
		}
		void Apply(string kind, CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d)
			=> ApplyCustomSpecialEffectData(new CustomSpecialEffect { SpecialFxID = kind, VariantZero = a?.IdentifyID ?? 0, VariantOne = b?.IdentifyID ?? 0, VariantTwo = c?.IdentifyID ?? 0, VariantThree = d?.IdentifyID ?? 0 });

		public bool CanApplyCustomSpecialEffect() => ViewState.Target(_view) is TitleText || ViewState.Target(_view) is ShapeEffect;
		public void LoadCustomSpecialEffectData(ref CustomSpecialEffect effect)
		{
			object p = ViewState.Target(_view);
			CustomSpecialEffect kept = (p as TitleText)?.CustomSpecialEffect ?? (p as ShapeEffect)?.CustomSpecialEffect;
			if (kept != null) effect = kept;
		}
		public void ApplyCustomSpecialEffectData(CustomSpecialEffect effect)
		{
			object p = ViewState.Target(_view);
			if (p is TitleText t) t.CustomSpecialEffect = effect; else if (p is ShapeEffect s) s.CustomSpecialEffect = effect; else return;
			ViewState.Edited(_view);
		}

		// The steps the special-effect panes offer (as many as their sliders and dials have).
		public static void GetCustomSpecialEffectZoomTypes(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectZoomSegments(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectZoomDirections(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(8); }
		public static void GetCustomSpecialEffectZoomDepths(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectLayerTypes(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(5); }
		public static void GetCustomSpecialEffectLayers(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectLayerDirections(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(8); }
		public static void GetCustomSpecialEffectLayerDepths(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectMultiColors(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectShadowTypes(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(2); }
		public static void GetCustomSpecialEffectShadowShades(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectShadowOClocks(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(12); }
		public static void GetCustomSpecialEffectShadowLengths(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectBlockTypes(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(5); }
		public static void GetCustomSpecialEffectBlockShades(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectBlockDirections(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(8); }
		public static void GetCustomSpecialEffectBlockDepths(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectStrataTypes(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(3); }
		public static void GetCustomSpecialEffectStratas(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(4); }
		public static void GetCustomSpecialEffectStrataLetterStyles(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(2); }
		public static void GetCustomSpecialEffectStrataDirectionStyles(ref List<CustomSpecialEffectVarDesc> list) { list = Steps(2); }

		public void ApplyCustomSpecialEffectZoom(CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d) => Apply("Zoom", a, b, c, d);
		public void ApplyCustomSpecialEffectLayer(CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d) => Apply("Layer", a, b, c, d);
		public void ApplyCustomSpecialEffectMultiColor(CustomSpecialEffectVarDesc a) => Apply("MultiColor", a, null, null, null);
		public void ApplyCustomSpecialEffectShadow(CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d) => Apply("Shadow", a, b, c, d);
		public void ApplyCustomSpecialEffectBlock(CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d) => Apply("Block", a, b, c, d);
		public void ApplyCustomSpecialEffectStrata(CustomSpecialEffectVarDesc a, CustomSpecialEffectVarDesc b, CustomSpecialEffectVarDesc c, CustomSpecialEffectVarDesc d) => Apply("Strata", a, b, c, d);

		public static void TransferToZoomDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d) => From(e, ref a, ref b, ref c, ref d);
		public static void TransferToLayerDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d) => From(e, ref a, ref b, ref c, ref d);
		public static void TransferToShadowDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d) => From(e, ref a, ref b, ref c, ref d);
		public static void TransferToBlockDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d) => From(e, ref a, ref b, ref c, ref d);
		public static void TransferToStrataDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a, ref CustomSpecialEffectVarDesc b, ref CustomSpecialEffectVarDesc c, ref CustomSpecialEffectVarDesc d) => From(e, ref a, ref b, ref c, ref d);
		public static void TransferToMultiColorDesc(CustomSpecialEffect e, ref CustomSpecialEffectVarDesc a) { if (e != null) a.IdentifyID = e.VariantZero; }
	}

	public class PhotoFrameController
	{
		readonly MonetView _view;
		bool _editing;
		public PhotoFrameController(MonetView view) { _view = view; }

		PhotoFrame Frame => ViewState.Target(_view) as PhotoFrame;
		void Edit() => ViewState.Edited(_view);

		public bool CanActivatePhotoFrame() => Frame != null;
		public void DoActivatePhotoFrame() { }
		public void StartPhotoFrameEditing() { _editing = Frame != null; }
		public void EndPhotoFrameEditing() { _editing = false; }
		public void DoEditPhotoFrameRotateCW() { if (_editing) Edit(); }
		public void DoEditPhotoFrameRotateCCW() { if (_editing) Edit(); }
		public void DoEditPhotoFrameIncreaseSize() { if (_editing) Edit(); }
		public void DoEditPhotoFrameDecreaseSize() { if (_editing) Edit(); }
		public void DoAddPhotoToPhotoFrame(AEXLAXLocation location) { if (Frame != null) Edit(); }
		public void DoAddPhotoToPhotoFrameFromFile(string path) { if (Frame != null) Edit(); }
		// Clipboard images and scanners are devices the stand-in has none of: nothing is added.
		public void DoAddPhotoFromClipboard() { }
		public void DoAddPhotoFromTwain() { }
		public void ReplacePhotoFrameWithPhotoFrame(AEXLAXLocation location) { if (Frame != null) Edit(); }
		public bool CanSetComposition() => Frame != null;
		public void DoSetComposition(string path) { if (CanSetComposition()) Edit(); }
		// Writing the framed photo means rendering it; the stand-in renders nothing and writes no file.
		public bool DoSaveComposition(string path) => false;
		public bool SavePhoto(string path) => false;
	}

	public class PhotoGraphicController
	{
		readonly MonetView _view;
		public PhotoGraphicController(MonetView view) { _view = view; }

		public bool CanEditPhoto() => ViewState.Target(_view) is RasterGraphic;
		public int ReplaceObjectWithGraphic(string path, bool keepSize)
		{
			if (!(ViewState.Target(_view) is RasterGraphic g)) return -1;
			g.PhotoFilePath = path; ViewState.Edited(_view); return 0;
		}
		public int ReplaceObjectWithGraphic(AEXLAXLocation location) { if (ViewState.Target(_view) == null) return -1; ViewState.Edited(_view); return 0; }
		public void ReplaceObjectWithGraphicFromPhotoEditor(string path, bool keepSize) => ReplaceObjectWithGraphic(path, keepSize);
		public void ReplaceObjectWithBackground(AEXLAXLocation location) => ReplaceObjectWithGraphic(location);
		public void ReplaceObjectWithBorder(AEXLAXLocation location) => ReplaceObjectWithGraphic(location);
		public void ReplaceShape(AEXLAXLocation location) => ReplaceObjectWithGraphic(location);
		// Extracting renders the graphic as a PNG; the stand-in renders nothing, writes no file and returns no path.
		public string ExtractGraphicToPNGFile(string path) => null;
		public string ExtractGraphicToTempPNGFile() => null;
	}
}
