// Stand-in for the document engine's document (MonetEngine.MonetDocument); a plain stand-in, not the engine.
// It keeps the file name, dirty state and kind, and its content (MonetDocument.Content, what undo and revert put back):
// the pages, each with its size in inches and its objects (MonetView.Item), the page setup, the layers, the paper stock,
// the page-number setting, the body-text links and the tab stops. It renders nothing.
// Open reads the layout XML form that XMLTemplateAnalyser reads; it opens no file that is not a layout (not XML, or its
// root is not ID_DOCUMENT), which an open copy takes as a blank one-page project:
//   ID_DOCUMENT/Property: documenttype, documentsubtype and resourcebasedtype (PADocumentType, PADocumentSubType and
//     PADocumentResourceBasedType names), documentunits (the units per inch that page sizes are given in; 72, points,
//     when missing), and the content's other members: setup (the page setup), layers, paperstock, pagenumberplacement,
//     pagenumberalignment, links (body-text links, by object ID), defaulttabstop and tabstops, each in the value form below;
//   each ID_CANVAS is a page (one letter-size page when there is none): Property/width and Property/height in
//     document units (8.5 x 11 in when missing); each ID_OBJECT in it is an object on that page, bottom first. The
//     object's Property holds the object's fields in the value form (object, prop, file, cell, layer, bounds...), its
//     properties in prop. A layout's object has no prop: its Property holds the properties of the kind that its
//     elements name: calendartype (a CalendarSubType name) a calendar, text a title text (fontname its font),
//     PhotoPathLink a graphic, pathlink a library shape, none of these a line. An object without bounds takes the
//     middle of its page, half the page's width and height.
// The value form: an element named after the member in lower case (PhotoFilePath is PhotoPathLink, FramePathLink is
// pathlink), its Type attribute the value's type name. A scalar is its invariant text (a date in the round-trip form), a
// list holds an item element per entry (Type "Null" for none), a dictionary an entry element (key, and value unless
// none) per pair, any other value an element per member that has a value: its public fields and public writable
// properties, nested ones included. A missing element leaves the member as its class starts it; an unreadable one too.
// Save and Save As write the whole document in that form: the kind, documentunits (72, or 10000 when a page size is not
// a whole number of points), printorientationisportrait (the first page is not wider than high), the content's members,
// then the pages with their sizes and objects. Revert puts back the content as last saved or, before that, opened.
// A layout (any file but a project file, *.pra) opened not silently asks the shell for each calendar's dates
// (MonetApplication.FeedCalendarDate), as a project does for a calendar without dates; a calendar's current cell is its
// first one.
// The paper-stock catalogue is the XML file that the engine setting PaperStockCatalog names (registry key
// SOFTWARE\DocumentEngine, HKEY_CURRENT_USER first, then HKEY_LOCAL_MACHINE), of this form (sizes in
// thousandths of an inch):
//   <PaperStocks>
//     <Header>Product</Header><Header>Brand</Header><Header>Size</Header><Header>Description</Header>
//     <Stock Part="PS-101" Product="Half-fold card" Brand="Plain" Description="Matte, 8.5 x 11 sheet"
//            FaceWidth="5500" FaceHeight="4250" CanvasWidth="11000" CanvasHeight="8500"/>
//   </PaperStocks>
// A stock's faces are laid out in rows and columns over its canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Struct;
using MonetEngine.Controller;

namespace MonetEngine
{
	public class MonetDocument : MonetDocDocument
	{
		public delegate void OnDocumentSavedDelegate(MonetDocument doc);
		public delegate void OnDocumentDirtyDelegate(MonetDocument doc);

		public static event OnDocumentSavedDelegate DocumentSaved;
		public static event OnDocumentDirtyDelegate DocumentDirty;
		public static event Action<MonetDocument> DocumentPaperStockChanged;

		// One page: its size in inches and its objects, bottom first.
		internal class Page
		{
			public double Width = 8.5, Height = 11;
			public List<MonetView.Item> Items = new List<MonetView.Item>();
			public Rect Middle => new Rect(Width / 4, Height / 4, Width / 2, Height / 2);
		}

