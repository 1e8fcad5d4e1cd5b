/*
 * Event handlers for the main Shell window's menus, toolbars and panels: they open analysis and
 * batch tools, drive the zoom box and slider, show or hide the color picker and the insert panes,
 * and react to the banner areas. UpdateToolbar is the core: the view's selection events call it,
 * it reads the active view's selection, picks an edit toolbar by selection type, and passes that
 * toolbar and the matching property object to SwitchToolbar. UpdateToolbarDataContext is a lighter
 * refresh that only rebinds the current toolbar when exactly one object is selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MonetEngine;
using MonetData;
using MonetData.Enum;
using MonetFramework;
using MonetData.Struct;
using MonetData.ObjectProperty.Base;
using PAShell.Control.ColorUI;
using PAShell.Helper;
using PAShell.Toolbar;
using PAShell.Control;
using System.Windows.Markup;
using PAShell.PASystem;
using NovaUpdateService;
using System.Windows.Interop;
using PAShell.Commands;
using PAShell.Windows;
using WPFMitsuControls;


namespace PAShell
{
	public partial class Shell : Window, IViewEventConsumer
	{
		#region Private fields
		/// <summary>
		/// Fixed RGB endpoints of the workspace background gradient, shared by every Shell because
		/// they are static readonly.
		/// </summary>
		public static readonly Color WorkspaceGradientStartColor = Color.FromRgb(0xf2, 0xfb, 0xff);
		public static readonly Color WorkspaceGradientEndColor = Color.FromRgb(0x84, 0xc8, 0xd3);
		/// <summary>
		/// Read once, when the type is initialized, from ConfigReader.AssemblyConfiguration.
		/// </summary>
		public static readonly string Configuration = PASystem.ConfigReader.AssemblyConfiguration;

		/// <summary>
		/// These flags come in pairs, an update flag and a sync-finished flag, for content, layout,
		/// graphics and bonus graphics. All start false, and because they are public static, any
		/// code in the program can set them.
		/// </summary>
		public static bool ESDVersion = false;
		public static bool contentUpdate = false;
		public static bool contentSyncFinished = false;
		public static bool layoutUpdate = false;
		public static bool layoutSyncFinished = false;
		public static bool graphicUpdate = false;
		public static bool graphicSyncFinished = false;
		public static bool bonusGraphicsUpdate = false;
		public static bool bonusGraphicsSyncFinished = false;

		/// <summary>
		/// Parameterless void delegate types, one for each kind of ESD check.
		/// </summary>
		private delegate void AsyncCheckESDBonusGraphicDelegate();
		private delegate void AsyncCheckESDContentDelegate();
		private delegate void AsyncCheckESDGraphicDelegate();
		private delegate void AsyncCheckESDLayoutDelegate();

		#endregion

		// Start the template analysing tool
		private void StartTemplateAnalyser(object sender, RoutedEventArgs e)
		{
			Feature.Analyse.TemplateAnalyserWindow w = new Feature.Analyse.TemplateAnalyserWindow();

			// Setting Owner keeps the dialog above the shell. ShowDialog blocks until the analyser
			// closes.
			w.Owner = this;
			w.ShowDialog();
		}
		private void StarImportPaperStockInfo(object sender, RoutedEventArgs e)
		{
			Feature.Analyse.PaperStockInfoAnalyser w = new Feature.Analyse.PaperStockInfoAnalyser();
			
			w.Owner = this;
			w.ShowDialog();
		}

		private void edtZoom_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (Key.Return == e.Key)
			{
				// A TextBox Text binding normally writes back only on lost focus, so Return pushes
				// the typed zoom value at once. Handled stops other handlers from acting on the
				// same key.
				edtZoom.GetBindingExpression(TextBox.TextProperty).UpdateSource();
				e.Handled = true;
			}
		}

		private void edtZoom_MouseEnter(object sender, MouseEventArgs e)
		{
			// Hovering gives the box keyboard focus and selects its text, so a new value can be
			// typed straight over the old one.
			Keyboard.Focus(edtZoom);
			edtZoom.SelectAll();
		}

		private void IncZoom_Clicked(object sender, RoutedEventArgs e)
		{
			// The Slider coerces Value into its Minimum..Maximum range, so repeated clicks stop at
			// either end.
			ZoomSlider.Value += ZoomSlider.SmallChange;
		}
		private void DecZoom_Clicked(object sender, RoutedEventArgs e)
		{
			ZoomSlider.Value -= ZoomSlider.SmallChange;
		}

		private void StarBatchResave(object sender, RoutedEventArgs e)
		{
			Windows.BatchResaver.Proceed();
		}

        private void StarBatchResaveCalendar(object sender, RoutedEventArgs e)
        {
            Feature.Batch.BatchResaveCalendars.Proceed();
        }
    
		private void SetTemplateRange(object sender, RoutedEventArgs e)
		{
			Feature.Analyse.TemplateRangeWindow w = new Feature.Analyse.TemplateRangeWindow();

			w.ShowDialog();
		}

		private void StartTextReplacer(object sender, RoutedEventArgs e)
		{
			Feature.Batch.TextReplacer w = new Feature.Batch.TextReplacer();

			w.ShowDialog();
		}

		public void UpdateToolbar()
		{
			// The layer popup is shown or hidden first, based only on whether a view exists. With
			// no view the method returns before any toolbar switch.
			if (null == ActiveView)
			{
				if (null != layerPopupControl)
				{
					layerPopupControl.VisualStatus = Visibility.Collapsed;
					layerPopupControl.Visibility = Visibility.Hidden;
				}
				return;
			}
			else 
			{
				if(null != layerPopupControl)
				{
					layerPopupControl.VisualStatus = Visibility.Visible;
					layerPopupControl.Visibility = Visibility.Visible;
				}
			}

			List<SelectedObject> selection = ActiveView.GetSelection();
			EditToolbar popup = null; ObjectPropertyBase prop = null;

			// With zero objects both popup and prop stay null, and SwitchToolbar still receives
			// that pair.
			if (!(0 < selection.Count))
			{
				popup = null;	// Defered hiding of the toolbar
			}
			else if (1 == selection.Count)
			{
				// For a single object, the property comes from the object controller rather than
				// from an object ID.
				prop = ActiveView.ObjectController.GetSelectionProperty();

				switch (selection[0].Type)
				{
					case SelectionType.Text:
						popup = GetToolbar(typeof(BodyTextPopupControl)); break;

					case SelectionType.aPhotoHolder:
						popup = GetToolbar(typeof(PhotoFrameEditPopupControl)); break;

					case SelectionType.aShape:
						popup = GetToolbar(typeof(ShapeEditPopupControl)); break;

					case SelectionType.aTitleText:
						popup = GetToolbar(typeof(TitleTextEditPopupControl)); break;

					case SelectionType.Calendar:
						popup = GetToolbar(typeof(CalendarPopupControl)); break;

					// Four photo-like types share one toolbar. Any type not listed, for example a
					// single Calendar-less unknown type, falls to the generic ObjectPopupControl.
					case SelectionType.aPhoto:
					case SelectionType.aSimpleGraphicHolder:
					case SelectionType.ThemeGraphic:
					case SelectionType.SimpleGraphic:
						popup = GetToolbar(typeof(PhotoPopupControl)); break;

					default:
						popup = GetToolbar(typeof(ObjectPopupControl)); break;
				}
			}
			else
			{
				
				// Are all selected objects of the same type ?
				SelectionType first = selection[0].Type;
				// more stays true only if every item matches the first type. For [Text, Text,
				// aShape], it turns false at the third item and the loop stops.
				bool more = true;

				foreach (SelectedObject i in selection)
				{
					if (i.Type != first)
					{
						more = false;
						break;
					}
				}

				if (more)
				{
					// The first selected object's property stands for the whole same-type group.
					prop = ActiveView.GetObjectProp(selection[0].ID);

					// The multi-select list is narrower than the single-select one. For example,
					// several Calendars or several aPhotos of one type still get the generic
					// ObjectPopupControl.
					switch (first)
					{
						case SelectionType.Text:
							popup = GetToolbar(typeof(BodyTextPopupControl)); break;

						case SelectionType.aShape:
							popup = GetToolbar(typeof(ShapeEditPopupControl)); break;

						case SelectionType.aTitleText:
							popup = GetToolbar(typeof(TitleTextEditPopupControl)); break;

						default:
							popup = GetToolbar(typeof(ObjectPopupControl)); break;
					}
				}
				else
				{
					// A mixed selection gets the generic toolbar with prop left null.
					popup = GetToolbar(typeof(ObjectPopupControl));
				}
			}

			SwitchToolbar(popup, prop);
		}

		public void UpdateToolbarDataContext()
		{
			// Runs only for a single selection with a toolbar already shown. Otherwise it does
			// nothing and leaves the existing DataContext unchanged.
			if (IsViewAvailable && 
				ActiveView.GetSelection().Count == 1 && 
				null != currentToolbar)
			{
				// The using block disposes the AutoPauseCommand when the assignment finishes, even
				// if it throws.
				using(new AutoPauseCommand())
				{
					currentToolbar.DataContext = ActiveView.ObjectController.GetSelectionProperty();
				}
			}
		}

		#region IViewEventConsumer
		void view_ObjectSelectionCleared()
		{
			// Each of the three selection handlers reruns the full UpdateToolbar.
			// view_ObjectSelected ignores its prop argument and rereads the selection from the
			// view.
			UpdateToolbar();
		}

		void view_MultiObjectSelected()
		{
			UpdateToolbar();
		}

		void view_ObjectSelected(ObjectPropertyBase prop)
		{
			UpdateToolbar();
		}

		#endregion // IViewEventConsumer

		/// <summary>
		/// Show the color picker tool window.
		/// </summary>
		internal void ShowColorWindow(ColorPanelType colorPanelType)
		{
			// The window is positioned only before its first load: 300 units left of the shell's
			// right edge and 500 below its top. For example, Left 100 and Width 1200 give Left
			// 1000. After that, it keeps wherever it was moved.
			if (false == m_colorWin.IsLoaded)
			{
				m_colorWin.Left = this.Left + this.Width - 300;
				m_colorWin.Top = this.Top + 500;
			}

			// The panel type is set on every call, even when the window is already open.
			m_colorWin.ColorPanelType = colorPanelType;
			
			m_colorWin.Show();
		}

		private void OnShowInsertToolbar(object sender, RoutedEventArgs e)
		{
		}
		private void OnShowColorPicker(object sender, RoutedEventArgs e)
		{
			MenuItem menuitem = sender as MenuItem;
			// Events from anything other than a MenuItem are ignored.
			if (null == menuitem)
			{
				return;
			}

			// The picker's visibility follows the menu item's check state. Focus brings it forward
			// when it is shown.
			if (true == menuitem.IsChecked) {
				m_colorWin.Show();
				m_colorWin.Focus();
			} else {
				m_colorWin.Hide();
			}
		}

        private void OnShowInsertItemPanel(object sender, RoutedEventArgs e)
        {
            MenuItem menuitem = sender as MenuItem;
            if (null == menuitem)
                return;

            if (true == menuitem.IsChecked)
            {
                // The check state is passed straight through as the pane's visibility flag. The
                // same pattern is used for the photo-frame and shape panes below.
                ShowInsertItemPane(true);
            }
            else
            {
                ShowInsertItemPane(false);
            }
        }

        private void OnShowInsertPhotoFramePanel(object sender, RoutedEventArgs e)
        {
            MenuItem menuitem = sender as MenuItem;
            if (null == menuitem)
                return;

            if (true == menuitem.IsChecked)
            {
                ShowInsertPhotoFramePane(true);
            }
            else
            {
                ShowInsertPhotoFramePane(false);
            }
        }

        private void OnShowInsertShapePanel(object sender, RoutedEventArgs e)
        {
            MenuItem menuitem = sender as MenuItem;
            if (null == menuitem)
                return;

            if (true == menuitem.IsChecked)
            {
                ShowInsertShapePane(true);
            }
            else
            {
                ShowInsertShapePane(false);
            }
        }

        void ForceConfinedWindow(ConfinedWindow wnd)
        {
            // A null window or a hidden one is left alone. A visible window is re-confined to its
            // owner at its current position.
            if (null != wnd)
            {
                if (wnd.IsVisible)
                {
                    wnd.ForceInOwner(wnd.Left, wnd.Top);
                }
            }
        }

		#region WIP Banner

		private void _imageTrayPopup_GotFocus(object sender, RoutedEventArgs e)
		{
		}

		private void buttonImageTray_Click(object sender, RoutedEventArgs e)
		{
		}

		private void bdrBottomBarBanner_MouseEnter(object sender, MouseEventArgs e)
		{
			// Hover raises the banner to full opacity, and leaving drops it back to 0.4.
			// Mouse.OverrideCursor applies to the whole application, so it must be cleared on
			// leave.
			bdrBottomBarBanner.Opacity = 1.0;
			Mouse.OverrideCursor = Cursors.Hand;
		}

		private void bdrBottomBarBanner_MouseLeave(object sender, MouseEventArgs e)
		{
			bdrBottomBarBanner.Opacity = 0.4;
			Mouse.OverrideCursor = null;
		}

		private void bdrTopBannerAd_MouseEnter(object sender, MouseEventArgs e)
		{
			bdrTopBannerAd.Opacity = 1.0;
			Mouse.OverrideCursor = Cursors.Hand;
		}

		private void bdrTopBannerAd_MouseLeave(object sender, MouseEventArgs e)
		{
			Mouse.OverrideCursor = null;
		}

		private void bdrTopBannerAd_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// The wait cursor is set before the link is opened in the system's default handler. It
			// stays until MouseLeave clears the override.
			Mouse.OverrideCursor = Cursors.Wait;

			Process.Start(@"http://click.linksynergy.com/fs-bin/click?id=YOUR_AFFILIATE_ID&offerid=216885.22&subid=0&type=4");
		}

		private void bdrBottomBarBanner_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Same pattern as the top banner: the wait cursor is shown, the external link is
			// opened, and MouseLeave clears the cursor.
			Mouse.OverrideCursor = Cursors.Wait;

			Process.Start(@"http://www.vendor.example/redirect?redirectcode=20111003114538373");
		}

		#endregion
	}
}
