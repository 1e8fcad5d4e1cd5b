/*
 * Reads and writes product settings in the Windows registry, and works out product identity from
 * attributes on the executing assembly. Registry paths are rooted at ConfigRoot, which is built
 * from a company name in App.StrDict and AssemblyTitle. Machine settings live under
 * HKEY_LOCAL_MACHINE and per-user settings under HKEY_CURRENT_USER. The getters return null, 0 or
 * an empty string when a key, value or expected value kind is missing, and several methods swallow
 * exceptions, so callers often cannot tell "absent" from "unreadable". ProductID is resolved once
 * and cached, and GetthumbNumPerDownload puts a user setting in front of a machine one. The fields
 * at the end are shared value names, file names and serial ids.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using MonetFramework;
using System.Reflection;
using PAShell.CommonWindow;



namespace PAShell.PASystem
{
    public static class ConfigReader
    {
        /// <summary>
        /// Read from the string dictionary when the class is first used. It appears in both the
        /// registry root and the AppData folder path, so changing it moves every setting.
        /// </summary>
        public static readonly string CompanyName = App.StrDict["strCompanyName"];

        /// <summary>
        /// A company name C and title T give SOFTWARE\C\T. This path is relative and is opened
        /// under both HKLM and HKCU.
        /// </summary>
        public static string ConfigRoot
        {
            get
            {
                return string.Format(@"SOFTWARE\{0}\{1}",CompanyName, ConfigReader.AssemblyTitle);
            }
        }

        public static string ProductName
        {
            get
            {
                // Fallback used when the assembly has no AssemblyProduct attribute or its Product
                // is empty. Only the first attribute found is consulted.
                string productName = "Print Artist Platinum";
                // Get the Product attribute of the executing assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if ( attributes.Length > 0 )
                {
                    AssemblyProductAttribute titleAttribute = (AssemblyProductAttribute)attributes[0];
                    if ( titleAttribute.Product != "" )
                    {
                        productName = titleAttribute.Product;
                    }
                }

                return productName;
            }
        }
        
        /// <summary>
        /// ProductID cache. 0 means unresolved, so a registry lookup that finds nothing is repeated
        /// on every read.
        /// </summary>
        static int _pid = 0;
        public static int ProductID
        {
            get
            {
                if ( _pid == 0 )
                {
                    // For Zuma-configuration trial builds the id comes from the serial id, not the
                    // registry. A case-insensitive match with SerialIdPlatinum gives 3953,
                    // SerialIdGold gives 4030, and anything else gives 4066. The result is cached
                    // and returned before the registry is opened.
                    if (ConfigReader.AssemblyConfiguration == "Zuma" && SNResolverV3.Instance.IsSupportTrial)
                    {
                        int NpaProductId = 4066; // PA
                        int DefaultProductId = NpaProductId;
                        string fullSerialId = SNResolverV3.Instance.GetFullSerialId();

                        if (string.Compare(fullSerialId, SerialIdPlatinum, true) == 0)
                        {
                            DefaultProductId = 3953;
                        }
                        else if (string.Compare(fullSerialId, SerialIdGold, true) == 0)
                        {
                            DefaultProductId = 4030;
                        }

                        _pid = DefaultProductId;

                        // We intentionally return here because we do not want to get product line
                        // from the registry for Zuma.
                        return _pid;
                    }

                    // Otherwise the id comes from HKLM ConfigRoot\Developer\ProductID. The (int)
                    // cast expects a DWORD value, and if nothing is found _pid stays 0.
                    using (RegistryKey topkey = Registry.LocalMachine.OpenSubKey(ConfigRoot))
                    {
                        if (topkey != null)
                        {
                            using (RegistryKey subkey = topkey.OpenSubKey("Developer"))
                            {
                                if (subkey != null )
                                {
                                    if ( subkey.GetValue("ProductID") != null )
                                    {
                                        _pid = (int)subkey.GetValue("ProductID");
                                    }
                                }
                            }
                        }                
                    }
                }

                return _pid;
            }
        }

        public static bool IsPAPlatinumESD
        {
            get
            {
                int NpaPlatinumProductId = 3953;
                // True only when ProductID resolves to 3953, the value the trial branch assigns
                // for a Platinum serial. Reading this property can trigger the first ProductID
                // lookup.
                return (ConfigReader.ProductID == NpaPlatinumProductId);
            }
        }
        public static bool IsPAGoldESD
        {
            get
            {
                int NpaGoldProductId = 4030;
                // Same test as IsPAPlatinumESD, against 4030, the Gold value.
                return (ConfigReader.ProductID == NpaGoldProductId);
            }
        }

        /// <summary>
        /// It returns the product name that should be shown to user.
        /// It is AssemblyTitle property which exists in from AssemblyInfo file under properties folder
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                // Starting from ProductName means ConfigRoot and the AppData path still get a last
                // segment when the title attribute is missing or empty.
                string title = ConfigReader.ProductName;
                
                // Get the Title attribute of the executing assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if ( attributes.Length > 0 )
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if ( titleAttribute.Title != "" )
                    {
                        title = titleAttribute.Title;
                    }
                }

                return title;
            }
        }

        public static string AssemblyConfiguration
        {
            get
            {
                // Stays empty when the attribute is absent. ProductID compares the result with
                // "Zuma" to decide whether to take the trial branch.
                string configuration = "";

                // Get the Configuration attribute of the executing assembly
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
                if ( attributes.Length > 0 )
                {
                    AssemblyConfigurationAttribute configurationAttribute = (AssemblyConfigurationAttribute)attributes[0];
                    if ( configurationAttribute.Configuration!= "" )
                    {
                        configuration = configurationAttribute.Configuration;
                    }
                }

                return configuration;
            }
        }
        
        public static string GetProductVersionStringFromAssemblyInfo()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Four-part version of the executing assembly, e.g. 1.2.0.0.
            var version = asm.GetName().Version.ToString();
            return version;
        }

        /// <summary>
        /// get information from config
        /// </summary>
        public static object GetConfigValue(string path, string key)
        {
            // A null or empty key returns null without opening the registry. Keys are opened
            // read-only under HKLM ConfigRoot.
            if ( !string.IsNullOrEmpty(key) )
            {
                RegistryKey topkey = Registry.LocalMachine.OpenSubKey(ConfigReader.ConfigRoot, false);
                if ( topkey != null )
                {
                    bool isNullKey = false;
                    if ( !string.IsNullOrEmpty(path) )
                    {
                        // Leading and trailing separators are trimmed, then each segment is opened
                        // in turn and its parent closed. For example, "\A\B\" opens A, then B
                        // under it. If any segment is missing the loop stops and the method
                        // returns null.
                        path = path.Trim(Path.DirectorySeparatorChar);
                        string[] keys = path.Split(Path.DirectorySeparatorChar);
                        foreach ( string k in keys )
                        {
                            RegistryKey temp = topkey.OpenSubKey(k);
                            topkey.Close();
                            topkey = temp;
                            if ( topkey == null )
                            {
                                isNullKey = true;
                                break;
                            }
                        }
                    }

                    if ( !isNullKey )
                    {
                        // The raw value comes back in whatever registry type it has, or null when
                        // the value name does not exist.
                        object obj = topkey.GetValue(key);
                        topkey.Close();
                        return obj;
                    }
                }
            }

            return null;
        }

        public static object GetConfigValue(string key)
        {
            return ConfigReader.GetConfigValue(null, key);
        }

        /// <summary>
        /// return AppData folder, create it if necessary
        /// </summary>
        public static string GetAppDataFolder()
        {
            // The folder is LocalApplicationData\Company\Title and is created on first use, so
            // callers can write to it straight away.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string dataPath = folder + "\\" + ConfigReader.CompanyName + "\\" + ConfigReader.AssemblyTitle;

            if ( !Directory.Exists(dataPath) )
            {
                Directory.CreateDirectory(dataPath);
            }

            return dataPath;
        }

        //get user application data Folder 
        public static string GetAppDataFileName(string fileName)
        {
            return ConfigReader.GetAppDataFolder() + "\\" + fileName;
        }

        //Determine whether the media player exists and is version 10.x or higher
        public static bool IsWMP10Installed()
        {
            // PlayerVersion is expected as comma-separated numbers, and only the first field is
            // compared, e.g. "10,0,0,1" gives 10 and returns true. A missing key, a non-string
            // value, fewer than two fields or a non-numeric first field all return false.
            using ( RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\MediaPlayer\PlayerUpgrade") )
            {
                if ( null != key )
                {
                    object version = key.GetValue("PlayerVersion");

                    if ( version is string )
                    {
                        string[] values = ((string)version).Split(',');

                        if ( 2 <= values.Length )
                        {
                            int server_play_num = 0;
                            if ( int.TryParse(values[0], out server_play_num) )
                            {
                                if ( 10 <= server_play_num )
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        // returns true if the configured paper size is 'A4'.
        public static bool PaperSizeIsA4()
        {
            object value = ConfigReader.GetConfigValue(PaperSizeKey);
            string strVal = value as string;

            // Exact, case-sensitive match, so a missing value, "a4" or any other text means not
            // A4.
            if ( strVal == "A4" )
                return true;

            return false;
        }

        
        // retrieve one Dword value
        public static int GetConfigValueDword(string key , string subKey)
        {
            // Reads HKLM ConfigRoot\key. It returns 0 when either name is empty, the key or value
            // is missing, or the value is not a DWORD, so a stored 0 looks the same as an absent
            // one.
            int dwordValue = 0;
            if ( !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(subKey) )
            {
                string sPath = ConfigRoot + "\\" + key;
                using (RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath , false))
                if ( subkey != null && subkey.GetValue(subKey) != null )
                {
                    var regValueKind = subkey.GetValueKind(subKey);

                    if ( (RegistryValueKind.DWord == regValueKind ) )
                    {
                        dwordValue = (int)subkey.GetValue(subKey);
                    }
                }
            }

            return dwordValue;
        }

        // retrieve one string value
        public static string GetConfigValueString(string key, string subKey)
        {
            string strValue = string.Empty;

            if ( !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(subKey) )
            {
                string sPath = ConfigRoot + "\\" + key;
                using (RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath , false))
                if ( subkey != null )
                {
                    try
                    {
                        // GetValueKind throws when the value name does not exist, and the catch
                        // turns that into the empty-string result.
                        var regValueKind = subkey.GetValueKind(subKey);

                        if (RegistryValueKind.String == regValueKind)
                        {
                            strValue = (string)subkey.GetValue(subKey);
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }
            }

            return strValue;
        }

        public static void SetConfigValueDword(string key, string subKey, int num)
        {
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(subKey))
            {
                string sPath = ConfigRoot + "\\" + key;

                try
                {
                    // Needs write access under HKLM. A missing key gives null and nothing is
                    // written, and access errors are swallowed, so the caller gets no signal
                    // either way.
                    using (RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath, true))
                    if (subkey != null)
                    {
                        subkey.SetValue(subKey, num, RegistryValueKind.DWord);
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        public static void SetConfigValueString(string key, string subKey, string str)
        {
            if ( !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(subKey) )
            {
                string sPath = ConfigRoot + "\\" + key;

                try
                {
                    // The key has to exist already; this method does not create it.
                    RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath, true);
                    if ( subkey != null )
                    {
                        subkey.SetValue(subKey, str, RegistryValueKind.String);
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }
        public static string[] GetConfigStringArray(string key)
        {
            List<string> strList = new List<string>();

            if ( !string.IsNullOrEmpty(key) )
            {
                string sPath = ConfigRoot + "\\" + key;
                using (RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath, false))
                if ( subkey != null )
                {
                    // Only string values are looked at, and the names (not the data) of those
                    // whose text parses as true are collected. Convert.ToBoolean returns false for
                    // null but throws on text other than true or false in any case, and that
                    // exception is not caught here.
                    string[] subValueNames = subkey.GetValueNames();
                    foreach ( var subValueName in subValueNames )
                    {
                        RegistryValueKind subKeyKind = subkey.GetValueKind(subValueName);
                        if ( RegistryValueKind.String == subKeyKind )
                        {
                            string val = (string)subkey.GetValue(subValueName);
                            if ( Convert.ToBoolean(val) )
                            {
                                strList.Add(subValueName);
                            }
                        }
                    }
                }
            }


            // An empty result comes back as null, not as an empty array, so callers must check for
            // null.
            return strList.Count > 0 ? strList.ToArray() : null;
        }

        public static string GetUserConfigValueString(string subkey)
        {
            string strValue = string.Empty;

            using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot , false))
            if ( regKey != null  )
            {
                try
                {
                    // The read is per-user, from HKCU ConfigRoot. A missing value makes
                    // GetValueKind throw, and the catch leaves the empty string.
                    var regValueKind = regKey.GetValueKind(subkey);

                    if (RegistryValueKind.String == regValueKind)
                    {
                        strValue = (string)regKey.GetValue(subkey);
                    }
                }
                catch (Exception)
                {
                    
                }
            }

            return strValue;
        }

        public static void SetUserConfigValueString(string subKey, string str)
        {
            try
            {
                // Does not create ConfigRoot under HKCU, so the value is dropped silently if the
                // key is absent.
                RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot, true);

                if (regKey != null)
                {
                    regKey.SetValue(subKey, str, RegistryValueKind.String);
                }
            }
            catch (Exception)
            {
                
            }
        }

        public static byte[] GetUserConfigValueBinary(string subkey)
        {
            byte[] ba = null;

            using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot, false))
            if (regKey != null)
            {
                try
                {
                    var regValueKind = regKey.GetValueKind(subkey);

                    // Only REG_BINARY data is returned. Any other kind, or a missing value, gives
                    // null.
                    if (RegistryValueKind.Binary == regValueKind)
                    {
                        ba = regKey.GetValue(subkey) as byte[];
                    }
                }
                catch (Exception)
                {
                    
                }
            }

            return ba;
        }

        public static void SetUserConfigValueBinary(string subKey, byte[] data)
        {
            try
            {
                using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot, true))
                if (regKey != null)
                {
                    // Like the string setter, this writes only into an existing HKCU ConfigRoot
                    // key.
                    regKey.SetValue(subKey, data, RegistryValueKind.Binary);
                }
            }
            catch (Exception)
            {
                
            }
        }

        public static int GetUserConfigValueDword(string subkey)
        {
            int dwordValue = 0;

            using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot, false))
            if (regKey != null)
            {
                try
                {
                    var regValueKind = regKey.GetValueKind(subkey);

                    if (RegistryValueKind.DWord == regValueKind)
                    {
                        // 0 is returned for a missing or non-DWORD value, just as with the
                        // machine-level DWORD getter.
                        dwordValue = (int)regKey.GetValue(subkey);
                    }
                }
                catch (Exception)
                {
                    
                }
            }

            return dwordValue;
        }

        public static void SetUserConfigValueDword(string subKey, int data)
        {
            try
            {
                RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ConfigRoot, true);

                // Unlike the other user setters, this one creates ConfigRoot under HKCU when it is
                // missing, so a first write still has a key to land in.
                if (regKey == null)
                    regKey = Registry.CurrentUser.CreateSubKey(ConfigRoot);

                if (regKey != null)
                {
                    using (regKey)
                        regKey.SetValue(subKey, data, RegistryValueKind.DWord);
                }
            }
            catch (Exception)
            {
                
            }
        }

        // number of thumbnails per download: user setting first, then the machine setting
        public static int GetthumbNumPerDownload()
        {
            // A user value of 0 counts as unset, so the machine value under Developer is tried
            // next. A positive machine value is copied to HKCU, and later calls read it from
            // there. If both are 0 or missing the result is 0.
            int thumbNum = GetUserConfigValueDword(thumbNumsPerDownLoad);
            if (thumbNum == 0)
            {
                thumbNum = GetConfigValueDword(DeveloperSubKey, thumbNumsPerDownLoad);
                if (thumbNum > 0)
                {
                    SetUserConfigValueDword(thumbNumsPerDownLoad, thumbNum);
                }
            }

            return thumbNum;
        }

        public static readonly string GraphicsKey = "GraphicCollectionsFolder";
        public static readonly string LargeGraphicsKey = "BonusGraphicCollectionsFolder";
        public static readonly string ScratchesKey = "BlankLayoutFolder";
        public static readonly string TemplatesKey = "PredesignedLayoutFolder";
        public static readonly string TemplatesPackPathKey = "CardpackLayoutFolder";

        public static readonly string BordersFile = "Borders.aex";
        public static readonly string BackgroundsFile = "Backgrounds";
        public static readonly string BasicShapesFile = "Basic Shapes.aex";
        public static readonly string PhotoFramesFile = "Photo Frames.aex";
        public static readonly string PlaceHolderFile = @"My Images\Placeholders.aex";

        public static readonly string PhotoFrameCategoryName = "Photo Frames";
        public static readonly string FavoriteLibraryFileName = "Favorite Library.xml";
        public static readonly string FavoriteLargeLibraryFileName = "Favorite Large Library.xml";
        public static readonly string FavoriteTemplateFileName = "Favorite Template.xml";
        public static readonly string FavoriteBlankTemplateFileName = "Favorite Blank Template.xml";
        public static readonly string UserExpEnabledKey = "UserExperience";

        public static readonly string ESDVersion = "ESD";

        public static readonly string ApplicationKey = "Directory";
        /// <summary>
        /// The same subkey name that ProductID opens with a literal string.
        /// </summary>
        public static readonly string DeveloperSubKey = "Developer";
        public static readonly string ProductIDKey = "ProductID";
        public static readonly string ProductLineKey = "ProductLine";

        public static readonly string PathLinkXpath = "//pathlink";
        public static readonly string PhotoPathLinkXpath = "//PhotoPathLink";
        public static readonly string templateExtension = ".lyt";

        /// <summary>
        /// fileTypes lists extensions without dots, while zipfileTypes uses leading dots; both are
        /// upper case.
        /// </summary>
        public static readonly string[] fileTypes = new string[] { "JPG", "JPEG", "EMF", "WMF", "PNG", "BMP", "CMP", "GIF", "TIF", "TIFF" };
        public static readonly string[] zipfileTypes = new string[] { ".BMP", ".CMP", ".GIF", ".TIF", ".TIFF" };


        public static readonly string RootKey = "Directory";
        public static readonly string NGPEImageTrayFolderKey = "ImageTrayFolder";
        public static readonly string NGPEPathForExeKey = "NGPEPathForExe";
        /// <summary>
        /// PaperSizeIsA4 reads this as a value name directly under ConfigRoot in HKLM.
        /// </summary>
        public static readonly string PaperSizeKey = "PaperSize";
        //Tracked Upgrade Messages - Upgrade URL
        public static readonly string UpgradeInfoUrl = "http://www.cardvendor.example/cardtrial";
        public static readonly string UpgradeUrl = "http://www.cardvendor.example/trial";

        public static readonly string PrimaryWebURL = "PrimaryWebURL";
        public static readonly string SecondaryWebURL = "SecondaryWebURL";
        /// <summary>
        /// GetthumbNumPerDownload reads this value name from HKCU and, as a fallback, from HKLM
        /// Developer.
        /// </summary>
        public static readonly string thumbNumsPerDownLoad = "ThumbnailNumbersPerDownload";

        public static readonly string SerialIdZuma = "{900726E7-FC9D-464d-9C74-460C290CEC7B}";
        /// <summary>
        /// SerialIdPlatinum and SerialIdGold are compared case-insensitively with the full serial
        /// id inside ProductID.
        /// </summary>
        public static readonly string SerialIdPlatinum = "{07B70D88-8F9A-4d09-912C-A8DC232594DF}";
        public static readonly string SerialIdGold = "{2860C555-167F-466c-AF8C-C97CBE432708}";
        public static readonly string ContentTreeTemplateFileHash = "ContentTreeTemplateFileHash";
        public static readonly string ContentTreeGraphicFileHash = "ContentTreeGraphicFileHash";
        public static readonly string STICategories = "STICategories";

        //Card Packs registry subkey
        public static readonly string CardPacksRegSubKey = "CardPacks";
    }
}
