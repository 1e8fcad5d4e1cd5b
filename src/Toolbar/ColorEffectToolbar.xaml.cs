/*
 * Drives a floating tool window that edits the color effect of the selected element. A static
 * table of color effect items, each with a localized description, a thumbnail resource key and an
 * identifier string, becomes the list's items. The two converters map between an identifier string
 * and its item, and truncate a double to an int. After ConnectEvent subscribes to a view,
 * selection events put the selected element's ColorEffect into the window's DataContext while an
 * initializing flag is set. The handlers pass the user's list, checkbox and slider changes to the
 * active view's ColorEffectController, except while that flag is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System;
using System.Globalization;

namespace PAShell.Toolbar
{
    /// <summary>
    /// Interaction logic for ColorEffectToolbar.xaml
    /// </summary>
    using MonetFramework;
    using MonetEngine;
    using MonetData.ObjectProperty.Base;
    using MonetData.ObjectProperty.PropertyStruct;
    using MonetData.ObjectProperty.ElementProperty;
    using PAShell.Commands;

    /// <summary>
    /// This class contains all the data of one "set" or one color effect item.
    /// </summary>
    public class ColorListDataObject
    {
        /// <summary>
        /// Source starts null and is filled, keyed by imageKey, the first time
        /// ColorEffectToolbar.ColorProfileInfos is read.
        /// </summary>
        public ColorListDataObject(string description, string imageKey, string guid)
        {
            Description = description;
            ImageKey = imageKey;
            Source = null;
            GUID_String = guid;
        }

        public string Description
        {
            get;
            set;
        }

        public string ImageKey
        {
            get;
            set;
        }

        /// <summary>
        /// Thumbnail for the item; it stays null until ColorProfileInfos runs its one-time lookup,
        /// and also afterwards if the found resource is not an ImageSource.
        /// </summary>
        public System.Windows.Media.ImageSource Source
        {
            get;
            set;
        }

        /// <summary>
        /// The string handed to DoSetColorEffect and matched by EffectStrToEffectObjConverter,
        /// where the comparison ignores case.
        /// </summary>
        public string GUID_String
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Maps an identifier string to the matching ColorListDataObject and back, so a string-valued
    /// property can select among the items.
    /// </summary>
    public class EffectStrToEffectObjConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reading ColorProfileInfos here also triggers the one-time thumbnail lookup if
            // nothing has read it yet; the scan is linear and the first match wins.
            foreach (ColorListDataObject item in ColorEffectToolbar.ColorProfileInfos)
            {
                // Culture-sensitive, case-insensitive comparison using the current culture rather
                // than the culture argument, so "6571ff21-c1a5-11d2-b40d-00105a272d2a" matches the
                // first item. A non-string value becomes null, which matches no item.
                if (String.Compare(value as String, item.GUID_String, true) == 0)
                    return item;
            }

            // Reached for a null value, a non-string value or an unknown identifier.
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter,
    System.Globalization.CultureInfo culture)
        {
            // Any value that is not a ColorListDataObject, null included, converts back to null.
            ColorListDataObject color = value as ColorListDataObject;
            if (color != null)
                return color.GUID_String;
            return null;
        }
    }

    /// <summary>
    /// Converts a boxed double to an int by truncation toward zero, in one direction only.
    /// </summary>
    public class DoubleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs exactly a boxed double; any other type throws InvalidCastException.
            // For example, 42.9 becomes 42 and -3.7 becomes -3.
            return (int)(double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any conversion back throws, so this converter works only in one-way bindings.
            throw new NotSupportedException();
        }
    }

    public partial class ColorEffectToolbar : Window, IViewEventConsumer
    {
        /// <summary>
        /// Static, so one lookup serves every toolbar instance and every converter call.
        /// </summary>
        private static bool populatedImage = false;
        /// <summary>
        /// Fixed table of 39 items in display order. Descriptions are read from App.StrDict once,
        /// during static initialization. The same instances are shared by every window and by
        /// EffectStrToEffectObjConverter.
        /// </summary>
        private static ColorListDataObject[] _colorProfileInfos = new ColorListDataObject[]
        {
            new ColorListDataObject(App.StrDict["strColorEffect_1Default"], "1Default", "6571FF21-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_2Custom"], "2Custom", "B21086E2-C1B3-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_3Amber"], "3Amber", "6571FF34-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_4Aqua"], "4Aqua", "6571FF32-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_5Black"], "5Black", "6571FF26-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_6BlackAndWhite"], "6BlackAndWhite", "6571FF27-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_7Blue"], "7Blue", "6571FF31-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_8Citrus"], "8Citrus", "6571FF3B-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_9Cool"], "9Cool", "6571FF40-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_10Cyan"], "10Cyan", "6571FF2B-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_11Earth"], "11Earth", "6571FF48-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_12Grape"], "12Grape", "6571FF43-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_13Green"], "13Green", "6571FF2C-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_14GrayBlackRange"], "14GrayBlackRange", "6571FF25-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_15GrayMidRange"], "15GrayMidRange", "6571FF24-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_16GrayWhiteRange"], "16GrayWhiteRange", "6571FF23-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_17Land"], "17Land", "6571FF46-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_18LemonLime"], "18LemonLime", "6571FF42-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_19Lime"], "19Lime", "6571FF33-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_20Magenta"], "20Magenta", "6571FF2F-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_21Midday"], "21Midday", "6571FF3D-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_22Mineral"], "22Mineral", "6571FF3A-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_23Orange"], "23Orange", "6571FF2E-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_24Primary"], "24Primary", "6571FF36-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_25Purple"], "25Purple", "6571FF2A-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_26Red"], "26Red", "6571FF35-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_27Spectrum"], "27Spectrum", "6571FF37-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_28Rainbow"], "28Rainbow", "6571FF4A-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_29RainbowBlend"], "29RainbowBlend", "6571FF4C-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_30RainbowDiscrete"], "30RainbowDiscrete", "6571FF4B-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_31RainbowRepeating"], "31RainbowRepeating", "6571FF4D-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_32Sea"], "32Sea", "6571FF47-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_33Sunset"], "33Sunset", "6571FF3E-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_34Tropical"], "34Tropical", "6571FF3C-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_35Twilight"], "35Twilight", "6571FF3F-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_36Violet"], "36Violet", "6571FF30-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_37Warm"], "37Warm", "6571FF41-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_38White"], "38White", "6571FF22-C1A5-11d2-B40D-00105A272D2A"),
            new ColorListDataObject(App.StrDict["strColorEffect_39Yellow"], "39Yellow", "6571FF2D-C1A5-11d2-B40D-00105A272D2A"),
        };

        /// <summary>
        /// Returns the color effect items; the thumbnail sources are looked up
        /// from the application resources on first access.
        /// </summary>
        public static ColorListDataObject[] ColorProfileInfos
        {
            get
            {
                // Runs once per process and needs Application.Current with the thumbnail resources
                // available.
                if (!populatedImage)
                {
                    foreach (ColorListDataObject data in _colorProfileInfos)
                    {
                        // FindResource throws when the key is missing; a resource of another type
                        // leaves Source null.
                        data.Source = Application.Current.FindResource(data.ImageKey) as ImageSource;
                    }
                    // Set only after the loop, so if a lookup throws, the next read starts again
                    // from the first item.
                    populatedImage = true;
                }
                return _colorProfileInfos;
            }
        }


        /// <summary>
        /// True while view_OnObjectSelected swaps the DataContext. Every control handler checks it
        /// and returns, so refreshing the controls from the model is not sent back to the
        /// controller as a user edit.
        /// </summary>
        bool m_bInitializing = false;

        /// <summary>
        /// Called from the constructor after InitializeComponent, because colorList must already
        /// exist. The window starts disabled until a selection with a usable color effect arrives.
        /// </summary>
        private void Init()
        {
            colorList.ItemsSource = ColorProfileInfos;
            this.IsEnabled = false;
        }

        #region Get notification from MonetView
        /// <summary>
        /// Handles the view's object selection.
        /// </summary>
        private void view_OnObjectSelected(ObjectPropertyBase selectedElement)
        {
            // Only these four element types supply a color effect; any other selection leaves
            // color null and clears the DataContext below.
            ColorEffect color = null;
            // Reverse and lightness are enabled again on every selection and switched off only for
            // BodyText.
            chkReverse.IsEnabled = true;
            sldLightness.IsEnabled = true;
            if (selectedElement is TitleText)
            {
                color = (selectedElement as TitleText).ColorEffect;
            }
            else if (selectedElement is BodyText)
            {
                color = (selectedElement as BodyText).ColorEffect;
                chkReverse.IsEnabled = false;
                sldLightness.IsEnabled = false;
            }
            else if (selectedElement is ShapeEffect)
            {
                color = (selectedElement as ShapeEffect).ColorEffect;
            }
            else if (selectedElement is VectorGraphic)
            {
                color = (selectedElement as VectorGraphic).ColorEffect;
            }
            // The AutoPauseCommand object is disposed when the block ends, even if an exception is
            // thrown.
            using (new AutoPauseCommand())
            {
                // Set before the DataContext changes, so the SelectionChanged, Checked or
                // ValueChanged events raised while the controls refresh are ignored.
                m_bInitializing = true;
                if (color != null)
                {
                    // re-Check if it's enable for can do color effect or not
                    bool enable = MonetApplication.Me.ActiveView.ColorEffectController.CanDoColorEffect();
                    // If the controller refuses, the window is disabled and keeps its previous
                    // DataContext.
                    this.IsEnabled = enable;
                    if (enable)
                    {
                        // Going through null forces the bindings to re-evaluate even when the same
                        // ColorEffect object is selected again, since assigning an equal value
                        // raises no change.
                        this.DataContext = null;
                        this.DataContext = color;
                    }
                }
                else
                {
                    // The bindings lose their source here, but the window's enabled state is left
                    // as it was.
                    this.DataContext = null;
                }
                m_bInitializing = false;
            }
            // Has WPF re-query CanExecute on commands, since the selection change may alter which
            // commands can run.
            CommandManager.InvalidateRequerySuggested();
        }


        /// <summary>
        /// Handles the view's selection being cleared.
        /// </summary>
        private void view_OnObjectSelectionCleared()
        {
            // Cleared under the same pause as in view_OnObjectSelected.
            using (new AutoPauseCommand())
            {
                this.DataContext = null;
            }            
            CommandManager.InvalidateRequerySuggested();
            // The window stays disabled until a later selection supplies a usable effect.
            this.IsEnabled = false;
        }
        #endregion

        public ColorEffectToolbar()
        {
            InitializeComponent();
            Init();

            // Escape calls Close, which Window_Closing turns into hiding.
            this.KeyDown += new KeyEventHandler(ColorEffectToolbar_KeyDown);
        }

        void ColorEffectToolbar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                // Marks the key handled so it is not routed further.
                e.Handled = true;
            }
        }

        #region "Color" EventHandlers

        /// <summary>
        /// Sends the user's pick to the active view's controller. A null selected item, for example
        /// after the DataContext is cleared, sends nothing.
        /// </summary>
        private void colorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bInitializing)
                return;
            ColorListDataObject item = colorList.SelectedItem as ColorListDataObject;
            if (item != null)
                MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorEffect(item.GUID_String);
        }
        #endregion

        #region "Set Background" EventHandlers
        /// <summary>
        /// Checked and Unchecked each pass the new state to DoSetFillBackground; both are skipped
        /// during initialization.
        /// </summary>
        private void SetAsBackground_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bInitializing)
                return;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(true);
        }

        private void SetAsBackground_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_bInitializing)
                return;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetFillBackground(false);
        }
        #endregion

        #region "Set Reverse Color" EventHandlers
        /// <summary>
        /// Follows the same pattern as the background handlers, but for reversed colors.
        /// </summary>
        private void SetReverseColor_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bInitializing)
                return;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(true);
        }

        private void SetReverseColor_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_bInitializing)
                return;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetReverseColors(false);
        }

        #endregion

        #region "Set Lightness" EventHandlers
        /// <summary>
        /// Reads the slider itself rather than e.NewValue and truncates the value, so 12.6 sends
        /// 12.
        /// </summary>
        private void Lightness_Changed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_bInitializing)
                return;
            MonetApplication.Me.ActiveView.ColorEffectController.DoSetColorLightness( (int) sldLightness.Value);
        }
        #endregion

        #region Connect/Disconnect Event Related
        /// <summary>
        /// DisconnectEvent removes the same handlers; removing a newly created delegate works
        /// because delegates for the same method on the same instance compare equal.
        /// </summary>
        public void ConnectEvent(MonetView view)
        {
            view.ObjectSelected += new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared += new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }

        public void DisconnectEvent(MonetView view)
        {
            view.ObjectSelected -= new MonetView.ObjectSelectEventHandler(view_OnObjectSelected);
            view.ObjectSelectionCleared -= new MonetView.ObjectSelectionClearedEventHandler(view_OnObjectSelectionCleared);
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which holds inside this handler.
            this.DragMove();
        }

        /// <summary>
        /// Closing is cancelled and the window is hidden, so the same instance, its subscriptions
        /// and its state remain for the next showing.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();
            e.Cancel = true;
        }

    }
}