		// What undo and revert put back.
		internal class Content
		{
			public List<Page> Pages = new List<Page>();
			public FaceDimensions Setup;
			public List<LayerDesc> Layers = new List<LayerDesc>();
			public PaperStockInfo PaperStock;
			public int PageNumberPlacement, PageNumberAlignment;
			// Body-text links (a body text's ID to the ID of the one after it) and the tab stops, in inches.
			public Dictionary<string, string> Links = new Dictionary<string, string>();
			public float DefaultTabStop = 0.5f;
			public List<float> TabStops = new List<float>();
			public Content Copy() => (Content)MonetView.Copy(this);
		}

		private string _name;
		private bool _closed;
		private Content _saved;
		private int _count;

		private MonetDocument(string path, XmlElement root, bool silent)
		{
			PathName = Path.GetFullPath(path);
			_name = Path.GetFileName(path);
			Load(root);
			bool layout = !PathName.EndsWith(".pra", StringComparison.OrdinalIgnoreCase);
			if (!silent)
				foreach (MonetCalendar c in All(Kept).Select(i => i.Prop).OfType<MonetCalendar>().Where(c => layout || c.StartDate == default(DateTime)))
					MonetFramework.MonetApplication.Me.AskCalendarDates(c);
			GiveCells(Kept);
			_saved = Kept.Copy();
		}

		// The layout's root element; null for a file that is not a layout.
		private static XmlElement Root(string path)
		{
			XmlDocument xml = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
			try
			{
				// An unreadable file throws here (OpenDocument opens no missing file).
				xml.Load(path);
			}
			catch (XmlException)
			{
				return null;
			}
			return xml.DocumentElement?.Name == "ID_DOCUMENT" ? xml.DocumentElement : null;
		}

		// Reads the kind and the content (see the header comment); every object gets a new ID.
		private void Load(XmlElement root)
		{
			XmlElement property = Child(root, "Property");
			DocType = Value(property, "documenttype", PADocumentType.Project);
			DocSubType = Value(property, "documentsubtype", PADocumentSubType.None);
			DocumentResourceBasedType = Value(property, "resourcebasedtype", default(PADocumentResourceBasedType));
			double units = Value(property, "documentunits", 72.0);
			units = units > 0 ? units : 72;
			Content content = new Content();
			ReadMembers(property, content);
			foreach (XmlElement canvas in Children(root, "ID_CANVAS"))
			{
				XmlElement size = Child(canvas, "Property");
				Page page = new Page { Width = Value(size, "width", 8.5 * units) / units, Height = Value(size, "height", 11 * units) / units };
				page.Items.AddRange(Children(canvas, "ID_OBJECT").Select(o => ReadObject(Child(o, "Property"), page)));
				content.Pages.Add(page);
			}
			if (content.Pages.Count == 0)
				content.Pages.Add(new Page());
			Page first = content.Pages[0];
			content.Setup = content.Setup ?? new FaceDimensions { canvasProps = new CanvasDimensions { Width = first.Width, Height = first.Height },
				ItemsAcross = 1, ItemsDown = 1, ItemWidth = first.Width, ItemHeight = first.Height, RegularFaces = true, DocumentWasEditable = true };
			if (content.Layers.Count == 0)
				content.Layers.Add(new LayerDesc { LayerName = "Layer 1", Visible = true, Printable = true, IsCurrentLayer = true });
			Kept = content;
			List<MonetView.Item> all = All(content).ToList();
			string[] saved = all.Select(i => i.Object.ID ?? "").ToArray();
			foreach (MonetView.Item item in content.Pages.SelectMany(p => p.Items))
				AssignNewID(item);
			// The links name the objects by their new IDs.
			Dictionary<string, string> ids = new Dictionary<string, string>();
			for (int i = 0; i < all.Count; i++)
				ids[saved[i]] = all[i].Object.ID;
			content.Links = content.Links.Where(l => ids.ContainsKey(l.Key) && ids.ContainsKey(l.Value)).ToDictionary(l => ids[l.Key], l => ids[l.Value]);
		}

