/*
 * Hosts every open document view as a tab and keeps the tabs in step with the engine. Static
 * engine events drive it. A created view is wrapped in a ScrollViewer inside a new, selected
 * TabItem, a destroyed view's tab is removed, and save or dirty notices refresh tab titles.
 * Selecting a tab makes its view the application's active view. When the last tab goes, a Windows
 * Forms placeholder is inserted in front of the tab control, and the first new tab removes it
 * again. ConnectEvent and DisconnectEvent attach and detach per-view handlers for double-clicks,
 * library drops, print animations and cursor changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MonetEngine;
using MonetData;
using MonetFramework;
using PAShell.Feature.Layer;
using System.IO;
using Microsoft.Win32;
using PAShell.Commands;
using MonetData.Enum;
using MonetData.Struct;
using PAShell.Feature.Print;
using MonetData.ObjectProperty.ElementProperty;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using Color = System.Drawing.Color;
using AnimationSceneType = MonetData.Enum.PrintingConfig.AnimationSceneType;

namespace PAShell.Feature.View
{
    /// <summary>
    /// ViewContainer.xaml 的交互逻辑
    /// </summary>
    public partial class ViewContainer : UserControl, IViewEventConsumer
    {
        /// <summary>
        /// Shell that receives library items dropped on a view.
        /// </summary>
        private Shell _theShell;
        /// <summary>
        /// Runs InitializeComponent; the public constructor chains here so the named controls exist
        /// before handlers are attached to them.
        /// </summary>
        private ViewContainer()
        {
            this.InitializeComponent();
        }
        public ViewContainer(Shell shell)
            : this()
        {
            // These are static events on the engine types, so this container hears about every
            // document and view, not only those it already shows.
            MonetDocument.DocumentSaved += new MonetEngine.MonetDocument.OnDocumentSavedDelegate(OnDocumentSaved);
            MonetDocument.DocumentDirty += new MonetEngine.MonetDocument.OnDocumentDirtyDelegate(OnDocumentDirty);
            MonetView.ViewCreated += new MonetView.OnViewCreatedDelegate(OnViewCreated);
            MonetView.ViewDestoryed += new MonetView.OnViewDestoryedDelegate(OnViewDestoryed);
            this._theShell = shell;

            this.PAViewHolder.SelectionChanged += new SelectionChangedEventHandler(PAViewHolder_SelectionChanged);
        }

		/// <summary>
		/// Removes the tab whose view was destroyed. The break ends the loop right after the
		/// removal, so the enumeration never continues over the changed collection.
		/// </summary>
		private void OnViewDestoryed(MonetView view)
		{
			foreach (TabItem item in this.PAViewHolder.Items)
			{
                MonetView iterView = this.GetMonetView(item);
                if (view == iterView)
				{
					this.PAViewHolder.Items.Remove(item);
					break;
				}
			}

			System.Windows.Forms.Integration.WindowsFormsHost placeholder = null;
			// With no tabs left, a placeholder workspace hosted in a WindowsFormsHost is put at
			// index 0 of TabViewHolder; OnViewCreated looks for the first WindowsFormsHost to take
			// it out again.
			if (!this.PAViewHolder.HasItems)
			{
                WorkspacePlaceHolder bg = new WorkspacePlaceHolder();
                placeholder = new System.Windows.Forms.Integration.WindowsFormsHost();
				placeholder.Child = bg;
				this.TabViewHolder.Children.Insert(0, placeholder);
				App.Shell.UpdateLayout();
			}
		}
		/// <summary>
		/// Undoes the wrapping done in OnViewCreated, where tab content is a ScrollViewer whose
		/// content is the view. Returns null if the tab content isn't a ScrollViewer or the
		/// ScrollViewer doesn't hold a MonetView.
		/// </summary>
		private MonetView GetMonetView(TabItem tabItem)
		{
			ScrollViewer sViewer = tabItem.Content as ScrollViewer;
			if (sViewer != null)
			{
				MonetView view = sViewer.Content as MonetView;

                return view;
			}
			return null;
		}

        /// <summary>
        /// SelectedItem is null when no tab is selected, for instance once the last tab is removed;
        /// the active view is then left unchanged.
        /// </summary>
        private void PAViewHolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Get newly activated document
            TabItem item = (TabItem)this.PAViewHolder.SelectedItem;
            if (item != null)
            {
                MonetView view = GetMonetView(item);

                // Publishing the active view before raising the layer update means layer listeners
                // see the newly selected view.
                MonetApplication.Me.ActiveView = view;
                LayerManager.RaiseLayerUpdated();
            }
		}

        /// <summary>
        /// Updates the header of every tab showing doc. For a title of My_Card.pra, escaping gives
        /// My__Card.pra, .pra is found at index 8 and removed, and the header becomes My__Card. The
        /// i &gt; 0 test leaves a title that starts with .pra untouched, and only the last
        /// occurrence is removed.
        /// </summary>
        private void UpdateTabItemTitle(MonetDocument doc)
        {
            foreach (TabItem item in this.PAViewHolder.Items)
            {
                MonetView view = GetMonetView(item);

                if (view.Document == doc)
                {
                    // Underscore character is a special character to represent the next character is hardset as alt-key to activate the tab. 
                    // We need to escape it.  Two '_' in a row mean one '_' in string.
                    string title = doc.Title.Replace("_", "__");

                    // Remove extension
                    int i = title.LastIndexOf(".pra");

                    if (i > 0)
                        title = title.Remove(i, 4);

                    item.Header = title;
                }
            }
        }

        

        private void OnDocumentSaved(MonetDocument doc)
        {
            // The title is refreshed only when the save is reported on this control's UI thread; a
            // save raised on any other thread leaves the header as it was.
            if (this.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                UpdateTabItemTitle(doc);
            }
        }

        /// <summary>
        /// Refreshes the header on whatever thread raises the event, without the thread check used
        /// in OnDocumentSaved.
        /// </summary>
        private void OnDocumentDirty(MonetDocument doc)
        {
            // The document is dirty, should show the user
            UpdateTabItemTitle(doc);
        }

        private void OnViewCreated(MonetView view)
        {
            // CanContentScroll together with ScrollOwner lets the view do its own scrolling
            // through the IScrollInfo contract instead of being scrolled as a whole element.
            ScrollViewer sv = new ScrollViewer();

            sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            sv.CanContentScroll = true;
            sv.Content = view;

            sv.Template = (ControlTemplate)this.TryFindResource("BlendScrollTemplate_HalfHori");
            sv.BorderThickness = new Thickness(0);
            view.ScrollOwner = sv;

            TabItem item = new TabItem();

            item.Content = sv;
            // Adding and then selecting the tab fires PAViewHolder_SelectionChanged, which makes
            // the new view active.
            PAViewHolder.Items.Add(item);
            PAViewHolder.SelectedItem = item;

            // Doubles underscores for the header, then drops whatever extension the title has,
            // whereas UpdateTabItemTitle strips only .pra.
            string title = System.IO.Path.GetFileNameWithoutExtension(view.Document.Title.Replace("_", "__"));
            item.Header = title;

            // Set workspace appearance for Print Artist and PE
            if (PASystem.ConfigReader.AssemblyConfiguration == "PE")
                view.SetWorkspaceRadialGradient(System.Windows.Media.Color.FromRgb(201, 231, 245), System.Windows.Media.Color.FromRgb(147, 213, 255));
            else
                view.SetWorkspaceRadialGradient(Shell.WorkspaceGradientStartColor, Shell.WorkspaceGradientEndColor);


            // A count of one means the container was empty before this tab, so the placeholder
            // added by OnViewDestoryed, if present, is taken out.
            if (PAViewHolder.Items.Count == 1)
            {
                System.Windows.Forms.Integration.WindowsFormsHost placeholder = null;
                foreach (UIElement element in TabViewHolder.Children)
                {
                    if (element is System.Windows.Forms.Integration.WindowsFormsHost)
                    {
                        placeholder = element as System.Windows.Forms.Integration.WindowsFormsHost;
                        break;
                    }
                }

                if (placeholder != null)
                {
                    TabViewHolder.Children.Remove(placeholder);
                    App.Shell.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Calendars and calendar cells open their own property dialogs whatever the selection
        /// type. Otherwise the action depends on the active view's selection, and selection types
        /// not listed do nothing.
        /// </summary>
        private void view_OnObjectDblClicked(object arg)
        {
            if (arg is MonetCalendar)
            {
                PAShell.Commands.DialogCommands.StartCalendarStyleDialogCommand.Execute((MonetCalendar)arg, App.Shell);
                return;
            }
            else if (arg is MonetCalendarCell)
            {
                PAShell.Commands.DialogCommands.StartCalendarCellPropertiesDialogCommand.Execute((MonetCalendarCell)arg, App.Shell);
                return;
            }

            switch (MonetApplication.Me.ActiveView.SelectionType)
            {
                case SelectionType.MultipleSelected:
                    // Double-clicking within a multiple selection only refreshes the toolbar.
                    App.Shell.UpdateToolbar();
                    break;
                case SelectionType.Text:
                    // FALL THROUGH INTENTIONAL
                case SelectionType.SimpleShape:
                    // FALL THROUGH INTENTIONAL
                case SelectionType.ComplexShapeOpen:
                    // FALL THROUGH INTENTIONAL
                case SelectionType.ComplexShapeClosed:
                    // FALL THROUGH INTENTIONAL
                case SelectionType.Calendar:
                    // FALL THROUGH INTENTIONAL
                case SelectionType.CalendarCell:
                    EditCommands.EditTextOrReplaceGraphicCommand.Execute(arg, MonetApplication.Me.ActiveView);
                    break;
                case SelectionType.Photo:
                    EditCommands.ReplaceGraphicFromFileCommand.Execute(arg, MonetApplication.Me.ActiveView);
                    break;
                case SelectionType.PhotoFrame:
                    EditCommands.PhotoFrameAddPhotoCommand.Execute(arg, MonetApplication.Me.ActiveView);
                    break;
            }
        }
        /// <summary>
        /// Hands the dropped library item locations to the shell for insertion.
        /// </summary>
        void view_LibraryItemDropped(IList<AEXLAXLocation> locations)
        {
            this._theShell.InsertLibraryItem(locations);
        }

        public bool ViewholderHasItems()
        {
            return this.PAViewHolder.HasItems;
        }
        /// <summary>
        /// Must be paired with DisconnectEvent for the same view. Removing with new delegate
        /// instances works because delegates compare equal when they have the same target object
        /// and method.
        /// </summary>
        public void ConnectEvent(MonetView view)
        {
            view.ObjectDblClicked += new MonetView.ObjectDblClickEventHandler(view_OnObjectDblClicked);
            view.LibraryItemDropped += new MonetView.DropLibraryItemHandler(view_LibraryItemDropped);
            view.DuplexPrintingAnimation += new MonetView.DuplexAnimationHandler(view_DuplexPrintingAnimation);
            view.EnvelopePrintingAnimation += new MonetView.EnvelopeAnimationHandler(view_EnvelopePrintingAnimation);
            view.CursorChanged += new MonetView.CursorChangedHandler(view_CursorChanged);
        }

        /// <summary>
        /// Every cursor change in a view raises a layer update, as a tab switch does.
        /// </summary>
        private void view_CursorChanged(MonetView view)
        {
            LayerManager.RaiseLayerUpdated();
        }

        public void DisconnectEvent(MonetView view)
        {
            view.ObjectDblClicked -= new MonetView.ObjectDblClickEventHandler(view_OnObjectDblClicked);
            view.LibraryItemDropped -= new MonetView.DropLibraryItemHandler(view_LibraryItemDropped);
            view.DuplexPrintingAnimation -= new MonetView.DuplexAnimationHandler(view_DuplexPrintingAnimation);
            view.EnvelopePrintingAnimation -= new MonetView.EnvelopeAnimationHandler(view_EnvelopePrintingAnimation);
            view.CursorChanged -= new MonetView.CursorChangedHandler(view_CursorChanged);
        }

        /// <summary>
        /// Maps the scene type onto a feed direction and a flip for PaperFlipWindow; for example,
        /// TopFeedFlipVertical gives Top and Vertical. A scene type not listed leaves both as
        /// Invalid.
        /// </summary>
        private void view_DuplexPrintingAnimation(DuplexAnimationInfo info)
        {
            // Convert to animation related data and show UI

            PrinterFeed pf = PrinterFeed.Invalid;
            PAShell.Feature.Print.Flip f = PAShell.Feature.Print.Flip.Invalid;

            switch (info.SceneType)
            {
                case AnimationSceneType.FeedSideFlipBothSides:
                    pf = PrinterFeed.Front;
                    f = PAShell.Feature.Print.Flip.Both;
                    break;
                case AnimationSceneType.FeedSideFlipNone:
                    pf = PrinterFeed.Front;
                    f = PAShell.Feature.Print.Flip.NoFlip;
                    break;
                case AnimationSceneType.FlipHorizontal:
                    pf = PrinterFeed.Front;
                    f = PAShell.Feature.Print.Flip.Horizontal;
                    break;
                case AnimationSceneType.FlipVertical:
                    pf = PrinterFeed.Front;
                    f = PAShell.Feature.Print.Flip.Vertical;
                    break;
                case AnimationSceneType.TopFeedFlipBothSides:
                    pf = PrinterFeed.Top;
                    f = PAShell.Feature.Print.Flip.Both;
                    break;
                case AnimationSceneType.TopFeedFlipNone:
                    pf = PrinterFeed.Top;
                    f = PAShell.Feature.Print.Flip.NoFlip;
                    break;
                case AnimationSceneType.TopFeedFlipHorizontal:
                    pf = PrinterFeed.Top;
                    f = PAShell.Feature.Print.Flip.Horizontal;
                    break;
                case AnimationSceneType.TopFeedFlipVertical:
                    pf = PrinterFeed.Top;
                    f = PAShell.Feature.Print.Flip.Vertical;
                    break;
            }

            // The dialog is modal and owned by the main window. Only an explicit true result sets
            // bReturnContinue to true; false or null, such as closing the window, sets it to
            // false.
            Window dialog = new PaperFlipWindow(pf, f, info.FrontImage)
            {
                Owner = MonetApplication.Me.MainWindow
            };

            bool? r = dialog.ShowDialog();
            if (r.HasValue && r.Value)
                info.bReturnContinue = true;
            else
                info.bReturnContinue = false;
        }

        private void view_EnvelopePrintingAnimation(EnvelopeAnimationInfo info)
        {
            // Same continue rule as the duplex case: true only when the dialog returns true.
            Window dialog = new EnvelopePrintingAnimationWindow(){ Owner = MonetApplication.Me.MainWindow, PrinterName = info.PrinterName};
            bool? r = dialog.ShowDialog();
            if (r.HasValue && r.Value)
                info.bReturnContinue = true;
            else
                info.bReturnContinue = false;
        }

        //
        // return opened view list
        //
        public List<MonetView> GetAllViews()
        {
            // Tabs whose content doesn't yield a MonetView are skipped, so the list can be shorter
            // than the tab count.
            List<MonetView> list = new List<MonetView>();
            foreach (TabItem item in this.PAViewHolder.Items)
            {
                MonetView view = GetMonetView(item);
                if ( view != null)
                    list.Add(view);
            }
            return list;
        }

        /// <summary>
        /// Selecting the tab that holds existView makes it the active view through the selection
        /// handler; if no tab holds it, nothing changes.
        /// </summary>
        internal void ActivateView(MonetView existView)
        {
            // Get previous opened document
            foreach (TabItem item in this.PAViewHolder.Items)
            {
                MonetView view = GetMonetView(item);
                
                if (view == existView)
                {
                    this.PAViewHolder.SelectedItem = item;
                    break;
                }
            }
        }

        private void OnCloseTab(object sender, RoutedEventArgs e)
        {
            // Passing variables through strings is not a safe practice.  Use normal pointers instead.
            DependencyObject parent = sender as DependencyObject;
            // Walks up the visual tree from the clicked element until it reaches the enclosing
            // TabItem or runs out of parents.
            while (!(parent is TabItem) && parent != null)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            
            TabItem tabItem = parent as TabItem;
            ScrollViewer scrollViewer = tabItem.Content as ScrollViewer;
            MonetView view = scrollViewer.Content as MonetView;

            // CanExecute is checked first, so the close command runs only when it allows closing
            // this view; the event is marked handled either way.
            if (PAShell.Commands.DocumentCommands.CloseCommand.CanExecute(view, this))
                PAShell.Commands.DocumentCommands.CloseCommand.Execute(view, this);
            e.Handled = true;
        }

        /// <summary>
        /// Cycles forward with wrap-around. With three tabs, index 2 moves to 3, which equals the
        /// count and becomes 0. Zero or one tab leaves the selection alone.
        /// </summary>
        public void ActivateNextDocument()
        {
            if (!PAViewHolder.HasItems || PAViewHolder.Items.Count == 1)
                return;

            int currentIdx = PAViewHolder.SelectedIndex;
            currentIdx++;

            if (currentIdx == PAViewHolder.Items.Count)
                currentIdx = 0;

            PAViewHolder.SelectedIndex = currentIdx;
        }

        /// <summary>
        /// Cycles backward with wrap-around; with three tabs, index 0 moves to -1 and wraps to 2.
        /// </summary>
        public void ActivatePreviousDocument()
        {
            if (!PAViewHolder.HasItems || PAViewHolder.Items.Count == 1)
                return;

            int currentIdx = PAViewHolder.SelectedIndex;
            --currentIdx;

            if (currentIdx == -1)
                currentIdx = PAViewHolder.Items.Count - 1;

            PAViewHolder.SelectedIndex = currentIdx;
        }
    }
}
