/*
 * Routes the shell window's insert, text-format, shape-effect, layer and photo-frame commands to
 * the controllers of the active view. Most commands pair a CanExecute handler with an Executed
 * handler. WPF polls the CanExecute handler to enable or disable the bound control. The Executed
 * handler unpacks e.Parameter into an int, double, bool, string or descriptor and passes it to a
 * controller reached through MonetApplication.Me.ActiveView. Several insert handlers first end any
 * photo-frame editing, then open a modal dialog and act only when it returns true. State kept
 * between calls includes the cached border browser in _insertBorderPane and the zoom levels and
 * last graphic folder stored in application settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MonetFramework;
using PAShell.CommonWindow;
using MonetData.Struct;
using System.Windows.Interop;
using Microsoft.Win32;

using System.IO;
using PAShell.PASystem;
using PAShell;
using PAShell.Feature.MailMerge;
using MonetData.Enum;
using System.Windows.Media.Animation;
using PAShell.Feature.Layer;
using PAShell.Toolbar;
using PAShell.Feature.Calendar;
using System.Resources;
using PAShell.Feature.Browser;
using System.Windows.Threading;
using MonetEngine;
using MonetEngine.Controller;
using PAShell.Feature.UserExp;

namespace PAShell
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IViewEventConsumer
    {
        /// <summary>
        /// Shows the calendar dialog with default dates and hands back what the user picked. Every
        /// out value is always assigned, even on cancel, so callers must test canceled before using
        /// the dates. The three calendar insert handlers share this method and differ only in
        /// calType and in which controller call they make.
        /// </summary>
        private void QueryCalendarDate(
            MonetData.Enum.CalendarSubType calType,
            out DateTime startDate, out DateTime endDate, out DayOfWeek startingDayOfWeek,
            out bool canceled)
        {
            // The defaults start at midnight today. DateTime.Today already has a zero time part,
            // so rebuilding it from year, month and day gives the same instant.
            DateTime today = DateTime.Today;
            DateTime defStartDate = new DateTime(today.Year, today.Month, today.Day);
            DateTime defEndDate = defStartDate;
            // Only the daily calendar gets a time range. It runs from 08:00 to 20:00 of today:
            // midnight plus 8.0 hours and midnight plus 20.0 hours. Weekly and monthly keep start
            // and end equal at midnight.
            if (calType == CalendarSubType.Daily)
            {
                defStartDate = defStartDate.AddHours(8.0);
                defEndDate = defEndDate.AddHours(20.0);
            }

            // The week start passed in is always Sunday. The user can change it in the dialog, and
            // the value they choose comes back through calWin.DayOfWeek.
            CalendarWindow calWin = new CalendarWindow(calType, defStartDate, defEndDate, DayOfWeek.Sunday);
            calWin.Owner = MonetApplication.Me.MainWindow;
            // ShowDialog returns a nullable bool. Only an explicit false counts as canceled, so a
            // null result lets the caller go ahead with whatever dates the window holds.
            canceled = (calWin.ShowDialog() == false);
            // These values are read after the window has closed, so they come from the dialog's
            // final state whether or not the user confirmed.
            startDate = calWin.StartDate;
            endDate = calWin.EndDate;
            startingDayOfWeek = calWin.DayOfWeek;
        }
        /// <summary>
        /// Ends photo-frame editing, asks for a daily date range, and inserts a daily calendar
        /// covering the chosen start and end times. It returns early, inserting nothing, when the
        /// dialog is canceled.
        /// </summary>
        private void InsertDailyCalendarCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                // Photo-frame editing is closed before the modal dialog opens, so the insert does
                // not land inside an open frame edit.
                EndPhotoFrameEditing.DoIt();
            }

            DateTime startDate, endDate;
            DayOfWeek startDayOfWeek;
            bool canceled = false;
            this.QueryCalendarDate(CalendarSubType.Daily,
                out startDate, out endDate, out startDayOfWeek, out canceled);
            // On cancel the handler leaves without setting e.Handled, and the view is left
            // unchanged.
            if (canceled) return;
            
            MonetApplication.Me.ActiveView.InsertController.DoInsertDailyCalendar(startDate, endDate, startDayOfWeek);
        }
        /// <summary>
        /// Same flow as the daily handler, but with weekly defaults: start and end both at midnight
        /// today until the user edits them.
        /// </summary>
        private void InsertWeeklyCalendarCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
            }

            DateTime startDate, endDate;
            DayOfWeek startDayOfWeek;
            bool canceled = false;
            this.QueryCalendarDate(CalendarSubType.Weekly,
                out startDate, out endDate, out startDayOfWeek, out canceled);
            if (canceled) return;
            
            MonetApplication.Me.ActiveView.InsertController.DoInsertWeeklyCalendar(startDate, endDate, startDayOfWeek);
        }
        /// <summary>
        /// Same flow as the other calendar handlers. The monthly insert takes only the start date
        /// and week start, so the end date from the dialog is read but not passed on.
        /// </summary>
        private void InsertMonthlyCalendarCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
            }

            DateTime startDate, endDate;
            DayOfWeek startDayOfWeek;
            bool canceled = false;
            this.QueryCalendarDate(CalendarSubType.Monthly,
                out startDate, out endDate, out startDayOfWeek, out canceled);
            if (canceled) return;
            
            MonetApplication.Me.ActiveView.InsertController.DoInsertMonthlyCalendar(startDate, startDayOfWeek);
        }
        /// <summary>
        /// Enabled only while a view is available and its mail-merge controller reports that a
        /// field can be inserted at the current position.
        /// </summary>
        private void InsertMailMergeFieldCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsViewAvailable && ActiveView.MailMergeController.CanInsertMailMergeField();
            e.Handled = true;
        }
        /// <summary>
        /// Inserts mail-merge fields in three steps: end photo-frame editing, get past the warning
        /// prompt, then let the user pick tags in a mail-merge window opened in insert mode. Fields
        /// are inserted only when that window returns true.
        /// </summary>
        private void InsertMailMergeFieldCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
            }

            bool canceled = false;
            // WarningUserToInsertMergeField decides whether to continue. A false result stops the
            // command before the picker window opens, so the canceled out value is not checked
            // here.
            if (!WarningUserToInsertMergeField(out canceled))
                return;

            MailMergeTabWindow window = new MailMergeTabWindow();
            // TypeInsertWindow switches the shared mail-merge window into its insert mode.
            // InsertMailMergeTags is read only after an OK result.
            window.TypeInsertWindow = true;
            window.Owner = this;

            if (window.ShowDialog() == true)
                this.ActiveView.MailMergeController.InsertMailMergeFields(window.InsertMailMergeTags);
            e.Handled = true;
        }
         /// <summary>
         /// Ends photo-frame editing unconditionally, unlike the handlers above that check for a
         /// view first, then inserts body text. The UserExp log entry is written only after the
         /// insert call returns.
         /// </summary>
         private void InsertBodyTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EndPhotoFrameEditing.DoIt();

            MonetApplication.Me.ActiveView.InsertController.DoInsertBodyText();

            // user experience
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.TEXT_ADD, "BodyText");
            }
        }
        /// <summary>
        /// The scanner command is enabled whenever a view exists. Whether a device is actually
        /// present is checked only at execution time, in the handler below.
        /// </summary>
        private void InsertGraphicFromScannerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsViewAvailable;
            e.Handled = true;
        }
        /// <summary>
        /// Asks the insert controller whether scanner input is possible. If so, it runs the
        /// scan-insert. Otherwise it shows the string-table message keyed strNoTwainDeviceInstalled
        /// under the product name.
        /// </summary>
        private void InsertGraphicFromScannerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveView.InsertController.CanInsertGraphicFromScanner() == true)
            {
                ActiveView.InsertController.DoInsertGraphicFromScanner();
            }
            else
            {
                StyleMessageBox.Show(App.StrDict["strNoTwainDeviceInstalled"], ConfigReader.ProductName, MessageBoxButton.OK);
            }
            e.Handled = true;
        }
        private void InsertGraphicFromPECommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsViewAvailable;
            e.Handled = true;
        }
        /// <summary>
        /// Only shows a message from the string table, keyed strDragPEImage. This handler inserts
        /// nothing itself.
        /// </summary>
        private void InsertGraphicFromPECommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StyleMessageBox.Show(App.StrDict["strDragPEImage"], ConfigReader.ProductName,
                    MessageBoxButton.OK);
            e.Handled = true;
        }
        /// <summary>
        /// Opens a modal single-category graphics browser on the backgrounds file under the
        /// configured graphics folder, with single selection. It inserts the chosen item through
        /// InsertLibraryItem.
        /// </summary>
        private void InsertBackgroundCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
            }
            // The graphics folder comes from configuration, and the backgrounds file name is
            // joined onto it with Path.Combine.
            string graphicsPath = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;
            string backgroundPath = Path.Combine(graphicsPath, ConfigReader.BackgroundsFile);
            SingleGraphicCategoryBrowser win = new SingleGraphicCategoryBrowser(this, backgroundPath, null, null, App.StrDict["strWndTitleInsertBackground"], false);
            win.HelpID = (int)HelpIDs.InsertBackgroundList;
            win.MultiSelection = false;
            win.Owner = this;
            // The browser's zoom is restored from settings before the dialog opens and written
            // back afterwards. The write-back happens whatever the dialog result, so a zoom change
            // survives a cancel.
            win.ZoomValue = PAShell.Properties.Settings.Default.BrowserBackgroundZoomValue;
            bool? result = win.ShowDialog();
            PAShell.Properties.Settings.Default.BrowserBackgroundZoomValue = win.ZoomValue;
            if (result == true)
            {
                InsertLibraryItem(win.SelectedItems);
                // Only the first selected item is logged, and only when at least one item came
                // back.
                if (UserExp.IsEnabled && win.SelectedItems.Count > 0)
                {
                    // When the item path begins with backgroundPath, that prefix is cut off and
                    // only the remainder is logged, including any leading separator. For a
                    // background path P and an item at P plus a separator and a file name, the
                    // separator and file name are logged. Any other path is logged in full.
                    string sInfo = string.Format(
                        "AEX: {0}, Name:{1}",
                        win.SelectedItems[0].Path.StartsWith(backgroundPath) ? win.SelectedItems[0].Path.Substring(backgroundPath.Length) : win.SelectedItems[0].Path,
                        win.SelectedItems[0].Name);
                    UserExp.Log(UEEventType.CommandWithContent, UEEvent.BACKGROUND_SET, sInfo);
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Shows the border browser modelessly, unlike the modal background browser. The window is
        /// created once and kept in _insertBorderPane, so later calls reuse the same instance.
        /// </summary>
        private void InsertBorderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MonetApplication.Me.ActiveView != null)
            {
                EndPhotoFrameEditing.DoIt();
            }
            string graphicsPath = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;
            string borderPath = Path.Combine(graphicsPath, ConfigReader.BordersFile);

            // The zoom setting is applied only when the pane is first created. Later calls keep
            // whatever zoom the live window already has.
            if (_insertBorderPane == null)
            {
                _insertBorderPane = new SingleGraphicCategoryBrowser(this, borderPath, null, null, App.StrDict["strWndTitleInsertBorder"], false);
                _insertBorderPane.ZoomValue = PAShell.Properties.Settings.Default.BrowserBorderZoomValue;
            }
            _insertBorderPane.HelpID = (int)HelpIDs.InsertBorderList;
            _insertBorderPane.MultiSelection = false;
            _insertBorderPane.IsModaless = true;
            _insertBorderPane.Owner = this;
            // Show followed by Focus brings an already open pane to the front instead of opening a
            // second one.
            _insertBorderPane.Show();
            _insertBorderPane.Focus();
            e.Handled = true;
        }
        /// <summary>
        /// The four margin commands share this rule: enabled only when a view exists and its text
        /// controller allows body-text properties to be set.
        /// </summary>
        private void SetLeftMarginCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetBodyTextProperty() == true;
            e.Handled = true;
        }
        private void SetLeftMarginCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter must be a boxed double. Any other boxed type makes this unboxing cast
            // throw InvalidCastException. The same holds for the other margin handlers.
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetLeftMargin(val);
            e.Handled = true;
        }
        private void SetTopMarginCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetBodyTextProperty() == true;
            e.Handled = true;
        }
        private void SetTopMarginCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetTopMargin(val);
            e.Handled = true;
        }
        private void SetRightMarginCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetBodyTextProperty() == true;
            e.Handled = true;
        }
        private void SetRightMarginCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetRightMargin(val);
            e.Handled = true;
        }
        private void SetBottomMarginCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetBodyTextProperty() == true;
            e.Handled = true;
        }
        private void SetBottomMarginCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetBottomMargin(val);
            e.Handled = true;
        }
        /// <summary>
        /// Fit-to-frame depends on the general text-property check, not the body-text check used by
        /// the margins.
        /// </summary>
        private void SetStretchToFrameCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTextProperty() == true;
            e.Handled = true;
        }
        private void SetStretchToFrameCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-bool parameter is ignored, and the command is still marked handled.
            if (e.Parameter is bool)
            {
                MonetApplication.Me.ActiveView.TextController.DoSetFitLetterToFrame((bool)e.Parameter);
                // Changing fit-to-frame can change which other text commands apply, so every
                // command's CanExecute is requeried at once.
                CommandManager.InvalidateRequerySuggested();
            }
            e.Handled = true;
        }
        private void SetFontWidthPercentCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Font width has its own capability check on the text controller.
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetFontWidth() == true;
            e.Handled = true;
        }
        private void SetFontWidthPercentCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter arrives as a double and is truncated toward zero before it reaches the
            // controller. For example, 99.9 becomes 99. Character and line spacing below convert
            // the same way.
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetFontWidth((int)val);
            e.Handled = true;
        }
        private void SetCharacterSpacingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Character spacing, line spacing, tilt, wacky, staggered and vertical all use the
            // title-text capability check.
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetCharacterSpacingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetExtraLetterSpacing((int)val);
            e.Handled = true;
        }
        private void SetLineSpacingCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetLineSpacingCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double val = (double)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetExtraLineSpacing((int)val);
            e.Handled = true;
        }
        private void SetTiledCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetTiledCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The toggle commands from here to the vertical command expect a boxed bool parameter.
            // Any other type makes the unboxing throw.
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetTilted(val);
            e.Handled = true;
        }
        private void SetWackyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetWackyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetWacky(val);
            e.Handled = true;
        }
        private void SetStaggeredCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetStaggeredCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetStaggered(val);
            e.Handled = true;
        }
        private void SetVerticalCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.TextController.CanSetTitleTextProperty() == true;
            e.Handled = true;
        }
        private void SetVerticalCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool val = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.TextController.DoSetVerticalOrientation(val);
            e.Handled = true;
        }
        private void SetRotationCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rotation, skew, cut-out and keep-in-frame each ask the shape-effect controller their
            // own capability question.
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetRotation();
            e.Handled = true;
        }
        /// <summary>
        /// Accepts the angle either as text or as a boxed double. The resulting integer angle is
        /// sent to the shape-effect controller and, when enabled, logged to UserExp.
        /// </summary>
        private void SetRotationCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int angle = 0;
            if (e.Parameter is string)
            {
                // int.TryParse sets angle to 0 when the text is not a valid integer, so input such
                // as "abc" rotates to 0 instead of throwing.
                int.TryParse(e.Parameter as string, out angle);
            }
            else
            {
                // The double is truncated toward zero. For example, 45.7 becomes 45 and -45.7
                // becomes -45.
                angle = (int)(double)e.Parameter;
            }
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetRotation(angle);
            if (UserExp.IsEnabled)
            {
                UserExp.Log(UEEventType.Command, UEEvent.ARRANGE_ROTATE, angle.ToString());
            }
            e.Handled = true;
        }
        private void SetSkewCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetSkew();
            e.Handled = true;
        }
        private void SetSkewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Skew uses the same double-to-int truncation as rotation but takes no string form, so
            // it needs a boxed double.
            int skew = (int)(double)e.Parameter;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetSkew(skew);
            e.Handled = true;
        }
        private void SetCutOutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetCutOut();
            e.Handled = true;
        }
        private void SetCutOutCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool doCutOut = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetCutOut(doCutOut);
            e.Handled = true;
        }
        private void SetKeepInFrameCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetKeepInFrame();
            e.Handled = true;
        }
        private void SetKeepInFrameCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool stayInFrame = (bool)e.Parameter;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetKeepInFrame(stayInFrame);
            e.Handled = true;
        }
        /// <summary>
        /// Apart from enabling the command when a view is available, this also keeps the main
        /// menu's edit-all-layers check mark in step with the layer controller. It does that on
        /// every requery, and only when the controller lookup succeeds.
        /// </summary>
        private void SetEditAllLayersCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (IsViewAvailable == true)
            {
                e.CanExecute = true;
                bool editAllLayers = false;
                if (this.ActiveView.LayerController.DoGetEditAllLayers(ref editAllLayers) == true)
                {
                    mnu_MainMenu_EditAllLayer.IsChecked = editAllLayers;
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// The toggle goes through LayerManager. The menu check mark is updated on the next
        /// CanExecute pass above.
        /// </summary>
        private void SetEditAllLayersCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LayerManager.ToggleEditAllLayers();
            e.Handled = true;
        }
        private void AddLayerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null;
            e.Handled = true;
        }
        /// <summary>
        /// Adds a layer with the first unused name made from the strLayerFormat string and an index
        /// counting up from 1. Nothing is added if the layer list cannot be read.
        /// </summary>
        private void AddLayerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<LayerDesc> layers = new List<LayerDesc>();
            if (MonetApplication.Me.ActiveView.LayerController.DoGetLayers(ref layers) == true)
            {
                // The layer count is compared against VK_SHIFT as an upper limit. At or above it,
                // the user gets the strTooManyLayers message and no layer is added.
                if (layers.Count < VK_SHIFT)
                {
                    // Tries indexes 1, 2, 3 and so on, and stops at the first name no existing
                    // layer uses. If the formatted names for 1 and 3 exist but 2 does not, index 2
                    // is chosen.
                    for (int lyrIndex = 1; lyrIndex < int.MaxValue; lyrIndex++)
                    {
                        string lyrName = string.Format(App.StrDict["strLayerFormat"], lyrIndex);
                        bool isExisted = false;
                        foreach (LayerDesc layer in layers)
                        {
                            // The name comparison ignores case, so a layer whose name differs from
                            // a generated name only in capitalisation still blocks that index.
                            if (string.Compare(lyrName, layer.LayerName, true) == 0)
                            {
                                isExisted = true;
                                break;
                            }
                        }
                        if (isExisted == false)
                        {
                            LayerManager.AddLayer(lyrName);
                            break;
                        }
                    }
                }
                else
                    StyleMessageBox.Show(App.StrDict["strTooManyLayers"]);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Moving content to another layer makes sense only when there is more than one layer, so
        /// the command is enabled only then.
        /// </summary>
        private void MoveAllToLayerCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (MonetApplication.Me.ActiveView != null)
            {
                List<LayerDesc> layers = new List<LayerDesc>();
                if (MonetApplication.Me.ActiveView.LayerController.DoGetLayers(ref layers) == true && layers.Count > 1)
                {
                    e.CanExecute = true;
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Lets the user pick a target layer in a modal selector filled with the current layers. It
        /// moves the selection to that layer's index only on a true result with a non-null choice.
        /// </summary>
        private void MoveAllToLayerCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<LayerDesc> layers = new List<LayerDesc>();
            if (MonetApplication.Me.ActiveView.LayerController.DoGetLayers(ref layers) == true)
            {
                LayerSelectWindow win = new LayerSelectWindow();
                win.Owner = MonetApplication.Me.MainWindow;
                win.Layers = layers;
                bool? result = win.ShowDialog();
                if (result == true)
                {
                    LayerDesc selectedLayer = win.SelectedLayer;
                    if (selectedLayer != null)
                    {
                        LayerManager.MoveToLayer(selectedLayer.LayerIndex);
                    }
                }
                // e.Handled is set only when the layer list was read. If the read fails, the event
                // is left unhandled.
                e.Handled = true;
            }
        }
        /// <summary>
        /// The frame-shape command uses the same 2D-effect capability check as the 2D shape-effect
        /// command.
        /// </summary>
        private void SetFrameShapeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }
        private void SetFrameShapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is cast with as, so shapeFrameData becomes null for any type other
            // than ShapeFrameDesc. The next line then reads its ID.
            ShapeFrameDesc shapeFrameData = e.Parameter as ShapeFrameDesc;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoApplyShapeFrame(shapeFrameData.ID);
            e.Handled = true;
        }
        private void SetShapeEffects2DCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanApply2DEffect();
            e.Handled = true;
        }
        private void SetShapeEffects2DCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShapeEffectDesc2D shapeEffect = e.Parameter as ShapeEffectDesc2D;
            MonetApplication.Me.ActiveView.ShapeEffectController.DoApply2DEffect(shapeEffect);
            e.Handled = true;
        }
        private void SetShapeEffects3DCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanApply3DEffect();
            e.Handled = true;
        }
        /// <summary>
        /// Applies the given 3D effect. A descriptor with a null or empty ID is replaced by
        /// ShapeEditControl.CustomEffect3D.
        /// </summary>
        private void SetShapeEffects3DCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShapeEffectDesc3D shapeEffect = e.Parameter as ShapeEffectDesc3D;
            if (String.IsNullOrEmpty(shapeEffect.ID))
            {
                MonetApplication.Me.ActiveView.ShapeEffectController.DoApply3DEffect(ShapeEditControl.CustomEffect3D);
            }
            else
            {
                MonetApplication.Me.ActiveView.ShapeEffectController.DoApply3DEffect(shapeEffect);
            }
            e.Handled = true;
        }
        private void SetOutlineThicknessCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.ShapeEffectController.CanSetOutlineThickness();
            e.Handled = true;
        }
        private void SetOutlineThicknessCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The outline parameter is a string that OutlinePointConVerter turns into the integer
            // thickness the controller takes.
            int val = OutlinePointConVerter.ConvertOutlineString2Int(e.Parameter as string);
            MonetApplication.Me.ActiveView.ShapeEffectController.DoSetOutlineThickness(val);
            e.Handled = true;
        }
        private void PhotoFrameAddPhotoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        /// <summary>
        /// Designer mode picks a placeholder from the graphics library. Every other case picks a
        /// photo file from disk. In both branches the photo is added to the active photo frame and
        /// frame editing is then ended.
        /// </summary>
        private void PhotoFrameAddPhotoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (UserPreferenceController.ApplicationDesignerMode == true)
            {
                string graphicsPath = ConfigReader.GetConfigValue(ConfigReader.GraphicsKey) as string;
                string phClipArtPath = Path.Combine(graphicsPath, ConfigReader.PlaceHolderFile);
                // If the online content sync returns false, the handler stops before opening the
                // browser, and e.Handled stays unset.
                if (SyncOnlineContentForGraphics(false) == false)
                {
                    return;
                }
                SingleGraphicCategoryBrowser win = new SingleGraphicCategoryBrowser(this, phClipArtPath, null, null, App.StrDict["strInsertPhoto"], false);
                win.Owner = this;
                bool? result = win.ShowDialog();
                if (result == true)
                {
                    // SelectedItem can be null even on a true result. Then nothing is added and
                    // frame editing is not ended.
                    AEXLAXLocation photo = win.SelectedItem;
                    if (photo != null)
                    {
                        MonetApplication.Me.ActiveView.PhotoFrameController.DoAddPhotoToPhotoFrame(photo);
                        MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
                    }
                }
            }
            else
            {
                // customer version
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The filter joins the string-table entries with "|". Each entry must therefore be
                // a "label|pattern" pair for OpenFileDialog to accept the filter.
                dlg.Filter                 = App.StrDict["strAllPhotoFilesFilter"] + "|" +
                                             App.StrDict["strBitmapFileFilter"] + "|" +
                                             App.StrDict["strJpegFileFilter"] + "|" +
                                             App.StrDict["strTiffFileFilter"] + "|" +
                                             App.StrDict["strGifFileFilter"] + "|" +
                                             App.StrDict["strPcxFileFilter"] + "|" +
                                             App.StrDict["strPngFileFilter"] + "|" +
                                             App.StrDict["strTargaFileFilter"] + "|" +
                                             App.StrDict["strAllFilesFilter"];
                // This assignment replaces the Personal folder set above. The dialog opens in the
                // last graphic folder, or in My Pictures when none is stored.
                dlg.InitialDirectory = string.IsNullOrEmpty(PAShell.Properties.Settings.Default.LastGraphicOpenPath) ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : PAShell.Properties.Settings.Default.LastGraphicOpenPath;
                // Win32 ShowDialog returns a nullable bool, which is cast to bool here.
                if ((bool)dlg.ShowDialog())
                {
                    // The chosen file's folder is stored so the next photo dialog opens there.
                    PAShell.Properties.Settings.Default.LastGraphicOpenPath = Path.GetDirectoryName(dlg.FileName); 
                    MonetApplication.Me.ActiveView.PhotoFrameController.DoAddPhotoToPhotoFrameFromFile(dlg.FileName);
                    MonetApplication.Me.ActiveView.PhotoFrameController.EndPhotoFrameEditing();
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// The photo-frame rotate and resize commands are always enabled and do not check for a
        /// view here.
        /// </summary>
        private void PhotoFrameRotateCWCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void PhotoFrameRotateCWCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Each photo-frame edit first starts frame editing, then applies its step. The rotate
            // and size handlers below follow the same order.
            MonetApplication.Me.ActiveView.PhotoFrameController.StartPhotoFrameEditing();
            MonetApplication.Me.ActiveView.PhotoFrameController.DoEditPhotoFrameRotateCW();
            e.Handled = true;
        }
        private void PhotoFrameRotateCCWCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void PhotoFrameRotateCCWCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.PhotoFrameController.StartPhotoFrameEditing();
            MonetApplication.Me.ActiveView.PhotoFrameController.DoEditPhotoFrameRotateCCW();
            e.Handled = true;
        }
        private void PhotoFrameIncreaseSizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void PhotoFrameIncreaseSizeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.PhotoFrameController.StartPhotoFrameEditing();
            MonetApplication.Me.ActiveView.PhotoFrameController.DoEditPhotoFrameIncreaseSize();
            e.Handled = true;
        }
        private void PhotoFrameDecreaseSizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        private void PhotoFrameDecreaseSizeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            MonetApplication.Me.ActiveView.PhotoFrameController.StartPhotoFrameEditing();
            MonetApplication.Me.ActiveView.PhotoFrameController.DoEditPhotoFrameDecreaseSize();
            e.Handled = true;
        }
        /// <summary>
        /// The pan tool command is always reported as enabled.
        /// </summary>
        private void PhotoFramePanToolCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
    }
}
