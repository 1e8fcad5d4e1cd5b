/*
 * Handles the routed commands of the edit toolbar and the Insert menu: custom color and color
 * effects, text alignment and word wrap, tab stops, the user experience opt-in, body text linking,
 * mail merge, layers, the pan tool, duplicating and exporting the selection, and inserting text,
 * special characters, shapes and graphics. Most commands pair a CanExecute handler, which asks a
 * controller of the active view whether the action applies, with an Executed handler. The Executed
 * handler often opens a modal dialog owned by the main window and then passes the user's choices
 * to a controller of MonetApplication.Me.ActiveView. Many Executed handlers first call
 * EndPhotoFrameEditing.DoIt so that no photo frame is left in edit mode when the document changes.
 * Several commands take their target from the command parameter, such as a MenuItem whose Tag
 * holds an alignment, a LayerDesc or a bool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Telranix.ContentBrowser.Extension;
using Monet_engine = MonetEngine.MonetEngine;
using MonetEngine;
using MonetData.ObjectProperty.ElementProperty;
using MonetData.Enum;
using MonetData.Struct;
using MonetFramework;
using PAShell.Feature.Layer;
using PAShell.Feature.Print;
using PAShell.Feature.Preference;
using PAShell.Feature.SpecialEffect;
using PAShell.Feature.MailMerge;

using PAShell.Toolbar;
using PAShell.Properties;
using PAShell.WinForms;

using FileDialogExtenders;
using Win32Types;
using PAShell.Feature.UserExp;

using System.Reflection;
using PAShell.Feature.Text;


namespace PAShell
{
   public partial class Shell : System.Windows.Window, IViewEventConsumer
   {
      #region Edit Toolbar
      #region Custom Color
      /// <summary>
      /// Opens the special effect and color window for one object and, when the user accepts,
      /// applies the edited color settings to the active view.
      /// </summary>
      private void StartCustomColorDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // Builds a simulated print preview of the active document, which the color tab shows
         // while the user edits.
         MonetPreviewView mpv = MonetPreviewView.CreatePreview(MonetApplication.Me.ActiveView.Document, MonetData.Enum.PreviewType.SimulatedPrintware);
         mpv.SetWorkspaceRadialGradient(Shell.WorkspaceGradientStartColor, Shell.WorkspaceGradientEndColor);

         SpecialEffectWindow svd = null;
         // An explicit command parameter is used first; only when none is given does the current
         // selection's property object become the target.
         object obj = e.Parameter;
         if(obj == null)
         {
            obj = MonetApplication.Me.ActiveView.ObjectController.GetSelectionProperty();
         }
         // The target's type decides which tabs the window gets. TitleText and ShapeEffect get
         // both the special effect control and the color control. BodyText and VectorGraphic get
         // only the color control, with null passed for the special effect control.
         if(obj is TitleText)
         {
            TitleText title = obj as TitleText;
            svd = new SpecialEffectWindow(SpecialEffectWindow.DefaultTab.Color, new SpecialEffectControl(), new CustomizeColorControl());
            svd.SpecialEffectControl.CustomSpecialEffect = title.CustomSpecialEffect;
            svd.CustomizeColorControl.CustomColorSurfaceList = title.CustomColorSurfaceList;
            // The color control binds to the target object, so its DataContext must be set after
            // its surface list is assigned from that same object.
            svd.CustomizeColorControl.DataContext = title;
         }
         else if(obj is ShapeEffect)
         {
            ShapeEffect se = obj as ShapeEffect;
            svd = new SpecialEffectWindow(SpecialEffectWindow.DefaultTab.Color, new SpecialEffectControl(), new CustomizeColorControl());
            svd.SpecialEffectControl.CustomSpecialEffect = se.CustomSpecialEffect;
            svd.CustomizeColorControl.CustomColorSurfaceList = se.CustomColorSurfaceList;
            svd.CustomizeColorControl.DataContext = se;
         }
         else if(obj is BodyText)
         {
            BodyText body = obj as BodyText;
            svd = new SpecialEffectWindow(SpecialEffectWindow.DefaultTab.Color, null, new CustomizeColorControl());
            svd.CustomizeColorControl.CustomColorSurfaceList = body.CustomColorSurfaceList;
            // Marks the color control as editing body text, a flag set for no other target type.
            svd.CustomizeColorControl.IsBodyText = true;
            svd.CustomizeColorControl.DataContext = body;
         }
         else if(obj is VectorGraphic)
         {
            VectorGraphic vg = obj as VectorGraphic;
            svd = new SpecialEffectWindow(SpecialEffectWindow.DefaultTab.Color, null, new CustomizeColorControl());
            svd.CustomizeColorControl.CustomColorSurfaceList = vg.CustomColorSurfaceList;
            svd.CustomizeColorControl.DataContext = vg;
         }
         // Any other target type leaves svd null, so no window opens and the command only marks
         // itself handled.
         if(svd != null)
         {
            svd.Owner = this;
            svd.SetCustomizeColorPreview(mpv);
            Nullable<bool> result = svd.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true (OK) applies changes,
            // while false or null leaves the document untouched.
            if(result.HasValue && result.Value)
            {
               // Windows built without a special effect control (body text, vector graphic) skip
               // this step; the special effect data is also skipped when it is null.
               if(svd.SpecialEffectControl != null && svd.SpecialEffectControl.CustomSpecialEffect != null)
               {
                  MonetApplication.Me.ActiveView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectData(svd.SpecialEffectControl.CustomSpecialEffect);
               }
               // Applies the color surfaces first, then lightness, fill background and reverse
               // from the same control, and finally resets the selection.
               MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorEffect(svd.CustomizeColorControl.CustomColorSurfaceList);
               MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorLightness(svd.CustomizeColorControl.Lightness);
               MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(svd.CustomizeColorControl.FillBackground);
               MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(svd.CustomizeColorControl.Reverse);
               MonetApplication.Me.ActiveView.ObjectController.DoResetSelection();
            }
         }
         e.Handled = true;
      }

      private void StartCustomColorDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled only when a view is available and the custom color controller reports that a
         // custom color can be applied to the current selection.
         e.CanExecute = (IsViewAvailable) ? ActiveView.CustomizeColorController.CanApplyCustomColor() : false;
      }
      
      #endregion

      #region Color Effects
      /// <summary>
      /// Does not open a dialog itself; it finds a toggle on the current toolbar, focuses it and
      /// checks it, so whatever reacts to that checkbox being checked takes over.
      /// </summary>
      private void StartColorEffectDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         CheckBox chkbtn = FindCheckBox(currentToolbar, "Btn_ColorProfile");
         // Falls back to the fill color button when the toolbar has no color profile button; if
         // neither is found, nothing is checked.
         if(chkbtn == null)
            chkbtn = FindCheckBox(currentToolbar, "Btn_FillColor");
         if(chkbtn != null)
         {
            System.Windows.Input.Keyboard.Focus(chkbtn);
            chkbtn.IsChecked = true;
         }
         e.Handled = true;
      }

      /// <summary>
      /// Depth-first search of the visual tree under parent for a CheckBox whose Name equals name.
      /// A CheckBox child is taken as a candidate and its own children are not searched; any other
      /// child is searched recursively.
      /// </summary>
      private CheckBox FindCheckBox(DependencyObject parent, string name)
      {
         if(parent != null)
         {
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            CheckBox ctlret = null;
            for(int i = 0; i < count; i++)
            {
               DependencyObject childObject = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
               if(childObject is CheckBox)
               {
                  ctlret = childObject as CheckBox;
               }
               else
               {
                  ctlret = FindCheckBox(childObject, name);
               }
               // A candidate with the wrong name does not stop the loop. For children [CheckBox
               // "A", Panel holding CheckBox "B"] and name "B", ctlret is first A and the loop
               // goes on, then the recursion returns B and the loop breaks.
               if(ctlret != null && ctlret.Name == name)
                  break;
            }
            // The name is checked again after the loop because ctlret can still hold the last
            // non-matching CheckBox. Searching for "C" in the example above ends with ctlret = A,
            // and null is returned.
            return (ctlret != null && ctlret.Name == name) ? ctlret : null;
         }
         // A null parent, such as no current toolbar, returns null.
         return null;
      }

      private void StartColorEffectDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = (IsViewAvailable) ? ActiveView.ColorEffectController.CanDoColorEffect() : false;
         e.Handled = true;
      }
      #endregion

      #region Text Alignment
      private void SetTextHorizontalAlignmentCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Starts disabled and handled, so a parameter that is not a MenuItem, or no available
         // view, leaves the item disabled.
         e.CanExecute = false;
         e.Handled = true;
         MenuItem menuitem = e.Parameter as MenuItem;
         if(menuitem != null && IsViewAvailable)
         {
            // The menu item's Tag must hold a HorzAlignment value; the cast throws if it holds
            // anything else.
            HorzAlignment ha = (HorzAlignment)menuitem.Tag;
            bool flag = false;
            // The controller returns whether this alignment can be set and, through the ref flag,
            // whether it is the alignment already in effect; that flag checks the menu item.
            e.CanExecute = ActiveView.TextController.CanSetHorzAlignment(ha, ref flag);
            menuitem.IsChecked = flag;
         }
      }

      private void SetTextVerticalAlignmentCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = false;
         e.Handled = true;
         MenuItem menuitem = e.Parameter as MenuItem;
         if(menuitem != null && IsViewAvailable)
         {
            // Same pattern as the horizontal case: the Tag holds a VertAlignment, and the ref flag
            // tells whether it is the current alignment, which checks the menu item.
            VertAlignment va = (VertAlignment)menuitem.Tag;
            bool flag = false;
            e.CanExecute = ActiveView.TextController.CanSetVertAlignment(va, ref flag);
            menuitem.IsChecked = flag;
         }         
      }

      private void SetTextVerticalAlignmentCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // get the photoshape that is in edit mode and set the flag to false
         if(ActiveView != null)
         {
            EndPhotoFrameEditing.DoIt();
            MenuItem miVertAlign = e.Parameter as MenuItem;
            if(miVertAlign != null)
            {
               // Reads the alignment from the menu item's Tag, the same value CanExecute used to
               // enable and check this item.
               VertAlignment va = (VertAlignment)miVertAlign.Tag;
               ActiveView.TextController.DoSetVerticalAlignment(va);
            }
         }
      }

      private void SetTextHorizontalAlignmentCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // get the photoshape that is in edit mode and set the flag to false
         if(ActiveView != null)
         {
            EndPhotoFrameEditing.DoIt();
            MenuItem miHorzAlign = e.Parameter as MenuItem;
            if(miHorzAlign != null)
            {
               HorzAlignment ha = (HorzAlignment)miHorzAlign.Tag;
               ActiveView.TextController.DoSetHorizontalAlignment(ha);
            }
         }
         e.Handled = true;
      }

      #endregion

      #region Word Wrap
      private void SetWordWrapCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // With no active view the command is disabled; otherwise the text controller decides
         // whether word wrap can be set.
         if(MonetApplication.Me.ActiveView != null)
         {
            e.CanExecute = MonetApplication.Me.ActiveView.TextController.CanSetWordWrap();
            // Only for the text popup's own word wrap item, whose checked state is mirrored from
            // the TitleText bound to the popup, and is unchecked when no TitleText is bound.
            if(e.Parameter == miWordWrap && textPopupControl != null)
            {
               MonetData.ObjectProperty.ElementProperty.TitleText title
                  = textPopupControl.DataContext as MonetData.ObjectProperty.ElementProperty.TitleText;
               miWordWrap.IsChecked = (title != null) ? title.WordWrap : false;
            }
         }
         else e.CanExecute = false;
         e.Handled = true;
      }

      private void SetWordWrapCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // The parameter takes three forms: the popup's word wrap item toggles the bound
         // TitleText's WordWrap, any other MenuItem supplies its own IsChecked, and anything else
         // must be a bool. A non-bool parameter there throws on the cast.
         bool isWordWrap = false;
         if(e.Parameter is MenuItem)
         {
            MenuItem menuitem = e.Parameter as MenuItem;
            if(menuitem == miWordWrap)
            {
               MonetData.ObjectProperty.ElementProperty.TitleText title
                  = (textPopupControl != null) ?
                     textPopupControl.DataContext as MonetData.ObjectProperty.ElementProperty.TitleText : null;
               if(title != null)
               {
                  // Toggling the bound TitleText first means the value sent to the controller is
                  // the new state. For example, WordWrap true becomes false and false is sent.
                  isWordWrap = !title.WordWrap;
                  title.WordWrap = isWordWrap;
               }
            }
            else
            {
               isWordWrap = menuitem.IsChecked;
            }
         }
         else isWordWrap = (bool)e.Parameter;
         // Assumes an active view exists; the CanExecute handler enables the command only in that
         // case.
         MonetApplication.Me.ActiveView.TextController.DoSetWordWrap(isWordWrap);
         if(e.Parameter is MenuItem && textPopupControl != null)
            textPopupControl.chkWordWrap.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
         e.Handled = true;
      }

      #endregion
      #endregion

      #region Preference
      private void StartTabStopsWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled whenever a view is available; the tab stops window is opened without parameters
         // and its result is not read here.
         e.CanExecute = IsViewAvailable;
      }

      private void StartTabStopsWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         TabStopsWindow dlg = new TabStopsWindow();
         dlg.Owner = this;
         dlg.ShowDialog();
         e.Handled = true;
      }
      #endregion

      #region User Experiment
      private void StartUserExpWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Always enabled, with or without an open document.
         e.CanExecute = true;
         e.Handled = true;
      }

      private void StartUserExpWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         UserExpWindow dlgUserExpWindow = new UserExpWindow();
         dlgUserExpWindow.Owner = this;
         // The window starts from the current opt-in state, so OK with no change does nothing
         // below.
         dlgUserExpWindow.JoinUserExp = UserExp.IsEnabled;
         Nullable<bool> result = dlgUserExpWindow.ShowDialog();
         if(result.HasValue && result.Value)
         {
            // first time newly chosen value is the same as previous value
            // and user has accepted new setting - we need to start/stop exp now
            // rest of time we want to have it just in case of user 
            // choosing to not to restart Monet
            if(UserExp.IsEnabled && !dlgUserExpWindow.JoinUserExp)
            {
               // The shutdown event is logged while logging is still enabled, before IsEnabled is
               // turned off.
               UserExp.Log(UEEventType.Shutdown, UEEvent.Ignorable, null);
               UserExp.IsEnabled = dlgUserExpWindow.JoinUserExp;
            }
            else if(!UserExp.IsEnabled && dlgUserExpWindow.JoinUserExp)
            {
               UserExp.IsEnabled = dlgUserExpWindow.JoinUserExp;
               int dwProdID = PAShell.PASystem.ConfigReader.GetConfigValueDword(PAShell.PASystem.ConfigReader.DeveloperSubKey, 
                                                                                PAShell.PASystem.ConfigReader.ProductIDKey);
               UserExp.Start(dwProdID, Assembly.GetExecutingAssembly().GetName().Version.ToString(4));
            }
         }
         e.Handled = true;
      }
      #endregion

      private void StartBodyTextLinkWindowCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled only when a view is available and the text controller allows body text
         // properties to be set for the selection.
         e.CanExecute = (IsViewAvailable) && (MonetApplication.Me.ActiveView.TextController.CanSetBodyTextProperty());
         e.Handled = true;
      }

      private void StartBodyTextLinkWindowCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // The link dialog is built from the current link layout of all body texts and is owned by
         // the application's main window.
         BodyTextLinkInfo info = MonetApplication.Me.ActiveView.TextController.GetBodyTextLinkInfo();
         BodyTextLinkWindow dlg = new BodyTextLinkWindow(MonetApplication.Me.ActiveView, info);
         dlg.Owner = MonetApplication.Me.MainWindow;
         Nullable<bool> result = dlg.ShowDialog();
         if(result.HasValue && result.Value)
         {
            // The link is applied through the dispatcher at Normal priority, so it runs after this
            // handler returns and the dialog has closed. The delegate reads the link source,
            // destination and break flags from the closed dialog instance it captures.
            this.Dispatcher.BeginInvoke(new ThreadStart(delegate()
            {
               MonetApplication.Me.ActiveView.TextController.DoLinkBodyText(dlg.LinkSource, dlg.LinkDestin, dlg.BreakSrcPrevLink, dlg.BreakSrcNextLink, dlg.BreakDstPrevLink);
            }), System.Windows.Threading.DispatcherPriority.Normal);
         }

      }

      #region Unlink All BodyTexts
      private void UnlinkAllBodyTextsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Stays false unless the current body text can be found and has a next link. Both loops
         // stop at the first match, which is looked up by ID across every page.
         bool hasnextlink = false;
         if(IsViewAvailable && ActiveView.TextController.CanSetBodyTextProperty())
         {
            // Find out which body text is current body text
            BodyTextLinkInfo info = MonetApplication.Me.ActiveView.TextController.GetBodyTextLinkInfo();
            // A null link info or page list leaves the command disabled.
            if(info != null && info.Pages != null)
            {
               foreach(BodyTextLinkInfoPage page in info.Pages)
               {
                  foreach(BodyTextLinkDesc desc in page.BodyTextes)
                  {
                     if(desc.ID == info.CurrentBodyTextID && desc.HasNextLink)
                     {
                        hasnextlink = true;
                        break;
                     }
                  }
                  if(hasnextlink)
                     break;
               }
            }
         }
         e.CanExecute = hasnextlink;
         e.Handled = true;
      }

      private void UnlinkAllBodyTextsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // Repeats the CanExecute search and unlinks only the current body text, and only when it
         // has a next link; other links in the chain are not touched here.
         BodyTextLinkInfo info = MonetApplication.Me.ActiveView.TextController.GetBodyTextLinkInfo();

         // Unlink only body text with next linked body text.
         bool bextlinkfound = false;
         foreach(BodyTextLinkInfoPage page in info.Pages)
         {
            foreach(BodyTextLinkDesc desc in page.BodyTextes)
            {
               if(desc.ID == info.CurrentBodyTextID && desc.HasNextLink)
               {
                  MonetApplication.Me.ActiveView.TextController.DoUninkBodyText(desc.ID);
                  bextlinkfound = true;
                  break;
               }
            }
            if(bextlinkfound)
               break;
         }
         e.Handled = true;
      }
      #endregion

      private void StartMailMergeDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // If the user does not accept the label mail merge warning, the handler returns before
         // any dialog is shown.
         bool isOk = WarningUserToDoLabelMailMerge();
         if(!isOk)
            return;

        MailMergeTabWindow dlg = new MailMergeTabWindow();
        // Opens the mail merge window in its non-insert mode; TypeInsertWindow is false here.
        dlg.TypeInsertWindow = false;
        dlg.Owner = this;
        Nullable<bool> result = dlg.ShowDialog();
        if(result.HasValue && result.Value)
        {
			// we need to make sure the merge fields and text bodies are swapped before the preview
			MailMergeTabWindow.PrepareMailMergeDocument();
			
			EndPhotoFrameEditing.DoIt();
            // After OK and the document preparation, a modal preview of the active document shows
            // the merge result.
            PreviewWindow dlgPreview = new PreviewWindow(ActiveView.Document);
            dlgPreview.Owner = this;
            dlgPreview.ShowDialog();
         }
         e.Handled = true;
      }

      private void StartMailMergeDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled only when a view is available and the mail merge controller allows a merge.
         e.CanExecute = (IsViewAvailable) && ActiveView.MailMergeController.CanDoMailMerge();
      }

      private void EditBodyTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         ActiveView.TextController.EditBodyText();
         // The edit is logged to user experience only when logging is enabled.
         if(UserExp.IsEnabled) UserExp.Log(UEEventType.Command, UEEvent.TEXT_EDIT, "BodyText");
         e.Handled = true;
      }

      private void EditBodyTextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled only when the active view's selection is a body text.
         e.CanExecute = (IsViewAvailable) && (ActiveView.SelectionType == MonetData.Enum.SelectionType.BODY_TEXT);
         e.Handled = true;
      }

      private void SetLayerLockedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         LayerDesc ld = e.Parameter as LayerDesc;
         // The current layer cannot have its lock toggled; the parameter must be a LayerDesc for
         // the command to be enabled.
         e.CanExecute = (IsViewAvailable) && (ld != null) && !ld.IsCurrentLayer;
         e.Handled = true;
      }

      private void SetLayerLockedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         LayerDesc ld = e.Parameter as LayerDesc;
         // Toggles the lock by layer index; the LayerDesc only identifies the layer.
         LayerManager.ToggleLayerLocked(ld.LayerIndex);
         e.Handled = true;
      }

      #region Pan tool
      private void StartOrEndPanToolCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = (IsViewAvailable);
         e.Handled = true;
      }

      private void StartOrEndPanToolCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // The parameter must be a bool: true turns the pan tool on and false turns it off.
         bool panToolState = (bool)e.Parameter;
         MonetApplication.Me.ActiveView.PanToolSelected = panToolState;
         e.Handled = true;
      }
      #endregion


      #region Duplicate Selection
      private void DuplicateSelectionCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {

         // Enabled when a view exists and something is selected (selection type other than NO).
         e.CanExecute = (ActiveView != null) && (SelectionType.NO != ActiveView.SelectionType);
         e.Handled = true;
      }

      private void DuplicateSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         if(ActiveView != null)
         {
            // The null check repeats the CanExecute condition, so a direct call with no view does
            // nothing.
            ActiveView.ObjectController.DoDuplicateSelection();
         }
         e.Handled = true;
      }
      #endregion

      #region Export Objects
      private void ExportObjectsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {

         // Same condition as duplicate: a view with a non-empty selection.
         e.CanExecute = (ActiveView != null) && (SelectionType.NO != ActiveView.SelectionType);
         e.Handled = true;

      }

      private void ExportObjectsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         // Marked handled first, so the event counts as handled even when no view exists and
         // nothing is exported.
         e.Handled = true;
         if(ActiveView != null)
         {
            EndPhotoFrameEditing.DoIt();
            string filter = "";
            // Builds a file dialog filter from the engine's export formats as description and
            // pattern pairs joined by "|". For formats ("PNG", "*.png") and ("JPEG", "*.jpg") the
            // result is "PNG|*.png|JPEG|*.jpg"; the separator is added only once the filter is
            // non-empty, so there is no leading "|".
            List<Monet_export_format_info> list_export_format = MonetEngine.Controller.ObjectController.GetExportFormatInfo();
            foreach(Monet_export_format_info format_info in list_export_format)
            {
               if(!string.IsNullOrEmpty(filter))
               {
                  filter += "|";
               }
               filter += format_info.Filter;
               filter += "|";
               filter += format_info.FilterFileExt;
            }
            Window parentWindow = this;
            ExportGraphicDialog dlg = new PAShell.WinForms.ExportGraphicDialog();
            dlg.FileDlgStartLocation = AddonWindowLocation.CenterParent;
            dlg.FileDlgDefaultViewMode = FolderViewMode.Title;
            dlg.FileDlgShowHelp = true;
            dlg.FileDlgFilter = filter;
            // The target file need not exist, since the dialog picks a new export file.
            dlg.FileDlgCheckFileExists = false;
            dlg.FileDlgCaption = App.StrDict["strDialogExportGraphicTitle"];
            dlg.FileDlgOkCaption = App.StrDict["strDialogExportGraphicOKbtnCaption"];
            // Starts in the last graphic folder, a setting shared with Insert Graphic From File,
            // or in My Pictures when none is stored.
            dlg.FileDlgInitialDirectory = string.IsNullOrEmpty(Settings.Default.LastGraphicOpenPath) ?
               Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : Settings.Default.LastGraphicOpenPath;
            // The Windows Forms dialog needs a native window handle for its owner, which the
            // interop helper takes from this WPF window.
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(parentWindow);
            if(dlg.ShowDialog(new FileDialogControlBase.WindowWrapper(helper.Handle)) == System.Windows.Forms.DialogResult.OK)
            {
               int nType = dlg.Type;
               int nBitsPerPixel = dlg.BitsPerPixel;
               int nQFactor = dlg.QFactor;
               // Exports the selection using the type, bit depth and quality factor chosen in the
               // dialog, then stores the file's folder as the new last graphic path.
               ActiveView.ObjectController.DoExportAsGraphic(dlg.FileDlgFileName, nType, nBitsPerPixel, nQFactor);
               Settings.Default.LastGraphicOpenPath = System.IO.Path.GetDirectoryName(dlg.FileDlgFileName);
            }
            // Disposed whether or not the user confirmed the export.
            dlg.Dispose();
         }
      }
      #endregion

      #region Layer
      private void SetLayerVisibleCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled for any non-null parameter when a view is available; Executed casts the
         // parameter to LayerDesc.
         e.CanExecute = (IsViewAvailable && null != e.Parameter);
         e.Handled = true;
      }

      private void SetLayerVisibleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         LayerDesc ld = e.Parameter as LayerDesc;
         LayerManager.ToggleLayerVisible(ld.LayerIndex);
         e.Handled = true;
      }

      private void SetLayerPrintableCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Always enabled; Executed expects a LayerDesc parameter and toggles that layer's
         // printable state by index.
         e.CanExecute = true;
         e.Handled = true;
      }

      private void SetLayerPrintableCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         LayerDesc ld = e.Parameter as LayerDesc;
         LayerManager.ToggleLayerPrintable(ld.LayerIndex);
         e.Handled = true;
      }

      #endregion

      #region Insert

      #region Insert Title Text
      private void InsertTitleTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         // Uses the user's default font preference, falling back to Arial when none is set.
         String fontName = MonetEngine.Controller.UserPreferenceController.DefaultFont;
         if(string.IsNullOrEmpty(fontName))
         {
            fontName = "Arial";
         }
         TitleTextWindow dlg = new TitleTextWindow("", fontName);
         dlg.Owner = MonetApplication.Me.MainWindow;
         dlg.HelpID = 0x50;
         // Only an OK result inserts text; the dialog's choice decides between normal title text
         // and double arc text.
         if(dlg.ShowDialog().Value)
         {
            if(!dlg.AsDoubleArcText)
            {
               ActiveView.InsertController.DoInsertTitleText(dlg.TitleText, fontName, true, 26);
            }
            else
            {
               ActiveView.InsertController.DoInsertDoubleArcText(dlg.TitleText, fontName);
            }
            // Runs after either insert path, setting the custom color face outline to transparent
            // through the active view's custom color controller.
            ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(Colors.Transparent, true);
            if(UserExp.IsEnabled) UserExp.Log(UEEventType.Command, UEEvent.TEXT_ADD, "TitleText");
         }
      }
      #endregion

      private void StartLayerPropertyDialogCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // Enabled whenever an active view exists; Executed shows the layer window for that view.
         e.CanExecute = (null != MonetApplication.Me.ActiveView);
         e.Handled = true;
      }

      private void StartLayerPropertyDialogCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         if(MonetApplication.Me.ActiveView != null)
         {
            LayerWindow.Show(MonetApplication.Me.ActiveView);
         }
      }

      #region Insert Special Character
      private void InsertSpecialCharCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = false;
         if(MonetApplication.Me.ActiveView != null)
         {
            List<SelectedObject> list = MonetApplication.Me.ActiveView.GetSelection();
            // Enabled when nothing is selected or exactly one body text is selected. Two selected
            // objects, or one object of another type, disable it.
            if(list.Count == 0 || (list.Count == 1 && list[0].Type == SelectionType.BODY_TEXT))
            {
               e.CanExecute = true;
            }
         }
         e.Handled = true;
      }

      private void InsertSpecialCharCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SpecialCharsWindow dlg = new SpecialCharsWindow();
         dlg.Owner = MonetApplication.Me.MainWindow;
         dlg.CharsFont = new System.Windows.Media.FontFamily("Arial");
         // The handler is attached only while the modal dialog is open. Each time the dialog
         // raises InsertButtonClicked, a character is inserted, and the handler is removed once
         // the dialog closes.
         dlg.InsertButtonClicked += new EventHandler(OnInsertSpecialChars);
         dlg.ShowDialog();
         // A new delegate removes the handler because delegates with the same target and method
         // compare equal.
         dlg.InsertButtonClicked -= new EventHandler(OnInsertSpecialChars);
      }


      private void OnInsertSpecialChars(object sender, EventArgs e)
      {
         SpecialCharsWindow dlgSpecialChar = sender as SpecialCharsWindow;
         // Inserts the dialog's selected character in the dialog's font, taken by its family name.
         MonetApplication.Me.ActiveView.InsertController.DoInsertSpecialChar(dlgSpecialChar.SelectedChar, dlgSpecialChar.CharsFont.Source);
      }

      #endregion

      #region Insert Shapes
      private void InsertCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // One enable check shared by the insert commands: they need only an available view.
         e.CanExecute = (IsViewAvailable);
         e.Handled = true;
      }

      private void InsertLineCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         MonetApplication.Me.ActiveView.InsertController.DoInsertLine();
      }

      internal void InsertRectangleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         MonetApplication.Me.ActiveView.InsertController.DoInsertRectangle();
      }

      private void InsertCircleCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         MonetApplication.Me.ActiveView.InsertController.DoInsertCircle();
      }

      private void InsertShapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         ShowInsertShapePane(true);
      }

      private void InsertImageTrayCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         ShowInsertImageTray();
      }

      private void InsertPhotoFrameCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         ShowInsertPhotoFramePane(true);
      }

      private void InsertGraphicFromFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         // The file filter is built from localized filter strings joined by "|", with the
         // all-photo-files entry first.
         Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
         dlg.Filter = App.StrDict["strAllPhotoFilesFilter"] + "|" +
                  App.StrDict["strBitmapFileFilter"] + "|" +
                  App.StrDict["strJpegFileFilter"] + "|" +
                  App.StrDict["strTiffFileFilter"] + "|" +
                  App.StrDict["strGifFileFilter"] + "|" +
                  App.StrDict["strPcxFileFilter"] + "|" +
                  App.StrDict["strPngFileFilter"] + "|" +
                  App.StrDict["strTargaFileFilter"] + "|" +
                  App.StrDict["strEMFFileFilter"] + "|" +
                  App.StrDict["strWMFFileFilter"] + "|" +
                  App.StrDict["strAllFilesFilter"];
         // Several files can be picked at once; each is inserted in the order the dialog returns
         // them.
         dlg.Multiselect = true;
         dlg.CheckFileExists = true;
         dlg.CheckPathExists = true;
         dlg.InitialDirectory = string.IsNullOrEmpty(Settings.Default.LastGraphicOpenPath) ?
                  Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) : Settings.Default.LastGraphicOpenPath;
         Nullable<bool> result = dlg.ShowDialog();
         if(result.HasValue && result.Value)
         {
            // FileName is the first selected file, and its folder becomes the shared last graphic
            // path used by both the open and export dialogs.
            Settings.Default.LastGraphicOpenPath = System.IO.Path.GetDirectoryName(dlg.FileName);
            foreach(string path in dlg.FileNames)
            {
               MonetApplication.Me.ActiveView.InsertController.DoInsertGraphicFromFile(path);
            }
            // Logged once per confirmed dialog, however many files were inserted.
            if(UserExp.IsEnabled) UserExp.Log(UEEventType.Command, UEEvent.GRAPHIC_ADDFROMFILE, null);
         }
         e.Handled = true;
      }

      private void InsertGraphicFromLibraryCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         ShowInsertItemPane(true);
      }

      private void InsertGraphicFromLargeLibraryCommand_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         EndPhotoFrameEditing.DoIt();
         ShowInsertItemPane4LargeLib(true);
      }
      #endregion
      #endregion
   }
}
