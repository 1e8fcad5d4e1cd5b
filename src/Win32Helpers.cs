namespace PAShell 
{
    using System;
    using System.Windows;
    using System.IO;

    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using PAShell.CommonWindow;

	
	/// <summary>
	/// Contains functions to implement context-sensitive help for application dialogs.
	/// </summary>
	public class Win32Helpers
	{

        /// <summary>
        /// HTML Help window types
        /// </summary>
        public enum HtmlHelpCommand : uint
        {
            HH_DISPLAY_TOPIC = 0x0000,
            HH_HELP_FINDER = 0x0000,
            HH_DISPLAY_TOC = 0x0001,
            HH_DISPLAY_INDEX = 0x0002,
            HH_DISPLAY_SEARCH = 0x0003,
            HH_SET_WIN_TYPE = 0x0004,
            HH_GET_WIN_TYPE = 0x0005,
            HH_GET_WIN_HANDLE = 0x0006,
            HH_ENUM_INFO_TYPE = 0x0007,
            HH_SET_INFO_TYPE = 0x0008,
            HH_SYNC = 0x0009,
            HH_RESERVED1 = 0x000A,
            HH_RESERVED2 = 0x000B,
            HH_RESERVED3 = 0x000C,
            HH_KEYWORD_LOOKUP = 0x000D,
            HH_DISPLAY_TEXT_POPUP = 0x000E,
            HH_HELP_CONTEXT = 0x000F,
            HH_TP_HELP_CONTEXTMENU = 0x0010,
            HH_TP_HELP_WM_HELP = 0x0011,
            HH_CLOSE_ALL = 0x0012,
            HH_ALINK_LOOKUP = 0x0013,
            HH_GET_LAST_ERROR = 0x0014,
            HH_ENUM_CATEGORY = 0x0015,
            HH_ENUM_CATEGORY_IT = 0x0016,
            HH_RESET_IT_FILTER = 0x0017,
            HH_SET_INCLUSIVE_FILTER = 0x0018,
            HH_SET_EXCLUSIVE_FILTER = 0x0019,
            HH_INITIALIZE = 0x001C,
            HH_UNINITIALIZE = 0x001D,
            HH_SET_QUERYSERVICE = 0x001E,

            // Don't use the following commands with HtmlHelp directly,
            // unless you know what you're doing.
            //

            HH_PRETRANSLATEMESSAGE = 0x00fd, // Pre-translate a message so that Htmlhelp can distribute it to the HTMLHelp system windows.
            HH_SET_GLOBAL_PROPERTY = 0x00fc, // Set a property that applies to all HTMLHelp Viewer windows.			
            HH_SAFE_DISPLAY_TOPIC = 0x0020
        }

		private const ulong HID_BASE_RESOURCE = 0x20000;

        // Return hWnd of the window that HTML Help uses
        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelp", SetLastError = true)]
        public static extern IntPtr HtmlHelp(
        IntPtr hWndCaller, string helpFile, UInt32 command, Int32 data);

        /// <summary>
        /// Gets the full path of the specified documentation file.
        /// </summary>
        /// <param name="chmFileName">Name of the documentation file to find.</param>
        /// <returns>The full path of the specified documentation file.</returns>
        public static string GetDocumentationFilePath(string chmFileName)
        {
            string currentDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;            
            string chmPath = currentDirectory + "en-US\\" + chmFileName;
            if(!File.Exists(chmPath))
            {
                StyleMessageBox.Show(App.StrDict["strChmfileDoesExist"] + chmFileName);                
                return null;
            }
            return chmPath;
        }

        /// <summary>
        /// Displays application context-sensitive user help.
        /// </summary>
        /// <param name="owner">The <see cref="Window"/> that is the owner of the user help.</param>
        /// <param name="helpID"></param>
        public static void ShowContextHelp(Window owner, int helpID)
        {
            string chmPath = "Reference.chm";
            chmPath = GetDocumentationFilePath(chmPath);
            WindowInteropHelper owHelper = new WindowInteropHelper(owner);
        
            HtmlHelp(owHelper.Owner, chmPath,  (UInt32)HtmlHelpCommand.HH_HELP_CONTEXT, helpID);
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.Help, PAShell.Feature.UserExp.UEEvent.HELP_TOPIC, helpID.ToString());
            }
        }

        /// <summary>
        /// Displays application context-sensitive user help.
        /// </summary>
        /// <param name="handle">The <see cref="IntPtr"/> that is the handle of the parent window.</param>
        /// <param name="helpID"></param>
        public static void ShowContextHelp(IntPtr handle, int helpID)
        {
            string chmPath = "Reference.chm";
            chmPath = GetDocumentationFilePath(chmPath);

            HtmlHelp(handle, chmPath, (UInt32)HtmlHelpCommand.HH_HELP_CONTEXT, helpID);
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.Help, PAShell.Feature.UserExp.UEEvent.HELP_TOPIC, helpID.ToString());
            }
        }

        /// <summary>
        /// Displays application context-sensitive user help.
        /// </summary>
        /// <param name="handle">The <see cref="IntPtr"/> that is the handle of the parent window.</param>
        public static void ShowContextHelp(IntPtr handle)
        {
            string chmPath = "Reference.chm";
            chmPath = GetDocumentationFilePath(chmPath);

            HtmlHelp(handle, chmPath, (UInt32)HtmlHelpCommand.HH_HELP_FINDER, 0);
            if (Feature.UserExp.UserExp.IsEnabled)
            {
                Feature.UserExp.UserExp.Log(PAShell.Feature.UserExp.UEEventType.Help, PAShell.Feature.UserExp.UEEvent.HELP_TOPIC, "0");
            }
        }


		/// <summary>
		/// Displays InternalContext help based on a window or control's ID from the application's resource file
		/// </summary>
		/// <param name="owner">Window or control's parent</param>
		/// <param name="win32IDDDialog">Window or control's ID from the application's resource file</param>
		public static void ShowInternalContextHelp(Window owner, ulong win32IDDDialog)
		{
			// computing help context from win32 resource id. 
			//	 (view c:\Program Files\Microsoft Visual Studio .NET 2003\SDK\v1.1\Include\help_map.h)
			ulong helpID = HID_BASE_RESOURCE + win32IDDDialog;
			ShowContextHelp(owner, (int)helpID);
		}

        public static void ShowTutorialHelp(IntPtr handle)
        {
            string chmPath = "Tutorial.chm";
            chmPath = GetDocumentationFilePath(chmPath);

            HtmlHelp(handle, chmPath, (UInt32)HtmlHelpCommand.HH_HELP_FINDER, 0);
        }

    }
}
