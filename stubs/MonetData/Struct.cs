// Stand-in for the document engine's data library: the plain data structures it hands to the program (a stand-in, not the engine).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MonetData.Enum;
using MonetData.Enum.PrintingConfig;

namespace MonetData.Struct
{
	public class LayerDesc
	{
		public int LayerIndex { get; set; }
		public string LayerName { get; set; }
		public bool IsCurrentLayer { get; set; }
		public bool Visible { get; set; }
		public bool Printable { get; set; }
		public bool Locked { get; set; }
	}

	public class SelectedObject
	{
		public string ID { get; set; }
		public SelectionType Type { get; set; }
	}

	public class AEXLAXLocation
	{
		public string Path { get; set; }
		public string Name { get; set; }
		public int Index { get; set; }
	}

	public class ShareParams
	{
		public const int SEND_EMAIL = 0, SHARE_ONLINE = 1, CREATE_VIDEO = 2;
		public ShareParams(int type) { Type = type; }
		public int Type { get; set; }
	}

	public class ShapeFrameDesc
	{
		public int ID { get; set; }
		public BitmapSource ClientIcon { get; set; }
	}

	public class ShapeEffectDesc2D
	{
		public string ID { get; set; }
		public BitmapSource ClientIcon { get; set; }
	}

	public class ShapeEffectDesc3D
	{
		public ShapeEffectDesc3D(string id, string name, int index, int var0, int var1, int var2, int var3)
		{
			ID = id; Var0 = var0; Var1 = var1; Var2 = var2; Var3 = var3;
		}
		public string ID { get; set; }
		public int Var0 { get; set; }
		public int Var1 { get; set; }
		public int Var2 { get; set; }
		public int Var3 { get; set; }
		public BitmapSource ClientIcon { get; set; }
	}

	public class CustomSpecialEffectVarDesc
	{
		public int IdentifyID { get; set; }
	}

	public class CustomColorSurfaceDesc
	{
		public Color SurfaceColor { get; set; }
	}

	public class CanvasDimensions
	{
		public double Width { get; set; }
		public double Height { get; set; }
		public double LeftMargin { get; set; }
		public double RightMargin { get; set; }
		public double TopMargin { get; set; }
		public double BottomMargin { get; set; }
		public CanvasDimensions Clone() { return (CanvasDimensions)MemberwiseClone(); }
		public bool SameTo(CanvasDimensions other)
		{
			return other != null && Width == other.Width && Height == other.Height && LeftMargin == other.LeftMargin
				&& RightMargin == other.RightMargin && TopMargin == other.TopMargin && BottomMargin == other.BottomMargin;
		}
	}

	public class FaceDimensions
	{
		public CanvasDimensions canvasProps { get; set; } = new CanvasDimensions();
		public int ItemsAcross { get; set; }
		public int ItemsDown { get; set; }
		public double ItemWidth { get; set; }
		public double ItemHeight { get; set; }
		public double HorizontalSpacing { get; set; }
		public double VerticalSpacing { get; set; }
		public bool RegularFaces { get; set; }
		public bool DocumentWasEditable { get; set; }
		public FaceDimensions Clone()
		{
			FaceDimensions copy = (FaceDimensions)MemberwiseClone();
			copy.canvasProps = canvasProps?.Clone();
			return copy;
		}
		public bool SameTo(FaceDimensions other)
		{
			return other != null && (canvasProps == null ? other.canvasProps == null : canvasProps.SameTo(other.canvasProps))
				&& ItemsAcross == other.ItemsAcross && ItemsDown == other.ItemsDown && ItemWidth == other.ItemWidth && ItemHeight == other.ItemHeight
				&& HorizontalSpacing == other.HorizontalSpacing && VerticalSpacing == other.VerticalSpacing
				&& RegularFaces == other.RegularFaces && DocumentWasEditable == other.DocumentWasEditable;
		}
	}

	public class PaperStockInfo
	{
		public string Part { get; set; }
		public long lFace_Width { get; set; }
		public long lFace_Height { get; set; }
		public long lCanvas_Width { get; set; }
		public long lCanvas_Height { get; set; }
		public Point[] FaceLocations { get; set; } = new Point[0];
	}

	public class BodyTextLinkDesc
	{
		public string ID { get; set; }
		public string OwnerID { get; set; }
		public Rect Location { get; set; }
		public bool HasNextLink { get; set; }
		public bool HasPrevLink { get; set; }
		public bool CanBeDestin { get; set; }
	}

