// Stand-in for the engine's user preferences: a plain stand-in that keeps for the session what the shell sets.
using System;
using System.Collections.Generic;
using MonetData.Enum;
using MonetData.Enum.UserInterface;

namespace MonetEngine.Controller
{
	public class UserPreferenceController
	{
		public UserPreferenceController(MonetView view) { }

		// Per view.
		public bool RulersVisible { get; set; } = true;
		public bool SnapToGuides { get; set; }
		public bool ResizeObjectAroundCenter { get; set; }

		// For the whole program.
		public static Language Language { get; }
		public static bool ApplicationDesignerMode { get; }
		public static StartupDialogType StartupDialogFlag { get; set; } = StartupDialogType.kTypeSmart;
		public static string DefaultDocument { get; set; }
		public static string DefaultFont { get; set; } = "Arial";
		public static PaperSizeType DefaultPaperSize { get; set; } = PaperSizeType.kLetter;
		public static MeasurementUnitType MeasurementUnit => DefaultPaperSize == PaperSizeType.CM || DefaultPaperSize == PaperSizeType.Metric ? MeasurementUnitType.milimeters : MeasurementUnitType.INCHES;
		public static string MeasurementLabel => MeasurementUnit == MeasurementUnitType.INCHES ? "in" : "mm";
		// The blank layouts the start-up can open, by name; no layout files come with the stand-in.
		public static Dictionary<string, string> DefaultLayoutDictionary => new Dictionary<string, string> { { "", "" }, { "A4 (Horizontal)", "" } };
		public static bool CheckForUpdatesFlag { get; set; }
		public static bool PromptBeforeCheckForUpdatesFlag { get; set; } = true;
		public static DateTime CheckForUpdatesTimestamp { get; set; }
		public static int MinCheckForUpdatesInterval => 1;
		public static int MaxCheckForUpdatesInterval => 365;
		static int _interval = 14;
		public static int CheckForUpdatesInterval { get => _interval; set => _interval = Math.Max(MinCheckForUpdatesInterval, Math.Min(MaxCheckForUpdatesInterval, value)); }
		// Point at this machine, never at a fixed outside address.
		public static string AppHomeURL { get; } = "http://localhost/";
		public static string ProductRegistrationURL { get; } = "http://localhost/register";
	}
}
