/*
 * A WPF dialog that edits a sheet layout (sheet size, margins, item size, item counts across and
 * down, and spacing) through paired sliders and text boxes, and shows each edit live in a preview
 * control. The caller assigns FaceDimensions, whose first value also becomes the Revert baseline,
 * and supplies the preview through SetPreviewControl before the window loads. Every slider change
 * goes through OnSliderValueChanged. That handler either accepts the value, trims other values
 * until the items fit, or puts the old value back. UpdateDimensionsData then copies between
 * controls and data, ForePreview pushes the result to the preview, and the _initializing flag
 * silences slider events while code itself writes to the controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MonetData.Enum;



namespace PAShell.Feature.Paper
{
	/// <summary>
	/// Interaction logic for FaceDimensionsWindow.xaml
	/// </summary>
    public partial class FaceDimensionsWindow : Window       
    {
        #region Member Variables
        /// <summary>
        /// Baseline taken on the first FaceDimensions assignment. Revert restores from it, and
        /// UpdateDimensionsData(true) rebuilds from it, so members with no enabled control keep
        /// their baseline values.
        /// </summary>
        private MonetData.Struct.FaceDimensions _savedFaceDimensions;
        /// <summary>
        /// Working copy that the controls and the preview reflect. Each accepted slider edit
        /// replaces it with a fresh clone rather than editing it in place.
        /// </summary>
        private MonetData.Struct.FaceDimensions _faceDimensions;
        /// <summary>
        /// Set while code writes slider values or text, so the ValueChanged and text handlers this
        /// raises return early instead of re-validating the code's own writes.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Set only by the resize checkbox handlers and passed to the preview with every update.
        /// </summary>
        private bool _resizeObjectToProject;
        private MonetEngine.MonetPreviewView _thePreview;
        #endregion

        #region Properties
        /// <summary>
        /// Numeric format for length text: four decimals for inches, three for any other unit,
        /// matching the step size in MinChange.
        /// </summary>
        private string UnitFormat
        {
            get
            {
                string ret = "F04";

                if (MonetEngine.Controller.UserPreferenceController.MeasurementUnit != MeasurementUnitType.INCHES)
                    ret = "F03";

                return ret;
            }
        }

        /// <summary>
        /// Smallest step the auto-adjust loops take off a spacing value, and the base of the fit
        /// tolerance in the layout status methods: 0.0001 for inches, 0.001 otherwise. It is read
        /// from user preferences on every call.
        /// </summary>
        private static double MinChange
        {
            get
            {
                double dMinChange = 0.0001;
                if (MonetEngine.Controller.UserPreferenceController.MeasurementUnit != MeasurementUnitType.INCHES)
                    dMinChange = 0.001;
                return dMinChange;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get/Set the FaceDimensions structure
        /// </summary>
        public MonetData.Struct.FaceDimensions FaceDimensions
        {
            get
            {
                return _faceDimensions;
            }
            set
            {
                // Only the first assignment sets the baseline. Later assignments replace the
                // working copy, but Revert still returns to that first value.
                _faceDimensions = value;
                if(_savedFaceDimensions == null)
                   _savedFaceDimensions = _faceDimensions.Clone();
            }
        }
        /// <summary>
        /// Read only flag for resizing an object upon editing sheet info
        /// </summary>
        public bool ResizeObjectToProject
        {
            get
            {
                return _resizeObjectToProject;
            }
        }
        #endregion

        /// <summary>
        /// Rounds every length in a copy of the input to the unit's precision, so values converted
        /// between units compare equal; the input object is not modified. Half a unit of the last
        /// place is added, then the value is truncated. In inches, 8.49996 + 0.00005 = 8.50001;
        /// times 10000 that is 85000.1, cast to long 85000, and divided back it gives 8.5. Item
        /// counts are not touched here.
        /// </summary>
        public static MonetData.Struct.FaceDimensions TranslateDimensions(MonetData.Struct.FaceDimensions dimensionsIn)
        {
            // let's round up - math between measurement units don't necessarily
            // translate 100% due to truncation or rounding
            double roundUpAmt = 0.00005;	// this is for inches
            double scale = 10000d;	// let's truncate after 4 places using this method
            if (MonetEngine.Controller.UserPreferenceController.MeasurementUnit != MeasurementUnitType.INCHES)
            {
                roundUpAmt = 0.0005;
                scale = 1000d; // metric only has 3 decimal places
            }
            MonetData.Struct.FaceDimensions dimensionsOut = dimensionsIn.Clone();
            // let's round a little to make the values comparable
            dimensionsOut.canvasProps.Height = (long)((dimensionsIn.canvasProps.Height + roundUpAmt) * scale) / scale;
            dimensionsOut.canvasProps.Width = (long)((dimensionsIn.canvasProps.Width + roundUpAmt) * scale) / scale;

            dimensionsOut.canvasProps.LeftMargin = (long)((dimensionsIn.canvasProps.LeftMargin + roundUpAmt) * scale) / scale;
            dimensionsOut.canvasProps.RightMargin = (long)((dimensionsIn.canvasProps.RightMargin + roundUpAmt) * scale) / scale;
            dimensionsOut.canvasProps.TopMargin = (long)((dimensionsIn.canvasProps.TopMargin + roundUpAmt) * scale) / scale;
            dimensionsOut.canvasProps.BottomMargin = (long)((dimensionsIn.canvasProps.BottomMargin + roundUpAmt) * scale) / scale;

            dimensionsOut.ItemHeight = (long)((dimensionsIn.ItemHeight + roundUpAmt) * scale) / scale;
            dimensionsOut.ItemWidth = (long)((dimensionsIn.ItemWidth + roundUpAmt) * scale) / scale;
            dimensionsOut.HorizontalSpacing = (long)((dimensionsIn.HorizontalSpacing + roundUpAmt) * scale) / scale;
            dimensionsOut.VerticalSpacing = (long)((dimensionsIn.VerticalSpacing + roundUpAmt) * scale) / scale;


            return dimensionsOut;
        }

        public FaceDimensionsWindow()
        {
            // Only builds the controls. The data and the preview are supplied afterwards and are
            // first read when the window loads.
            InitializeComponent();
		}		
	
		/// <summary>
		/// Sets every length slider's maximum from the controller. It then enables or disables the
		/// count controls by DocumentWasEditable and the item size and spacing controls by
		/// RegularFaces. Those enabled states matter later: UpdateDimensionsData(true) ignores
		/// disabled sliders, and the auto-adjust methods only change counts and spacing whose
		/// sliders are enabled. The count sliders get no maximum here.
		/// </summary>
		private void InitializeControll()
        {
            double max = 0;
           
			MonetEngine.Controller.DimensionsController.GetMaximumDimension(ref max);
			
			// Maxima must be set before UpdateDimensionsData(false) loads values, since a WPF
			// slider coerces Value into its current Minimum–Maximum range.
			_sheetWidthSlider.Maximum = max;
			_sheetHeightSlider.Maximum = max;
			_itemWidthSlider.Maximum = max;
            _itemHeightSlider.Maximum = max;
			_leftSlider.Maximum = max;
			_rightSlider.Maximum = max;
			_topSlider.Maximum = max;
			_bottomSlider.Maximum = max;
			_horizontalSpacingSlider.Maximum = max;
			_verticalSpacingSlider.Maximum = max;

			// With no data, the enabled states are left as they are.
			if (_faceDimensions != null)
			{
				// initialize UI controls based on document
				_itemsAcrossLabel.IsEnabled = _faceDimensions.DocumentWasEditable;
				_itemsAcrossBlock.IsEnabled = _faceDimensions.DocumentWasEditable;
				_itemsAcrossSlider.IsEnabled = _faceDimensions.DocumentWasEditable;

				_itemsDownLabel.IsEnabled = _faceDimensions.DocumentWasEditable;
				_itemsDownBlock.IsEnabled = _faceDimensions.DocumentWasEditable;
				_itemsDownSlider.IsEnabled = _faceDimensions.DocumentWasEditable;

				_itemWidthLabel.IsEnabled = _faceDimensions.RegularFaces;
				_itemWidthBlock.IsEnabled = _faceDimensions.RegularFaces;
				_itemWidthSlider.IsEnabled = _faceDimensions.RegularFaces;

				_itemHeightLabel.IsEnabled = _faceDimensions.RegularFaces;
				_itemHeightBlock.IsEnabled = _faceDimensions.RegularFaces;
				_itemHeightSlider.IsEnabled = _faceDimensions.RegularFaces;

				_horizontalSpacingLabel.IsEnabled = _faceDimensions.RegularFaces;
				_horizontalSpacingBlock.IsEnabled = _faceDimensions.RegularFaces;
				_horizontalSpacingSlider.IsEnabled = _faceDimensions.RegularFaces;

				_verticalSpacingLabel.IsEnabled = _faceDimensions.RegularFaces;
				_verticalSpacingBlock.IsEnabled = _faceDimensions.RegularFaces;
				_verticalSpacingSlider.IsEnabled = _faceDimensions.RegularFaces;
			}
        }
        /// <summary>
        /// Set the preview control into the window
        /// </summary>
        /// <param name="view">The preview control</param>
        public void SetPreviewControl(MonetEngine.MonetPreviewView view)
        {
            // Must be called before the window loads: Window_Loaded calls ForePreview, which
            // dereferences _thePreview whenever data is present.
            _thePreview = view;
            _previewHolder.Content = view;
        }

        /// <summary>
        /// Enables Revert only while the working copy differs from the baseline, then sends the
        /// working copy and the resize flag to the preview. Called after every slider edit, whether
        /// accepted or rejected, so the preview matches the controls.
        /// </summary>
        private void ForePreview()
        {
			// handle Revert button, which may be absent
			if (_revertBtn != null && _faceDimensions != null)
			{
				_revertBtn.IsEnabled = !_faceDimensions.SameTo(_savedFaceDimensions);
			}
         
            // set new dimension info into preview
            if (_faceDimensions != null)
                _thePreview.DimensionsController.SetFaceDimensions(_faceDimensions, _resizeObjectToProject, true);            
        }
        /// <summary>
        /// Order matters: enabled states and slider maxima first, then the unit label, then loading
        /// values into the controls, then the first preview.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeControll();
			// The group header joins the localized size label with the current unit label.
			sizeGroupBox.Header = App.StrDict["strSize"] + "(" + MonetEngine.Controller.UserPreferenceController.MeasurementLabel + ")";
            UpdateDimensionsData(false);
            ForePreview();
						
        }
		/// <summary>
		/// Exchange data in & out of UI
		/// </summary>
		/// <param name="bSaveAndValidate">
		/// Pass true to get data from UI;
		/// pass false to load data into UI
		/// </param>
		private void UpdateDimensionsData(bool bSaveAndValidate)
        {
            // With no working copy, neither direction does anything: controls are left alone and
            // nothing is read.
            if (_faceDimensions == null)
                return;
            if (bSaveAndValidate)
            {
                // copy current UI values to FaceDimensions
                _faceDimensions = _savedFaceDimensions.Clone();
                _faceDimensions.canvasProps.Width = _sheetWidthSlider.Value;
                _faceDimensions.canvasProps.Height = _sheetHeightSlider.Value;

                // don't use UI values for item sizing if control is disabled
                if (_itemWidthSlider.IsEnabled)
					_faceDimensions.ItemWidth = _itemWidthSlider.Value;
                if (_itemHeightSlider.IsEnabled)
					_faceDimensions.ItemHeight = _itemHeightSlider.Value;

                // don't use UI values for item counts if control is disabled
                if (_itemsAcrossSlider.IsEnabled)
					_faceDimensions.ItemsAcross = (int)_itemsAcrossSlider.Value;
                if (_itemsDownSlider.IsEnabled)
					_faceDimensions.ItemsDown = (int)_itemsDownSlider.Value;

                // don't use UI values for spacing if control is disabled
                if (_horizontalSpacingSlider.IsEnabled)
					_faceDimensions.HorizontalSpacing = _horizontalSpacingSlider.Value;
                if (_verticalSpacingSlider.IsEnabled)
					_faceDimensions.VerticalSpacing = _verticalSpacingSlider.Value;

                _faceDimensions.canvasProps.LeftMargin = _leftSlider.Value;
                _faceDimensions.canvasProps.RightMargin = _rightSlider.Value;
                _faceDimensions.canvasProps.TopMargin = _topSlider.Value;
                _faceDimensions.canvasProps.BottomMargin = _bottomSlider.Value;
            }
            else
            {
                // Writing slider values raises ValueChanged. The flag makes OnSliderValueChanged
                // return at once, so loading doesn't trigger validation or auto-adjust.
                _initializing = true;
                _sheetWidthSlider.Value = _faceDimensions.canvasProps.Width;
				_sheetWidthBlock.Text = _faceDimensions.canvasProps.Width.ToString(UnitFormat);
                _sheetHeightSlider.Value = _faceDimensions.canvasProps.Height;
				_sheetHeightBlock.Text = _faceDimensions.canvasProps.Height.ToString(UnitFormat);
                             
                _itemWidthSlider.Value = _faceDimensions.ItemWidth;
                _itemWidthBlock.Text = _faceDimensions.ItemWidth.ToString(UnitFormat);
                _itemHeightSlider.Value = _faceDimensions.ItemHeight;
                _itemHeightBlock.Text = _faceDimensions.ItemHeight.ToString(UnitFormat);

                _leftSlider.Value = _faceDimensions.canvasProps.LeftMargin;
                _leftBlock.Text = _faceDimensions.canvasProps.LeftMargin.ToString(UnitFormat);
                _rightSlider.Value = _faceDimensions.canvasProps.RightMargin;
                _rightBlock.Text = _faceDimensions.canvasProps.RightMargin.ToString(UnitFormat);
                _topSlider.Value = _faceDimensions.canvasProps.TopMargin;
                _topBlock.Text = _faceDimensions.canvasProps.TopMargin.ToString(UnitFormat);
                _bottomSlider.Value = _faceDimensions.canvasProps.BottomMargin;
                _bottomBlock.Text = _faceDimensions.canvasProps.BottomMargin.ToString(UnitFormat);                

                _horizontalSpacingSlider.Value = _faceDimensions.HorizontalSpacing;
				_horizontalSpacingBlock.Text = _faceDimensions.HorizontalSpacing.ToString(UnitFormat);
				// Negative spacing is written to the slider as is but shown as 0.0 in the text
				// box.
				if (_faceDimensions.HorizontalSpacing < 0.0)
					_horizontalSpacingBlock.Text = "0.0";

                _verticalSpacingSlider.Value = _faceDimensions.VerticalSpacing;
				_verticalSpacingBlock.Text = _faceDimensions.VerticalSpacing.ToString(UnitFormat);
				if (_faceDimensions.VerticalSpacing < 0.0)
					_verticalSpacingBlock.Text = "0.0";
				
				_itemsAcrossSlider.Value = _faceDimensions.ItemsAcross;
                // Counts are shown without a decimal format.
                _itemsAcrossBlock.Text = _faceDimensions.ItemsAcross.ToString();
                _itemsDownSlider.Value = _faceDimensions.ItemsDown;
                _itemsDownBlock.Text = _faceDimensions.ItemsDown.ToString();

                _initializing = false;
            }
        }      
        /// <summary>
        /// Both resize handlers store the flag, rebuild the working copy from the controls, and
        /// refresh the preview with the new flag.
        /// </summary>
        private void ResizeObjectToProject_Checked(object sender, RoutedEventArgs e)
        {
            _resizeObjectToProject = true;
            UpdateDimensionsData(true);
            ForePreview();
        }

        private void ResizeObjectToProject_Unchecked(object sender, RoutedEventArgs e)
        {
            _resizeObjectToProject = false;
            UpdateDimensionsData(true);
            ForePreview();
        }



        /// <summary>
        /// Returns 1 when the margins, items and gaps are wider than the sheet by more than ten
        /// MinChange steps, otherwise 0; a row narrower than the sheet also gives 0. Example in
        /// inches: margins 0.5 + 0.5, three items of 2.5 and two gaps of 0.25 total 9.0. Against a
        /// width of 8.5 that is 0.5 over the 0.001 tolerance, so 1. The auto-adjust loops use the
        /// result directly as a step size, relying on it being only 0 or 1.
        /// </summary>
        private int GetHorzontalLayoutStatus(MonetData.Struct.FaceDimensions dimension)
        {
            double total = dimension.canvasProps.LeftMargin + dimension.canvasProps.RightMargin;
            total += (dimension.ItemWidth * dimension.ItemsAcross);
            total += ((dimension.ItemsAcross - 1) * dimension.HorizontalSpacing);

            double difference = total - dimension.canvasProps.Width;

            if (difference < -10 * MinChange)
            {
                return 0;
            }
            else if (difference > 10 * MinChange)
            {
                return 1;
            }


            return 0;
        }


        /// <summary>
        /// Vertical counterpart of GetHorzontalLayoutStatus. It compares margins, item heights and
        /// ItemsDown - 1 gaps with the sheet height under the same tolerance, and likewise returns
        /// only 0 or 1.
        /// </summary>
        private int GetVerticalLayoutStatus(MonetData.Struct.FaceDimensions dimension)
        {
            double total = dimension.canvasProps.TopMargin + dimension.canvasProps.BottomMargin;
            total += (dimension.ItemHeight * dimension.ItemsDown);
            total += ((dimension.ItemsDown - 1) * dimension.VerticalSpacing);


            double difference = total - dimension.canvasProps.Height;

            if (difference < -10 * MinChange)
            {
                return 0;
            }
            else if (difference > 10 * MinChange)
            {
                return 1;
            }


            return 0;
        }

        /// <summary>
        /// Makes the row fit after a sheet width change, editing dimension in place. It first drops
        /// items across one at a time, never below one, then trims horizontal spacing by MinChange
        /// steps while the spacing stays above zero. Each stage runs only if its slider is enabled.
        /// Returns false if the row still overflows, which makes the caller reject the new width;
        /// the sheet width itself is never changed here.
        /// </summary>
        private bool AutoAdjustSpacingFromWidth(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            if (_itemsAcrossSlider.IsEnabled)
            {
                // Each pass removes one item. The loop stops once the row fits or a single item
                // remains.
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsAcross - status > 0)
						dimension.ItemsAcross -= status;
                    else
                        break;
                }
            }

			if (_horizontalSpacingSlider.IsEnabled)
            {
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    // Trimming can take many passes: 0.25 inches of spacing takes up to 2500
                    // passes at 0.0001 each.
                    if ((dimension.HorizontalSpacing - status * MinChange) > 0.0)
                        dimension.HorizontalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            if ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                return false;


            return true;
        }

        /// <summary>
        /// Vertical counterpart of AutoAdjustSpacingFromWidth for a sheet height change: fewer
        /// items down first, then smaller vertical spacing, with the sheet height left as set.
        /// </summary>
        private bool AutoAdjustSpacingFromHeight(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            if (_itemsDownSlider.IsEnabled)
            {
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsDown - status > 0)
						dimension.ItemsDown -= status;
                    else
                        break;
                }
            }

			if (_verticalSpacingSlider.IsEnabled)
            {
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if ((dimension.VerticalSpacing - status * MinChange) > 0.0)
                        dimension.VerticalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            if ((status = GetVerticalLayoutStatus(dimension)) != 0)
                return false;


            return true;
        }

        /// <summary>
        /// Runs the same steps as AutoAdjustSpacingFromWidth after a left or right margin change:
        /// fewer items across, then less spacing, each only if enabled. Margins and sheet width
        /// stay as entered.
        /// </summary>
        private bool AutoAdjustHorizontalSpacingFromMargin(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            if (_itemsAcrossSlider.IsEnabled)
            {
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsAcross - status > 0)
						dimension.ItemsAcross -= status;
                    else
                        break;
                }
            }

			if (_horizontalSpacingSlider.IsEnabled)
            {
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    if ((dimension.HorizontalSpacing - status * MinChange) > 0.0)
                        dimension.HorizontalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            // True only if the row fits after both stages.
            return (status = GetHorzontalLayoutStatus(dimension)) == 0;
        }

        /// <summary>
        /// Top and bottom margin counterpart, reducing items down and then vertical spacing, each
        /// only if its slider is enabled.
        /// </summary>
        private bool AutoAdjustVerticalSpacingFromMargin(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            if (_itemsDownSlider.IsEnabled)
            {
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsDown - status > 0)
						dimension.ItemsDown -= status;
                    else
                        break;
                }
            }

			if (_verticalSpacingSlider.IsEnabled)
            {
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if ((dimension.VerticalSpacing - status * MinChange) > 0.0)
                        dimension.VerticalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            return (status = GetVerticalLayoutStatus(dimension)) == 0;
        }

        /// <summary>
        /// After an item width change, it first drops items across and then trims spacing, each
        /// only if enabled. As a last resort it widens the sheet by one whole unit per pass while
        /// the width exceeds one unit. Example: if items overflow an 8.5 sheet by 0.3 with nothing
        /// left to trim, one pass makes the width 9.5 and the check passes. Returns whether the row
        /// fits at the end.
        /// </summary>
        private bool AutoAdjustHorizontalSpacingFromItemWidth(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            // width changed
            if (_itemsAcrossSlider.IsEnabled)
            {
                // let's take from the across first
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsAcross - status > 0)
						dimension.ItemsAcross -= status;
                    else
                        break;
                }
            }

            // take from the spacing
			if (_horizontalSpacingSlider.IsEnabled)
            {
                while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
                {
                    if ((dimension.HorizontalSpacing - status * MinChange) > 0.0)
                        dimension.HorizontalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            // and lastly, will take from the width
			while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
            {
                // status is 1 here, so the test means the width is above one unit and each pass
                // adds one unit.
                if ((dimension.canvasProps.Width - status) > 0.0)
                    dimension.canvasProps.Width += status;
				else
                    break;
            }

            // do another attempt
            return (status = GetHorzontalLayoutStatus(dimension)) == 0;
        }

        /// <summary>
        /// Vertical counterpart of AutoAdjustHorizontalSpacingFromItemWidth: fewer items down, then
        /// less vertical spacing, then the sheet height grows by one unit per pass.
        /// </summary>
        private bool AutoAdjustVerticalSpacingFromItemHeight(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;

            // height changed
            if (_itemsDownSlider.IsEnabled)
            {
                // let's take from the down count first
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if (dimension.ItemsDown - status > 0)
						dimension.ItemsDown -= status;
                    else
                        break;
                }
            }

            // take from the spacing
			if (_verticalSpacingSlider.IsEnabled)
            {
                while ((status = GetVerticalLayoutStatus(dimension)) != 0)
                {
                    if ((dimension.VerticalSpacing - status * MinChange) > 0.0)
                        dimension.VerticalSpacing -= status * MinChange;
					else
                        break;
                }
            }

            // and lastly, will take from the height
			while ((status = GetVerticalLayoutStatus(dimension)) != 0)
            {
                if ((dimension.canvasProps.Height - status) > 0.0)
                    dimension.canvasProps.Height += status;
				else
                    break;
            }

            // do another attempt
            return (status = GetVerticalLayoutStatus(dimension)) == 0;
        }

        /// <summary>
        /// After a horizontal spacing change, it keeps the spacing the user set. It drops items
        /// across if that slider is enabled, then widens the sheet one unit per pass, and reports
        /// whether the row now fits.
        /// </summary>
        private bool AutoAdjustHorizontalSpacingFromHorizontalSpacing(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;
			if (_itemsAcrossSlider.IsEnabled)
			{
				while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
				{
					if ((dimension.ItemsAcross - status) > 0)
						dimension.ItemsAcross -= status;
					else
						break;
				}
			}

			// and take from the width
			while ((status = GetHorzontalLayoutStatus(dimension)) != 0)
			{
				if ((dimension.canvasProps.Width - status) > 0.0)
					dimension.canvasProps.Width += status;
				else
					break;
			}

			// do another attempt
			return (status = GetHorzontalLayoutStatus(dimension)) == 0;
		}

        /// <summary>
        /// Vertical counterpart: keeps the new vertical spacing, drops items down if enabled, then
        /// grows the sheet height one unit per pass.
        /// </summary>
        private bool AutoAdjustVerticalSpacingFromVerticalSpacing(ref MonetData.Struct.FaceDimensions dimension)
        {
            int status = 0;
			if (_itemsDownSlider.IsEnabled)
			{
				while ((status = GetVerticalLayoutStatus(dimension)) != 0)
				{
					if ((dimension.ItemsDown - status) > 0)
						dimension.ItemsDown -= status;
					else
						break;
				}
			}

			// and take from the height
			while ((status = GetVerticalLayoutStatus(dimension)) != 0)
			{
				if ((dimension.canvasProps.Height - status) > 0.0)
					dimension.canvasProps.Height += status;
				else
					break;
			}

			// do another attempt
			return (status = GetVerticalLayoutStatus(dimension)) == 0;
		}
        /// <summary>
        /// Reads the slider values directly, which already hold the new count. Sheet and item sizes
        /// in both directions must be at least MinimumFaceDimension. The row must then fit within
        /// the sheet width with no tolerance, unlike the status methods. Example: 0.5 + 0.5
        /// margins, four items of 2.0 and three gaps of 0.1 total 9.3, which exceeds 8.5, so the
        /// result is false.
        /// </summary>
        private bool IsHorzontalValidValues()
        {
            bool bIsValid = true;
            //Let do a quick check for mins
            if (_sheetWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension ||
                _sheetHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else if (_itemWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension ||
                     _itemHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else
            {
                double total = _leftSlider.Value + _rightSlider.Value;
                total += _itemWidthSlider.Value * _itemsAcrossSlider.Value; 
                total += (_itemsAcrossSlider.Value - 1) * _horizontalSpacingSlider.Value;
                if (total > _sheetWidthSlider.Value)
                {
                    bIsValid = false;
                }
            }            
            return bIsValid;
        }
        /// <summary>
        /// Same minimum checks as IsHorzontalValidValues, then requires margins, item heights and
        /// ItemsDown - 1 gaps to fit within the sheet height with no tolerance.
        /// </summary>
        private bool IsVerticalValidValues()
        {
            bool bIsValid = true;
            //Let do a quick check for mins
            if (_sheetWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension ||
                _sheetHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else if (_itemWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension||
                     _itemHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else
            {
                double total = _topSlider.Value + _bottomSlider.Value;
                total += _itemHeightSlider.Value * _itemsDownSlider.Value; 
                total += (_itemsDownSlider.Value - 1) * _verticalSpacingSlider.Value;
                if (total > _sheetHeightSlider.Value)
                {
                    bIsValid = false;
                }
            }            
            return bIsValid;
        }
        /// <summary>
        /// Combined check: minimums first, then the horizontal fit, and the vertical fit only when
        /// the row fits.
        /// </summary>
        private bool IsValidValues()
        {
            bool bIsValid = true;
            //Let do a quick check for mins
            if (_sheetWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension ||
                _sheetHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else if (_itemWidthSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension ||
                     _itemHeightSlider.Value < MonetEngine.Controller.DimensionsController.MinimumFaceDimension)
            {
                bIsValid = false;
            }
            else
            {
                double total = _leftSlider.Value + _rightSlider.Value;
                total += _itemWidthSlider.Value * _itemsAcrossSlider.Value;
                total += (_itemsAcrossSlider.Value - 1) * _horizontalSpacingSlider.Value;
                if (total > _sheetWidthSlider.Value)
                {
                    bIsValid = false;
                }
                else
                {
                    total = _topSlider.Value + _bottomSlider.Value;
                    total += _itemHeightSlider.Value * _itemsDownSlider.Value;
                    total += (_itemsDownSlider.Value - 1) * _verticalSpacingSlider.Value;
                    if (total > _sheetHeightSlider.Value)
                    {
                        bIsValid = false;
                    }
                }
            }            
            return bIsValid;
        }

        /// <summary>
        /// Central handler for every slider. It works on a clone, so the working copy changes only
        /// when an edit is accepted. A rejected edit is undone by the closing
        /// UpdateDimensionsData(false), which reloads the slider from the unchanged working copy;
        /// value matters only in the branches that write it back to the slider. An old value below
        /// zero lets any new value through.
        /// </summary>
        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Events raised while code writes controls, or before FaceDimensions is set, are
            // ignored.
            if (_initializing || _faceDimensions == null)
                return;    // not initialized yet
            
            MonetData.Struct.FaceDimensions fd = _faceDimensions.Clone();

            double value = e.NewValue;
            // The status is taken before the new value is applied. If the current layout already
            // overflows, the change is accepted without auto-adjust: all controls are copied into
            // the data and then reloaded.
            if (this.GetHorzontalLayoutStatus(fd) != 0 || this.GetVerticalLayoutStatus(fd) != 0)
            {
                _initializing = true;
                Slider slider = sender as Slider;
                // Writing under the flag keeps any resulting event from re-entering this handler.
                slider.Value = value;
                _initializing = false;
                UpdateDimensionsData(true);
                UpdateDimensionsData(false);
                ForePreview();
            }
            else if (sender == _sheetWidthSlider)
            {
                // fd becomes the working copy only if the auto-adjust makes the row fit. On
                // failure the working copy keeps the old width, so the slider snaps back on the
                // reload below.
                fd.canvasProps.Width = e.NewValue;
                if (!this.AutoAdjustSpacingFromWidth(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _sheetHeightSlider)
            {
                fd.canvasProps.Height = e.NewValue;
                if (!this.AutoAdjustSpacingFromHeight(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _leftSlider || sender == _rightSlider)
            {
                if (sender == _leftSlider)
                    fd.canvasProps.LeftMargin = e.NewValue;
                else
                    fd.canvasProps.RightMargin = e.NewValue;
                if (!this.AutoAdjustHorizontalSpacingFromMargin(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _topSlider || sender == _bottomSlider)
            {
                if (sender == _topSlider)
                    fd.canvasProps.TopMargin = e.NewValue;
                else
                    fd.canvasProps.BottomMargin = e.NewValue;
                if (!this.AutoAdjustVerticalSpacingFromMargin(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _itemWidthSlider)
            {
                // An item width change may lower the count or spacing, or raise the sheet width,
                // in fd. All of these are kept together when the row fits.
                fd.ItemWidth = e.NewValue;
                if (!this.AutoAdjustHorizontalSpacingFromItemWidth(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _itemHeightSlider)
            {
                fd.ItemHeight = e.NewValue;
                if (!this.AutoAdjustVerticalSpacingFromItemHeight(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _horizontalSpacingSlider)
            {
                // The spacing the user chose stays fixed; only the count and the sheet width may
                // be adjusted to make room.
                fd.HorizontalSpacing = e.NewValue;
                if (!this.AutoAdjustHorizontalSpacingFromHorizontalSpacing(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _verticalSpacingSlider)
            {
                fd.VerticalSpacing = e.NewValue;
                if (!this.AutoAdjustVerticalSpacingFromVerticalSpacing(ref fd)
                    && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                else
                {
                    _faceDimensions = fd;
                }
            }
            else if (sender == _itemsAcrossSlider)
            {
                //Check if there is space for the items;
                //if it's a valid value, accept the new count,
                //otherwise revert it
                if (!IsHorzontalValidValues() && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                // The count is reset on the slider itself when invalid, because
                // UpdateDimensionsData(true) reads the sliders right after.
                _initializing = true;
                Slider slider = sender as Slider;
                slider.Value = value;
                _initializing = false;

                UpdateDimensionsData(true);

            }
            else if (sender == _itemsDownSlider)
            {
                //Check if there is space for the items;
                //if it's a valid value, accept the new count,
                //otherwise revert it
                if (!IsVerticalValidValues() && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                _initializing = true;
                Slider slider = sender as Slider;
                slider.Value = value;
                _initializing = false;

                UpdateDimensionsData(true);
            }
            else
            {
                //For others, just make sure all values are valid
                if (!IsValidValues() && e.OldValue >= 0)
                {
                    value = e.OldValue;
                }
                
                _initializing = true;
                Slider slider = sender as Slider;
                slider.Value = value;
                _initializing = false;

                // Any other slider is accepted only if both directions are valid, otherwise reset
                // to its old value, and then copied into the data.
                UpdateDimensionsData(true);
                
            }

            // Reloads all controls from the working copy. This shows counts, spacing and sheet
            // sizes changed by auto-adjust and puts back any rejected value.
            UpdateDimensionsData(false);
		    ForePreview();
        }

        /// <summary>
        /// Each per-slider handler only forwards to OnSliderValueChanged, which tells the sliders
        /// apart by sender.
        /// </summary>
        private void OnSheetWidthChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnSheetHeightChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }
        private void OnItemWidthChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnItemHeightChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnItemsAcrossChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnItemsDownChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }
        private void OnHorizontalSpacingChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnVerticalSpacingChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }
        private void OnLeftChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnRightChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnTopChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        private void OnBottomChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            OnSliderValueChanged(sender, e);
        }

        // wire up a TextBox to a Slider
        private void OnTextBoxLostFocus(object sender, Slider slider, string format)
        {
            // Applies typed text to its slider. An empty format marks a count, parsed as an
            // integer that must be above zero. Otherwise a length is parsed as a double in the
            // current culture, and sheet width or height must exceed MinimumFaceDimension. Other
            // lengths are not range-checked here; the slider and OnSliderValueChanged decide. The
            // method does nothing while code writes controls or before data exists.
            if (_initializing || (slider == null) || (_faceDimensions == null))
                return;

            TextBox box = sender as TextBox;
			string sValue = box.Text;
			bool bParsed = false;
			if (!string.IsNullOrEmpty(format))
            {
				// double
                double value = 0.0;
				bParsed = Double.TryParse(sValue, out value);
				if ((slider == _sheetHeightSlider) || (slider == _sheetWidthSlider))
				{
					// prevent zero height/width
					bParsed = bParsed && (MonetEngine.Controller.DimensionsController.MinimumFaceDimension < value);
				}

            }
			else
			{
				// integer
				int value = 0;
				bParsed = Int32.TryParse(sValue, out value);
				bParsed = bParsed && (0 < value);
			}
			
			// Setting the slider raises ValueChanged, so a typed value gets the same fit checks
			// and auto-adjust as a dragged one, and the text is rewritten from the accepted data.
			if (bParsed)
			{
				// instigate Slider update
		        slider.Value = Double.Parse(sValue);
			}
			else
			{
				// restore TextBox to Slider's value
                _initializing = true;
	            // Text that fails parsing or the range test is replaced with the slider's current
	            // value, formatted like other text for that field.
	            if (!string.IsNullOrEmpty(format))
				{
					// double
	                box.Text = slider.Value.ToString(format);
				}
				else
				{
					// integer
					box.Text = slider.Value.ToString();
				}
                _initializing = false;
			}
        }

        private void SheetWidthBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _sheetWidthSlider, UnitFormat);
        }

        private void SheetHeightBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _sheetHeightSlider, UnitFormat);
        }

        /// <summary>
        /// The item size, count and spacing boxes forward only when their slider is enabled, so
        /// text in a disabled field never reaches the data.
        /// </summary>
        private void ItemWidthBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_itemWidthSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _itemWidthSlider, UnitFormat);
        }

        private void ItemHeightBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_itemHeightSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _itemHeightSlider, UnitFormat);
        }

        private void ItemsAcrossBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_itemsAcrossSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _itemsAcrossSlider, "");
        }

        private void ItemsDownBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_itemsDownSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _itemsDownSlider, "");
        }

        private void HorizontalSpacingBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_horizontalSpacingSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _horizontalSpacingSlider, UnitFormat);
        }

        private void VerticalSpacingBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_verticalSpacingSlider.IsEnabled)
                OnTextBoxLostFocus(sender, _verticalSpacingSlider, UnitFormat); 
        }
        private void LeftBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _leftSlider, UnitFormat);
        }

        private void RightBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _rightSlider, UnitFormat);
        }

        private void TopBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _topSlider, UnitFormat);
        }

        private void BottomBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            OnTextBoxLostFocus(sender, _bottomSlider, UnitFormat);
        }
     
        /// <summary>
        /// Copies the controls into FaceDimensions before the result is set, so the caller reads
        /// the edited values. Setting DialogResult closes a window shown with ShowDialog.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
			UpdateDimensionsData(true);
            this.DialogResult = true;
        }

        /// <summary>
        /// The working copy is not restored here; only the false result marks the edit as
        /// cancelled.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Shows the same context help page as the help command.
        /// </summary>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
			int helpIndex = 70;
			Win32Helpers.ShowContextHelp(this, helpIndex);
        }
        /// <summary>
        /// Help stays available at all times.
        /// </summary>
        private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			int helpIndex = 70;
			Win32Helpers.ShowContextHelp(this, helpIndex);
            e.Handled = true;
        }

        /// <summary>
        /// Restores from a clone so later edits can't alter the baseline, then reloads the controls
        /// and refreshes the preview and the Revert button.
        /// </summary>
        private void OnRevert(object sender, RoutedEventArgs e)
        {
			_faceDimensions = _savedFaceDimensions.Clone();
			UpdateDimensionsData(false);
            ForePreview();
        }        
    }
}
