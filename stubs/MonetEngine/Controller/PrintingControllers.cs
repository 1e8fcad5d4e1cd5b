// Stand-in for the engine's printing controllers: it keeps each document's print settings and each printer's
// settings and wizard answers, and answers from them; nothing is ever printed, but printing raises the view's
// envelope and two-sided animations as the engine does. Sizes come from the document's page size and label layout
// as a view's DimensionsController reports them (and its paper stock's faces), papers and printer capabilities from
// System.Drawing.Printing.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using MonetData.Enum;
using MonetData.Enum.PrintingConfig;
using MonetData.Struct;

namespace MonetEngine.Controller
{
	public static class PrinterController
	{
		// One document's print layout. The printed size is the document's page size at the zoom.
		class Layout
		{
			public double Zoom = 100; public bool FitPage = true, Overlap, Orientation = true, Rotate, ColoringBook, Mirror, Tile, CropMarks; public int StartRow = 1, StartCol = 1;
			public Layout Copy() => (Layout)MemberwiseClone();
			public bool Same(Layout o) => Zoom == o.Zoom && FitPage == o.FitPage && Overlap == o.Overlap && Orientation == o.Orientation && Rotate == o.Rotate && ColoringBook == o.ColoringBook
				&& Mirror == o.Mirror && Tile == o.Tile && CropMarks == o.CropMarks && StartRow == o.StartRow && StartCol == o.StartCol;
		}
		class Saved { public Layout Current = new Layout(), Stored = new Layout(); public PrintDialogSetting Dialog; }
		static readonly ConditionalWeakTable<MonetDocument, Saved> _layouts = new ConditionalWeakTable<MonetDocument, Saved>();
		static readonly Dictionary<string, PrinterSetting> _printers = new Dictionary<string, PrinterSetting>();
		static string _lastPrinter;

		static Layout Of(MonetDocument doc) => _layouts.GetValue(doc, d => new Saved()).Current;
		// The printer last set, else the system's default printer.
		static string CurrentPrinter => _lastPrinter ?? new PrinterSettings().PrinterName;
		static MonetView ViewOf(MonetDocument doc) => MonetFramework.MonetApplication.Me.Views.FirstOrDefault(v => v.Document == doc);
		// The document's page size in inches as a view on it reports it; letter size when no view shows it.
		static (double Width, double Height) DesignSize(MonetDocument doc)
		{
			CanvasDimensions canvas = null;
			ViewOf(doc)?.DimensionsController.GetCanvasDimensions(ref canvas);
			return canvas != null && canvas.Width > 0 && canvas.Height > 0 ? (canvas.Width, canvas.Height) : (8.5, 11);
		}
		// The paper the setting names (the current printer's kept setting when none is given), as the printer lists it; null when unknown.
		static PaperSize Paper(PrinterSetting setting)
		{
			if (setting == null) _printers.TryGetValue(CurrentPrinter ?? "", out setting);
			PrinterSettings printer = new PrinterSettings { PrinterName = setting?.PrinterName };
			return setting == null || !printer.IsValid ? null : printer.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => p.RawKind == setting.PaperSize);
		}
		// Sheets printed: one a page when fitted, else as many sheets of the printer's paper (letter when unknown), in the
		// chosen orientation, as the printed size covers. While a mail merge's print document holds the merged document, a
		// label document prints one label a record, on as many sheets as the labels a sheet holds (after the skipped ones)
		// take; any other kind one copy of its pages a record.
		internal static int SheetCount(MonetDocument doc, PrinterSetting setting = null)
		{
			Layout l = Of(doc);
			(double width, double height) = DesignSize(doc);
			PaperSize paper = Paper(setting);
			double paperWidth = paper?.Width / 100.0 ?? 8.5, paperHeight = paper?.Height / 100.0 ?? 11, sheetWidth = l.Orientation ? paperWidth : paperHeight, sheetHeight = l.Orientation ? paperHeight : paperWidth;
			int sheets = doc.CanvasCount * (l.FitPage ? 1 : Math.Max(1, (int)Math.Ceiling(width * l.Zoom / 100 / sheetWidth - 1e-9) * (int)Math.Ceiling(height * l.Zoom / 100 / sheetHeight - 1e-9)));
			return !doc.IsPrintDocumentAvailable ? sheets : !IsLabel(doc) ? doc.MergedRecords * sheets : (int)Math.Ceiling(doc.MergedRecords / (double)Math.Max(1, LabelsPerSheet(doc)));
		}
		static bool IsLabel(MonetDocument doc) => doc.DocType == PADocumentType.ToLabel;
		// Items across and down a sheet: the faces of the document's paper stock, else the label layout a view keeps.
		static (int Rows, int Cols) Items(MonetDocument doc)
		{
			string part = null;
			List<PaperStockInfo> stocks = new List<PaperStockInfo>();
			doc.GetPaperStockPartNo(ref part);
			if (part != null) doc.GetPaperStocks(ref stocks);
			System.Windows.Point[] faces = stocks.FirstOrDefault(s => s.Part == part)?.FaceLocations;
			if (faces?.Length > 0) return (faces.Select(p => p.Y).Distinct().Count(), faces.Select(p => p.X).Distinct().Count());
			FaceDimensions face = null;
			ViewOf(doc)?.DimensionsController.GetFaceDimensions(ref face, true);
			return (Math.Max(1, face?.ItemsDown ?? 1), Math.Max(1, face?.ItemsAcross ?? 1));
		}