	public class BodyTextLinkInfoPage
	{
		public List<BodyTextLinkDesc> BodyTextes { get; set; } = new List<BodyTextLinkDesc>();
		public double Width { get; set; }
		public double Heigh { get; set; }
	}

	public class BodyTextLinkInfo
	{
		public BodyTextLinkEventType Type { get; set; }
		public string CurrentBodyTextID { get; set; }
		public List<BodyTextLinkInfoPage> Pages { get; set; } = new List<BodyTextLinkInfoPage>();
	}

	public class MailMergeTag
	{
		public MailMergeTag(int fieldID, string tagName) { FieldID = fieldID; TagName = tagName; }
		public int FieldID { get; set; }
		public string TagName { get; set; }
		public string SiteText { get; set; }
	}

	public class EcardFaceData
	{
		public string SoundName { get; set; }
		public long FrameStartTime { get; set; }
	}

	public class EcardData
	{
		public enum MovieTimingEnum { }
		public string AVIFileName { get; set; }
		public string EcardBackgoundMusicName { get; set; }
		public MovieTimingEnum MovieTiming { get; set; }
		public List<EcardFaceData> EcardFaceDataList { get; set; } = new List<EcardFaceData>();
	}

	public class Monet_export_sub_format_info
	{
		public long lFileType { get; set; }
		public string SubFilter { get; set; }
	}

	public class Monet_export_format_info
	{
		public long lFileType { get; set; }
		public long lBitsPerPixel { get; set; }
		public string Filter { get; set; }
		public string FilterFileExt { get; set; }
		public Monet_export_sub_format_info[] ArraySubformatInfo { get; set; }
	}

	public class NavigationPageInfo
	{
		public int Position { get; set; }
	}

	public class FaceNavigation
	{
		public List<NavigationPageInfo> PageInfoList { get; set; } = new List<NavigationPageInfo>();
		public int MinPageNumberToAdd { get; set; }
		public int MaxPageNumberToAdd { get; set; }
	}

	public class PrinterSetting
	{
		public const short DMCOLLATE_FALSE = 0, DMCOLLATE_TRUE = 1;
		public const int DM_COLLATE = 0x8000;
		public string PrinterName { get; set; }
		public int DevModePtr { get; set; }
		public int Fields { get; set; }
		public short Copies { get; set; }
		public short Collate { get; set; }
		public short PaperSize { get; set; }
		public short PrintQuality { get; set; }
		public int DefaultSource { get; set; }
		public int MediaType { get; set; }
	}

	public class PrinterInfo
	{
		public int Copies { get; set; }
		public string PortName { get; set; }
		public string Comment { get; set; }
		public string Status { get; set; }
		public string Type { get; set; }
		public string Where { get; set; }
	}

	public class PrintDialogSetting
	{
		public int FromPage { get; set; }
		public int ToPage { get; set; }
		public bool? PrintToFile { get; set; }
	}

	public class DuplexAnimationInfo
	{
		public AnimationSceneType SceneType { get; set; }
		public string CustomGuide { get; set; }
		public ImageSource FrontImage { get; set; }
		public bool bReturnContinue { get; set; }
	}

	public class EnvelopeAnimationInfo
	{
		public string PrinterName { get; set; }
		public bool bReturnContinue { get; set; }
	}

	public class MonetDocDocument : IDisposable
	{
		// The print document made on this document that holds a merged document, until it is disposed.
		protected internal PrintDocumentOnDocDocument PrintDocument;
		// A merged document's number of records, one copy of the document each.
		public int Records { get; set; }
		// The records of the merged document that this document's print document holds; none without one.
		public int MergedRecords => PrintDocument?.Document.Records ?? 0;
		public virtual void Dispose() { }
	}

	// Prints a document; the mail merge points it at the merged document. From then until it is disposed it is the print
	// document of the document it was made on.
	public class PrintDocumentOnDocDocument : IDisposable
	{
		readonly MonetDocDocument _owner;
		MonetDocDocument _document;
		public PrintDocumentOnDocDocument(MonetDocDocument document) { _owner = _document = document; }
		public void SetDocument(MonetDocDocument document) { _document = document; if (_owner != null) _owner.PrintDocument = document != null ? this : null; }
		internal MonetDocDocument Document => _document;
		public void SavePrintSetting() { }
		public void Dispose() { if (_owner?.PrintDocument == this) _owner.PrintDocument = null; _document = null; }
	}
}
