// Stand-in for the document engine's data library: its enumerations (a plain stand-in, not the engine).

namespace MonetData.Enum
{
	public enum BodyTextLinkEventType { ShowTextLinkDialog, UnLink, GoPrevLink, GoNextLink }
	// 1-3 are the cell patterns that the calendar dialog picks by list index.
	public enum CalendarBackgroundPattern { Solid = 0, SolidHeaderText = 4, TwoColorHeaderText }
	public enum CalendarSubType { Daily, Weekly, Monthly, DailyPlanner, MonthlyCalendar, WeekelyPlanner, YearlyCalendar, Day, Month, Week, Year, GridYearly, GridWeekly, GridMonthly, WeekCalendarWeekDay, CalendarDay, WeekCalendarSaturday, WeekCalendarSunday, DayCalendar, MonthCalendar, WeeklyCalendar }
	public enum HorzAlignment { HorzAlignFlush, HorzAlignCenter, HorzAlignRight, HorzAlignLetterJustified, HorzAlignWordJustified }
	public enum MailMergeSource { ContactsFromMonet, ClipboardTable, TextFile }
	public enum MeasurementUnitType { INCHES, milimeters }
	public enum PADocumentResourceBasedType { LandscapeFullFold, PortraitFullFold, LandscapeHalfFold, PortraitHalfFold }
	// None: an ordinary project, not one of the kinds the shell's checks exclude.
	public enum PADocumentSubType { None, DateCube, FullSheetLabel }
	// Project: an ordinary project, not one of the kinds the shell's checks exclude.
	public enum PADocumentType { Project, Face, ToCard, BookMark, ToCalendar, ToLabel, NonConvertedMergeDocument, GreetingCard, Card, Flyer, Poster, Banner, Booklet, Envelope }
	public enum PaperSizeType { CM, Metric, kLegal, kLetter }
	public enum PreviewType { ArtworkGridView, SimulatedPrintware, PreviewPageBackground, CalendarDayCell, CalendarProperty }
	public enum SelectAllType { NONE, SelectAll, SelectItem }
	public enum SelectionType { None, NO, BodyText, BODY_TEXT, TEXTBODYEDIT, Text, aTitleText, SelectionText, SelectionPhotoFrame, SelectionCalendar, SelectionGraphic, SelectionBackground, SelectionShape, SelectionBorder, SelectionSimpleGraph, SelectionLayeredGroup, aPhotoHolder, aShape, Calendar, CalendarCell, aPhoto, Photo, PhotoFrame, aSimpleGraphicHolder, ThemeGraphic, SimpleGraphic, MultiObjectsSelection, EditableObjectSelection, ObjectSelection, MultipleSelected, OneShape, TwoShape, ThreeShape, SimpleShape, ComplexShapeOpen, ComplexShapeClosed }
	// Two choices: open a project at start-up (three names), or show the welcome dialog (two names).
	public enum StartupDialogType { Blank, ContinueWorkingOnLastProject = Blank, kTypeSmart = Blank, kTypeDialogBox, kTypeNoDialog = kTypeDialogBox }
	public enum VertAlignment { VertAlignTop, VertAlignMiddle, VertAlignBottom, Top = VertAlignTop, Center = VertAlignMiddle, Bottom = VertAlignBottom }
}

namespace MonetData.Enum.PrintingConfig
{
	public enum AddressInsert { None, Front, External, Internal, Flap_Closed, FaceUp }
	public enum AnimationSceneType { FeedSideFlipBothSides, FeedSideFlipNone, FlipHorizontal, FlipVertical, TopFeedFlipBothSides, TopFeedFlipNone, TopFeedFlipHorizontal, TopFeedFlipVertical }
	public enum ArrowsPrinted { None, TopToTop, BottomToTop, TopToBottom, BottomToBottom }
	public enum EnvelopeInsert { None, Tray1, Tray2, SlotFeed, Top_Left, Top_Right, Center, EnvelopeFlap, EnvelopeBrink, EnvelopeSelfSide }
	public enum LineUpPaper { None, Left, Center, Right, Line, ColumnAlignment, OddPageOrEvenPage, Y, X, Origin }
	public enum PaperFedFrom { None, FrontSlot, kTray, kMultiFeeder, kStandbyMultiFeeder, Front, Blow, MainTray, Tray2 }
	public enum PrinterType { None, Inkjet, Laser }
	public enum XPageWas { None, FaceUp, FaceDown }
}

namespace MonetData.Enum.UserInterface
{
	public enum Language { }
}