		public static void GetPrintSettingWidth(MonetDocument doc, ref double width) { width = DesignSize(doc).Width * Of(doc).Zoom / 100; }
		public static void GetPrintSettingHeight(MonetDocument doc, ref double height) { height = DesignSize(doc).Height * Of(doc).Zoom / 100; }
		public static void GetPrintSettingZoom(MonetDocument doc, ref double zoom) { zoom = Of(doc).Zoom; }
		public static void SetPrintSettingWidth(MonetDocument doc, double width) { Of(doc).Zoom = width * 100 / DesignSize(doc).Width; }
		public static void SetPrintSettingHeight(MonetDocument doc, double height) { Of(doc).Zoom = height * 100 / DesignSize(doc).Height; }
		public static void SetPrintSettingZoom(MonetDocument doc, double zoom) { Of(doc).Zoom = zoom; }
		public static void GetPrintSettingFitPage(MonetDocument doc, ref bool value) { value = Of(doc).FitPage; }
		public static void SetPrintSettingFitPage(MonetDocument doc, bool value) { Of(doc).FitPage = value; }
		public static void GetPrintSettingOverlap(MonetDocument doc, ref bool value) { value = Of(doc).Overlap; }
		public static void SetPrintSettingOverlap(MonetDocument doc, bool value) { Of(doc).Overlap = value; }
		public static void GetPrintSettingOrientation(MonetDocument doc, ref bool value) { value = Of(doc).Orientation; }
		public static void SetPrintSettingOrientation(MonetDocument doc, bool value) { Of(doc).Orientation = value; }
		public static void GetPrintSettingRotate(MonetDocument doc, ref bool value) { value = Of(doc).Rotate; }
		public static void SetPrintSettingRotate(MonetDocument doc, bool value) { Of(doc).Rotate = value; }
		public static void GetPrintSettingColoringBook(MonetDocument doc, ref bool value) { value = Of(doc).ColoringBook; }
		public static void SetPrintSettingColoringBook(MonetDocument doc, bool value) { Of(doc).ColoringBook = value; }
		public static void GetPrintSettingMirror(MonetDocument doc, ref bool value) { value = Of(doc).Mirror; }
		public static void SetPrintSettingMirror(MonetDocument doc, bool value) { Of(doc).Mirror = value; }
		public static void GetPrintSettingTile(MonetDocument doc, ref bool value) { value = Of(doc).Tile; }
		public static void SetPrintSettingTile(MonetDocument doc, bool value) { Of(doc).Tile = value; }
		public static void GetPrintSettingCropMarks(MonetDocument doc, ref bool value) { value = Of(doc).CropMarks; }
		public static void SetPrintSettingCropMarks(MonetDocument doc, bool value) { Of(doc).CropMarks = value; }
		public static void GetPrintSettingStartRow(MonetDocument doc, ref int value) { value = Of(doc).StartRow; }
		public static void SetPrintSettingStartRow(MonetDocument doc, int value) { Of(doc).StartRow = value; }
		public static void GetPrintSettingStartCol(MonetDocument doc, ref int value) { value = Of(doc).StartCol; }
		public static void SetPrintSettingStartCol(MonetDocument doc, int value) { Of(doc).StartCol = value; }
		public static void GetRowMax(MonetDocument doc, ref int rows) { rows = Items(doc).Rows; }
		public static void GetColMax(MonetDocument doc, ref int cols) { cols = Items(doc).Cols; }
		// The items a sheet prints: all but those before the start row and column, which are skipped.
		static int LabelsPerSheet(MonetDocument doc)
		{
			Layout l = Of(doc);
			(int rows, int cols) = Items(doc);
			return Math.Max(0, rows * cols - (l.StartRow - 1) * cols - (l.StartCol - 1));
		}
		// The items printed: a sheet's, or, while a mail merge's print document holds the merged label document, one label a record.
		public static void GetPrintSettingItemCount(MonetDocument doc, ref int count) { count = doc.IsPrintDocumentAvailable && IsLabel(doc) ? doc.MergedRecords : LabelsPerSheet(doc); }
		public static void GetIsLabelDoc(MonetDocument doc, ref bool isLabel) { isLabel = doc != null && doc.DocType == PADocumentType.ToLabel; }
		public static void GetIsPrintSettingDirty(MonetDocument doc, ref bool dirty) { Saved s = _layouts.GetValue(doc, d => new Saved()); dirty = !s.Current.Same(s.Stored); }
		public static void DoSavePrintSettings(MonetDocument doc) { Saved s = _layouts.GetValue(doc, d => new Saved()); s.Stored = s.Current.Copy(); }
		public static void DoLoadPrintSettings(MonetDocument doc) { Saved s = _layouts.GetValue(doc, d => new Saved()); s.Current = s.Stored.Copy(); }
		// Each document keeps its own: at first every sheet (1 to the sheet count), not to a file.
		public static void GetPrintDialogSetting(MonetDocument doc, ref PrintDialogSetting setting)
		{
			Saved s = _layouts.GetValue(doc, d => new Saved());
			setting = s.Dialog ?? (s.Dialog = new PrintDialogSetting { FromPage = 1, ToPage = SheetCount(doc), PrintToFile = false });
		}

