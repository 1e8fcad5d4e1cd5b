/*
 * Coordinates how the main shell window opens, shows, saves and closes documents, and how it
 * manages the welcome screen and the modeless insert panes. Opening goes through
 * CreateDocumentView, then OpenDocument, then MonetDocument, and a new MonetView is then created;
 * template items are first extracted to a file and have their "[Year]" placeholders filled in. The
 * OpenFileCopy flag and the autoEvent wait handle are shared state that must be set or held around
 * an open. Closing and shutdown walk every view, prompt for each dirty document, destroy the views
 * and then persist pane zoom values and window placement through SaveAppProperties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using Telranix.ContentBrowser.Extension;
using Telranix.ContentBrowser.Extension.TemplateItems;
using Telranix.MediaExpert.Interop;
using PAShell.CommonWindow;
using PAShell.Feature.Browser;
using PAShell.Feature.Layer;
using PAShell.Feature.Paper;
using PAShell.Feature.UserExp;
using PAShell.Feature.View;
using PAShell.PASystem;
using PAShell.WinForms;
using HPILib;
using ESDImageProcessor;
using MonetData;
using MonetData.Enum;
using MonetData.ObjectProperty.Base;
using MonetData.Struct;
using MonetEngine;
using MonetEngine.Controller;
using MonetFramework;
namespace PAShell
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        /// <summary>
        /// Collapses the document-only menus (Edit, View, Insert, Format, Object) so they take no
        /// layout space while no document is shown; ShowDocMenuItems reverses it.
        /// </summary>
        private void HideDocMenuItems()
        {
            this.menuitemEdit.Visibility = Visibility.Collapsed;
            this.menuitemView.Visibility = Visibility.Collapsed;
            this.menuitemInsert.Visibility = Visibility.Collapsed;
            this.menuitemFormat.Visibility = Visibility.Collapsed;
            this.menuitemObject.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Makes the document-only menus visible again; called after a document has been opened so
        /// the menu bar matches an editable view.
        /// </summary>
        private void ShowDocMenuItems()
        {
            this.menuitemEdit.Visibility = Visibility.Visible;
            this.menuitemView.Visibility = Visibility.Visible;
            this.menuitemInsert.Visibility = Visibility.Visible;
            this.menuitemFormat.Visibility = Visibility.Visible;
            this.menuitemObject.Visibility = Visibility.Visible;
        }
        
        /// <summary>
        /// Chooses the first document at startup: a command-line path takes priority, then a blank
        /// project if the preference is Blank or the welcome screen is hidden by settings. In every
        /// other case nothing is opened and false is returned.
        /// </summary>
        private bool SetupStartupProject()
        {
            MonetData.Enum.StartupDialogType nPref = UserPreferenceController.StartupDialogFlag;

            bool bRet = false;
            if (_commandLines.Length > 0)
            {
                // Only the first command-line argument is used as the file to open; any further
                // arguments are ignored here.
                string strIdleProject = _commandLines[0];
                bRet = OpenStartupProject(strIdleProject);
            }
            else if (nPref == MonetData.Enum.StartupDialogType.Blank || GlobalContext.DependencySettings.HideWelcomeScreen)
            {
                bRet = OpenBlankProject();
            }

            return bRet;
        }

        public bool OpenBlankProject()
        {
            bool bRet = false;
            // With an A4 paper configuration the lookup key for the blank layout is switched, so
            // the fallback below picks the horizontal A4 blank.
            if (PASystem.ConfigReader.PaperSizeIsA4())
            {
                strBlank = "A4 (Horizontal)";
            }

            string strDefault = UserPreferenceController.DefaultDocument;
            if (!string.IsNullOrEmpty(strDefault))            
            {
                // A leading '*' is stripped before opening, so a stored value of "*Card.pub" opens
                // "Card.pub".
                if (strDefault[0] == '*')
                {
                    strDefault = strDefault.Substring(1);
                }

                bRet = OpenStartupProject(strDefault);
            }

            // Falls back to the blank layout when there is no default document or it failed to
            // open.
            if (!bRet)
            {
                // The layout dictionary is read from user preferences once and then cached in the
                // field for later calls.
                if (_dictionaryBlankLayout == null)
                {
                    _dictionaryBlankLayout = UserPreferenceController.DefaultLayoutDictionary;
                }

                strDefault = _dictionaryBlankLayout[strBlank];
                bRet = OpenStartupProject(strDefault);
            }

            return bRet;
        }

        /// <summary>
        /// Opens a startup file with LYT files allowed, closing the welcome screen first so the new
        /// view is visible. Returns true only when a document was obtained, which also covers the
        /// case where the file was already open and its view was simply activated.
        /// </summary>
        private bool OpenStartupProject(string filePath)
        {
            MonetDocument doc = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                CloseWelcomeScreen2();
                doc = CreateDocumentView(filePath, true);
            }

            return (doc != null);
        }

        /// <summary>
        /// Runs when the application's active view changes. It reads the current ActiveView rather
        /// than the argument, replays any existing selection to the property UI through
        /// view_ObjectSelected, and syncs the zoom slider to the view's zoom. The window is
        /// activated even when the view is null.
        /// </summary>
        private void Me_ActiveViewChanged(MonetView view)
        {
            if (view!=null)
            {
                if(ActiveView.SelectionType!=SelectionType.None)
                {
                    ObjectPropertyBase  prop=ActiveView.ObjectController.GetSelectionProperty();
                    this.view_ObjectSelected(prop);
                }
                using (new Commands.AutoPauseCommand())
                {
                    // The slider assignment happens inside an AutoPauseCommand scope that is
                    // disposed right after it.
                    this.ZoomSlider.Value = ActiveView.ZoomController.GetZoom();
                }
            }
            this.Activate();
        }

        /// <summary>
        /// Creating any view while the welcome screen is in state 2 dismisses it, so a view opened
        /// from anywhere replaces the welcome screen.
        /// </summary>
        private void Me_ViewCreated(MonetView view)
        {
            if (this.nWelcomeScreenActive == 2)
            {
                CloseWelcomeScreen2();
            }
        }

        /// <summary>
        /// Switches the window into the welcome-screen state: it resets the toolbar if a view is
        /// active, hides the document area, menu, zoom and status panels, and records state 2 in
        /// nWelcomeScreenActive, which Me_ViewCreated checks. Floating windows that would cover the
        /// welcome screen are hidden but kept alive.
        /// </summary>
        public void DisplayWelcomeScreen2(bool bEnableCloseButton)
        {
            if (this.ActiveView != null)
            {
                SwitchToolbar(null, null);
            }
            this._view.Visibility = Visibility.Hidden;
            this._mainMenu.Visibility = Visibility.Collapsed;
            this.ZoomPanel.Visibility = Visibility.Collapsed;
            this.StatusPanel.Visibility = Visibility.Collapsed;
            this.nWelcomeScreenActive = 2;

            // The color window is hidden only if it has been loaded; the insert panes are also
            // checked for null because they are created lazily.
            if (this.m_colorWin.IsLoaded)
            {
                this.m_colorWin.Hide();
            }
            if (this._insertItemPane != null && this._insertItemPane.IsLoaded)
            {
                this._insertItemPane.Hide();
            }
            if (this._insertItemPane4LargeLib != null && this._insertItemPane4LargeLib.IsLoaded)
            {
                this._insertItemPane4LargeLib.Hide();
            }
            LayerWindow.HideWindow();
        }

        /// <summary>
        /// Restores the document area, zoom and status panels and the main menu, focuses the window
        /// and resets nWelcomeScreenActive to 0. Panes hidden by DisplayWelcomeScreen2 are not
        /// shown again here.
        /// </summary>
        public void CloseWelcomeScreen2()
        {
            this._view.Visibility = Visibility.Visible;
            this.ZoomPanel.Visibility = Visibility.Visible;
            this.StatusPanel.Visibility = Visibility.Visible;
            this.Focus();

            this._mainMenu.Visibility = Visibility.Visible;
            this.nWelcomeScreenActive = 0;
        }

        /// <summary>
        /// Closes every view for an application shutdown and returns false to abort it. Dirty
        /// documents get a Yes/No prompt, with an "answer to all" option when more than one
        /// document is dirty. Views are destroyed one at a time as the loop goes, so if a save
        /// fails, the views handled before it are already gone.
        /// </summary>
        private bool PreShutdownApplication()
        {
            List<MonetView> viewlist = this._view.GetAllViews();

            bool bAnswerToAll = false;
            MessageBoxResult MsgResult = MessageBoxResult.None;
            int nDirtyDocumentCount = 0;

            // First pass only counts dirty documents, to decide whether the "answer to all"
            // checkbox is offered in the prompts.
            foreach (MonetView view in viewlist)
            {
                if (view.Document.IsDirty)
                {
                    nDirtyDocumentCount++;
                }
            }

            bool bShowAnswerToAll = nDirtyDocumentCount > 1;

            foreach (MonetView view in viewlist)
            {
                if (view.Document.IsDirty)
                {
                    string strMsg = "";
                    if (App.Current != null)
                    {
                        strMsg = App.Current.FindResource("SaveChanges") as string;
                    }
                    // A trailing '*' marks unsaved changes in the title and is removed for the
                    // prompt, so "Card*" is shown as "Card".
                    if (view.Document.Title.EndsWith("*"))
                    {
                        strMsg = string.Format(strMsg, view.Document.Title.Substring(0, view.Document.Title.Length - 1));
                    }
                    else
                    {
                        strMsg = string.Format(strMsg, view.Document.Title);
                    }
                    // Once the user picks "answer to all", no further prompts appear and the last
                    // MsgResult is reused for every remaining dirty document.
                    if (!bAnswerToAll && strMsg != null)
                    {
                        MsgResult = StyleMessageBox.Show(strMsg, null, MessageBoxButton.YesNo, MessageBoxImage.Question, bShowAnswerToAll, out bAnswerToAll);
                    }
                    if (MessageBoxResult.Yes == MsgResult)
                    {
                        this.OnFileSave(view);
                        // If the document is still dirty after OnFileSave, shutdown stops here and
                        // the remaining views stay open.
                        if (view.Document.IsDirty) // save was cancelled or failed, keep the view open
                        {
                            return false;
                        }
                    }
                }
                // Clean documents, saved documents and documents answered No all reach this line
                // and have their view destroyed.
                view.Destory(true, true);
            }

            SaveAppProperties();
            return true;
        }
       
        /// <summary>
        /// Handles the main window's Closing event with the same per-document prompting as
        /// PreShutdownApplication, but with a Cancel button that sets e.Cancel and stops closing.
        /// Views are destroyed as they are handled. Settings are saved and owned windows are closed
        /// only when closing was not cancelled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            List<MonetView> viewlist = this._view.GetAllViews();

            bool bAnswerToAll = false;
            MessageBoxResult MsgResult = MessageBoxResult.None;
            int nDirtyDocumentCount = 0;

            foreach (MonetView view in viewlist)
            {
                if (view.Document.IsDirty)
                {
                    nDirtyDocumentCount++;
                }
            }

            bool bShowAnswerToAll = nDirtyDocumentCount > 1;

            try
            {
                // With "answer to all" checked, the remembered MsgResult applies to every later
                // dirty document, so a Cancel answer also stops at the next dirty one.
                foreach (MonetView view in viewlist)
                {
                    if (view.Document.IsDirty)
                    {
                        string strMsg = App.Current.FindResource("SaveChanges") as string;
                        if (view.Document.Title.EndsWith("*"))
                        {
                            strMsg = string.Format(strMsg, view.Document.Title.Substring(0, view.Document.Title.Length - 1));
                        }
                        else
                        {
                            strMsg = string.Format(strMsg, view.Document.Title);
                        }
                        if (!bAnswerToAll)
                        {
                            MsgResult = StyleMessageBox.Show(strMsg, null, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, bShowAnswerToAll, out bAnswerToAll);
                        }
                        if (MessageBoxResult.Yes == MsgResult)
                        {
                            this.OnFileSave(view);
                            // A save that leaves the document dirty cancels closing instead of
                            // discarding the changes.
                            if (view.Document.IsDirty) // save was cancelled or failed, keep the window open
                            {
                                e.Cancel = true;
                                return;
                            }
                            view.Destory(true, true);
                        }
                        else if (MessageBoxResult.No == MsgResult)
                        {
                            view.Destory(true, true);
                        }
                        else if (MessageBoxResult.Cancel == MsgResult)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        view.Destory(true, true);
                    }
                }
            }
            catch (Exception ex)
            { 
                StyleMessageBox.Show(ex.Message);
                // After an exception the message is shown, and closing goes on only if no
                // remaining view holds unsaved changes.
                if (this._view.GetAllViews().Exists(v => v.Document.IsDirty)) // keep unsaved work open
                {
                    e.Cancel = true;
                    return;
                }
            }
            
            SaveAppProperties();

            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Shutdown, UEEvent.Ignorable, null);
            }

            CloseOwnedWindows();
        }

        /// <summary>
        /// Persists the zoom value of each insert pane that has been created, plus the main window
        /// size, maximized state and position, to application settings. Panes never opened keep
        /// their earlier saved values.
        /// </summary>
        private void SaveAppProperties()
        {
            if (this._insertItemPane != null)
            {
                PAShell.Properties.Settings.Default.BrowserGraphicZoomValue = this._insertItemPane.ZoomValue;
            }
            if (this._insertPhotoFramePane != null)
            {
                PAShell.Properties.Settings.Default.BrowserPhotoFrameZoomValue = this._insertPhotoFramePane.ZoomValue;
            }
            if (this._insertShapePane != null)
            {
                PAShell.Properties.Settings.Default.BrowserShapeZoomValue = this._insertShapePane.ZoomValue;
            }
            if (this._insertBorderPane != null)
            {
                PAShell.Properties.Settings.Default.BrowserBorderZoomValue = this._insertBorderPane.ZoomValue;
            }
            if (this._insertItemPane4LargeLib != null)
            {
                PAShell.Properties.Settings.Default.BrowserLargeGraphicZoomValue = this._insertItemPane4LargeLib.ZoomValue;
            }

            PAShell.Properties.Settings.Default.MainWindowWidth = (int)this.ActualWidth;
            PAShell.Properties.Settings.Default.MainWindowHeight = (int)this.ActualHeight;
            PAShell.Properties.Settings.Default.MainWindowMaximized = (WindowState == WindowState.Maximized);
            // Left and Top are clamped at 0 before storing, so a window whose Left is -8 is saved
            // with Left 0.
            PAShell.Properties.Settings.Default.MainWindowLeft = (int)Math.Max(this.Left, 0.0);
            PAShell.Properties.Settings.Default.MainWindowTop = (int)Math.Max(this.Top, 0.0);

            PAShell.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Looks up the template item a document was created from. Returns null when the document
        /// is null, when no map exists yet, or when the document has no entry.
        /// </summary>
        public TemplateImageItem GetDocumentCategoryItem(MonetDocument document)
        {
            if (document == null)
            {
                return null;
            }

            TemplateImageItem resItem = null;
            if (_dictDocumentCategoryItem != null && _dictDocumentCategoryItem.ContainsKey(document))
            {
                resItem = _dictDocumentCategoryItem[document];
            }

            return resItem;
        }

        /// <summary>
        /// Records or clears the template item for a document in a map that is created on first
        /// use. A null item removes an existing entry, but for a document with no entry it adds a
        /// null value, which GetDocumentCategoryItem also reports as null. A null document is
        /// ignored.
        /// </summary>
        private void SetDocumentCategoryItemDict(MonetDocument document, TemplateImageItem item)
        {
            if (_dictDocumentCategoryItem == null)
            {
                _dictDocumentCategoryItem = new Dictionary<MonetDocument, TemplateImageItem>();
            }
            if (document != null)
            {
                if (_dictDocumentCategoryItem.ContainsKey(document))
                {
                    if (item == null)
                    {
                        _dictDocumentCategoryItem.Remove(document);
                    }
                    else
                    {
                        _dictDocumentCategoryItem[document] = item;
                    }
                }
                else
                {
                    _dictDocumentCategoryItem.Add(document, item);
                }
            }
        }

        /// <summary>
        /// Opens a template item as a new document, shows the document menus, remembers which item
        /// it came from and creates its view. Returns null without touching the UI when the
        /// document could not be opened.
        /// </summary>
        public MonetView CreateDocumentView(TemplateImageItem tii, bool raiseViewCreatedEvent)
        {
            MonetView view = null;
            MonetDocument doc = OpenDocument(tii);
            if (doc != null)
            {
                this.ShowDocMenuItems();
                // Set Category Item to Document
                this.SetDocumentCategoryItemDict(doc, tii);

                view = MonetView.CreateView(doc, raiseViewCreatedEvent);
            }

            return view;
        }

        //we need to update long-life project file's year
        private void UpdateYearPlaceholderToNow(string file)
        {
            // Designer mode leaves files untouched, so templates being edited keep their literal
            // "[Year]" placeholders.
            if (UserPreferenceController.ApplicationDesignerMode)
            {
                return;
            }
            try
            {
                bool bDirty = false;
                XmlDocument xdoc = new XmlDocument();
                // With the resolver set to null, loading does not fetch external DTDs or entities
                // referenced by the file.
                xdoc.XmlResolver = null;
                xdoc.Load(file);
                XmlNodeList nodeList = xdoc.GetElementsByTagName("text");
                foreach (XmlNode node in nodeList)
                {
                    if (node.GetType() == typeof(XmlElement))
                    {
                        XmlElement ele = node as XmlElement;
                        XmlAttribute att = ele.Attributes["Type"];
                        // Only "text" elements whose Type attribute equals "String" (compared
                        // case-sensitively) are rewritten; other text elements keep their content.
                        if (att != null && string.Compare(att.Value, "String") == 0)
                        {
                            string strText = ele.InnerText;
                            if (strText.Contains("[Year]"))
                            {
                                // Every "[Year]" in the text becomes the current four-digit year
                                // from the local clock.
                                ele.InnerText = strText.Replace("[Year]", DateTime.Now.ToString("yyyy"));
                                bDirty = true;
                            }
                        }
                    }
                }
                // The file is written back only when something was replaced, so files without
                // placeholders keep their timestamps.
                if (bDirty)
                {
                    xdoc.Save(file);
                }
            }
            catch { }
        }

        /// <summary>
        /// Opens a document from a template item by first materializing it as a file. For a
        /// template outside the "Layouts - Blanks" folder, the A4 conversion flag follows the
        /// application's paper-size configuration. The whole sequence runs while holding autoEvent,
        /// which is released in the finally block on every path, including exceptions and early
        /// returns.
        /// </summary>
        public MonetDocument OpenDocument(TemplateImageItem tii)
        {
            try
            {
                bool bConvertToA4 = false;
                // Make sure the templates are in the same paper size as the application
                if (!tii.ContentPath.Contains("Layouts - Blanks"))
                {
                    bConvertToA4 = PASystem.ConfigReader.PaperSizeIsA4();
                }

                autoEvent.WaitOne();

                // The non-ESD build extracts the item's entry from its container into a new temp
                // file; the ESD build opens the file already named by tempDestin, which must
                // exist.
                if (!ESDVersion)
                {
                    string tempDest = Path.GetTempFileName();
                    if (tii != null && AexReader.AexProcessor.ExtractImage(tii.ContentPath, tii.ContentIndex, tempDest))
                    {
                        // Placeholders are filled before opening; OpenDocument(string, bool)
                        // repeats this on the same file, where it then finds nothing to replace
                        // and does not rewrite it.
                        UpdateYearPlaceholderToNow(tempDest);
                        return OpenDocument(tempDest, bConvertToA4);
                    }
                }
                else
                {
                    if (tii != null && File.Exists(tempDestin))
                    {
                        UpdateYearPlaceholderToNow(tempDestin);
                        return OpenDocument(tempDestin, bConvertToA4);
                    }
                }
            }
            finally
            {
                autoEvent.Set();
            }
            // Reached when extraction failed or the ESD file is missing.
            return null;
        }

        /// <summary>
        /// Opens a file either as a copy that has no file name (OpenFileCopy set) or normally with
        /// the A4 conversion flag; the conversion flag is not used in the copy branch. Documents
        /// whose path ends in "tmp", which includes the temp files made from template items, go
        /// through paper-stock selection unless HideOpenView is set.
        /// </summary>
        private MonetDocument OpenDocument(string filePath, bool bConvertToA4)
        {
            MonetDocument doc = null;
            UpdateYearPlaceholderToNow(filePath);

            if (OpenFileCopy)
            {
                doc = MonetDocument.OpenCopyDocument(filePath);
                //after load, this document is read-only, so need clear filename
                doc.ClearFileName();
            }
            else
            {
                doc = MonetDocument.OpenDocument(filePath, false, bConvertToA4);
            }

            if (doc != null && !this.HideOpenView)
            {
                string lowerPath = doc.PathName.ToLower();
                // The result of the paper-stock dialog is not checked, so the document is returned
                // even if the user cancels that dialog.
                if (lowerPath.EndsWith("tmp"))
                {
                    SelectDocumentPaperStock(doc);            
                }
            }

            return doc;
        }
 
        /// <summary>
        /// Opens a file path and makes sure it has a view, returning its document or null. In user
        /// mode an .lyt file is refused with a warning unless bAllowLYT is true. When OpenFileCopy
        /// is off, an already open document with the same path (case-insensitive) is activated
        /// rather than opened twice. When OpenFileCopy is on, a separate copy is always opened.
        /// </summary>
        private MonetDocument CreateDocumentView(string filePath, bool bAllowLYT)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            if (!UserPreferenceController.ApplicationDesignerMode && !bAllowLYT)
            {
                string strFileInLower = filePath.ToLower();
                if (strFileInLower.EndsWith(".lyt"))
                {
                    //Object failed to open, since we cannot Open LYT file in usermode
                    string strErrorStr = App.Current.FindResource("CannotOpenLytFile") as string;
                    StyleMessageBox.Show(strErrorStr, App.StrDict["strWarning"]);
                    return null;
                }
            }

            MonetDocument doc = null;
            if (!OpenFileCopy)
            {
                List<MonetView> viewlist = this._view.GetAllViews();
                foreach (MonetView view in viewlist)
                {
                    if (view.Document.PathName.ToLower() == filePath.ToLower())
                    {
                        this._view.ActivateView(view);
                        doc = view.Document;
                        break;
                    }
                }
            }
            if (doc == null)
            {
                doc = this.OpenDocument(filePath, false);
                if (doc != null)
                {
                    // The view is created with its created event raised, which also lets
                    // Me_ViewCreated close the welcome screen.
                    MonetView.CreateView(doc, true);
                    ShowDocMenuItems();
                }
            }

            return doc;
        }

        /// <summary>
        /// Opens a project file, asking for one through a preview file dialog when no name is
        /// given. The dialog's "open copy" choice is applied only for this call through
        /// OpenFileCopy, which is then reset to false. On success the file is added to the recent
        /// files list and the document menus are shown.
        /// </summary>
        public bool OpenProject(string fileName, bool fromHomeScreen)
        {
            bool res = false;
            bool openCopy = false;

            EndPhotoFrameEditing.DoIt();

            if (string.IsNullOrEmpty(fileName))
            {
                // Open project from file dialog
                using (OpenFileDialogWithPreview openFile = new OpenFileDialogWithPreview())
                {
                    // The dialog starts in the last used directory, or in the user's Personal
                    // (Documents) folder when none is recorded.
                    openFile.InitialDirectory = string.IsNullOrEmpty(GlobalContext.DependencySettings.CurrentDirectory)
                        ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : GlobalContext.DependencySettings.CurrentDirectory;
                    openFile.FileDlgCaption = "Open File";
                    openFile.FileDlgDefaultViewMode = Win32Types.FolderViewMode.Title;
                    openFile.FileDlgCheckFileExists = true;
                    openFile.FileDlgShowHelp = true;

                    if (UserPreferenceController.ApplicationDesignerMode)
                    {
                        openFile.FileDlgFilter = App.StrDict["strDesignerModeOpenFilter"];
                    }
                    else
                    {
                        // In user mode the filter depends on the Configuration value; the "PE"
                        // configuration gets its own filter entry.
                        if (Configuration == "PE")
                        {
                            openFile.FileDlgFilter = App.StrDict["strUserModeOpenPSFilter"];
                        }
                        else
                        {
                            openFile.FileDlgFilter = App.StrDict["strUserModeOpenFilter"];
                        }
                    }

                    if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        fileName = openFile.MSDialog.FileName;
                        openCopy = openFile.OpenCopy;
                    }
                    else
                    {
                        // cancel opening              
                        if (fromHomeScreen)
                        {
                            PAShell.Commands.ApplicationCommands.GoToWelcomeScreen2Command.Execute(null, App.Shell);
                            return false;
                        }
                    }
                }             
            }

            GlobalContext.DependencySettings.CurrentDirectory = Path.GetDirectoryName(fileName);
            this.OpenFileCopy = openCopy; 
            // LYT files are not allowed on this path, so user mode cannot open layout files
            // through the Open command.
            MonetDocument doc = this.CreateDocumentView(fileName, false);
            // Restore to the normal policy
            this.OpenFileCopy = false;

            if (doc != null)
            {
                res = true;
                GlobalContext.RecentFileManager.Add(fileName);
                GlobalContext.DependencySettings.CurrentDirectory = Path.GetDirectoryName(fileName);
           
                this.ShowDocMenuItems();
            }

            return res;
        }

        /// <summary>
        /// Creates and shows a document from the chosen template item, or reports failure with a
        /// message box. When user-experience logging is on, the choice is logged with the item's
        /// path made relative to the templates root, so root "T\" and content "T\Cards\a.lax" is
        /// logged as "Cards\a.lax"; a path outside the root is logged in full.
        /// </summary>
        public void ChooseProjectAndEdit(TemplateImageItem tii)
        {
            if (this.CreateDocumentView(tii, true) != null)
            {
                this.CloseWelcomeScreen2();
            }
            else
            {
                StyleMessageBox.Show(App.StrDict["strCannotCreateDocument"]);
            }

            // UE event
            if (UserExp.IsEnabled)
            {
                string layoutsPath = ConfigReader.GetConfigValue(ConfigReader.TemplatesKey) as string;
                
                string strPath = tii.ContentPath.StartsWith(layoutsPath) ? 
                    tii.ContentPath.Substring(layoutsPath.Length) : tii.ContentPath;

                UserExp.Log(UEEventType.CommandWithContent, UEEvent.LAYOUT_SELECT,
                    string.Format("LAX: {0}, Name: {1}", strPath, tii.Name));
            }
        }

        /// <summary>
        /// True whenever the application has an active view; most commands here return early when
        /// it is false.
        /// </summary>
        public bool IsViewAvailable
        {
            get { return MonetApplication.Me.ActiveView!=null; }
        }

        /// <summary>
        /// Returns the application's active view, or null when there is none.
        /// </summary>
        private MonetView ActiveView
        {
            get
            {
                if (!this.IsViewAvailable)
                {
                    return null;
                }
                return MonetApplication.Me.ActiveView;
            }
        }
        
        /// <summary>
        /// Prompts for a paper stock only for cards, bookmarks, calendars and full-sheet labels,
        /// and applies the chosen stock to the document. Returns false when such a document's
        /// dialog is cancelled or gives no stock; every other document type returns true without a
        /// dialog.
        /// </summary>
        private bool SelectDocumentPaperStock(MonetDocument doc)
        {
            bool ret = true;
            PADocumentType docType = doc.DocType;
            PADocumentSubType docSubType=doc.DocSubType;
            
            if (docType == PADocumentType.ToCard || docType == PADocumentType.BookMark ||
                docType == PADocumentType.ToCalendar || (docType == PADocumentType.ToLabel && docSubType == PADocumentSubType.FullSheetLabel))
            {
                // Popup the card paper size configuration dialog.   
                ret = false;
                ChangePaperStockWindow changePaperStockWnd = new ChangePaperStockWindow();
                changePaperStockWnd.Document = doc;
                changePaperStockWnd.Owner = this;

                bool? result = changePaperStockWnd.ShowDialog();
                if (result.HasValue && result.Value && changePaperStockWnd.CurrentStockInfo != null)
                {
                    // The stock change is told whether the document is the one shown in the active
                    // view.
                    bool bNewViewSetActive = this.ActiveView != null && this.ActiveView.Document == doc;
                    doc.ChangePaperStock(changePaperStockWnd.CurrentStockInfo, bNewViewSetActive);

                    ret = true;
                }
            }

            return ret;
        }

        // Save current document
        private void SaveCurrentDocument(MonetView view)
        {
            // Saves the view's document in place, or switches to Save As when it cannot be saved
            // in place. Photo-frame editing is ended first so pending edits are part of the saved
            // document.
            if (view != null)
            {
                EndPhotoFrameEditing.DoIt();

                string filename = view.Document.PathName;
                FileInfo info = new FileInfo(filename);
                // The order matters: IsReadOnly is read only after File.Exists succeeds.
                // Temp-backed documents (".tmp", compared case-sensitively) always go through Save
                // As so they get a real file name.
                if (!File.Exists(filename) || info.IsReadOnly || filename.EndsWith(".tmp"))
                {
                    this.OnFileSaveAs(view);
                    return;
                }

                if (!view.Document.Save())
                {
                    StyleMessageBox.Show(App.StrDict["strUnableToSaveDocument"]);
                }
            }
        }

        /// <summary>
        /// Mirrors a zoom change made in the view onto the slider, inside an AutoPauseCommand
        /// scope.
        /// </summary>
        private void view_Zoomed(int zoomFactor)
        {
            using (new Commands.AutoPauseCommand())
            {
                this.ZoomSlider.Value = zoomFactor;
            }
        }

        /// <summary>
        /// Sets the zoom from a preset menu entry whose header is a percentage, e.g. "150%" becomes
        /// 150. Values outside 10 to 400 are ignored.
        /// </summary>
        private void Button_Click_ZoomMenu(object sender, RoutedEventArgs e)
        {
            MenuItem mi = e.Source as MenuItem;
            if (mi == null)
            {
                return;
            }

            string strValue = mi.Header.ToString();
            string strValue2 = strValue.TrimEnd(new char[] {'%'});
            int nValue = int.Parse(strValue2);

            if (nValue >= 10 && nValue <= 400)
            {
                ZoomSlider.Value = nValue;
            }
        }

        /// <summary>
        /// Exports to PDF without showing options, keeping the original document, at a resolution
        /// value of 72.
        /// </summary>
        private void ExportAsPDF_Click(object sender, RoutedEventArgs e)
        {
            bool bShowUI = false;
            bool bSaveAsOriginalDoc = true;
            int nResolution = 72;

            OnExportAsPdf(bShowUI, bSaveAsOriginalDoc, nResolution);
        }

        /// <summary>
        /// Shows or hides the modeless graphic browser, creating it on first show. Creation
        /// requires SyncOnlineContentForGraphics(false) to succeed; otherwise nothing is shown and
        /// a later call tries again. Hiding keeps the instance, so its zoom is still saved by
        /// SaveAppProperties and its state is kept for the next show.
        /// </summary>
        public void ShowInsertItemPane(bool bShow)
        {
            if (bShow)
            {
                if (this._insertItemPane == null)
                {
                    if (!SyncOnlineContentForGraphics(false))
                        return;
                    this._insertItemPane = new InsertItemWindow(this,
                        PAShell.Properties.Settings.Default.LastGraphicLibraryOpenPath, null,
                        App.StrDict["strWndTitleInsertGraphic"], ESDVersion);
                    this._insertItemPane.HelpID = 100;
                    this._insertItemPane.MultiSelection = true;
                    this._insertItemPane.IsModaless = true;
                    this._insertItemPane.Owner = this;
                    this._insertItemPane.ZoomValue = PAShell.Properties.Settings.Default.BrowserGraphicZoomValue;
                }

                // A minimized pane is shown and restored to Normal; otherwise it is shown and
                // given focus.
                if (WindowState.Minimized == this._insertItemPane.WindowState)
                {
                    this._insertItemPane.Show();
                    this._insertItemPane.WindowState = WindowState.Normal;
                }
                else
                {
                    this._insertItemPane.Show();
                    this._insertItemPane.Focus();
                }
            }
            else
            {
                if (this._insertItemPane != null)
                {
                    this._insertItemPane.Hide();
                }
            }
        }

        /// <summary>
        /// Same lifecycle as ShowInsertItemPane but for the large graphic library: it syncs with
        /// true, roots the browser at GlobalContext.LargeGraphicRoot and restores its own saved
        /// zoom value.
        /// </summary>
        public void ShowInsertItemPane4LargeLib(bool bShow)
        {
            if (bShow)
            {
                if (this._insertItemPane4LargeLib == null)
                {
                    if (!SyncOnlineContentForGraphics(true))
                        return;
                    this._insertItemPane4LargeLib = new InsertItemWindow(this,
                        PAShell.Properties.Settings.Default.LastGraphicLibraryOpenPath, null,
                        App.StrDict["strWndTitleInsertGraphic"], true, true, GlobalContext.LargeGraphicRoot);
                    this._insertItemPane4LargeLib.HelpID = 100;
                    this._insertItemPane4LargeLib.MultiSelection = true;
                    this._insertItemPane4LargeLib.IsModaless = true;
                    this._insertItemPane4LargeLib.Owner = this;
                    this._insertItemPane4LargeLib.ZoomValue = PAShell.Properties.Settings.Default.BrowserLargeGraphicZoomValue;
                }

                if (WindowState.Minimized == this._insertItemPane4LargeLib.WindowState)
                {
                    this._insertItemPane4LargeLib.Show();
                    this._insertItemPane4LargeLib.WindowState = WindowState.Normal;
                }
                else
                {
                    this._insertItemPane4LargeLib.Show();
                    this._insertItemPane4LargeLib.Focus();
                }
            }
            else
            {
                if (this._insertItemPane4LargeLib != null)
                {
                    this._insertItemPane4LargeLib.Hide();
                }
            }
        }

        /// <summary>
        /// Shows or hides the photo frame browser, created on first show over the photo frames file
        /// in the configured graphics folder, with its zoom value from settings. Hiding keeps the
        /// instance.
        /// </summary>
        public void ShowInsertPhotoFramePane(bool bShow)
        {
            if (bShow)
            {
                if (this._insertPhotoFramePane == null)
                {
                    string dir = PAShell.PASystem.ConfigReader.GetConfigValue(PAShell.PASystem.ConfigReader.GraphicsKey) as string;
                    dir = Path.Combine(dir, PAShell.PASystem.ConfigReader.PhotoFramesFile);
                    this._insertPhotoFramePane = new SingleGraphicCategoryBrowser(this, dir, null, null,
                        App.StrDict["strWndTitleInsertPhotoFrame"], false);
                    this._insertPhotoFramePane.HelpID = 110;
                    this._insertPhotoFramePane.MultiSelection = true;
                    this._insertPhotoFramePane.IsModaless = true;
                    this._insertPhotoFramePane.Owner = this;
                    this._insertPhotoFramePane.ZoomValue = PAShell.Properties.Settings.Default.BrowserPhotoFrameZoomValue;
                }

                this._insertPhotoFramePane.Show();
                this._insertPhotoFramePane.Focus();
            }
            else
            {
                if (this._insertPhotoFramePane != null)
                {
                    this._insertPhotoFramePane.Hide();
                }
            }
        }

        /// <summary>
        /// Shows or hides the basic shapes browser, built like the photo frame pane but over the
        /// basic shapes file and with its own help ID and zoom setting.
        /// </summary>
        public void ShowInsertShapePane(bool bShow)
        {
            if (bShow)
            {
                if (this._insertShapePane == null)
                {
                    string dir = PAShell.PASystem.ConfigReader.GetConfigValue(PAShell.PASystem.ConfigReader.GraphicsKey) as string;
                    dir = Path.Combine(dir, PAShell.PASystem.ConfigReader.BasicShapesFile);
                    this._insertShapePane = new SingleGraphicCategoryBrowser(this, dir, null, null,
                        App.StrDict["strWndTitleInsertShape"], false);
                    this._insertShapePane.HelpID = 120;
                    this._insertShapePane.MultiSelection = true;
                    this._insertShapePane.IsModaless = true;
                    this._insertShapePane.Owner = this;
                    this._insertShapePane.ZoomValue = PAShell.Properties.Settings.Default.BrowserShapeZoomValue;
                }

                this._insertShapePane.Show();
                this._insertShapePane.Focus();
            }
            else
            {
                if (this._insertShapePane != null)
                {
                    this._insertShapePane.Hide();
                }
            }
        }

        public void ShowInsertImageTray()
        {
        }

        /// <summary>
        /// Inserts each library location into the active view, choosing the insert operation by
        /// substrings of the location's file name; the first matching test wins, so the order of
        /// the checks decides the kind. An exception for one location is shown and the loop moves
        /// on to the next. Does nothing when no view is active.
        /// </summary>
        public void InsertLibraryItem(IList<AEXLAXLocation> locations)
        {
            if (!this.IsViewAvailable)
            {
                return;
            }

            foreach (AEXLAXLocation location in locations)
            {
                try
                {
                    FileInfo info = new FileInfo(location.Path);
                    InsertController insertDocCont = MonetApplication.Me.ActiveView.InsertController;
                    if (info.Name.Contains("Basic Shapes"))
                    {
                        insertDocCont.DoInsertBasicshape(location);
                    }
                    else if (info.Name.Contains("Backgrounds"))
                    {
                        insertDocCont.DoInsertBackground(location);
                    }
                    else if (info.Name.Contains("Borders"))
                    {
                        insertDocCont.DoInsertBorder(location);
                    }
                    else if (info.Name.Contains("Photo Frames"))
                    {
                        // In the ESD build a photo frame's graphic is extracted and fetched from
                        // the web before inserting. A failed download checks the server
                        // connection, logs it and returns, which also skips all remaining
                        // locations.
                        if (ESDVersion)
                        {
                            ESDImgProcessor imgProcessor = new ESDImgProcessor();
                            string tmpFile = string.Empty;
                            if (imgProcessor.ExtractImageFromAex(location.Path.Replace(".aex", "") + "\\" + location.Name, location.Index, ref tmpFile))
                            {
                                int retSize = 0;
                                if (!imgProcessor.GetGraphicFromWeb(tmpFile, ref retSize))
                                {
                                    CheckESDServerConnected();

                                    if (UserExp.IsEnabled)
                                    {
                                        string strLog = string.Format("File: {0}", tmpFile);
                                        UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD_FAILED, strLog);
                                    }
                                    return;
                                }
                                else
                                {
                                    if (UserExp.IsEnabled)
                                    {
                                        string strLog = string.Format("Size: {0}, File: {1}", retSize, tmpFile);
                                        UserExp.Log(UEEventType.CommandWithContent, UEEvent.GRAPHIC_DOWNLOAD, strLog);
                                    }
                                }
                            }
                        }

                        insertDocCont.DoInsertPhotoFrame(location);
                    }
                    else if (Path.GetExtension(location.Name).EndsWith("hpi", true, null))
                    {
                        string tmpAexFile = Path.GetTempFileName();
                        String tmpImg = null;
                        try
                        {
                            if (AexReader.AexProcessor.ExtractImage(location.Path, location.Index, tmpAexFile))
                            {
                                HPIImageData data = HPIParser.Parse(tmpAexFile);
                                using (Bitmap bm = data.Image())
                                {
                                    tmpImg = Path.GetTempFileName();
                                    bm.Save(tmpImg, System.Drawing.Imaging.ImageFormat.Png);
                                }
                                insertDocCont.DoInsertGraphicFromFile(tmpImg);
                            }
                        }
                        finally
                        {
                            // Both temp files are deleted in the finally block whether or not
                            // extraction, parsing or insertion succeeded; GetTempFileName has
                            // already created the first one on disk.
                            if (File.Exists(tmpAexFile))
                            {
                                File.Delete(tmpAexFile);
                            }

                            if (tmpImg != null && File.Exists(tmpImg))
                            {
                                File.Delete(tmpImg);
                            }
                        }
                    }
                    else
                    {
                        // Anything not matched above is inserted as a plain library graphic.
                        insertDocCont.DoInsertGraphicFromLibrary(location);
                    }
                }
                catch (Exception ex)
                {
                    StyleMessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// After a mouse press, the toolbar is refreshed only when the active view's selection is
        /// body text, so text formatting controls follow the caret.
        /// </summary>
        private void view_OnLButtonDown()
        {
            if (MonetApplication.Me.ActiveView.SelectionType == SelectionType.BodyText)
            {
                App.Shell.UpdateToolbar();
            }
        }

        /// <summary>
        /// Handles body-text link actions. The link dialog opens right away for the given view.
        /// Unlink and link navigation are posted to the dispatcher at Normal priority, so they run
        /// after this event handler returns and act on whichever view is active at that time, using
        /// the text ID captured in li.
        /// </summary>
        private void view_BodyTextLinkChanging(MonetView view, BodyTextLinkInfo li)
        {
            switch (li.Type)
            {
                case BodyTextLinkEventType.ShowTextLinkDialog:
                    this.ShowTextLinkDialog(view, li);
                break;

                case BodyTextLinkEventType.UnLink:
                    this.Dispatcher.BeginInvoke((System.Threading.ThreadStart)(() =>
                        {
                            MonetApplication.Me.ActiveView.TextController.DoUninkBodyText(li.CurrentBodyTextID);
                        }
                    ), DispatcherPriority.Normal);

                break;
                case BodyTextLinkEventType.GoPrevLink:
                    this.Dispatcher.BeginInvoke((System.Threading.ThreadStart)(() =>
                        {
                            MonetApplication.Me.ActiveView.TextController.DoGoPrevLink(li.CurrentBodyTextID);
                        }
                    ), DispatcherPriority.Normal);
                    
                    break;
                case BodyTextLinkEventType.GoNextLink:
                    this.Dispatcher.BeginInvoke((System.Threading.ThreadStart)(() =>
                        {
                            MonetApplication.Me.ActiveView.TextController.DoGoNextLink(li.CurrentBodyTextID);
                        }
                    ), DispatcherPriority.Normal);

                    break;
            }
        }
    }
}
