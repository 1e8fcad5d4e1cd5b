// Stand-in for the engine's shape, colour, special-effect and photo controllers: it keeps the effects, colours, flips,
// rotation and skew the shell applies on the selected objects (a preview on its own copy), and the pictures of graphics and photo frames, and
// answers from them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using MonetData.Enum;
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

		// Flips, rotation and skew are kept on each selected object and change only when the value does; that is one edit.
		List<MonetView.Item> Items => _view.Selected;
		bool Set(Func<MonetView.Item, bool> same, Action<MonetView.Item> set) { List<MonetView.Item> l = Items.Where(i => !same(i)).ToList(); l.ForEach(set); if (l.Count > 0) Edit(); return l.Count > 0; }
		public bool CanSetFlipVert() => Items.Count > 0;
		public bool CanSetFlipHorz() => Items.Count > 0;
		public void DoToggleFlipVert() => Set(i => false, i => i.FlipVert = !i.FlipVert);
		public void DoToggleFlipHorz() => Set(i => false, i => i.FlipHorz = !i.FlipHorz);
		public void DoSetFlipVert(bool flip) => Set(i => i.FlipVert == flip, i => i.FlipVert = flip);
		public void DoSetFlipHorz(bool flip) => Set(i => i.FlipHorz == flip, i => i.FlipHorz = flip);
		public bool CanSetRotation() => Items.Count > 0;
		public void DoSetRotation(int angle) { if (Set(i => i.Rotation == angle, i => i.Rotation = angle)) _view.ReportAngle(false, angle); }
		public bool CanSetSkew() => Items.Count > 0;
		public void DoSetSkew(int angle) { if (Set(i => i.Skew == angle, i => i.Skew = angle)) _view.ReportAngle(true, angle); }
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

		// The selected object's colour effect.
		ColorEffect Effect { get { object p = ViewState.Own(_view); return (p as TitleText)?.ColorEffect ?? (p as ShapeEffect)?.ColorEffect ?? (p as BodyText)?.ColorEffect ?? (p as VectorGraphic)?.ColorEffect; } }
		bool Edit() { ViewState.Edited(_view); return true; }

		public bool CanDoColorEffect() { object p = ViewState.Own(_view); return p is TitleText || p is ShapeEffect || p is BodyText || p is VectorGraphic; }
		public void DoSetColorEffect(string id) { ColorEffect e = Effect; if (e != null) { e.ColorEffectID = id; Edit(); } }
		public bool DoSetFillBackground(bool fill) { ColorEffect e = Effect; if (e == null) return false; e.IsFillBackground = fill; return Edit(); }
		public bool DoSetReverseColors(bool reverse) => CanDoColorEffect() && Edit();
		public bool DoSetColorLightness(int lightness) => CanDoColorEffect() && Edit();
	}

	public class CustomizeColorController
	{
		readonly MonetView _view;
		Color _face = Colors.Black, _outline = Colors.Black; // when nothing is selected
		readonly List<CustomColorSurfaceDesc> _surfaces = new List<CustomColorSurfaceDesc>(); // when nothing is selected
		public CustomizeColorController(MonetView view) { _view = view; }

		ObjectPropertyBase Target => ViewState.Own(_view);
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
		// The face and outline colours are the selected object's; an undoable apply is an edit.
		MonetView.Item Item => _view?.Own;
		public void ApplyCustomColorFace(Color color, bool undo) { if (Item != null) Item.Face = color; else _face = color; if (undo) Edit(); }
		public void ApplyCustomColorFaceOutline(Color color, bool undo) { if (Item != null) Item.Outline = color; else _outline = color; if (undo) Edit(); }
		public void GetCustomColorFace(ref Color color) { color = Item?.Face ?? _face; }
		public void GetCustomColorFaceOutline(ref Color color) { color = Item?.Outline ?? _outline; }
		// The surfaces are handed out as copies; each copy remembers its surface, so that a recoloured copy applies to it.
		readonly ConditionalWeakTable<CustomColorSurfaceDesc, StrongBox<int>> _places = new ConditionalWeakTable<CustomColorSurfaceDesc, StrongBox<int>>();
		public void LoadCustomColorSurfaceList(ref List<CustomColorSurfaceDesc> list)
		{
			list = Surfaces.Select(s => new CustomColorSurfaceDesc { SurfaceColor = s.SurfaceColor }).ToList();
			for (int i = 0; i < list.Count; i++) _places.Add(list[i], new StrongBox<int>(i));
		}
		// An object has as many surfaces as it has: a list colours them from the first (a body text's list leaves out its background).
		public void ApplyCustomColorEffect(List<CustomColorSurfaceDesc> list)
		{
			if (list == null) return;
			List<CustomColorSurfaceDesc> s = Surfaces;
			for (int i = 0; i < list.Count && i < s.Count; i++) s[i].SurfaceColor = list[i].SurfaceColor;
			Edit();
		}
		public void ApplyCustomColorSurface(CustomColorSurfaceDesc desc)
		{
			List<CustomColorSurfaceDesc> s = Surfaces;
			if (desc != null && _places.TryGetValue(desc, out StrongBox<int> at) && at.Value < s.Count) { s[at.Value].SurfaceColor = desc.SurfaceColor; Edit(); }
		}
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

		public bool CanApplyCustomSpecialEffect() => ViewState.Own(_view) is TitleText || ViewState.Own(_view) is ShapeEffect;
		public void LoadCustomSpecialEffectData(ref CustomSpecialEffect effect)
		{
			object p = ViewState.Own(_view);
			CustomSpecialEffect kept = (p as TitleText)?.CustomSpecialEffect ?? (p as ShapeEffect)?.CustomSpecialEffect;
			if (kept != null) effect = kept;
		}
		public void ApplyCustomSpecialEffectData(CustomSpecialEffect effect)
		{
			object p = ViewState.Own(_view);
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

	// A photo frame keeps the photo put into it (a file of its own, kept by the view's object).
	public class PhotoFrameController
	{
		readonly MonetView _view;
		bool _editing;
		public PhotoFrameController(MonetView view) { _view = view; }

		PhotoFrame Frame => ViewState.Target(_view) as PhotoFrame;
		MonetView.Item Item => Frame != null ? _view.SelectedItem : null;
		string Photo => Item?.File;
		void Edit() => ViewState.Edited(_view);
		void Put(string file) { if (Item != null && file != null) { Item.File = file; Edit(); } }
		bool Save(string path) { if (!File.Exists(Photo)) return false; File.Copy(Photo, path, true); return true; }

		public bool CanActivatePhotoFrame() => Frame != null;
		public void DoActivatePhotoFrame() => StartPhotoFrameEditing();
		public void StartPhotoFrameEditing() { _editing = Frame != null; }
		public void EndPhotoFrameEditing() { _editing = false; }
		public void DoEditPhotoFrameRotateCW() { if (_editing && Photo != null) Edit(); }
		public void DoEditPhotoFrameRotateCCW() { if (_editing && Photo != null) Edit(); }
		public void DoEditPhotoFrameIncreaseSize() { if (_editing && Photo != null) Edit(); }
		public void DoEditPhotoFrameDecreaseSize() { if (_editing && Photo != null) Edit(); }
		public void DoAddPhotoToPhotoFrame(AEXLAXLocation location) => Put(MonetView.EntryFile(location));
		public void DoAddPhotoToPhotoFrameFromFile(string path) { if (File.Exists(path)) Put(MonetView.KeepCopy(path)); } // callers delete edited files
		// Clipboard images and scanners are devices the stand-in has none of: nothing is added.
		public void DoAddPhotoFromClipboard() { }
		public void DoAddPhotoFromTwain() { }
		public void ReplacePhotoFrameWithPhotoFrame(AEXLAXLocation location) { if (Frame != null) { Frame.FramePathLink = InsertController.Link(location, false); Edit(); } }
		// The composition is the framed photo: the edited one is kept as a copy, since the caller deletes its file.
		public bool CanSetComposition() => Photo != null;
		public void DoSetComposition(string path) { if (CanSetComposition() && File.Exists(path)) Put(MonetView.KeepCopy(path)); }
		public bool DoSaveComposition(string path) => Save(path);
		public bool SavePhoto(string path) => Save(path);
	}

	// A graphic's picture is the file its object keeps; replacing puts a new object in the selected one's place.
	public class PhotoGraphicController
	{
		readonly MonetView _view;
		public PhotoGraphicController(MonetView view) { _view = view; }

		MonetView.Item Item => _view.SelectedItem;
		int Replace(SelectionType type, ObjectPropertyBase prop, string file)
		{
			if (Item == null) return -1;
			_view.Replace(Item, type, prop, file);
			return 0;
		}

		public bool CanEditPhoto() => Item?.Prop is RasterGraphic && File.Exists(Item.File);
		public int ReplaceObjectWithGraphic(string path, bool keepSize) => File.Exists(path) ? Replace(SelectionType.SelectionGraphic, new RasterGraphic(), path) : -1;
		public int ReplaceObjectWithGraphic(AEXLAXLocation location) => Replace(SelectionType.SelectionGraphic, new RasterGraphic { PhotoFilePath = InsertController.Link(location, false) }, MonetView.EntryFile(location));
		// The edited picture stays the same object's; the caller deletes its file, so a copy is kept.
		public void ReplaceObjectWithGraphicFromPhotoEditor(string path, bool keepSize) { if (Item != null && File.Exists(path)) { Item.File = MonetView.KeepCopy(path); ViewState.Edited(_view); } }
		public void ReplaceObjectWithBackground(AEXLAXLocation location) => Replace(SelectionType.SelectionBackground, new RasterGraphic { PhotoFilePath = InsertController.Link(location, true) }, MonetView.EntryFile(location));
		public void ReplaceObjectWithBorder(AEXLAXLocation location) => Replace(SelectionType.SelectionBorder, new VectorGraphic { PathLink = InsertController.Link(location, false) }, MonetView.EntryFile(location));
		public void ReplaceShape(AEXLAXLocation location) => Replace(SelectionType.SelectionSimpleGraph, new VectorGraphic { PathLink = InsertController.Link(location, false) }, MonetView.EntryFile(location));
		// Extracting hands out the graphic's picture file as a copy; it is not converted (the stand-in renders nothing).
		public string ExtractGraphicToPNGFile(string path) { if (!File.Exists(Item?.File)) return null; File.Copy(Item.File, path, true); return path; }
		public string ExtractGraphicToTempPNGFile() => File.Exists(Item?.File) ? MonetView.KeepCopy(Item.File, ".png") : null;
	}
}
