// Stand-in for the document engine's document (MonetEngine.MonetDocument); a plain stand-in, not the engine.
// It keeps the file's bytes, name, dirty state, type, pages and paper stock, and renders nothing.
// From a file that parses as XML (the layout form that XMLTemplateAnalyser reads) it reads only the kind and the
// page count: ID_DOCUMENT/Property/documenttype (a PADocumentType name), ID_DOCUMENT/Property/documentsubtype
// (a PADocumentSubType name), ID_DOCUMENT/Property/resourcebasedtype (a PADocumentResourceBasedType name) and one
// page per ID_CANVAS element (at least one). A missing element, or a file that is not XML, is an ordinary
// one-page project.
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
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using MonetData.Enum;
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

		private byte[] _content;
		private string _name;
		private bool _closed;
		private PaperStockInfo _paperStock;
		private int _pageNumberPlacement;
		private int _pageNumberAlignment;

		private MonetDocument(string path)
		{
			// An unreadable file throws here (OpenDocument opens no missing file).
			_content = File.ReadAllBytes(path);
			PathName = Path.GetFullPath(path);
			_name = Path.GetFileName(path);
			Load();
		}

		// Reads the kind and the pages out of the kept bytes; what was set since (paper stock, page numbers) is dropped.
		private void Load()
		{
			XmlDocument xml = new XmlDocument { XmlResolver = null };
			try
			{
				using (MemoryStream stream = new MemoryStream(_content))
					xml.Load(stream);
			}
			catch (XmlException)
			{
				xml = null;
			}
			Enum.TryParse(xml?.SelectSingleNode("ID_DOCUMENT/Property/documenttype")?.InnerText, out PADocumentType type);
			Enum.TryParse(xml?.SelectSingleNode("ID_DOCUMENT/Property/documentsubtype")?.InnerText, out PADocumentSubType subType);
			Enum.TryParse(xml?.SelectSingleNode("ID_DOCUMENT/Property/resourcebasedtype")?.InnerText, out PADocumentResourceBasedType resourceType);
			DocType = type;
			DocSubType = subType;
			DocumentResourceBasedType = resourceType;
			CanvasCount = Math.Max(1, xml?.GetElementsByTagName("ID_CANVAS").Count ?? 0);
			_paperStock = null;
			_pageNumberPlacement = _pageNumberAlignment = 0;
		}

		// The stand-in shows no UI while opening and does not convert the layout to A4. A missing file opens no
		// document (null), so the caller takes its own branch, as the start-up falls back to the blank layout.
		public static MonetDocument OpenDocument(string path, bool silent, bool convertToA4 = false)
		{
			return File.Exists(path) ? new MonetDocument(path) : null;
		}

		public static MonetDocument OpenCopyDocument(string path)
		{
			return new MonetDocument(path);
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

		// The one page count of the document: page navigation changes it, the print preview and page numbers read it.
		public int CanvasCount { get; internal set; }

		// A mail merge's print document holds the merged document (from the merge until it is cleared).
		public bool IsPrintDocumentAvailable => PrintDocument != null;

		// Every edit of a view on this document comes here (ViewState.Edited).
		internal void MakeDirty()
		{
			IsDirty = true;
			DocumentDirty?.Invoke(this);
		}

		public void ClearFileName()
		{
			PathName = string.Empty;
		}

		public bool Save()
		{
			if (_closed || string.IsNullOrEmpty(PathName))
				return false;
			try
			{
				File.WriteAllBytes(PathName, _content);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return false;
			}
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

		// Goes back to the kept bytes (those last opened or saved) and empties the document's views.
		public bool Revert()
		{
			if (!CanRevert())
				return false;
			Load();
			foreach (MonetView view in MonetFramework.MonetApplication.Me.Views.Where(v => v.Document == this))
			{
				view.ClearObjects();
				view.RedoUndoController.ClearUndoRedoList();
			}
			IsDirty = false;
			DocumentDirty?.Invoke(this);
			return true;
		}

		public void Close()
		{
			_closed = true;
			_content = null;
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
			placement = _pageNumberPlacement;
			alignment = _pageNumberAlignment;
			return CanSetPageNumber();
		}

		public void UpdatePageNumberSetting(int placement, int alignment)
		{
			_pageNumberPlacement = placement;
			_pageNumberAlignment = alignment;
			MakeDirty();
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
			partNo = _paperStock?.Part;
		}

		public void GetPaperStockMatchedPartNo2(ref string partNo, ref int width, ref int height)
		{
			partNo = _paperStock?.Part;
			width = (int)(_paperStock?.lFace_Width ?? 0);
			height = (int)(_paperStock?.lFace_Height ?? 0);
		}

		public void ChangePaperStock(PaperStockInfo info, bool setViewActive)
		{
			_paperStock = info;
			MakeDirty();
			DocumentPaperStockChanged?.Invoke(this);
		}
	}
}