		public static void GetInstalledPrinterList(ref List<string> printers)
		{
			printers = new List<string>();
			foreach (string name in PrinterSettings.InstalledPrinters) printers.Add(name);
		}
		// No name means the current printer.
		public static void GetPrinterSetting(string name, ref PrinterSetting setting)
		{
			name = name ?? CurrentPrinter;
			// Collate is offered when the printer makes the copies itself.
			if (!_printers.TryGetValue(name ?? "", out PrinterSetting kept))
			{
				PrinterSettings printer = new PrinterSettings { PrinterName = name };
				_printers[name ?? ""] = kept = new PrinterSetting { PrinterName = name, Copies = 1, Fields = printer.IsValid && printer.MaximumCopies > 1 ? PrinterSetting.DM_COLLATE : 0 };
			}
			setting = kept;
		}
		public static void SetPrinterSetting(PrinterSetting setting) { if (setting == null) return; _printers[setting.PrinterName ?? ""] = setting; _lastPrinter = setting.PrinterName; }
		public static void GetPrinterInfo(string name, ref PrinterInfo info)
		{
			PrinterSettings s = new PrinterSettings { PrinterName = name };
			info = new PrinterInfo { Copies = s.IsValid ? s.MaximumCopies : 1, PortName = "", Comment = "", Status = "", Type = "", Where = "" };
		}
		public static void GetMivolixPrinterQuality(ref PrinterSetting setting, ref short quality) { quality = setting.PrintQuality; }
		public static void SetMivolixPrinterQuality(ref PrinterSetting setting, short quality) { setting.PrintQuality = quality; }
		public static void GetPrinterSettingMediaType(ref PrinterSetting setting, ref int mediaType) { mediaType = setting.MediaType; }
		public static void SetPrinterSettingMediaType(ref PrinterSetting setting, int mediaType) { setting.MediaType = mediaType; }
		// Media types come from a printer's driver, which the stand-in does not ask.
		public static void GetPrinterMediaTypeNameList(string printer, string port, ref List<string> names) { names = new List<string>(); }
		public static void GetPrinterMediaTypeList(string printer, string port, ref List<int> types) { types = new List<int>(); }
		// The driver's own properties dialog is not shown; nothing changes.
		public static bool PopupPrinterPropertiesUI(IntPtr owner, ref PrinterSetting setting) => false;
		// The printed size (turned for landscape) against the setting's paper: a mismatch when it is not fitted to the page and
		// is larger than the paper. No paper known, no mismatch.
		public static bool GetPaperSizeMismatchMessage(MonetDocument doc, PrinterSetting setting, ref string message)
		{
			PaperSize paper = setting == null || doc == null ? null : Paper(setting);
			if (paper == null) return false;
			Layout l = Of(doc);
			(double width, double height) = DesignSize(doc);
			width *= l.Zoom / 100; height *= l.Zoom / 100;
			if (!l.Orientation) (width, height) = (height, width);
			bool metric = UserPreferenceController.MeasurementUnit == MeasurementUnitType.milimeters;
			string Size(double w, double h) => metric ? $"{w * 2.54:0.##} x {h * 2.54:0.##} cm" : $"{w:0.##} x {h:0.##} in";
			bool mismatch = !l.FitPage && (width > paper.Width / 100.0 + 0.01 || height > paper.Height / 100.0 + 0.01);
			message = mismatch ? $"The print ({Size(width, height)}) is larger than the paper ({Size(paper.Width / 100.0, paper.Height / 100.0)})." : "The print fits the paper";
			return mismatch;
		}
		public static int GetPrintPageCount(MonetView view, PrinterSetting setting) => view == null ? 1 : SheetCount(view.Document, setting);
		// An envelope document needs the envelope wizard until its answers are kept for the current printer.
		public static bool NeedToConfigEnvelopPrint(MonetView view, ref string message)
			=> view != null && view.Document.DocType == PADocumentType.Envelope && !EnvelopePrintingController.GetEnvelopeConfigured(CurrentPrinter);
		public static bool NeedToConfigDuplexPrint(MonetView view, PrinterSetting setting, ref string message)
			=> GetPrintPageCount(view, setting) > 1 && !DuplexPrintingController.GetDuplexPrinterConfigured(setting?.PrinterName);
		// Printing renders the pages for the printer: the stand-in prints nothing. As the engine does, it first shows how to
		// feed an envelope, then, on a printer the duplex wizard configured, how to turn the sheets before the second side
		// when more than one sheet is printed; it stops when the handler says not to continue.
		public static void DoPrint(MonetView view, PrinterSetting setting, PrintDialogSetting dialogSetting)
		{
			if (view == null) return;
			if (view.Document.DocType == PADocumentType.Envelope)
			{
				EnvelopeAnimationInfo envelope = new EnvelopeAnimationInfo { PrinterName = setting?.PrinterName };
				view.RaiseEnvelopePrintingAnimation(envelope);
				if (!envelope.bReturnContinue) return;
			}
			int sheets = dialogSetting != null && dialogSetting.FromPage >= 1 && dialogSetting.ToPage >= dialogSetting.FromPage ? dialogSetting.ToPage - dialogSetting.FromPage + 1 : SheetCount(view.Document, setting);
			if (sheets > 1 && DuplexPrintingController.GetDuplexPrinterConfigured(setting?.PrinterName))
				view.RaiseDuplexPrintingAnimation(new DuplexAnimationInfo { SceneType = DuplexPrintingController.Scene(setting?.PrinterName) });
		}
	}

	public static class DuplexPrintingController
	{
		class Answers { public PrinterType Type; public PaperFedFrom FedFrom; public LineUpPaper LineUp; public XPageWas XPage; public ArrowsPrinted Arrows; public bool Configured; }
		static readonly Dictionary<string, Answers> _printers = new Dictionary<string, Answers>();
		static Answers Of(string printer) { if (!_printers.TryGetValue(printer ?? "", out Answers a)) _printers[printer ?? ""] = a = new Answers(); return a; }

		public static void GetDuplexPrintPrinterType(string printer, ref PrinterType value) { value = Of(printer).Type; }
		public static void SetDuplexPrintPrinterType(string printer, PrinterType value) { Of(printer).Type = value; }
		public static void GetDuplexPrintPaperFedFrom(string printer, ref PaperFedFrom value) { value = Of(printer).FedFrom; }
		public static void SetDuplexPrintPaperFedFrom(string printer, PaperFedFrom value) { Of(printer).FedFrom = value; }
		public static void GetDuplexPrintLineUpPaper(string printer, ref LineUpPaper value) { value = Of(printer).LineUp; }
		public static void SetDuplexPrintLineUpPaper(string printer, LineUpPaper value) { Of(printer).LineUp = value; }
		public static void GetDuplexPrintxPageWas(string printer, ref XPageWas value) { value = Of(printer).XPage; }
		public static void SetDuplexPrintxPageWas(string printer, XPageWas value) { Of(printer).XPage = value; }
		public static void GetDuplexPrintArrowsPrinted(string printer, ref ArrowsPrinted value) { value = Of(printer).Arrows; }
		public static void SetDuplexPrintArrowsPrinted(string printer, ArrowsPrinted value) { Of(printer).Arrows = value; }
		public static bool GetDuplexPrinterConfigured(string printer) => Of(printer).Configured;
		public static void SetDuplexPrinterConfigured(string printer, bool value) { Of(printer).Configured = value; }
		// The animation the answers give: the tray gives the feed (tray 2 from the front, the main tray from the top),
		// the arrows on the test page the flip (top to top none, bottom to top horizontal, top to bottom vertical, bottom to bottom both).
		internal static AnimationSceneType Scene(string printer)
		{
			Answers a = Of(printer);
			AnimationSceneType[] scenes = a.FedFrom == PaperFedFrom.Tray2
				? new[] { AnimationSceneType.FeedSideFlipNone, AnimationSceneType.FlipHorizontal, AnimationSceneType.FlipVertical, AnimationSceneType.FeedSideFlipBothSides }
				: new[] { AnimationSceneType.TopFeedFlipNone, AnimationSceneType.TopFeedFlipHorizontal, AnimationSceneType.TopFeedFlipVertical, AnimationSceneType.TopFeedFlipBothSides };
			return scenes[Math.Max(0, (int)a.Arrows - 1)];
		}
		// The test page would be printed: the stand-in prints nothing.
		public static void PrintXPageAndArrowPage(string printer) { }
	}

	public static class EnvelopePrintingController
	{
		class Answers { public EnvelopeInsert Envelope; public LineUpPaper LineUp; public AddressInsert Address; public PaperFedFrom FedFrom; public bool Configured; }
		static readonly Dictionary<string, Answers> _printers = new Dictionary<string, Answers>();
		static Answers Of(string printer) { if (!_printers.TryGetValue(printer ?? "", out Answers a)) _printers[printer ?? ""] = a = new Answers(); return a; }

		public static EnvelopeInsert GetEnvelopePrintEnvelopeInsert(string printer) => Of(printer).Envelope;
		public static void SetEnvelopePrintEnvelopeInsert(string printer, EnvelopeInsert value) { Of(printer).Envelope = value; }
		public static LineUpPaper GetEnvelopePrintLineUpPaper(string printer) => Of(printer).LineUp;
		public static void SetEnvelopePrintLineUpPaper(string printer, LineUpPaper value) { Of(printer).LineUp = value; }
		public static AddressInsert GetEnvelopePrintAddressInsert(string printer) => Of(printer).Address;
		public static void SetEnvelopePrintAddressInsert(string printer, AddressInsert value) { Of(printer).Address = value; }
		public static PaperFedFrom GetEnvelopePrintPaperFedFrom(string printer) => Of(printer).FedFrom;
		public static void SetEnvelopePrintPaperFedFrom(string printer, PaperFedFrom value) { Of(printer).FedFrom = value; }
		public static bool GetEnvelopeConfigured(string printer) => Of(printer).Configured;
		public static void SetEnvelopeConfigured(string printer, bool value) { Of(printer).Configured = value; }
	}
}