		// The kinds a layout's object can be, by the element that names it; the last is the kind of an object that names none.
		private static readonly (string Element, SelectionType Kind, Type Prop)[] LayoutKinds =
		{
			("calendartype", SelectionType.Calendar, typeof(MonetCalendar)), ("text", SelectionType.aTitleText, typeof(TitleText)),
			("PhotoPathLink", SelectionType.SelectionGraphic, typeof(RasterGraphic)), ("pathlink", SelectionType.SelectionSimpleGraph, typeof(VectorGraphic)),
			(null, SelectionType.aShape, typeof(ShapeEffect))
		};

		// An object in the stand-in's form, or a layout's (see the header comment).
		private static MonetView.Item ReadObject(XmlElement property, Page page)
		{
			MonetView.Item item = new MonetView.Item { Bounds = page.Middle };
			ReadMembers(property, item);
			if (item.Prop == null)
			{
				var kind = LayoutKinds.First(k => k.Element == null || Child(property, k.Element) != null);
				item.Prop = (ObjectPropertyBase)Activator.CreateInstance(kind.Prop);
				ReadMembers(property, item.Prop);
				item.Object = new SelectedObject { Type = kind.Kind };
			}
			item.Object ??= new SelectedObject();
			return item;
		}

		// A new ID for an object and the objects it groups.
		internal void AssignNewID(MonetView.Item item)
		{
			item.Object.ID = item.Prop.GetType().Name + " " + ++_count;
			item.Members?.ForEach(AssignNewID);
		}

		// Every object of the content, grouped ones included.
		internal static IEnumerable<MonetView.Item> All(Content content) => All(content.Pages.SelectMany(p => p.Items));
		internal static IEnumerable<MonetView.Item> All(IEnumerable<MonetView.Item> items) => items.SelectMany(i => new[] { i }.Concat(All(i.Members ?? new List<MonetView.Item>())));

		// Gives each calendar without a current cell its first one, as an insert does.
		internal static void GiveCells(Content content)
		{
			foreach (MonetView.Item i in All(content).Where(i => i.Prop is MonetCalendar && i.Cell == null))
				i.Cell = InsertController.FirstCell((MonetCalendar)i.Prop);
		}

		// The stand-in shows no UI of its own while opening (unless silent, a layout's calendars ask the shell for their
		// dates) and does not convert the layout to A4. A missing file, or one that is not a layout, opens no document (null),
		// so the caller takes its own branch, as the start-up falls back to the blank layout.
		public static MonetDocument OpenDocument(string path, bool silent, bool convertToA4 = false)
		{
			XmlElement root = File.Exists(path) ? Root(path) : null;
			return root != null ? new MonetDocument(path, root, silent) : null;
		}

		public static MonetDocument OpenCopyDocument(string path)
		{
			return new MonetDocument(path, Root(path), false);
		}

		public string PathName { get; private set; }

		public string Title
		{
			get { return IsDirty ? _name + "*" : _name; }
		}

		public bool IsDirty { get; private set; }

		public PADocumentType DocType { get; private set; }

		public PADocumentSubType DocSubType { get; private set; }

		public PADocumentResourceBasedType DocumentResourceBasedType { get; private set; }

		internal Content Kept { get; set; }

		// The page count: page navigation changes it, the print preview and page numbers read it.
		public int CanvasCount => Kept.Pages.Count;

		// A mail merge's print document holds the merged document (from the merge until it is cleared).
		public bool IsPrintDocumentAvailable => PrintDocument != null;

		// Every edit of a view on this document comes here (ViewState.Edited).
		internal void MakeDirty()
		{
			IsDirty = true;
			DocumentDirty?.Invoke(this);
		}

		// A change of the document's own is an edit in each of its views, which undo puts back; with no view it only makes it dirty.
		private void Changed()
		{
			List<MonetView> views = MonetFramework.MonetApplication.Me.Views.Where(v => v.Document == this).ToList();
			views.ForEach(ViewState.Edited);
			if (views.Count == 0)
				MakeDirty();
		}

		public void ClearFileName()
		{
			PathName = string.Empty;
		}

		// Writes the document in the layout form; what was written is what a revert puts back.
		public bool Save()
		{
			if (_closed || string.IsNullOrEmpty(PathName))
				return false;
			XmlDocument xml = Write();
			try
			{
				using (XmlWriter writer = XmlWriter.Create(PathName, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize }))
					xml.Save(writer);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return false;
			}
			_saved = Kept.Copy();
			IsDirty = false;
			DocumentSaved?.Invoke(this);
			return true;
		}

