/*
 * Numeric codes for user-experience events, the categories they fall under, and product
 * identifiers. Every member of these internal enums has a fixed value, so gaps such as 32, 43 or
 * 65 are unused codes. Renumbering a member changes the number any consumer receives.
 */
namespace PAShell.Feature.UserExp
{
    enum UEEvent
    {
        /*
        This set of userexperience events are ignorable.
        */
        Ignorable = 0,
        /// <summary>
        /// Ignorable is 0, so the four layout events take the values 1 to 4.
        /// </summary>
        LAYOUT_SELECT = Ignorable + 1,
        LAYOUT_ADDFAVORITE = Ignorable + 2,
        LAYOUT_REMOVEFAVORITE = Ignorable + 3,
        LAYOUT_REMOVEALLFAVORITES = Ignorable + 4,


        /// <summary>
        /// Codes from here on are grouped in tens by feature area; for example, 41 and 42 belong to
        /// text.
        /// </summary>
        GRAPHIC_ADDFROMFILE = 11,
        GRAPHIC_ADDFROMLIBRARY = 12,

        BACKGROUND_SET = 31,
        BORDER_ADD = 33,

        TEXT_ADD = 41,
        TEXT_EDIT = 42,

        EXPORT_IMAGE = 51,
        EXPORT_HTML = 52,
        EXPORT_PDF = 53,
        EXPORT_ECARD = 54,

        HELP_USERGUIDE = 61,
        HELP_WEBSITE = 62,
        HELP_TUTORIAL = 63,
        HELP_TOPIC = 64,

        LAYOUT_SEARCH = 66,
        GRAPHIC_SEARCH = 67,

        OPTION_SHOWWELCOME = 71,
        OPTION_RULERS = 74,

        ARRANGE_ALIGN = 81,
        ARRANGE_ROTATE = 82,
        ARRANGE_FLIP = 83,
        ARRANGE_GROUP = 85,

        SAVE_PROJECT = 90,
        SAVE_PROJECT_FAILED = 91,

        PRINT = 101,
        PRINTPREVIEW = 102,
        PAGESETUP = 103,
        PRINTWIZARD = 104,

        ADDRESSBOOK = 105,
        CHANGESTOCK = 106,

        /// <summary>
        /// These resolve to 300 through 304 and come after CHANGESTOCK's 106.
        /// </summary>
        LAYOUT_DOWNLOAD = Ignorable + 300,
        GRAPHIC_DOWNLOAD = Ignorable + 301,
        LAYOUT_DOWNLOAD_FAILED = Ignorable + 302,
        GRAPHIC_DOWNLOAD_FAILED = Ignorable + 303,
        CLEAR_CACHE = Ignorable + 304,
    }

    enum UEEventType
    {
        Startup = 1,
        Shutdown = 2,
        AppInfo = 3,
        UserDefine = 4,
        OperateSystem = 5,
        HardwareInfo = 6,
        CommandWithContent = 10,
        Command = 11,
        Help = 80,
    }

    enum UserExpProductID
    {
        /// <summary>
        /// The identifiers are explicit and not in ascending order, so they must not be treated as
        /// a sequence.
        /// </summary>
        PrintArtist25Platinum = 4227,
        PrintArtist24PlatinumESD = 3953,
        PrintArtist24Gold = 3954,
        PrintArtist24GoldESD = 4030,
        PrintArtist24SilverESD = 4066
    }

}
