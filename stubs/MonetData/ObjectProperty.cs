// Stand-in for the document engine's data library: the properties of the objects on a page (a plain stand-in, not the engine).
using System;
using System.Collections.Generic;
using System.Windows.Media;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.ObjectProperty.PropertyStruct;
using MonetData.Struct;

namespace MonetData.ObjectProperty.Base
{
	// Cut-out and keep-in-frame apply to every kind of object.
	public class ObjectPropertyBase
	{
		public bool IsCutOut { get; set; }
		public bool IsKeepInFrame { get; set; }
	}
}

namespace MonetData.ObjectProperty.PropertyStruct
{
	public class ColorEffect
	{
		public string ColorEffectID { get; set; }
		public bool IsFillBackground { get; set; }
		public bool IsReverseColors { get; set; }
		public int Lightness { get; set; }
	}

	public class CustomSpecialEffect
	{
		public string SpecialFxID { get; set; }
		public int VariantZero { get; set; }
		public int VariantOne { get; set; }
		public int VariantTwo { get; set; }
		public int VariantThree { get; set; }
	}

	public class ShapeEffect2D
	{
		public string ShapeEffectID2D { get; set; }
	}

	public class ShapeEffect3D
	{
		public string ShapeEffectID3D { get; set; }
		public int Var0 { get; set; }
		public int Var1 { get; set; }
		public int Var2 { get; set; }
		public int Var3 { get; set; }
	}

	public class ShapeVariantion
	{
		public int FrameShape { get; set; }
		public int OutlineThickness { get; set; }
		public ShapeEffect2D ShapeEffect2D { get; set; }
		public ShapeEffect3D ShapeEffect3D { get; set; }
	}
}

namespace MonetData.ObjectProperty.ElementProperty
{
	// Every object starts with its face and outline surfaces and a colour effect.
	static class Surfaces
	{
		internal static List<CustomColorSurfaceDesc> Default() => new List<CustomColorSurfaceDesc> { new CustomColorSurfaceDesc { SurfaceColor = Colors.Black }, new CustomColorSurfaceDesc { SurfaceColor = Colors.White } };
	}

	public class TitleText : ObjectPropertyBase
	{
		public string Text { get; set; }
		public string FontName { get; set; }
		public int FontSize { get; set; }
		public bool WordWrap { get; set; }
		public bool IsFitLetterToFrame { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		public bool Tilted { get; set; }
		public bool Wacky { get; set; }
		public bool Staggered { get; set; }
		public bool VerticalOrientation { get; set; }
		public int FontWidth { get; set; } = 100; // per cent of the letters' own width
		public int ExtraLetterSpacing { get; set; }
		public int ExtraLineSpacing { get; set; }
		public ShapeVariantion ShapeVariantion { get; set; } = new ShapeVariantion();
		public ColorEffect ColorEffect { get; set; } = new ColorEffect();
		public CustomSpecialEffect CustomSpecialEffect { get; set; }
		public List<CustomColorSurfaceDesc> CustomColorSurfaceList { get; set; } = Surfaces.Default();
	}

	// A line, rectangle or circle: one kind of object to the shell, each its own figure.
	public class ShapeEffect : ObjectPropertyBase
	{
		public enum Figure { Line, Rectangle, Circle }
		public Figure Kind { get; set; }
		public ShapeVariantion ShapeVariantion { get; set; } = new ShapeVariantion();
		public ColorEffect ColorEffect { get; set; } = new ColorEffect();
		public CustomSpecialEffect CustomSpecialEffect { get; set; }
		public List<CustomColorSurfaceDesc> CustomColorSurfaceList { get; set; } = Surfaces.Default();
	}

	public class BodyText : ObjectPropertyBase
	{
		public string FontName { get; set; }
		public int FontSize { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		public double LeftMargin { get; set; }
		public double TopMargin { get; set; }
		public double RightMargin { get; set; }
		public double BottomMargin { get; set; }
		public ColorEffect ColorEffect { get; set; } = new ColorEffect();
		public List<CustomColorSurfaceDesc> CustomColorSurfaceList { get; set; } = Surfaces.Default();
	}

	public class VectorGraphic : ObjectPropertyBase
	{
		public string PathLink { get; set; }
		public ColorEffect ColorEffect { get; set; } = new ColorEffect();
		public List<CustomColorSurfaceDesc> CustomColorSurfaceList { get; set; } = Surfaces.Default();
	}

	// A photo or background.
	public class RasterGraphic : ObjectPropertyBase
	{
		public string PhotoFilePath { get; set; }
		public ShapeVariantion ShapeVariantion { get; set; } = new ShapeVariantion();
		public ColorEffect ColorEffect { get; set; } = new ColorEffect();
	}

