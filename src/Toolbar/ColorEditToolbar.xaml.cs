/*
 * Drives the fill and outline colour toolbar for the active view. There are three ways to pick a
 * colour: swatch lists, two eyedroppers, and buttons that open the full colour window. While an
 * eyedropper is capturing, a shared static hook sees each pointer position first. Over the
 * toolbar's buttons, that hook lets the buttons work in place of sampling. A popup opening stores
 * the colour in effect and starts capture. The colour-changing events then preview colours, and
 * the changed or cancelled events commit the pick or restore the stored colour. Two converters
 * tell bindings whether face or outline colour can be set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MonetData;
using MonetFramework;
using MonetFramework.PredefinedColors;
using PAShell.Control.ColorUI;
using MonetEngine.Graphics;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using WF = System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Data;
using System.Globalization;
using Cursors = System.Windows.Input.Cursors;

namespace PAShell.Toolbar
{
    public partial class ColorEditToolbar : UserControl
    {
        public ColorEditToolbar()
        {
            InitializeComponent();
            // The hook event is static, so it would keep this control reachable after unloading
            // unless it is removed here.
            Unloaded += (s, args) => ColorEyedropper.OnPreUpdatePixelColor -= new ColorEyedropper.OnPreToUpdatePixelColor(ColorEyedropper_OnPreUpdatePixelColor);
        }

        private void ColorEditToolbar_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription when the control is loaded more
            // than once; the removal matches because both delegates name the same target and
            // method.
            ColorEyedropper.OnPreUpdatePixelColor -= new ColorEyedropper.OnPreToUpdatePixelColor(ColorEyedropper_OnPreUpdatePixelColor);
            ColorEyedropper.OnPreUpdatePixelColor += new ColorEyedropper.OnPreToUpdatePixelColor(ColorEyedropper_OnPreUpdatePixelColor);
        }

        private bool IsUIElementMouseOver(UIElement uiElement, Point pointScreen)
        {
            bool ret = false;
            if (null == uiElement || !uiElement.IsVisible)
            {
                return ret;
            }
            // The screen point is turned into element coordinates before hit-testing; a null or
            // hidden element always counts as not under the pointer.
            Point pointElement = uiElement.PointFromScreen(pointScreen);
            var result = uiElement.InputHitTest(pointElement);
            if (result != null)
            {
                ret = true;
            }
            return ret;
        }


        private bool ColorEyedropper_OnPreUpdatePixelColor(ColorEyedropper eyeDropper, Point pointScreen, bool bMouseDown)
        {
            bool ret = false;
            bool bCustomFillOver = IsUIElementMouseOver(btnFillCustom, pointScreen);
            bool bCustomLineOver = IsUIElementMouseOver(btnLineCustom, pointScreen);
            bool bFillMoreOver = IsUIElementMouseOver(btnFillMore, pointScreen);
            bool bLineMoreOver = IsUIElementMouseOver(btnLineMore, pointScreen);

            // Over any of the four buttons the arrow cursor is shown and false is returned;
            // anywhere else the eyedropper cursor is restored and true is returned.
            if (bCustomFillOver || bCustomLineOver  || bFillMoreOver || bLineMoreOver)
            {
                eyeDropper.Cursor = Cursors.Arrow;
                ret = false;
                // The two custom buttons open the colour window and stop capture. The two More
                // buttons only flip their checked state, and a null (indeterminate) state stays
                // null.
                if (bCustomFillOver && bMouseDown)
                {
                    OnFillColorClicked(null, null);
                    eyeDropper.CancelCapturing();
                }
                else if (bCustomLineOver && bMouseDown)
                {
                    OnLineColorClicked(null, null);
                    eyeDropper.CancelCapturing();
                }
                else if (bFillMoreOver && bMouseDown)
                {
                    btnFillMore.IsChecked = (btnFillMore.IsChecked == null) ? null : !btnFillMore.IsChecked;
                }
                else if (bLineMoreOver)
                {
                    if (bMouseDown)
                    {
                        btnLineMore.IsChecked = (btnLineMore.IsChecked == null) ? null : !btnLineMore.IsChecked;
                    }

                }
            }
            else
            {
                eyeDropper.Cursor = eyeDropper.EyeDropperCursor;
                ret = true;
            }

            return ret;
        }

        private void OnLineColorClicked(object sender, RoutedEventArgs e)
        {
            Shell shell = (Shell)MonetApplication.Me.MainWindow;
            shell.ShowColorWindow(ColorPanelType.outlineColor);
            Btn_LineColor.IsChecked = false;
        }

        private void OnFillColorClicked(object sender, RoutedEventArgs e)
        {
            Shell shell = (Shell)MonetApplication.Me.MainWindow;
            shell.ShowColorWindow(ColorPanelType.faceColor);
            Btn_FillColor.IsChecked = false;
        }

        private string GetColorText(Color color)
        {
            // Alpha is dropped and each channel is padded to three digits. For example, R=5,
            // G=128, B=255 gives RGB(005,128,255), and Colors.Transparent shows as
            // RGB(255,255,255).
            return string.Format("RGB({0:D3},{1:D3},{2:D3})", color.R, color.G, color.B);
        }

        private void FillColor_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added item is used, and only if it is a BrushDesc; it is
            // applied with true, like a finished eyedropper pick.
            if (e.AddedItems.Count > 0)
            {
                var selected = e.AddedItems[0];
                if (selected is BrushDesc)
                {
                    var item = selected as BrushDesc;
                    textFillColor.Text = GetColorText(item.Brush.Color);
                    MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(item.Brush.Color, true);
                }
            }
        }

        private void LineColor_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var selected = e.AddedItems[0];
                if (selected is BrushDesc)
                {
                    var item = selected as BrushDesc;
                    textLineColor.Text = GetColorText(item.Brush.Color);
                    MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(item.Brush.Color, true);
                }
            }

        }

        bool IsMouseOnTransparent(ListBox list)
        {
            // The list must have at least one item. Its first item's container is treated as the
            // transparent entry, and if that container is not generated yet, the as-cast gives
            // null and the result is false.
            var listItem = list.ItemContainerGenerator.ContainerFromItem(list.Items[0]) as ListBoxItem;
            System.Drawing.Point pointScreen = WF.Control.MousePosition;
            return IsUIElementMouseOver(listItem, new Point(pointScreen.X, pointScreen.Y));
            
        }

        private void EyeDropper_ColorChanging(object sender, Control.ColorUI.EyeDropperEventArgs e)
        {
            if (sender == fillDropper)
            {
                Color color;
                // Over the list's first item the preview becomes transparent instead of the
                // sampled pixel; the colour is applied with false while the pointer moves.
                if (IsMouseOnTransparent(listFillColor))
                {
                    color = Colors.Transparent;
                }
                else
                {
                    color = e.Color;
                }
                rectFill.Fill = new System.Windows.Media.SolidColorBrush(color);
                textFillColor.Text = GetColorText(color);
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(color , false);
                
            }
            else if (sender == lineDropper)
            {
                Color color;
                if (IsMouseOnTransparent(listLineColor))
                {
                    color = Colors.Transparent;
                }
                else
                {
                    color = e.Color;
                }
                rectLine.Fill = new System.Windows.Media.SolidColorBrush(color);
                textLineColor.Text = GetColorText(color);
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(color, false);
                
            }
            e.Handled = true;
        }

        private void EyeDropper_ColorChanged(object sender, EyeDropperEventArgs e)
        {
            if (sender == fillDropper)
            {
                // rectCurrentFill holds the colour read when the popup opened, so this event
                // relies on FillColorPopup_Opened having run first.
                Color previousColor = (rectCurrentFill.Fill as System.Windows.Media.SolidColorBrush).Color;
                Color newColor;
                if (IsMouseOnTransparent(listFillColor))
                {
                    newColor = Colors.Transparent;
                }
                else
                {
                    newColor = e.Color;
                }
                // The stored colour is re-applied with false before the new colour is applied with
                // true, undoing the last preview ahead of the final choice.
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(previousColor, false);
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace(newColor, true);
                Btn_FillColor.IsChecked = false;
            }
            else if (sender == lineDropper)
            {
                Color previousColor = (rectCurrentLine.Fill as System.Windows.Media.SolidColorBrush).Color;
                Color newColor;
                if (IsMouseOnTransparent(listLineColor))
                {
                    newColor = Colors.Transparent;
                }
                else
                {
                    newColor = e.Color;
                }
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(previousColor, false);
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline(newColor, true);
                Btn_LineColor.IsChecked = false;
            }
            e.Handled = true;
        }

        private void EyeDropper_ColorChangeCancelled(object sender, EyeDropperEventArgs e)
        {
            if (sender == fillDropper)
            {
                // Cancelling restores the colour stored when the popup opened, clearing any
                // preview, and unchecks the toggle.
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFace((rectCurrentFill.Fill as System.Windows.Media.SolidColorBrush).Color, false);
                Btn_FillColor.IsChecked = false;
            }
            else if (sender == lineDropper)
            {
                MonetApplication.Me.ActiveView.CustomizeColorController.ApplyCustomColorFaceOutline((rectCurrentLine.Fill as System.Windows.Media.SolidColorBrush).Color, false);
                Btn_LineColor.IsChecked = false;
            }
            e.Handled = true;
        }

        private void LineColorPopup_Opened(object sender, EventArgs e)
        {
            Color color = new Color();
            // The current outline colour is read before capture starts, so the changed and
            // cancelled handlers can restore it later.
            MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFaceOutline(ref color);
            rectCurrentLine.Fill = new System.Windows.Media.SolidColorBrush(color);
            lineDropper.StartCapturing();
        }

        private void FillColorPopup_Opened(object sender, EventArgs e)
        {
            Color color = new Color();
            MonetApplication.Me.ActiveView.CustomizeColorController.GetCustomColorFace(ref color);
            rectCurrentFill.Fill = new System.Windows.Media.SolidColorBrush(color);
            fillDropper.StartCapturing();
        }
    }

    public class CanSetLineColorConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The view type value is unboxed as int, and true results only when a view is active,
            // outline colour can be set, and the view is not FlatView.
            return MonetApplication.Me.ActiveView != null && MonetApplication.Me.ActiveView.CustomizeColorController.CanApplyCustomColorFaceOutline() && (int)value != (int)(View.ViewType.FlatView);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported; nothing is converted back.
            return null;
        }

        #endregion
    }

    public class CanSetFaceColorConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without an active view this is false; otherwise the controller decides.
            return MonetApplication.Me.ActiveView != null ? MonetApplication.Me.ActiveView.CustomizeColorController.CanApplyCustomColorFace() : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
