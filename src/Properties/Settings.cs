using System.Configuration;

namespace PAShell.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserBackgroundZoomValue { get { return (double)this["BrowserBackgroundZoomValue"]; } set { this["BrowserBackgroundZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserBorderZoomValue { get { return (double)this["BrowserBorderZoomValue"]; } set { this["BrowserBorderZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserGraphicZoomValue { get { return (double)this["BrowserGraphicZoomValue"]; } set { this["BrowserGraphicZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserLargeGraphicZoomValue { get { return (double)this["BrowserLargeGraphicZoomValue"]; } set { this["BrowserLargeGraphicZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserPhotoFrameZoomValue { get { return (double)this["BrowserPhotoFrameZoomValue"]; } set { this["BrowserPhotoFrameZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserProjectZoomValue { get { return (double)this["BrowserProjectZoomValue"]; } set { this["BrowserProjectZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("128")]
        public double BrowserShapeZoomValue { get { return (double)this["BrowserShapeZoomValue"]; } set { this["BrowserShapeZoomValue"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastGraphicLibraryOpenPath { get { return (string)this["LastGraphicLibraryOpenPath"]; } set { this["LastGraphicLibraryOpenPath"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastGraphicOpenPath { get { return (string)this["LastGraphicOpenPath"]; } set { this["LastGraphicOpenPath"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastProjectOpenPath { get { return (string)this["LastProjectOpenPath"]; } set { this["LastProjectOpenPath"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastScratchOpenPath { get { return (string)this["LastScratchOpenPath"]; } set { this["LastScratchOpenPath"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MainWindowWidth { get { return (int)this["MainWindowWidth"]; } set { this["MainWindowWidth"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MainWindowHeight { get { return (int)this["MainWindowHeight"]; } set { this["MainWindowHeight"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MainWindowLeft { get { return (int)this["MainWindowLeft"]; } set { this["MainWindowLeft"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MainWindowTop { get { return (int)this["MainWindowTop"]; } set { this["MainWindowTop"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MainWindowMaximized { get { return (bool)this["MainWindowMaximized"]; } set { this["MainWindowMaximized"] = value; } }

        [UserScopedSetting, DefaultSettingValue("800")]
        public double PreviewWindowWidth { get { return (double)this["PreviewWindowWidth"]; } set { this["PreviewWindowWidth"] = value; } }

        [UserScopedSetting, DefaultSettingValue("600")]
        public double PreviewWindowHeight { get { return (double)this["PreviewWindowHeight"]; } set { this["PreviewWindowHeight"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowSelectionNumReminder { get { return (bool)this["ShowSelectionNumReminder"]; } set { this["ShowSelectionNumReminder"] = value; } }
    }
}
