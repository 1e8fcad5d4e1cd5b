// Stand-in for the document engine's document (MonetEngine.MonetDocument); a plain stand-in, not the engine.
// It keeps the file's bytes, name, dirty state, pages and paper; it reads no file format and renders nothing.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using MonetData.Enum;
using MonetData.Struct;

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
			// A missing or unreadable file throws here, as a missing file does.
			_content = File.ReadAllBytes(path);
			PathName = Path.GetFullPath(path);
			_name = Path.GetFileName(path);
		}

		// The stand-in shows no UI while opening and does not convert the layout to A4.
		public static MonetDocument OpenDocument(string path, bool silent, bool convertToA4 = false)
		{
			return new MonetDocument(path);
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

		public PADocumentType DocType { get; }

		public PADocumentSubType DocSubType { get; }

		public PADocumentResourceBasedType DocumentResourceBasedType { get; }

		// The stand-in does not read the pages out of the file: every document has one.
		public int CanvasCount { get; } = 1;

		// No merge print document is made by the stand-in.
		public bool IsPrintDocumentAvailable { get; }

		private void MakeDirty()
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

		public bool Revert()
		{
			if (!CanRevert())
				return false;
			try
			{
				_content = File.ReadAllBytes(PathName);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return false;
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

		// The paper-stock catalogue is engine data that the stand-in does not have: it knows only the stock set on the document.
		public bool CanChangePaperStock()
		{
			return !_closed && _paperStock != null;
		}

		public static void GetPaperStockHeader(ref List<string> headers)
		{
		}

		public static void GetPaperStockDesc(PaperStockInfo info, ref List<string> desc)
		{
			desc.AddRange(new[] { info.Part, string.Empty, info.lFace_Width + " x " + info.lFace_Height, string.Empty });
		}

		public void GetPaperStocks(ref List<PaperStockInfo> stocks)
		{
			if (_paperStock != null)
				stocks.Add(_paperStock);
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
