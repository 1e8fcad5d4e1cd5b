// Stand-in for the engine's shape, colour, special-effect and photo controllers: it keeps the effects, colours, flips,
// rotation and skew the shell applies on the selected objects (a preview on its own copy), and the pictures of graphics and photo frames
// (with a framed photo's turns and scale), and answers from them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.ObjectProperty.PropertyStruct;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	// The objects that effects and colours apply to: a view's selected objects; a preview's own copy of the active view's selected object.
	static class Targets
	{
		internal static List<MonetView.Item> Of(MonetView view) => view == null ? new List<MonetView.Item>() : !view.IsPreview ? view.Selected : new[] { view.Own }.Where(i => i != null).ToList();
		// Whether two settings (of no lists) keep the same values, nested ones included: setting what is kept again is no edit.
		internal static bool Same(object a, object b) => a == null || b == null || a is string || a.GetType().IsValueType ? Equals(a, b)
			: a.GetType() == b.GetType() && MonetView.Members(a.GetType()).All(m => Same(MonetView.Get(m, a), MonetView.Get(m, b)));
	}

	public class ShapeEffectController
	{
		readonly MonetView _view;
		public ShapeEffectController(MonetView view) { _view = view; }

		// The shape variations of the selected title texts, shapes, photos and backgrounds.
		List<ShapeVariantion> Shapes => Items.Select(i => (i.Prop as TitleText)?.ShapeVariantion ?? (i.Prop as ShapeEffect)?.ShapeVariantion ?? (i.Prop as RasterGraphic)?.ShapeVariantion).Where(s => s != null).ToList();
		void Edit() => ViewState.Edited(_view);

		// The frames and effects the engine offers, in the order the toolbars give them their icons.
		public static void GetShapeFrames(ref List<ShapeFrameDesc> list) { list = Enumerable.Range(0, 3).Select(i => new ShapeFrameDesc { ID = i }).ToList(); }
		public static void Get2DEffects(ref List<ShapeEffectDesc2D> list) { list = Enumerable.Range(0, 33).Select(i => new ShapeEffectDesc2D { ID = i.ToString() }).ToList(); }
		public static void Get3DEffects(ref List<ShapeEffectDesc3D> list) { list = Enumerable.Range(0, 33).Select(i => new ShapeEffectDesc3D(i.ToString(), i.ToString(), i, 0, 0, 0, 0)).ToList(); }

		// Flips, rotation and skew are kept on each selected object and change only when the value does; that is one edit.
		List<MonetView.Item> Items => _view.Selected;
		bool Set(Func<MonetView.Item, bool> same, Action<MonetView.Item> set) => Set(Items, same, set);
		bool Set<T>(IEnumerable<T> kept, Func<T, bool> same, Action<T> set) { List<T> l = kept.Where(k => !same(k)).ToList(); l.ForEach(set); if (l.Count > 0) Edit(); return l.Count > 0; }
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
		// Cut-out, keep-in-frame and the frame shape, effects and outline of those that have them too.
		public bool CanSetCutOut() => Items.Count > 0;
		public void DoSetCutOut(bool cutOut) => Set(Items.Select(i => i.Prop), p => p.IsCutOut == cutOut, p => p.IsCutOut = cutOut);
		public bool CanSetKeepInFrame() => Items.Count > 0;
		public void DoSetKeepInFrame(bool keep) => Set(Items.Select(i => i.Prop), p => p.IsKeepInFrame == keep, p => p.IsKeepInFrame = keep);
		public void DoApplyShapeFrame(int id) => Set(Shapes, s => s.FrameShape == id, s => s.FrameShape = id);
		public bool CanApply2DEffect() => Shapes.Count > 0;
		public void DoApply2DEffect(ShapeEffectDesc2D desc)
		{
			if (desc != null) Set(Shapes, s => s.ShapeEffect2D?.ShapeEffectID2D == desc.ID, s => s.ShapeEffect2D = new ShapeEffect2D { ShapeEffectID2D = desc.ID });
		}
		public bool CanApply3DEffect() => Shapes.Count > 0;
		public void DoApply3DEffect(ShapeEffectDesc3D desc)
		{
			if (desc != null) Set(Shapes, s => s.ShapeEffect3D is ShapeEffect3D e && e.ShapeEffectID3D == desc.ID && e.Var0 == desc.Var0 && e.Var1 == desc.Var1 && e.Var2 == desc.Var2 && e.Var3 == desc.Var3,
				s => s.ShapeEffect3D = new ShapeEffect3D { ShapeEffectID3D = desc.ID, Var0 = desc.Var0, Var1 = desc.Var1, Var2 = desc.Var2, Var3 = desc.Var3 });
		}
		public bool CanSetOutlineThickness() => Shapes.Count > 0;
		public void DoSetOutlineThickness(int thickness) => Set(Shapes, s => s.OutlineThickness == thickness, s => s.OutlineThickness = thickness);
	}

	public class ColorEffectController
	{
		readonly MonetView _view;
		public ColorEffectController(MonetView view) { _view = view; }

		// The colour effects of the selected objects (texts, shapes, graphics, photos and backgrounds).
		List<ColorEffect> Effects => Targets.Of(_view).Select(i => i.Prop).Select(p => (p as TitleText)?.ColorEffect ?? (p as ShapeEffect)?.ColorEffect ?? (p as BodyText)?.ColorEffect
			?? (p as VectorGraphic)?.ColorEffect ?? (p as RasterGraphic)?.ColorEffect).Where(e => e != null).ToList();
		// Sets the value on each effect where it differs, as one edit; false when no selected object has a colour effect.
		bool Set(Func<ColorEffect, bool> same, Action<ColorEffect> set)
		{
			List<ColorEffect> all = Effects, l = all.Where(e => !same(e)).ToList();
			l.ForEach(set);
			if (l.Count > 0) ViewState.Edited(_view);
			return all.Count > 0;
		}

		public bool CanDoColorEffect() => Effects.Count > 0;
		public void DoSetColorEffect(string id) => Set(e => e.ColorEffectID == id, e => e.ColorEffectID = id);
		public bool DoSetFillBackground(bool fill) => Set(e => e.IsFillBackground == fill, e => e.IsFillBackground = fill);
		public bool DoSetReverseColors(bool reverse) => Set(e => e.IsReverseColors == reverse, e => e.IsReverseColors = reverse);
		public bool DoSetColorLightness(int lightness) => Set(e => e.Lightness == lightness, e => e.Lightness = lightness);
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
		public bool CanApplyCustomColorFace() => Items.Count > 0;
		public bool CanApplyCustomColorFaceOutline() => Items.Count > 0;
		// The face and outline colours are each selected object's (the first one's answer); an undoable apply that changes one is an edit.
		List<MonetView.Item> Items => Targets.Of(_view);
		bool Paint(Func<MonetView.Item, bool> same, Action<MonetView.Item> set, bool undo) { List<MonetView.Item> l = Items, c = l.Where(i => !same(i)).ToList(); c.ForEach(set); if (undo && c.Count > 0) Edit(); return l.Count > 0; }
		public void ApplyCustomColorFace(Color color, bool undo) { if (!Paint(i => i.Face == color, i => i.Face = color, undo)) _face = color; }
		public void ApplyCustomColorFaceOutline(Color color, bool undo) { if (!Paint(i => i.Outline == color, i => i.Outline = color, undo)) _outline = color; }
		public void GetCustomColorFace(ref Color color) { color = Items.FirstOrDefault()?.Face ?? _face; }
		public void GetCustomColorFaceOutline(ref Color color) { color = Items.FirstOrDefault()?.Outline ?? _outline; }
		// The surfaces are handed out as copies; each copy remembers its surface, so that a recoloured copy applies to it.
		readonly ConditionalWeakTable<CustomColorSurfaceDesc, StrongBox<int>> _places = new ConditionalWeakTable<CustomColorSurfaceDesc, StrongBox<int>>();
		public void LoadCustomColorSurfaceList(ref List<CustomColorSurfaceDesc> list)
		{
			list = Surfaces.Select(s => new CustomColorSurfaceDesc { SurfaceColor = s.SurfaceColor }).ToList();
			for (int i = 0; i < list.Count; i++) _places.Add(list[i], new StrongBox<int>(i));
		}
		// An object has as many surfaces as it has: a list colours them from the first (a body text's list leaves out its background);
		// a changed colour is an edit.
		public void ApplyCustomColorEffect(List<CustomColorSurfaceDesc> list)
		{
			if (list == null) return;
			List<CustomColorSurfaceDesc> s = Surfaces;
			bool changed = false;
			for (int i = 0; i < list.Count && i < s.Count; i++) { changed |= s[i].SurfaceColor != list[i].SurfaceColor; s[i].SurfaceColor = list[i].SurfaceColor; }
			if (changed) Edit();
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
			if (Targets.Same((p as TitleText)?.CustomSpecialEffect ?? (p as ShapeEffect)?.CustomSpecialEffect, effect)) return; // the same effect again is no edit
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
		// The photo turns a quarter at a time and grows or shrinks by a tenth in its frame, kept by the frame; each is an edit.
		void Change(Action<PhotoFrame> change) { if (_editing && Photo != null) { change(Frame); Edit(); } }
		public void DoEditPhotoFrameRotateCW() => Change(f => f.PhotoQuarterTurns = (f.PhotoQuarterTurns + 1) % 4);
		public void DoEditPhotoFrameRotateCCW() => Change(f => f.PhotoQuarterTurns = (f.PhotoQuarterTurns + 3) % 4);
		public void DoEditPhotoFrameIncreaseSize() => Change(f => f.PhotoScale *= 1.1);
		public void DoEditPhotoFrameDecreaseSize() => Change(f => f.PhotoScale /= 1.1);
		public void DoAddPhotoToPhotoFrame(AEXLAXLocation location) => Put(MonetView.EntryFile(location));
		public void DoAddPhotoToPhotoFrameFromFile(string path) { if (File.Exists(path)) Put(MonetView.KeepCopy(path)); } // callers delete edited files
		// A clipboard image goes in as a photo of its own, kept in a temporary PNG file.
		public void DoAddPhotoFromClipboard()
		{
			if (Item == null || !System.Windows.Clipboard.ContainsImage()) return;
			BitmapSource image = System.Windows.Clipboard.GetImage();
			if (image == null) return;
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
			PngBitmapEncoder png = new PngBitmapEncoder();
			png.Frames.Add(BitmapFrame.Create(image));
			using (FileStream file = File.Create(path)) png.Save(file);
			Put(path);
		}
		// A scanner is a device the stand-in has none of: nothing is added.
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
