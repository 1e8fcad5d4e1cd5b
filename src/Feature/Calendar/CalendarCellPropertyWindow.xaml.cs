/*
 * A WPF dialog for editing one calendar day cell's text, text style and graphic. Each edit is
 * written straight into the MonetCalendarCell passed to the constructor and mirrored in a live
 * preview. The constructor binds that cell and wires the control handlers. The Loaded handler then
 * builds the preview from the active document, fills the nine-slot position list and copies the
 * cell's values into the controls. Text handlers change the cell and then call DoChange. Graphic
 * handlers swap the preview graphic, record its source in GraphicPath, AEXPath and
 * ActionToGraphic, and reapply size and position.
 */
namespace PAShell.Feature.Calendar    
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Microsoft.Win32;
	using MonetEngine;
    using MonetData;
    using MonetData.Enum;
    using MonetData.ObjectProperty.ElementProperty;
    using MonetData.Struct;
	using MonetFramework;
    using PAShell.Feature.Browser;
	using PAShell.Control.ColorUI;
	using WpfPhotoEditor;


    /// <summary>
    /// CalendarCellPropertyWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CalendarCellPropertyWindow : Window
    {
        /// <summary>
        /// Records the last graphic change the user made; NoChange is 1, so DeleteGraphic,
        /// ReplaceFromFile and ReplaceWithAEXPath are 2, 3 and 4.
        /// </summary>
        public enum GraphicAction
        {
            NoChange = 1,
            DeleteGraphic,
            ReplaceFromFile,
            ReplaceWithAEXPath,
        };

        #region Properties

        /// <summary>
        /// Created only in the Loaded handler, so any code that uses it must run after Loaded.
        /// </summary>
        private MonetPreviewView _preview = null;

        /// <summary>
        /// Held by reference and never copied here, so every handler edits the caller's cell
        /// directly, and Cancel does not undo those edits in this class.
        /// </summary>
        private MonetData.ObjectProperty.ElementProperty.MonetCalendarCell _cellProp = null;
        
		/// <summary>
		/// Set by a file browse or a photo edit; after an edit it points at the editor's temp file.
		/// </summary>
		public string GraphicPath { get; set; }
        
        /// <summary>
        /// Set only when a graphic is picked from the library dialog.
        /// </summary>
        public AEXLAXLocation AEXPath { get; set; }

        /// <summary>
        /// OnFontNameChanged returns early while this is true; it is true only around
        /// InitializeComponent.
        /// </summary>
        private bool _isInitFontControl = false;

        /// <summary>
        /// The last temp file produced by the photo editor, kept so a later edit can delete it if
        /// it is still the current graphic.
        /// </summary>
        private string _editedTempPath = null;
		
        /// <summary>
        /// Whatever graphic action ran last overwrites this value.
        /// </summary>
        public GraphicAction ActionToGraphic = GraphicAction.NoChange;

        #endregion Properties

        #region Constructors

        public CalendarCellPropertyWindow(MonetData.ObjectProperty.ElementProperty.MonetCalendarCell cellProp)
        {
            _cellProp = cellProp;
            // Raising the flag before InitializeComponent lets the font handler ignore selection
            // changes made while the XAML builds the controls.
            _isInitFontControl = true;
            this.InitializeComponent();
            _isInitFontControl = false;
            // Lets the user drag the window by a left-click anywhere on it.
            this.MouseLeftButtonDown += ((c, d) => this.DragMove());
            this.DataContext = cellProp;
            // The preview and position list need the active document and loaded resources, so
            // their setup waits for Loaded.
            this.Loaded += new RoutedEventHandler(CalendarCellPropertyWindow_Loaded);
            // Handlers are live from here on; UpdateUI detaches and reattaches them around its own
            // control updates.
            RegisterEvent();
        }

        #endregion Constructors

        #region Register Events

        /// <summary>
        /// Must stay in step with UnregisterEvent; a handler added here but not removed there would
        /// gain an extra subscription on every UpdateUI call.
        /// </summary>
        private void RegisterEvent()
        {
            _textContent.TextChanged += new TextChangedEventHandler(_textContent_TextChanged);
            _comboBoxFont.FontListComboBox.SelectionChanged += new SelectionChangedEventHandler(OnFontNameChanged);
            buttonBold.Click += new RoutedEventHandler(buttonBold_Checked);
            buttonItalic.Click += new RoutedEventHandler(buttonItalic_Checked);
            buttonUnderline.Click += new RoutedEventHandler(buttonUnderline_Checked);
            listHorAlign.SelectionChanged += new SelectionChangedEventHandler(listHorAlign_SelectionChanged);
            listVerAlign.SelectionChanged += new SelectionChangedEventHandler(listVerAlign_SelectionChanged);
            this.colorList.ComboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
        }

        /// <summary>
        /// Removal through a new delegate works because delegates to the same method on the same
        /// instance compare equal.
        /// </summary>
        private void UnregisterEvent()
        {
            _textContent.TextChanged -= new TextChangedEventHandler(_textContent_TextChanged);
            _comboBoxFont.FontListComboBox.SelectionChanged -= new SelectionChangedEventHandler(OnFontNameChanged);
            buttonBold.Click -= new RoutedEventHandler(buttonBold_Checked);
            buttonItalic.Click -= new RoutedEventHandler(buttonItalic_Checked);
            buttonUnderline.Click -= new RoutedEventHandler(buttonUnderline_Checked);
            listHorAlign.SelectionChanged -= new SelectionChangedEventHandler(listHorAlign_SelectionChanged);
            listVerAlign.SelectionChanged -= new SelectionChangedEventHandler(listVerAlign_SelectionChanged);
            this.colorList.ComboBox.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);            
        }

        #endregion Register Events

        #region Event Handlers

        private void CalendarCellPropertyWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds a day-cell preview of the active view's document; the graphic calls further
            // down all go through its CalendarController.
            _preview = MonetPreviewView.CreatePreview(MonetApplication.Me.ActiveView.Document, MonetData.Enum.PreviewType.CalendarDayCell);
            _preview.SetWorkspaceRadialGradient(PAShell.Shell.WorkspaceGradientStartColor, PAShell.Shell.WorkspaceGradientEndColor);
            _previewHolder.Children.Add(_preview);
            this.UpdateLayout();
            // Caps the cell text at 512 characters.
            _textContent.MaxLength = 512; //the max limit

            // Must follow the preview's creation, because enabling the controls asks the preview
            // whether the graphic can be edited.
            UpdateGraphicControl(_cellProp.GraphicStyle.IsGraphic);

            // GetList returns a shared cached array, so every window lists the same
            // GraphicPosition objects.
            foreach (var p in GraphicPosition.GetList())
                this.listPosition.Items.Add(p);
            // Selects the slot whose alignments match the cell's stored graphic alignment; if none
            // matches, nothing is selected.
            foreach (GraphicPosition p in this.listPosition.Items)
            {
                if (p.HoriAlign == _cellProp.GraphicStyle.HoriAlign &&
                    p.VertAlign == _cellProp.GraphicStyle.VertAlign)
                {
                    this.listPosition.SelectedItem = p;
                    break;
                }
            }
            // Subscribed only after the first selection, so setting SelectedItem above does not
            // re-apply the graphic style.
            this.listPosition.SelectionChanged += new SelectionChangedEventHandler(listPosition_SelectionChanged);
            UpdateUI();
        }

        /// <summary>
        /// Copies the cell into the controls with the handlers detached, so no assignment writes
        /// back into the cell or triggers DoChange. The alignment lists rely on their item order
        /// matching the enum values, because the handlers cast SelectedIndex back the same way.
        /// </summary>
        private void UpdateUI()
        {
            UnregisterEvent();
            _textContent.Text = _cellProp.CellText;
            _comboBoxFont.FontListComboBox.SelectedValue = _cellProp.TextStyle.FontName;
            buttonUnderline.IsChecked = _cellProp.TextStyle.Underline;
            buttonBold.IsChecked = _cellProp.TextStyle.Bold;
            buttonItalic.IsChecked = _cellProp.TextStyle.Italic;
            listHorAlign.SelectedIndex = (int)_cellProp.TextStyle.HorAlign;
            listVerAlign.SelectedIndex = (int)_cellProp.TextStyle.VerAlign;
            this.colorList.Color = _cellProp.TextStyle.Color;
            SetWindowTitle();
            RegisterEvent();
        }

        private void SetWindowTitle()
        {
            string title = null;
            // WeekCalendarWeekDay shows a short time followed by the long date. The day and
            // weekend types show a full weekday-and-date form, and Monthly leaves the title set in
            // XAML.
            switch (_cellProp.CalendarType)
            {
            case CalendarSubType.WeekCalendarWeekDay:
                title = string.Format("{0:t}, {0:D}", _cellProp.CellDate);
                break;
            case CalendarSubType.CalendarDay:
            case CalendarSubType.WeekCalendarSaturday:
            case CalendarSubType.WeekCalendarSunday:
                title = string.Format("{0:dddd, MMMM d, yyyy}", _cellProp.CellDate);
                break;
            case CalendarSubType.Monthly:
            default:
                break;
            }
            if (!string.IsNullOrEmpty(title))
                this.Title = title;
        }

        /// <summary>
        /// The text is always sent, but the style only when there is text. A style change made on
        /// an empty cell therefore reaches the preview only when text is typed, since TextChanged
        /// calls this again.
        /// </summary>
        private void DoChange()
        {
            _preview.CalendarController.DoChangeItemCellText(_cellProp.CellDate, _cellProp.CellText);
            if (_cellProp.CellText.Length > 0)
                _preview.CalendarController.DoApplyStyleCellItemText(_cellProp.CellDate, _cellProp.TextStyle);
        }

        #region handles the textual content

        private void _textContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            _cellProp.CellText = _textContent.Text;
            this.DoChange();
        }

        private void OnFontNameChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selection changes raised while the controls are still being built.
            if (_isInitFontControl)
                return;

            _cellProp.TextStyle.FontName = (string)_comboBoxFont.FontListComboBox.SelectedValue;
            this.DoChange();
        }

        private void buttonIncSize_Click(object sender, RoutedEventArgs e)
        {
            // Each click changes the size by 0.01 in the cell's own units.
            _cellProp.TextStyle.FontSize += 0.01f;
            this.DoChange();
        }

        private void buttonDecSize_Click(object sender, RoutedEventArgs e)
        {
            _cellProp.TextStyle.FontSize -= 0.01f;
            this.DoChange();
        }

        /// <summary>
        /// Toggles the stored value instead of reading IsChecked; UpdateUI keeps the button state
        /// and the cell value in step.
        /// </summary>
        private void buttonUnderline_Checked(object sender, RoutedEventArgs e)
        {
            _cellProp.TextStyle.Underline = !_cellProp.TextStyle.Underline;
            this.DoChange();
        }

        private void buttonItalic_Checked(object sender, RoutedEventArgs e)
        {
            _cellProp.TextStyle.Italic = !_cellProp.TextStyle.Italic;
            this.DoChange();
        }

        private void buttonBold_Checked(object sender, RoutedEventArgs e)
        {
            _cellProp.TextStyle.Bold = !_cellProp.TextStyle.Bold;
            this.DoChange();
        }

        private void listVerAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Casts the list position straight to the enum, so the ComboBox item order must match
            // the enum's numbering.
            _cellProp.TextStyle.VerAlign = (MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment)this.listVerAlign.SelectedIndex;
            this.DoChange();
        }

        private void listHorAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _cellProp.TextStyle.HorAlign = (MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment)this.listHorAlign.SelectedIndex;
            this.DoChange();
        }

        /// <summary>
        /// Also called directly with null arguments by OnCustomColor, so it must not use sender or
        /// e.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _cellProp.TextStyle.Color = this.colorList.Color;
            this.DoChange();
        }
        #endregion handles the textual content

        #region handles the Image

        private void OnBrowseFileSystem(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // OpenFileDialog expects description|pattern pairs joined by '|', so each localized
            // entry must itself be such a pair.
            dlg.Filter =
                App.StrDict["strAllPhotoFilesFilter"] + "|" +
                App.StrDict["strBitmapFileFilter"] + "|" +
                App.StrDict["strJpegFileFilter"] + "|" +
                App.StrDict["strTiffFileFilter"] + "|" +
                App.StrDict["strGifFileFilter"] + "|" +
                App.StrDict["strPcxFileFilter"] + "|" +
                App.StrDict["strPngFileFilter"] + "|" +
                App.StrDict["strTargaFileFilter"] + "|" +
                App.StrDict["strAllFilesFilter"];

            bool? res = dlg.ShowDialog();

            // A cancelled or closed dialog leaves the graphic and ActionToGraphic unchanged.
            if (res.HasValue && res.Value)
            {
                GraphicPath = dlg.FileName;
                ActionToGraphic = GraphicAction.ReplaceFromFile;
                // The old graphic is removed before the new one is inserted, and the cell's stored
                // size and alignment are then applied to the new graphic.
                _preview.CalendarController.DoRemoveDayCellGraphic(_cellProp.CellDate);
                _preview.CalendarController.DoInsertDayCellImportGraphic(dlg.FileName, _cellProp.CellDate);
                ApplyGraphicStyle();
                _cellProp.GraphicStyle.IsGraphic = true;
                // Runs after IsGraphic is set so the edit button's check sees the new graphic.
                UpdateGraphicControl(_cellProp.GraphicStyle.IsGraphic);
            }
        }

        /// <summary>
        /// The edit button is enabled only when a graphic exists and the controller reports it
        /// editable. CanEditGraphic is not called when the controls are being disabled.
        /// </summary>
        private void UpdateGraphicControl(bool enabled)
        {      
            this.groupGraphicSize.IsEnabled = enabled;
            this.buttonDelPic.IsEnabled = enabled;
            bool canEdit = false;
            if (enabled)
            {
                canEdit = _preview.CalendarController.CanEditGraphic(_cellProp.CellDate);
            }
            this.buttonEditPic.IsEnabled = enabled ? canEdit : false;          
        }

        // Handling event from the image library
        private void OnBrowseLibrary(object sender, RoutedEventArgs e)
        {
            // The library dialog opens at the last library path saved in settings.
            InsertItemWindow win = new InsertItemWindow((PAShell.Shell)MonetApplication.Me.MainWindow,
                PAShell.Properties.Settings.Default.LastGraphicLibraryOpenPath,
                null,
                App.StrDict["strWndTitleInsertGraphic"],
                PAShell.Shell.ESDVersion);
            win.HelpID = 100;
            win.Owner = MonetApplication.Me.MainWindow;
            bool? res = win.ShowDialog();
            if (res.HasValue && res.Value)
            {
                AEXLAXLocation loc = win.SelectedItem;
                // OK with no selected item changes nothing.
                if (loc == null)
                    return;
                _preview.CalendarController.DoRemoveDayCellGraphic(_cellProp.CellDate);
                _preview.CalendarController.DoInsertDayCellRepGraphic(loc, _cellProp.CellDate);
                this.AEXPath = loc;
                ActionToGraphic = GraphicAction.ReplaceWithAEXPath;
                ApplyGraphicStyle();
                _cellProp.GraphicStyle.IsGraphic = true;
                UpdateGraphicControl(_cellProp.GraphicStyle.IsGraphic);
            }            
        }

        private void OnDeleteGraphic(object sender, RoutedEventArgs e)
        {
            // GraphicPath and AEXPath keep their old values; only ActionToGraphic marks the
            // graphic as deleted.
            ActionToGraphic = GraphicAction.DeleteGraphic;
            _preview.CalendarController.DoRemoveDayCellGraphic(_cellProp.CellDate);
            _cellProp.GraphicStyle.IsGraphic = false;
            UpdateGraphicControl(_cellProp.GraphicStyle.IsGraphic);
        }
 
        /// <summary>
        /// Round the size value to seemingly percentage
        /// </summary>
        /// <returns></returns>
        private float RoundGraphicSizePercentage()
        {
            // Rounds the size to two decimals, half up for positive values: a size of 0.3449 gives
            // 34.99, which truncates to 34 and returns 0.34.
            return ((int)(_cellProp.GraphicStyle.Size * 100.0f + 0.5f)) / 100.0f;
        }
        
        private void OnIncreaseGraphicSize(object sender, RoutedEventArgs e)
        {
            // Rounds first, so steps land on whole hundredths: a size of 0.349 rounds to 0.35 and
            // becomes 0.40.
            _cellProp.GraphicStyle.Size = RoundGraphicSizePercentage() + (5.0f / 100.0f);
            ApplyGraphicStyle();
        }
        
        private void OnDecreaseGraphicSize(object sender, RoutedEventArgs e)
        {
            // The size never drops below 0.05: a size of 0.08 gives 0.03, which Math.Max raises to
            // 0.05.
            _cellProp.GraphicStyle.Size = Math.Max(RoundGraphicSizePercentage() - (5.0f / 100.0f), 0.05f);
            ApplyGraphicStyle();
        }

        private void ApplyGraphicStyle()
        {
            var s = _cellProp.GraphicStyle;
            // Sends the cell's current size and alignment to the preview graphic for this date.
            _preview.CalendarController.DoApplyStyleCellItemGraphic(s.Size, s.HoriAlign, s.VertAlign, _cellProp.CellDate);
        }
        
        private void listPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both alignments come from the selected slot, so every position change updates them
            // together.
            _cellProp.GraphicStyle.VertAlign = ((GraphicPosition)this.listPosition.SelectedItem).VertAlign;
            _cellProp.GraphicStyle.HoriAlign = ((GraphicPosition)this.listPosition.SelectedItem).HoriAlign;
            ApplyGraphicStyle();
        }

        #endregion handles the Image

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it.
            this.DialogResult = false;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnCustomColor(object sender, RoutedEventArgs e)
        {
            ColorWindow win = new ColorWindow();
            win.Color = this.colorList.Color;
            win.Owner = MonetApplication.Me.MainWindow;
            // Handlers are detached while the color is set so the combo's SelectionChanged does
            // not fire. ComboBox_SelectionChanged is then called once by hand, so exactly one
            // DoChange runs.
            if (win.ShowDialog().Value)
            {
                UnregisterEvent();
                this.colorList.Color = win.Color;
                RegisterEvent();
                ComboBox_SelectionChanged(null, null);
            }
        }

        private void OnEditGraphic(object sender, RoutedEventArgs e)
        {
            // The editor works on a temp file the controller exports; if none comes back or it is
            // missing, nothing happens.
            var s = _preview.CalendarController.GetGraphicAsTempFile(_cellProp.CellDate);
            if (s == null || !File.Exists(s))
                return;

            MonetData.Enum.UserInterface.Language lang = global::MonetEngine.Controller.UserPreferenceController.Language;
            PhotoEditWindow win = new PhotoEditWindow(PhotoEditorMode.Quick, "PA", lang);
            win.UELogNotify += new RoutedEventHandler(PhotoEditor_UELogNotify);
            win.ImageFilename = s;
            win.Owner = MonetApplication.Me.MainWindow;
            if (win.ShowDialog().Value)
            {
                // Deletes the previous editor temp file only while it is still the current
                // graphic, so a file chosen by browsing is never deleted here; delete failures are
                // ignored.
                if (this.GraphicPath != null && this.GraphicPath == _editedTempPath && File.Exists(this.GraphicPath))
                {
                    try
                    {
                        File.Delete(this.GraphicPath);
                    }
                    catch
                    { }
                }

                // The new temp file becomes both the current graphic and the file a later edit may
                // delete.
                GraphicPath = s;
                _editedTempPath = s;
                ActionToGraphic = GraphicAction.ReplaceFromFile;
                _preview.CalendarController.DoRemoveDayCellGraphic(_cellProp.CellDate);
                _preview.CalendarController.DoInsertDayCellImportGraphic(s, _cellProp.CellDate);
                ApplyGraphicStyle();
                _cellProp.GraphicStyle.IsGraphic = true;
                UpdateGraphicControl(_cellProp.GraphicStyle.IsGraphic);
            }
            // The notify handler stays attached only while the editor dialog is open.
            win.UELogNotify -= new RoutedEventHandler(PhotoEditor_UELogNotify);
        }

        void PhotoEditor_UELogNotify(object sender, System.Windows.RoutedEventArgs e)
        {
        }
 
        #endregion Event Handlers

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The same help id 40 is used by HelpCommand_Executed, so the button and the command
            // open the same topic.
            int id = 40;
            Win32Helpers.ShowContextHelp(this, id);
        }

        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marked handled so the help command is always available and the routed query stops
            // here.
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int id = 40;
            Win32Helpers.ShowContextHelp(this, id);
            e.Handled = true;
        }

    }

	/// <summary>
	/// One of the nine cells of a 3x3 grid of graphic positions, pairing a horizontal and a
	/// vertical alignment with its two images.
	/// </summary>
	public class GraphicPosition
	{
		static private GraphicPosition[] graphicPosition = null;
		/// <summary>
		/// Row-major order, top row first and left to right within each row. This must match
		/// horiEnums[i % 3] and vertEnums[i / 3]: index 5 gives right and Middle, with key
		/// GraphicAlignRM.
		/// </summary>
		static private string[] bitmapKey = new string[] { 
				"GraphicAlignLT", "GraphicAlignCT", "GraphicAlignRT",
				"GraphicAlignLM", "GraphicAlignCM", "GraphicAlignRM",
				"GraphicAlignLB", "GraphicAlignCB", "GraphicAlignRB"
			};
		static private MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment[] horiEnums = new MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment[] { 
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment.left,
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment.center,
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment.right		
			};
		static private MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment[] vertEnums = new MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment[] { 
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment.Top,
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment.Middle,
				MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment.Bottom		
			};

		/// <summary>
		/// Built once on first call and cached for every later caller. It needs application
		/// resources for each key and for each key with "_Selected" appended. FindResource throws
		/// if a key is missing, and "as" yields null for a resource that is not an ImageSource.
		/// </summary>
		public static GraphicPosition[] GetList()
		{
			if (graphicPosition == null)
			{
				graphicPosition = new GraphicPosition[9];
				for (int i = 0; i < 9; i++)
				{
					graphicPosition[i] = new GraphicPosition();
					graphicPosition[i].Index = i;
					graphicPosition[i].HoriAlign = horiEnums[i % 3];
					graphicPosition[i].VertAlign = vertEnums[i / 3];
                    graphicPosition[i].Bitmap = System.Windows.Application.Current.FindResource(bitmapKey[i]) as ImageSource;
                    graphicPosition[i].SelectedBitmap = System.Windows.Application.Current.FindResource(bitmapKey[i] + "_Selected") as ImageSource;
				}
			}
			return graphicPosition;
		}

		public MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblHorizontalAlignment HoriAlign { get; private set; }
		public MonetData.ObjectProperty.ElementProperty.MonetCalendar.TblVerticalAlignment VertAlign { get; private set; }
        /// <summary>
        /// The slot's position 0 to 8 in the grid, with row Index / 3 and column Index % 3.
        /// </summary>
        public int Index { get; private set; }
        public ImageSource Bitmap { get; set; }
		public ImageSource SelectedBitmap { get; set; }
        
        /// <summary>
        /// Every slot returns the same text; a slot is identified by its Index and alignments.
        /// </summary>
        public override string ToString()
        {
            return "#";
        }

	}
}
