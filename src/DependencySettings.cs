/*
 * Holds user interface preferences as WPF dependency properties so they can be bound, and persists
 * them to a text file under the user's local application data folder. Save writes one
 * "Name->Value" line per setting, and Load reads those lines back, matching each name to a
 * property. Both methods catch every exception and report success only through their return value.
 * SubmenuPlacement is an attached property stored on other elements and is never written to the
 * file. The file path is rebuilt from FileName on each access, so FileName must be set before Save
 * or Load if a different file is wanted.
 */
using System;
using PAShell.PASystem;
using System.Windows;
using System.IO;
using PAShell.Control;
using System.Windows.Controls.Primitives;
namespace PAShell
{
    public class DependencySettings : DependencyObject
    {
        #region Dependency Properties

        public static readonly DependencyProperty ShowToolbarTextProperty =
            DependencyProperty.Register("ShowToolbarText", typeof(bool), typeof(DependencySettings), new PropertyMetadata(true));
        /// <summary>
        /// Any DependencyObject can carry this value through SetSubmenuPlacement and
        /// GetSubmenuPlacement; elements that never set it read Bottom.
        /// </summary>
        public static readonly DependencyProperty SubmenuPlacementProperty =
            DependencyProperty.RegisterAttached("SubmenuPlacement", typeof(PlacementMode), typeof(DependencySettings), new PropertyMetadata(PlacementMode.Bottom));
        /// <summary>
        /// The registered default is true, but the constructor sets a local value of false, so new
        /// instances report false.
        /// </summary>
        public static readonly DependencyProperty HideWelcomeScreenProperty =
            DependencyProperty.Register("HideWelcomeScreen", typeof(bool), typeof(DependencySettings), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowLayerToolbarProperty =
            DependencyProperty.Register("ShowLayerToolbar", typeof(bool), typeof(DependencySettings), new PropertyMetadata(true));
        /// <summary>
        /// A null directory is saved as "CurrentDirectory-&gt;", which Load skips, so it stays null
        /// after a round trip.
        /// </summary>
        public static readonly DependencyProperty CurrentDirectoryProperty =
            DependencyProperty.Register("CurrentDirectory", typeof(string), typeof(DependencySettings), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowPosAndSizeProperty =
            DependencyProperty.Register("ShowPosAndSize", typeof(bool), typeof(DependencySettings), new PropertyMetadata(true));

        /// <summary>
        /// Only the last path segment; StoragePath supplies the folders in front of it.
        /// </summary>
        private string _FileName = "DependencySettings.txt";
        #endregion

        /// <summary>
        /// These local values override the metadata defaults; ShowLayerToolbar and ShowPosAndSize
        /// keep their registered default of true.
        /// </summary>
        public DependencySettings()
        {
            ShowToolbarText = true;
            HideWelcomeScreen = false;
        }

        public static void SetSubmenuPlacement(DependencyObject obj, PlacementMode placement)
        {
            obj.SetValue(SubmenuPlacementProperty, placement);
        }
        public static PlacementMode GetSubmenuPlacement(DependencyObject obj)
        {
            return (PlacementMode)obj.GetValue(SubmenuPlacementProperty);
        }

        public bool ShowToolbarText
        {
            get { return (bool)GetValue(ShowToolbarTextProperty); }
            set { this.SetValue(ShowToolbarTextProperty, value); }
        }

        public bool HideWelcomeScreen
        {
            get { return (bool)GetValue(HideWelcomeScreenProperty); }
            set { this.SetValue(HideWelcomeScreenProperty, value); }
        }

        public bool ShowLayerToolbar
        {
            get { return (bool)GetValue(ShowLayerToolbarProperty); }
            set { SetValue(ShowLayerToolbarProperty, value); }
        }

        public string CurrentDirectory
        {
            get { return GetValue(CurrentDirectoryProperty) as string; }
            set { SetValue(CurrentDirectoryProperty, value); }
        }

        public bool ShowPosAndSize
        {
            get { return (bool)GetValue(ShowPosAndSizeProperty); }
            set { SetValue(ShowPosAndSizeProperty, value); }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        /// <summary>
        /// Computed on every read as LocalApplicationData, then CompanyName, then AssemblyTitle,
        /// then FileName; with the default name the file sits at
        /// ...\CompanyName\AssemblyTitle\DependencySettings.txt.
        /// </summary>
        private string StoragePath
        {
            get
            {
                string rpn = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                rpn = Path.Combine(rpn, ConfigReader.CompanyName);
                rpn = Path.Combine(rpn, ConfigReader.AssemblyTitle);
                rpn = Path.Combine(rpn, FileName);
                return rpn;
            }
        }

        /// <summary>
        /// Returns true only if the folder and the whole file were written; any exception, such as
        /// denied access, yields false.
        /// </summary>
        public bool Save()
        {
            bool isSave = false;
            try
            {
                // CreateDirectory builds every missing folder on the path and does nothing when
                // they already exist.
                if (false == File.Exists(StoragePath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(StoragePath)); //create folders
                }

                // StreamWriter replaces any existing file rather than appending.
                using (StreamWriter sw = new StreamWriter(StoragePath))
                {
                    // Booleans format as "True" or "False", which bool.TryParse accepts when Load
                    // reads them back.
                    sw.WriteLine(string.Format("ShowToolbarText->{0}", ShowToolbarText));
                    sw.WriteLine(string.Format("HideWelcomeScreen->{0}", HideWelcomeScreen));
                    sw.WriteLine(string.Format("ShowLayerToolbar->{0}", ShowLayerToolbar));
                    sw.WriteLine(string.Format("CurrentDirectory->{0}", CurrentDirectory));
                    sw.WriteLine(string.Format("ShowPosAndSize->{0}", ShowPosAndSize));
                }

                isSave = true;

            }
            catch (Exception) { }
            return isSave;
        }

        public bool Load()
        {
            bool isLoad = false;
            try
            {

                // The true argument lets the reader detect the encoding from a byte order mark; a
                // missing file throws, so Load returns false and the current values stay as they
                // are.
                using (StreamReader sr = new StreamReader(StoragePath, true))
                {
                    string txt = null;
                    while((txt = sr.ReadLine()) != null)
                    {
                        // Empty pieces are dropped, so "CurrentDirectory->" yields a single
                        // element and the length check skips the line.
                        string[] sArray = txt.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
                        if (sArray.Length < 2)
                            continue;
                        // Names match case-sensitively; unknown names are ignored, and a boolean
                        // that fails to parse leaves that property unchanged.
                        switch(sArray[0])
                        {
                            case "ShowToolbarText":
                                bool isShowToolbarText;
                                if (bool.TryParse(sArray[1], out isShowToolbarText))
                                    ShowToolbarText = isShowToolbarText;
                                break;
                            case "HideWelcomeScreen":
                                bool isHideWelcomeScreen;
                                if (bool.TryParse(sArray[1], out isHideWelcomeScreen))
                                    HideWelcomeScreen = isHideWelcomeScreen;
                                break;
                            case "ShowLayerToolbar":
                                bool isShowLayerToolbar;
                                if (bool.TryParse(sArray[1], out isShowLayerToolbar))
                                    ShowLayerToolbar = isShowLayerToolbar;
                                break;
                            case "CurrentDirectory":
                                // Taken as is with no validation of the path.
                                CurrentDirectory = sArray[1];
                                break;
                            case "ShowPosAndSize":
                                bool isShowPosAndSize;
                                if (bool.TryParse(sArray[1], out isShowPosAndSize))
                                    ShowPosAndSize = isShowPosAndSize;
                                break;
                        }                                            
                    }
                }

                // True once the file was read, even if it was empty or no line matched.
                isLoad = true;

            }
            catch (Exception) { }
            return isLoad;
        }
    }
}