	public class PhotoFrame : ObjectPropertyBase
	{
		public string FramePathLink { get; set; }
		// The photo in the frame: its quarter turns clockwise (0-3) and its scale (1 as put in).
		public int PhotoQuarterTurns { get; set; }
		public double PhotoScale { get; set; } = 1;
	}

	public class MonetCalendar : ObjectPropertyBase
	{
		public enum CalendarStyleType { EventCalendar1col }
		public enum TblHorizontalAlignment { LEFT, CENTER, RIGHT, left = LEFT, center = CENTER, right = RIGHT }
		public enum TblVerticalAlignment { TOP, MIDDLE, BOTTOM, Top = TOP, Middle = MIDDLE, Bottom = BOTTOM }

		public class TextStyle
		{
			// Set when the style stands for several cells that differ; null for a single text.
			public class MultipleStatus
			{
				public bool MultipleFonts { get; set; }
				public bool MultipleColors { get; set; }
				public bool MultipleStyles { get; set; }
				public bool MultipleSizes { get; set; }
				public bool MultipleHorAlign { get; set; }
				public bool MultipleVerAlign { get; set; }
			}
			public MultipleStatus TextStatus { get; set; }
			public string FontName { get; set; }
			public float FontSize { get; set; }
			public Color Color { get; set; }
			public bool Bold { get; set; }
			public bool Italic { get; set; }
			public bool Underline { get; set; }
			public TblHorizontalAlignment HorAlign { get; set; }
			public TblVerticalAlignment VerAlign { get; set; }
			public bool IgnoreFont { get; set; }
			public bool IgnoreFontSize { get; set; }
			public bool IgnoreColor { get; set; }
			public bool IgnoreStyle { get; set; }
			public bool IgnoreHorAlign { get; set; }
			public bool IgnoreVerAlign { get; set; }
		}

		public class Gridline
		{
			public bool ShowHorizontal { get; set; }
			public bool ShowVertical { get; set; }
			public Color Color { get; set; }
			public int Width { get; set; }
			public int Transparency { get; set; }
		}

		public class BorderStyle
		{
			public bool IsVisible { get; set; }
			public string ArtBorderName { get; set; }
			public Color Color { get; set; }
			public int Width { get; set; }
			public int Transparency { get; set; }
		}

		public class BackgroundStyle
		{
			public Color HeaderBackgound1 { get; set; }
			public Color HeaderBackgound2 { get; set; }
			public int HeaderBackgoundTransparency1 { get; set; }
			public int HeaderBackgoundTransparency2 { get; set; }
			public Color HeaderNumber1 { get; set; }
			public Color HeaderNumber2 { get; set; }
			public Color HeaderText1 { get; set; }
			public Color HeaderText2 { get; set; }
			public Color CellBackgound1 { get; set; }
			public Color CellBackgound2 { get; set; }
			public int CellBackgoundTransparency1 { get; set; }
			public int CellBackgoundTransparency2 { get; set; }
		}

		public CalendarSubType CalendarType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public DayOfWeek SysStartingDayOfWeek { get; set; }
		public string TitleFormat { get; set; }
		public int DayNameFormatID { get; set; }
		public bool IsMiniMonthVisible { get; set; }
		public bool IsUse24HourFormat { get; set; }
		public TextStyle TitleTextStyle { get; set; } = new TextStyle();
		public TextStyle CellTextStyle { get; set; } = new TextStyle();
		public TextStyle DayNameTextStyle { get; set; } = new TextStyle();
		public TextStyle DayNumberTextStyle { get; set; } = new TextStyle();
		public TextStyle MiniMonthTextStyle { get; set; } = new TextStyle();
		public TextStyle HourNumberTexStyle { get; set; } = new TextStyle();
		public Gridline GridlineProperties { get; set; } = new Gridline();
		public Gridline HeaderGridlineProperties { get; set; } = new Gridline();
		public BorderStyle Border { get; set; } = new BorderStyle();
		public BackgroundStyle BackgroundProperties { get; set; } = new BackgroundStyle();
		public CalendarBackgroundPattern BackgroundPattern { get; set; }
		public CalendarBackgroundPattern BackgroundNamePattern { get; set; }
	}

	public class MonetCalendarCell : ObjectPropertyBase
	{
		public class CellGraphicStyle
		{
			public bool IsGraphic { get; set; }
			public float Size { get; set; }
			public MonetCalendar.TblHorizontalAlignment HoriAlign { get; set; }
			public MonetCalendar.TblVerticalAlignment VertAlign { get; set; }
		}
		public CalendarSubType CalendarType { get; set; }
		public DateTime CellDate { get; set; }
		public string CellText { get; set; }
		public MonetCalendar.TextStyle TextStyle { get; set; } = new MonetCalendar.TextStyle();
		public CellGraphicStyle GraphicStyle { get; set; } = new CellGraphicStyle();
	}
}