		public bool SaveAs(string path)
		{
			string oldPath = PathName, oldName = _name;
			PathName = Path.GetFullPath(path);
			_name = Path.GetFileName(path);
			if (Save())
				return true;
			PathName = oldPath;
			_name = oldName;
			return false;
		}

		public bool CanRevert()
		{
			return !_closed && IsDirty && File.Exists(PathName);
		}

		// Puts back the content as last saved (or opened) and shows it in the document's views, with no undo.
		public bool Revert()
		{
			if (!CanRevert())
				return false;
			Kept = _saved.Copy();
			foreach (MonetView view in MonetFramework.MonetApplication.Me.Views.Where(v => v.Document == this).ToList())
				view.Reverted();
			IsDirty = false;
			DocumentDirty?.Invoke(this);
			return true;
		}

		public void Close()
		{
			_closed = true;
		}

		// Exporting renders the pages; the stand-in renders nothing, writes no file and reports failure.
		public bool ExportAsPDF(string path, bool fullScreen, bool saveAsOriginal, int resolution)
		{
			return false;
		}

		public bool ExportAsHTML(string path)
		{
			return false;
		}

		public bool ExportAsJPG(string path)
		{
			return false;
		}

		// Renders nothing, so no file name is added to the collection.
		public void SaveAsJPEGs(string path, StringCollection files)
		{
		}

		public bool CanSetPageNumber()
		{
			return !_closed && CanvasCount > 1;
		}

		public bool GetPageNumberSetting(ref int placement, ref int alignment)
		{
			placement = Kept.PageNumberPlacement;
			alignment = Kept.PageNumberAlignment;
			return CanSetPageNumber();
		}

		public void UpdatePageNumberSetting(int placement, int alignment)
		{
			Kept.PageNumberPlacement = placement;
			Kept.PageNumberAlignment = alignment;
			Changed();
		}

		// The kinds the shell offers a paper stock for: cards, bookmarks, calendars and full-sheet labels.
		public bool CanChangePaperStock()
		{
			return !_closed && (DocType == PADocumentType.ToCard || DocType == PADocumentType.BookMark || DocType == PADocumentType.ToCalendar
				|| (DocType == PADocumentType.ToLabel && DocSubType == PADocumentSubType.FullSheetLabel));
		}

		// The catalogue's root element, or null when the setting names no readable XML file.
		private static XmlElement Catalog()
		{
			string path = UserPreferenceController.Setting("PaperStockCatalog") as string;
			if (!File.Exists(path))
				return null;
			XmlDocument xml = new XmlDocument { XmlResolver = null };
			try
			{
				xml.Load(path);
			}
			catch (XmlException)
			{
				return null;
			}
			return xml.DocumentElement;
		}

		private static IEnumerable<XmlElement> Stocks()
		{
			return Catalog()?.SelectNodes("Stock").Cast<XmlElement>() ?? Enumerable.Empty<XmlElement>();
		}

		public static void GetPaperStockHeader(ref List<string> headers)
		{
			XmlElement catalog = Catalog();
			if (catalog != null)
				headers.AddRange(catalog.SelectNodes("Header").Cast<XmlNode>().Select(h => h.InnerText));
		}

		// Product, brand, face size in inches and description; a stock not in the catalogue shows its part number.
		public static void GetPaperStockDesc(PaperStockInfo info, ref List<string> desc)
		{
			XmlElement stock = Stocks().FirstOrDefault(s => s.GetAttribute("Part") == info.Part);
			desc.AddRange(new[] { stock?.GetAttribute("Product") ?? info.Part, stock?.GetAttribute("Brand") ?? string.Empty,
				info.lFace_Width / 1000.0 + " x " + info.lFace_Height / 1000.0, stock?.GetAttribute("Description") ?? string.Empty });
		}

