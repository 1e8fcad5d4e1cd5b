// Stand-in for the engine's user preferences: a plain stand-in. The per-view preferences are kept for the session.
// The program-wide preferences are kept in the registry under HKEY_CURRENT_USER\SOFTWARE\DocumentEngine\Preferences,
// one value each, named as the property (DWORDs for numbers, flags and enums; strings for names; the time stamp as
// a round-trip "o" string in UTC). The engine settings are values under SOFTWARE\DocumentEngine, read from
// HKEY_CURRENT_USER first, then HKEY_LOCAL_MACHINE: AppHomeURL and ProductRegistrationURL (strings, by default
// http://localhost/ and http://localhost/register), DesignerMode (DWORD, 0 = off, the default), BlankLayoutFolder
// (string: the folder of the blank layouts Blank.lyt and "A4 (Horizontal).lyt") and PaperStockCatalog (string,
// read by MonetDocument).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using MonetData.Enum;
using MonetData.Enum.UserInterface;

namespace MonetEngine.Controller
{
	public class UserPreferenceController
	{
		const string Key = @"SOFTWARE\DocumentEngine", PreferencesKey = Key + @"\Preferences";

		public UserPreferenceController(MonetView view) { }

		// An engine setting, or null when neither hive has it.
		internal static object Setting(string name) => Registry.GetValue(@"HKEY_CURRENT_USER\" + Key, name, null) ?? Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + Key, name, null);
		static object Get(string name) => Registry.GetValue(@"HKEY_CURRENT_USER\" + PreferencesKey, name, null);
		static void Set(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PreferencesKey))
			{
				if (value == null) key.DeleteValue(name, false);
				else key.SetValue(name, value);
			}
		}

		// Per view.
		public bool RulersVisible { get; set; } = true;
		public bool SnapToGuides { get; set; }
		public bool ResizeObjectAroundCenter { get; set; }

		// For the whole program.
		public static Language Language { get; }
		public static bool ApplicationDesignerMode => (Setting("DesignerMode") as int? ?? 0) != 0;
		public static StartupDialogType StartupDialogFlag { get => (StartupDialogType)(Get("StartupDialogFlag") as int? ?? (int)StartupDialogType.kTypeDialogBox); set => Set("StartupDialogFlag", (int)value); }
		public static string DefaultDocument { get => Get("DefaultDocument") as string; set => Set("DefaultDocument", value); }
		public static string DefaultFont { get => Get("DefaultFont") as string ?? "Arial"; set => Set("DefaultFont", value); }
		public static PaperSizeType DefaultPaperSize { get => (PaperSizeType)(Get("DefaultPaperSize") as int? ?? (int)PaperSizeType.kLetter); set => Set("DefaultPaperSize", (int)value); }
		public static MeasurementUnitType MeasurementUnit => DefaultPaperSize == PaperSizeType.Metric ? MeasurementUnitType.milimeters : MeasurementUnitType.INCHES;
		public static string MeasurementLabel => MeasurementUnit == MeasurementUnitType.INCHES ? "in" : "mm";
		// The blank layouts the start-up can open, by name, in the blank-layout folder.
		public static Dictionary<string, string> DefaultLayoutDictionary
		{
			get
			{
				string folder = Setting("BlankLayoutFolder") as string ?? "";
				return new Dictionary<string, string> { { "", Path.Combine(folder, "Blank.lyt") }, { "A4 (Horizontal)", Path.Combine(folder, "A4 (Horizontal).lyt") } };
			}
		}
		public static bool CheckForUpdatesFlag { get => (Get("CheckForUpdatesFlag") as int? ?? 0) != 0; set => Set("CheckForUpdatesFlag", value ? 1 : 0); }
		public static bool PromptBeforeCheckForUpdatesFlag { get => (Get("PromptBeforeCheckForUpdatesFlag") as int? ?? 1) != 0; set => Set("PromptBeforeCheckForUpdatesFlag", value ? 1 : 0); }
		public static DateTime CheckForUpdatesTimestamp
		{
			get => DateTime.TryParse(Get("CheckForUpdatesTimestamp") as string, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime t) ? t : default(DateTime);
			set => Set("CheckForUpdatesTimestamp", value.ToString("o", CultureInfo.InvariantCulture));
		}
		public static int MinCheckForUpdatesInterval => 1;
		public static int MaxCheckForUpdatesInterval => 365;
		public static int CheckForUpdatesInterval { get => Get("CheckForUpdatesInterval") as int? ?? 14; set => Set("CheckForUpdatesInterval", Math.Max(MinCheckForUpdatesInterval, Math.Min(MaxCheckForUpdatesInterval, value))); }
		// Point at this machine unless the settings say otherwise, never at a fixed outside address.
		public static string AppHomeURL => Setting("AppHomeURL") as string ?? "http://localhost/";
		public static string ProductRegistrationURL => Setting("ProductRegistrationURL") as string ?? "http://localhost/register";
	}
}
