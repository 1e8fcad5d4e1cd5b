/*
 * Lets the user edit a canvas's width, height and four margins through six sliders paired with
 * text boxes, while an embedded preview redraws each change. The caller assigns CanvasDimensions
 * and calls SetPreviewControl before showing the window, and Window_Loaded then copies the model
 * into the controls and the preview. Slider and text box edits pass through OnSliderValueChanged,
 * which rolls back values that break the size rules, writes the sliders into the model and
 * refreshes the preview. The _initializing flag mutes the change handlers while code sets control
 * values itself, and a clone taken at the first assignment backs Revert.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MonetData.Enum;
using MonetData.Struct;
using MonetEngine;
using MonetEngine.Controller;

// *** This source file uses the measurement units from control box instead of passed in measurement units

namespace PAShell.Feature.Paper
{
	/// <summary>
	/// Interaction logic for CanvasDimensionsWindow.xaml
	/// </summary>
	public partial class CanvasDimensionsWindow : Window
	{
		/// <summary>
		/// Cloned on the first CanvasDimensions assignment only, so later assignments leave it
		/// alone and Revert returns to the dimensions the window was first given.
		/// </summary>
		private CanvasDimensions _savedCanvasDimensions;        //just save this for Revert all
		/// <summary>
		/// The live model, edited in place by the sliders; it is the caller's own object until
		/// Revert replaces it with a clone of the snapshot.
		/// </summary>
		private CanvasDimensions _canvasDimensions;

		/// <summary>
		/// Set while code writes to sliders or text boxes, so the change and lost-focus handlers
		/// ignore those writes instead of validating them again.
		/// </summary>
		private bool _initializing;
		private bool _resizeObjectToProject = false;
		MonetPreviewView _thePreview;
		public CanvasDimensions CanvasDimensions
		{
			get { return _canvasDimensions; }
			set {
				_canvasDimensions = value;
				if(_savedCanvasDimensions == null)
					_savedCanvasDimensions = _canvasDimensions.Clone();
			}
		}

		/// <summary>
		/// Four decimals when the unit is millimeters, three for any other unit.
		/// </summary>
		private string UnitFormat
		{
			get
			{
				string strFormat = "F04";
				if(UserPreferenceController.MeasurementUnit != MeasurementUnitType.milimeters)
					strFormat = "F03";
				return strFormat;
			}
		}

		public bool ResizeObjectToProject
		{
			get { return _resizeObjectToProject; }
		}

		public CanvasDimensionsWindow()
		{
			InitializeComponent();
			InitializeControll();
		}

		/// <summary>
		/// The controller fills maxValue through the ref argument, and every slider gets it as its
		/// maximum, the margin sliders included.
		/// </summary>
		private void InitializeControll()
		{
			double maxValue = 0;
			DimensionsController.GetMaximumDimension	(ref maxValue);

			//These will be disaply range on slider.
			_sheetWidthSlider.Maximum = maxValue;
			_sheetHeightSlider.Maximum = maxValue;
			_leftSlider.Maximum = maxValue;
			_rightSlider.Maximum = maxValue;
			_topSlider.Maximum = maxValue;
			_bottomSlider.Maximum = maxValue;
		}

		public void SetPreviewControl(MonetPreviewView view)
		{
			_thePreview = view;
			_previewHolder.Content = view;
		}

		/// <summary>
		/// Greys out Revert while the model equals the snapshot, then sends the model and resize
		/// flag to the preview; _thePreview is used directly, so SetPreviewControl must have run
		/// first.
		/// </summary>
		private void ForePreview()
		{

			if (_revertBtn != null)
				_revertBtn.IsEnabled = !_canvasDimensions.SameTo(_savedCanvasDimensions);
			
			if (_canvasDimensions != null)
				_thePreview.DimensionsController.SetCanvasDimensions(_canvasDimensions, _resizeObjectToProject, false);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			//Set groupbox title to indicate the current unit
			sizeGroupBox.Header = App.StrDict["strSize"] + "(" + UserPreferenceController.MeasurementLabel + ")";

			// Fill the controls from the model before previewing, so the preview and the Revert
			// state start from the given dimensions.
			UpdateDimensionsData(false);
			ForePreview();
		}

		/// <summary>
		/// Rounds each dimension half-up to the precision the text boxes show by adding half a unit
		/// in the last place, scaling, truncating through long and scaling back; the input is
		/// cloned, not changed. Millimeter example: 12.34567 + 0.00005 = 12.34572, times 10000 is
		/// 123457.2, truncated to 123457, then 12.3457.
		/// </summary>
		public static CanvasDimensions TranslateDimensions(CanvasDimensions dimensionsIn)
		{
			double increment = 0.00005;
			double multiplier = 10000;
			if (UserPreferenceController.MeasurementUnit != MeasurementUnitType.milimeters)
			{
				increment = 0.0005;
				multiplier = 1000;
			}

			CanvasDimensions _newDimensions = dimensionsIn.Clone();
			_newDimensions.Height = (long)((_newDimensions.Height + increment) * multiplier) / multiplier;
			_newDimensions.Width = (long)((_newDimensions.Width + increment) * multiplier) / multiplier;
			_newDimensions.LeftMargin = (long)((_newDimensions.LeftMargin + increment) * multiplier) / multiplier;
			_newDimensions.RightMargin = (long)((_newDimensions.RightMargin + increment) * multiplier) / multiplier;
			_newDimensions.TopMargin = (long)((_newDimensions.TopMargin + increment) * multiplier) / multiplier;
			_newDimensions.BottomMargin = (long)((_newDimensions.BottomMargin + increment) * multiplier) / multiplier;

			return _newDimensions;
		}

		/// <summary>
		/// True copies the six slider values into the model; false copies the model into the
		/// sliders and text boxes under _initializing, so those writes trigger no validation.
		/// Nothing happens until a model is assigned.
		/// </summary>
		private void UpdateDimensionsData(bool bSaveAndValidate)
		{
			if (_canvasDimensions == null)
			{
				return;
			}

			if (bSaveAndValidate)
			{
				_canvasDimensions.Width = _sheetWidthSlider.Value;
				_canvasDimensions.Height = _sheetHeightSlider.Value;
				_canvasDimensions.LeftMargin = _leftSlider.Value;
				_canvasDimensions.RightMargin = _rightSlider.Value;
				_canvasDimensions.TopMargin = _topSlider.Value;
				_canvasDimensions.BottomMargin = _bottomSlider.Value;
			}
			else
			{
				_initializing = true;

				_sheetWidthSlider.Value = _canvasDimensions.Width;
				_sheetWidthBlock.Text = _canvasDimensions.Width.ToString(UnitFormat); 
				_sheetHeightSlider.Value = _canvasDimensions.Height;
				_sheetHeightBlock.Text = _canvasDimensions.Height.ToString(UnitFormat); 

				_leftSlider.Value = _canvasDimensions.LeftMargin;
				_leftBlock.Text = _canvasDimensions.LeftMargin.ToString(UnitFormat); 
				_rightSlider.Value = _canvasDimensions.RightMargin;
				_rightBlock.Text = _canvasDimensions.RightMargin.ToString(UnitFormat); 
				_topSlider.Value = _canvasDimensions.TopMargin;
				_topBlock.Text = _canvasDimensions.TopMargin.ToString(UnitFormat); 
				_bottomSlider.Value = _canvasDimensions.BottomMargin;
				_bottomBlock.Text = _canvasDimensions.BottomMargin.ToString(UnitFormat); 
				
				_initializing = false;
			}
		}

		private void ResizeObjectToProject_Checked(object sender, RoutedEventArgs e)
		{
			_resizeObjectToProject = true;
			// Sync the model from the sliders so the preview gets current values along with the
			// new resize setting.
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
		/// Width and height must be at least 0.0001, left plus right no more than width, top plus
		/// bottom no more than height. Example: width 8.5 with margins 4 and 5 fails, since 9
		/// exceeds 8.5.
		/// </summary>
		private bool IsValidValues()
		{
			bool bValid = true;
			//Ensure Sheet's Height and Width > 0
			if (_sheetWidthSlider.Value < 0.0001 || _sheetHeightSlider.Value < 0.0001)
			{
				bValid = false;
			}
			else 
			{
				//Left + right <= width
				double LeftAndRight = _leftSlider.Value + _rightSlider.Value;
				if (LeftAndRight > _sheetWidthSlider.Value)
					bValid = false;
				else 
				{
					//Top + bottom <= height
					double TopAndBottom = _topSlider.Value + _bottomSlider.Value;
					if (TopAndBottom > _sheetHeightSlider.Value)
						bValid = false;
				}
			}
			return bValid;
		}

		/// <summary>
		/// When this runs, the slider already holds the new value, so IsValidValues judges the full
		/// set with it. If the set is invalid, the slider is put back to its old value under
		/// _initializing.
		/// </summary>
		private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (_initializing || _canvasDimensions == null)
				return;
			
			double newValue = e.NewValue;
			if (!IsValidValues() && e.OldValue >= 0)
			{
				newValue = e.OldValue;
			}
			_initializing = true;
			Slider slider = sender as Slider;
			slider.Value = newValue;

			_initializing = false;

			UpdateDimensionsData(true);
			// Writing the model back refreshes the text boxes, so they show the value that was
			// accepted.
			UpdateDimensionsData(false);	//For error valdation
			ForePreview();
		}

		private void OnSheetWidthChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			OnSliderValueChanged(sender, e);
		}

		private void OnSheetHeightChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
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

		/// <summary>
		/// With a format, any parsed double is applied, but width and height must exceed 0.0001.
		/// With an empty format, only a whole number above zero is accepted. Setting the slider
		/// runs OnSliderValueChanged, which can still roll the value back. Text that fails is
		/// replaced with the slider's current value.
		/// </summary>
		private void OnTextBoxLostFocus(object sender, Slider slider, string format)
		{
			if (_initializing || slider == null || _canvasDimensions == null)
				return;

			TextBox box = sender as TextBox;
			string value = box.Text;

			bool errValue = false;
			if (!String.IsNullOrEmpty(format))
			{
				double dbl = 0.0;
				errValue = double.TryParse(value, out dbl);
				if (slider == this._sheetHeightSlider || slider == this._sheetWidthSlider)
				{
					errValue = errValue && dbl > 0.0001;
				}//Zero for margins is allowed
			}
			else
			{
				int num = 0;
				errValue = int.TryParse(value, out num);	//for repeating case
				errValue = errValue && num > 0;
			}

			if (errValue)
			{
				slider.Value = double.Parse(value);
			}
			else
			{
				_initializing = true;
				if (!String.IsNullOrEmpty(format))
					box.Text = slider.Value.ToString(format);
				else
					box.Text = slider.Value.ToString();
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

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// Copy the sliders into the model before closing, so the caller reads the final values
			// from CanvasDimensions.
			UpdateDimensionsData(true);
			this.DialogResult = true;
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void OnHelp(object sender, RoutedEventArgs e)
		{
			const int context = 70;
			Win32Helpers.ShowContextHelp(this, context);
		}

		private void HelpCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void HelpCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Win32Helpers.ShowContextHelp(this, 70);
			e.Handled = true;
		}

		private void OnRevert(object sender, RoutedEventArgs e)
		{
			// A fresh clone keeps the snapshot untouched for later reverts.
			_canvasDimensions = _savedCanvasDimensions.Clone();
			UpdateDimensionsData(false);
			ForePreview();
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Close();
				e.Handled = true;
			}
		}
	}
}