		public void GetPaperStocks(ref List<PaperStockInfo> stocks)
		{
			foreach (XmlElement s in Stocks())
			{
				long.TryParse(s.GetAttribute("FaceWidth"), out long faceWidth);
				long.TryParse(s.GetAttribute("FaceHeight"), out long faceHeight);
				long.TryParse(s.GetAttribute("CanvasWidth"), out long canvasWidth);
				long.TryParse(s.GetAttribute("CanvasHeight"), out long canvasHeight);
				long across = faceWidth > 0 ? Math.Max(1, canvasWidth / faceWidth) : 1, down = faceHeight > 0 ? Math.Max(1, canvasHeight / faceHeight) : 1;
				stocks.Add(new PaperStockInfo
				{
					Part = s.GetAttribute("Part"), lFace_Width = faceWidth, lFace_Height = faceHeight, lCanvas_Width = canvasWidth, lCanvas_Height = canvasHeight,
					FaceLocations = Enumerable.Range(0, (int)(across * down)).Select(i => new Point(i % across * faceWidth, i / across * faceHeight)).ToArray()
				});
			}
		}

		public void GetPaperStockPartNo(ref string partNo)
		{
			partNo = Kept.PaperStock?.Part;
		}

		public void GetPaperStockMatchedPartNo2(ref string partNo, ref int width, ref int height)
		{
			partNo = Kept.PaperStock?.Part;
			width = (int)(Kept.PaperStock?.lFace_Width ?? 0);
			height = (int)(Kept.PaperStock?.lFace_Height ?? 0);
		}

		public void ChangePaperStock(PaperStockInfo info, bool setViewActive)
		{
			Kept.PaperStock = info;
			Changed();
			DocumentPaperStockChanged?.Invoke(this);
		}

		// The document in the layout form (see the header comment).
		private XmlDocument Write()
		{
			XmlDocument xml = new XmlDocument();
			XmlElement root = Element(xml, "ID_DOCUMENT", 0), property = Element(root, "Property");
			int units = Kept.Pages.All(p => Whole(p.Width * 72) && Whole(p.Height * 72)) ? 72 : 10000;
			Write(property, "documenttype", DocType);
			Write(property, "documentsubtype", DocSubType);
			Write(property, "resourcebasedtype", DocumentResourceBasedType);
			Write(property, "documentunits", units);
			Write(property, "printorientationisportrait", Kept.Pages[0].Width <= Kept.Pages[0].Height);
			foreach (MemberInfo m in MonetView.Members(typeof(Content)).Where(m => m.Name != nameof(Content.Pages) && MonetView.Get(m, Kept) != null))
				Write(property, ElementName(m), MonetView.Get(m, Kept));
			for (int i = 0; i < Kept.Pages.Count; i++)
			{
				Page page = Kept.Pages[i];
				XmlElement canvas = Element(root, "ID_CANVAS", i), size = Element(canvas, "Property");
				Write(size, "width", (int)Math.Round(page.Width * units));
				Write(size, "height", (int)Math.Round(page.Height * units));
				for (int j = 0; j < page.Items.Count; j++)
					WriteMembers(Element(Element(canvas, "ID_OBJECT", j), "Property"), page.Items[j]);
			}
			return xml;
		}

		static bool Whole(double x) => Math.Abs(x - Math.Round(x)) < 1e-6;

		// A new child element, with its index when it has one.
		static XmlElement Element(XmlNode parent, string name, int index = -1)
		{
			XmlElement e = (XmlElement)parent.AppendChild((parent as XmlDocument ?? parent.OwnerDocument).CreateElement(name));
			if (index >= 0)
				e.SetAttribute("Index", index.ToString(CultureInfo.InvariantCulture));
			return e;
		}

		static XmlElement Child(XmlElement parent, string name) => Children(parent, name).FirstOrDefault();
		static IEnumerable<XmlElement> Children(XmlElement parent, string name = null)
			=> parent?.ChildNodes.OfType<XmlElement>().Where(e => name == null || e.Name == name) ?? Enumerable.Empty<XmlElement>();

		// The value form (see the header comment).
		static string ElementName(MemberInfo m) => m.Name == "PhotoFilePath" ? "PhotoPathLink" : m.Name == "FramePathLink" ? "pathlink" : m.Name.ToLowerInvariant();

