/*
 * Lazily built, process-wide objects: dependency settings, the template and blank-template content
 * trees, two graphics library trees, template digit prefixes and the recent-file manager. Each
 * property builds its object on first read and returns the same instance afterwards, and no
 * locking is done. The ESD flag is read only while a root is being built, so it must be set before
 * the first read. DigitPrefixEntries is derived from TemplateRoot and triggers its load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telranix.ContentBrowser.Extension;
using Telranix.ContentBrowser.Extension.TemplateItems;
using Telranix.ContentBrowser.Extension.LibraryItems;
using PAShell.PASystem;

namespace PAShell
{
    public static class GlobalContext
    {
        #region DIGIT
        /// <summary>
        /// Changing this after a root is built does not affect the cached root.
        /// </summary>
        public static bool ESD = false;
        #endregion

        #region Field
        static DependencySettings _settings = null;
        static TemplateCategoryItem _templateRoot;
        static TemplateCategoryItem _blankTemplateRoot;
        static LibraryCategoryItem _graphicRoot;
        static LibraryCategoryItem _largeGraphicRoot;
        static RecentFileManager _recentFileManager;
        #endregion

        #region Property
        public static DependencySettings DependencySettings
        {
            get
            {
                // The settings are loaded once, when first requested.
                if (_settings == null)
                {
                    _settings = new DependencySettings();
                    _settings.Load();
                }
                return _settings;
            }
        }

        public static TemplateCategoryItem TemplateRoot
        {
            get
            {
                // If the main tree file is missing, the field stays null. This read returns null
                // and the next read tries again.
                if (null == _templateRoot)
                {
                    #region DIGIT
                    // The tail of ConfigRoot from its first backslash is appended to the local
                    // application data folder, so "A\B" adds "\B". A ConfigRoot without a
                    // backslash makes IndexOf return -1 and Substring throw.
                    String appDataLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + PAShell.PASystem.ConfigReader.ConfigRoot.Substring(PAShell.PASystem.ConfigReader.ConfigRoot.IndexOf('\\')); 
                    // The result is <templates folder>\en-US\ContentTree.xml.
                    String templateTreeFile = System.IO.Path.Combine(ConfigReader.GetConfigValue(ConfigReader.TemplatesKey) as String,
                        "en-US") + "\\ContentTree.xml";
                    if (ESD)
                    {
                        // In ESD mode the user-folder copy of the tree replaces the
                        // application-folder path only when that file exists.
                        String ESDTemplateTree = templateTreeFile.Replace(ESDImageProcessor.ESDImgProcessor.appFolder, ESDImageProcessor.ESDImgProcessor.userFolder);
                        if (System.IO.File.Exists(ESDTemplateTree))
                            templateTreeFile = ESDTemplateTree;
                    }
                    #endregion

                    if(System.IO.File.Exists(templateTreeFile))
                    {
                        //try templates packs
                        String templateCardPackPath = ConfigReader.GetConfigValue(ConfigReader.TemplatesPackPathKey) as string;

                        string cardPackPath = string.Empty;
                        // With no pack path configured, cardPackPath is null and the folder search
                        // below is skipped.
                        if (templateCardPackPath != null)
                        {
                            cardPackPath = System.IO.Path.Combine(ConfigReader.GetConfigValue(ConfigReader.TemplatesPackPathKey) as string, "en-US");
                        }
                        else
                        {
                            cardPackPath = null;
                        }
                        List<String> cardPackTreeFiles = null;

                        string[] installedContentTree = null;
                        if (!string.IsNullOrEmpty(cardPackPath) && System.IO.Directory.Exists(cardPackPath))
                        {
                            // Every ContentTree.xml under the pack folder is found, at any depth.
                            installedContentTree = System.IO.Directory.GetFiles(cardPackPath, "ContentTree.xml", System.IO.SearchOption.AllDirectories);
                        }

                        // When the folder search finds nothing, pack keys are read from
                        // configuration. Each key maps to appDataLoc\Layouts -
                        // CardPacks\en-US\<key>\ContentTree.xml, and only existing files are kept.
                        // cardPackTreeFiles stays null if none exist.
                        if ((installedContentTree == null) || installedContentTree.Length == 0)
                        {
                            installedContentTree = ConfigReader.GetConfigStringArray(ConfigReader.CardPacksRegSubKey);
                            if (null != installedContentTree)
                            {
                                foreach (String cardPackKey in installedContentTree)
                                {
                                    String cardPackTreeFile = appDataLoc + "\\Layouts - CardPacks\\en-US\\" + cardPackKey + "\\ContentTree.xml";
                                    if (System.IO.File.Exists(cardPackTreeFile))
                                    {
                                        if (null == cardPackTreeFiles)
                                            cardPackTreeFiles = new List<String>();
                                        cardPackTreeFiles.Add(cardPackTreeFile);
                                    }
                                }
                            }
                        }
                        else
                        {
                            cardPackTreeFiles = new List<string>(installedContentTree);
                        }
                        _templateRoot = new TemplateCategoryItem();
                        _templateRoot.IsESDVersion = ESD;
                        // The main tree loads together with the card pack trees, which may be
                        // null.
                        _templateRoot.LoadContentTree(templateTreeFile, cardPackTreeFiles);
                    }
					
                    
                }
                return _templateRoot;
            }
        }

        static List<DigitPrefixEntry> s_DigitPrefixEntries;

        /// <summary>
        /// Built once from every template item. It takes the distinct DigitPrefix values in sorted
        /// order and drops null, so the prefixes "B", null, "A", "B" yield entries A and B, each
        /// with IsAllowed true.
        /// </summary>
        public static List<DigitPrefixEntry> DigitPrefixEntries
        {
            get
            {
                if (s_DigitPrefixEntries == null)
                {
                    var templateRoot = GlobalContext.TemplateRoot;
                    if (templateRoot == null)
                        return new List<DigitPrefixEntry>();
                    s_DigitPrefixEntries = new List<DigitPrefixEntry>();
                    var allTempItems = templateRoot.GetSearchResult(null);
                    var groups = allTempItems.Select(item => (item as TemplateImageItem).DigitPrefix).Distinct().OrderBy(item => item);
                    foreach (var prefix in groups)
                    {
                        if (prefix != null)
                        {
                            var entry = new DigitPrefixEntry { Prefix = prefix, IsAllowed = true };
                            s_DigitPrefixEntries.Add(entry);
                        }
                    }
                }
                return s_DigitPrefixEntries;
            }
        }

        /// <summary>
        /// The path is &lt;scratches folder&gt;\en-US\ContentTree.xml. Unlike TemplateRoot, there
        /// is no existence check and no ESD path swap, though IsESDVersion still follows ESD.
        /// </summary>
        public static TemplateCategoryItem BlankTemplateRoot
        {
            get
            {
                if (null == _blankTemplateRoot)
                {
                    String scratchesFolder = ConfigReader.GetConfigValue(ConfigReader.ScratchesKey) as String;
                    String blankTreeFolder = System.IO.Path.Combine(scratchesFolder, "en-US");

                    _blankTemplateRoot = new TemplateCategoryItem();
                    _blankTemplateRoot.IsESDVersion = ESD;
                    _blankTemplateRoot.LoadContentTree(System.IO.Path.Combine(blankTreeFolder, "ContentTree.xml"));
                }
                return _blankTemplateRoot;
            }
        }
		
		public static LibraryCategoryItem GraphicRoot
        {
            get
            {
                if (null == _graphicRoot)
                {
                    #region DIGIT
                    String appDataLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + PAShell.PASystem.ConfigReader.ConfigRoot.Substring(PAShell.PASystem.ConfigReader.ConfigRoot.IndexOf('\\'));
                    // The configured folder is joined to the file name with no separator, so the
                    // folder value itself must end in a backslash.
                    String graphicsTreeFile = (ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as String) + "ContentTree.xml";
                    if (ESD)
                    {
                        // The same ESD swap is used as for templates: the user-folder file is used
                        // only when it exists.
                        String ESDGraphicTreeFile = graphicsTreeFile.Replace(ESDImageProcessor.ESDImgProcessor.appFolder, ESDImageProcessor.ESDImgProcessor.userFolder);
                        if(System.IO.File.Exists(ESDGraphicTreeFile))
                            graphicsTreeFile = ESDGraphicTreeFile;
                    }
                    _graphicRoot = new LibraryCategoryItem();
                    _graphicRoot.IsESDVersion = ESD;
                    #endregion
                    _graphicRoot.LoadContentTree(graphicsTreeFile);

                }
                return _graphicRoot;
            }
        }

        public static LibraryCategoryItem LargeGraphicRoot
        {
            get
            {
                if (null == _largeGraphicRoot)
                {
                    #region DIGIT
                    String appDataLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + PAShell.PASystem.ConfigReader.ConfigRoot.Substring(PAShell.PASystem.ConfigReader.ConfigRoot.IndexOf('\\'));
                    // Unlike GraphicRoot, a backslash is inserted before the file name.
                    String graphicsTreeFile = (ConfigReader.GetConfigValue(ConfigReader.LargeGraphicsKey) as String) + @"\ContentTree.xml";
                    #endregion
                    if (ESD)
                    {
                        String ESDGraphicTreeFile = graphicsTreeFile.Replace(ESDImageProcessor.ESDImgProcessor.appFolder, ESDImageProcessor.ESDImgProcessor.userFolder);
                        if (System.IO.File.Exists(ESDGraphicTreeFile))
                            graphicsTreeFile = ESDGraphicTreeFile;
                    }
                    _largeGraphicRoot = new LibraryCategoryItem();
                    // Unlike the other roots, IsESDVersion is set to true whatever ESD holds.
                    _largeGraphicRoot.IsESDVersion = true;
                    _largeGraphicRoot.LoadContentTree(graphicsTreeFile);
                }
                return _largeGraphicRoot;
            }
        }

        #endregion

        public static RecentFileManager RecentFileManager
        {
            get
            {
                if (_recentFileManager == null)
                {
                    _recentFileManager = new RecentFileManager();
                }
                return _recentFileManager;
            }
        }
    }

    /// <summary>
    /// One distinct template digit prefix with a flag. DigitPrefixEntries returns the same list
    /// every time, so changes to IsAllowed persist for the life of the process.
    /// </summary>
    public class DigitPrefixEntry
    {
        public string Prefix { get; set; }

        public bool IsAllowed { get; set; }
    }
}
