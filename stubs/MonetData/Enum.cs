// Stand-in for the document engine's data library: its enumerations (a plain stand-in, not the engine).

namespace MonetData.Enum
{
	public enum BodyTextLinkEventType { ShowTextLinkDialog, UnLink, GoPrevLink, GoNextLink }
	// 1-3 are the cell patterns that the calendar dialog picks by list index.
	public enum CalendarBackgroundPattern { Solid = 0, SolidHeaderText = 4, TwoColorHeaderText }
	// One value per calendar kind: the shell inserts Daily/Weekly/Monthly, the date dialog reads Day/Week/Month, the properties
	// dialog DayCalendar/WeeklyCalendar/MonthCalendar (its background page calls the daily one's hour cells GridYearly) and the date presets the planner names. The rest name cell kinds.
	public enum CalendarSubType { Daily, Weekly, Monthly, YearlyCalendar, WeekCalendarWeekDay, CalendarDay, WeekCalendarSaturday, WeekCalendarSunday,
		Day = Daily, DayCalendar = Daily, DailyPlanner = Daily, GridYearly = Daily, Week = Weekly, WeeklyCalendar = Weekly, WeekelyPlanner = Weekly, GridWeekly = Weekly,
		Month = Monthly, MonthCalendar = Monthly, MonthlyCalendar = Monthly, GridMonthly = Monthly, Year = YearlyCalendar }
	public enum HorzAlignment { HorzAlignFlush, HorzAlignCenter, HorzAlignRight, HorzAlignLetterJustified, HorzAlignWordJustified }
	public enum MailMergeSource { ContactsFromMonet, ClipboardTable, TextFile }
	public enum MeasurementUnitType { INCHES, milimeters }
	public enum PADocumentResourceBasedType { LandscapeFullFold, PortraitFullFold, LandscapeHalfFold, PortraitHalfFold }
	// None: an ordinary project, not one of the kinds the shell's checks exclude.
	public enum PADocumentSubType { None, DateCube, FullSheetLabel }
	// Project: an ordinary project, not one of the kinds the shell's checks exclude.
	// A card is ToCard to the paper-stock check, Card to the template preview and GreetingCard to the print preview.
	public enum PADocumentType { Project, Face, ToCard, BookMark, ToCalendar, ToLabel, NonConvertedMergeDocument, Flyer, Poster, Banner, Booklet, Envelope, Card = ToCard, GreetingCard = ToCard }
	// Metric units are CM to the print preview and Metric to print setup; legal and letter keep the values the preferences store.
	public enum PaperSizeType { CM, kLegal = 2, kLetter, Metric = CM }
	public enum PreviewType { ArtworkGridView, SimulatedPrintware, PreviewPageBackground, CalendarDayCell, CalendarProperty }
	// Select All is asked for with and without a parameter: NONE and SelectAll name the same choice.
	public enum SelectAllType { SelectAll, SelectItem, NONE = SelectAll }
	// One value per kind of selection, whatever name a caller tests it by (the toolbar switch, the commands, the double-click switch):
	// nothing; body text; body text being edited; title text; line, rectangle or circle; library shape; graphic; background; border;
	// photo frame; calendar; group; several objects. The others name selections the stand-in never makes.
	public enum SelectionType { None, BodyText, TEXTBODYEDIT, aTitleText, aShape, aSimpleGraphicHolder, aPhoto, ThemeGraphic, SimpleGraphic, aPhotoHolder,
		Calendar, SelectionLayeredGroup, MultipleSelected, CalendarCell, EditableObjectSelection, ObjectSelection, OneShape, TwoShape, ThreeShape,
		NO = None, BODY_TEXT = BodyText, Text = BodyText, SelectionText = aTitleText, ComplexShapeClosed = aTitleText,
		SelectionShape = aShape, SimpleShape = aShape, SelectionSimpleGraph = aSimpleGraphicHolder, ComplexShapeOpen = aSimpleGraphicHolder,
		SelectionGraphic = aPhoto, Photo = aPhoto, SelectionBackground = ThemeGraphic, SelectionBorder = SimpleGraphic,
		SelectionPhotoFrame = aPhotoHolder, PhotoFrame = aPhotoHolder, SelectionCalendar = Calendar, MultiObjectsSelection = MultipleSelected }
	// Two choices: open a project at start-up (three names), or show the welcome dialog (two names).
	public enum StartupDialogType { Blank, ContinueWorkingOnLastProject = Blank, kTypeSmart = Blank, kTypeDialogBox, kTypeNoDialog = kTypeDialogBox }
	public enum VertAlignment { VertAlignTop, VertAlignMiddle, VertAlignBottom, Top = VertAlignTop, Center = VertAlignMiddle, Bottom = VertAlignBottom }
}

namespace MonetData.Enum.PrintingConfig
{
	// The envelope wizard stores the address place as External (printed on the envelope, with or without a return
	// address) or Internal (printed inside it). The wizard's pictures and the animation read the printed outside as
	// Flap_Closed (the flap is shut for it), FaceUp and Front (the same pictures 01-06, the inside 07-12).
	public enum AddressInsert { None, External, Internal, Front = External, Flap_Closed = External, FaceUp = External }
	public enum AnimationSceneType { FeedSideFlipBothSides, FeedSideFlipNone, FlipHorizontal, FlipVertical, TopFeedFlipBothSides, TopFeedFlipNone, TopFeedFlipHorizontal, TopFeedFlipVertical }
	public enum ArrowsPrinted { None, TopToTop, BottomToTop, TopToBottom, BottomToBottom }
	// The envelope wizard stores where the envelope goes in as Top_Left/Top_Right/Center (its list's first, second and third
	// choice); the line-up page reads them as EnvelopeFlap/EnvelopeBrink/EnvelopeSelfSide and the animation as
	// Tray1/Tray2/SlotFeed, each by the pictures 01, 02 and 03 of one set.
	public enum EnvelopeInsert { None, Top_Left, Top_Right, Center, Tray1 = Top_Left, Tray2 = Top_Right, SlotFeed = Center,
		EnvelopeFlap = Top_Left, EnvelopeBrink = Top_Right, EnvelopeSelfSide = Center }
	// The envelope wizard stores the line-up as Line/ColumnAlignment/OddPageOrEvenPage, the animation reads Left/Center/Right.
	public enum LineUpPaper { None, Left, Center, Right, Y, X, Origin, Line = Left, ColumnAlignment = Center, OddPageOrEvenPage = Right }
	// The envelope wizard stores the feed as kTray, kMultiFeeder or kStandbyMultiFeeder. The tray feeds from the front, below:
	// the insert page reads it as Front (its front-feed picture, the feeders the back-feed one), the line-up page as Blow and
	// the animation as FrontSlot (the same pictures). The duplex wizard stores MainTray or Tray2.
	public enum PaperFedFrom { None, kTray, kMultiFeeder, kStandbyMultiFeeder, MainTray, Tray2, FrontSlot = kTray, Front = kTray, Blow = kTray }
	public enum PrinterType { None, Inkjet, Laser }
	public enum XPageWas { None, FaceUp, FaceDown }
}

namespace MonetData.Enum.UserInterface
{
	public enum Language { }
}