		static bool IsScalar(Type t)
		{
			TypeConverter c = TypeDescriptor.GetConverter(t);
			return t == typeof(string) || t.IsPrimitive || t.IsEnum || t == typeof(DateTime) || t == typeof(decimal)
				|| t.IsValueType && c.CanConvertFrom(typeof(string)) && c.CanConvertTo(typeof(string));
		}

		static string Text(object v) => v is DateTime d ? d.ToString("o", CultureInfo.InvariantCulture) : v is double x ? x.ToString("R", CultureInfo.InvariantCulture)
			: v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : v is IConvertible c ? c.ToString(CultureInfo.InvariantCulture) : TypeDescriptor.GetConverter(v).ConvertToInvariantString(v);

		static object Parse(string s, Type t) => t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s, true)
			: t == typeof(DateTime) ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
			: typeof(IConvertible).IsAssignableFrom(t) ? Convert.ChangeType(s, t, CultureInfo.InvariantCulture) : TypeDescriptor.GetConverter(t).ConvertFromInvariantString(s);

		static bool Unreadable(Exception e) => e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException || e is NotSupportedException || e is MissingMethodException;

		// A scalar element's value, or the fallback when it is missing or unreadable.
		static T Value<T>(XmlElement parent, string name, T fallback)
		{
			XmlElement e = Child(parent, name);
			try
			{
				return e == null ? fallback : (T)Parse(e.InnerText, typeof(T));
			}
			catch (Exception x) when (Unreadable(x))
			{
				return fallback;
			}
		}

		static void Write(XmlElement parent, string name, object value)
		{
			XmlElement e = Element(parent, name);
			e.SetAttribute("Type", value?.GetType().Name ?? "Null");
			if (value == null)
				return;
			if (IsScalar(value.GetType()))
				e.InnerText = Text(value);
			else if (value is IDictionary dictionary)
				foreach (DictionaryEntry pair in dictionary)
				{
					XmlElement entry = Element(e, "entry");
					Write(entry, "key", pair.Key);
					if (pair.Value != null)
						Write(entry, "value", pair.Value);
				}
			else if (value is IList list)
				foreach (object item in list)
					Write(e, "item", item);
			else
				WriteMembers(e, value);
		}

		static void WriteMembers(XmlElement e, object value)
		{
			foreach (MemberInfo m in MonetView.Members(value.GetType()).Where(m => MonetView.Get(m, value) != null))
				Write(e, ElementName(m), MonetView.Get(m, value));
		}

		// A value of the declared type, or of the type of its class that the Type attribute names.
		static object Read(XmlElement e, Type declared)
		{
			string name = e?.GetAttribute("Type");
			if (e == null || name == "Null")
				return null;
			Type t = Nullable.GetUnderlyingType(declared) ?? declared;
			if (name != "" && name != t.Name)
				t = t.Assembly.GetTypes().FirstOrDefault(x => x.Name == name && t.IsAssignableFrom(x)) ?? t;
			if (IsScalar(t))
				return Parse(e.InnerText, t);
			if (t.IsArray)
			{
				object[] items = Children(e, "item").Select(i => Read(i, t.GetElementType())).ToArray();
				Array array = Array.CreateInstance(t.GetElementType(), items.Length);
				Array.Copy(items, array, items.Length);
				return array;
			}
			object value = Activator.CreateInstance(t);
			Type[] arguments = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object), typeof(object) };
			if (value is IDictionary dictionary)
				foreach (XmlElement entry in Children(e, "entry"))
					dictionary[Read(Child(entry, "key"), arguments[0])] = Read(Child(entry, "value"), arguments[1]);
			else if (value is IList list)
				foreach (XmlElement item in Children(e, "item"))
					list.Add(Read(item, arguments[0]));
			else
				ReadMembers(e, value);
			return value;
		}

		static void ReadMembers(XmlElement e, object value)
		{
			foreach (MemberInfo m in MonetView.Members(value.GetType()))
			{
				XmlElement member = Children(e).FirstOrDefault(c => string.Equals(c.Name, ElementName(m), StringComparison.OrdinalIgnoreCase));
				try
				{
					if (member != null)
						MonetView.Set(m, value, Read(member, MonetView.TypeOf(m)));
				}
				catch (Exception x) when (Unreadable(x))
				{
				}
			}
		}
	}
}
